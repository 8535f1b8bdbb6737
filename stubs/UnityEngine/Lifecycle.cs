// Stand-in for the message dispatch of Unity's player (Unity 4.x): Awake, OnEnable, Start, Update,
// ... are found by reflection on the most-derived declaration (any visibility) and called on
// activation changes. Script exceptions are logged, never thrown to the caller, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static MethodInfo Find(Type type, string name, int argc)
		{
			string key = type.AssemblyQualifiedName + ":" + name + "/" + argc;
			MethodInfo found;
			if (cache.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			cache[key] = found;
			return found;
		}


		// Calls the message if the script declares it; an exception is logged.
		internal static object Call(Object o, string name, params object[] args)
		{
			MethodInfo m = Find(o.GetType(), name, args.Length);
			if (m == null) return null;
			try {
				return m.Invoke(o, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException(e);
			}
			return null;
		}

		internal static void Activate(Component c)
		{
			if (c.destroyed) return;
			if (!c.awakened) {
				c.awakened = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !b.enableSent && !b.destroyed && b.go.activeInHierarchy) Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			b.enableSent = true;
			b.EngineEnable();
			Call(b, "OnEnable");
		}

		internal static void Disable(Component c)
		{
			if (!c.enableSent) return;
			c.enableSent = false;
			Behaviour b = c as Behaviour;
			if (b != null) b.EngineDisable();
			Call(c, "OnDisable");
		}

		// The object became active in the hierarchy: Awake/OnEnable for it and its active children.
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				if (go.destroyed || !go.activeInHierarchy) return;
				Activate(c);
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf && go.activeInHierarchy) Activate(t.gameObject);
		}

		// The object became inactive: OnDisable, and its scripts' coroutines stop.
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) {
				Disable(c);
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) mb.StopAllCoroutines();
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeSelf) Deactivate(t.gameObject);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (!go.inScene || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}
	}
}
