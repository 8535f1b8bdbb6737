// Stand-in for Unity's UnityEngine.Object (Unity 4.x API): names, instance ids, Unity's fake-null
// (a destroyed object compares equal to null), deferred Destroy, Instantiate and object search.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		string objName = "";
		internal bool destroyed;
		internal bool destroyPending;
		// Loaded from Resources or an AssetBundle: not a scene object, and Destroy refuses it.
		internal bool isAsset;
		internal static readonly HashSet<Object> dontDestroy = new HashSet<Object>();

		public virtual string name { get { return objName; } set { objName = value; } }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
		public override int GetHashCode() { return id; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		// Unity destroys at the end of the current frame (Player.Frame); until then the object still works.
		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || obj.destroyPending) return;
			if (obj.isAsset) {
				Debug.LogError("Destroying assets is not permitted to avoid data loss. (" + obj.name + ")");
				return;
			}
			if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			obj.destroyPending = true;
			Player.pendingDestroy.Add(obj);
		}

		// Runs the destruction now (end of frame, Reset, AssetBundle.Unload(true)).
		internal virtual void DestroyNow() { destroyed = true; dontDestroy.Remove(this); }

		public static void DontDestroyOnLoad(Object target)
		{
			if (!IsNull(target)) dontDestroy.Add(target);
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null) return Cloner.CloneGameObject(go);
			Component c = original as Component;
			if (c != null) {
				int index = c.gameObject.components.IndexOf(c);
				return Cloner.CloneGameObject(c.gameObject).components[index];
			}
			Object o = original.CloneObject();
			o.name = original.name + "(Clone)";
			return o;
		}

		// Memberwise copy with a fresh id; engine types with arrays/tables override to copy them.
		internal virtual Object CloneObject()
		{
			Object o = (Object)MemberwiseClone();
			o.id = ++nextId;
			o.isAsset = false;
			o.destroyPending = false;
			return o;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		// Active scene objects only, as in Unity (no assets, nothing inactive).
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in GameObject.scene.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) continue;
				T asGo = go as T;
				if (asGo != null) found.Add(asGo);
				foreach (Component c in go.components) {
					T t = c as T;
					if (t != null && !c.destroyed) found.Add(t);
				}
			}
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Lifecycle.Call(so, "Awake");
			Lifecycle.Call(so, "OnEnable");
			return so;
		}
	}
}
