// Stands in for the Unity engine: Application (quit, URLs, version, reachability).
namespace UnityEngine {

public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

public sealed class Application {
	internal static NetworkReachability m_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	internal static string lastURL;
	internal static bool quitCalled;
	static bool m_RunInBackground;
	static int m_TargetFrameRate = -1;

	Application() { }

	/// <summary>
	/// OpenURL only records the URL and Quit only sets a flag, whereas Unity opens the URL and ends
	/// the player.
	/// </summary>
	public static void OpenURL(string url) { lastURL = url; }
	public static void Quit() { quitCalled = true; }
	public static NetworkReachability internetReachability { get { return m_Reachability; } }
	public static bool isPlaying { get { return true; } }
	public static string version { get { return "1.0"; } }

	public static bool runInBackground {
		get { return m_RunInBackground; }
		set { m_RunInBackground = value; }
	}

	public static int targetFrameRate {
		get { return m_TargetFrameRate; }
		set { m_TargetFrameRate = value; }
	}

	internal static void reset() {
		m_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		lastURL = null;
		quitCalled = false;
		m_RunInBackground = false;
		m_TargetFrameRate = -1;
	}
}

}
