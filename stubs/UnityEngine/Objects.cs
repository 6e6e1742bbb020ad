// Stand-in for the engine's (Unity) object model: Object, GameObject, Component, Behaviour, Transform, RectTransform, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string h) { } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float h) { } }

	public class Object
	{
		[NonSerialized] internal bool destroyed, dying;
		string _name = "";
		public string name
		{
			get { return this is Component c && c.gameObject is GameObject g ? g.name : _name; }
			set { if (this is Component c && c.gameObject is GameObject g) g.name = value; else _name = value; }
		}
		static bool Dead(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Dead(o);
		public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, position, rotation);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);
		public static void Destroy(Object o) { if (!Dead(o)) EngineHost.destroyQueue.Add(o); }
		public static void DestroyImmediate(Object o) => EngineHost.DestroyNow(o);
		/// <summary>
		/// Does nothing in this stub; in Unity it keeps the object alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }
		public static Object FindObjectOfType(Type t)
		{
			foreach (var g in EngineHost.all.ToArray())
				if (!g.asset && !g.destroyed && g.activeInHierarchy)
					foreach (var c in g.components) if (t.IsInstanceOfType(c)) return c;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool asset;
		bool _active = true;
		public string tag = "Untagged";
		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			// Every object gets a RectTransform, so UI code finds one wherever it looks.
			Attach(new RectTransform());
			EngineHost.all.Add(this);
			foreach (var t in types) if (t != typeof(RectTransform)) AddComponent(t);
			if (EngineHost.running) EngineHost.SyncTree(this);
		}
		internal GameObject(bool bare) { }
		internal void Attach(Component c)
		{
			c.gameObject = this; components.Add(c);
			if (c is Behaviour b) EngineHost.behaviours.Add(b);
		}
		public bool activeSelf => _active;
		public bool activeInHierarchy => !asset && !destroyed && !dying && _active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (_active == value) return;
			_active = value;
			EngineHost.SyncTree(this);
		}
		internal void SetActiveRaw(bool v) => _active = v;
		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			if (EngineHost.running && c is Behaviour b) b.Sync();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default(T); }
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public void SendMessage(string method)
		{
			if (!Broadcast(method, null)) Debug.LogError("SendMessage " + method + " has no receiver!");
		}
		internal bool Broadcast(string method, object arg)
		{
			bool any = false;
			foreach (var c in components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) any |= EngineHost.Message(m, method, arg);
			return any;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject _go;
		public GameObject gameObject { get => _go; internal set => _go = value; }
		public Transform transform => _go.transform;
		public T GetComponent<T>() => _go.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		[NonSerialized] internal bool awoken, isOn, started;
		public bool enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; Sync(); } }
		// Brings the life cycle in line with the object's state: Awake once when first active, OnEnable / OnDisable on change.
		internal void Sync()
		{
			if (!EngineHost.running || _go == null || (_go.asset && !isOn)) return;
			if (!destroyed && !dying && !awoken && _go.activeInHierarchy) { awoken = true; OnAwake(); }
			bool want = !destroyed && !dying && _enabled && _go.activeInHierarchy && awoken;
			if (want && !isOn) { isOn = true; OnEnabled(); }
			else if (!want && isOn) { isOn = false; OnDisabled(dying || destroyed || !_go.activeInHierarchy); }
		}
		internal virtual void OnAwake() { }
		internal virtual void OnEnabled() { }
		internal virtual void OnDisabled(bool deactivated) { }
		internal virtual void OnDestroyed() { }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;

		public Transform parent => _parent;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			for (var q = p; q != null; q = q._parent) if (q == this) throw new InvalidOperationException("cannot parent under own child");
			Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp; rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(ps.x == 0 ? 0 : wsc.x / ps.x, ps.y == 0 ? 0 : wsc.y / ps.y, ps.z == 0 ? 0 : wsc.z / ps.z);
			}
			if (EngineHost.running) EngineHost.SyncTree(gameObject);
		}
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		/// <summary>
		/// Write-only in this stub; Unity's localEulerAngles can also be read.
		/// </summary>
		public Vector3 localEulerAngles { set => lr = Quaternion.Euler(value); }
		public Vector3 lossyScale => _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls);
		public Quaternion rotation
		{
			get => _parent == null ? lr : _parent.rotation * lr;
			set => lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 position
		{
			get => _parent == null ? lp : _parent.TransformPoint(lp);
			set => lp = _parent == null ? value : _parent.InverseTransformPoint(value);
		}
		public Vector3 TransformPoint(Vector3 v) => position + rotation * Vector3.Scale(lossyScale, v);
		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (w - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		// Anchors and pivot are taken as centred, so the anchored position is the local position.
		public Vector2 anchoredPosition { get => new Vector2(lp.x, lp.y); set => lp = new Vector3(value.x, value.y, lp.z); }
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
	}
}
