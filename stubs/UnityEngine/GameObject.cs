// Stands in for the Unity engine: GameObject, the holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public sealed class GameObject : Object {
	internal readonly List<Component> components = new List<Component>();
	internal Transform m_Transform;
	internal bool m_ActiveSelf = true;
	internal bool isPrefab;
	internal bool dontDestroyOnLoad;
	int m_Layer;

	public GameObject(string name) : this(name, Engine.BuildingPrefabs) { }

	// as Unity's: e.g. new GameObject("Panel", typeof(RectTransform)) for a UI object
	public GameObject(string name, params Type[] components) : this(name) {
		foreach (Type t in components) addComponent(t);
	}

	internal GameObject(string name, bool prefab) {
		this.name = name;
		isPrefab = prefab;
		m_Transform = new Transform();
		m_Transform.m_GameObject = this;
		components.Add(m_Transform);
		Engine.register(this);
	}

	public Transform transform { get { return m_Transform; } }

	public GameObject gameObject { get { return this; } }

	public int layer {
		get { return m_Layer; }
		// Any int is stored here, while Unity accepts only layers 0 to 31 and logs an error for
		// other values.
		set { m_Layer = value; }
	}

	public bool activeSelf { get { return m_ActiveSelf; } }

	public bool activeInHierarchy {
		get {
			Transform t = m_Transform;
			while (t != null) {
				if (!t.m_GameObject.m_ActiveSelf) return false;
				t = t.m_Parent;
			}
			return true;
		}
	}

	public void SetActive(bool value) {
		if (m_ActiveSelf == value) return;
		bool was = activeInHierarchy;
		m_ActiveSelf = value;
		Engine.activeChanged(this, was);
	}

	public T GetComponent<T>() {
		foreach (Component c in components) if (c is T t) return t;
		return default(T);
	}

	public T[] GetComponentsInChildren<T>() {
		List<T> list = new List<T>();
		collect(this, list);
		return list.ToArray();
	}

	internal static void collect<T>(GameObject go, List<T> list) {
		if (!go.activeInHierarchy) return;
		foreach (Component c in go.components) if (c is T t) list.Add(t);
		foreach (Transform child in go.m_Transform.m_Children.ToArray()) collect(child.m_GameObject, list);
	}

	public T AddComponent<T>() where T : Component { return (T)addComponent(typeof(T)); }

	internal Component addComponent(Type type) {
		Component c;
		if (typeof(Transform).IsAssignableFrom(type)) {
			if (m_Transform.GetType() == type) return null;
			Transform t = (Transform)Activator.CreateInstance(type, true);
			m_Transform.replaceWith(t);
			return t;
		}
		c = (Component)Activator.CreateInstance(type, true);
		attach(c);
		Engine.componentAdded(c);
		return c;
	}

	internal void attach(Component c) {
		c.m_GameObject = this;
		components.Add(c);
	}

	public static GameObject Find(string name) { return Engine.find(name); }
}

}
