// Stands in for the Unity engine: the host API (scenes, frame loop, input, settings) that example/ and tests/ call,
// and the engine's inner workings (lifecycle calls, destroy queue, coroutines, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine {

public static class Engine {
	static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
	internal static readonly List<GameObject> objects = new List<GameObject>();
	internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
	internal static readonly List<Collider> colliders = new List<Collider>();
	internal static readonly List<Rigidbody> rigidbodies = new List<Rigidbody>();
	internal static readonly List<Camera> cameras = new List<Camera>();
	internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
	static readonly List<Object> destroyQueue = new List<Object>();
	internal static double timeNow;
	internal static int frameCount;
	static double fixedTime;

	public static bool QuitRequested { get; private set; }
	public static bool BuildingPrefabs { get; set; }
	public static string LastOpenedURL { get { return Application.lastURL; } }

	public static void RegisterScene(int buildIndex, string name, Action build) { scenes[buildIndex] = (name, build); }

	public static void Reset() {
		foreach (GameObject go in objects) {
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
		}
		objects.Clear();
		behaviours.Clear();
		colliders.Clear();
		rigidbodies.Clear();
		cameras.Clear();
		coroutines.Clear();
		destroyQueue.Clear();
		timeNow = 0;
		frameCount = 0;
		fixedTime = 0;
		Time.m_DeltaTime = Time.frameStep;
		QuitRequested = false;
		BuildingPrefabs = false;
		Input.reset();
		Application.reset();
		SceneManager.reset();
		Physics.reset();
		Screen.setSize(1280, 720);
	}

	public static void LoadFirstScene() { loadScene(0); }

	public static void Frame() {
		frameCount++;
		timeNow += Time.frameStep;
		Time.m_DeltaTime = Time.frameStep;
		behaviours.RemoveAll(b => b.destroyed);
		foreach (MonoBehaviour mb in behaviours.ToArray()) {
			if (mb.destroyed || mb.started || !mb.enableCalled) continue;
			mb.started = true;
			if (call(mb, "Start", null) is IEnumerator routine) mb.StartCoroutine(routine);
		}
		while (fixedTime + Time.fixedStep <= timeNow + 1E-07) {
			fixedTime += Time.fixedStep;
			Time.m_DeltaTime = Time.fixedStep;
			run("FixedUpdate");
			Physics.step(Time.fixedStep);
		}
		Time.m_DeltaTime = Time.frameStep;
		run("Update");
		foreach (Coroutine c in coroutines.ToArray()) {
			if (c.done) continue;
			if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.stop();
			else if (c.due()) c.step();
		}
		coroutines.RemoveAll(c => c.done);
		run("LateUpdate");
		endOfFrame();
	}

	public static void Frames(int n) {
		for (int i = 0; i < n && !QuitRequested; i++) Frame();
	}

	public static void Seconds(float s) {
		double end = timeNow + s;
		while (timeNow < end - 1E-06 && !QuitRequested) Frame();
	}

	public static void SetPrefsFolder(string folder) { PlayerPrefs.setFolder(folder); }
	public static void Seed(int seed) { Random.seed(seed); }
	public static void SetScreenSize(int width, int height) { Screen.setSize(width, height); }
	public static void SetReachability(NetworkReachability r) { Application.m_Reachability = r; }

	public static void KeyUp(KeyCode key) { Input.keysUp.Add(key); }
	public static void SetTouches(params Touch[] touches) { Input.m_Touches = (Touch[])touches.Clone(); }
	public static Touch MakeTouch(TouchPhase phase, Vector2 position) { return new Touch { m_Phase = phase, m_Position = position }; }

	public static void MouseDown(Vector3 pos) {
		Input.m_MousePosition = pos;
		Input.mouseDown = true;
		Input.mouseHeld = true;
	}

	public static void MouseUp(Vector3 pos) {
		Input.m_MousePosition = pos;
		Input.mouseUp = true;
		Input.mouseHeld = false;
	}

	public static void SetMouse(Vector3 pos, bool held) {
		Input.m_MousePosition = pos;
		Input.mouseHeld = held;
	}

	public static void SetAcceleration(Vector3 a) { Input.m_Acceleration = a; }

	// ---- inner workings ----

	static void run(string method) {
		foreach (MonoBehaviour mb in behaviours.ToArray())
			if (!mb.destroyed && mb.started && mb.enableCalled) call(mb, method, null);
	}

	static void endOfFrame() {
		while (destroyQueue.Count > 0) {
			Object[] batch = destroyQueue.ToArray();
			destroyQueue.Clear();
			foreach (Object o in batch) destroyNow(o);
		}
		if (SceneManager.pending >= 0) loadScene(SceneManager.pending);
		objects.RemoveAll(o => o.destroyed);
		colliders.RemoveAll(c => c.destroyed);
		rigidbodies.RemoveAll(r => r.destroyed);
		cameras.RemoveAll(c => c.destroyed);
		Input.endFrame();
		if (Application.quitCalled && !QuitRequested) {
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (!mb.destroyed && mb.awoken) call(mb, "OnApplicationQuit", null);
			QuitRequested = true;
		}
	}

	static void loadScene(int index) {
		SceneManager.pending = -1;
		// Unity logs an error and loads nothing for a build index that is not in the build; this
		// stub throws instead.
		if (!scenes.TryGetValue(index, out var scene)) throw new InvalidOperationException("Scene with build index " + index + " is not registered.");
		foreach (GameObject go in objects.ToArray())
			if (!go.destroyed && !go.isPrefab && go.m_Transform.m_Parent == null && !go.dontDestroyOnLoad) destroyGameObject(go);
		SceneManager.active = new Scene { m_Name = scene.name, m_BuildIndex = index };
		scene.build();
		SceneManager.fireLoaded();
	}

	internal static void register(GameObject go) { objects.Add(go); }

	internal static GameObject find(string name) {
		foreach (GameObject go in objects)
			if (!go.destroyed && !go.isPrefab && go.name == name && go.activeInHierarchy) return go;
		return null;
	}

	// a component joined a GameObject: keep track of it; Awake and OnEnable at once when its object is active
	internal static void componentAdded(Component c) {
		if (c.m_GameObject.isPrefab) return;
		if (c is MonoBehaviour mb) {
			behaviours.Add(mb);
			awakeAndEnable(mb);
		}
		else if (c is Collider col) colliders.Add(col);
		else if (c is Rigidbody rb) rigidbodies.Add(rb);
		else if (c is Camera cam) cameras.Add(cam);
	}

	static void awakeAndEnable(MonoBehaviour mb) {
		if (mb.destroyed || !mb.m_GameObject.activeInHierarchy) return;
		if (!mb.awoken) {
			mb.awoken = true;
			call(mb, "Awake", null);
			if (mb.destroyed || !mb.m_GameObject.activeInHierarchy) return;
		}
		if (mb.m_Enabled && !mb.enableCalled) {
			mb.enableCalled = true;
			call(mb, "OnEnable", null);
		}
	}

	static void disable(MonoBehaviour mb) {
		if (!mb.enableCalled) return;
		mb.enableCalled = false;
		call(mb, "OnDisable", null);
	}

	internal static void activeChanged(GameObject go, bool wasActive) {
		if (go.isPrefab || go.destroyed) return;
		bool now = go.activeInHierarchy;
		if (now == wasActive) return;
		if (now) activate(go); else deactivate(go);
	}

	static void activate(GameObject go) {
		if (go.destroyed || !go.activeInHierarchy) return;
		foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) awakeAndEnable(mb);
		foreach (Transform t in go.m_Transform.m_Children.ToArray()) if (t.m_GameObject.m_ActiveSelf) activate(t.m_GameObject);
	}

	static void deactivate(GameObject go) {
		if (go.destroyed || go.activeInHierarchy) return;
		foreach (Component c in go.components.ToArray()) {
			if (c is MonoBehaviour mb && !mb.destroyed) {
				disable(mb);
				mb.StopAllCoroutines();
			}
		}
		foreach (Transform t in go.m_Transform.m_Children.ToArray()) if (t.m_GameObject.m_ActiveSelf) deactivate(t.m_GameObject);
	}

	internal static void enabledChanged(Behaviour b) {
		if (!(b is MonoBehaviour mb) || b.destroyed || b.m_GameObject.isPrefab) return;
		if (mb.m_Enabled) { if (mb.awoken) awakeAndEnable(mb); }
		else disable(mb);
	}

	internal static void destroyLater(Object obj) {
		if (obj && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
	}

	internal static void destroyNow(Object obj) {
		if (!obj) return;
		// Destroying a Transform is skipped silently in the branch below; Unity refuses it and
		// logs an error.
		if (obj is GameObject go) destroyGameObject(go);
		else if (obj is Transform) { }
		else if (obj is Component c) destroyComponent(c);
		else obj.destroyed = true;
	}

	static void subtree(GameObject go, List<GameObject> list) {
		list.Add(go);
		foreach (Transform t in go.m_Transform.m_Children) subtree(t.m_GameObject, list);
	}

	static void destroyGameObject(GameObject go) {
		if (go.destroyed) return;
		List<GameObject> all = new List<GameObject>();
		subtree(go, all);
		if (!go.isPrefab) {
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) disable(mb);
			foreach (GameObject g in all)
				foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) call(mb, "OnDestroy", null);
		}
		Transform p = go.m_Transform.m_Parent;
		if (p != null) p.m_Children.RemoveAll(t => ReferenceEquals(t, go.m_Transform));
		foreach (GameObject g in all) {
			g.destroyed = true;
			foreach (Component c in g.components) {
				c.destroyed = true;
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			}
		}
	}

	static void destroyComponent(Component c) {
		if (c is MonoBehaviour mb && !c.m_GameObject.isPrefab) {
			disable(mb);
			if (mb.awoken) call(mb, "OnDestroy", null);
			mb.StopAllCoroutines();
		}
		c.m_GameObject.components.RemoveAll(x => ReferenceEquals(x, c));
		c.destroyed = true;
	}

	// messages by name to every script on an object (as Unity, also to disabled ones)
	internal static void sendMessage(GameObject go, string method, object arg) {
		// A message that no script answers passes silently here; Unity's SendMessage, with its
		// default RequireReceiver option, logs an error.
		if (go.destroyed || go.isPrefab) return;
		foreach (Component c in go.components.ToArray())
			if (c is MonoBehaviour mb && !mb.destroyed && mb.awoken) call(mb, method, arg);
	}

	static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

	// lifecycle methods and coroutines started by name are found by name, private and inherited ones too
	internal static MethodInfo findMethod(Type type, string name, int args) {
		if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
		for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == name && mi.GetParameters().Length == args && !mi.IsGenericMethodDefinition) { m = mi; break; }
		methods[(type, name)] = m;
		return m;
	}

	static object call(MonoBehaviour mb, string name, object arg) {
		MethodInfo m = findMethod(mb.GetType(), name, arg == null ? 0 : 1);
		if (m == null) return null;
		if (arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return null;
		try {
			return m.Invoke(mb, arg == null ? null : new object[] { arg });
		} catch (TargetInvocationException e) {
			// Unity logs an exception thrown by a script callback and goes on with the frame; here
			// it is rethrown with its original stack trace, ends the frame and reaches the host.
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			throw;
		}
	}
}

}
