using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab assets of the game, built plainly in code with blank art: GUI2D's screens and the
/// catalogue that Storage holds. They are built once (Engine.BuildingPrefabs) and again after
/// Engine.Reset has dropped them.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Width of the ground under each road piece: the road with its sides, wide enough to hold the
	/// cross traffic from where it starts (TrafficGenerator, 30 to the side).
	/// </summary>
	public const float GroundWidth = 70f;

	/// <summary>
	/// Vehicle boxes are 1.5 high and centred on their transform, so a vehicle at y 0 stands on a
	/// ground whose top is at -0.75.
	/// </summary>
	public const float GroundTop = -0.75f;

	static GameObject anchor;
	static Dictionary<string, Component> screens;

	static GameObject finishLine, officialCarWarning;
	static List<Road>[] roads;
	static List<RoadPattern> patterns;
	static List<RoadObject> roadObjects;
	static List<PlayerVehicle> vehicles;
	static List<AIVehicle> traffic, trains, officialCars;
	static List<GameObject> pickables, clouds;
	static List<LivingObjects> livingObjects, fixRoadObjects;
	static List<PaintJob> paintJobs;
	static List<Rim> menuRims, ingameRims;
	static List<UniqueItem> onHood, onTop, onBack;

	/// <summary>
	/// Gives GUI2D its screen prefabs, one for each p_ field.
	/// </summary>
	public static void fill(GUI2D gui)
	{
		build();
		foreach (FieldInfo f in typeof(GUI2D).GetFields())
			if (f.Name.StartsWith("p_"))
				f.SetValue(gui, screens[f.Name]);
	}

	/// <summary>
	/// Gives Storage its lists; each scene's Storage gets its own lists of the same prefabs.
	/// </summary>
	public static void fill(Storage s)
	{
		build();
		s.finishLinePrefab = finishLine;
		s.officialCarWarningPrefab = officialCarWarning;
		s.roadCityPrefabs = new List<Road>(roads[(int)Road.eRoadTheme.City]);
		s.roadDesertPrefabs = new List<Road>(roads[(int)Road.eRoadTheme.Desert]);
		s.roadHillPrefabs = new List<Road>(roads[(int)Road.eRoadTheme.Hills]);
		s.roadNorthPrefabs = new List<Road>(roads[(int)Road.eRoadTheme.North]);
		s.roadObjectPatterns = new List<RoadPattern>(patterns);
		s.roadObjects = new List<RoadObject>(roadObjects);
		s.vehiclePrefabs = new List<PlayerVehicle>(vehicles);
		s.trafficCarPrefabs = new List<AIVehicle>(traffic);
		s.trainPrefabs = new List<AIVehicle>(trains);
		s.officialCarPrefabs = new List<AIVehicle>(officialCars);
		s.pickableObjects = new List<GameObject>(pickables);
		s.livingObjects = new List<LivingObjects>(livingObjects);
		s.fixRoadObjects = new List<LivingObjects>(fixRoadObjects);
		s.cloudsPrefabs = new List<GameObject>(clouds);
		s.paintJobs = new List<PaintJob>(paintJobs);
		s.menuRims = new List<Rim>(menuRims);
		s.ingameRims = new List<Rim>(ingameRims);
		s.customItemsOnHood = new List<UniqueItem>(onHood);
		s.customItemsOnTop = new List<UniqueItem>(onTop);
		s.customItemsOnBack = new List<UniqueItem>(onBack);
	}

	static void build()
	{
		if (anchor)
			return;
		bool was = Engine.BuildingPrefabs;
		Engine.BuildingPrefabs = true;
		try
		{
			anchor = new GameObject("Prefabs");
			buildScreens();
			buildCatalogue();
		}
		finally
		{
			Engine.BuildingPrefabs = was;
		}
	}

	// ---- screens ----

	/// <summary>
	/// Array lengths of the screens' serialized fields, as far as their code indexes them.
	/// </summary>
	static readonly Dictionary<string, int> lengths = new Dictionary<string, int>
	{
		{ "MapSelection.unlockButtons", 3 }, { "MapSelection.unlockLbls", 3 }, { "MapSelection.partsImages", 3 }, { "MapSelection.locks", 3 },
		{ "MapSelection.mapBonuses", 4 }, { "MapSelection.mapNames", 4 }, { "MapSelection.hiscoresLbls", 4 }, { "MapSelection.hiscoreComps", 4 },
		{ "HUD.pedalsTutorial", 4 }, { "HUD.arrowsTutorial", 2 }, { "HUD.pauseTutorial", 1 }, { "HUD.statsBgr", 3 }, { "HUD.arrowsImg", 6 },
		{ "HUD.activeArrowImg", 4 }, { "HUD.defaultArrowImg", 4 }, { "HUD.arrows", 2 }, { "HUD.pedals", 4 },
		{ "Loading.mapSprites", 4 }, { "Loading.frames", 2 },
		{ "Results.images", 8 }, { "Results.partsLbl", 2 }, { "Results.scoreLbls", 5 }, { "Results.rewardLbls", 5 },
		{ "Results.scoreNameLbls", 5 }, { "Results.rewardNameLbls", 5 },
		{ "MissionGUI.missionsLbls", 7 }, { "MissionGUI.checkers", 3 },
		{ "MissionResults.statLbls", 4 },
		{ "DailyBonusGUI.days", 5 },
		{ "GarageGUI.unlockLbl", 2 }, { "GarageGUI.carStatsLbl", (int)GarageGUI.eCarStats.Max }, { "GarageGUI.classStatsLbl", 3 },
		{ "GarageGUI.tutorials", 3 }, { "GarageGUI.carChangeArrows", 2 }, { "GarageGUI.categoryMarkers", VehicleParams.eMaxCarCategory },
		{ "IAPGUI.pricesLbl", 5 }, { "IAPGUI.freeCoinLbls", 2 }, { "IAPGUI.backButtons", 2 },
		{ "OptionsGUI.quality", 3 }, { "OptionsGUI.controlMethod", 2 }, { "OptionsGUI.speedMeasure", 2 },
		{ "OptionsGUI.soundImages", 2 }, { "OptionsGUI.musicImages", 2 },
		{ "UnlockMapPopup.bonusLbls", 2 },
		{ "StarterCarGUI.carStatsLbl", 3 }, { "StarterCarGUI.carChangeArrows", 2 },
		{ "CustomizationGUI.categoryButtons", 3 }, { "CustomizationGUI.customFilterBtns", 3 }, { "CustomizationGUI.filterImgs", 3 },
		{ "CustomizationGUI.categoryActiveSprites", 3 }, { "CustomizationGUI.categoryInActiveSprites", 3 },
		{ "CustomizationGUI.filterActiveSprites", 4 }, { "CustomizationGUI.filterInActiveSprites", 4 },
		{ "TimeChallengeFinishGUI.rewardLbl", 2 }, { "TimeChallengeFinishGUI.challengeBtns", 4 },
		{ "SpecialOffersGUI.buttonLbls", 6 }, { "SpecialOffersGUI.offerInfosLbls", 2 }, { "SpecialOffersGUI.offerImgs", 2 },
		{ "SpecialOffersGUI.noWifiImgs", 2 }, { "SpecialOffersGUI.dealBtns", 2 },
		{ "SpecialOffersGUI.offerSprites", 7 }, { "SpecialOffersGUI.buttonBgrSprites", 3 },
	};

	/// <summary>
	/// Parts of a screen that wait hidden until its code shows them (badges, hints, markers of the
	/// current choice, the countdown); an entry without an index hides every element.
	/// </summary>
	static readonly HashSet<string> hidden = new HashSet<string>
	{
		"MainMenu.BuyCarBadge", "MainMenu.TutorialGarage", "MainMenu.TutorialShop",
		"HUD._321GOLbl", "HUD.sirenaComp", "HUD.pedalsTutorial", "HUD.arrowsTutorial", "HUD.pauseTutorial",
		"HUD.pedals[2]", "HUD.pedals[3]", "HUD.timeTrialSlider", "HUD.hiSpeedBgr",
		"MissionGUI.checkers", "MissionResults.specialOfferBtn", "DailyBonusGUI.days",
		"GarageGUI.categoryMarkers", "GarageGUI.tutorials", "GarageGUI.lockIcon",
		"IAPGUI.tutorialImg", "IAPGUI.freeCoinLbls[1]",
		"OptionsGUI.quality", "OptionsGUI.controlMethod", "OptionsGUI.speedMeasure",
		"TimeChallengeFinishGUI.challengeBtns[2]", "TimeChallengeFinishGUI.challengeBtns[3]",
		"SpecialOffersGUI.noWifiImgs",
	};

	/// <summary>
	/// Templates that the HUD clones: prefab assets of their own, not parts of the screen.
	/// </summary>
	static readonly HashSet<string> templates = new HashSet<string> { "HUD.nearMissLblPrefab", "HUD.sirenaAnimComp" };

	static void buildScreens()
	{
		screens = new Dictionary<string, Component>();
		foreach (FieldInfo f in typeof(GUI2D).GetFields())
		{
			if (!f.Name.StartsWith("p_"))
				continue;
			// the dim background of the popups is itself the Image they look up
			GameObject go = f.FieldType == typeof(PopupBgrGUI)
				? new GameObject(f.Name.Substring(2), typeof(RectTransform), typeof(Image), f.FieldType)
				: new GameObject(f.Name.Substring(2), typeof(RectTransform), f.FieldType);
			Component screen = component(go, f.FieldType);
			fillUI(screen);
			screens[f.Name] = screen;
		}
		// the customization camera per camera size class, as the garage's
		CustomizationGUI cu = (CustomizationGUI)screens["p_CustomizationGUI"];
		cu.cameraPositions = new List<Vector3>(Garage.cameraPositions);
		cu.cameraRotations = new List<Vector3>(Garage.cameraRotations);
	}

	/// <summary>
	/// A child object for each public or [SerializeField] UI field of the script (Text, Image,
	/// Button, Slider, ScrollRect, GameObject, Transform, RectTransform and arrays of them); Sprite
	/// arrays get their length with blank entries.
	/// </summary>
	static void fillUI(Component script)
	{
		for (Type t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)))
					continue;
				Type e = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
				string key = t.Name + "." + f.Name;
				if (e == typeof(Sprite))
				{
					if (f.FieldType.IsArray)
						f.SetValue(script, Array.CreateInstance(e, length(key)));
					continue;
				}
				if (uiTypes(e) == null)
					continue;
				if (!f.FieldType.IsArray)
				{
					f.SetValue(script, uiPart(script.transform, f.Name, key, e));
					continue;
				}
				Array a = Array.CreateInstance(e, length(key));
				for (int i = 0; i < a.Length; i++)
					a.SetValue(uiPart(script.transform, f.Name + "_" + i, key + "[" + i + "]", e), i);
				f.SetValue(script, a);
			}
		}
	}

	static int length(string key)
	{
		int n;
		return lengths.TryGetValue(key, out n) ? n : 0;
	}

	static Type[] uiTypes(Type e)
	{
		if (e == typeof(Text) || e == typeof(Image) || e == typeof(Slider) || e == typeof(ScrollRect))
			return new Type[] { typeof(RectTransform), e };
		if (e == typeof(Button))
			return new Type[] { typeof(RectTransform), typeof(Image), e };
		if (e == typeof(GameObject) || e == typeof(Transform) || e == typeof(RectTransform))
			return new Type[] { typeof(RectTransform) };
		return null;
	}

	static object uiPart(Transform parent, string name, string key, Type e)
	{
		GameObject go = new GameObject(name, uiTypes(e));
		if (!templates.Contains(key))
			go.transform.SetParent(parent, false);
		int at = key.IndexOf('[');
		if (hidden.Contains(key) || (at > 0 && hidden.Contains(key.Substring(0, at))))
			go.SetActive(false);
		if (e == typeof(GameObject))
			return go;
		return e == typeof(Transform) || e == typeof(RectTransform) ? go.transform : component(go, e);
	}

	static Component component(GameObject go, Type t)
	{
		foreach (Component c in go.transform.GetComponents<Component>())
			if (t.IsInstanceOfType(c))
				return c;
		return null;
	}

	// ---- Storage's catalogue ----

	static void buildCatalogue()
	{
		finishLine = part("FinishLine", null, Vector3.zero);
		officialCarWarning = part("OfficialCarWarning", null, Vector3.zero);
		clouds = new List<GameObject> { part("Clouds", null, Vector3.zero) };

		// rims first: a vehicle's Awake puts its rims on
		menuRims = new List<Rim>();
		ingameRims = new List<Rim>();
		for (eRims r = 0; r < eRims.Max; r++)
		{
			menuRims.Add(rim(r, false));
			ingameRims.Add(rim(r, true));
		}

		vehicles = new List<PlayerVehicle>();
		paintJobs = new List<PaintJob>();
		for (PlayerVehicle.eVehicle v = 0; v < PlayerVehicle.eVehicle.Max; v++)
		{
			PlayerVehicle pv = vehicle<PlayerVehicle>(v.ToString(), new Vector3(2f, 1.5f, 4.5f), 0, true);
			pv.ID = v;
			pv.bodyParent = pv.body.transform.parent;
			vehicles.Add(pv);
			for (ePaintJobs p = 0; p < ePaintJobs.Max; p++)
			{
				PaintJob pj = new GameObject(v + "_" + p).AddComponent<PaintJob>();
				pj.pJob = p;
				pj.vehicleID = v;
				pj.mPaintJob = Resources.Load<Material>(pj.name);
				paintJobs.Add(pj);
			}
		}

		traffic = new List<AIVehicle>();
		for (AIVehicle.eAIVehicle a = 0; a < AIVehicle.eAIVehicle.Max; a++)
		{
			string n = a.ToString();
			bool truck = n.StartsWith("Truck") || n.StartsWith("Van_Truck") || n.StartsWith("DumpTruck");
			float len = n.EndsWith("Trailer") || n.EndsWith("Tank") ? 12f : truck ? 7f : 4.5f;
			AIVehicle ai = vehicle<AIVehicle>(n, new Vector3(truck ? 2.4f : 2f, 1.5f, len), (int)Constants.eLayers.TrafficVehicles, false);
			ai.ID = a;
			ai.hornType = truck ? AIVehicle.eAIVehicleHornType.Truck : AIVehicle.eAIVehicleHornType.Car;
			ai.speedType = truck ? AIVehicle.eAIVehicleType.Slow : n.StartsWith("Sedan") ? AIVehicle.eAIVehicleType.Fast : AIVehicle.eAIVehicleType.Average;
			traffic.Add(ai);
		}

		trains = new List<AIVehicle>();
		foreach (AIVehicle.eAIVehicleType t in new AIVehicle.eAIVehicleType[] { AIVehicle.eAIVehicleType.SlowTrain, AIVehicle.eAIVehicleType.FastTrain })
		{
			AIVehicle train = vehicle<AIVehicle>("Train_" + t, new Vector3(3f, 1.5f, 20f), (int)Constants.eLayers.Train, false);
			train.ID = AIVehicle.eAIVehicle.Max;
			train.speedType = t;
			trains.Add(train);
		}

		AIVehicle police = vehicle<AIVehicle>("Police", new Vector3(2f, 1.5f, 4.5f), (int)Constants.eLayers.TrafficVehicles, false);
		police.ID = AIVehicle.eAIVehicle.Sedan_A;
		police.speedType = AIVehicle.eAIVehicleType.OfficialCar;
		lights(part("Lights", police.transform, new Vector3(0f, 1f, 0f)), true);
		officialCars = new List<AIVehicle> { police };

		// in Constants.ePickableObjects order: coin, vehicle part, map part
		pickables = new List<GameObject>();
		foreach (Constants.ePickableObjects p in new Constants.ePickableObjects[] { Constants.ePickableObjects.Coin, Constants.ePickableObjects.VehiclePart, Constants.ePickableObjects.MapPart })
		{
			GameObject go = new GameObject(p.ToString(), typeof(BoxCollider));
			go.layer = (int)Constants.eLayers.Part;
			go.GetComponent<BoxCollider>().isTrigger = true;
			part("Model", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
			if (p == Constants.ePickableObjects.Coin)
				go.AddComponent<Coin>();
			else
				go.AddComponent<Part>();
			pickables.Add(go);
		}

		roadObjects = new List<RoadObject>();
		for (RoadObject.eRoadObjectType t = RoadObject.eRoadObjectType.RoadWork_1; t < RoadObject.eRoadObjectType.Coin_Max; t++)
		{
			RoadObject ro = new GameObject(t.ToString()).AddComponent<RoadObject>();
			ro.objectType = t;
			if (t < RoadObject.eRoadObjectType.Coin_A)
			{
				// road works: one lane or two, short or long
				int k = t - RoadObject.eRoadObjectType.RoadWork_1;
				ro.size = new Vector3(k % 2 == 0 ? 2.5f : 5.5f, 1.5f, 2f + 4f * k);
				ro.gameObject.layer = (int)Constants.eLayers.RoadObject;
				ro.gameObject.AddComponent<BoxCollider>().size = ro.size;
			}
			else
			{
				// a coin group: one coin at each child, 3 apart
				int coins = 3 + 2 * (t - RoadObject.eRoadObjectType.Coin_A);
				ro.needSpawnChilds = true;
				ro.size = new Vector3(1f, 1f, 3f * coins);
				for (int i = 0; i < coins; i++)
					part("CoinPos_" + i, ro.transform, new Vector3(0f, 0f, 3f * (i - (coins - 1) * 0.5f)));
			}
			roadObjects.Add(ro);
		}

		// three patterns per difficulty, each a few road objects in the lanes
		patterns = new List<RoadPattern>();
		for (eRObPatternType t = eRObPatternType.Easy_1; t <= eRObPatternType.Hard_3; t++)
		{
			RoadPattern rp = new GameObject(t.ToString()).AddComponent<RoadPattern>();
			rp.rpType = t;
			rp.difficulty = (Road.eRoadDifficulty)((int)t / 3);
			rp.Length = 40f;
			int works = 1 + (int)rp.difficulty;
			for (int i = 0; i <= works; i++)
			{
				RoadObjectElement el = part("Element_" + i, rp.transform, new Vector3(TrafficGenerator.startPosX[((int)t + 2 * i) % 4], 0f, 8f + 30f * i / works)).AddComponent<RoadObjectElement>();
				// the last element is a coin group, the others road works
				el.objectType = i == works ? RoadObject.eRoadObjectType.Coin_A + (int)t % 3 : RoadObject.eRoadObjectType.RoadWork_1 + ((int)t + i) % 5;
				el.SpawnChance = i == 0 ? 100 : 70;
			}
			patterns.Add(rp);
		}

		livingObjects = new List<LivingObjects>();
		for (int i = 0; i < 2; i++)
			livingObjects.Add(part("Pedestrian_" + i, null, Vector3.zero).AddComponent<LivingObjects>());
		LivingObjects standing = part("RoadSideCar", null, Vector3.zero).AddComponent<LivingObjects>();
		standing.movingSpeed = 0f;
		fixRoadObjects = new List<LivingObjects> { standing };

		roads = new List<Road>[4];
		for (Road.eRoadTheme theme = Road.eRoadTheme.City; theme <= Road.eRoadTheme.North; theme++)
		{
			roads[(int)theme] = new List<Road>();
			for (Road.eRoadType t = Road.eRoadType.Straight_A; t <= Road.eRoadType.Tunnel; t++)
				roads[(int)theme].Add(road(theme, t));
		}

		onHood = new List<UniqueItem>();
		onTop = new List<UniqueItem>();
		onBack = new List<UniqueItem>();
		foreach (eUniqueItem item in Enum.GetValues(typeof(eUniqueItem)))
		{
			string n = item.ToString();
			if (n.EndsWith("DONT_USE_THIS") || item == eUniqueItem.Max)
				continue;
			UniqueItem ui = new GameObject(n).AddComponent<UniqueItem>();
			ui.item = item;
			ui.slot = n.EndsWith("_Hood") ? eItemSlot.Hood : n.EndsWith("_Top") ? eItemSlot.Top : eItemSlot.Back;
			// the first child is what the item's animator spins or lights
			GameObject model = part("Model", ui.transform, Vector3.zero);
			model.AddComponent<MeshRenderer>();
			if (item == eUniqueItem.PoliceLights_Top || item == eUniqueItem.YellowFlashingLight_Top)
				lights(model, false);
			(ui.slot == eItemSlot.Hood ? onHood : ui.slot == eItemSlot.Top ? onTop : onBack).Add(ui);
		}
	}

	static GameObject part(string name, Transform parent, Vector3 localPos)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = localPos;
		return go;
	}

	/// <summary>
	/// A car: box collider, rigidbody and engine sound on the root; a body (with its renderer) and
	/// a brake light under a body parent, turn signals, a soft shadow and four wheels.
	/// </summary>
	static T vehicle<T>(string name, Vector3 size, int layer, bool player) where T : Vehicle
	{
		GameObject go = new GameObject(name, typeof(Rigidbody), typeof(BoxCollider), typeof(AudioSource));
		go.layer = layer;
		go.GetComponent<BoxCollider>().size = size;
		T v = go.AddComponent<T>();
		Transform bodyParent = part("BodyParent", go.transform, Vector3.zero).transform;
		v.body = part("Body", bodyParent, Vector3.zero);
		v.body.AddComponent<MeshRenderer>();
		v.brakeLights = new GameObject[] { part("BrakeLight", bodyParent, new Vector3(0f, 0f, -size.z * 0.5f)) };
		v.softShadow = part("SoftShadow", go.transform, new Vector3(0f, -size.y * 0.5f, 0f));
		AIVehicle ai = v as AIVehicle;
		if (ai != null)
			ai.turnSignalLights = new GameObject[] {
				part("TurnSignal_L", bodyParent, new Vector3(-size.x * 0.5f, 0f, -size.z * 0.5f)),
				part("TurnSignal_R", bodyParent, new Vector3(size.x * 0.5f, 0f, -size.z * 0.5f)) };
		for (int i = 0; i < 4; i++)
		{
			Vector3 pos = new Vector3((i % 2 == 0 ? -0.45f : 0.45f) * size.x, -0.3f * size.y, (i < 2 ? 0.3f : -0.3f) * size.z);
			part("Wheel_" + i, go.transform, pos).AddComponent<Wheel>().isPlayerVehicle = player;
		}
		return v;
	}

	/// <summary>
	/// A rim is a wheel; its first child carries the renderer whose material it swaps.
	/// </summary>
	static Rim rim(eRims r, bool ingame)
	{
		GameObject go = new GameObject((ingame ? "Ingame_" : "Menu_") + r);
		part("Mesh", go.transform, Vector3.zero).AddComponent<MeshRenderer>();
		go.AddComponent<Wheel>().isPlayerVehicle = ingame;
		Rim rm = go.AddComponent<Rim>();
		rm.rim = r;
		return rm;
	}

	/// <summary>
	/// Two lights that blink in turn while the handler is enabled.
	/// </summary>
	static void lights(GameObject holder, bool on)
	{
		LightsHandler lh = holder.AddComponent<LightsHandler>();
		lh.enabledByDefault = on;
		lh.lights = new GameObject[] { part("Light_0", holder.transform, new Vector3(-0.4f, 0f, 0f)), part("Light_1", holder.transform, new Vector3(0.4f, 0f, 0f)) };
	}

	/// <summary>
	/// A road piece of the theme: its length, the ground under it, and on the straights a spawner
	/// of living objects at the road side. Bridges and tunnels carry no road object pattern.
	/// </summary>
	static Road road(Road.eRoadTheme theme, Road.eRoadType t)
	{
		Road r = new GameObject(theme + "_" + t).AddComponent<Road>();
		r.roadType = t;
		r.length = t == Road.eRoadType.Bridge ? 40f : t == Road.eRoadType.Tunnel ? 60f : 50f;
		r.canStartPattern = t < Road.eRoadType.Bridge;
		GameObject ground = part("Ground", r.transform, new Vector3(0f, GroundTop - 0.5f, r.length * 0.5f));
		ground.AddComponent<BoxCollider>().size = new Vector3(GroundWidth, 1f, r.length);
		if (t == Road.eRoadType.Straight_B || t == Road.eRoadType.Straight_C)
		{
			LivingObjectSpawner sp = part("LivingObjectSpawner", r.transform, new Vector3(9f, 0f, r.length * 0.5f)).AddComponent<LivingObjectSpawner>();
			sp.spawnFixObject = t == Road.eRoadType.Straight_C;
			sp.spawnChance = 30;
		}
		return r;
	}
}
