// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour (Unity 4.x API): the link to
// the owning GameObject, component lookups, and the enabled flag with its OnEnable/OnDisable calls.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject constructingOwner;
		internal GameObject go;
		// Lifecycle state kept by Lifecycle: Awake done, OnEnable delivered (without OnDisable since).
		internal bool awakened, enableSent;

		public Component() { go = constructingOwner; }

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public override string name {
			get { return go == null ? base.name : go.name; }
			set { if (go == null) base.name = value; else go.name = value; }
		}

		public T GetComponent<T>() { return go == null ? default(T) : go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (enableSent) Lifecycle.Disable(this);
			if (awakened) Lifecycle.Call(this, "OnDestroy");
			if (go != null) go.components.Remove(this);
			base.DestroyNow();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (go == null || !go.inScene || !awakened || !go.activeInHierarchy || destroyed) return;
				if (value) Lifecycle.Enable(this); else Lifecycle.Disable(this);
			}
		}

		// Engine behaviours (AudioSource) react here; scripts get OnEnable/OnDisable by reflection.
		internal virtual void EngineEnable() { }
		internal virtual void EngineDisable() { }
	}
}
