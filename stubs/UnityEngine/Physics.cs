// Stands in for the Unity engine: plain physics (no solver): moves, gravity onto box tops,
// box-overlap enter events and ray casts against box colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public enum RigidbodyConstraints { None = 0 }

/// <summary>
/// Only gameObject is filled in, while Unity's Collision also carries contacts, impulse and
/// relative velocity.
/// </summary>
public class Collision {
	internal GameObject m_GameObject;

	public GameObject gameObject { get { return m_GameObject; } }
}

public class Collider : Component {
	static int lastId;
	internal readonly int id = ++lastId;
	internal bool m_Enabled = true;
	internal bool m_IsTrigger;

	public bool enabled {
		get { return m_Enabled; }
		set { m_Enabled = value; }
	}

	public bool isTrigger {
		get { return m_IsTrigger; }
		set { m_IsTrigger = value; }
	}

	// the Rigidbody on this object or the nearest parent
	internal Rigidbody attachedRigidbody {
		get {
			for (Transform t = transform; t != null; t = t.m_Parent) {
				Rigidbody rb = t.m_GameObject.GetComponent<Rigidbody>();
				if (rb != null) return rb;
			}
			return null;
		}
	}

	internal virtual bool bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }
}

public class BoxCollider : Collider {
	internal Vector3 m_Size = Vector3.one;

	public Vector3 size {
		get { return m_Size; }
		set { m_Size = value; }
	}

	// world axis-aligned box around the (rotated, scaled) box centred at the transform's position
	internal override bool bounds(out Vector3 min, out Vector3 max) {
		Transform t = transform;
		Vector3 half = Vector3.scale(m_Size, t.lossyScale) * 0.5f;
		Quaternion r = t.rotation;
		Vector3 e = Vector3.abs(Quaternion.rotate(r, new Vector3(half.x, 0, 0))) + Vector3.abs(Quaternion.rotate(r, new Vector3(0, half.y, 0)))
			+ Vector3.abs(Quaternion.rotate(r, new Vector3(0, 0, half.z)));
		Vector3 c = t.position;
		min = c - e;
		max = c + e;
		return true;
	}
}

public sealed class Rigidbody : Component {
	internal bool m_IsKinematic;
	internal RigidbodyConstraints m_Constraints;
	internal bool sleeping;
	/// <summary>
	/// This is internal here, while Unity exposes velocity as a public property.
	/// </summary>
	internal Vector3 velocity;
	internal bool hasMove;
	internal Vector3 movePosition;
	internal float lastExplosionForce;

	public Vector3 position { get { return transform.position; } }

	public bool isKinematic {
		get { return m_IsKinematic; }
		set { m_IsKinematic = value; if (value) velocity = Vector3.zero; }
	}

	public RigidbodyConstraints constraints {
		get { return m_Constraints; }
		set { m_Constraints = value; }
	}

	public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) {
		// This only records the force and wakes the body, so velocity is left unchanged, while
		// Unity pushes the body away from explosionPosition.
		lastExplosionForce = explosionForce;
		sleeping = false;
	}

	public void MovePosition(Vector3 position) {
		hasMove = true;
		movePosition = position;
	}

	public void Sleep() { sleeping = true; velocity = Vector3.zero; }

	public void WakeUp() { sleeping = false; }
}

public struct Ray {
	internal Vector3 origin;
	internal Vector3 direction;

	internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit {
	internal Collider m_Collider;
	internal float m_Distance;

	public Transform transform {
		get {
			if (m_Collider == null) return null;
			Rigidbody rb = m_Collider.attachedRigidbody;
			return rb != null ? rb.transform : m_Collider.transform;
		}
	}
}

public static class Physics {
	internal const float gravity = -9.81f;

	public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
		hitInfo = new RaycastHit();
		float best = float.MaxValue;
		foreach (Collider c in Engine.colliders) {
			// Only box colliders take part, and only through their world axis-aligned bounds, so a
			// rotated box is hit on its enclosing box rather than, as in Unity, on its own faces.
			if (!live(c) || !c.bounds(out Vector3 min, out Vector3 max)) continue;
			float d;
			if (!rayBox(ray, min, max, out d) || d > maxDistance || d >= best) continue;
			best = d;
			hitInfo.m_Collider = c;
			hitInfo.m_Distance = d;
		}
		return hitInfo.m_Collider != null;
	}

	internal static bool live(Collider c) { return c && c.m_Enabled && c.gameObject.activeInHierarchy; }

	static bool rayBox(Ray ray, Vector3 min, Vector3 max, out float dist) {
		double tmin = 0, tmax = double.MaxValue;
		dist = 0;
		// as Unity, a ray that starts inside a box does not hit it
		if (ray.origin.x > min.x && ray.origin.x < max.x && ray.origin.y > min.y && ray.origin.y < max.y && ray.origin.z > min.z && ray.origin.z < max.z) return false;
		for (int i = 0; i < 3; i++) {
			double o = ray.origin.get(i), d = ray.direction.get(i), lo = min.get(i), hi = max.get(i);
			if (Math.Abs(d) < 1E-9) {
				if (o < lo || o > hi) return false;
				continue;
			}
			double t1 = (lo - o) / d, t2 = (hi - o) / d;
			if (t1 > t2) { double s = t1; t1 = t2; t2 = s; }
			tmin = Math.Max(tmin, t1);
			tmax = Math.Min(tmax, t2);
			if (tmin > tmax) return false;
		}
		dist = (float)tmin;
		return true;
	}

	static readonly HashSet<(int, int)> contacts = new HashSet<(int, int)>();

	internal static void reset() { contacts.Clear(); }

	// one physics step after FixedUpdate
	internal static void step(float dt) {
		Collider[] cols = Engine.colliders.ToArray();
		foreach (Rigidbody rb in Engine.rigidbodies.ToArray()) {
			if (!rb || !rb.gameObject.activeInHierarchy) continue;
			if (rb.hasMove) {
				rb.hasMove = false;
				rb.transform.position = rb.movePosition;
			}
			if (!rb.m_IsKinematic && !rb.sleeping) fall(rb, cols, dt);
		}
		overlaps(cols);
	}

	static void fall(Rigidbody rb, Collider[] cols, float dt) {
		Vector3 bmin = rb.transform.position, bmax = bmin;
		bool any = false;
		foreach (Collider c in cols) {
			if (!live(c) || c.m_IsTrigger || c.attachedRigidbody != rb || !c.bounds(out Vector3 mn, out Vector3 mx)) continue;
			if (!any) { bmin = mn; bmax = mx; any = true; }
			else { bmin = min(bmin, mn); bmax = max(bmax, mx); }
		}
		float vy = rb.velocity.y + gravity * dt;
		float dy = vy * dt;
		float ground = float.NegativeInfinity;
		foreach (Collider c in cols) {
			if (!live(c) || c.m_IsTrigger || c.attachedRigidbody == rb || !c.bounds(out Vector3 mn, out Vector3 mx)) continue;
			if (mx.x <= bmin.x || mn.x >= bmax.x || mx.z <= bmin.z || mn.z >= bmax.z) continue;
			// a box under the body: its top is not above the body's top and within this step's fall
			if (mx.y > bmax.y || mx.y < bmin.y + dy - 1E-04f) continue;
			ground = Math.Max(ground, mx.y);
		}
		Transform t = rb.transform;
		if (ground >= bmin.y - 1E-03f) {
			rb.velocity.y = 0;
		} else if (ground > float.NegativeInfinity) {
			rb.velocity.y = 0;
			t.position = t.position + new Vector3(0, ground - bmin.y, 0);
		} else {
			rb.velocity.y = vy;
			t.position = t.position + new Vector3(0, dy, 0);
		}
	}

	static Vector3 min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
	static Vector3 max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

	static void overlaps(Collider[] cols) {
		int n = cols.Length;
		Vector3[] mins = new Vector3[n], maxs = new Vector3[n];
		Rigidbody[] rbs = new Rigidbody[n];
		bool[] ok = new bool[n];
		for (int i = 0; i < n; i++) {
			ok[i] = live(cols[i]) && cols[i].bounds(out mins[i], out maxs[i]);
			if (ok[i]) rbs[i] = cols[i].attachedRigidbody;
		}
		HashSet<(int, int)> now = new HashSet<(int, int)>();
		List<(int, int)> begun = new List<(int, int)>();
		for (int i = 0; i < n; i++) {
			if (!ok[i] || rbs[i] == null) continue;
			for (int j = 0; j < n; j++) {
				// pairs with a body on each side are visited once, from the lower index
				if (j == i || !ok[j] || (rbs[j] != null && (j < i || rbs[i] == rbs[j]))) continue;
				const float e = 1E-04f;
				if (maxs[i].x <= mins[j].x + e || maxs[j].x <= mins[i].x + e || maxs[i].y <= mins[j].y + e || maxs[j].y <= mins[i].y + e
					|| maxs[i].z <= mins[j].z + e || maxs[j].z <= mins[i].z + e) continue;
				(int, int) key = cols[i].id < cols[j].id ? (cols[i].id, cols[j].id) : (cols[j].id, cols[i].id);
				now.Add(key);
				if (!contacts.Contains(key)) begun.Add((i, j));
			}
		}
		contacts.Clear();
		contacts.UnionWith(now);
		// Only enter messages are sent, and the Stay and Exit messages that Unity also sends never
		// come.
		foreach ((int i, int j) in begun) {
			Collider a = cols[i], b = cols[j];
			if (!live(a) || !live(b)) continue;
			// Here any pair with a body on one side gets OnCollisionEnter, even a kinematic one,
			// while Unity sends collision messages only when one side has a non-kinematic
			// Rigidbody.
			if (a.m_IsTrigger || b.m_IsTrigger) {
				notify(a, rbs[i], "OnTriggerEnter", b);
				notify(b, rbs[j], "OnTriggerEnter", a);
			} else {
				notify(a, rbs[i], "OnCollisionEnter", new Collision { m_GameObject = rbs[j] != null ? rbs[j].gameObject : b.gameObject });
				notify(b, rbs[j], "OnCollisionEnter", new Collision { m_GameObject = rbs[i] != null ? rbs[i].gameObject : a.gameObject });
			}
		}
	}

	// the message goes to the collider's object and to its Rigidbody's object
	static void notify(Collider c, Rigidbody rb, string message, object arg) {
		GameObject go = c.gameObject;
		Engine.sendMessage(go, message, arg);
		if (rb != null && rb.gameObject != go) Engine.sendMessage(rb.gameObject, message, arg);
	}
}

}
