// Stand-in for the Unity engine: the driver that runs frames (lifecycle messages, coroutines,
// invokes, end-of-frame destroys, time) and the hooks the player uses to feed input and act on objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine.StandIn {
	public static class Engine {
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Object> destroys = new List<Object>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		internal static string pendingScene;

		class InvokeEntry {
			public MonoBehaviour target;
			public string method;
			public float time, repeat;
		}

		// Runs after the behaviours' Update each frame (the tween stand-in hooks in here).
		public static event Action Updated;

		// Runs when LoadScene has swapped the scenes, with the scene's name: the player makes there the
		// loaded scene's root objects that the game looks up by name.
		public static event Action<string> SceneLoaded;

		// Starts a run; the objects of an earlier run in the same process (tests) are destroyed.
		public static void Init(string dataPath, string persistentDataPath) {
			foreach (GameObject g in Roots)
				DestroyNow(g);
			destroys.Clear();
			pendingScene = null;
			Application.dataPath = Path.GetFullPath(dataPath).TrimEnd('/', '\\');
			Application.persistentDataPath = Path.GetFullPath(persistentDataPath).TrimEnd('/', '\\');
			Directory.CreateDirectory(Application.persistentDataPath);
			SceneManager.active = new Scene("startScene");
		}

		public static List<GameObject> Roots {
			get {
				List<GameObject> live = new List<GameObject>();
				foreach (GameObject g in roots)
					if (!g.destroyed)
						live.Add(g);
				return live;
			}
		}

		public static void Frame() {
			WWW.WaitPending();
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot)
				if (!b.started && Runs(b)) {
					b.started = true;
					Message(b, "Start", null, false);
				}
			foreach (MonoBehaviour b in snapshot)
				if (b.started && Runs(b))
					Message(b, "Update", null, false);
			try {
				Updated?.Invoke();
			} catch (Exception e) {
				Debug.LogException(e);
			}
			Coroutines.Step();
			RunInvokes();
			foreach (MonoBehaviour b in snapshot)
				if (b.started && Runs(b))
					Message(b, "LateUpdate", null, false);
			EndOfFrame();
			Input.EndFrame();
			Time.Advance();
		}

		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.isActiveAndEnabled; }

		static void EndOfFrame() {
			foreach (Object d in destroys.ToArray()) {
				destroys.Remove(d);
				DestroyNow(d);
			}
			if (pendingScene != null) {
				string scene = pendingScene;
				pendingScene = null;
				foreach (GameObject g in Roots)
					if (!g.dontDestroy)
						DestroyNow(g);
				SceneManager.active = new Scene(scene);
				try {
					SceneLoaded?.Invoke(scene);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}

		// Path of names from the root, e.g. "UICanvas/UILayer/Panel".
		public static string PathOf(GameObject go) {
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
				path = t.gameObject.name + "/" + path;
			return path;
		}

		// Finds the object at a path from a root without making anything; null when missing.
		public static GameObject Lookup(string path) {
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject root in Roots) {
				if (root.name != parts[0])
					continue;
				Transform t = root.transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.Child(parts[i]);
				if (t != null)
					return t.gameObject;
			}
			return null;
		}

		// The component of that type on the object, or null; never makes one (for the player's show).
		public static T Has<T>(GameObject go) where T : class {
			return go.FindComponent(typeof(T)) as T;
		}

		// GameObject.Find: an active object by name or path. A missing name is null, as the game also
		// looks up objects it spawns itself; a path that names nothing is the missing scene's content,
		// made of blank objects.
		internal static GameObject FindOrMake(string path) {
			string[] parts = path.Trim('/').Split('/');
			GameObject first = null;
			bool exists = false;
			foreach (GameObject root in Roots)
				Search(root.transform, parts[0], ref first, ref exists);
			if (parts.Length == 1 || (first == null && exists))
				return first;
			if (first == null)
				first = new GameObject(parts[0]);
			Transform t = first.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
			return t.gameObject.activeInHierarchy ? t.gameObject : null;
		}

		static void Search(Transform t, string name, ref GameObject found, ref bool exists) {
			if (found != null)
				return;
			if (t.gameObject.name == name) {
				exists = true;
				if (t.gameObject.activeInHierarchy) {
					found = t.gameObject;
					return;
				}
			}
			foreach (Transform c in t.children)
				Search(c, name, ref found, ref exists);
		}

		internal static void AddRoot(GameObject go) {
			if (!roots.Contains(go))
				roots.Add(go);
		}

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		// An engine component type is made when GetComponent finds none; a game script is not.
		internal static bool MadeOnDemand(Type type) {
			return type.Assembly == typeof(Engine).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
				&& type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform);
		}

		// Game scripts get the lifecycle; the engine's own components have no messages.
		internal static void ComponentAdded(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.GetType().Assembly == typeof(Engine).Assembly)
				return;
			behaviours.Add(b);
			if (c.gameObject.activeInHierarchy)
				Activate(b);
		}

		static void Activate(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Message(b, "Awake", null, false);
			}
			if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy) {
				b.enableCalled = true;
				Message(b, "OnEnable", null, false);
			}
		}

		static void Deactivate(MonoBehaviour b) {
			if (b.enableCalled) {
				b.enableCalled = false;
				Message(b, "OnDisable", null, false);
			}
		}

		internal static void EnabledChanged(Behaviour c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || !b.awoken || !b.gameObject.activeInHierarchy)
				return;
			if (b.enabled)
				Activate(b);
			else
				Deactivate(b);
		}

		// Called when the object's activeInHierarchy changed; visits the children that follow it.
		internal static void ActiveChanged(GameObject go, bool active) {
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed) {
					if (active) {
						Activate(b);
					} else {
						Deactivate(b);
						Coroutines.StopAll(b);
					}
				}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf)
					ActiveChanged(child.gameObject, active);
		}

		internal static void ScheduleDestroy(Object obj) {
			destroys.Add(obj);
		}

		internal static void DestroyNow(Object obj) {
			if (obj.destroyed)
				return;
			if (obj is GameObject go) {
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray())
					DestroyComponent(c);
				go.destroyed = true;
				Transform p = go.transform.parent;
				if (p != null)
					p.children.Remove(go.transform);
				roots.Remove(go);
			} else if (obj is Transform t) {
				DestroyNow(t.gameObject);
			} else if (obj is Component c) {
				DestroyComponent(c);
				c.gameObject.components.Remove(c);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c) {
			if (c is MonoBehaviour b) {
				Deactivate(b);
				if (b.awoken)
					Message(b, "OnDestroy", null, false);
				Coroutines.StopAll(b);
				behaviours.Remove(b);
				CancelInvoke(b, null);
			}
			c.destroyed = true;
		}

		// A message method by name, non-public ones too, looked up once per type.
		// With withArg, a method of one parameter is taken first, else one of none.
		internal static MethodInfo Method(Type type, string name, bool withArg = false) {
			Dictionary<string, MethodInfo> byName;
			if (!methods.TryGetValue(type, out byName))
				methods[type] = byName = new Dictionary<string, MethodInfo>();
			string key = withArg ? name + "(arg)" : name;
			MethodInfo m;
			if (!byName.TryGetValue(key, out m)) {
				m = Declared(type, name, 0);
				if (withArg)
					m = Declared(type, name, 1) ?? m;
				byName[key] = m;
			}
			return m;
		}

		static MethodInfo Declared(Type type, string name, int parameters) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == parameters && !mi.IsGenericMethodDefinition)
						return mi;
			return null;
		}

		// Calls a message on a behaviour; an exception is logged and the frame goes on.
		internal static bool Message(MonoBehaviour b, string name, object arg, bool withArg) {
			MethodInfo m = Method(b.GetType(), name, withArg);
			if (m == null)
				return false;
			try {
				object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
				object r = m.Invoke(b, args);
				if (r is IEnumerator e)
					b.StartCoroutine(e);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException(e);
			}
			return true;
		}

		internal static void AddInvoke(MonoBehaviour b, string method, float time, float repeat) {
			invokes.Add(new InvokeEntry { target = b, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour b, string method) {
			invokes.RemoveAll(e => e.target == (object)b && (method == null || e.method == method));
		}

		static void RunInvokes() {
			float now = Time.time;
			foreach (InvokeEntry e in invokes.ToArray()) {
				if (e.time > now || !invokes.Contains(e))
					continue;
				if (e.repeat > 0f)
					e.time += e.repeat;
				else
					invokes.Remove(e);
				if (!e.target.destroyed)
					Message(e.target, e.method, null, false);
			}
		}

		// ---- acting on objects for the player ----

		// Clicks an object: the click handlers of its active components (Button.onClick too).
		public static void Click(GameObject go) {
			PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
			foreach (IPointerClickHandler h in Handlers<IPointerClickHandler>(go))
				Safe(() => h.OnPointerClick(data));
		}

		static List<T> Handlers<T>(GameObject go) {
			List<T> found = new List<T>();
			foreach (Component c in go.components)
				if (c is T h && c is Behaviour b && !b.destroyed && b.isActiveAndEnabled)
					found.Add(h);
			return found;
		}

		// Drags an object by delta: begin-drag and drag handlers of its components.
		public static void Drag(GameObject go, Vector2 delta) {
			PointerEventData data = new PointerEventData(EventSystem.current) { position = Input.mousePosition };
			foreach (IBeginDragHandler h in Handlers<IBeginDragHandler>(go))
				Safe(() => h.OnBeginDrag(data));
			data.delta = delta;
			data.position = data.position + delta;
			Input.SetMouse(data.position);
			foreach (IDragHandler h in Handlers<IDragHandler>(go))
				Safe(() => h.OnDrag(data));
		}

		// The object entered a trigger collider of that name: OnTriggerEnter on its behaviours.
		public static void Trigger(GameObject go, string colliderName) {
			GameObject other = new GameObject(colliderName, true);
			Collider col = other.AddComponent<Collider>();
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b && Runs(b))
					Message(b, "OnTriggerEnter", col, true);
		}

		// Types into an InputField: sets its text (onValueChanged fires).
		public static void Type(GameObject go, string text) {
			InputField field = go.GetComponent<InputField>();
			Safe(() => field.text = text);
		}

		static void Safe(Action a) {
			try {
				a();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
	}
}
