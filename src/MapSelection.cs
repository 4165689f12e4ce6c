/*
 * Builds the map selection screen: each map shows either a lock with parts progress or the
 * player's high score for the current game mode. A map tap either starts a game on that map or
 * opens an unlock popup. An unlock reported through the popup's unlockMapDelegate is written to
 * the user data, then setMapComponents rebuilds the screen. The mission button blinks until it is
 * first pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSelection : WindowGUI
{

	//components
	[SerializeField]
	public Button[] unlockButtons;
	
	[SerializeField]
	public Text[] unlockLbls;
	
	[SerializeField]
	public Image[] partsImages;
	
	[SerializeField]
	public Image[] mapBonuses;
	
	[SerializeField]
	public Text[] mapNames;
	
	[SerializeField]
	public Image[] locks;
	
	[SerializeField]
	public Text[] hiscoresLbls;
	
	[SerializeField]
	public RectTransform[] hiscoreComps;
	
	[SerializeField]
	public Button missionBtn;
	
	private bool missionBtnIsBlinking;
	
	
	//Called when map selection is opened
	void Start()
	{
		setMapComponents();
		
		Animator anim=missionBtn.GetComponentInChildren<Animator>();
		
		// MissionBtnPressed stays 0 until onMission sets it to 1 and saves, so the blink only
		// shows before the first press.
		if(User.Instance.MissionBtnPressed==0)
		{
			missionBtnIsBlinking=true;
			if(anim!=null)
			{
				anim.enabled=true;
			}
		}else{
			if(anim!=null)
			{
				anim.enabled=false;
			}
		}
		
	}

 	// Update is called once per frame
    void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			onBack();
		}
		
	}

	

	void setMapComponents()
	{
        //set city components
        for( int i=0; i < mapBonuses.Length; i++ ) {
            if( i == 0 ) {
                if( User.Instance.isCityBonusEnabled() ) {
                    mapBonuses[0].transform.gameObject.SetActive( true );
                }
                else {
                    mapBonuses[i].transform.gameObject.SetActive( false );
                }
				//set hiscores
				int score=User.Instance.getHiScorePerMap((User.Instance.getGameMode()-1), i);
				hiscoresLbls[i].text=score<=0 ? "N/A" : score+"";
			} else {
				if(User.Instance.isMapUnlocked(i))
				{
					partsImages[i-1].gameObject.SetActive(false);
					unlockLbls[i-1].gameObject.SetActive(false);
					unlockButtons[i-1].gameObject.SetActive(false);
					locks[i-1].transform.gameObject.SetActive(false);	
					hiscoreComps[i].gameObject.SetActive(true);
					
					//set hiscores
					int score=User.Instance.getHiScorePerMap((User.Instance.getGameMode()-1), i);
					hiscoresLbls[i].text=score<=0 ? "N/A" : score+"";
				}else{
					// Locked maps show collected parts over required parts, for example 3/10 when
					// 3 of 10 parts are held.
					unlockLbls[i-1].text=User.Instance.getMapParts(i)+"/"+Road.themes[i].parts;
					//hide hiscore label
					hiscoreComps[i].gameObject.SetActive(false);
				}
				
				mapNames[i].text=Road.themeNames[i];
            }
        }
	}
	

	
	
//Buttons
    public void onPlay() {
        GUI2D.playTapSound();
        Game.Instance.changeState( eGameState.MapSelection, eGameState.Ingame, -1);
    }

    public void onBack() {
        GUI2D.playTapSound();
        Game.Instance.changeState( eGameState.MapSelection, eGameState.GameModeSelection, -1);
    }
	
	public void onMap1()
	{
		// Map 0 is played without an unlock check.
		User.Instance.setMap(0);
		onPlay();
	}
	
    public void onMap2() {
        // Each button maps to the map index one below its number; a locked map opens the unlock
        // popup instead of starting a game.
        if( User.Instance.isMapUnlocked( 1 ) ) {
            User.Instance.setMap( 1 );
            onPlay();
        } else {
            onUnlockMap2();
        }
    }
    public void onMap3() {
        if( User.Instance.isMapUnlocked( 2 ) ) {
            User.Instance.setMap( 2 );
            onPlay();
        } else {
            onUnlockMap3();
        }
    }
    public void onMap4() {
        if( User.Instance.isMapUnlocked( 3 ) ) {
            User.Instance.setMap( 3 );
            onPlay();
        } else {
            onUnlockMap4();
        }
    }
	
    public void onMission() {
        GUI2D.playTapSound();
		
		if(missionBtnIsBlinking)
		{
			Animator anim=missionBtn.GetComponentInChildren<Animator>();
			if(anim!=null)
			{
				anim.enabled=false;
			}
			missionBtnIsBlinking=false;
			User.Instance.MissionBtnPressed=1;
			User.Instance.saveData();
		}
		
        GUI2D.Instance.CreateMissionInfoGUI();
    }

    private void openUnlockMapPopup(int mapID) {
        GUI2D.Instance.CreateUnlockMapPopup();
		// The popup gets the coin price from themePrices and the store price string for that map's
		// IAP item.
		GUI2D.Instance.UnlockMapPopup.init(GameBalance.themePrices[mapID],mapID);
		
		string iapPrice=IAPManager.Instance.getItemPrice(Constants.getMapIAP(mapID));
	    GUI2D.Instance.UnlockMapPopup.setIapPrice(iapPrice);	
	    
        GUI2D.Instance.UnlockMapPopup.unlockMapDelegate+=onMapUnlocked;
    }

    public void onUnlockMap2() {
        openUnlockMapPopup(1);
    }

    public void onUnlockMap3() {
        openUnlockMapPopup(2);
    }

    public void onUnlockMap4() {
        openUnlockMapPopup(3);
    }
	
  
    public void onMapUnlocked( int mapID, bool onlyGUIUpdate ) {
        GUI2D.Instance.UnlockMapPopup.unlockMapDelegate-=onMapUnlocked;
        GUI2D.Instance.CloseUnlockMapPopup();
        // With onlyGUIUpdate true the user data is left unchanged, and only the achievement, the
        // rating prompt and the screen refresh run.
        if( !onlyGUIUpdate ) {
            User.Instance.unlockMap( mapID );
            User.Instance.saveData();
        }
		GameServicesManager.Instance.unlockAchievement("YOUR_ACHIEVEMENT_ID_MAP_UNLOCKED");
		RatingManager.Instance.showRatingGUI(2);
        setMapComponents();
    }
}
