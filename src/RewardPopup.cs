/*
 * Message popup with a title and description whose OK button runs an optional callback, closes
 * itself and tells GUI2D it is closed; background taps do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardPopup : Popup {
	public delegate void OnOkDelegate ();

	public Text title;
	public Text desc;

	public OnOkDelegate onOkDelegate;

	public override void onClosePopup() {
	}

	public void onOk () {
		GUI2D.playTapSound();
		// The callback runs before the popup is destroyed.
		if (onOkDelegate != null) {
			onOkDelegate();
		}
		close();
		GUI2D.Instance.CloseRewardPopup();
	}

	public void setTitle (string t) {
		title.text = t;
	}

	public void setDesc (string d) {
		desc.text = d;
	}
}
