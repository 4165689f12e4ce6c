// Stands in for the Unity engine: the base of every engine object, with Unity's "fake null" for destroyed ones.
using System;

namespace UnityEngine {

public class Object {
	string m_Name = "";
	internal bool destroyed;

	public string name {
		get { return getName(); }
		set { setName(value); }
	}

	internal virtual string getName() { return m_Name; }
	internal virtual void setName(string value) { m_Name = value; }

	static bool isNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

	public static implicit operator bool(Object exists) { return !isNull(exists); }

	public static bool operator ==(Object a, Object b) {
		bool an = isNull(a), bn = isNull(b);
		if (an || bn) return an && bn;
		return ReferenceEquals(a, b);
	}

	public static bool operator !=(Object a, Object b) { return !(a == b); }

	public override bool Equals(object other) {
		if (other == null) return isNull(this);
		return other is Object o && this == o;
	}

	public override int GetHashCode() { return base.GetHashCode(); }

	public override string ToString() { return name + " (" + GetType().FullName + ")"; }

	public static T Instantiate<T>(T original) where T : Object {
		if (isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
		return (T)Cloner.instantiate(original);
	}

	internal Object memberwiseCopy() { return (Object)MemberwiseClone(); }

	public static void Destroy(Object obj) { Engine.destroyLater(obj); }

	public static void DestroyImmediate(Object obj) { Engine.destroyNow(obj); }

	public static void DontDestroyOnLoad(Object target) {
		GameObject go = target as GameObject;
		if (target is Component c) go = c.gameObject;
		if (isNull(go)) return;
		// The root is marked even when a child is passed, without the warning Unity gives for
		// objects that are not roots.
		go.transform.root.gameObject.dontDestroyOnLoad = true;
	}
}

}
