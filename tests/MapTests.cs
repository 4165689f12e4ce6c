using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Game mode and map selection, and the map parts picked up in the race.
/// </summary>
public class MapTests : GameTest
{
	static MapSelection chooseMode(System.Action<GameModeSelection> button)
	{
		GUI2D.Instance.MainMenuGUI.onPlay();
		frames(1);
		button(find<GameModeSelection>());
		frames(1);
		return GUI2D.Instance.MapSelectionGUI;
	}

	[Fact]
	public void ChooseAModeAndAMapUnlockItAndPlay()
	{
		startReturning();
		seconds(1f);
		User.Instance.addCash(-User.Instance.Cash);
		User.Instance.addMapPart(1, 3);
		User.Instance.setHiScorePerMap((int)eGameModes.TimeChallenge - 1, 0, 1234);

		// Time Challenge is locked until enough missions are done
		GUI2D.Instance.MainMenuGUI.onPlay();
		frames(1);
		GameModeSelection gms = find<GameModeSelection>();
		Assert.True(gms.timeChallengeLock.gameObject.activeSelf);
		gms.onTimeChallenge();
		Assert.Contains("LOCKED", GUI2D.Instance.ConfirmPopUp.desc.text);
		GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.False(GUI2D.Instance.HasMapSelectionGUI());
		User.Instance.TimeTrialUnlockProgress = 15;
		gms.onTimeChallenge();
		frames(1);
		MapSelection ms = GUI2D.Instance.MapSelectionGUI;
		Assert.Equal((int)eGameModes.TimeChallenge, User.Instance.getGameMode());

		// the map's high score; a locked map shows its parts progress
		Assert.Equal("1234", ms.hiscoresLbls[0].text);
		Assert.Equal("3/" + Road.themes[1].parts, ms.unlockLbls[0].text);
		Assert.True(ms.locks[0].gameObject.activeSelf);

		// a locked map opens the unlock popup: coins, or the store (unpaid here)
		ms.onMap2();
		UnlockMapPopup up = GUI2D.Instance.UnlockMapPopup;
		Assert.Equal(GameBalance.themePrices[1] + "o", up.bonusLbls[0].text);
		up.onUnlockByIAP();
		up.onUnlock();
		Assert.NotNull(GUI2D.Instance.NotEnoughMoneyPopup);
		GUI2D.Instance.NotEnoughMoneyPopup.onBack();
		Assert.False(User.Instance.isMapUnlocked(1));
		User.Instance.addCash(GameBalance.themePrices[1]);
		up.onUnlock();
		Assert.True(User.Instance.isMapUnlocked(1));
		Assert.Equal(0, User.Instance.Cash);
		Assert.Null(GUI2D.Instance.UnlockMapPopup);
		Assert.False(ms.locks[0].gameObject.activeSelf);

		// play starts the race on that map
		ms.onMap2();
		frames(1);
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.Equal(1, User.Instance.getMap());
	}

	[Fact]
	public void APartPickedUpInTheRaceCompletesAMapWithAPopup()
	{
		startReturning();
		seconds(1f);
		User.Instance.addMapPart(1, Road.themes[1].parts - 1);
		chooseMode(g => g.onOneWay()).onMap1();
		seconds(2f);
		Assert.True(Gamelogic.GM().isIngame());

		// a map part on the road in front of the car, as GameMode.generateNextMapParts puts it
		PlayerVehicle car = Gamelogic.getPlayerVehicle();
		GameObject part = Object.Instantiate(Storage.Instance.getPickableObject(Constants.ePickableObjects.MapPart));
		part.transform.parent = Gamelogic.Instance.getWorldTransform();
		part.transform.position = car.transform.position + new Vector3(0f, 0f, 3f);
		part.GetComponent<Part>().mapPart = 1;
		seconds(0.5f);

		Assert.True(User.Instance.isMapUnlocked(1));
		Assert.Contains("NEW MAP: " + Road.themeNames[1], GUI2D.Instance.RewardPopup.desc.text);
		Assert.True(Gamelogic.GM().isPaused());
	}
}
