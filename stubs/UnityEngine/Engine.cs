/*
 * Stand-in for the Unity engine (not rebuilt here): its player loop. Engine calls the scripts'
 * messages by reflection (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy,
 * OnTriggerEnter/Stay, OnMouseOver/Exit), runs coroutines, clones hierarchies for Instantiate,
 * destroys at the end of the frame and switches scenes. Host is stand-in-only: what a host
 * program needs to play Unity's part (build scenes, run frames, feed the pointer and keys).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Stand-in-only: the host program's handle on the engine.</summary>
	public static class Host
	{
		/// <summary>Builds the scene of the given name; what it creates wakes once it returns.</summary>
		public static Action<string> SceneBuilder;
		public static string Scene { get; internal set; }
		/// <summary>Seconds that Application.LoadLevelAsync takes.</summary>
		public static float AsyncLoadSeconds = 2f;
		/// <summary>Print each report to the console as well.</summary>
		public static bool Echo;
		public static bool Verbose;
		public static bool QuitRequested { get; internal set; }
		/// <summary>One line for each call that reaches an outside service, a sound or a URL.</summary>
		public static readonly List<string> Reports = new List<string>();
		/// <summary>Exceptions thrown by the scripts, which Unity logs and goes on.</summary>
		public static readonly List<string> Errors = new List<string>();

		public static void Report(string line)
		{
			Reports.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		internal static void Error(Exception e)
		{
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(text);
			Console.Error.WriteLine(text);
		}

		public static void LoadScene(string name) => Engine.LoadFirstScene(name);
		public static void Frame() => Engine.Frame();
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0 && !QuitRequested; i--) Engine.Frame();
		}
		/// <summary>A GameObject kept out of the scene, to be instantiated.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			Engine.MakePrefab(go);
			return go;
		}
		public static void Pointer(bool down, Vector2 position) => Input.Set(down, position);
		public static void Key(KeyCode key) => Input.Press(key);
		/// <summary>OnApplicationPause to every active object: the app leaves the screen (true) or comes back.</summary>
		public static void ApplicationPause(bool paused) => Engine.ApplicationPause(paused);
		/// <summary>The script execution order: lower runs earlier, 0 by default, creation order within one order.</summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		public static void DefineLayer(int layer, string name) => LayerMask.names[layer] = name;
		public static IReadOnlyDictionary<string, int> Prefs => PlayerPrefs.All;
		/// <summary>Destroys every object, even those kept between scenes, and starts time again.</summary>
		public static void Reset() => Engine.Reset();
	}

	internal static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
		internal static string pendingScene;
		static bool building;
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static Collider hovered;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<GameObject> Live() => objects;
		internal static GameObject GameObjectOf(Object o) => o as GameObject ?? ((Component)o).gameObject;
		internal static void Register(GameObject go) => objects.Add(go);

		internal static void MakePrefab(GameObject go)
		{
			foreach (GameObject g in Subtree(go)) { g.prefab = true; objects.Remove(g); }
		}

		internal static List<GameObject> Subtree(GameObject go)
		{
			List<GameObject> list = new List<GameObject> { go };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			return list;
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go) => go.components.OfType<MonoBehaviour>().ToList();

		// Messages

		static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			return methods[(type, name)] = found;
		}

		internal static object Invoke(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try
			{
				return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Host.Error(e.InnerException);
				return null;
			}
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets.ToList())
				if (go.activeInHierarchy)
					foreach (MonoBehaviour mb in Behaviours(go))
						if (!mb.destroyed && Find(mb.GetType(), name) != null)
						{
							received = true;
							Invoke(mb, name, value);
						}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		static void Deliver(GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (MonoBehaviour mb in Behaviours(go))
				if (mb.awoken && !mb.destroyed) Invoke(mb, name, arg);
		}

		internal static void ApplicationPause(bool paused)
		{
			foreach (GameObject go in objects.ToList()) Deliver(go, "OnApplicationPause", paused);
		}

		// Life cycle

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Invoke(mb, "Awake", null);
			}
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable", null);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !building && !go.prefab && go.activeInHierarchy) Wake(mb);
			return c;
		}

		internal static void SetActive(GameObject go, bool value, bool recursive)
		{
			List<GameObject> sub = Subtree(go);
			bool[] before = sub.Select(g => g.activeInHierarchy).ToArray();
			go.self = value;
			if (recursive) foreach (GameObject g in sub) g.self = value;
			if (building || go.prefab) return;
			for (int i = 0; i < sub.Count; i++)
			{
				if (sub[i].activeInHierarchy == before[i]) continue;
				foreach (MonoBehaviour mb in Behaviours(sub[i]))
				{
					if (mb.destroyed || sub[i].activeInHierarchy != !before[i]) continue;
					if (!before[i]) Wake(mb);
					else if (mb.awoken)
					{
						if (mb.enabled) Invoke(mb, "OnDisable", null);
						foreach (Coroutine co in routines) if (co.owner == mb) co.finished = true;
					}
				}
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is Component c)
			{
				// A behaviour destroyed here gets only OnDestroy, as do whole objects below; Unity
				// calls OnDisable first on one that is enabled and active.
				if (c is MonoBehaviour mb && mb.awoken) Invoke(mb, "OnDestroy", null);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject go = (GameObject)obj;
			foreach (GameObject g in Subtree(go))
			{
				foreach (MonoBehaviour mb in Behaviours(g))
					if (mb.awoken && !mb.destroyed) Invoke(mb, "OnDestroy", null);
				foreach (Component comp in g.components) comp.destroyed = true;
				g.transform.destroyed = true;
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.parent?.children.Remove(go.transform);
		}

		// Instantiate

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CopyTree(GameObjectOf(original), null, map);
			root.name += "(Clone)";
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform))
				{
					if (c is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
					CopyFields(c, pair.Value, c.GetType(), typeof(Component), map);
				}
			if (!building)
				foreach (GameObject g in Subtree(root))
					foreach (MonoBehaviour mb in Behaviours(g))
						if (!mb.awoken && g.activeInHierarchy) Wake(mb);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, self = source.self };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent?.transform, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToList()) CopyTree(child.gameObject, go, map);
			return go;
		}

		// Unity copies public and [SerializeField] fields of serializable types; others keep
		// the values that the new instance's field initialisers gave them.
		static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != stop && t != typeof(Behaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
						f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			return (t.IsValueType && t.Namespace == "UnityEngine") || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Copy(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = value.GetType();
			if (t.IsValueType || value is string) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Copy(item, map));
				return copy;
			}
			object result = Activator.CreateInstance(t, true);
			CopyFields(value, result, t, typeof(object), map);
			return result;
		}

		// Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine { owner = owner, frame = Time.frameCount };
			co.stack.Push(routine);
			Advance(co);
			if (!co.finished) routines.Add(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			while (co.stack.Count > 0)
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Host.Error(e); break; }
				if (!more) { co.stack.Pop(); continue; }
				if (top.Current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.waitingOn = top.Current;
				if (top.Current is WaitForSeconds w) co.resumeAt = Time.time + w.seconds;
				return;
			}
			co.finished = true;
		}

		static bool Ready(Coroutine co)
		{
			switch (co.waitingOn)
			{
				case WaitForSeconds _: return Time.time >= co.resumeAt - 0.001f;
				case WWW www: return www.isDone;
				case AsyncOperation op: return op.isDone;
				case Coroutine other: return other.finished;
				default: return true;
			}
		}

		static void StepCoroutines()
		{
			foreach (Coroutine co in routines.ToList())
			{
				if (co.finished || co.frame == Time.frameCount) continue;
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.finished = true;
				else if (Ready(co)) Advance(co);
			}
			routines.RemoveAll(co => co.finished);
		}

		// Frames

		internal static void Frame()
		{
			Time.Advance();
			Input.BeginFrame();
			// Each frame runs exactly one FixedUpdate pass here; Unity runs FixedUpdate zero or
			// several times per frame to keep its fixed timestep.
			Run("FixedUpdate");
			Triggers();
			Mouse();
			Run("Update");
			// No LateUpdate pass follows Update here, unlike Unity, which calls LateUpdate after
			// Update every frame.
			StepCoroutines();
			EndOfFrame();
		}

		// Only the behaviours active when the pass begins take part in it, in the execution order.
		static void Run(string message)
		{
			List<MonoBehaviour> active = objects.Where(go => go.activeInHierarchy).SelectMany(Behaviours)
				.Where(mb => mb.awoken && mb.enabled && !mb.destroyed)
				.OrderBy(mb => Host.ExecutionOrder.TryGetValue(mb.GetType(), out int order) ? order : 0).ToList();
			foreach (MonoBehaviour mb in active)
			{
				if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				if (!mb.started)
				{
					mb.started = true;
					Invoke(mb, "Start", null);
					if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
				}
				Invoke(mb, message, null);
			}
		}

		static List<Collider> Colliders() =>
			objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

		static bool HandlesTriggers(Collider c) =>
			c.gameObject.components.Any(m => m is MonoBehaviour && (Find(m.GetType(), "OnTriggerEnter") != null || Find(m.GetType(), "OnTriggerStay") != null));

		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		// Two colliders that start to overlap (seen from the camera, in x and y) get
		// OnTriggerEnter, and OnTriggerStay on each later step, unless their layers ignore each other.
		static void Triggers()
		{
			List<Collider> all = Colliders();
			bool[] handles = all.Select(HandlesTriggers).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					// Only bounds, layers and hierarchy decide a pair here: no trigger flag or
					// Rigidbody is needed, whereas Unity sends trigger messages only when one
					// collider is a trigger and one of them has a Rigidbody.
					if (!handles[i] && !handles[j] || Physics.Ignored(a.gameObject.layer, b.gameObject.layer)
						|| Related(a.transform, b.transform) || !a.bounds.Overlaps2D(b.bounds)) continue;
					string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
					now.Add((a, b));
					Deliver(a.gameObject, message, b);
					Deliver(b.gameObject, message, a);
				}
			// A pair that no longer overlaps is just dropped: OnTriggerExit is never sent here,
			// unlike Unity.
			touching = now;
		}

		internal static Collider ColliderAt(Vector2 point, int layerMask)
		{
			Collider best = null;
			foreach (Collider c in Colliders())
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Contains2D(point)
					&& (best == null || c.bounds.min.z < best.bounds.min.z)) best = c;
			return best;
		}

		static void Mouse()
		{
			Camera cam = Camera.main;
			// The pointer's screen position is tested straight against world bounds in x and y,
			// and the lowest min z wins, where Unity casts a ray from the camera.
			Collider hit = cam == null ? null : ColliderAt(Input.mousePosition, cam.cullingMask);
			if (hovered != null && hovered != hit) Deliver(hovered.gameObject, "OnMouseExit", null);
			hovered = hit;
			// OnMouseEnter, OnMouseDown, OnMouseDrag and OnMouseUp are never sent here, unlike
			// Unity.
			if (hit != null) Deliver(hit.gameObject, "OnMouseOver", null);
		}

		static void DestroyQueued()
		{
			while (destroyQueue.Count > 0)
			{
				List<Object> list = destroyQueue.ToList();
				destroyQueue.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}

		static void EndOfFrame()
		{
			DestroyQueued();
			foreach (AsyncOperation op in loads.ToList())
				if (Time.time >= op.readyAt - 0.001f)
				{
					loads.Remove(op);
					LoadScene(op.scene);
					op.isDone = true;
				}
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
			DestroyQueued();
		}

		// Scenes

		internal static void LoadFirstScene(string name)
		{
			LoadScene(name);
			DestroyQueued();
		}

		internal static void LoadScene(string name)
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) DestroyNow(go);
			int first = objects.Count;
			building = true;
			try { Host.SceneBuilder?.Invoke(name); }
			finally { building = false; }
			Host.Scene = name;
			foreach (GameObject go in objects.Skip(first).ToList())
				foreach (MonoBehaviour mb in Behaviours(go))
					if (!mb.awoken && !mb.destroyed && go.activeInHierarchy) Wake(mb);
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.Where(g => g.transform.parent == null).OrderBy(g => g.keep).ToList()) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			routines.Clear();
			loads.Clear();
			touching.Clear();
			pendingScene = null;
			hovered = null;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reload();
			Host.Reports.Clear();
			Host.Errors.Clear();
			Host.QuitRequested = false;
			Host.Scene = null;
		}
	}
}
