/*
 * Rating prompt whose three buttons store a RatingState of 1, 2 or 999, save the user data and
 * close through GUI2D.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RatingPopup : Popup {

	public void onRate () {
		// Run on GUI2D, which outlives this popup; StartCoroutine executes the body up to its
		// first yield at once, so the page opens before the popup closes.
		GUI2D.Instance.StartCoroutine(openURL());
		
		User.Instance.RatingState = 1;
		User.Instance.saveData();

		_close();
	}

	private IEnumerator openURL(){
		Application.OpenURL("market://details?id=com.galnodex.highwaytrafficracer");
		yield return 0;
	}


	public void onDismiss () {
		User.Instance.RatingState = 2;
		User.Instance.saveData();
		_close();
	}


	public void onNever () {
		User.Instance.RatingState = 999;
		User.Instance.saveData();
		_close();
	}

	private void _close () {
		GUI2D.Instance.CloseRatingPopup();
	}

	/// <summary>
	/// Background taps are ignored; only the buttons close this popup.
	/// </summary>
	public override void onClosePopup() {
	}
}
