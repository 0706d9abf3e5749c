// Stand-in for the Unity engine (not rebuilt): objects, components, activation, the lifecycle called
// by reflection, coroutines, input, scene loading and a Host that runs frames for the start and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string n;
		internal bool destroyed;
		public virtual string name { get { return n; } set { n = value; } }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// The copy keeps the original's name, while Unity appends (Clone). Only a GameObject can
		/// be copied: a component given here throws on the cast, while Unity clones that
		/// component's whole GameObject.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject c = copy((GameObject)original);
			Host.refresh(c);
			return c;
		}
		static GameObject copy(GameObject g)
		{
			GameObject c = new GameObject(g.name);
			c.activeSelf = g.activeSelf;
			c.transform.localScale = g.transform.localScale;
			foreach(Component k in g.components.Where(k => !(k is Transform))) {
				Component n = (Component)k.MemberwiseClone();
				n.gameObject = c;
				n.awoken = n.live = n.started = false;
				c.components.Add(n);
			}
			foreach(Transform t in g.transform.children) copy(t.gameObject).transform.parent = c.transform;
			return c;
		}
		/// <summary>
		/// Destruction happens at once here, OnDisable and OnDestroy included, while Unity waits
		/// until the end of the frame. Only a GameObject can be destroyed here.
		/// </summary>
		public static void Destroy(Object o) { Host.destroy((GameObject)o); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Host.roots.Add(this);
		}
		public void SetActive(bool on)
		{
			activeSelf = on;
			Host.refresh(this);
		}
		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if(transform != null) Host.refresh(this);
			return c;
		}
		/// <summary>
		/// A message that no component takes is dropped silently here, while Unity's default logs
		/// an error.
		/// </summary>
		public void SendMessage(string method, params object[] args)
		{
			foreach(Component c in components.ToArray()) Host.call(c, method, args);
		}
		public static GameObject Find(string name)
		{
			foreach(GameObject r in Host.roots.ToArray()) {
				GameObject g = find(r.transform, name);
				if(g != null) return g;
			}
			return null;
		}
		static GameObject find(Transform t, string name)
		{
			if(!t.gameObject.activeSelf) return null;
			if(t.name == name) return t.gameObject;
			foreach(Transform c in t.children) {
				GameObject g = find(c, name);
				if(g != null) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal bool awoken, live, started;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; Host.refresh(gameObject); } }
	}

	public class MonoBehaviour : Behaviour
	{
		public void StartCoroutine(IEnumerator routine) { Host.step(new Host.Routine { owner = this, body = routine }); }
		public void StopAllCoroutines() { Host.routines.RemoveAll(r => r.owner == this); }
	}

	public class WaitForSeconds
	{
		public float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent
		{
			get { return up; }
			set {
				if(up != null) up.children.Remove(this); else Host.roots.Remove(gameObject);
				up = value;
				if(up != null) up.children.Add(this); else Host.roots.Add(gameObject);
			}
		}
		public int GetChildCount() { return children.Count; }
		public Transform GetChild(int i) { return children[i]; }
		/// <summary>
		/// Inactive children are searched too, while Unity's call without includeInactive skips
		/// them.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			T c = GetComponent<T>();
			for(int i = 0; c == null && i < children.Count; i++) c = children[i].GetComponentInChildren<T>();
			return c;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	}

	public struct Color
	{
		public float r, g, b;
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1;
	}

	public static class Screen
	{
		/// <summary>
		/// These are writable here so the start can pick a size; in Unity, Screen.width and
		/// Screen.height are read-only.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Application
	{
		/// <summary>
		/// Uses the GAME_DATA environment variable, or else a save folder in the working directory,
		/// instead of Unity's per-platform folder.
		/// </summary>
		public static string persistentDataPath { get { return Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); } }
		public static void LoadLevel(string name) { Host.pending = name; }
	}

	/// <summary>
	/// The engine's loop: scene builders by name, the objects of the loaded scene, and one frame at a time.
	/// </summary>
	public static class Host
	{
		public class Routine { public MonoBehaviour owner; public IEnumerator body; public float wait; }
		public const float frame = 0.1f;
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> roots = new List<GameObject>();
		public static string scene, pending;
		internal static List<Routine> routines = new List<Routine>();
		static bool building;

		/// <summary>Drops the scene's objects, builds the named one, then wakes it as a whole.</summary>
		public static void Load(string name)
		{
			pending = null;
			foreach(GameObject g in roots.ToArray()) destroy(g);
			routines.Clear();
			scene = name;
			building = true;
			scenes[name]();
			building = false;
			foreach(GameObject g in roots.ToArray()) refresh(g);
		}

		/// <summary>Start, Update, coroutines and LateUpdate of every live behaviour; a level load asked for is done after.</summary>
		public static void Frame()
		{
			Time.deltaTime = frame * Time.timeScale;
			List<Component> live = new List<Component>();
			foreach(GameObject g in roots.ToArray()) collect(g.transform, live);
			foreach(Component c in live)
				if(c.live && !c.started) { c.started = true; call(c, "Start"); }
			foreach(Component c in live) if(c.live) call(c, "Update");
			foreach(Routine r in routines.ToArray())
				if(routines.Contains(r) && (r.wait -= Time.deltaTime) <= 0) step(r);
			foreach(Component c in live) if(c.live) call(c, "LateUpdate");
			Input.down.Clear();
			if(pending != null) {
				Load(pending);
				Frame();
			}
		}

		public static void Press(KeyCode key)
		{
			Input.down.Add(key);
			Frame();
		}

		static void collect(Transform t, List<Component> live)
		{
			live.AddRange(t.gameObject.components.Where(c => c.live));
			foreach(Transform c in t.children) collect(c, live);
		}

		internal static void step(Routine r)
		{
			routines.Remove(r);
			if(!r.owner.gameObject.activeInHierarchy || !r.body.MoveNext()) return;
			WaitForSeconds w = r.body.Current as WaitForSeconds;
			r.wait = w == null ? 0 : w.seconds;
			routines.Add(r);
		}

		internal static void call(object o, string method, params object[] args)
		{
			MethodInfo m = o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args.Select(a => a.GetType()).ToArray(), null);
			if(m != null) m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>Awake when first active in the hierarchy, then OnEnable or OnDisable as the active state changes.</summary>
		internal static void refresh(GameObject g)
		{
			if(building) return;
			bool active = g.activeInHierarchy;
			foreach(Component c in g.components.ToArray()) {
				if(active && !c.awoken) { c.awoken = true; call(c, "Awake"); }
				Behaviour b = c as Behaviour;
				bool on = active && b != null && b.enabled;
				if(b != null && on != c.live) { c.live = on; call(c, on ? "OnEnable" : "OnDisable"); }
			}
			foreach(Transform t in g.transform.children.ToArray()) refresh(t.gameObject);
		}

		internal static void destroy(GameObject g)
		{
			if(g.destroyed) return;
			foreach(Transform t in g.transform.children.ToArray()) destroy(t.gameObject);
			g.destroyed = true;
			foreach(Component c in g.components.ToArray()) {
				c.destroyed = true;
				if(c.live) { c.live = false; call(c, "OnDisable"); }
				if(c.awoken) call(c, "OnDestroy");
			}
			g.transform.parent = null;
			roots.Remove(g);
		}
	}
}
