/*
 * Popup offered when a run ends that lets the player revive for a rewarded video or for cash, or
 * continue to the results. A five-second countdown runs each frame while it is enabled and shows
 * the results when it reaches zero; disabling it holds the timer at the full time. Reviving and
 * showing results both close the popup through GUI2D.
 */
using UnityEngine;
using UnityEngine.UI;

public class RevivePopup : Popup {
	private const float eCountDownTime = 5f;

	public Text reviveCountDownLbl;
	public Text revivePriceLbl;

	private int _price = 1;
	public int Price {
		get { return _price; }
		set { _price = value; }
	}

	private bool _isCountDownEnabled = true;
	public bool IsCountDownEnabled {
		get { return _isCountDownEnabled; }
		set { _isCountDownEnabled = value; }
	}

	private float countDownTimer = eCountDownTime;

	public override void create() {
		setScaleX();

		// Price must be set before create runs; 0 shows "FREE", and e.g. 50 shows "o50".
		revivePriceLbl.text = (_price == 0) ? "FREE" : "o" + _price;
		GUI2D.Instance.CreateTopInfoPanelWithOffSet (transform, GUI2D.topInfoPanelYOffset, -1);
	}
	private void Update () {
		if (!_isCountDownEnabled) {
			// Held at the full five seconds while paused, so enabling it again restarts the
			// countdown.
			countDownTimer = eCountDownTime;
			return;
		}
		if (countDownTimer <= 0f) {
			showResults();
			return;
		}
		countDownTimer -= Time.deltaTime;
		// Displays the whole seconds left rounded up, e.g. 4.3 shows 5 and 0.2 shows 1.
		reviveCountDownLbl.text = ((int) countDownTimer + 1) + "";
	}
	public void onReviveForVideoAd(){
		GUI2D.playTapSound();
		if(AdManager.Instance.canShowRewardedVideoAd()) {
			// The countdown waits for the video; AdManager revives when it finishes.
			_isCountDownEnabled = false;
			AdManager.Instance.resetVideoAdReward();
			PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.Revive);
			AdManager.Instance.showRewardedVideoAd();
		} else {
			GUI2D.Instance.CreateInfoPopup("REVIVE", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
		}
	}
	public void onReviveForCash () {
		GUI2D.playTapSound();
		// The price is taken by adding its negative to the user's cash.
		User.Instance.addCash(-_price);
		revive();
	}

	public void onContinue () {
		GUI2D.playTapSound();
		showResults();
	}

	public void revive () {
		Gamelogic.GM().revive();
		GUI2D.Instance.CloseRevivePopup();
	}

	private void showResults () {
		Gamelogic.GM().showResults(0.5f);
		GUI2D.Instance.CloseRevivePopup();
	}



	public override void onClosePopup() {
	}
}
