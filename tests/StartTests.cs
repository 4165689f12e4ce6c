/*
 * Checks boot timing, the starter-car choice and the main menu for a new and a returning profile.
 * scene reads the active build index, and car finds a vehicle by ID under a named scene object. A
 * new profile boots into the car-select scene after a short wait. Accepting a car there saves it,
 * sets time challenge on map 0 and loads the race. The menu test follows the reward popup, a
 * restart, a drag on the car and the exit prompt.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Boot, the starter car and the main menu.
/// </summary>
public class StartTests : GameTest
{
	static int scene() { return SceneManager.GetActiveScene().buildIndex; }

	static PlayerVehicle car(string parent, int id)
	{
		foreach (PlayerVehicle v in GameObject.Find(parent).GetComponentsInChildren<PlayerVehicle>())
			if ((int)v.ID == id) return v;
		return null;
	}

	[Fact]
	public void Boot_WaitsThenOpensStarterCarsForANewProfileAndTheMenuForAReturningOne()
	{
		// At 0.9 s the game is still in scene 0 and by 1.2 s it is in car select, so the switch
		// falls between.
		seconds(0.9f);
		Assert.Equal(0, scene());
		seconds(0.3f);
		Assert.Equal((int)Constants.eSceneIndex.eSI_CarSelectScene, scene());
		Assert.NotNull(GUI2D.Instance.StarterCarGUI);

		startReturning();
		Assert.NotNull(GUI2D.Instance.MainMenuGUI);
	}

	[Fact]
	public void StarterCar_BrowseChooseAndConfirm_OwnsAndSelectsItAndStartsTimeChallengeOnTheFirstMap()
	{
		seconds(1.5f);
		StarterCarGUI gui = find<StarterCarGUI>();
		// Two left turns move away from the first starter car, and the name shown in the stats
		// label must match the car that gets saved.
		gui.changeCarLeft();
		gui.changeCarLeft();
		string shown = gui.carStatsLbl[0].text;

		gui.onPlay();
		// Declining the confirmation saves no vehicle, so getVehicle stays -1.
		GUI2D.Instance.ConfirmPopUp.onDecline();
		Assert.Equal(-1, User.Instance.getVehicle());

		gui.onPlay();
		GUI2D.Instance.ConfirmPopUp.onAccept();
		int id = User.Instance.getVehicle();
		Assert.NotEqual(VehicleParams.starterVhcOrder[0], (PlayerVehicle.eVehicle)id);
		Assert.Equal(shown, VehicleParams.vehicleParamss[id].Name);
		// the chosen car is the one standing in front (slot 0 of the ring is the origin)
		Assert.Equal(0f, car("StarterCars", id).transform.position.magnitude, 3);
		Assert.True(User.Instance.isVehicleUnlocked(id));
		Assert.Equal((int)Constants.eGameModeType.TimeChallenge, User.Instance.getGameMode());
		Assert.Equal(0, User.Instance.getMap());

		seconds(1.5f);
		// After 1.5 s the race scene has loaded with a time-challenge mode and the chosen car.
		Assert.Equal(3, scene());
		Assert.IsType<GMTimeChallenge>(Gamelogic.GM());
		Assert.Equal(id, (int)Gamelogic.getPlayerVehicle().ID);
	}

	[Fact]
	public void MainMenu_ShowsTheCarPaysTheRewardOnceShowsTheBadgeRotatesOnDragAndExitsAfterAsking()
	{
		startReturning();
		int id = User.Instance.getVehicle();
		PlayerVehicle menuCar = car("MenuCars", id);
		// The menu car and the camera stand at the x of the camera position for the car's
		// category, and the car stands at z 0.
		Vector3 front = Garage.camPositions[VehicleParams.getVehicleCategory((PlayerVehicle.eVehicle)id)];
		Assert.True(menuCar.gameObject.activeInHierarchy);
		Assert.Equal(front.x, menuCar.transform.position.x, 3);
		Assert.Equal(0f, menuCar.transform.position.z, 3);
		Assert.Equal(front.x, Camera.main.transform.position.x, 3);

		// first visit: the reward popup pays 3000 once
		seconds(0.5f);
		// The buy badge is hidden before the 3000 is paid and shows after the restart.
		Assert.False(GUI2D.Instance.MainMenuGUI.BuyCarBadge.gameObject.activeSelf);
		int cash = User.Instance.Cash;
		GUI2D.Instance.RewardPopup.onOk();
		Assert.Equal(cash + 3000, User.Instance.Cash);
		Assert.True(GUI2D.Instance.MainMenuGUI.TutorialGarage.gameObject.activeSelf);

		restart();
		seconds(2.5f);
		// After the restart there is no reward popup and cash is unchanged, so the reward is paid
		// once.
		Assert.Null(GUI2D.Instance.RewardPopup);
		Assert.Equal(cash + 3000, User.Instance.Cash);
		// 3000 buys the cheapest car: the badge shows
		Assert.True(GUI2D.Instance.MainMenuGUI.BuyCarBadge.gameObject.activeSelf);

		// a drag that starts on the car rotates it
		menuCar = car("MenuCars", id);
		float y = menuCar.transform.localEulerAngles.y;
		Vector3 vp = Camera.main.WorldToViewportPoint(menuCar.transform.position);
		Vector2 p = new Vector2(vp.x * Screen.width, vp.y * Screen.height);
		// The touch begins at the car's screen point (viewport position times screen size) and
		// moves 300 px right on the next frame, which must change the car's yaw.
		Engine.SetTouches(Engine.MakeTouch(TouchPhase.Began, p));
		frames(1);
		Engine.SetTouches(Engine.MakeTouch(TouchPhase.Moved, new Vector2(p.x + 300f, p.y)));
		frames(1);
		Assert.NotEqual(y, menuCar.transform.localEulerAngles.y, 1);

		// exit asks; no keeps the game, yes saves and quits
		User.Instance.addCash(500);
		Engine.KeyUp(KeyCode.Escape);
		frames(1);
		Assert.Equal("EXIT", GUI2D.Instance.ConfirmPopUp.title.text);
		GUI2D.Instance.ConfirmPopUp.onDecline();
		frames(1);
		Assert.False(Engine.QuitRequested);
		GUI2D.Instance.MainMenuGUI.onExit();
		GUI2D.Instance.ConfirmPopUp.onAccept();
		frames(1);
		Assert.True(Engine.QuitRequested);

		restart();
		// The 500 added before quitting was saved, so after the restart the cash is the starting
		// amount plus 3500.
		Assert.Equal(cash + 3500, User.Instance.Cash);
	}
}
