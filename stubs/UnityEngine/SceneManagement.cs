// Stands in for the Unity engine: scenes, built by the host's registered builders.
namespace UnityEngine.Events {

public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

}

namespace UnityEngine.SceneManagement {

public struct Scene {
	internal string m_Name;
	internal int m_BuildIndex;

	public string name { get { return m_Name; } }
	public int buildIndex { get { return m_BuildIndex; } }
}

public enum LoadSceneMode { Single, Additive }

public class SceneManager {
	internal static Scene active = new Scene { m_Name = "", m_BuildIndex = -1 };
	internal static int pending = -1;

	public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

	public static Scene GetActiveScene() { return active; }

	/// <summary>
	/// Unlike Unity, which loads the scene by the next frame, this only stores the index in
	/// pending.
	/// </summary>
	public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

	internal static void fireLoaded() { sceneLoaded?.Invoke(active, LoadSceneMode.Single); }

	internal static void reset() {
		sceneLoaded = null;
		active = new Scene { m_Name = "", m_BuildIndex = -1 };
		pending = -1;
	}
}

}
