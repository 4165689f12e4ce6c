/*
 * Shows the current daily bonus and pays it out as cash or, for a negative reward, as vehicle and
 * map parts. create loads the current bonus and reveals its day button. onCollect grants the
 * reward, shows a result popup, advances to the next bonus, saves and closes. doubleReward sets
 * the doubling flag before running onCollect, so the flag is in place when amounts are computed.
 */
using UnityEngine;
using UnityEngine.UI;


public class DailyBonusGUI : Popup {

	public Button[] days;
	public Button doubleBtn;

	private DailyBonus actBonus;
	private bool isDoubled=false;

	public override void create(){
		this.actBonus = DailyBonus.GetActualDailyBonus ();
		if (this.actBonus != null) {
			// Bonus IDs start at 1, so ID 1 enables days[0].
			this.days [this.actBonus.ID - 1].transform.gameObject.SetActive (true);
		}
	}

	public void onCollect(){
		GUI2D.playTapSound ();
		string message=string.Empty;
		if (this.actBonus != null) {
			// A negative reward is a part count rather than cash.
			if (actBonus.Reward < 0) {
				// Collect parts until we reach limit
				int remVeh=User.Instance.getRemainingVehicleParts();
				int remMap=User.Instance.getRemainingMapParts();
				// For example, Reward -3 with doubling gives collectMax 6.
				int collectMax=Mathf.Abs(this.actBonus.Reward)*(this.isDoubled?2:1);
				int actVeh=0;
				int actMap=0;
				// Each pass tries one vehicle part and one map part, and an index of -1 means none
				// is left, so up to collectMax of each kind are granted.
				for (int i = collectMax; i>0; i--) {
					int index = User.Instance.getNextVehiclePart();
					if (index != -1) {
						User.Instance.addVehiclePart(index,1);
						actVeh++;
						if(User.Instance.isVehicleUnlocked(index))
							GUI2D.Instance.ShowVehicleRewardPopup(index);
					}
					index = User.Instance.getNextMapPart();
					if (index != -1) {
						User.Instance.addMapPart(index,1);
						actMap++;
						if(User.Instance.isMapUnlocked(index))
							GUI2D.Instance.ShowMapRewardPopup(index);
					}	
				}
				// The remaining counts were read before the loop, so cash is paid only when
				// nothing was left to collect.
				if (remVeh + remMap == 0) {
					int reward = GameBalance.DailyBonusReward*(this.isDoubled?2:1);
					User.Instance.addCash(reward);	
					message = "CONGRATULATION! ALL PARTS HAVE BEEN COLLECTED!\n YOU RECEIVED "+Constants.COLORCODES [0] + reward + "</color>o !";
				} else {
					string partStr=actVeh>0?actVeh+" CAR PART(S)":string.Empty;
					partStr+=actVeh>0 && actMap > 0 ?" AND ":string.Empty;
					partStr+=actMap>0?actMap+ " MAP PART(S)":string.Empty;
					
					message = "CONGRATULATION! YOU RECEIVED "
						+ partStr+ "!";
				}
			} else {
				int reward=actBonus.Reward*(this.isDoubled?2:1);
				User.Instance.addCash(reward);	
				message = "CONGRATULATION! YOU RECEIVED "+Constants.COLORCODES [0] + reward + "</color>o !";
			}
		}
		GUI2D.Instance.CreateInfoPopup("REWARD", message);
		
		// The bonus advances and the data is saved even when no current bonus was found.
		DailyBonus.ChangeActualDailyBonus ();
		User.Instance.saveData ();
		this.onClosePopup ();
	}

	public override void onClosePopup(){
		GUI2D.Instance.CloseDailyBonus ();
	}

	public void doubleReward () {
		this.isDoubled = true;
		this.onCollect ();
	}

	public void onDoubleReward(){
		GUI2D.playTapSound ();
		if(AdManager.Instance.canShowRewardedVideoAd()) {
			AdManager.Instance.resetVideoAdReward();
			PlayerPrefs.SetInt("RewardType",(int)Constants.eVideoRewards.DoubleDailyBonus);
			AdManager.Instance.showRewardedVideoAd();
			this.doubleBtn.gameObject.SetActive(false);
		} else {
			GUI2D.Instance.CreateInfoPopup("DAILY BONUS", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
		}
	}

}
