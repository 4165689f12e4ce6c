// Stands in for the Unity engine: simulated time (each frame is 1/60 s, each fixed step 0.02 s).
namespace UnityEngine {

public sealed class Time {
	internal const float frameStep = 1f / 60f;
	internal const float fixedStep = 0.02f;
	internal static float m_DeltaTime = frameStep;

	Time() { }

	public static float deltaTime { get { return m_DeltaTime; } }
	public static float fixedDeltaTime { get { return fixedStep; } }
	public static float time { get { return (float)Engine.timeNow; } }
}

}
