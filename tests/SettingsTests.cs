using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Options, the rating popup, game services and the first-run hints.
/// </summary>
public class SettingsTests : GameTest
{
	/// <summary>
	/// The first menu visit, with its 3000 coin reward collected.
	/// </summary>
	void menuAfterReward()
	{
		startReturning();
		seconds(0.5f);
		GUI2D.Instance.RewardPopup.onOk();
	}

	static bool active(Component c) { return c.gameObject.activeSelf; }

	[Fact]
	public void Options_EveryChoiceIsSavedAndShownAgainAfterARestart()
	{
		startReturning();
		int cash = User.Instance.Cash;
		int cars = User.Instance.Data.vehicles.Count;
		GUI2D.Instance.MainMenuGUI.onOptions();
		frames(1);
		OptionsGUI o = GUI2D.Instance.OptionsGUI;
		o.onQualityHigh();
		o.onTiltControl();
		o.onKMH();
		o.onSoundOnOff();
		o.onMusicOnOff();
		// the store stand-in has sold nothing to restore
		o.onRestorePurchase();
		o.onBack();
		Assert.Equal((int)Constants.eGraphicsQuality.High, QualitySettings.GetQualityLevel());

		restart();
		seconds(2f);
		Assert.Equal((int)Constants.eGraphicsQuality.High, User.Instance.GraphicsQuality);
		Assert.Equal((int)Constants.eControl.Tilt, User.Instance.ControlMethod);
		Assert.Equal(0, User.Instance.SpeedMeasurement);
		Assert.False(User.Instance.SoundEnabled);
		Assert.False(User.Instance.MusicEnabled);
		Assert.Equal(cash, User.Instance.Cash);
		Assert.Equal(cars, User.Instance.Data.vehicles.Count);

		GUI2D.Instance.MainMenuGUI.onOptions();
		frames(1);
		o = GUI2D.Instance.OptionsGUI;
		Assert.True(active(o.quality[2]) && !active(o.quality[1]));
		Assert.True(active(o.controlMethod[1]) && !active(o.controlMethod[0]));
		Assert.True(active(o.speedMeasure[0]) && !active(o.speedMeasure[1]));
		Assert.True(active(o.soundImages[1]) && active(o.musicImages[1]));

		// music switched back on alone
		o.onMusicOnOff();
		o.onBack();
		restart();
		seconds(2f);
		Assert.True(User.Instance.MusicEnabled);
	}

	/// <summary>
	/// The game starts again after a long run (the flag set) and the menu opens.
	/// </summary>
	bool menuAsksForRating()
	{
		restart();
		RatingManager.Instance.EnableRatingPopup = true;
		seconds(2.5f);
		return GUI2D.Instance.RatingPopup != null;
	}

	static void dayPassed()
	{
		User.Instance.RatingTimer = DateTime.Now.AddDays(-2).Ticks;
		User.Instance.saveData();
	}

	[Fact]
	public void Rating_AfterALongRunTheMenuAsks_RateOpensTheStore_LaterWaitsADay_NeverIsRemembered()
	{
		menuAfterReward();
		Assert.True(menuAsksForRating());
		GUI2D.Instance.RatingPopup.onDismiss();
		Assert.Null(GUI2D.Instance.RatingPopup);
		Assert.False(menuAsksForRating());

		dayPassed();
		Assert.True(menuAsksForRating());
		GUI2D.Instance.RatingPopup.onNever();
		dayPassed();
		Assert.False(menuAsksForRating());

		// a profile asked again (state as after "later", a day ago) rates: the store page opens
		User.Instance.RatingState = 2;
		dayPassed();
		Assert.True(menuAsksForRating());
		GUI2D.Instance.RatingPopup.onRate();
		frames(1);
		Assert.StartsWith("market://details?id=", Engine.LastOpenedURL);
		dayPassed();
		Assert.False(menuAsksForRating());
	}

	[Fact]
	public void GameServices_NeverSignedIn_ThePopupOpensFromTheMenuAndCloses()
	{
		startReturning();
		Assert.False(GameServicesManager.Instance.isLoggedIn());
		MainMenu menu = GUI2D.Instance.MainMenuGUI;
		Assert.True(active(menu.gameServicesBtn));
		Assert.False(active(menu.gameCenterBtn));

		menu.onGameServices();
		frames(1);
		GameServicesGUI gs = GUI2D.Instance.GameServicesGUI;
		Assert.NotNull(gs);
		// a tap on the dim background closes it
		gs.bgr.onClose();
		frames(1);
		Assert.Null(GUI2D.Instance.GameServicesGUI);
		Assert.True(gs == null);
	}

	[Fact]
	public void Tutorials_GarageSwitchCarAndShopHintsShowOnceAndAreRemembered()
	{
		menuAfterReward();
		MainMenu menu = GUI2D.Instance.MainMenuGUI;
		Assert.True(active(menu.TutorialGarage));
		menu.onGarage();
		Assert.False(active(menu.TutorialGarage));
		frames(1);
		GarageGUI garage = GUI2D.Instance.GarageGUI;
		Assert.True(active(garage.tutorials[0]) && active(garage.tutorials[1]));
		// the arrow is tapped: the garage reads the touch
		Engine.SetTouches(Engine.MakeTouch(TouchPhase.Ended, new Vector2(40f, 360f)));
		garage.changeCarLeft();
		Assert.False(active(garage.tutorials[0]) || active(garage.tutorials[1]));
		Assert.True(active(garage.tutorials[2]));

		restart();
		seconds(2.5f);
		menu = GUI2D.Instance.MainMenuGUI;
		Assert.False(active(menu.TutorialGarage));
		menu.onGarage();
		frames(1);
		Assert.False(active(GUI2D.Instance.GarageGUI.tutorials[0]));

		// enough distance for free coins: the shop hint shows in the menu and in the shop
		User.Instance.DistanceToFreeVideo = 10000f;
		User.Instance.saveData();
		restart();
		seconds(2.5f);
		menu = GUI2D.Instance.MainMenuGUI;
		Assert.True(active(menu.TutorialShop));
		GUI2D.Instance.TopInfoPanel.onShowIAP();
		frames(1);
		Assert.True(active(GUI2D.Instance.IAPGUI.tutorialImg));
		GUI2D.Instance.IAPGUI.onBack();
		frames(1);
		Assert.False(active(menu.TutorialShop));

		restart();
		seconds(2.5f);
		Assert.False(active(GUI2D.Instance.MainMenuGUI.TutorialShop));
	}
}
