// Stand-in for Unity's UnityEngine.GameObject (Unity 4.x API): the scene list, activation (with the
// Awake/OnEnable/OnDisable calls it causes), components and GameObject.Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps every scene object in a static list in creation order. Each object has its own active
	/// flag, and activeInHierarchy is true only when its flag and every parent's flag are set.
	/// Activation changes record the earlier hierarchy state and pass it to Lifecycle, which sends
	/// Awake, OnEnable or OnDisable only when that state really changes. AddComponent first adds
	/// any missing RequireComponent types, then builds the component through AddRaw, whose
	/// thread-static owner lets the Component constructor see its GameObject. DestroyNow
	/// deactivates the object, destroys its children and components, then unlinks it from its
	/// parent and the scene.
	/// </summary>
	public sealed class GameObject : Object
	{
		// Every object in the scene (roots and children), in creation order.
		internal static readonly List<GameObject> scene = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		bool self = true;
		readonly Transform tr;

		public GameObject(string name) : this(name, true) { }
		public GameObject() : this("New Game Object", true) { }

		internal GameObject(string name, bool putInScene)
		{
			this.name = name;
			tr = (Transform)AddRaw(typeof(Transform));
			if (putInScene) { inScene = true; scene.Add(this); }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy {
			get {
				for (Transform t = tr; t != null; t = t.parent)
					if (!t.gameObject.self) return false;
				return true;
			}
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (self == value) return;
			bool was = activeInHierarchy;
			self = value;
			Lifecycle.ActiveChanged(this, was);
		}

		// Sets the own flag of this object and every descendant; each one that changes state is told.
		public void SetActiveRecursively(bool state)
		{
			var before = new List<KeyValuePair<GameObject, bool>>();
			Collect(before);
			foreach (var kv in before) kv.Key.self = state;
			foreach (var kv in before) Lifecycle.ActiveChanged(kv.Key, kv.Value);
		}
		void Collect(List<KeyValuePair<GameObject, bool>> list)
		{
			list.Add(new KeyValuePair<GameObject, bool>(this, activeInHierarchy));
			foreach (Transform c in tr.children) c.gameObject.Collect(list);
		}
		internal void SetSelfRaw(bool value) { self = value; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			Component c = AddRaw(componentType);
			if (inScene && activeInHierarchy) Lifecycle.Activate(c);
			return c;
		}

		// Creates and attaches a component without any lifecycle call (assets, clones, Transform).
		internal Component AddRaw(Type type)
		{
			Component.constructingOwner = this;
			try {
				var c = (Component)Activator.CreateInstance(type, true);
				c.go = this;
				components.Add(c);
				return c;
			} finally { Component.constructingOwner = null; }
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		// Depth first over this object and its children; only active objects, as in Unity 4.
		public T GetComponentInChildren<T>()
		{
			if (activeInHierarchy) {
				T own = GetComponent<T>();
				if (own != null) return own;
			}
			foreach (Transform c in tr.children) {
				T found = c.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}
		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform c in tr.children) c.gameObject.CollectInChildren(list, includeInactive);
		}

		// Active scene objects by name, or by a path "a/b" (a leading "/" means a root object).
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in scene) {
				if (go.destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
				Transform t = go.tr;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) {
					t = t.parent;
					ok = t != null && t.gameObject.name == parts[i];
				}
				if (ok && (!rooted || t.parent == null)) return go;
			}
			return null;
		}

		// Calls methodName on every script of this object that has it (taking the value, or no argument).
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in components.ToArray()) {
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					if (Lifecycle.Find(c.GetType(), methodName, 1) != null) { Lifecycle.Call(c, methodName, value); received = true; }
					else if (Lifecycle.Find(c.GetType(), methodName, 0) != null) { Lifecycle.Call(c, methodName); received = true; }
				}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			bool wasActive = inScene && activeInHierarchy;
			if (wasActive) Lifecycle.Deactivate(this);
			foreach (Transform c in tr.children.ToArray()) c.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) c.DestroyNow();
			if (tr.parent != null) tr.parent.children.Remove(tr);
			scene.Remove(this);
			base.DestroyNow();
		}
	}
}
