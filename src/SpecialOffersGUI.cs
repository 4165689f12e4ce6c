/*
 * Special offers window with two slots: a small offer started by a rewarded video and then timed,
 * and a large offer started by video, then unlocked by completing missions, then timed. init draws
 * both slots from SpecialOfferManager state. setDealBtns sets each slot's button sprite, label and
 * no-wifi icon. Update polls the network every three seconds, and updateSpecialOffers refreshes
 * countdowns, expires offers, generates replacements and saves user data. Bonus products 3 and 4
 * are sold through IAPManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOffersGUI : WindowGUI
{
	/// <summary>
	/// Order matters: setDealBtns uses the numeric value as a background sprite index, with 0 and 1
	/// taken as is and InProgress and Active sharing index 2.
	/// </summary>
	public enum eOfferState
	{
		NoActivatedYet,
		NoWIFI,
		InProgress,
		Active,
	}
	
	private const string ACTIVATE_MSG = "WATCH VIDEO\nTO ACTIVATE";
	private const string NO_WIFI_MSG = "";
	
	public Text[] buttonLbls;
	public Text[] offerInfosLbls;
	public Sprite[] offerSprites;
	public Sprite[] buttonBgrSprites;
	public Image[] offerImgs;
	public Image[] noWifiImgs;
	public Button reRollBtn;
	public Button[] dealBtns;
	
	private bool netActivated;
	private float checkNetTimer = 0f;
	
	/// <summary>
	/// Index 0 is the small offer, index 1 the large one; kept in step with
	/// SpecialOfferManager.isOfferEnabled.
	/// </summary>
	private bool[] offerEnabled = new bool[2];
	
	void Start()
	{
		// The network must be checked before init, because init picks the NoWIFI state from it.
		netActivated = Util.isActivateNetworkConnection();

		init();

		// Once a bonus item is owned, its "owned" label (4 or 5) replaces the price label (2 or
		// 3); otherwise the store price is shown.
		if(User.Instance.hasBonusItem(4))
		{
			buttonLbls[4].gameObject.SetActive(true);
			buttonLbls[2].gameObject.SetActive(false);
		}
		else
		{
			buttonLbls[2].text = IAPManager.Instance.getItemPrice("com.galnodex.car_pack_1");
		}

		if(User.Instance.hasBonusItem(3))
		{
			buttonLbls[5].gameObject.SetActive(true);
			buttonLbls[3].gameObject.SetActive(false);
		}
		else
		{
			buttonLbls[3].text = IAPManager.Instance.getItemPrice("com.galnodex.price_cutter");
		}
	}

	void init()
	{
		SpecialOffer sOffer = SpecialOfferManager.SPOFFER(0);
				
		offerEnabled[0] = SpecialOfferManager.isOfferEnabled(sOffer);
		
		// No network wins over everything else; with network, an enabled offer is Active and any
		// other is NoActivatedYet.
		eOfferState offerState = netActivated ? (offerEnabled[0] ? eOfferState.Active : eOfferState.NoActivatedYet) : eOfferState.NoWIFI;
		
		if(offerState != eOfferState.Active)
		{
			setDealBtns(sOffer, offerState);
			
			SpecialOffer userOffer = User.Instance.getSpecialOffer(sOffer.id);
		
			if(userOffer != null)
			{
				// When the user's saved copy of this offer has a different type, the manager's
				// current offers are written back to the user and saved, so the stored data
				// matches what is shown.
				if(userOffer.type != sOffer.type)
				{
					SpecialOfferManager.Instance.setUserData();
					User.Instance.saveData();
				}
			}
		}
		else
			setDealBtns(sOffer, offerState);
		
		offerImgs[0].sprite = offerSprites[sOffer.type];
		offerInfosLbls[0].text = SpecialOfferManager.getSpecialOfferBonusStr(sOffer) + "\n" + SpecialOfferManager.getSpecialOfferDurationStr(sOffer);
		
		SpecialOffer largeOffer = SpecialOfferManager.SPOFFER(1);
		
		offerEnabled[1] = SpecialOfferManager.isOfferEnabled(largeOffer);
		string largeOfferInfoStr = SpecialOfferManager.getSpecialOfferBonusStr(largeOffer);
		
		// A progress value of -1 marks a large offer that was never started; any other value while
		// disabled means missions are still being completed.
		if(netActivated)
		{
			if(offerEnabled[1]) offerState = eOfferState.Active;
			else if(largeOffer.progress == -1)	offerState = eOfferState.NoActivatedYet;
			else offerState = eOfferState.InProgress;
		}
		else
			offerState = eOfferState.NoWIFI;
		
		// While the large offer is not enabled, its info also shows the missions still needed, in
		// the color code at index 2.
		if(!offerEnabled[1])
		{
			int remainingMissions = SpecialOfferManager.getRemainingMissions(largeOffer);
			
			largeOfferInfoStr += "\n" + Constants.COLORCODES[2] + "COMPLETE " + remainingMissions + " MISSIONS TO ACTIVATE</color>";
			largeOfferInfoStr += "\n" + SpecialOfferManager.getSpecialOfferDurationStr(largeOffer);
			
			setDealBtns(largeOffer, offerState);
		}
		else
		{	
			setDealBtns(largeOffer, offerState);
			largeOfferInfoStr += "\n" + SpecialOfferManager.getSpecialOfferDurationStr(largeOffer);
		}
		
		offerInfosLbls[1].text = largeOfferInfoStr;
		offerImgs[1].sprite = offerSprites[largeOffer.type];
	}
		
	/// <summary>
	/// Chooses the slot widgets by offer id: id 0 drives slot 0, any other id drives slot 1. The
	/// small slot has no InProgress case, so that state leaves its label unchanged.
	/// </summary>
	void setDealBtns(SpecialOffer offer, eOfferState ofState)
	{
		int bgrSpriteId = ((int) ofState < 2) ? ((int) ofState) : 2;

		if(offer.id == 0)
		{
			dealBtns[0].image.sprite = buttonBgrSprites[bgrSpriteId];
			noWifiImgs[0].gameObject.SetActive(ofState == eOfferState.NoWIFI);
			
			// Countdown against the small offer's hour limit; e.g. with a 24 hour limit, timeInStr
			// shows what remains of it since offer.timer.
			sTimeInfo sTI = Util.getRemainigTime(offer.timer, eTimeOffSet.Hour, GameBalance.SpecialOfferTimeLimitsInHour[0]);
			
			switch(ofState)
			{
			case eOfferState.NoActivatedYet:

				buttonLbls[0].gameObject.SetActive(true);
				buttonLbls[0].text = ACTIVATE_MSG;
				break;
			
			case eOfferState.NoWIFI:
				
				buttonLbls[0].gameObject.SetActive(false);	
				noWifiImgs[0].gameObject.SetActive(true);	

				break;

			case eOfferState.Active:
				
				buttonLbls[0].gameObject.SetActive(true);

				buttonLbls[0].text = sTI.timeInStr;
				break;
				
			}
		}
		else
		{
			dealBtns[1].image.sprite = buttonBgrSprites[bgrSpriteId];
			noWifiImgs[1].gameObject.SetActive(ofState == eOfferState.NoWIFI);
			
			int remainingMissions = SpecialOfferManager.getRemainingMissions(offer);
			
			switch(ofState)
			{
			case eOfferState.NoActivatedYet:
				
				buttonLbls[1].gameObject.SetActive(true);

				buttonLbls[1].text = ACTIVATE_MSG;
				
				break;
				
			case eOfferState.NoWIFI:
				
				buttonLbls[1].gameObject.SetActive(false);	
				noWifiImgs[1].gameObject.SetActive(true);	
				
				break;
				
			case eOfferState.InProgress:
				
				buttonLbls[1].gameObject.SetActive(true);

				buttonLbls[1].text = "COMPLETE\n" + remainingMissions + " MISSIONS";
				break;
				
			case eOfferState.Active:
				
				buttonLbls[1].gameObject.SetActive(true);
				
				sTimeInfo sTI = Util.getRemainigTime(offer.timer, eTimeOffSet.Hour, GameBalance.SpecialOfferTimeLimitsInHour[1]);                                    
				
				buttonLbls[1].text = sTI.timeInStr;
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Only offers that are not enabled are replaced. If both are enabled, a popup explains this
	/// and no cash is taken; otherwise the window is redrawn, the new offers are stored and the
	/// price is deducted and saved.
	/// </summary>
	public void onRerollOffers()
	{
		GUI2D.playTapSound();
		
		int rerollPrice = GameBalance.eSpecialOfferReRollPrice;
		if(User.Instance.Cash < rerollPrice)
		{
			GUI2D.Instance.CreateInfoPopup("REROLL", "UNFORTUNATELY YOU HAVE NOT ENOUGH MONEY TO REROLL YOUR SPECIAL OFFERS!");
			return;
		}
		
		SpecialOffer offSlot0 = SpecialOfferManager.SPOFFER(0);
		
		bool offerExpired = false;
		if(!SpecialOfferManager.isOfferEnabled(offSlot0))
		{
			offerEnabled[0] = false;
			offerExpired = true;
			
			SpecialOfferManager.Instance.generateNewOffer(eSpecialOffer.SmallOffer);
		}
		
		SpecialOffer offSlot1 = SpecialOfferManager.SPOFFER(1);
		
		if(!SpecialOfferManager.isOfferEnabled(offSlot1))
		{
			offerEnabled[1] = false;
			offerExpired = true;
			
			SpecialOfferManager.Instance.generateNewOffer(eSpecialOffer.LargeOffer);
		}
		
		if(!offerExpired)
		{
			GUI2D.Instance.CreateInfoPopup("REROLL", "ALL SPECIAL OFFERS ARE ACTIVE, YOU CANNOT REROLL ACTIVE OFFERS!");
			return;
		}
		
		init();

		SpecialOfferManager.Instance.setUserData();
		User.Instance.addCash(-rerollPrice);
		User.Instance.saveData();
	}
	
	/// <summary>
	/// Starts the small offer: the timer restarts and progress leaves -1, so the slot counts down
	/// from its full limit.
	/// </summary>
	public void activateSmallOffer()
	{
		offerEnabled[0] = true;
		
		SpecialOffer sSlot0 = SpecialOfferManager.SPOFFER(0);
		sSlot0.resetTimer();
		sSlot0.progress = 0;
		
		setDealBtns(sSlot0, eOfferState.Active);
		
		SpecialOfferManager.Instance.setUserData();
		User.Instance.saveData();
	}
	
	public void onOfferSmall()
	{
		if(!offerEnabled[0])
		{	
			GUI2D.playTapSound();
			
			if(AdManager.Instance.canShowRewardedVideoAd()) 
			{
				AdManager.Instance.resetVideoAdReward ();
				// The reward type must be stored before the ad starts.
				PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.SmallOffer);
				AdManager.Instance.showRewardedVideoAd();
			}
			else
			{
				GUI2D.Instance.CreateInfoPopup("SMALL OFFER", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
			}
		}
	}
	
	/// <summary>
	/// Moves the large offer from not started (-1) to in progress (0); any other progress is left
	/// alone so missions already done are kept.
	/// </summary>
	public void activateLargeOffer()
	{
		SpecialOffer offSlot1 = SpecialOfferManager.SPOFFER(1);

		if(offSlot1.progress == -1)
		{
			offSlot1.progress = 0;
			
			setLargeOfferInfo(offSlot1);
			
			SpecialOfferManager.Instance.setUserData();
			User.Instance.saveData();
			
			setDealBtns(offSlot1, eOfferState.InProgress);
		}
	}
	
	/// <summary>
	/// Only reachable when the large offer is neither enabled nor started; the reward type is
	/// stored before the ad starts, as for the small offer.
	/// </summary>
	public void onOfferLarge()
	{	
		if(!offerEnabled[1])
		{
			SpecialOffer offSlot1 = SpecialOfferManager.SPOFFER(1);
			if(offSlot1.progress == -1)
			{
				GUI2D.playTapSound();
				
				if(AdManager.Instance.canShowRewardedVideoAd()) 
				{
					AdManager.Instance.resetVideoAdReward ();
					PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.LargeOffer);
					AdManager.Instance.showRewardedVideoAd();
				}
				else
				{
					GUI2D.Instance.CreateInfoPopup("LARGE OFFER", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
				}
			}
		}
	}
	
	public void onOfferPremiumCars()
	{
		if(User.Instance.hasBonusItem(4))
			return;

		GUI2D.playTapSound();
		IAPManager.Instance.purchaseItem("com.galnodex.car_pack_1");
	}
	
	public void onOfferPriceCutter()
	{
		if(User.Instance.hasBonusItem(3))
			return;

		GUI2D.playTapSound();
		IAPManager.Instance.purchaseItem("com.galnodex.price_cutter");
	}
	
	/// <summary>
	/// Returns to the main menu; also used by the Escape key in Update.
	/// </summary>
	public void onBack()
	{
		GUI2D.playTapSound();
		Game.Instance.changeState(eGameState.SpecialOffer, eGameState.MainMenu, -1);
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			onBack();
		}
		
		checkNetTimer += Time.deltaTime;
		
		// Captured before polling, so a change found in this frame is passed on as
		// netStatusChanged.
		bool lastNetStatus = netActivated;
		
		// The connection is polled only about every 3 seconds, not every frame.
		if(checkNetTimer >= 3f)
		{
			checkNetTimer = 0f;
			
			netActivated = Util.isActivateNetworkConnection();
		}
		
		updateSpecialOffers(lastNetStatus != netActivated);
	}
	
	/// <summary>
	/// Runs every frame. Full button redraws happen only when the network status flipped; otherwise
	/// a running offer only updates its countdown text. An expired offer is reset to progress -1,
	/// removed from the user, replaced by a new offer and saved, and its image and info are
	/// refreshed from the new offer.
	/// </summary>
	void updateSpecialOffers(bool netStatusChanged)
	{
		SpecialOffer offSlot0 = SpecialOfferManager.SPOFFER(0);
		
		sTimeInfo sTI = Util.getRemainigTime(offSlot0.timer, eTimeOffSet.Hour, GameBalance.SpecialOfferTimeLimitsInHour[0]);
		
		if(netActivated)
		{		
			if(offerEnabled[0]) 
			{	
				if(!sTI.timeIsElapsed())
				{
					if(netStatusChanged)
						setDealBtns(offSlot0, eOfferState.Active);
					else
						buttonLbls[0].text = sTI.timeInStr;
				}
				else
				{
					setDealBtns(offSlot0, eOfferState.NoActivatedYet);
					
                    offSlot0.progress = -1; // not activated yet
					offerEnabled[0] = false;
					User.Instance.remSpecialOffer(offSlot0);
					
					SpecialOfferManager.Instance.generateNewOffer(eSpecialOffer.SmallOffer);
					SpecialOfferManager.Instance.setUserData();
					User.Instance.saveData();
					
					// The offer is fetched again because generateNewOffer replaces what SPOFFER(0)
					// returns.
					offSlot0 = SpecialOfferManager.SPOFFER(0);
					
					offerImgs[0].sprite = offerSprites[offSlot0.type];
					offerInfosLbls[0].text = SpecialOfferManager.getSpecialOfferBonusStr(offSlot0) + "\n" + SpecialOfferManager.getSpecialOfferDurationStr(offSlot0);
				}
			}
			else if(netStatusChanged)
				setDealBtns(offSlot0, eOfferState.NoActivatedYet);
		}
		else if(netStatusChanged)
			setDealBtns(offSlot0, eOfferState.NoWIFI);
		
		SpecialOffer offSlot1 = SpecialOfferManager.SPOFFER(1);
		
		if(netActivated)
		{	
			if(offerEnabled[1]) 
			{	
				sTI = Util.getRemainigTime(offSlot1.timer, eTimeOffSet.Hour, GameBalance.SpecialOfferTimeLimitsInHour[1]);
				
				if(!sTI.timeIsElapsed())
				{	
					if(netStatusChanged)
						setDealBtns(offSlot1, eOfferState.Active);
					else
						buttonLbls[1].text = sTI.timeInStr;
				}
				else
				{
					setDealBtns(offSlot1, eOfferState.NoActivatedYet);
					
                    offSlot1.progress = -1; // not activated yet
                    offerEnabled[1] = false;
					User.Instance.remSpecialOffer(offSlot1);
					
					SpecialOfferManager.Instance.generateNewOffer(eSpecialOffer.LargeOffer);
					
					offSlot1 = SpecialOfferManager.SPOFFER(1); // new offer
					setLargeOfferInfo(offSlot1);
					SpecialOfferManager.Instance.setUserData();
					User.Instance.saveData();
					
					offerImgs[1].sprite = offerSprites[offSlot1.type];
				}
			}
			else if(offSlot1.progress != -1)
			{
				setLargeOfferInfo(offSlot1);
                buttonLbls[1].text = "COMPLETE\n" + SpecialOfferManager.getRemainingMissions(offSlot1) + " MISSIONS";
				if(netStatusChanged)
					setDealBtns(offSlot1, eOfferState.InProgress);
			}
			else if(netStatusChanged)
				setDealBtns(offSlot1, eOfferState.NoActivatedYet);
		}
		else if(netStatusChanged)
		{
        	setDealBtns(offSlot1, eOfferState.NoWIFI);
		}
	}
	
	/// <summary>
	/// Builds the large offer info: bonus, colored mission requirement, then duration, one per
	/// line.
	/// </summary>
	void setLargeOfferInfo(SpecialOffer largeOffer)
	{
		string largeOfferInfoStr = SpecialOfferManager.getSpecialOfferBonusStr(largeOffer);
		
		largeOfferInfoStr += "\n" + Constants.COLORCODES[2] + "COMPLETE " + SpecialOfferManager.getRemainingMissions(largeOffer) + " MISSIONS TO ACTIVATE</color>";
		largeOfferInfoStr += "\n" + SpecialOfferManager.getSpecialOfferDurationStr(largeOffer);

		offerInfosLbls[1].text = largeOfferInfoStr;
	}
}
