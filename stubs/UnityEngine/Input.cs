// Stands in for the Unity engine: input as the host sets it (keys, touches, mouse, acceleration).
using System.Collections.Generic;

namespace UnityEngine {

/// <summary>
/// Only three of Unity's key codes are defined, and they keep Unity's numeric values.
/// </summary>
public enum KeyCode {
	None = 0,
	Escape = 27,
	Space = 32
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

public struct Touch {
	internal TouchPhase m_Phase;
	internal Vector2 m_Position;

	public TouchPhase phase { get { return m_Phase; } }
	public Vector2 position { get { return m_Position; } }
}

public sealed class Input {
	internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
	internal static Touch[] m_Touches = new Touch[0];
	internal static Vector3 m_MousePosition;
	internal static bool mouseHeld, mouseDown, mouseUp;
	internal static Vector3 m_Acceleration;

	Input() { }

	public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
	/// <summary>
	/// Only button 0 is ever reported in this stub, while Unity also reports buttons 1 and 2.
	/// </summary>
	public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
	public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
	public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }
	public static Vector3 acceleration { get { return m_Acceleration; } }
	public static Vector3 mousePosition { get { return m_MousePosition; } }
	public static int touchCount { get { return m_Touches.Length; } }
	public static Touch[] touches { get { return (Touch[])m_Touches.Clone(); } }

	// what lasts one frame only
	internal static void endFrame() {
		keysUp.Clear();
		m_Touches = new Touch[0];
		mouseDown = false;
		mouseUp = false;
	}

	internal static void reset() {
		endFrame();
		m_MousePosition = Vector3.zero;
		mouseHeld = false;
		m_Acceleration = Vector3.zero;
	}
}

}
