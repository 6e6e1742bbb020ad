// Stand-in for the engine's (Unity) player loop: EngineHost, MonoBehaviour messages, coroutines, Invoke, Time, Input, Screen, Debug, Application, Resources, Instantiate.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal static List<Behaviour> behaviours = new List<Behaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Action> deferred = new List<Action>();
		static List<Action> pendingInput = new List<Action>();
		internal static Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
		internal static bool running, inEndOfFrame;
		internal static int frame;

		public static bool QuitRequested { get; internal set; }
		public static List<string> LogLines { get; } = new List<string>();
		public static IEnumerable<GameObject> SceneObjects => all.Where(g => !g.asset && !g.destroyed).ToList();

		public static void Reset()
		{
			foreach (var g in all.ToArray()) if (g.transform.parent is null) DestroyNow(g);
			foreach (var g in all.ToArray()) DestroyNow(g);
			running = false; inEndOfFrame = false; frame = 0; QuitRequested = false;
			all.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear(); invokes.Clear();
			deferred.Clear(); pendingInput.Clear(); resources.Clear(); LogLines.Clear();
			Time.timeScale = 1; Time.time = 0; Time.unscaledTime = 0; Time.deltaTime = 1f / 60; Time.unscaledDeltaTime = 1f / 60;
			Input.Clear(); Input.mousePosition = Vector3.zero;
			EventSystem.current = new EventSystem();
			Physics2DWorld.Clear();
			DG.Tweening.DOTween.Clear();
			PlayerPrefs.Load();
		}

		public static void SetDataPath(string dir)
		{
			Directory.CreateDirectory(dir);
			Application.dataDir = Path.GetFullPath(dir);
			PlayerPrefs.Load();
		}

		public static void StartScene()
		{
			running = true;
			foreach (var g in all.ToArray())
				foreach (var c in g.components.ToArray()) if (c is Behaviour b) b.Sync();
		}

		public static GameObject MarkAsset(GameObject go)
		{
			foreach (var g in Tree(go)) g.asset = true;
			SyncTree(go);
			return go;
		}

		public static void Defer(Action a) => deferred.Add(a);

		public static void Click(Button b) => pendingInput.Add(() =>
		{
			Input.mouseDown = true;
			if (!b || !b.gameObject.activeInHierarchy) return;
			EventSystem.current.SetSelectedGameObject(b.gameObject);
			var data = new PointerEventData(EventSystem.current);
			foreach (var t in b.gameObject.GetComponents<EventTrigger>()) Guard(() => t.OnPointerDown(data));
			foreach (var t in b.gameObject.GetComponents<EventTrigger>()) Guard(() => t.OnPointerUp(data));
			if (b && b.isOn && b.interactable) Guard(() => b.onClick.Invoke());
		});
		public static void Tap(Vector3 screenPos) => pendingInput.Add(() =>
		{
			Input.mouseDown = true; Input.mousePosition = screenPos;
			EventSystem.current.SetSelectedGameObject(null);
		});
		public static void PressKey(KeyCode k) => pendingInput.Add(() => Input.keys.Add(k));

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			frame++;
			// Every frame advances time by exactly 1/60 s, scaled by timeScale, whereas Unity
			// measures the real time between frames.
			Time.unscaledDeltaTime = 1f / 60; Time.unscaledTime += Time.unscaledDeltaTime;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale; Time.time += Time.deltaTime;
			var d = deferred.ToArray(); deferred.Clear();
			foreach (var a in d) Guard(a);
			RunStarts();
			var inputs = pendingInput.ToArray(); pendingInput.Clear();
			foreach (var a in inputs) a();
			RunStarts();
			foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour m && m.isOn && m.started) Message(m, "Update");
			foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Advance();
			foreach (var iv in invokes.ToArray())
			{
				if (iv.owner.destroyed) { invokes.Remove(iv); continue; }
				if (Time.time + 1e-5f < iv.at || !invokes.Contains(iv)) continue;
				iv.at += iv.repeat;
				Message(iv.owner, iv.method);
			}
			Guard(DG.Tweening.DOTween.Update);
			foreach (var b in behaviours.ToArray()) if (b.isOn) (b as IFrameStep)?.Step();
			// Physics steps here after Update and the tweens, whereas Unity runs its physics step
			// in the fixed-update phase before Update.
			Physics2DWorld.Step();
			foreach (var b in behaviours.ToArray()) if (b is MonoBehaviour m && m.isOn && m.started) Message(m, "LateUpdate");
			inEndOfFrame = true;
			foreach (var c in coroutines.ToArray()) if (!c.done && c.Ready()) c.Advance();
			inEndOfFrame = false;
			coroutines.RemoveAll(c => c.done);
			while (destroyQueue.Count > 0) { var q = destroyQueue.ToArray(); destroyQueue.Clear(); foreach (var o in q) DestroyNow(o); }
			behaviours.RemoveAll(b => b.destroyed);
			all.RemoveAll(g => g.destroyed);
			Input.Clear();
		}

		static void RunStarts()
		{
			while (true)
			{
				var todo = behaviours.Where(b => b is MonoBehaviour && b.isOn && !b.started).ToArray();
				if (todo.Length == 0) return;
				foreach (var b in todo) if (b.isOn && !b.started) { b.started = true; Message((MonoBehaviour)b, "Start"); }
			}
		}

		internal static IEnumerable<GameObject> Tree(GameObject g)
		{
			var l = new List<GameObject>();
			void Walk(GameObject x) { l.Add(x); foreach (var c in x.transform.children.ToArray()) Walk(c.gameObject); }
			Walk(g);
			return l;
		}

		internal static void SyncTree(GameObject g)
		{
			if (!running) return;
			foreach (var x in Tree(g)) foreach (var c in x.components.ToArray()) if (c is Behaviour b) b.Sync();
		}

		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject g)
			{
				var tree = Tree(g).ToList();
				foreach (var x in tree) x.dying = true;
				foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c is Behaviour b) b.Sync();
				foreach (var x in tree) foreach (var c in x.components.ToArray()) if (c is Behaviour b && b.awoken) b.OnDestroyed();
				foreach (var x in tree) { foreach (var c in x.components) c.destroyed = true; x.destroyed = true; }
				g.transform._parent?.children.Remove(g.transform);
				g.transform._parent = null;
			}
			else
			{
				var c = (Component)o;
				c.dying = true;
				if (c is Behaviour b) { b.Sync(); if (b.awoken) b.OnDestroyed(); }
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
		}

		// Calls a message method (no parameter, or one taking arg when there is one) found by name on the behaviour's class; IEnumerator results run as coroutines.
		static Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static bool Message(MonoBehaviour b, string name, object arg = null)
		{
			bool withArg = arg != null;
			var key = (b.GetType(), name, withArg);
			if (!methodCache.TryGetValue(key, out var m))
			{
				for (var t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && !x.IsGenericMethod && x.GetParameters().Length == (withArg ? 1 : 0));
				}
				methodCache[key] = m;
			}
			if (m == null) return false;
			object r = null;
			try { r = m.Invoke(b, withArg ? new[] { arg } : null); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			if (r is IEnumerator en) b.StartCoroutine(en);
			return true;
		}

		internal static void Guard(Action a)
		{
			try { a(); } catch (Exception e) { LogException(e is TargetInvocationException t ? t.InnerException : e); }
		}
		internal static void LogException(Exception e) => Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
	}

	internal interface IFrameStep { void Step(); }

	internal class InvokeEntry { public MonoBehaviour owner; public string method; public float at, repeat; }

	public class MonoBehaviour : Behaviour
	{
		internal override void OnAwake() => EngineHost.Message(this, "Awake");
		internal override void OnEnabled() => EngineHost.Message(this, "OnEnable");
		internal override void OnDisabled(bool deactivated)
		{
			if (deactivated) foreach (var c in EngineHost.coroutines) if (c.owner == (object)this) c.done = true;
			EngineHost.Message(this, "OnDisable");
		}
		internal override void OnDestroyed()
		{
			EngineHost.invokes.RemoveAll(i => i.owner == (object)this);
			EngineHost.Message(this, "OnDestroy");
		}
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, routine = routine };
			EngineHost.coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void InvokeRepeating(string method, float time, float repeatRate) => EngineHost.invokes.Add(new InvokeEntry { owner = this, method = method, at = Time.time + time, repeat = Math.Max(repeatRate, 1e-4f) });
		public void CancelInvoke(string method) => EngineHost.invokes.RemoveAll(i => i.owner == (object)this && i.method == method);
	}

	public sealed class WaitForEndOfFrame { }
	public sealed class WaitForSeconds { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		object wait; int waitFrame; float until;
		internal bool Ready()
		{
			if (wait is WaitForEndOfFrame) return EngineHost.inEndOfFrame;
			if (EngineHost.inEndOfFrame || EngineHost.frame <= waitFrame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time + 1e-5f >= until;
				case WWW w: return w.WaitDone();
				default: return true;
			}
		}
		internal void Advance()
		{
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { EngineHost.LogException(e); done = true; return; }
			if (done) return;
			if (!more) { done = true; return; }
			wait = routine.Current; waitFrame = EngineHost.frame;
			if (wait is WaitForSeconds s) until = Time.time + s.seconds;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float unscaledDeltaTime { get; internal set; } = 1f / 60;
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode { Escape, T, Y }

	public static class Input
	{
		internal static bool mouseDown;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static void Clear() { mouseDown = false; keys.Clear(); }
		public static Vector3 mousePosition { get; internal set; }
		/// <summary>
		/// Only button 0 is ever down here, and only on a frame when a Click or Tap was queued,
		/// whereas Unity reports every mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
		public static bool GetKeyDown(KeyCode k) => keys.Contains(k);
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 640 by 1136 here, unlike Unity, which reports the real
		/// display size.
		/// </summary>
		public static int width => 640;
		public static int height => 1136;
	}

	public static class Debug
	{
		static void Write(string s) { EngineHost.LogLines.Add(s); Console.Out.WriteLine(s); }
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"));
	}

	public static class Application
	{
		internal static string dataDir;
		public static string persistentDataPath
		{
			get
			{
				// The folder comes from the GAME_DATA_DIR variable, or a data folder under the
				// working directory, rather than Unity's per-platform location.
				if (dataDir == null)
				{
					var s = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
					dataDir = Path.GetFullPath(string.IsNullOrEmpty(s) ? "data" : s);
					Directory.CreateDirectory(dataDir);
				}
				return dataDir;
			}
		}
		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		public static string bundleIdentifier => "com.example.game";
		public static int targetFrameRate;
		/// <summary>
		/// Quit only raises QuitRequested here, while Unity closes the player.
		/// </summary>
		public static void Quit() => EngineHost.QuitRequested = true;
		/// <summary>
		/// The address is only logged here, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	public static class SystemInfo
	{
		// A random id kept in a file in the data folder, so it is stable across runs.
		public static string deviceUniqueIdentifier
		{
			get
			{
				// Unity derives this id from the device instead.
				var f = Path.Combine(Application.persistentDataPath, "device-id");
				if (File.Exists(f)) return File.ReadAllText(f).Trim();
				var id = Guid.NewGuid().ToString("N");
				File.WriteAllText(f, id);
				return id;
			}
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Only prefabs added with Register are found, not assets in Resources folders as in Unity;
		/// a missing or destroyed entry gives null, as in Unity.
		/// </summary>
		public static Object Load(string path) => EngineHost.resources.TryGetValue(path, out var g) && g ? g : null;
		public static void Register(string path, GameObject prefab) => EngineHost.resources[path] = EngineHost.MarkAsset(prefab);
	}

	// Instantiate: copies a whole hierarchy; fields referring into it point at the copy's own parts.
	static class Cloner
	{
		internal static Object Clone(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject can be cloned here, and a component throws an
			// InvalidCastException, whereas Unity clones the component's GameObject and returns
			// the copied component.
			var root = (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var gos = EngineHost.Tree(root).ToList();
			var pairs = new List<(Component, Component)>();
			foreach (var s in gos)
			{
				var d = new GameObject(true) { name = s.name, tag = s.tag };
				d.SetActiveRaw(s.activeSelf);
				map[s] = d;
				foreach (var sc in s.components)
				{
					var dc = (Component)Activator.CreateInstance(sc.GetType(), true);
					map[sc] = dc; d.Attach(dc); pairs.Add((sc, dc));
				}
				if (s != root)
				{
					var dt = d.transform; dt._parent = (Transform)map[s.transform._parent]; dt._parent.children.Add(dt);
				}
			}
			foreach (var (s, d) in pairs) CopyFields(s, d, map, typeof(Component));
			var r = (GameObject)map[root];
			r.name = root.name + "(Clone)";
			foreach (var s in gos) EngineHost.all.Add((GameObject)map[s]);
			if (pos.HasValue) { r.transform.position = pos.Value; r.transform.rotation = rot.Value; }
			EngineHost.SyncTree(r);
			return r;
		}

		static void CopyFields(object s, object d, Dictionary<object, object> map, Type stop)
		{
			// Every field not marked NonSerialized is copied, private ones included, whereas
			// Unity's Instantiate copies only serialized fields and leaves the rest at their
			// initial values.
			for (var t = s.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(d, Value(f.GetValue(s), map));
		}

		static object Value(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (map.TryGetValue(v, out var m)) return m;
			if (v is Object) return v;
			// Delegates are copied here, with targets inside the hierarchy swapped for their
			// copies, whereas Unity does not serialize plain delegates into the clone.
			if (v is Delegate del)
			{
				Delegate res = null;
				foreach (var x in del.GetInvocationList())
					res = Delegate.Combine(res, x.Target != null && map.TryGetValue(x.Target, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x);
				return res;
			}
			if (v is Array a)
			{
				var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				map[v] = na;
				for (int i = 0; i < a.Length; i++) na.SetValue(Value(a.GetValue(i), map), i);
				return na;
			}
			var t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				map[v] = nl;
				foreach (var x in (IList)v) nl.Add(Value(x, map));
				return nl;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System"))
			{
				var c = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
				map[v] = c;
				CopyFields(v, c, map, typeof(object));
				return c;
			}
			// Other reference objects, dictionaries for example, end up shared between the
			// original and the copy, whereas Unity does not carry them into the clone.
			return v;
		}
	}
}
