/*
 * End-of-run results popup. The caller fills the labels with setResults; create then hides every
 * image and label by setting its alpha to zero, starts a coroutine that fades them in over three
 * steps with sounds and 0.3 second pauses, and hides the double-reward button when it cannot be
 * used. The other buttons close the popup and then restart, go to the main menu, open mission
 * results, or show a rewarded video to double the coin reward.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Results : Popup {

	public Image[] images;
	public Text[] partsLbl;

	public Text[] scoreLbls;
	public Text[] rewardLbls;
	
	public Text[] scoreNameLbls;
	public Text[] rewardNameLbls;

	public Button doubleRewBtn;

	/// <summary>
	/// Set by setResults; read by the fade coroutine and by the double-reward handlers.
	/// </summary>
	private ResultsData rsData;

	public override void create() {
		setScaleX();
		// Alpha is set on the CanvasRenderer so that CrossFadeAlpha in _createResults can fade
		// each element from zero to one.
		for (int i = 0; i < images.Length; i++) {
			images[i].canvasRenderer.SetAlpha(0.0f);
		}
		for (int i = 0; i < partsLbl.Length; i++) {
			partsLbl[i].canvasRenderer.SetAlpha(0.0f);
		}
		for (int i = 0; i < scoreLbls.Length; i++) {
			scoreLbls[i].canvasRenderer.SetAlpha(0.0f);
		}
		for (int i = 0; i < rewardLbls.Length; i++) {
			rewardLbls[i].canvasRenderer.SetAlpha(0.0f);
		}
		for (int i = 0; i < scoreNameLbls.Length; i++) {
			scoreNameLbls[i].canvasRenderer.SetAlpha(0.0f);
		}
		for (int i = 0; i < rewardNameLbls.Length; i++) {
			rewardNameLbls[i].canvasRenderer.SetAlpha(0.0f);
		}

		// The coroutine's first step runs at once and reads rsData, so setResults must already
		// have been called.
		StartCoroutine(_createResults());
		GUI2D.Instance.CreateTopInfoPanelWithOffSet (transform, GUI2D.topInfoPanelYOffset, -1);

		int gameMode = User.Instance.getGameMode();

		// Hidden when no rewarded video is ready, when the reward is already doubled, or in the
		// time challenge mode.
		bool hideDoubleRewardBtn = !AdManager.Instance.canShowRewardedVideoAd() || Gamelogic.GM().IsRewardDoubled || gameMode == (int)eGameModes.TimeChallenge;
		if (hideDoubleRewardBtn) {
			doubleRewBtn.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Needs at least eight images and five entries in each label array. Rows 1 to 3 fade in
	/// together in the second step and row 4 comes last; the high score and bonus item images
	/// appear only when their conditions hold.
	/// </summary>
	private IEnumerator _createResults() {
		float baseFadeVal = 0.4f;
		
		images[0].CrossFadeAlpha(1f, baseFadeVal, false);
		images[1].CrossFadeAlpha(1f, baseFadeVal, false);
		partsLbl[0].CrossFadeAlpha(1f, baseFadeVal, false);
		partsLbl[1].CrossFadeAlpha(1f, baseFadeVal, false);

		if (rsData.wasHiScore) {
			images[4].CrossFadeAlpha(1f, baseFadeVal, false);
		}
        if (User.Instance.hasBonusItem(1)) {
			images[5].CrossFadeAlpha(1f, baseFadeVal, false);
			images[6].CrossFadeAlpha(1f, baseFadeVal, false);
		}

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Results_1, 1);
		yield return new WaitForSeconds(0.3f);

		rewardNameLbls[0].CrossFadeAlpha(1f, baseFadeVal, false);
		rewardLbls[0].CrossFadeAlpha(1f, baseFadeVal, false);
		scoreNameLbls[0].CrossFadeAlpha(1f, baseFadeVal, false);
		scoreLbls[0].CrossFadeAlpha(1f, baseFadeVal, false);

		images[2].CrossFadeAlpha(1f, baseFadeVal, false);

		for(int i = 1; i < 4; i++){
			rewardNameLbls[i].CrossFadeAlpha(1f, baseFadeVal, false);
			rewardLbls[i].CrossFadeAlpha(1f, baseFadeVal, false);
			scoreNameLbls[i].CrossFadeAlpha(1f, baseFadeVal, false);
			scoreLbls[i].CrossFadeAlpha(1f, baseFadeVal, false);
		}
		images[3].CrossFadeAlpha(1f, 0.3f, false);

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Results_2, 1);
		yield return new WaitForSeconds(0.3f);

		rewardNameLbls[4].CrossFadeAlpha(1f, 0.4f, false);
		rewardLbls[4].CrossFadeAlpha(1f, 0.4f, false);
		scoreNameLbls[4].CrossFadeAlpha(1f, 0.4f, false);
		scoreLbls[4].CrossFadeAlpha(1f, 0.4f, false);

        if (User.Instance.hasBonusItem(2)) {
			images[7].CrossFadeAlpha(1f, baseFadeVal, false);
		}

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_Results_3, 1);
	}

	public void setResults (ResultsData rData) {
		rsData= rData;

		// Rows 0 and 4 hold amounts and rows 1 to 3 percentage bonuses, e.g. a coin value of 10 in
		// row 2 shows "+10%".
		partsLbl[0].text = "X" + rData.parts[0];
		partsLbl[1].text = "X" + rData.parts[1];

		rewardLbls[0].text = rData.coinVals[0] + "o";
		rewardLbls[1].text = "+" + rData.coinVals[1] + "%";
		rewardLbls[2].text = "+" + rData.coinVals[2] + "%";
		rewardLbls[3].text = "+" + rData.coinVals[3] + "%";
		// Shown doubled if the reward was already doubled, e.g. 150 becomes "300o".
		rewardLbls[4].text = (rData.coinVals[4] * (Gamelogic.GM().IsRewardDoubled ? 2 : 1)) + "o";

		scoreLbls[0].text = rData.scoreVals[0] + "";
		scoreLbls[1].text = "+" + rData.scoreVals[1] + "%";
		scoreLbls[2].text = "+" + rData.scoreVals[2] + "%";
		scoreLbls[3].text = "+" + rData.scoreVals[3] + "%";
		scoreLbls[4].text = rData.scoreVals[4] + "";

	}

	public void onPlay() {
        // Until the first car purchase tutorial is done, Play acts like Exit and goes to the main
        // menu.
        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase)) {
			onExit();
			return;
		}
		GUI2D.playTapSound();
		GUI2D.Instance.CloseResults();
		User.Instance.saveData();
		Gamelogic.GM().restart();
	}

	public void onExit () {
		GUI2D.playTapSound();
		GUI2D.Instance.CloseResults();
		MissionManager.Instance.updateMissions();
		User.Instance.saveData();
		Game.changeGameState(eGameState.Ingame, eGameState.MainMenu);
	}

	public void onMission() {
		GUI2D.playTapSound();
		GUI2D.Instance.CloseResults();
		GUI2D.Instance.CreateMissionResults();
		GUI2D.Instance.getMissionResults().setStats(Gamelogic.GM().getBasicIngameStats());
	}

	public void onDoubleReward () {
		if (!AdManager.Instance.canShowRewardedVideoAd()) {
			GUI2D.Instance.CreateInfoPopup("DOUBLE", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
			return;
		}

		// The reward type and the undoubled amount are stored in PlayerPrefs before the ad is
		// shown.
		int reward = rsData.coinVals[4];
		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.DoubleReward);
		PlayerPrefs.SetInt("dReward", reward);
		
		// Hidden at once so the video cannot be requested twice.
		doubleRewBtn.gameObject.SetActive(false);
		GUI2D.playTapSound();
		AdManager.Instance.showRewardedVideoAd();
		Gamelogic.GM().RewardDoubled = 2;
	}

	public void setDoubleRewardLbl () {
		// Always shows twice the base amount, whatever the label currently says.
		rewardLbls[4].text = (rsData.coinVals[4] * 2) + "o";
	}

	public override void onClosePopup() {
	}

	public void setScoreVal(int score) {
	}

	public void setDistanceTaken(int dist) {
	}

	public void setCashEarned(int cash) {
	}
}
