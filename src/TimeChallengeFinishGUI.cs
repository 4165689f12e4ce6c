/*
 * Popup shown at the end of a Time Challenge stage, filled by either initAtFailed or
 * initAtSuccess. Failure shows the distance reached and the retry buttons (2 and 3), and can show
 * an ad; success shows the reward and the next stage's distance and time limits. Each button
 * closes the popup through GUI2D before handing control to Gamelogic or Game.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeChallengeFinishGUI : Popup
{	
	public Text[] rewardLbl;
	public Text nextChallenge;
	public Text challengeStateLbl;
	public Text challengeInfoLbl;
	public Button[] challengeBtns;
	
	private int reward;
	
	public override void create ()
	{
		setScaleX();
	}
	
	/// <summary>
	/// Ads are shown only after the FirstCarPurchase tutorial is completed. Buttons 0 and 1 and the
	/// next reward label are hidden so only the failure actions remain.
	/// </summary>
	public void initAtFailed(float dist, float dLimit, int reward, int challengeLvl)
	{
		if(User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
			AdManager.Instance.ShowAd(true);
		
		challengeBtns[0].gameObject.SetActive(false);
		challengeBtns[1].gameObject.SetActive(false);
		rewardLbl[1].gameObject.SetActive(false);

		challengeBtns[2].gameObject.SetActive(true);
		challengeBtns[3].gameObject.SetActive(true);
		
		challengeStateLbl.text = Constants.COLORCODES[2] + "STAGE - " + challengeLvl + " FAILED!</color>";
		rewardLbl[0].text = "CURRENT REWARD: " + Constants.COLORCODES[1] + reward + "</color> o";
		// The distance is truncated for display: 123.7 of a 150 limit shows as 123 / 150.
		challengeInfoLbl.text = "YOUR DISTANCE: " + Constants.COLORCODES[1] + (int)dist + "</color> / " + dLimit;
		
		nextChallenge.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// reward[0] is the current reward and reward[1] the next stage's; the stats shown are those of
	/// stage chLevel + 1.
	/// </summary>
	public void initAtSuccess(float remTime, int[] reward, int chLevel)
	{
		this.reward = reward[0];
		rewardLbl[0].text = "CURRENT REWARD: " + Constants.COLORCODES[1] + reward[0] + "</color> o";
		nextChallenge.text = "NEXT: STAGE - " + (chLevel + 1);
		
		float distLimit = GameBalance.getTimeChallengeDistLimit(chLevel + 1);
		int timeLimit = (int)GameBalance.TimeChallengeTimeLimit;
		challengeInfoLbl.text = "DISTANCE: " + Constants.COLORCODES[1] + distLimit + "</color>          TIME: " + Constants.COLORCODES[1] + timeLimit + "</color> SECONDS";
		challengeStateLbl.text = Constants.COLORCODES[1] + "STAGE COMPLETED!</color>";
		
		// The alternative is half the current reward; a current reward of 300 shows 150.
		rewardLbl[1].text = "NEXT REWARD:  " + Constants.COLORCODES[1] + reward[1] + "</color> o  OR  " + Constants.COLORCODES[2] + reward[0] * 0.5f + "</color> o";
	}
	
	public void onDouble()
	{
		GUI2D.playTapSound();
		
		GUI2D.Instance.CloseTimeChallengeFinishGUI();
		
		Gamelogic.GM().revive();
	}
	
	public void onGet()
	{
		GUI2D.playTapSound();
		GUI2D.Instance.CloseTimeChallengeFinishGUI();
		Gamelogic.GM().showResults(0f);
	}
	
	/// <summary>
	/// User data is saved before leaving the game scene for the main menu.
	/// </summary>
	public void onMenu()
	{
		GUI2D.playTapSound();
		GUI2D.Instance.CloseTimeChallengeFinishGUI();
		
		User.Instance.saveData();
        Game.changeGameState(eGameState.Ingame, eGameState.MainMenu);
	}
	
	public void onRestart()
	{
		GUI2D.playTapSound();
		GUI2D.Instance.CloseTimeChallengeFinishGUI();
		
		Gamelogic.GM().restart();
	}

	public override void onClosePopup ()
	{
	}
}
