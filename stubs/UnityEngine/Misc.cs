// Stands in for the Unity engine: Screen, QualitySettings, Gizmos (editor drawing: does nothing),
// the script attributes, and renderer/UI components kept as plain state.
using System;

namespace UnityEngine
{
	public sealed class Screen
	{
		/// <summary>
		/// These start at 1280 by 720 and change only through setSize, while Unity reports the real
		/// size.
		/// </summary>
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		internal static void setSize(int w, int h) { width = w; height = h; }
	}

	public sealed class QualitySettings
	{
		static int level;

		public static int GetQualityLevel() { return level; }

		/// <summary>
		/// This only stores the index, while in Unity the level also switches settings such as
		/// shadowDistance.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }

		public static float shadowDistance { get; set; }
	}

	public sealed class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawCube(Vector3 center, Vector3 size) { }

		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public sealed class HideInInspector : Attribute { }

	public sealed class SerializeField : Attribute { }

	public sealed class ExecuteInEditMode : Attribute { }

	public class Animator : Behaviour { }

	public class Renderer : Component
	{
		public Material material { get; set; }
	}

	public class MeshRenderer : Renderer { }

	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
	}

	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;
		Color color = new Color(1f, 1f, 1f, 1f);

		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }

		public void SetColor(Color color) { this.color = color; }
		public Color GetColor() { return color; }
	}
}
