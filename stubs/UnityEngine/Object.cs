// Stand-in for the engine's object model (UnityEngine): Object with the engine's null rules, GameObject,
// Component, Behaviour, MonoBehaviour, ScriptableObject, Transform and RectTransform. No rendering.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>A destroyed object equals null and is false as a bool, as in the engine.</summary>
		static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return IsAlive(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aa = IsAlive(a), ba = IsAlive(b);
			if (!aa || !ba) return aa == ba;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public int GetInstanceID() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			T clone = (T)Engine.Clone(original, null);
			Transform t = clone is GameObject ? ((GameObject)(Object)clone).transform : ((Component)(Object)clone).transform;
			t.position = position;
			t.rotation = rotation;
			return clone;
		}
		/// <summary>Destroys at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void Destroy(Object obj, float delay) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object target) { Engine.DontDestroyOnLoad(target); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return Engine.FindObjectsOfType(type).Find(o => true); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindObjectsOfType(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal EngineScene engineScene;
		Transform t;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type type in components) AddComponent(type);
		}
		internal GameObject(string name, bool inScene, bool rect = false)
		{
			this.name = name;
			t = rect ? new RectTransform() : new Transform();
			t.go = this;
			t.name = name;
			components.Add(t);
			if (inScene) Engine.Register(this);
		}

		public Transform transform { get { return t; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return !destroyed && active && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			Engine.ActivationChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				if (type == typeof(RectTransform) && !(t is RectTransform)) ReplaceTransform(new RectTransform());
				return t;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			c.name = name;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}
		void ReplaceTransform(Transform n)
		{
			n.go = this;
			n.name = name;
			n.CopyFrom(t);
			components[components.IndexOf(t)] = n;
			t = n;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform child in t.children)
			{
				T found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				received |= Engine.Invoke(mb, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public static GameObject Find(string name) { return Engine.Find(name); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go == null) base.name = value; else go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public bool CompareTag(string tag) { return go.tag == tag; }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			System.Reflection.MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.stopped = true; }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }
		public void Invoke(string methodName, float time) { StartCoroutine(Engine.InvokeLater(this, methodName, time)); }
		public void CancelInvoke() { Engine.StopCoroutines(this, "Invoke", null); }
		public bool IsInvoking(string methodName) { return false; }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyFrom(Transform o)
		{
			localPosition = o.localPosition;
			localRotation = o.localRotation;
			localScale = o.localScale;
			parentTransform = o.parentTransform;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(o)] = this;
			children.AddRange(o.children);
			foreach (Transform c in children) c.parentTransform = this;
		}

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position; Quaternion rot = rotation;
			bool was = go.activeInHierarchy;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null)
			{
				p.children.Add(this);
				Engine.Reparented(go, p.go);
			}
			if (worldPositionStays) { position = pos; rotation = rot; }
			Engine.ActivationChanged(go, was);
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string n)
		{
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
		}
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void Translate(Vector3 t) { position += rotation * t; }
	}

	public enum Space { World, Self }

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }
	}
}
