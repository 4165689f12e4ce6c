/*
 * Drives the game's top-level flow: it tracks the current screen state, opens and closes menu GUIs
 * through GUI2D, and moves between the menu scene and the in-game scene (build index 3), finishing
 * each scene switch in a coroutine started from the sceneLoaded callback. It also spawns the
 * showroom cars in the menu and keeps them per category in a ring of four slots that rotates so
 * slot 0 holds the player's current vehicle, and applies paint, rims, items and locked-car
 * materials to them. Store purchases are turned into rewards and saved here. The most recently
 * woken instance is published through the static Instance field, and static fields carry state
 * across scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static CustomizationManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Game : MonoBehaviour
{
	/// <summary>
	/// Writes to the Unity console only when debugMode is set, with a fixed prefix so these lines
	/// can be filtered.
	/// </summary>
	private void Log(string msg)
	{
		if (this.debugMode)
		{
			Debug.Log("GAME - " + msg);
		}
	}

	/// <summary>
	/// Registers itself as Instance and sets wasInited, which changeGameState checks before it
	/// relies on Instance. It subscribes to sceneLoaded so onSceneLoaded can finish each scene
	/// switch. runInBackground keeps the game updating while the window is unfocused.
	/// </summary>
	private void Awake()
	{
		Game.Instance = this;
		Game.wasInited = true;
		Application.runInBackground = true;
		SceneManager.sceneLoaded += this.onSceneLoaded;
		CUMManager.init();
		this.Log("awaken");
	}

	private void Start()
	{
		this.Log("start");
		this.loadMenuVehicles();
	}

	/// <summary>
	/// checkDailyBonus is evaluated first, so it runs on every call and either shows the bonus or
	/// schedules its notification. An ad is shown only when there is no daily bonus, no music was
	/// requested (switching within the menu rather than arriving from a scene load), and the
	/// first-car-purchase tutorial is done.
	/// </summary>
	public void initMainMenu(bool needToPlayMusic = true)
	{
		GUI2D.Instance.ShowMainMenuGUI();
		if (!this.checkDailyBonus() && !needToPlayMusic && User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
		{
			AdManager.Instance.ShowAd(false);
		}
		if (needToPlayMusic)
		{
			SoundManager.Instance.PlayMusic(SoundManager.eSoundClip2D.fx_Menu, SoundManager.MusicVolume, -1, 1f);
		}
	}

	/// <summary>
	/// Used when no Game has woken yet: it skips any state logic, clears the HUD, shows a loading
	/// screen, loads the menu scene, and starts a game-services login if none is active.
	/// </summary>
	private static void changeToMainMenu()
	{
		GUI2D.Instance.DestroyHUD();
		GUI2D.Instance.CreateLoading(false);
		SceneManager.LoadScene((int)Constants.eSceneIndex.eSI_MenuScene);
		if (!GameServicesManager.Instance.isLoggedIn())
		{
			GameServicesManager.Instance.tryToLogin();
		}
	}

	public static bool isIngame()
	{
		return Game.actState == eGameState.Ingame;
	}

	/// <summary>
	/// Without an awakened instance the requested states are ignored and the menu scene is loaded
	/// instead.
	/// </summary>
	public static void changeGameState(eGameState prevState, eGameState state)
	{
		if (Game.wasInited)
		{
			Game.Instance.changeState(prevState, state, -1);
		}
		else
		{
			Game.changeToMainMenu();
		}
	}

	/// <summary>
	/// Runs in two phases: the first switch closes the GUI of prevState, and the second opens the
	/// GUI of state. actState is updated first. param is used only by Garage, where any value other
	/// than -1 preselects that vehicle.
	/// </summary>
	public void changeState(eGameState prevState, eGameState state, int param = -1)
	{
		this.Log(string.Concat(new string[]
		{
			"changeState: ",
			prevState.ToString(),
			"->",
			state.ToString()
		}));
		Game.actState = state;
		switch (prevState)
		{
		case eGameState.Invalid:
			break;
		case eGameState.MainMenu:
			GUI2D.Instance.CloseMainMenuGUI();
			break;
		case eGameState.Garage:
			GUI2D.Instance.CloseGarageGUI();
			break;
		case eGameState.Customization:
			GUI2D.Instance.CloseCustomizationGUI();
			break;
		case eGameState.SpecialOffer:
			GUI2D.Instance.CloseSpecialOffersGUI();
			break;
		case eGameState.GameModeSelection:
			GUI2D.Instance.CloseGameModeSelectionGUI();
			break;
		// Leaving Ingame needs a scene reload, so the target state is stored in the static
		// nextGMState and the method returns early, skipping the second switch. onSceneLoaded
		// reads nextGMState after the menu scene loads. This instance's sceneLoaded handler is
		// removed before the load.
		case eGameState.Ingame:
			Game.nextGMState = state;
			GUI2D.Instance.DestroyHUD();
			GUI2D.Instance.CreateLoading(false);
			this.remSceneHandler();
			if (!User.Instance.isPremiumUser())
			{
				AdmobAd.Instance.refreshBanner(false, false);
			}
			SceneManager.LoadScene((int)Constants.eSceneIndex.eSI_MenuScene);
			if (!GameServicesManager.Instance.isLoggedIn())
			{
				GameServicesManager.Instance.tryToLogin();
			}
			return;
		case eGameState.MapSelection:
			GUI2D.Instance.CloseMapSelectionGUI();
			break;
		}
		switch (state)
		{
		case eGameState.Invalid:
			break;
		case eGameState.MainMenu:
			this.initMainMenu(false);
			break;
		case eGameState.Garage:
		{
			GUI2D.Instance.ShowGarageGUI();
			if (param != -1)
			{
				GUI2D.Instance.GarageGUI.CurrentVehicle = param;
			}
			break;
		}
		case eGameState.Customization:
			GUI2D.Instance.ShowCustomizationGUI();
			break;
		case eGameState.SpecialOffer:
			GUI2D.Instance.CreateSpecialOffersGUI();
			break;
		case eGameState.GameModeSelection:
			GUI2D.Instance.ShowGameModeSelectionGUI();
			break;
		case eGameState.MapSelection:
			GUI2D.Instance.ShowMapSelectionGUI();
			break;
		// Entering Ingame only shows loading and loads scene 3; onSceneLoaded then builds the HUD
		// and starts the game mode.
		case eGameState.Ingame:
			GUI2D.Instance.CreateLoading();
			SceneManager.LoadScene(3);
			break;
		}
	}

	public void remSceneHandler()
	{
		SceneManager.sceneLoaded -= this.onSceneLoaded;
	}

	/// <summary>
	/// Picks the follow-up for each loaded scene. The menu scene gets shadow distance 0 and either
	/// the special-offer or main-menu coroutine, depending on nextGMState. Scene 3 gets shadow
	/// distance 1 and the in-game coroutine. The coroutines run on GUI2D, so their lifetime follows
	/// that object's.
	/// </summary>
	private void onSceneLoaded(Scene scene, LoadSceneMode loadSceneMode)
	{
		this.Log("OnSceneLoaded - " + scene.name);
		if (scene.buildIndex != (int)Constants.eSceneIndex.eSI_MenuScene)
		{
			if (scene.buildIndex == 3)
			{
				Util.setShadowDistance(Constants.ShadowDistances[1]);
				GUI2D.Instance.StartCoroutine(this._changeToIngame());
			}
		}
		else
		{
			Util.setShadowDistance(Constants.ShadowDistances[0]);
			if (Game.nextGMState == eGameState.SpecialOffer)
			{
				GUI2D.Instance.StartCoroutine(this._changeToSpecialOffer());
			}
			else
			{
				GUI2D.Instance.StartCoroutine(this._changeToMainMenu());
			}
		}
		// Reset after every load so a stored target is used once and cannot redirect a later menu
		// load.
		Game.nextGMState = eGameState.Invalid;
	}

	private IEnumerator _changeToSpecialOffer()
	{
		GUI2D.Instance.CreateSpecialOffersGUI();
		GUI2D.Instance.CreateLoading(false);
		yield return new WaitForSeconds(1f);
		GUI2D.Instance.DestroyLoading(true);
		yield return new WaitForSeconds(0.3f);
		yield break;
	}

	/// <summary>
	/// Builds the menu without starting music, keeps a loading overlay for one second and lets it
	/// fade for 0.3 seconds. After that it may show an ad, initializes the main-menu GUI and adds
	/// an FPS counter.
	/// </summary>
	private IEnumerator _changeToMainMenu()
	{
		this.initMainMenu(true);
		GUI2D.Instance.CreateLoading(false);
		yield return new WaitForSeconds(1f);
		GUI2D.Instance.DestroyLoading(true);
		yield return new WaitForSeconds(0.3f);
		if (User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
		{
			AdManager.Instance.ShowAd(false);
		}
		GUI2D.Instance.MainMenuGUI.init();
		GUI2D.Instance.gameObject.AddComponent<FPSCounter>();
		yield break;
	}

	/// <summary>
	/// The HUD is created under the loading screen, and the game mode starts only after that
	/// one-second screen is removed.
	/// </summary>
	private IEnumerator _changeToIngame()
	{
		GUI2D.Instance.CreateHUD();
		GUI2D.Instance.CreateLoading();
		yield return new WaitForSeconds(1f);
		GUI2D.Instance.DestroyLoading(true);
		Gamelogic.Instance.startGameMode();
		yield break;
	}

	/// <summary>
	/// Returns true only when a daily bonus is available, so initMainMenu can skip showing an ad on
	/// top of it.
	/// </summary>
	private bool checkDailyBonus()
	{
		if (DailyBonus.GetActualDailyBonus() != null)
		{
			this.Log("Daily Bonus");
			GUI2D.Instance.ShowDailyBonus();
			return true;
		}
		DailyBonus.setNotification();
		return false;
	}

	/// <summary>
	/// Rebuilds the showroom from MenuCarPos markers under the MenuCars object, and does nothing in
	/// scenes without that object. menuCars is indexed by vehicle ID, so every marker's vehicleID
	/// must be below the number of markers. Each marker is placed into category and index slots of
	/// a fixed 5 x 4 grid.
	/// </summary>
	public void loadMenuVehicles()
	{
		GameObject menuCarsObject = GameObject.Find("MenuCars");
		if (menuCarsObject == null)
		{
			return;
		}
		MenuCarPos[] carPositions = menuCarsObject.GetComponentsInChildren<MenuCarPos>();
		// Earlier cars are removed with DestroyImmediate so they are gone before the new set is
		// spawned.
		if (this.menuCars != null)
		{
			for (int i = 0; i < this.menuCars.Length; i++)
			{
				UnityEngine.Object.DestroyImmediate(this.menuCars[i].gameObject);
			}
		}
		this.menuCars = new PlayerVehicle[carPositions.Length];
		for (int j = 0; j < 5; j++)
		{
			this.actMenuCarOrder[j] = new MenuCarPos[4];
			this.menuCarPos[j] = new MenuCarPos[4];
		}
		for (int k = 0; k < carPositions.Length; k++)
		{
			int vehicleId = (int)carPositions[k].vehicleID;
			this.menuCars[vehicleId] = UnityEngine.Object.Instantiate<PlayerVehicle>(Storage.Instance.getVehiclePrefab(vehicleId));
			this.menuCars[vehicleId].transform.parent = menuCarsObject.transform;
			this.menuCars[vehicleId].transform.position = carPositions[k].transform.position;
			this.menuCars[vehicleId].transform.localEulerAngles = carPositions[k].transform.localEulerAngles;
			// Physics stays off so the display car does not fall or roll, but the collider stays
			// on.
			this.menuCars[vehicleId].setPhysicsEnabled(false);
			this.menuCars[vehicleId].setColliderEnabled(true);
			int vehicleCategory = VehicleParams.getVehicleCategory(carPositions[k].vehicleID);
			int vehicleIdx = VehicleParams.getVehicleIdx(carPositions[k].vehicleID);
			// Both grids start with the same marker objects: menuCarPos stays as the fixed slot
			// layout, and actMenuCarOrder is later reordered by changeMenuCar. The marker
			// transforms never move, so vehPos and vehRotation stay valid slot positions.
			this.actMenuCarOrder[vehicleCategory][vehicleIdx] = carPositions[k];
			this.actMenuCarOrder[vehicleCategory][vehicleIdx].vehPos = carPositions[k].transform.position;
			this.actMenuCarOrder[vehicleCategory][vehicleIdx].vehRotation = carPositions[k].transform.localEulerAngles;
			this.menuCarPos[vehicleCategory][vehicleIdx] = carPositions[k];
			this.menuCarPos[vehicleCategory][vehicleIdx].vehPos = carPositions[k].transform.position;
			this.menuCarPos[vehicleCategory][vehicleIdx].vehRotation = carPositions[k].transform.localEulerAngles;
		}
		GarageGUI.calculateIndexes(User.Instance.getVehicle());
		this.setMenuVehicle(false);
		// The camera is placed for the category selected by calculateIndexes.
		Camera.main.gameObject.transform.position = Garage.camPositions[Garage.catCategory];
	}

	/// <summary>
	/// Rotates the current category's ring until slot 0 holds the user's vehicle. Each
	/// changeMenuCar call shifts all four cars by one slot, whatever j is, so the match is found
	/// within four rotations when the vehicle belongs to this category. Otherwise the search stops
	/// after 1000 outer passes and leaves the ring as it is. The garage also refreshes materials,
	/// and visibility is then reset to show only the user's car.
	/// </summary>
	public void setMenuVehicle(bool fromGarage = false)
	{
		for (int i = 0; i < 1000; i++)
		{
			bool found = false;
			for (int j = 0; j < 4; j++)
			{
				if ((int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID == User.Instance.getVehicle())
				{
					found = true;
					break;
				}
				Game.Instance.changeMenuCar(j, 1);
			}
			if (found)
			{
				break;
			}
		}
		if (fromGarage)
		{
			this.updateMenuCarMaterials(true);
		}
		this.updateMenuCarVis(false);
	}

	/// <summary>
	/// With fromGarage set, all four cars of the current category are shown. Otherwise only the
	/// user's current vehicle is shown.
	/// </summary>
	public void updateMenuCarVis(bool fromGarage)
	{
		for (int i = 0; i < 4; i++)
		{
			int vehicleId = (int)this.actMenuCarOrder[Garage.catCategory][i].vehicleID;
			PlayerVehicle playerVehicle = this.menuCars[vehicleId];
			if (vehicleId == User.Instance.getVehicle() || fromGarage)
			{
				playerVehicle.gameObject.SetActive(true);
			}
			else
			{
				playerVehicle.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows every car of the current category and hides all others. It expects all 5 x 4 slots to
	/// have been filled by loadMenuVehicles.
	/// </summary>
	public void updateMenuCarsVis()
	{
		for (int i = 0; i < this.actMenuCarOrder.Length; i++)
		{
			for (int j = 0; j < this.actMenuCarOrder[i].Length; j++)
			{
				int vehicleId = (int)this.actMenuCarOrder[i][j].vehicleID;
				PlayerVehicle playerVehicle = this.menuCars[vehicleId];
				playerVehicle.gameObject.SetActive(Garage.catCategory == i);
			}
		}
	}

	/// <summary>
	/// Walks the ring once, moving each car to the fixed position of the next slot (dir 1) or the
	/// previous one (any other dir), with wrapping at 3 and 0. For example, from=0 and dir=1 moves
	/// 0-&gt;1, 1-&gt;2, 2-&gt;3 and 3-&gt;0. The new arrangement is collected in newOrder and
	/// replaces the row only after the walk, so reads during the walk still see the old order.
	/// </summary>
	public void changeMenuCar(int from, int dir)
	{
		int i = 0;
		MenuCarPos[] newOrder = new MenuCarPos[4];
		while (i < 4)
		{
			int fromVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][from].vehicleID;
			int target = 0;
			if (dir == 1)
			{
				target = ((from != 3) ? (from + 1) : 0);
			}
			else
			{
				target = ((from != 0) ? (from - 1) : 3);
			}
			int targetVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][target].vehicleID;
			PlayerVehicle playerVehicle = this.menuCars[fromVehicleId];
			PlayerVehicle targetVehicle = this.menuCars[targetVehicleId];
			Vector3 vehPos = this.menuCarPos[Garage.catCategory][target].vehPos;
			Vector3 vehRotation = this.menuCarPos[Garage.catCategory][target].vehRotation;
			playerVehicle.transform.position = vehPos;
			playerVehicle.transform.localEulerAngles = vehRotation;
			newOrder[target] = this.actMenuCarOrder[Garage.catCategory][from];
			from = target;
			i++;
		}
		this.actMenuCarOrder[Garage.catCategory] = newOrder;
	}

	/// <summary>
	/// With enabled true, every car of the category shows its real paint. With false, locked cars
	/// that are not in slot 0 get the busted look.
	/// </summary>
	public void updateMenuCarMaterials(bool enabled)
	{
		for (int i = 0; i < 4; i++)
		{
			this.setMenuCarMaterial((int)this.actMenuCarOrder[Garage.catCategory][i].vehicleID, enabled);
		}
	}

	/// <summary>
	/// Out-of-range IDs and IDs with no spawned car are ignored. changeMenuCarRim,
	/// changeMenuCarCustomItem and rotateMenuCar guard the same way.
	/// </summary>
	public void changeMenuCarColor(int colorTo, int vehID)
	{
		if (vehID < 0 || vehID >= this.menuCars.Length)
		{
			return;
		}
		int currentVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID;
		PlayerVehicle playerVehicle = this.menuCars[vehID];
		if (playerVehicle != null)
		{
			playerVehicle.changeColor(colorTo);
		}
	}

	public void changeMenuCarRim(int rim, int vehID)
	{
		if (vehID < 0 || vehID >= this.menuCars.Length)
		{
			return;
		}
		int currentVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID;
		PlayerVehicle playerVehicle = this.menuCars[vehID];
		if (playerVehicle != null)
		{
			playerVehicle.changeRim(rim, false);
		}
	}

	public void changeMenuCarCustomItem(int vehID, int slot, ItemCarData icData, bool attach = true)
	{
		if (vehID < 0 || vehID >= this.menuCars.Length)
		{
			return;
		}
		int currentVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID;
		PlayerVehicle playerVehicle = this.menuCars[vehID];
		if (playerVehicle != null)
		{
			playerVehicle.changeCustomItem(slot, icData, attach);
		}
	}

	public void rotateMenuCar(int vehID, Vector3 rot)
	{
		if (vehID < 0 || vehID >= this.menuCars.Length)
		{
			return;
		}
		int currentVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID;
		PlayerVehicle playerVehicle = this.menuCars[vehID];
		if (playerVehicle != null)
		{
			playerVehicle.transform.localEulerAngles = rot;
		}
	}

	/// <summary>
	/// Reads the car through Game.Instance and returns 0 when no car exists for the ID. Unlike the
	/// setters, it does not check the ID range.
	/// </summary>
	public float getMenuCarRotationY(int vehID)
	{
		PlayerVehicle playerVehicle = Game.Instance.menuCars[vehID];
		return (!(playerVehicle != null)) ? 0f : playerVehicle.transform.localEulerAngles.y;
	}

	/// <summary>
	/// Chooses the body material: the busted material and rims for a locked car outside slot 0 when
	/// enabled is false. Otherwise it uses the user's active paint job for that vehicle, or the
	/// secondary material when no paint job is found.
	/// </summary>
	private void setMenuCarMaterial(int vehID, bool enabled)
	{
		if (vehID < 0 || vehID >= this.menuCars.Length)
		{
			return;
		}
		int currentVehicleId = (int)this.actMenuCarOrder[Garage.catCategory][0].vehicleID;
		PlayerVehicle playerVehicle = this.menuCars[vehID];
		if (playerVehicle != null && playerVehicle.body != null)
		{
			MeshRenderer component = playerVehicle.body.GetComponent<MeshRenderer>();
			if (vehID != currentVehicleId && !User.Instance.isVehicleUnlocked(vehID) && !enabled)
			{
				component.material = playerVehicle.bustedMaterial;
				playerVehicle.changeRimMaterial(true);
			}
			else
			{
				int vehicleActPaintJob = User.Instance.getVehicleActPaintJob(vehID);
				PaintJob paintJob = Storage.Instance.getPaintJob(vehicleActPaintJob, vehID);
				if (paintJob != null)
				{
					component.material = paintJob.mPaintJob;
				}
				else
				{
					component.material = playerVehicle.secondaryMaterial;
				}
				playerVehicle.changeRimMaterial(false);
			}
		}
	}

	/// <summary>
	/// Grants the reward for a store item ID and saves user data right away. When restored is true
	/// the reward is still granted, but popups and the achievement check are skipped. Unknown IDs
	/// do nothing. Single-car purchases do not set PremiumUser, while the other items do.
	/// </summary>
	public void purchaseSucceeded(string item, bool restored)
	{
		switch (item)
		{
		case "com.galnodex.car_firetruck":
		case "com.galnodex.car_racecar":
		case "com.galnodex.car_rammer":
		case "com.galnodex.car_blur":
		case "com.galnodex.car_hermes":
		{
			int vehicleIDByIAP = Constants.getVehicleIDByIAP(item);
			if (vehicleIDByIAP != -1)
			{
				User.Instance.purchaseVehicle(vehicleIDByIAP);
				User.Instance.saveData();
				if (GUI2D.Instance != null && GUI2D.Instance.GarageGUI != null)
				{
					GUI2D.Instance.GarageGUI.updateCarGUI();
				}
				if (!restored)
				{
					GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU UNLOCKED A NEW CAR - " + Constants.COLORCODES[0] + VehicleParams.vehicleParamss[vehicleIDByIAP].Name + "</color>");
					int unlockedVehiclesInCategory = User.Instance.getUnlockedVehiclesInCategory(Garage.catCategory);
					// Counts unlocked vehicles in the category shown in the garage, which is not
					// necessarily the purchased car's category. It checks for all four.
					if (unlockedVehiclesInCategory == 4)
					{
						GameServicesManager.Instance.unlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER");
					}
				}
			}
			else if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "VEHICLE NOT FOUND!");
			}
			break;
		}
		case "com.galnodex.small_coin_pack":
			User.Instance.addCash(GameBalance.IAP_Packs[0]);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED " + Constants.COLORCODES[0] + GameBalance.IAP_Packs[0] + "</color>o!");
			}
			break;
		case "com.galnodex.medium_coin_pack":
			User.Instance.addCash(GameBalance.IAP_Packs[1]);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED " + Constants.COLORCODES[0] + GameBalance.IAP_Packs[1] + "</color>o!");
			}
			break;
		case "com.galnodex.large_coin_pack":
			User.Instance.addCash(GameBalance.IAP_Packs[2]);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED " + Constants.COLORCODES[0] + GameBalance.IAP_Packs[2] + "</color>o!");
			}
			break;
		case "com.galnodex.double_part":
			User.Instance.addBonusItem(1);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED A DOUBLE PART ITEM!");
			}
			break;
		case "com.galnodex.double_coins":
			User.Instance.addBonusItem(2);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED A DOUBLE COINS ITEM!");
			}
			break;
		// If the map ID cannot be resolved, nothing is granted and no popup is shown, unlike the
		// vehicle branch.
		case "com.galnodex.map_desert":
		case "com.galnodex.map_mountain":
		case "com.galnodex.map_arctic":
		{
			int mapIDByIAP = Constants.getMapIDByIAP(item);
			if (mapIDByIAP != -1)
			{
				User.Instance.unlockMap(mapIDByIAP);
				User.Instance.PremiumUser = 1;
				User.Instance.saveData();
				if (GUI2D.Instance != null && GUI2D.Instance.MapSelectionGUI != null)
				{
					GUI2D.Instance.MapSelectionGUI.onMapUnlocked(mapIDByIAP, true);
				}
				if (!restored)
				{
					GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU UNLOCKED MAP - " + Constants.COLORCODES[0] + Road.themeNames[mapIDByIAP] + "</color>!");
				}
			}
			break;
		}
		case "com.galnodex.price_cutter":
			User.Instance.addBonusItem(3);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU RECEIVED A " + Constants.COLORCODES[0] + "PRICE CUTTER ITEM</color>!");
			}
			break;
		case "com.galnodex.car_pack_1":
		{
			// Fixed vehicle IDs granted by the pack, followed by bonus item 4.
			int[] packVehicles = new int[]
			{
				7,
				11,
				19,
				0,
				15
			};
			foreach (int vehID in packVehicles)
			{
				User.Instance.purchaseVehicle(vehID);
			}
			User.Instance.addBonusItem(4);
			User.Instance.PremiumUser = 1;
			User.Instance.saveData();
			if (!restored)
			{
				GUI2D.Instance.CreateInfoPopup("PURCHASE", "CONGRATULAIONS! YOU UNLOCKED" + Constants.COLORCODES[0] + "5 PREMIUM CARS</color>!");
			}
			break;
		}
		}
	}

	/// <summary>
	/// Single-argument overload that treats the purchase as new, so popups are shown.
	/// </summary>
	public void purchaseSucceeded(string item)
	{
		this.purchaseSucceeded(item, false);
	}

	/// <summary>
	/// Saves before quitting so progress is written before the application exits.
	/// </summary>
	public void exitFromGame()
	{
		User.Instance.saveData();
		Application.Quit();
	}

	/// <summary>
	/// Stops coroutines on GUI2D, Gamelogic and this object before the store, ad and game-services
	/// managers are de-initialized.
	/// </summary>
	private void OnApplicationQuit()
	{
		this.Log("Application ending after " + Time.time + " seconds");
		if (GUI2D.Instance != null)
		{
			GUI2D.Instance.StopAllCoroutines();
		}
		if (Gamelogic.Instance != null)
		{
			Gamelogic.Instance.StopAllCoroutines();
		}
		base.StopAllCoroutines();
		IAPManager.Instance.deInit();
		AdManager.Instance.deInit();
		GameServicesManager.Instance.deInit();
	}

	public static Game Instance;

	/// <summary>
	/// Static, so a scene reload does not clear it. changeGameState uses it to decide whether
	/// Instance can be used.
	/// </summary>
	private static bool wasInited;

	private static eGameState actState = eGameState.Invalid;

	/// <summary>
	/// Target state held across the menu-scene load after leaving Ingame. onSceneLoaded consumes it
	/// and resets it to Invalid.
	/// </summary>
	private static eGameState nextGMState = eGameState.Invalid;

	/// <summary>
	/// Fixed slot layout per category [5][4], used only for target positions and rotations.
	/// </summary>
	public MenuCarPos[][] menuCarPos = new MenuCarPos[5][];

	/// <summary>
	/// Current arrangement per category. Slot 0 holds the car treated as selected, and
	/// changeMenuCar replaces whole rows.
	/// </summary>
	public MenuCarPos[][] actMenuCarOrder = new MenuCarPos[5][];

	/// <summary>
	/// Spawned showroom cars, indexed by vehicle ID rather than by slot.
	/// </summary>
	private PlayerVehicle[] menuCars;

	private bool debugMode;
}
