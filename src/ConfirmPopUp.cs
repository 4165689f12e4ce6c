using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared question and info popup. Mode 0 asks yes/no, mode 1 shows a message with one OK,
/// mode 2 asks yes/no/cancel. Each button runs its optional callback first and then closes the
/// popup.
/// </summary>
public class ConfirmPopUp : Popup {

	public delegate void AcceptDelegate();
	public AcceptDelegate acceptDelegate;
	public delegate void DeclineDelegate();
	public DeclineDelegate declineDelegate;
	public delegate void CancelDelegate();
	public CancelDelegate cancelDelegate;

	public Text title;
	public Text desc;

	public Button acceptBtn;
	public Button declineBtn;
	public Button cancelBtn;
	public Button okBtn;

	private int mode = 0;

	/// <summary>
	/// GUI2D may set the mode before Start; applying it here also shows the right buttons when it
	/// was never set.
	/// </summary>
	public override void create() {
		setMode(mode);
	}

	public void setMode(int m) {
		mode = m;
		acceptBtn.gameObject.SetActive(mode != 1);
		declineBtn.gameObject.SetActive(mode != 1);
		cancelBtn.gameObject.SetActive(mode == 2);
		okBtn.gameObject.SetActive(mode == 1);
	}

	public void setTitle(string t) {
		title.text = t;
	}

	public void setDesc(string d) {
		desc.text = d;
	}

	/// <summary>
	/// Also the handler of the OK button of mode 1.
	/// </summary>
	public void onAccept() {
		GUI2D.playTapSound();
		if (acceptDelegate != null) {
			acceptDelegate();
		}
		closeConfirmPopup();
	}

	public void onDecline() {
		GUI2D.playTapSound();
		if (declineDelegate != null) {
			declineDelegate();
		}
		closeConfirmPopup();
	}

	public void onCancel() {
		GUI2D.playTapSound();
		if (cancelDelegate != null) {
			cancelDelegate();
		}
		closeConfirmPopup();
	}

	/// <summary>
	/// A callback may already have opened the next confirm popup, so GUI2D's reference is cleared
	/// only while it still points at this one.
	/// </summary>
	private void closeConfirmPopup() {
		if (GUI2D.Instance.ConfirmPopUp == this) {
			GUI2D.Instance.ConfirmPopUp = null;
		}
		close();
	}

	/// <summary>
	/// Closing by any other route counts as Cancel in mode 2 and as No otherwise.
	/// </summary>
	public override void onClosePopup() {
		if (mode == 2) {
			onCancel();
		} else {
			onDecline();
		}
	}
}
