// Stand-in for the engine's player loop (UnityEngine): the object registry, the MonoBehaviour
// lifecycle in the engine's order, coroutines, scene loading, and building objects as scene and
// prefab loading does. The host drives it: Boot, Frame, Build and Reset are its side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal sealed class EngineScene
	{
		public string name;
		public int buildIndex;
		public int handle;
	}

	public static class Engine
	{
		/// <summary>The time one frame advances, in seconds.</summary>
		public static float Step = 0.02f;
		/// <summary>Exceptions thrown by the game's callbacks; the engine logs them and goes on, as Unity does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		internal static int frame;
		internal static bool inFrame;
		/// <summary>Above zero while objects are built: nothing wakes until the building ends.</summary>
		static int asleep;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static string[] buildList = new string[0];
		static EngineScene activeScene = new EngineScene { name = "", buildIndex = -1, handle = 0 };
		static readonly EngineScene dontDestroyScene = new EngineScene { name = "DontDestroyOnLoad", buildIndex = -1, handle = -1 };
		static int sceneHandles;
		static object pendingLoad;
		static AsyncOperation pendingOperation;

		// ---------------- the host's side ----------------

		/// <summary>
		/// Starts the player: every [RuntimeInitializeOnLoadMethod] of the given assemblies runs first,
		/// then scene 0 loads unless one of them asked for another scene.
		/// </summary>
		public static void Boot(string[] scenes, params Assembly[] assemblies)
		{
			buildList = scenes;
			foreach (Assembly assembly in assemblies)
				foreach (Type type in assembly.GetTypes())
					foreach (MethodInfo m in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) Call(null, m, null);
			if (pendingLoad == null) pendingLoad = 0;
			LoadPending();
		}

		/// <summary>Runs one frame: Start, FixedUpdate, Update, LateUpdate, their coroutines, then destruction and scene loads.</summary>
		public static void Frame()
		{
			inFrame = true;
			frame++;
			Time.Advance(Step);
			Networking.UnityWebRequest.Deliver();
			if (pendingOperation != null && pendingOperation.progress < 0.9f) pendingOperation.progress = 0.9f;
			foreach (MonoBehaviour mb in Snapshot())
				if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed)
				{
					mb.started = true;
					object r = Message(mb, "Start", null);
					if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, "Start");
				}
			// FixedUpdate runs exactly once per frame here, with Step as its only time step, where
			// Unity runs it zero or more times a frame to keep pace with its fixed time step.
			Run("FixedUpdate");
			Resume(typeof(WaitForFixedUpdate));
			Run("Update");
			Resume(null);
			Run("LateUpdate");
			Resume(typeof(WaitForEndOfFrame));
			inFrame = false;
			FlushDestroyed();
			if (pendingOperation != null && pendingOperation.allowSceneActivation && pendingLoad == null)
			{
				pendingLoad = pendingOperation.target;
			}
			if (pendingLoad != null) LoadPending();
			Input.EndFrame();
		}

		public static void Frames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }

		/// <summary>Runs frames until the condition holds or the frame limit passes; true when it held.</summary>
		public static bool FramesUntil(Func<bool> condition, int limit = 3000)
		{
			for (int i = 0; i < limit; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		/// <summary>
		/// Builds objects as the engine loads a scene: each root component type on its own GameObject,
		/// every empty serialized reference filled, the link step run, and only then the objects wake.
		/// </summary>
		public static List<Component> Build(IEnumerable<Type> rootTypes, Action<List<Component>> link = null)
		{
			List<Component> roots = new List<Component>();
			asleep++;
			try
			{
				foreach (Type type in rootTypes) roots.Add(new GameObject(type.Name, true).AddComponent(type));
				foreach (Component c in roots) Fill(c, roots, new List<Component>());
				if (link != null) link(roots);
			}
			finally { asleep--; }
			foreach (GameObject go in objects.Where(o => o.engineScene == activeScene && o.transform.parent == null).ToList()) ActivationChanged(go, false);
			return roots;
		}

		/// <summary>Builds a prefab asset: one GameObject outside every scene carrying the given components.</summary>
		public static GameObject BuildPrefab(string name, IEnumerable<Type> types)
		{
			GameObject go = new GameObject(name, false);
			List<Component> roots = types.Select(t => go.AddComponent(t)).ToList();
			foreach (Component c in roots) Fill(c, roots, new List<Component>());
			return go;
		}

		/// <summary>Adds a component as scene loading does: its empty serialized references filled, the given roots first.</summary>
		public static Component AddComponent(GameObject go, Type type, List<Component> roots)
		{
			Component c = go.AddComponent(type);
			Fill(c, roots, new List<Component>());
			return c;
		}

		/// <summary>Forgets every object, coroutine, scene and cached asset, as a new start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList()) MarkDestroyed(go);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			destroyQueue.Clear();
			Exceptions.Clear();
			pendingLoad = null;
			pendingOperation = null;
			activeScene = new EngineScene { name = "", buildIndex = -1, handle = 0 };
			QuitRequested = false;
			frame = 0;
			Time.Reset();
			Input.Reset();
			PlayerPrefs.Reset();
			Resources.Reset();
			SceneManager.Reset();
		}

		/// <summary>The object's path from its root, as the hierarchy window shows it.</summary>
		public static string PathOf(GameObject go)
		{
			Transform p = go.transform.parent;
			return p == null ? go.name : PathOf(p.gameObject) + "/" + go.name;
		}

		/// <summary>Runs an application pause or resume, as the device does when the app leaves or comes back.</summary>
		public static void Pause(bool pause) { Broadcast("OnApplicationPause", pause); }

		/// <summary>Quits as the engine does: OnApplicationQuit everywhere, then PlayerPrefs are written.</summary>
		public static void Quit()
		{
			// Only OnApplicationQuit runs here and nothing is destroyed; when Unity quits it also
			// disables and destroys every object, calling OnDisable and OnDestroy.
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		// ---------------- registry and lifecycle ----------------

		internal static void Register(GameObject go)
		{
			go.engineScene = activeScene;
			objects.Add(go);
		}

		internal static void Reparented(GameObject child, GameObject parent)
		{
			SetScene(child, parent.engineScene);
		}

		static void SetScene(GameObject go, EngineScene scene)
		{
			if (go.engineScene == null && scene != null) objects.Add(go);
			go.engineScene = scene;
			foreach (Transform c in go.transform.children) SetScene(c.gameObject, scene);
		}

		internal static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go == null || go.engineScene == null) return;
			// The root of the target's hierarchy moves here, with every child under it; Unity acts
			// only on a root object and leaves a child where it is, with a warning.
			SetScene(go.transform.root.gameObject, dontDestroyScene);
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), true))
				if (c.gameObject.GetComponent(r.type) == null) c.gameObject.AddComponent(r.type);
			if (mb == null || c.gameObject.engineScene == null) return;
			behaviours.Add(mb);
			if (c.gameObject.activeInHierarchy && asleep == 0) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				Message(mb, "Awake", null);
			}
			if (mb.enabled && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
			{
				mb.enabledCalled = true;
				Message(mb, "OnEnable", null);
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			StopCoroutines(mb, null, null);
			if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Message(mb, "OnDisable", null);
			}
		}

		internal static void ActivationChanged(GameObject go, bool wasActive)
		{
			if (go.engineScene == null || go.destroyed || asleep > 0) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (MonoBehaviour mb in Subtree(go).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
			{
				if (mb.destroyed) continue;
				if (now && mb.gameObject.activeInHierarchy) Wake(mb);
				else if (!now) Sleep(mb);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.gameObject.engineScene == null || !mb.gameObject.activeInHierarchy || asleep > 0) return;
			if (mb.enabled) Wake(mb);
			else if (mb.enabledCalled)
			{
				mb.enabledCalled = false;
				Message(mb, "OnDisable", null);
			}
		}

		static IEnumerable<GameObject> Subtree(GameObject go)
		{
			yield return go;
			foreach (Transform c in go.transform.children.ToList())
				foreach (GameObject d in Subtree(c.gameObject)) yield return d;
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (!obj) return;
			// Outside a frame the object is destroyed at once; Unity always defers Destroy to
			// later in the current frame.
			if (immediate || !inFrame) { DestroyNow(obj); return; }
			if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroyed()
		{
			while (destroyQueue.Count > 0)
			{
				Object o = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(o);
			}
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> tree = Subtree(go).ToList();
				foreach (GameObject g in tree)
					foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) EndBehaviour(mb);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree) MarkDestroyed(g);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			obj.destroyed = true;
		}

		static void EndBehaviour(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			Sleep(mb);
			if (mb.awoken) Message(mb, "OnDestroy", null);
			mb.destroyed = true;
			behaviours.Remove(mb);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
			behaviours.RemoveAll(b => b.gameObject == go);
		}

		internal static List<Object> FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { found.Add(go); continue; }
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		internal static GameObject Find(string name)
		{
			// This matches the whole name only, so a name with slashes is not read as a hierarchy
			// path, as Unity's GameObject.Find reads one.
			return objects.FirstOrDefault(o => !o.destroyed && o.activeInHierarchy && o.name == name);
		}

		// ---------------- messages ----------------

		static List<MonoBehaviour> Snapshot() { return behaviours.ToList(); }

		static void Run(string message)
		{
			foreach (MonoBehaviour mb in Snapshot())
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Message(mb, message, null);
		}

		static void Broadcast(string message, object value)
		{
			foreach (MonoBehaviour mb in Snapshot())
				if (!mb.destroyed && mb.isActiveAndEnabled) Invoke(mb, message, value);
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methods[key] = found;
			return found;
		}

		static object Message(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			return m == null ? null : Call(mb, m, value);
		}

		/// <summary>Calls a message method if the behaviour has one, the overload that takes the value first; true when it has.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = null;
			for (Type t = mb.GetType(); t != null && m == null && value != null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
			m = m ?? FindMethod(mb.GetType(), name);
			if (m == null) return false;
			object r = Call(mb, m, value);
			if (r is IEnumerator) StartCoroutine(mb, (IEnumerator)r, name);
			return true;
		}

		static object Call(object target, MethodInfo m, object value)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				return m.Invoke(target, ps.Length == 0 ? null : new object[] { value == null && ps[0].HasDefaultValue ? ps[0].DefaultValue : value });
			}
			catch (TargetInvocationException e)
			{
				Exceptions.Add(e.InnerException);
				Debug.LogException(e.InnerException);
				return null;
			}
		}

		// ---------------- coroutines ----------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine { owner = owner, method = method, root = routine };
			c.stack.Push(routine);
			coroutines.Add(c);
			StepCoroutine(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method, IEnumerator routine)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (method == null && routine == null || method != null && c.method == method || routine != null && c.root == routine)) c.stopped = true;
			coroutines.RemoveAll(c => c.stopped);
		}

		static void Resume(Type phase)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.stopped || c.done || c.owner.destroyed) { c.done = true; continue; }
				Type waitType = c.wait == null ? null : c.wait.GetType();
				bool fixedWait = waitType == typeof(WaitForFixedUpdate), endWait = waitType == typeof(WaitForEndOfFrame);
				if (phase == typeof(WaitForFixedUpdate) ? !fixedWait : phase == typeof(WaitForEndOfFrame) ? !endWait : fixedWait || endWait) continue;
				if (!endWait && c.stepFrame >= frame) continue;
				if (!Ready(c)) continue;
				StepCoroutine(c);
			}
			coroutines.RemoveAll(c => c.done || c.stopped);
		}

		static bool Ready(Coroutine c)
		{
			WaitForSeconds w = c.wait as WaitForSeconds;
			if (w != null) return Time.time >= c.resumeAt;
			Coroutine other = c.wait as Coroutine;
			if (other != null) return other.done || other.stopped;
			AsyncOperation op = c.wait as AsyncOperation;
			if (op != null) return op.isDone;
			return true;
		}

		static void StepCoroutine(Coroutine c)
		{
			c.stepFrame = frame;
			while (!c.stopped)
			{
				if (c.stack.Count == 0) { c.done = true; return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Exceptions.Add(e);
					Debug.LogException(e);
					c.done = true;
					return;
				}
				if (!moved) { c.stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator) { c.stack.Push((IEnumerator)current); continue; }
				c.wait = current;
				WaitForSeconds w = current as WaitForSeconds;
				if (w != null) c.resumeAt = Time.time + w.seconds;
				return;
			}
		}

		// ---------------- scenes ----------------

		internal static int SceneIndex(string name) { return Array.IndexOf(buildList, name); }
		internal static Scene ActiveScene { get { return new Scene(activeScene.name, activeScene.buildIndex, activeScene.handle); } }

		internal static void RequestLoad(object scene) { pendingLoad = scene; }

		internal static AsyncOperation RequestLoadAsync(object scene)
		{
			pendingOperation = new AsyncOperation { target = scene };
			return pendingOperation;
		}

		static void LoadPending()
		{
			object target = pendingLoad;
			pendingLoad = null;
			AsyncOperation op = pendingOperation != null && pendingOperation.target == target ? pendingOperation : null;
			if (op != null) pendingOperation = null;
			int index = target is int ? (int)target : SceneIndex((string)target);
			if (index < 0 || index >= buildList.Length)
			{
				Debug.LogError("Scene '" + target + "' couldn't be loaded because it is not in the build list");
				return;
			}
			foreach (GameObject go in objects.Where(o => o.engineScene == activeScene && o.transform.parent == null).ToList()) DestroyNow(go);
			activeScene = new EngineScene { name = buildList[index], buildIndex = index, handle = ++sceneHandles };
			SceneManager.RaiseLoaded(ActiveScene);
			if (op != null) op.Finish();
		}

		// ---------------- building and cloning ----------------

		/// <summary>The fields the engine serializes: public ones not marked [NonSerialized], and [SerializeField] ones.</summary>
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))) yield return f;
		}

		static void Fill(Component c, List<Component> roots, List<Component> chain)
		{
			if (c.GetType().Namespace != null && c.GetType().Namespace.StartsWith("UnityEngine")) return;
			List<Component> inner = new List<Component>(chain) { c };
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				// A serialized list, array or plain class (such as an AnimationCurve) is never null: empty at least.
				Type t = f.FieldType;
				if (f.GetValue(c) == null && t != typeof(string) && !typeof(Object).IsAssignableFrom(t))
				{
					if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
					else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t))
						f.SetValue(c, New(t));
				}
				if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
				Object current = f.GetValue(c) as Object;
				if (current) continue;
				// Each reference that is still empty gets a component found on the same object, up
				// the chain or among the roots, or else a new child or a blank asset named after
				// the field; in Unity a reference left unassigned loads as null.
				f.SetValue(c, Resolve(f, c, roots, inner));
			}
		}

		static Object Resolve(FieldInfo f, Component owner, List<Component> roots, List<Component> chain)
		{
			Type t = f.FieldType;
			GameObject parent = owner.gameObject;
			if (t == typeof(GameObject)) return Child(f.Name, parent, false);
			if (typeof(Component).IsAssignableFrom(t))
			{
				Component found = parent.components.FirstOrDefault(x => x != owner && t.IsInstanceOfType(x) && !(x is Transform))
					?? chain.AsEnumerable().Reverse().Skip(1).FirstOrDefault(x => t.IsInstanceOfType(x))
					?? roots.FirstOrDefault(x => t.IsInstanceOfType(x));
				if (found != null) return found;
				if (t.IsAbstract) return null;
				GameObject child = Child(f.Name, parent, t == typeof(RectTransform));
				Component made = child.AddComponent(t);
				Fill(made, roots, chain);
				return made;
			}
			if (t.IsAbstract) return null;
			Object asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
			asset.name = f.Name;
			return asset;
		}

		static GameObject Child(string name, GameObject parent, bool rect)
		{
			GameObject child = new GameObject(name, false, rect);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		internal static Object Clone(Object original, Transform parent)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return CloneAsset(original);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(go, map);
			if (parent != null) root.transform.SetParent(parent, false);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			root.name = go.name + "(Clone)";
			root.active = go.active;
			ActivationChanged(root, false);
			return map[original];
		}

		static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(go.name, true, go.transform is RectTransform);
			copy.active = false;
			copy.layer = go.layer;
			copy.transform.localPosition = go.transform.localPosition;
			copy.transform.localRotation = go.transform.localRotation;
			copy.transform.localScale = go.transform.localScale;
			if (go.transform is RectTransform) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)go.transform).sizeDelta;
			map[go] = copy;
			map[go.transform] = copy.transform;
			foreach (Component c in go.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = copy;
				if (c is Behaviour) ((Behaviour)n).enabled = ((Behaviour)c).enabled;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in go.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.active = child.gameObject.active;
				cc.transform.SetParent(copy.transform, false);
			}
			foreach (Component n in copy.components)
				if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
			return copy;
		}

		static Object CloneAsset(Object original)
		{
			Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, null);
			Type t = original.GetType();
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.Name.Contains("k__BackingField") && t.Namespace == "UnityEngine") f.SetValue(copy, f.GetValue(original));
			copy.name = original.name + "(Clone)";
			return copy;
		}

		/// <summary>A new instance as the serializer makes one: through the parameterless constructor where there is one.</summary>
		internal static object New(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(t, true);
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (o != null) { Object mapped; return map != null && map.TryGetValue(o, out mapped) ? mapped : o; }
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array a = (Array)value, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)value, b = (IList)Activator.CreateInstance(t);
				foreach (object e in a) b.Add(CopyValue(e, map));
				return b;
			}
			if (t.IsClass && t != typeof(string) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = New(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					f.SetValue(copy, f.IsNotSerialized ? f.GetValue(value) : CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
	}
}
