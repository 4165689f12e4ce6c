// Stands in for the Unity engine: Object.Instantiate's copy of a hierarchy and of its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {

static class Cloner {
	static readonly Assembly engine = typeof(Object).Assembly;
	static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

	internal static Object instantiate(Object original) {
		Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		GameObject go = original as GameObject;
		if (original is Component c) go = c.gameObject;
		if (go == null) {
			Object o = original.memberwiseCopy();
			o.name = original.name + "(Clone)";
			return o;
		}
		GameObject root = build(go, null, map);
		foreach (KeyValuePair<Object, Object> p in map)
			if (p.Key is Component && !(p.Key is Transform)) copyFields(p.Key, p.Value, map, 0);
		root.name = go.name + "(Clone)";
		root.m_Transform.m_LocalPosition = go.m_Transform.position;
		root.m_Transform.m_LocalRotation = go.m_Transform.rotation;
		if (go.m_ActiveSelf) root.SetActive(true);
		return map[original];
	}

	// the clone's objects and components, inactive at the root until all fields are copied
	static GameObject build(GameObject orig, GameObject parent, Dictionary<Object, Object> map) {
		GameObject g = new GameObject(orig.name, Engine.BuildingPrefabs);
		g.m_ActiveSelf = parent == null ? false : orig.m_ActiveSelf;
		g.layer = orig.layer;
		if (orig.m_Transform.GetType() != typeof(Transform)) g.addComponent(orig.m_Transform.GetType());
		g.m_Transform.copyFrom(orig.m_Transform);
		if (parent != null) {
			g.m_Transform.m_Parent = parent.m_Transform;
			parent.m_Transform.m_Children.Add(g.m_Transform);
		}
		map[orig] = g;
		map[orig.m_Transform] = g.m_Transform;
		foreach (Component c in orig.components) {
			if (c is Transform || c.destroyed) continue;
			Component n = (Component)Activator.CreateInstance(c.GetType(), true);
			if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
			g.attach(n);
			Engine.componentAdded(n);
			map[c] = n;
		}
		foreach (Transform t in orig.m_Transform.m_Children) build(t.m_GameObject, g, map);
		return g;
	}

	static void copyFields(object src, object dst, Dictionary<Object, Object> map, int depth) {
		foreach (FieldInfo f in fields(src.GetType())) f.SetValue(dst, copy(f.GetValue(src), map, depth));
	}

	// engine types copy their whole state; scripts and [Serializable] classes copy their public and [SerializeField] fields
	static FieldInfo[] fields(Type type) {
		if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
		List<FieldInfo> list = new List<FieldInfo>();
		for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
			if (t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) continue;
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (f.IsInitOnly) continue;
				if (t.Assembly == engine) { list.Add(f); continue; }
				if (f.IsDefined(typeof(NonSerializedAttribute), false) || !serializable(f.FieldType)) continue;
				if (f.IsPublic || hasSerializeField(f)) list.Add(f);
			}
		}
		return fieldCache[type] = list.ToArray();
	}

	static bool hasSerializeField(FieldInfo f) {
		foreach (CustomAttributeData a in f.CustomAttributes) if (a.AttributeType.Name == "SerializeField") return true;
		return false;
	}

	static bool serializableClass(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

	static bool isList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

	static bool serializable(Type t) {
		if (t.IsArray) return t.GetArrayRank() == 1 && element(t.GetElementType());
		if (isList(t)) return element(t.GetGenericArguments()[0]);
		return element(t);
	}

	static bool element(Type t) {
		if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
		if (t.IsArray || t.IsGenericType || t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t)) return false;
		if (t.IsValueType && t.Assembly == engine) return true;
		return serializableClass(t) && t.Assembly != typeof(object).Assembly;
	}

	static object copy(object v, Dictionary<Object, Object> map, int depth) {
		// A null field of a [Serializable] class type stays null in the clone here, while Unity's
		// serializer fills such a field with a new default instance.
		if (v == null) return null;
		if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
		Type t = v.GetType();
		if (v is Array a) {
			Array n = Array.CreateInstance(t.GetElementType(), a.Length);
			for (int i = 0; i < a.Length; i++) n.SetValue(copy(a.GetValue(i), map, depth), i);
			return n;
		}
		if (isList(t)) {
			IList n = (IList)Activator.CreateInstance(t);
			foreach (object e in (IList)v) n.Add(copy(e, map, depth));
			return n;
		}
		if (t.IsValueType || t == typeof(string) || !serializableClass(t) || t.Assembly == engine || t.Assembly == typeof(object).Assembly
			|| typeof(Delegate).IsAssignableFrom(t) || depth >= 10) return v;
		object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		copyFields(v, c, map, depth + 1);
		return c;
	}
}

}
