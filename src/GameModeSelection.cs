using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game mode window between the main menu and map selection. A chosen mode is saved and map
/// selection opens. Time Challenge stays locked until enough missions are completed.
/// </summary>
public class GameModeSelection : WindowGUI
{
	public Image timeChallengeLock;

	void Start()
	{
		timeChallengeLock.gameObject.SetActive(!User.Instance.isTimeTrialUnlocked());
	}

	void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			onBack();
		}
	}

	private void selectGameMode(eGameModes gm)
	{
		GUI2D.playTapSound();
		User.Instance.setGameMode((int)gm);
		User.Instance.saveData();
		Game.Instance.changeState(eGameState.GameModeSelection, eGameState.MapSelection, -1);
	}

//Buttons
	public void onFreeRide()
	{
		selectGameMode(eGameModes.FreeRide);
	}

	public void onOneWay()
	{
		selectGameMode(eGameModes.OneWay);
	}

	public void onTwoWay()
	{
		selectGameMode(eGameModes.TwoWay);
	}

	public void onTimeChallenge()
	{
		if(!User.Instance.isTimeTrialUnlocked())
		{
			GUI2D.playTapSound();
			GUI2D.Instance.CreateInfoPopup("TIME CHALLENGE", "TIME CHALLENGE IS " + Constants.COLORCODES[2] + "LOCKED</color>! COMPLETE MORE MISSIONS TO UNLOCK IT!");
			return;
		}
		selectGameMode(eGameModes.TimeChallenge);
	}

	public void onBack()
	{
		GUI2D.playTapSound();
		Game.Instance.changeState(eGameState.GameModeSelection, eGameState.MainMenu, -1);
	}
}
