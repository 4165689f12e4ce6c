/*
 * Pause popup shown in game: creating it pauses all audio, shows a read-only mission panel unless
 * the player is invulnerable, and adds the top info panel and a banner ad. Its buttons close it
 * and then resume, restart or return to the main menu.
 */
using UnityEngine;

public class PauseMenu : Popup {

	public RectTransform missionGUIPos;
	
	public override void create() {
		setScaleX();
	    AudioListener.pause=true;
		if (!Gamelogic.GM().IsInvulnerable) {
			GUI2D.Instance.CreateMissionGUI(transform, missionGUIPos.position);
			GUI2D.Instance.getMissionGUI().setTitle(false);
			GUI2D.Instance.getMissionGUI().setReRollBtn(false);
            GUI2D.Instance.getMissionGUI().setOnlyInfoMode();
		}
        GUI2D.Instance.CreateTopInfoPanelWithOffSet(transform, GUI2D.topInfoPanelYOffset, -1);
        AdManager.Instance.showBanner();
	}

	public void onExitToMainMenu () {
		GUI2D.playTapSound();
		GUI2D.Instance.ClosePauseMenu();
		// Missions are updated and user data saved before leaving the in-game state.
		MissionManager.Instance.updateMissions();
		User.Instance.saveData();
		Game.changeGameState(eGameState.Ingame, eGameState.MainMenu);
	}

	public void onResume () {
		GUI2D.playTapSound();
		GUI2D.Instance.ClosePauseMenu();
		Gamelogic.GM().resume();
	}

	public void onRestart () {
		GUI2D.playTapSound();
		GUI2D.Instance.ClosePauseMenu();

		Gamelogic.GM().restart();
	}

	/// <summary>
	/// Left empty so a tap on the background does not close the pause menu.
	/// </summary>
	public override void onClosePopup() {
	}

	private void Update() {
		// The Escape key, which Unity also reports for the Android back button, resumes the game.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			onResume();
		}
	}
}
