/*
 * Results popup shown after a run: it embeds a MissionGUI in info-only mode with mission
 * replacement on, and shows run stats and a free-coin option. From here the player moves on to
 * results, a restart, the menu or the special offer. MissionGUI calls enableSpecialOfferButton
 * when a completed mission turns the large offer on.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionResults : Popup {

	public RectTransform missionGUIPos;
	
    public Text[] statLbls;
	public Image specialOfferBtn;
	
	public Button freeCoinBtn;
	public Text freeCoinLbl;
 
    public override void create() {		   
		setScaleX();   
		specialOfferBtn.gameObject.SetActive(false);	
		
		GUI2D.Instance.CreateMissionGUI(transform, missionGUIPos.position);
		GUI2D.Instance.getMissionGUI().setReRollBtn(false);
		GUI2D.Instance.getMissionGUI().EnableGenNewMissions();
		GUI2D.Instance.getMissionGUI().setTitle(false);
		GUI2D.Instance.getMissionGUI().setOnlyInfoMode();
		GUI2D.Instance.CreateTopInfoPanelWithOffSet( transform, GUI2D.topInfoPanelYOffset, -1);
		// ShowAd runs only once the first-car tutorial is complete.
		if(User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
		{
			AdManager.Instance.ShowAd(true);
		}
		
		if(!AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
		{
			freeCoinLbl.text=AdManager.Instance.getFreeCoinMsg();
		}else{
			freeCoinLbl.text="WATCH AD";
		}
		
    }

	public void enableSpecialOfferButton()
	{
		specialOfferBtn.gameObject.SetActive(true);
	}
	
    //btns
    public void onNext() {
        GUI2D.playTapSound();
        GUI2D.Instance.CloseMissionResults();
        Gamelogic.GM().createResultsGUI();
    }
	
	public void onVisitSpecialOffer()
	{
		
	    GUI2D.playTapSound();
		GUI2D.Instance.CloseMissionResults();
		MissionManager.Instance.updateMissions();
		User.Instance.saveData();
        Game.changeGameState( eGameState.Ingame, eGameState.SpecialOffer );
	}
	
	public void onFreeCoin()
	{
		
	    GUI2D.playTapSound();
		
		if(!AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
		{
			int type=User.Instance.SpeedMeasurement;
			float remainingDist=AdManager.Instance.distanceToGetFreeCoinsInMeter();
			// A remaining distance under 100 meters is shown as 100, then converted to the
			// player's unit with one decimal.
			if(remainingDist<100)
			{
				remainingDist=100;
			}
			string textContent=Util.convertMeter(remainingDist,type).ToString("0.0")+" "+Util.measureTypeString(type, true);
			GUI2D.Instance.CreateInfoPopup("FREE COINS", "YOU HAVE TO TAKE "+textContent+" TO GET FREE COINS!");
			return;
		}
		
		if(AdManager.Instance.canShowRewardedVideoAd())
		{
			// Records which reward the video is for before the ad starts.
			PlayerPrefs.SetInt("RewardType",(int)Constants.eVideoRewards.FreeCoin);
			AdManager.Instance.showRewardedVideoAd();
		}else{
			GUI2D.Instance.CreateInfoPopup("FREE COINS", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
		}
		// Set after either branch, including when no ad could be shown.
		freeCoinLbl.text="REFRESHING ADS";
		
	}
	
	
    public override void onClosePopup() {

    }

    public void onRestart() {
        // Until the first-car tutorial is done, restart goes to the main menu instead.
        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.FirstCarPurchase))
        {
            onExitToMenu();
            return;
        }
        GUI2D.playTapSound();
        GUI2D.Instance.CloseMissionResults();
        Gamelogic.GM().restart();
    }




    public void onExitToMenu() {
        GUI2D.playTapSound();
        GUI2D.Instance.CloseMissionResults();
        // Missions are updated and saved before leaving the game, as in onVisitSpecialOffer.
        MissionManager.Instance.updateMissions();
        User.Instance.saveData();
        Game.changeGameState( eGameState.Ingame, eGameState.MainMenu );
    }

    public void setStats( float[] stats ) {
        for( int i = 0; i < statLbls.Length; i++ ) {
            // Stat 2 keeps one decimal and the others are cut to whole numbers: 12.34 shows as
            // 12.3 at index 2, and 57.9 shows as 57 elsewhere. stats needs at least
            // statLbls.Length entries.
            if( i != 2 ) {
                statLbls[i].text = "" + (int)stats[i];
            } else {
                statLbls[i].text = stats[i].ToString("0.0");
            }
            
        }
    }

}
