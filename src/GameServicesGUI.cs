using UnityEngine;

/// <summary>
/// The game-services popup of the main menu. GUI2D opens it and closes it.
/// </summary>
public class GameServicesGUI : Popup {

	public void onClose() {
		GUI2D.playTapSound();
		GUI2D.Instance.CloseGameServicesGUI();
	}

	/// <summary>
	/// Goes through GUI2D, so its reference to this popup is cleared too.
	/// </summary>
	public override void onClosePopup() {
		onClose();
	}
}
