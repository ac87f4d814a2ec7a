// Stand-in for the Unity engine: the player loop, scenes, messages, invokes, contacts and input that
// the host program (the example, or a test) drives. Unity itself does not run here; this is just
// enough of it for the game's scripts to run frame by frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the game's scripts frame by frame in place of the engine: the host registers scene
	/// builders, starts one, then calls Frame or Wait, and reports keys, touches and contacts
	/// itself. Each frame runs Start, then fixed steps with Simulate, then Update, due invokes,
	/// LateUpdate and the drawing messages, and at the end queued destroys, any pending scene load
	/// and touch aging. Messages reach scripts by reflection through Call, which caches method
	/// lookups per type and name.
	/// </summary>
	public static class Host
	{
		/// <summary>
		/// Every frame lasts exactly one sixtieth of a second, while in Unity the frame time varies
		/// with the machine.
		/// </summary>
		public const float FrameLength = 1f / 60f;
		public const float FixedStep = 0.02f;

		class Pending { public Object target; public double at; }
		class Invocation { public MonoBehaviour target; public string method; public double at; public float rate; }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> sceneOrder = new List<string>();
		static readonly List<Pending> destroyQueue = new List<Pending>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Collider[]> triggers = new List<Collider[]>();
		static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
		static bool building;
		static List<GameObject> built = new List<GameObject>();
		internal static string pendingLoad;

		internal static double time, fixedTime, realtime;
		internal static float timeScale = 1f, deltaTime;
		internal static bool inFixed;
		internal static int frameCount;

		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		internal static readonly SortedDictionary<int, Touch> touches = new SortedDictionary<int, Touch>();

		/// <summary>Set when the game calls Application.Quit.</summary>
		public static bool QuitRequested;

		// ---- what the host does ----

		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>Loads the first scene at once.</summary>
		public static void Start(string firstScene) { LoadNow(firstScene); }

		/// <summary>A new start of the program: everything goes, scenes are forgotten, the saved prefs are read again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); scenes.Clear(); sceneOrder.Clear(); destroyQueue.Clear(); invokes.Clear(); triggers.Clear();
			building = false; pendingLoad = null; QuitRequested = false;
			time = fixedTime = realtime = 0; timeScale = 1f; deltaTime = 0f; frameCount = 0;
			keysDown.Clear(); keysUp.Clear(); touches.Clear();
			Application.loadedLevelName = "";
			PlayerPrefs.Reload();
		}

		/// <summary>A prefab: an object that is no part of any scene and gets no messages until it is instantiated.</summary>
		public static GameObject Asset(string name)
		{
			GameObject go = new GameObject(name);
			go.asset = true;
			return go;
		}

		public static void KeyDown(KeyCode key) { keysDown.Add(key); }
		public static void KeyUp(KeyCode key) { keysUp.Add(key); }

		/// <summary>Sets one finger for the next frame; Began and Moved become Stationary after it, Ended goes.</summary>
		public static void Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Touch t = new Touch();
			t.fingerId = fingerId; t.position = position; t.phase = phase;
			touches[fingerId] = t;
		}

		public static void Contact(GameObject a, GameObject b) { Contact(a, b, (a.transform.position - b.transform.position).normalized); }

		/// <summary>Reports a contact that the host's physics found; normal is the one that a receives.</summary>
		public static void Contact(GameObject a, GameObject b, Vector3 normal)
		{
			// Unlike Unity, neither object needs a Rigidbody for these messages to be sent, and
			// nothing checks that the two objects actually touch.
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
			{
				if (ca != null && cb != null) triggers.Add(new Collider[] { ca, cb });
				Send(a, "OnTriggerEnter", cb);
				Send(b, "OnTriggerEnter", ca);
			}
			else
			{
				Send(a, "OnCollisionEnter", new Collision(b, cb, normal));
				Send(b, "OnCollisionEnter", new Collision(a, ca, -normal));
			}
		}

		public static void EndContact(GameObject a, GameObject b)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			int removed = triggers.RemoveAll(p => (p[0] == ca && p[1] == cb) || (p[0] == cb && p[1] == ca));
			if (removed > 0 || (ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
			{
				Send(a, "OnTriggerExit", cb);
				Send(b, "OnTriggerExit", ca);
			}
		}

		static Collider ColliderOf(GameObject go)
		{
			Collider c = go.collider;
			return c != null ? c : (Collider)go.GetComponentInChildren(typeof(Collider));
		}

		public static void Wait(float seconds)
		{
			for (int i = 0, n = (int)Math.Round(seconds / FrameLength); i < n && !QuitRequested; i++) Frame();
		}

		/// <summary>One frame: Start, fixed steps with physics, Update, invokes, LateUpdate, drawing, then destroys and loads.</summary>
		public static void Frame()
		{
			realtime += FrameLength;
			deltaTime = FrameLength * timeScale;
			time += deltaTime;
			RunStarts();
			while (fixedTime + FixedStep <= time + 1e-7)
			{
				fixedTime += FixedStep;
				inFixed = true;
				try
				{
					Broadcast("FixedUpdate");
					Simulate();
				}
				finally { inFixed = false; }
			}
			RunStarts();
			Broadcast("Update");
			RunInvokes();
			Broadcast("LateUpdate");
			Broadcast("OnRenderObject");
			// OnGUI is sent once a frame here, while Unity calls it several times a frame, once
			// for each GUI event.
			Broadcast("OnGUI");
			EndOfFrame();
			frameCount++;
		}

		// ---- the loop ----

		static void RunStarts()
		{
			for (bool again = true; again; )
			{
				again = false;
				foreach (MonoBehaviour m in LiveBehaviours())
					if (!m.started && m.awoken && m.enabled && m.gameObject.active && !m.destroyed)
					{
						m.started = true;
						Call(m, "Start", null);
						again = true;
					}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour m in LiveBehaviours())
				if (m.started && m.enabled && !m.destroyed && m.gameObject.active) Call(m, message, null);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in SceneObjects())
				if (go.active && !go.pending)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		/// <summary>
		/// Only velocity, accumulated force and spin about z move a body here; unlike Unity's
		/// physics, there is no gravity, no mass, no drag and no collision detection.
		/// </summary>
		static void Simulate()
		{
			foreach (GameObject go in SceneObjects())
			{
				Rigidbody rb = go.active ? go.rigidbody : null;
				if (rb == null) continue;
				if (!rb.isKinematic)
				{
					rb.velocity += rb.force * FixedStep;
					go.transform.position += rb.velocity * FixedStep;
					if (rb.angularVelocity.z != 0f)
						go.transform.rotation = Quaternion.AngleAxis(rb.angularVelocity.z * Mathf.Rad2Deg * FixedStep, Vector3.forward) * go.transform.rotation;
				}
				rb.force = Vector3.zero;
			}
			triggers.RemoveAll(p => !p[0] || !p[1]);
			foreach (Collider[] p in triggers.ToArray())
			{
				Send(p[0].gameObject, "OnTriggerStay", p[1]);
				Send(p[1].gameObject, "OnTriggerStay", p[0]);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.Where(i => i.at <= time).OrderBy(i => i.at).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (!i.target) { invokes.Remove(i); continue; }
				if (i.rate > 0f) i.at += i.rate; else invokes.Remove(i);
				if (!Call(i.target, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.target.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		static void EndOfFrame()
		{
			foreach (Pending p in destroyQueue.Where(p => p.at <= time).ToList())
			{
				destroyQueue.Remove(p);
				DestroyNow(p.target);
			}
			if (pendingLoad != null)
			{
				string scene = pendingLoad;
				pendingLoad = null;
				LoadNow(scene);
			}
			keysDown.Clear();
			keysUp.Clear();
			foreach (Touch t in touches.Values.ToList())
			{
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) touches.Remove(t.fingerId);
				else Touch(t.fingerId, t.position, TouchPhase.Stationary);
			}
		}

		static void LoadNow(string name)
		{
			Action build;
			if (!scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.kept) DestroyNow(go);
			destroyQueue.RemoveAll(p => !p.target);
			Application.loadedLevelName = name;
			building = true;
			built = new List<GameObject>();
			try { build(); }
			finally { building = false; }
			WakeAll(built);
			// The level index passed is the scene's place in registration order, where Unity
			// passes its index in the build settings.
			foreach (GameObject go in SceneObjects()) Send(go, "OnLevelWasLoaded", sceneOrder.IndexOf(name));
		}

		// ---- objects ----

		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects)
				if (!go.destroyed && !go.IsAsset) list.Add(go);
			return list;
		}

		internal static Object[] TypedArray(List<Object> found, Type type)
		{
			if (!typeof(Object).IsAssignableFrom(type)) return found.ToArray();
			Object[] array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (building)
			{
				go.pending = true;
				built.Add(go);
			}
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			GameObject go = c.gameObject;
			if (m != null && !go.pending && !go.IsAsset && go.active) Wake(m);
		}

		static void Wake(MonoBehaviour m)
		{
			if (m.awoken || m.destroyed) return;
			m.awoken = true;
			Call(m, "Awake", null);
			if (m.enabled && m.gameObject.active && !m.destroyed) Call(m, "OnEnable", null);
		}

		static void WakeAll(List<GameObject> list)
		{
			foreach (GameObject go in list) go.pending = false;
			foreach (GameObject go in list)
				if (!go.destroyed && !go.IsAsset && go.active)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour) Wake((MonoBehaviour)c);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (go.pending || go.destroyed || go.IsAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.destroyed) continue;
				if (go.active)
				{
					if (!m.awoken) Wake(m);
					else if (m.enabled) Call(m, "OnEnable", null);
				}
				else if (m.awoken && m.enabled) Call(m, "OnDisable", null);
			}
		}

		internal static void QueueDestroy(Object target, float delay)
		{
			Pending p = new Pending();
			p.target = target;
			p.at = time + delay;
			destroyQueue.Add(p);
		}

		static void DestroyNow(Object o)
		{
			if (!o) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) Kill(c);
				go.transform.Detach();
				go.destroyed = true;
				objects.Remove(go);
			}
			else if (o is Component)
			{
				// Destroying a Transform is silently ignored here, whereas Unity logs an error.
				if (o is Transform) return;
				Kill((Component)o);
				((Component)o).gameObject.components.Remove((Component)o);
			}
			else o.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null && m.awoken)
			{
				if (m.enabled && m.gameObject.active) Call(m, "OnDisable", null);
				Call(m, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		/// <summary>Copies a hierarchy: new components with their public fields, references into it re-pointed.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject;
			if (source == null) source = ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> made = new List<GameObject>();
			GameObject root = CloneTree(source, null, map, made);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (!building) WakeAll(made);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<GameObject> made)
		{
			GameObject go = new GameObject(source.name);
			made.Add(go);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeSelf = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map, made);
			return go;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			bool script = source is MonoBehaviour;
			for (Type t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!script || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
						f.SetValue(copy, Remap(f.GetValue(source), map));
			if (source is Behaviour) ((Behaviour)copy).enabled = ((Behaviour)source).enabled;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value != null && value.GetType().IsClass && value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
				return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
			return value;
		}

		// ---- messages ----

		/// <summary>Calls a message on every script of an active object; true if one had it.</summary>
		internal static bool Send(GameObject go, string message, object value)
		{
			if (!go || !go.active || go.IsAsset) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).awoken) received |= Call((MonoBehaviour)c, message, value);
			return received;
		}

		/// <summary>Finds the method by name on the script's type and its base types, private or public, with or without its parameter.</summary>
		internal static bool Call(MonoBehaviour target, string message, object value)
		{
			MethodInfo[] found = Methods(target.GetType(), message);
			if (found.Length == 0) return false;
			MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (value != null ? 1 : 0)) ?? found[0];
			ParameterInfo[] ps = method.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
				args = new object[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			// As in Unity, a script's exception is logged and the frame goes on.
			try { method.Invoke(target, args); }
			catch (TargetInvocationException e) { Console.WriteLine("error: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message.Replace('\n', ' ') + " (" + target.GetType().Name + "." + message + ")"); }
			return true;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo[] found;
			if (methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !list.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition() || SameSignature(x, m)))
						list.Add(m);
			found = list.ToArray();
			methods[key] = found;
			return found;
		}

		static bool SameSignature(MethodInfo a, MethodInfo b)
		{
			return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
		}

		// ---- invokes ----

		internal static void AddInvoke(MonoBehaviour target, string method, float delay, float rate)
		{
			Invocation i = new Invocation();
			i.target = target; i.method = method; i.at = time + delay; i.rate = rate;
			invokes.Add(i);
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			invokes.RemoveAll(i => ReferenceEquals(i.target, target) && i.method == method);
		}
	}
}
