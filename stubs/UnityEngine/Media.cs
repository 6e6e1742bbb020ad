// Stand-in for the engine's (Unity) media and rendering parts: Camera, Animator, Animation, audio, particles, renderers, sprites, textures (nothing is drawn or heard).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public static Camera main
		{
			get
			{
				foreach (var g in EngineHost.all)
					if (g.tag == "MainCamera" && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		/// <summary>
		/// Unity projects orthographically only when the camera is set to orthographic, but this
		/// stub has no such setting and always projects orthographically from orthographicSize.
		/// </summary>
		float HalfW => orthographicSize * Screen.width / Screen.height;
		// Orthographic projection: the screen spans 2*size vertically around the camera; z is the distance in front.
		public Vector3 ScreenToWorldPoint(Vector3 s) => transform.position + transform.rotation *
			new Vector3((s.x / Screen.width * 2 - 1) * HalfW, (s.y / Screen.height * 2 - 1) * orthographicSize, s.z);
	}

	// A bool turning true plays the clip the host attached to it: its events go out by SendMessage, one per frame, on the following frames.
	public class Animator : Behaviour, IFrameStep
	{
		Dictionary<string, string[]> clips = new Dictionary<string, string[]>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] Queue<string> pending = new Queue<string>();
		[NonSerialized] int playFrame;
		public void AddClip(string boolName, params string[] events) => clips[boolName] = events;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public void SetBool(string name, bool value)
		{
			bool old = GetBool(name);
			bools[name] = value;
			if (value && !old && clips.TryGetValue(name, out var ev)) { pending = new Queue<string>(ev); playFrame = EngineHost.frame; }
		}
		void IFrameStep.Step()
		{
			if (pending.Count == 0 || EngineHost.frame <= playFrame) return;
			gameObject.SendMessage(pending.Dequeue());
		}
		internal override void OnDisabled(bool deactivated)
		{
			// Deactivating the object resets the controller: parameters back to false, the clip stopped.
			if (deactivated) { pending.Clear(); bools.Clear(); }
		}
	}

	// Legacy clip player: Play(name) runs the clip for the length the host gave it (none: it ends at the next frame).
	public class Animation : Behaviour, IFrameStep
	{
		Dictionary<string, float> lengths = new Dictionary<string, float>();
		[NonSerialized] string current;
		[NonSerialized] float left;
		[NonSerialized] int playFrame;
		public void AddClip(string name, float length) => lengths[name] = length;
		/// <summary>
		/// Unity's Play returns false for a clip the component does not have, but here any name
		/// plays, lasting zero seconds when no length was added.
		/// </summary>
		public bool Play(string name)
		{
			if (!isOn) return false;
			current = name; playFrame = EngineHost.frame;
			left = lengths.TryGetValue(name, out var l) ? l : 0;
			return true;
		}
		public bool isPlaying => current != null;
		public bool IsPlaying(string name) => current == name;
		void IFrameStep.Step()
		{
			if (current == null) return;
			if (EngineHost.frame > playFrame || left > 0) left -= Time.deltaTime;
			if (left <= 1e-5f && EngineHost.frame > playFrame) current = null;
		}
		internal override void OnDisabled(bool deactivated) => current = null;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		public float volume = 1;
		public void Play() { }
		public void Stop() { }
		public void PlayOneShot(AudioClip c) { }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Clear() { }
	}

	public class SpriteRenderer : Component { public Sprite sprite; }
	public class TrailRenderer : Component
	{
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class Sprite : Object
	{
		/// <summary>
		/// Unity builds the sprite from the given area of the texture, but this stub keeps only the
		/// texture's name and ignores rect, pivot and pixelsPerUnit.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { name = texture?.name ?? "" };
	}

	public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	// Pixels kept as a plain array, all clear at first.
	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; }
		public int height { get; }
		public TextureFormat format { get; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			var r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = pixels[(y + j) * width + x + i];
			return r;
		}
		public void SetPixels(Color[] c) { if (c.Length != pixels.Length) throw new ArgumentException("Array size must be width*height"); pixels = (Color[])c.Clone(); }
		/// <summary>
		/// Unity uploads the pixels to the GPU here, but this stub does nothing, since the pixel
		/// array is the only copy.
		/// </summary>
		public void Apply() { }
		// Nothing is drawn, so the screen reads as black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height && destY + j < height; j++)
				for (int i = 0; i < (int)source.width && destX + i < width; i++) pixels[(destY + j) * width + destX + i] = Color.black;
		}
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					var c = pixels[y * width + x];
					foreach (var f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp01(f) * 255));
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
			Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8]; BE(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head); s.Write(data);
			uint crc = 0xFFFFFFFF;
			foreach (var b in head.Skip(4).Concat(data)) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			var t = new byte[4]; BE(t, 0, (int)~crc); s.Write(t);
		}
	}
}
