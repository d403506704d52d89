// Stands in for the Unity engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine's main loop, driven by the host: RunFrame runs one frame (Start, Update, coroutines, LateUpdate,
	/// OnGUI, invokes, deferred destroys, then a scene load if one was asked). SceneLoader is the host's part of a scene load.
	/// </summary>
	public static class Engine
	{
		/// <summary>Fixed time step of a frame, in seconds.</summary>
		public static float DeltaTime = 1f / 30f;
		/// <summary>Called with a scene name after the last scene's objects are gone; creates the new scene's objects.</summary>
		public static Action<string> SceneLoader;
		/// <summary>Set by Application.Quit.</summary>
		public static bool QuitRequested;
		/// <summary>What the device's start-up URL answers (the host's first argument), "" when none.</summary>
		public static string StartUpURL = "";
		public const int MaxFillDepth = 4;

		[ThreadStatic] internal static GameObject s_constructingFor;
		private static readonly List<GameObject> s_objects = new List<GameObject>();
		private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		private static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static readonly Dictionary<Tuple<Type, string, int>, MethodInfo> s_methods = new Dictionary<Tuple<Type, string, int>, MethodInfo>();
		private static string s_pendingScene;
		private static readonly List<AsyncOperation> s_pendingOperations = new List<AsyncOperation>();

		private class InvokeEntry { public MonoBehaviour Target; public string Method; public double At; }

		internal static IEnumerable<GameObject> AllGameObjects() { return s_objects.Where(g => !g.m_destroyed).ToArray(); }
		internal static void Register(GameObject go) { s_objects.Add(go); }
		/// <summary>A prefab asset: not in the scene, found by no search, untouched by scene loads.</summary>
		internal static void Unregister(GameObject go) { s_objects.Remove(go); }

		/// <summary>Instantiate: a copy of the object tree with components of the same types (prefabs here are blank), in the scene.</summary>
		internal static GameObject Clone(GameObject original, Transform parent)
		{
			GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name);
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.m_activeSelf = original.m_activeSelf;
			foreach (Component c in original.m_components.Where(c => !(c is Transform))) AddComponent(copy, c.GetType(), MaxFillDepth);
			foreach (Transform child in original.transform.m_children) Clone(child.gameObject, copy.transform);
			return copy;
		}

		/// <summary>Destroys every object (kept ones too) and clears time, input, scene and log state.</summary>
		public static void Reset()
		{
			Application.s_logCallback = null;
			// OnDestroy code may make new objects (a singleton asked for again): those go too.
			for (int pass = 0; pass < 10 && s_objects.Count > 0; pass++)
				foreach (GameObject go in s_objects.ToArray())
				{
					s_objects.Remove(go);
					DestroyNow(go);
				}
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_invokes.Clear();
			s_pendingScene = null;
			s_pendingOperations.Clear();
			Random.seed = 0;
			QuitRequested = false;
			Time.s_frameCount = 0;
			Time.s_time = 0;
			Input.s_keys.Clear();
			Input.s_tapped = null;
			Input.s_held = false;
			Input.s_touches = new Vector2[0];
			GUI.s_pressed = GUI.s_typed = null;
			GUI.s_lastDrawn = "";
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>Asks for a scene load at the end of the current frame.</summary>
		internal static AsyncOperation RequestScene(string name)
		{
			s_pendingScene = name;
			AsyncOperation op = new AsyncOperation();
			s_pendingOperations.Add(op);
			return op;
		}

		public static string PendingScene { get { return s_pendingScene; } }

		/// <summary>Destroys the objects not kept with DontDestroyOnLoad, then lets the host make the new scene.</summary>
		public static void LoadScene(string name)
		{
			AsyncOperation[] ops = s_pendingOperations.ToArray();
			s_pendingOperations.Clear();
			s_pendingScene = null;
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.parent == null && !go.m_keep) DestroyNow(go);
			s_objects.RemoveAll(g => g.m_destroyed);
			Application.loadedLevelName = name;
			if (SceneLoader != null) SceneLoader(name);
			foreach (AsyncOperation op in ops) op.m_isDone = true;
		}

		/// <summary>Destroys what is due; at a frame's start, what the player's input (Unity's OnGUI time) destroyed.</summary>
		private static void DestroyDue()
		{
			foreach (KeyValuePair<Object, double> d in s_destroyQueue.ToArray())
			{
				if (d.Value > Time.s_time + 1e-6) continue;
				s_destroyQueue.Remove(d);
				DestroyNow(d.Key);
			}
			s_objects.RemoveAll(g => g.m_destroyed);
		}

		public static void RunFrame()
		{
			DestroyDue();
			Time.s_frameCount++;
			Time.s_time = Time.s_frameCount * (double)DeltaTime;
			MonoBehaviour[] behaviours = LiveBehaviours();
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_started || !Runs(b)) continue;
				b.m_started = true;
				object result = Call(b, "Start");
				if (result is IEnumerator routine) StartCoroutine(b, routine);
			}
			foreach (MonoBehaviour b in behaviours) if (b.m_started && Runs(b)) Call(b, "Update");
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || c.m_owner.m_destroyed || !c.m_owner.gameObject.activeInHierarchy) continue;
				c.Step();
				if (c.m_done) ResumeWaiters(c);
			}
			s_coroutines.RemoveAll(c => c.m_done || c.m_owner.m_destroyed);
			foreach (MonoBehaviour b in behaviours) if (b.m_started && Runs(b)) Call(b, "LateUpdate");
			foreach (MonoBehaviour b in behaviours) if (b.m_started && Runs(b)) Call(b, "OnGUI");
			GUI.EndFrame();
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.At > Time.s_time + 1e-6 || !s_invokes.Contains(e)) continue;
				s_invokes.Remove(e);
				if (!e.Target.m_destroyed) Call(e.Target, e.Method);
			}
			s_invokes.RemoveAll(e => e.Target.m_destroyed);
			DestroyDue();
			if (s_pendingScene != null) LoadScene(s_pendingScene);
			Input.s_keys.Clear();
			Input.s_tapped = null;
		}

		private static MonoBehaviour[] LiveBehaviours()
		{
			return s_objects.Where(g => !g.m_destroyed).SelectMany(g => g.m_components).OfType<MonoBehaviour>().ToArray();
		}
		private static bool Runs(MonoBehaviour b)
		{
			return !b.m_destroyed && b.m_awoken && b.enabled && b.gameObject.activeInHierarchy;
		}

		internal static Component AddComponent(GameObject go, Type type, int depth)
		{
			foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
				if (go.GetComponent(required.m_type) == null) AddComponent(go, required.m_type, depth);
			GameObject previous = s_constructingFor;
			s_constructingFor = go;
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			finally { s_constructingFor = previous; }
			c.m_gameObject = go;
			go.m_components.Add(c);
			FillFields(c, depth);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		/// <summary>Fills null public or [SerializeField] fields of engine-object types as a saved scene would.</summary>
		private static void FillFields(Component c, int depth)
		{
			if (depth >= MaxFillDepth || c is Transform) return;
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!typeof(Object).IsAssignableFrom(f.FieldType) || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.FieldType.IsAbstract || f.FieldType.ContainsGenericParameters || f.GetValue(c) != null) continue;
					// A component of exactly the field's type on this object is the one a designer would link.
					Component own = typeof(Component).IsAssignableFrom(f.FieldType) ? c.gameObject.GetComponent(f.FieldType) : null;
					if (own != null && own.GetType() != f.FieldType) own = null;
					f.SetValue(c, own != null && own != c ? own : MakeBlank(f.FieldType, f.Name, c.gameObject, depth + 1));
				}
			}
		}

		private static Object MakeBlank(Type type, string name, GameObject parent, int depth)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.transform.SetParent(parent.transform);
				if (type == typeof(GameObject)) return go;
				if (type == typeof(Transform)) return go.transform;
				return AddComponent(go, type, depth);
			}
			Object blank = (Object)Activator.CreateInstance(type, true);
			blank.name = name;
			return blank;
		}

		/// <summary>Awake and OnEnable, once the object is active.</summary>
		private static void Wake(Component c)
		{
			if (c.m_awoken || c.m_destroyed) return;
			c.m_awoken = true;
			if (!(c is MonoBehaviour)) return;
			Call(c, "Awake");
			if (!c.m_destroyed && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.m_activeSelf == value) return;
			bool wasActive = go.activeInHierarchy;
			go.m_activeSelf = value;
			if (wasActive == go.activeInHierarchy) return;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			ChildrenFirst(go, behaviours);
			foreach (MonoBehaviour b in behaviours)
			{
				if (!b.gameObject.activeInHierarchy && value) continue;
				if (value)
				{
					if (!b.m_awoken) Wake(b);
					else if (b.enabled) Call(b, "OnEnable");
				}
				else
				{
					if (b.m_awoken && b.enabled) Call(b, "OnDisable");
					StopCoroutines(b, x => true);
				}
			}
		}

		/// <summary>The behaviours of an object and its children, children first, as fields' objects wake before their owner.</summary>
		private static void ChildrenFirst(GameObject go, List<MonoBehaviour> list)
		{
			foreach (Transform child in go.transform.m_children.ToArray()) ChildrenFirst(child.gameObject, list);
			list.AddRange(go.m_components.OfType<MonoBehaviour>());
		}

		internal static void Keep(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_keep = true;
		}

		internal static void Destroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_components.ToArray()) DestroyNow(c);
				go.m_destroyed = true;
				if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
				return;
			}
			if (obj is Component comp && !(comp is Transform))
			{
				bool active = comp.gameObject != null && comp.gameObject.activeInHierarchy;
				if (comp is MonoBehaviour mb && mb.m_awoken)
				{
					if (active && mb.enabled) Call(mb, "OnDisable");
					Call(mb, "OnDestroy");
				}
				comp.m_gameObject?.m_components.Remove(comp);
				if (comp is MonoBehaviour b) StopCoroutines(b, x => true);
			}
			obj.m_destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine(owner, routine);
			c.Step();
			if (!c.m_done) s_coroutines.Add(c);
			return c;
		}

		/// <summary>Coroutines waiting on one that just ended go on in the same frame.</summary>
		private static void ResumeWaiters(Coroutine finished)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (!c.m_done && c.IsWaitingFor(finished))
				{
					c.Step();
					if (c.m_done) ResumeWaiters(c);
				}
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_coroutines)
				if (c.m_owner == (object)owner && which(c)) c.m_done = true;
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time)
		{
			s_invokes.Add(new InvokeEntry { Target = target, Method = method, At = Time.s_time + time });
		}

		private static MethodInfo Find(Type type, string name, int args)
		{
			Tuple<Type, string, int> key = Tuple.Create(type, name, args);
			if (s_methods.TryGetValue(key, out MethodInfo m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			s_methods[key] = m;
			return m;
		}

		/// <summary>Calls a lifecycle method if the component's class has it; what it throws goes to the log as Unity does.</summary>
		internal static object Call(Component c, string method)
		{
			MethodInfo m = Find(c.GetType(), method, 0);
			return m == null ? null : Invoke(m, c, null);
		}

		private static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}
	}
}
