// Stands in for the Unity engine: Transform (hierarchy, local and world placement) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component {
	internal Vector3 m_LocalPosition = Vector3.zero;
	internal Quaternion m_LocalRotation = Quaternion.identity;
	internal Vector3 m_LocalScale = Vector3.one;
	internal Transform m_Parent;
	internal List<Transform> m_Children = new List<Transform>();

	internal Transform() { }

	public Vector3 localPosition {
		get { return m_LocalPosition; }
		set { m_LocalPosition = value; }
	}

	public Quaternion localRotation {
		get { return m_LocalRotation; }
		set { m_LocalRotation = value.norm(); }
	}

	public Vector3 localScale {
		get { return m_LocalScale; }
		set { m_LocalScale = value; }
	}

	public Vector3 localEulerAngles {
		get { return m_LocalRotation.eulerAngles; }
		set { m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z); }
	}

	public Vector3 position {
		get { return m_Parent == null ? m_LocalPosition : m_Parent.transformPoint(m_LocalPosition); }
		set { m_LocalPosition = m_Parent == null ? value : m_Parent.inverseTransformPoint(value); }
	}

	public Quaternion rotation {
		get { return m_Parent == null ? m_LocalRotation : Quaternion.mul(m_Parent.rotation, m_LocalRotation); }
		set { m_LocalRotation = (m_Parent == null ? value : Quaternion.mul(Quaternion.inverse(m_Parent.rotation), value)).norm(); }
	}

	/// <summary>
	/// Unlike Unity's public lossyScale, this is internal and multiplies the scales axis by axis,
	/// which leaves out how rotation between levels mixes uneven scales.
	/// </summary>
	internal Vector3 lossyScale {
		get { return m_Parent == null ? m_LocalScale : Vector3.scale(m_Parent.lossyScale, m_LocalScale); }
	}

	internal Vector3 transformPoint(Vector3 p) {
		Vector3 r = m_LocalPosition + Quaternion.rotate(m_LocalRotation, Vector3.scale(m_LocalScale, p));
		return m_Parent == null ? r : m_Parent.transformPoint(r);
	}

	internal Vector3 inverseTransformPoint(Vector3 p) {
		if (m_Parent != null) p = m_Parent.inverseTransformPoint(p);
		return Vector3.divide(Quaternion.rotate(Quaternion.inverse(m_LocalRotation), p - m_LocalPosition), m_LocalScale);
	}

	internal Transform root {
		get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
	}

	public Transform parent {
		get { return m_Parent; }
		set { SetParent(value, true); }
	}

	public int childCount { get { return m_Children.Count; } }

	public Transform GetChild(int index) { return m_Children[index]; }

	public void Rotate(float xAngle, float yAngle, float zAngle) {
		m_LocalRotation = Quaternion.mul(m_LocalRotation, Quaternion.Euler(xAngle, yAngle, zAngle)).norm();
	}

	public void SetParent(Transform parent, bool worldPositionStays) {
		if (ReferenceEquals(parent, null) ? m_Parent == null : ReferenceEquals(parent, m_Parent)) return;
		for (Transform t = parent; t != null; t = t.m_Parent) if (t == this) return;
		bool wasActive = m_GameObject.activeInHierarchy;
		Vector3 pos = position, scale = lossyScale;
		Quaternion rot = rotation;
		if (m_Parent != null) m_Parent.m_Children.Remove(this);
		m_Parent = parent;
		if (parent != null) parent.m_Children.Add(this);
		if (worldPositionStays) {
			position = pos;
			rotation = rot;
			m_LocalScale = parent == null ? scale : Vector3.divide(scale, parent.lossyScale);
		}
		Engine.activeChanged(m_GameObject, wasActive);
	}

	public void SetAsFirstSibling() { SetSiblingIndex(0); }

	public void SetSiblingIndex(int index) {
		// Unlike Unity, which also reorders root objects in the scene, this leaves a transform
		// without a parent as it is.
		if (m_Parent == null) return;
		List<Transform> list = m_Parent.m_Children;
		list.Remove(this);
		list.Insert(Mathf.Clamp(index, 0, list.Count), this);
	}

	// AddComponent<RectTransform>() swaps the object's Transform for a RectTransform, as in Unity
	internal void replaceWith(Transform t) {
		t.m_GameObject = m_GameObject;
		t.m_LocalPosition = m_LocalPosition;
		t.m_LocalRotation = m_LocalRotation;
		t.m_LocalScale = m_LocalScale;
		t.m_Parent = m_Parent;
		t.m_Children = m_Children;
		foreach (Transform c in m_Children) c.m_Parent = t;
		if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
		m_GameObject.components[m_GameObject.components.IndexOf(this)] = t;
		m_GameObject.m_Transform = t;
		m_Children = new List<Transform>();
		m_Parent = null;
		destroyed = true;
	}

	internal virtual void copyFrom(Transform o) {
		m_LocalPosition = o.m_LocalPosition;
		m_LocalRotation = o.m_LocalRotation;
		m_LocalScale = o.m_LocalScale;
	}
}

/// <summary>
/// Unlike Unity's, this RectTransform has no pivot, anchoredPosition or offsets, so only anchors
/// and sizeDelta shape it.
/// </summary>
public sealed class RectTransform : Transform {
	public enum Axis { Horizontal, Vertical }

	internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
	internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
	internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

	internal RectTransform() { }

	public Vector2 sizeDelta {
		get { return m_SizeDelta; }
		set { m_SizeDelta = value; }
	}

	public Vector2 anchorMin {
		get { return m_AnchorMin; }
		set { m_AnchorMin = value; }
	}

	public Vector2 anchorMax {
		get { return m_AnchorMax; }
		set { m_AnchorMax = value; }
	}

	// size of the parent rectangle: a parent RectTransform's rect, else the screen
	Vector2 parentSize {
		get {
			if (m_Parent is RectTransform p) { Rect r = p.rect; return new Vector2(r.width, r.height); }
			return new Vector2(Screen.width, Screen.height);
		}
	}

	public Rect rect {
		get {
			Vector2 ps = parentSize;
			return new Rect(ps.x * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x, ps.y * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y);
		}
	}

	public void SetSizeWithCurrentAnchors(Axis axis, float size) {
		Vector2 ps = parentSize;
		if (axis == Axis.Horizontal) m_SizeDelta.x = size - ps.x * (m_AnchorMax.x - m_AnchorMin.x);
		else m_SizeDelta.y = size - ps.y * (m_AnchorMax.y - m_AnchorMin.y);
	}

	internal override void copyFrom(Transform o) {
		base.copyFrom(o);
		if (o is RectTransform r) {
			m_AnchorMin = r.m_AnchorMin;
			m_AnchorMax = r.m_AnchorMax;
			m_SizeDelta = r.m_SizeDelta;
		}
	}
}

}
