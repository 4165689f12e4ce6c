using System;
using UnityEngine;

/// <summary>
/// The content of the game's scenes, as the engine loads them by build index: 0 boot, 1 main menu,
/// 2 starter car, 3 race. Each object is filled while inactive and then activated, so its Awake
/// sees the fields that the scene gives it.
/// </summary>
public static class Scenes
{
	public const string Boot = "Boot";
	public const string Menu = "Menu";
	public const string StarterCar = "StarterCar";
	public const string Race = "Race";

	/// <summary>
	/// Registers the four scene builders with the engine; Program, and the tests, then call
	/// Engine.LoadFirstScene.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(0, Boot, buildBoot);
		Engine.RegisterScene((int)Constants.eSceneIndex.eSI_MenuScene, Menu, buildMenu);
		Engine.RegisterScene((int)Constants.eSceneIndex.eSI_CarSelectScene, StarterCar, buildStarterCar);
		Engine.RegisterScene(3, Race, buildRace);
	}

	static void buildBoot()
	{
		add<THPManager>("THPManager", null);
	}

	/// <summary>
	/// The menu: the cars of each category stand in front of that category's camera position
	/// (Garage.camPositions), slot 0 in the middle and slots 1-3 behind it.
	/// </summary>
	static void buildMenu()
	{
		common(new Vector3(0f, 2f, -8f));
		GameObject menuCars = new GameObject("MenuCars");
		Vector3[] slots = { new Vector3(0f, 0f, 0f), new Vector3(6f, 0f, 5f), new Vector3(0f, 0f, 10f), new Vector3(-6f, 0f, 5f) };
		for (int c = 0; c < VehicleParams.menuVhcOrder.Length; c++)
			for (int j = 0; j < VehicleParams.menuVhcOrder[c].Length; j++)
				carPos(menuCars.transform, VehicleParams.menuVhcOrder[c][j], new Vector3(Garage.camPositions[c].x, 0f, 0f) + slots[j]);
		add<Game>("Game", null);
	}

	/// <summary>
	/// The starter cars stand on a ring, the car in slot 0 (VehicleParams.starterVhcOrder) in front
	/// of the camera.
	/// </summary>
	static void buildStarterCar()
	{
		common(new Vector3(0f, 2f, -8f));
		GameObject starterCars = new GameObject("StarterCars");
		for (int k = 0; k < VehicleParams.starterVhcOrder.Length; k++)
		{
			float a = k * 2f * (float)Math.PI / VehicleParams.starterVhcOrder.Length;
			carPos(starterCars.transform, VehicleParams.starterVhcOrder[k], new Vector3(8f * (float)Math.Sin(a), 0f, 8f - 8f * (float)Math.Cos(a)));
		}
		add<StartCarHandler>("StartCarHandler", null);
	}

	/// <summary>
	/// The race: the world that holds road and vehicles, the camera behind the player's start (in
	/// lane 3, the first lane that goes the player's way in two-way traffic), the road generator
	/// and the game logic.
	/// </summary>
	static void buildRace()
	{
		Vector3 start = new Vector3(TrafficGenerator.startPosX[2], 0f, 5f);
		float follow = 8.5f;
		Camera cam = common(new Vector3(start.x, 3f, start.z - follow));
		GameObject world = new GameObject("World");
		add<RoadGenerator>("RoadGenerator", r => r.mainCamera = cam);
		add<Gamelogic>("Gamelogic", g =>
		{
			g.world = world;
			g.mainCamera = cam;
			g.playerStartPos = start;
			g.cameraFollowDist = follow;
		});
	}

	/// <summary>
	/// What the menu, starter-car and race scenes share: Storage, GUI2D on the canvas and the main
	/// camera.
	/// </summary>
	static Camera common(Vector3 camPos)
	{
		add<Storage>("Storage", Prefabs.fill);
		GameObject canvas = new GameObject("Canvas");
		canvas.SetActive(false);
		RectTransform rect = canvas.AddComponent<RectTransform>();
		// the canvas scales to a height of 768 (GUI2D.screenHeight) at the screen's aspect
		rect.sizeDelta = new Vector2(768f * Screen.width / Screen.height, 768f);
		canvas.AddComponent<Canvas>();
		Prefabs.fill(canvas.AddComponent<GUI2D>());
		canvas.SetActive(true);
		Camera cam = add<Camera>("Main Camera", null);
		cam.transform.position = camPos;
		cam.transform.localEulerAngles = new Vector3(10f, 0f, 0f);
		return cam;
	}

	static void carPos(Transform parent, PlayerVehicle.eVehicle id, Vector3 pos)
	{
		MenuCarPos p = new GameObject("CarPos_" + id).AddComponent<MenuCarPos>();
		p.vehicleID = id;
		p.transform.parent = parent;
		p.transform.position = pos;
		p.transform.localEulerAngles = new Vector3(0f, 150f, 0f);
	}

	static T add<T>(string name, Action<T> fill) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		if (fill != null)
			fill(c);
		go.SetActive(true);
		return c;
	}
}
