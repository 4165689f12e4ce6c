// Stands in for the Unity engine: Camera, a simple 60° vertical-FOV perspective camera over the screen size.
using System;

namespace UnityEngine {

public sealed class Camera : Behaviour {
	const float halfFov = 30f * Mathf.Deg2Rad;

	// the first active, enabled camera
	public static Camera main {
		get {
			// Unity's Camera.main takes the first enabled camera tagged MainCamera; this stub
			// looks at no tag and takes any active, enabled camera.
			foreach (Camera c in Engine.cameras) if (c && c.m_Enabled && c.gameObject.activeInHierarchy) return c;
			return null;
		}
	}

	static float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

	public Ray ScreenPointToRay(Vector3 pos) {
		float t = (float)Math.Tan(halfFov);
		float vx = (Screen.width > 0 ? pos.x / Screen.width : 0.5f) * 2f - 1f;
		float vy = (Screen.height > 0 ? pos.y / Screen.height : 0.5f) * 2f - 1f;
		Vector3 dir = Quaternion.rotate(transform.rotation, new Vector3(vx * t * aspect, vy * t, 1f));
		return new Ray(transform.position, dir);
	}

	public Vector3 WorldToViewportPoint(Vector3 position) {
		Vector3 p = Quaternion.rotate(Quaternion.inverse(transform.rotation), position - transform.position);
		float t = (float)Math.Tan(halfFov);
		if (Math.Abs(p.z) < 1E-06f) return new Vector3(0.5f, 0.5f, p.z);
		return new Vector3(0.5f + 0.5f * p.x / (p.z * t * aspect), 0.5f + 0.5f * p.y / (p.z * t), p.z);
	}
}

}
