// Stand-in for Unity's serializer as used by Instantiate (Unity 4.x rules): which fields are serialized
// (public and not [NonSerialized], or [SerializeField]; of a serializable type), and the deep copy of
// a GameObject hierarchy with references into the copied hierarchy remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		// The serialized fields of a type and its base classes.
		internal static FieldInfo[] Fields(Type type)
		{
			FieldInfo[] result;
			if (fieldCache.TryGetValue(type, out result)) return result;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) {
					if (f.IsInitOnly || f.IsLiteral) continue;
					bool marked = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
					if (marked && IsSerializable(f.FieldType)) list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		internal static bool IsSerializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElement(t.GetGenericArguments()[0]);
			return IsCustom(t);
		}

		static bool IsElement(Type t) { return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializable(t); }

		// A [Serializable] class or struct of the game's own (not a System collection, not a delegate).
		static bool IsCustom(Type t)
		{
			return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		internal static GameObject CloneGameObject(GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(original, map, pairs);
			// Components get their state only through Fields, so any non-public field without
			// [SerializeField] starts at its default in the copy, built-in component types
			// included, whereas Unity's Instantiate copies the full internal state of built-in
			// components such as renderers and colliders.
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			root.name = original.name + "(Clone)";
			// Only position and scale are carried over to the clone, while Unity's Instantiate
			// also gives the clone the original's world rotation, which this Transform does not
			// have.
			root.transform.localPosition = original.transform.position;
			PutInScene(root);
			if (root.activeSelf) Lifecycle.Activate(root);
			return root;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name, false);
			go.SetSelfRaw(src.activeSelf);
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = go.AddRaw(c.GetType());
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.children) {
				CloneTree(child.gameObject, map, pairs).transform.SetParentRaw(go.transform);
			}
			return go;
		}

		static void PutInScene(GameObject go)
		{
			go.inScene = true;
			GameObject.scene.Add(go);
			foreach (Transform c in go.transform.children) PutInScene(c.gameObject);
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
				f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, 0));
		}

		// Unity's copy: no nulls for strings, arrays, lists and custom classes; classes nest 7 deep at most.
		static object Copy(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(type)) {
				Object o = value as Object;
				Object mapped;
				if (o == null) return null;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (type.IsPrimitive || type.IsEnum) return value;
			if (type == typeof(string)) return value ?? "";
			if (type.IsArray) {
				Type et = type.GetElementType();
				var src = value as Array;
				Array arr = Array.CreateInstance(et, src == null ? 0 : src.Length);
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Copy(src.GetValue(i), et, map, depth + 1), i);
				return arr;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = type.GetGenericArguments()[0];
				var list = (IList)Activator.CreateInstance(type);
				if (value != null) foreach (object e in (IList)value) list.Add(Copy(e, et, map, depth + 1));
				return list;
			}
			if (!type.IsValueType && depth > 7) return null;
			if (value == null) value = New(type);
			object copy = type.IsValueType ? value : New(type);
			foreach (FieldInfo f in Fields(type))
				f.SetValue(copy, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
			return copy;
		}

		internal static object New(Type type)
		{
			if (type.IsValueType) return Activator.CreateInstance(type);
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
		}
	}
}
