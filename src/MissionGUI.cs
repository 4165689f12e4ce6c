/*
 * Shows the three active missions with their progress, pays the reward for each completed one,
 * and, when its host allows it, replaces completed missions with new ones after a delayed fade.
 * missionsLbls holds descriptions at 0-2, status text at 3-5 and a title at 6. A host must call
 * EnableGenNewMissions before Start runs for replacement to happen. The host is told through
 * missionInfoClosed when the view is closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



public class MissionGUI : MonoBehaviour {


    public delegate void MissionInfoClosed();

//ui components
    [SerializeField]
    public Text[] missionsLbls;
    [SerializeField]
    public Button rerollBtn;
    [SerializeField]
    public Button okBtn;
    [SerializeField]
    public Image[] checkers;
	
	bool needGenNewMissions;



    public MissionInfoClosed missionInfoClosed;

	public void EnableGenNewMissions()
	{
		needGenNewMissions=true;
	}
	

    void Start() {
        //there is a new mission
        bool updated = false;
		
		
        for( int i = 0; i < 3; i++) {
													
            // Mission IDs are 1-based while MissionDatas.MS takes a 0-based index, hence
            // missionID-1.
            Mission activeMission=MissionManager.Instance.missions[i];

			int missionID=activeMission.ID;
            setMissionText( i, MissionDatas.MS(missionID-1).description);
            if( activeMission.isCompleted() ) {
                setMissionText( i + 3, "COMPLETED" );
                checkers[i].gameObject.SetActive( true );
				// isRewarded stops a completed mission from paying again on later opens. Reward
				// codes: above 1 is cash, 0 is one part for the next vehicle, and 1 or below 0 is
				// one part for the next map. A next-part ID of -1 grants nothing.
				if(!activeMission.isRewarded)
				{
					if(activeMission.reward>1)
					{
						User.Instance.addCash( activeMission.reward );
					}else if(activeMission.reward==0)
					{
						int partVehID=User.Instance.getNextVehiclePart();
						if(partVehID!=-1)//invalid id
						{
							User.Instance.addVehiclePart(partVehID,1);
						}
					}else{
						int partMapID=User.Instance.getNextMapPart();
						if(partMapID!=-1)//invalid id
						{
							User.Instance.addMapPart(partMapID,1);
						}
					}
					activeMission.isRewarded=true;
				}
				

				if(needGenNewMissions){
					
					User.Instance.updateCompletedMissionByDiff(activeMission.difficulty);
					
					MissionManager.Instance.generateMission(i,false);
					
					MissionManager.Instance.updateUserMissionData(i,activeMission);
						
					updated=true;
					
					// The offer state is read before the update, so the results popup's offer
					// button appears only when this completion turns the offer on.
					bool offerWasEnabled=SpecialOfferManager.isOfferEnabledByID(eSpecialOffer.LargeOffer);
					SpecialOfferManager.Instance.updateSpecialOffer(eSpecialOffer.LargeOffer,1);
					SpecialOfferManager.Instance.setUserData();
					if(!offerWasEnabled && SpecialOfferManager.isOfferEnabledByID(eSpecialOffer.LargeOffer) && GUI2D.Instance.getMissionResults()!=null)
					{
						GUI2D.Instance.getMissionResults().enableSpecialOfferButton();
					}
					
					if(!User.Instance.isTimeTrialUnlocked())
					{
						User.Instance.TimeTrialUnlockProgress++;
					}
			
					GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_MISSIONS_1",1);
					GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_MISSIONS_2",1);
					GameServicesManager.Instance.increaseAchievement("YOUR_ACHIEVEMENT_ID_MISSIONS_3",1);
					
					// The old text and the COMPLETED mark stay visible until the coroutine swaps
					// in the new mission.
					StartCoroutine(updateMission(i));
				}

								
			}else{
                setMissionText(i+3,MissionManager.Instance.getMissionProgressStr( i ));
			}
			
        }

		// Saved once after the loop, and only if a mission was replaced.
		if(updated)
		{
			User.Instance.saveData();
		}

    }

    public void setReRollBtn( bool visible ) {
        rerollBtn.gameObject.SetActive( visible );
    }

	public void setOnlyInfoMode()
	{
		okBtn.gameObject.SetActive(false);
	}
	
	
	public void setTitle(bool vis)
	{
		missionsLbls[6].gameObject.SetActive(vis);
	}

//buttons
    public void onReRoll() {
        GUI2D.playTapSound();
        int rerollPrice=GameBalance.MissionReRollPrice;
		// With too little cash nothing is regenerated or charged; for a price of 100, cash of 99
		// is refused and cash of 100 ends at 0.
		if(User.Instance.Cash < rerollPrice) 
		{
            GUI2D.Instance.CreateInfoPopup("REROLL", "UNFORTUNATELY YOU HAVE NOT ENOUGH MONEY TO REROLL YOUR MISSIONS!");
            return;
        }
        // The history is fetched once and passed to all three regenerations.
        Mission[] missionHistory=MissionManager.Instance.getMissionHistory();
        MissionManager.Instance.generateMission(0,missionHistory,false);
        MissionManager.Instance.generateMission(1,missionHistory,false);
        MissionManager.Instance.generateMission(2,missionHistory,false);

        for( int i = 0; i < 3; i++) {
											
            Mission activeMission=MissionManager.Instance.missions[i];
			int missionID=activeMission.ID;
            setMissionText( i, MissionDatas.MS(missionID-1).description );
            setMissionText( i + 3, MissionManager.Instance.getMissionProgressStr( i ) );
			
			MissionManager.Instance.updateUserMissionData(i,activeMission);
							
        }

        User.Instance.addCash( -rerollPrice );
        User.Instance.saveData();
    }
		
    public void setMissionText( int idx, string text ) {
        missionsLbls[idx].text = text;
    }

	public void onCloseMissionInfo()
	{
		// Expects a subscriber, such as the one MissionInfoGUI attaches when it is created.
		missionInfoClosed();
	}
	
	IEnumerator updateMission(int idx)
	{
		
		// Timeline: 2 seconds showing COMPLETED, a 1 second fade-out of both labels, the switch to
		// the mission now in the slot, then a 1 second fade-in.
		yield return new WaitForSeconds(2f);
		missionsLbls[idx].CrossFadeAlpha(0f,1f,false);
		missionsLbls[idx+3].CrossFadeAlpha(0f,1f,false);
		yield return new WaitForSeconds(1f);
		checkers[idx].gameObject.SetActive(false);
		int missionID=MissionManager.Instance.missions[idx].ID;
		setMissionText( idx, MissionDatas.MS(missionID-1).description );
        setMissionText(idx+3,MissionManager.Instance.getMissionProgressStr( idx ));
        missionsLbls[idx].CrossFadeAlpha(1f,1f,false);
		missionsLbls[idx+3].CrossFadeAlpha(1f,1f,false);
	}
	
}
