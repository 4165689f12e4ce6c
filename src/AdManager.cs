/*
 * Routes ad requests across the Unity Ads, Chartboost and AdMob providers and pays out rewards
 * when a video finishes. The lazily created singleton subscribes to each provider's finish event.
 * init must run first so that the providers listed in Constants.ADS are set up. The reward kind
 * and amount travel through the PlayerPrefs keys "RewardType" and "dReward", which
 * onFinishedVideoAd reads and then clears. Full-screen ads are throttled by a timestamp and a
 * counter, and the show methods run their provider choice as coroutines hosted on GUI2D.
 */
using UnityEngine;
using System;
using System.Collections;

public class AdManager {

	private int fullScreenAdCounter = 0;
	/// <summary>
	/// Time of the last full-screen ad attempt, which ShowAd measures its cooldown from. Until
	/// resetFullScreenAdTimer runs it holds the default DateTime, so the first cooldown check
	/// passes.
	/// </summary>
	private DateTime fullScreenAdTimer;

	private bool debugMode = false;

	private static AdManager _instance = null;
	public static AdManager Instance {
		get {
			if(_instance == null) {
				_instance = new AdManager();
				// The events are subscribed only when the instance is created, so later accesses
				// do not restore subscriptions that deInit removed.
				UnityAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
				ChartBoostAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
				AdmobAd.Instance.onFinishedVideoAd += _instance.onFinishedVideoAd;
			}

			return _instance;
		}
	}

	public String getFreeCoinMsg() {
		int measureType = User.Instance.SpeedMeasurement;
		float dist = distanceToGetFreeCoinsInMeter();
		// A remaining distance below 100 m is shown as 100 m, while zero stays zero; for example,
		// 40 m displays as 100 m before unit conversion.
		if(dist < 100 && dist > 0) {
			dist = 100;
		}

		return Util.convertMeter(dist, measureType).ToString("0.0") + " " + Util.measureTypeString(measureType, true) + " TO GO";
	}

	public void resetDistanceToFreeVideo() {
		User.Instance.DistanceToFreeVideo = 0;
	}
	
	public float distanceToGetFreeCoinsInMeter() {
		// The 5000 threshold is scaled by Constants.KMH_TO_MILES when the measurement setting is
		// not 0, and the remaining figure is clamped at zero. EnoughDistanceTakenToGetFreeCoins
		// uses the same threshold.
		float maxDist = 5000 * ((User.Instance.SpeedMeasurement == 0)? 1 : Constants.KMH_TO_MILES);
		float remainingDist = Mathf.Max(0, maxDist - User.Instance.DistanceToFreeVideo);
		
		return remainingDist;
	}
	
	public bool EnoughDistanceTakenToGetFreeCoins() {
		float maxDist = 5000 * ((User.Instance.SpeedMeasurement == 0)? 1 : Constants.KMH_TO_MILES);
		return (User.Instance.DistanceToFreeVideo >= maxDist);
	}

	private void log(string msg) {
		if (debugMode) {
			Debug.Log ("AdManager - "+msg);
		}
	}

	public void init(bool debug) {
		debugMode = debug;
        // Only the providers listed in Constants.ADS are initialised, in list order, and a
        // provider listed twice is initialised twice.
        for (int i = 0; i < Constants.ADS.Length; ++i)
        {
            switch (Constants.ADS[i])
            {
                case Constants.eAds.ChartBoost:
                    ChartBoostAd.Instance.init(debugMode);
                    break;
                case Constants.eAds.UnityAds:
                    UnityAd.Instance.init(debugMode);
                    break;
                case Constants.eAds.Admob:
                    AdmobAd.Instance.init(debugMode);
            break;
            }
        }
	}

	public void deInit() {
		UnityAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
		ChartBoostAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
        AdmobAd.Instance.onFinishedVideoAd -= _instance.onFinishedVideoAd;
        
		ChartBoostAd.Instance.deInit();
		UnityAd.Instance.deInit();
        AdmobAd.Instance.deInit();
	}

	public void onFinishedVideoAd(bool completed) {
		// The reward kind is read from PlayerPrefs rather than passed in, so whoever starts the
		// video must store it first.
		int rewardType = PlayerPrefs.GetInt("RewardType");
		if (completed) {
			switch((Constants.eVideoRewards)rewardType) {
				case Constants.eVideoRewards.DoubleReward: {
					int cashReward = PlayerPrefs.GetInt ("dReward");
					// A stored amount of 0 or less grants nothing and shows no popup.
					if (cashReward > 0) {
						User.Instance.addCash(cashReward);
						User.Instance.saveData();

						if(GUI2D.Instance.ResultsGUI() != null) {
							GUI2D.Instance.ResultsGUI().setDoubleRewardLbl();
						}

						GUI2D.Instance.CreateInfoPopup("REWARD", "CONGRATULATIONS! \n YOU RECEIVED "+cashReward+"o ! \n THANK YOU FOR SUPPORTING US!");	
					}
				}
				break;

				case Constants.eVideoRewards.FreeCoin: {
					resetDistanceToFreeVideo();
					User.Instance.addCash(GameBalance.VideoAdRewardCash);
					User.Instance.saveData();

					GUI2D.Instance.CreateInfoPopup("REWARD", "CONGRATULATIONS! \n YOU RECEIVED "+GameBalance.VideoAdRewardCash+"o !");
				}
				break;
				
				case Constants.eVideoRewards.DoubleDailyBonus: {
					if(GUI2D.Instance.DailyBonusGUI != null) {
						GUI2D.Instance.DailyBonusGUI.doubleReward();
					}
				}
				break;

				case Constants.eVideoRewards.SmallOffer: {
					if(GUI2D.Instance.SpecialOffersGUI != null) {
						GUI2D.Instance.SpecialOffersGUI.activateSmallOffer();
						GUI2D.Instance.CreateInfoPopup("REWARD", "CONGRATULATIONS! \n YOU ACTIVATED " + Constants.COLORCODES[0] + "THE SMALL OFFER</color>!");
					}
				}
				break;
				
				case Constants.eVideoRewards.LargeOffer: {
					if(GUI2D.Instance.SpecialOffersGUI != null) {
						GUI2D.Instance.SpecialOffersGUI.activateLargeOffer();
						GUI2D.Instance.CreateInfoPopup("REWARD", "CONGRATULATIONS! \n YOU CAN START THE PROGRESS OF " + Constants.COLORCODES[0] + "LARGE OFFER</color>!");
					}
				}
				break;

				case Constants.eVideoRewards.Revive: {
					if(GUI2D.Instance.RevivePopup != null) {
						GUI2D.Instance.RevivePopup.revive();
					}
				}
				break;
			}
		}
		else {
			// When the video did not complete, only the daily bonus and revive cases react, and
			// other reward kinds are dropped.
			switch((Constants.eVideoRewards)rewardType) {
				case Constants.eVideoRewards.DoubleDailyBonus: {
					GUI2D.Instance.CreateInfoPopup("DAILY BONUS", Constants.COLORCODES[2] + "UNFORTUNATELY IT WAS FAILED TO DOUBLE YOUR DAILY BONUS! </color>");
				}
				break;

				case Constants.eVideoRewards.Revive: {
					// The revive offer counts down again.
					if(GUI2D.Instance.RevivePopup != null) {
						GUI2D.Instance.RevivePopup.IsCountDownEnabled = true;
					}
				}
				break;
			}
		}

		// Runs for both outcomes and clears the stored kind and amount, so a later callback does
		// not apply the same values again.
		resetVideoAdReward();
	}

	public void resetVideoAdReward() {
		PlayerPrefs.SetInt("RewardType", 0);
		PlayerPrefs.SetInt("dReward", 0);
	}

	public void resetFullScreenAdTimer() {
		fullScreenAdTimer = Util.GetNow();
	}

	private IEnumerator _showAd() {
		resetFullScreenAdTimer();

		fullScreenAdCounter++;

		// Every fifth attempt shows a video when one is available; for example, counter values 5,
		// 10 and 15 qualify.
		if(fullScreenAdCounter % 5 == 0 && canShowVideoAd()) {
			showVideoAd();
		}
		else {
			// Range(0, 100) yields 0 to 99, so Chartboost is tried first in 40 of 100 cases, and
			// when it has nothing cached it starts caching while AdMob is shown. Otherwise AdMob
			// is preferred, then a cached Chartboost ad, and if neither is ready Chartboost only
			// starts caching.
			int chance = UnityEngine.Random.Range(0, 100);
			if(chance < 40) {
				if(ChartBoostAd.Instance.hasFullScreenAd()) {
					ChartBoostAd.Instance.showFullScreenAd();
				}
				else {
					ChartBoostAd.Instance.cacheFullScreenAd();
					AdmobAd.Instance.showFullScreenAd();
				}
			}
			else if(AdmobAd.Instance.canShowFullScreenAd()) {
				AdmobAd.Instance.showFullScreenAd();
			}
			else if(ChartBoostAd.Instance.hasFullScreenAd()) {
				ChartBoostAd.Instance.showFullScreenAd();
			}
			else{
				ChartBoostAd.Instance.cacheFullScreenAd();
			}
		}

		yield return 0;
	}

	public void ShowAd(bool ingame = true) {
		DateTime now = Util.GetNow();
		// Measured against fullScreenAdTimer, which _showAd resets when it starts.
		TimeSpan since = now - fullScreenAdTimer;

		bool _isPremiumUser = User.Instance.isPremiumUser ();
		if (_isPremiumUser) {
			return;
		}

		// Outside the game a full-screen ad needs 90 s since the last one. In game it needs 120 s,
		// unless IngameAdSession has reached 750, which skips the wait. Premium users never reach
		// the coroutine.
		float secs = ingame? 120f : 90f;
		if(!ingame && since.TotalSeconds < secs) {
			return;
		}
		
		if(ingame && User.Instance.IngameAdSession < 750f && since.TotalSeconds < secs) {
			return;
		}

		if ((GUI2D.Instance != null)) {
			// A coroutine needs a MonoBehaviour host, so nothing is shown when GUI2D has no
			// instance.
			GUI2D.Instance.StartCoroutine (_showAd());
		}
	}

	public bool canShowVideoAd() {
		return (UnityAd.Instance.IsEnabled && UnityAd.Instance.canShowVideoAd()) ||
				(ChartBoostAd.Instance.IsEnabled && ChartBoostAd.Instance.canShowRewardedAd());
	}

	private IEnumerator _showVideoAd() {
		int chance = UnityEngine.Random.Range(0, 100);
		bool canShowUnity = UnityAd.Instance.canShowVideoAd();
		bool canShowCB = ChartBoostAd.Instance.canShowRewardedAd ();

		// chance <= 60 covers 61 of the 100 values and favours Unity. Each branch falls back to
		// the other provider without checking that it is ready.
		if(chance <= 60) {
			if(canShowUnity) {
				UnityAd.Instance.showVideoAd();
			}
			else {
				resetVideoAdReward();
				ChartBoostAd.Instance.showRewardedVideoAd();
			}
		}
		else {
			if(canShowCB) {
				resetVideoAdReward();
				ChartBoostAd.Instance.showRewardedVideoAd();
			}
			else {
				UnityAd.Instance.showVideoAd();
			}
		}

		yield return 0;
	}

	public void showVideoAd() {
		if ((GUI2D.Instance != null)) {
			GUI2D.Instance.StartCoroutine (_showVideoAd());
		}
	}
	
	public bool canShowRewardedVideoAd() {
		return (UnityAd.Instance.IsEnabled && UnityAd.Instance.canShowRewardedAd()) ||
				(ChartBoostAd.Instance.IsEnabled && ChartBoostAd.Instance.canShowRewardedAd ()) || 
				(AdmobAd.Instance.IsEnabled && AdmobAd.Instance.canShowRewardedAd());
	}

	
	private IEnumerator _showRewardedVideoAd() {
		int chance = UnityEngine.Random.Range(0, 100);
		bool canShowUnity = UnityAd.Instance.canShowRewardedAd();
		bool canShowCB = ChartBoostAd.Instance.canShowRewardedAd ();
		bool canShowAdMob = AdmobAd.Instance.canShowRewardedAd();

		// Unity is tried first in 51 of 100 cases. Otherwise AdMob is used about 76% of the time
		// when ready, and always when ready and Chartboost is not; Chartboost is the final fallback.
		if(chance <= 50) {
			if(canShowUnity) {
				UnityAd.Instance.showRewardedAd();
			}
            else if((UnityEngine.Random.Range(0, 100) <= 75 || !canShowCB) && canShowAdMob)
            {
                AdmobAd.Instance.showRewardedAd();
            }
			else {
				ChartBoostAd.Instance.showRewardedVideoAd();
			}
		}
		else {
            if ((UnityEngine.Random.Range(0, 100) <= 75 || !canShowCB) && canShowAdMob) {
                AdmobAd.Instance.showRewardedAd();
            }
            else if (canShowCB)
            {
                ChartBoostAd.Instance.showRewardedVideoAd();
            }
            else {
				// Reached when neither AdMob nor Chartboost qualifies, and Unity is called without
				// checking canShowUnity.
				UnityAd.Instance.showRewardedAd();
			}
		}
		
		yield return 0;
	}

	public void showRewardedVideoAd() {
		if ((GUI2D.Instance != null)) {
			GUI2D.Instance.StartCoroutine (_showRewardedVideoAd());
		}
	}

	public void showBanner()
	{
        bool _isPremiumUser = User.Instance.isPremiumUser();
        if (_isPremiumUser)
        {
            return;
        }

        // Premium users get no banner, but hideBanner has no such check, so hiding works for every
        // user.
        if (AdmobAd.Instance.IsEnabled) {
			AdmobAd.Instance.showBannerAd();
		}
	}
	
	public void hideBanner() {
		AdmobAd.Instance.hideBanner();
	}
}
