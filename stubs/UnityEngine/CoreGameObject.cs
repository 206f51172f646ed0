// Stand-in for UnityEngine (Unity 4.x): GameObject (tree, components, active flags, tags, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool prefabFlag;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		// A prefab (e.g. a view that Resources.Load builds) is not part of the scene: its components get no messages
		// (no Awake/OnEnable/Start/Update) and Find skips it, until Instantiate copies it. Set on the root before adding
		// components; children parented under a prefab are prefab too.
		public static GameObject CreatePrefabRoot(string name) {
			var go = new GameObject(name);
			go.prefabFlag = true;
			return go;
		}

		public bool isPrefab {
			get { return prefabFlag || (transform.parent is object && transform.parent.gameObject.isPrefab); }
			set { prefabFlag = value; EngineHost.Sync(this); }
		}

		public Transform transform { get; private set; }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is accepted as a tag, and FindGameObjectWithTag returns null for an unknown
		/// one. Unity throws for a tag that is not defined in the tag manager, in both places.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool CompareTag(string tag) { return this.tag == tag; }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy { get { return activeFlag && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (activeFlag == value) return;
			activeFlag = value;
			EngineHost.Sync(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		/// <summary>
		/// Only a whole-name match counts here, so a name containing '/' finds nothing. Unity
		/// treats '/' as a path and walks the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in EngineHost.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) return go;
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() {
			foreach (Component c in components)
				if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in components)
				if (c is T t) list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			CollectInChildren(this, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> list) {
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T t) list.Add(t);
			foreach (Transform child in go.transform.children.ToArray())
				CollectInChildren(child.gameObject, includeInactive, list);
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t is object; t = t.parent) {
				if (!t.gameObject.activeInHierarchy) continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		// Adds the [RequireComponent] types first; Awake/OnEnable run at once when the object is active in the scene.
		public Component AddComponent(Type componentType) {
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = Attach(componentType);
			if (c is MonoBehaviour mb) EngineHost.Sync(new List<MonoBehaviour> { mb });
			return c;
		}

		internal Component Attach(Type componentType) {
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
			return c;
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

		// Like Unity, reaches the object's MonoBehaviours (enabled or not) only while the object is active; a method
		// whose parameter can't take the value is passed over for one without parameters.
		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (!(c is MonoBehaviour mb)) continue;
				MethodInfo m = EngineHost.FindMethod(mb.GetType(), methodName, 1);
				if (m != null && value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) m = null;
				m = m ?? EngineHost.FindMethod(mb.GetType(), methodName, 0);
				if (m == null) continue;
				received = true;
				EngineHost.Invoke(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
