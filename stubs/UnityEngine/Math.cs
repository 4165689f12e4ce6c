// Stands in for the Unity engine: vectors, quaternions, rectangles and Mathf.
using System;

namespace UnityEngine {

public struct Vector2 {
	public float x;
	public float y;

	public Vector2(float x, float y) { this.x = x; this.y = y; }

	public void Normalize() {
		float m = (float)Math.Sqrt(x * x + y * y);
		if (m > 1E-05f) { x /= m; y /= m; } else { x = 0; y = 0; }
	}

	public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")"; }
}

public struct Vector3 {
	public float x;
	public float y;
	public float z;

	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

	public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	public static Vector3 one { get { return new Vector3(1, 1, 1); } }

	public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

	public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
	public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

	internal static Vector3 scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
	internal static Vector3 divide(Vector3 a, Vector3 b) {
		return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
	}
	internal static Vector3 abs(Vector3 a) { return new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
	/// <summary>
	/// This is internal here, while Unity's normalized is public.
	/// </summary>
	internal Vector3 normalized {
		get { float m = magnitude; return m > 1E-05f ? this * (1f / m) : zero; }
	}
	internal float get(int i) { return i == 0 ? x : i == 1 ? y : z; }

	public override string ToString() { return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")"; }
}

public struct Quaternion {
	/// <summary>
	/// The components and identity, eulerAngles, norm and the other helpers are internal here,
	/// while in Unity x, y, z, w, identity and eulerAngles are public.
	/// </summary>
	internal float x;
	internal float y;
	internal float z;
	internal float w;

	internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

	internal static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

	// Unity's order: rotate around z, then x, then y
	public static Quaternion Euler(float x, float y, float z) {
		const double h = Math.PI / 360.0;
		Quaternion qx = new Quaternion((float)Math.Sin(x * h), 0, 0, (float)Math.Cos(x * h));
		Quaternion qy = new Quaternion(0, (float)Math.Sin(y * h), 0, (float)Math.Cos(y * h));
		Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z * h), (float)Math.Cos(z * h));
		return mul(mul(qy, qx), qz);
	}

	public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp(t, 0, 1);
		if (dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
		return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).norm();
	}

	public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
		t = Mathf.Clamp(t, 0, 1);
		double d = dot(a, b);
		if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
		if (d > 0.9995) return Lerp(a, b, t);
		double th = Math.Acos(d), s = Math.Sin(th);
		float wa = (float)(Math.Sin((1 - t) * th) / s), wb = (float)(Math.Sin(t * th) / s);
		return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb).norm();
	}

	internal static float dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

	internal Quaternion norm() {
		float m = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
		return m < 1E-06f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
	}

	internal static Quaternion mul(Quaternion a, Quaternion b) {
		return new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	internal static Quaternion inverse(Quaternion q) {
		float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
		if (n < 1E-12f) return identity;
		return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
	}

	internal static Vector3 rotate(Quaternion q, Vector3 v) {
		// v' = v + 2w(u x v) + 2(u x (u x v))
		float tx = 2 * (q.y * v.z - q.z * v.y);
		float ty = 2 * (q.z * v.x - q.x * v.z);
		float tz = 2 * (q.x * v.y - q.y * v.x);
		return new Vector3(
			v.x + q.w * tx + (q.y * tz - q.z * ty),
			v.y + q.w * ty + (q.z * tx - q.x * tz),
			v.z + q.w * tz + (q.x * ty - q.y * tx));
	}

	internal Vector3 eulerAngles {
		get {
			Quaternion q = norm();
			double m02 = 2 * (q.x * q.z + q.w * q.y), m22 = 1 - 2 * (q.x * q.x + q.y * q.y);
			double m10 = 2 * (q.x * q.y + q.w * q.z), m11 = 1 - 2 * (q.x * q.x + q.z * q.z);
			double m12 = 2 * (q.y * q.z - q.w * q.x);
			double m00 = 1 - 2 * (q.y * q.y + q.z * q.z), m20 = 2 * (q.x * q.z - q.w * q.y);
			double sx = Math.Max(-1, Math.Min(1, -m12));
			double ax = Math.Asin(sx), ay, az;
			if (Math.Abs(sx) < 0.99999) { ay = Math.Atan2(m02, m22); az = Math.Atan2(m10, m11); }
			else { ay = Math.Atan2(-m20, m00); az = 0; }
			return new Vector3(deg(ax), deg(ay), deg(az));
		}
	}

	static float deg(double r) {
		double d = r * 180.0 / Math.PI;
		d %= 360.0;
		if (d < 0) d += 360.0;
		if (d >= 359.9999) d = 0;
		return (float)d;
	}
}

public struct Rect {
	float m_Width;
	float m_Height;

	/// <summary>
	/// This holds only a size, while Unity's Rect also has a position (x and y) and a public
	/// constructor that takes it.
	/// </summary>
	internal Rect(float width, float height) { m_Width = width; m_Height = height; }

	public float width { get { return m_Width; } }
	public float height { get { return m_Height; } }
}

public static class Mathf {
	internal const float Deg2Rad = (float)(Math.PI / 180.0);

	public static float Abs(float f) { return Math.Abs(f); }
	public static int Abs(int value) { return Math.Abs(value); }
	public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
	public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
	public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0f, 1f); }
	public static float Max(float a, float b) { return a > b ? a : b; }
	public static int Max(int a, int b) { return a > b ? a : b; }
	public static float Min(float a, float b) { return a < b ? a : b; }
	public static int Min(int a, int b) { return a < b ? a : b; }
	public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
	public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
}

}
