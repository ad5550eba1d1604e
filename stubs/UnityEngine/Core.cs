// Stand-in for the Unity engine's object model (not the engine): objects, components, messages,
// coroutines, destroy-at-end-of-frame, scenes, prefabs and the fixed 60 fps frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { public TextAreaAttribute(int min, int max) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type t) { type = t; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.WriteLine("Error: " + message);
	}

	public static class Time
	{
		/// <summary>
		/// Every frame advances time by exactly 1/60 s scaled by timeScale, whereas Unity's
		/// deltaTime follows the real length of each frame.
		/// </summary>
		public const float frameStep = 1f / 60;
		public static float timeScale = 1f;
		public static float deltaTime => frameStep * timeScale;
		public static float time { get; internal set; }
		/// <summary>
		/// This grows by a fixed 1/60 s each frame, not by wall-clock time as it does in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => o is Object u ? this == u : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj == null) return;
			if (t > 0f) Engine.delayed.Add((Time.time + t, obj));
			else if (!Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj);
		}
		/// <summary>
		/// Marks the root of the target's hierarchy as kept and gives no warning when the target is
		/// not a root, whereas Unity warns in that case and does not apply it.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			go.transform.root.gameObject.keep = true;
		}
		public static Object FindObjectOfType(Type type) =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object Instantiate(Object original) => Instantiate(original, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool template, keep;
		bool active = true;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject => this;

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			template = Engine.templateDepth > 0;
			transform = (Transform)Engine.NewComponent(components.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform), this);
			if (!template) Engine.objects.Add(this);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && !template && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.AwakeTree(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(rc.type) == null) AddComponent(rc.type);
			var c = Engine.NewComponent(type, this);
			if (activeInHierarchy && Engine.deferAwake == 0) Engine.Awake(c);
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
		public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
		/// <summary>
		/// Takes components from every transform that Walk yields and checks neither active state
		/// nor destroyed components, whereas Unity by default leaves out inactive children.
		/// </summary>
		public T[] GetComponentsInChildren<T>() => transform.Walk().SelectMany(t => t.gameObject.components).OfType<T>().ToArray();

		/// <summary>
		/// Matches the exact name only, whereas Unity also treats a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>
		/// Only one-parameter methods are found, and a missing receiver is silent. Unity also calls
		/// a parameterless method of that name and by default logs an error when there is no
		/// receiver.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in components.ToArray())
			{
				var m = Engine.FindMethod(c.GetType(), methodName, 1);
				if (m != null) Engine.Call(c, m, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		internal bool awakened, started;
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled only stores the value: unlike Unity, no OnEnable or OnDisable message is
		/// ever sent.
		/// </summary>
		[SerializeField] bool m_Enabled = true;
		public bool enabled { get => m_Enabled; set => m_Enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs to the first yield even on an inactive object, where Unity refuses with an error;
		/// the next Frame then ends it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime;
		internal object waitOn;

		internal bool Ready()
		{
			if (Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
			if (waitOn is WWW w) return w.isDone;
			if (waitOn is Coroutine c) return c.done;
			return true;
		}

		internal void Step()
		{
			waitOn = null;
			while (stack.Count > 0)
			{
				bool more;
				try { more = stack.Peek().MoveNext(); }
				catch (Exception e) { Engine.LogException(e); done = true; return; }
				if (!more) { stack.Pop(); continue; }
				var y = stack.Peek().Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				resumeFrame = Time.frameCount + 1;
				resumeTime = 0;
				if (y is WaitForSeconds ws) { resumeTime = Time.time + ws.seconds; resumeFrame = 0; }
				else if (y is WWW || y is Coroutine) waitOn = y;
				return;
			}
			done = true;
		}
	}

	/// <summary>The host's frame loop, scene list and prefab registry (what Unity's player does).</summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<(float time, Object obj)> delayed = new List<(float, Object)>();
		internal static List<Component> pendingStart = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int templateDepth, deferAwake;
		static string sceneToLoad;
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The player's scene list: each builder makes that scene's objects.</summary>
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		/// <summary>Called each frame after the scripts' Update (host services: network, ads).</summary>
		public static event Action OnFrame;
		public static bool quit;

		public static IEnumerable<GameObject> Objects => objects.Where(g => g.activeInHierarchy);

		internal static Component NewComponent(Type type, GameObject go)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			return c;
		}

		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(type, name, args)] = m;
		}

		internal static void LogException(Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(2)));
		}

		internal static object Call(Component c, MethodInfo m, params object[] args)
		{
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static bool Message(Component c, string name)
		{
			var m = FindMethod(c.GetType(), name, 0);
			if (m == null) return false;
			var r = Call(c, m);
			if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
			return true;
		}

		internal static void Awake(Component c)
		{
			if (c.awakened || c.destroyed) return;
			c.awakened = true;
			pendingStart.Add(c);
			Message(c, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			if (!go.activeInHierarchy || deferAwake > 0) return;
			foreach (var c in go.components.ToArray()) Awake(c);
			foreach (var t in go.transform.Children()) AwakeTree(t.gameObject);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		/// <summary>Builds a prefab: objects made inside are templates that get no messages.</summary>
		public static GameObject Template(Func<GameObject> build)
		{
			templateDepth++;
			try { return build(); } finally { templateDepth--; }
		}

		/// <summary>Objects made inside are awakened only when it returns (as a scene load does).</summary>
		public static void Build(Action build)
		{
			deferAwake++;
			try { build(); } finally { deferAwake--; }
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) AwakeTree(go);
		}

		internal static Object Clone(Object original, Transform parent)
		{
			var src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			deferAwake++;
			GameObject copy;
			try
			{
				copy = CloneTree(src, map);
				copy.name += "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
				copy.transform.SetParent(parent, false);
			}
			finally { deferAwake--; }
			AwakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, src.transform.GetType()) { tag = src.tag };
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			map[src.transform] = go.transform;
			src.transform.CopyTo(go.transform);
			foreach (var c in src.components)
				if (!(c is Transform) && !c.destroyed) map[c] = NewComponent(c.GetType(), go);
			foreach (var child in src.transform.Children())
				CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
			return go;
		}

		/// <summary>
		/// Unlike Unity's serialization, this also copies public fields marked NonSerialized.
		/// References to plain class instances are shared rather than cloned, and only arrays and
		/// generic lists get new containers through MapValue.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Engine).Assembly)
						f.SetValue(to, MapValue(f.GetValue(from), map));
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(MapValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var x in list) copy.Add(MapValue(x, map));
				return copy;
			}
			return v;
		}

		public static void LoadScene(string name) => sceneToLoad = name;
		public static string activeScene { get; private set; }

		static void DoLoadScene()
		{
			var name = sceneToLoad;
			sceneToLoad = null;
			// The current scene's objects are destroyed before the name is checked, so an unknown
			// scene leaves nothing loaded, whereas Unity keeps the current scene when a load
			// fails.
			foreach (var go in objects.Where(g => g.transform.parent == null && !g.keep).ToArray()) DestroyNow(go);
			if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
			activeScene = name;
			Time.timeSinceLevelLoad = 0;
			Build(build);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var child in go.transform.Children()) DestroyNow(child.gameObject);
				foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyNow(c);
				go.transform.destroyed = true;
				go.transform.SetParent(null, true);
				objects.Remove(go);
				go.destroyed = true;
			}
			else if (obj is Component c)
			{
				if (c is Transform) { DestroyNow(c.gameObject); return; }
				if (c.awakened) Message(c, "OnDestroy");
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		/// <summary>Runs one frame of 1/60 s.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			Time.realtimeSinceStartup += Time.frameStep;

			foreach (var c in pendingStart.ToArray())
			{
				if (c.destroyed) { pendingStart.Remove(c); continue; }
				if (!c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled)) continue;
				pendingStart.Remove(c);
				c.started = true;
				Message(c, "Start");
			}
			Each("Update");
			OnFrame?.Invoke();
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner == null || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (co.Ready()) co.Step();
			}
			coroutines.RemoveAll(c => c.done);
			Each("LateUpdate");

			foreach (var d in delayed.Where(d => d.time <= Time.time).ToArray())
			{
				delayed.Remove(d);
				Object.Destroy(d.obj);
			}
			while (toDestroy.Count > 0)
			{
				var list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			if (sceneToLoad != null) DoLoadScene();
		}

		static void Each(string message)
		{
			foreach (var go in objects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (var c in go.components.ToArray())
					if (c.started && !c.destroyed && (!(c is Behaviour b) || b.enabled) && go.activeInHierarchy)
						Message(c, message);
			}
		}

		/// <summary>Starts a run: the given scene is built now.</summary>
		public static void Start(string scene)
		{
			sceneToLoad = scene;
			DoLoadScene();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
		public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
	}
}
