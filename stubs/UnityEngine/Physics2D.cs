// Stand-in for the engine's (Unity) 2D physics, plainly: bodies move by velocity, overlapping colliders get OnCollisionEnter2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float mass = 1;
		public void AddForce(Vector2 force) => velocity += force * 0.02f / mass;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal virtual Vector2 Size => Vector2.zero;
		public Bounds bounds
		{
			get
			{
				var s = transform.lossyScale;
				return new Bounds(transform.position, new Vector3(Math.Abs(Size.x * s.x), Math.Abs(Size.y * s.y), 0));
			}
		}
		internal Rigidbody2D Body { get { for (var t = transform; t != null; t = t.parent) { var b = t.GetComponent<Rigidbody2D>(); if (b != null) return b; } return null; } }
	}
	public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); internal override Vector2 Size => size; }

	public struct ContactPoint2D { public Vector2 point; }

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	static class Physics2DWorld
	{
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Clear() => touching.Clear();
		internal static void Step()
		{
			var live = EngineHost.all.Where(g => g.activeInHierarchy && !EngineHost.destroyQueue.Contains(g)).ToList();
			foreach (var g in live)
			{
				var b = g.GetComponent<Rigidbody2D>();
				// Only velocity moves a body here: no gravity is applied and overlapping colliders
				// are not pushed apart, unlike Unity's dynamic bodies.
				if (b != null && !b.isKinematic) g.transform.position += (Vector3)(b.velocity * Time.deltaTime);
			}
			// Trigger colliders are left out, so OnTriggerEnter2D never fires in this stub,
			// whereas Unity sends it.
			var cols = live.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.isOn && !c.isTrigger).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], c = cols[j];
					if (a.gameObject == c.gameObject || (a.Body == null && c.Body == null)) continue;
					Bounds ba = a.bounds, bc = c.bounds;
					if (!ba.Intersects(bc)) continue;
					now.Add((a, c));
					if (touching.Contains((a, c))) continue;
					var p = new Vector2((Math.Max(ba.min.x, bc.min.x) + Math.Min(ba.max.x, bc.max.x)) / 2, (Math.Max(ba.min.y, bc.min.y) + Math.Min(ba.max.y, bc.max.y)) / 2);
					var pt = new[] { new ContactPoint2D { point = p } };
					a.gameObject.Broadcast("OnCollisionEnter2D", new Collision2D { gameObject = c.gameObject, contacts = pt });
					c.gameObject.Broadcast("OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject, contacts = pt });
				}
			touching = now;
		}
	}
}
