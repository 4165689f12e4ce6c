/*
 * Keeps two special offers, a small one in slot 0 and a large one in slot 1. They sit behind a
 * lazily created singleton whose getter fills both slots on first access. Each offer discounts one
 * item type. The large offer only becomes usable once mission progress reaches a limit derived
 * from its bonus. Offers are replaced through generateNewOffer or upload, copied to the user with
 * setUserData, and read back by the static helpers and by getPriceBonus.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SpecialOfferManager
{
	/// <summary>
	/// Slot 0 holds the small offer and slot 1 the large one; the helpers below read slots without
	/// null checks, relying on init having filled both.
	/// </summary>
	private SpecialOffer[] specialOffers = new SpecialOffer[2];
	
	private static SpecialOfferManager _inst = null;
	public static SpecialOfferManager Instance {
		get {
			if (_inst == null) {
				_inst = new SpecialOfferManager();
				_inst.init();
			}
 
			return _inst;
		}
	}
	
	public void init()
	{
		generateNewOffer(eSpecialOffer.SmallOffer);
		generateNewOffer(eSpecialOffer.LargeOffer);
	}
	
	public void generateNewOffer(eSpecialOffer offer)
	{
		switch(offer)
		{
		case eSpecialOffer.SmallOffer:
			{
				// Collects every type index from 0 through CustomItems except the slot's current
				// type, so a regenerated offer always changes type; on the first call the slot is
				// null and all types qualify.
				List<int> offerTypeList = new List<int>();
				
				for(int i = 0; i <= (int)eSpecialOfferTypes.CustomItems; ++i)
				{
					if(specialOffers[0] == null || i != specialOffers[0].type)
					{
						offerTypeList.Add(i);
					}
				}
				
				specialOffers[0] = new SpecialOffer();
				specialOffers[0].reset();
				specialOffers[0].id = (int)offer;
				specialOffers[0].type = Util.randomElement(offerTypeList);
				// The small offer always gets the first bonus entry.
				specialOffers[0].bonus = GameBalance.SpecialOfferBonus[0];
			}
			break;
		case eSpecialOffer.LargeOffer:
			{
				List<int> offerTypeList = new List<int>();
				
				for(int i = 0; i <= (int)eSpecialOfferTypes.CustomItems; ++i)
				{
					if(specialOffers[1] == null || i != specialOffers[1].type)
					{
						offerTypeList.Add(i);
					}
				}
				specialOffers[1] = new SpecialOffer();
				specialOffers[1].reset();
				specialOffers[1].id = (int)offer;
				specialOffers[1].type = Util.randomElement(offerTypeList);
				
				// Random.Range with ints excludes the upper bound, so the large offer draws from
				// entries 1 to Length - 1 and never takes the small offer's entry 0.
				int targetIndex = UnityEngine.Random.Range(1, GameBalance.SpecialOfferBonus.Length);
				
				specialOffers[1].bonus = GameBalance.SpecialOfferBonus[targetIndex];
			}
			break;
		}
	}
	
	public void upload(SpecialOffer offer)
	{
		for(int i = 0; i < specialOffers.Length; ++i)
		{
			// Only the slot whose id matches is replaced; an offer with an id found in no slot is
			// ignored.
			if(specialOffers[i].id == offer.id)
			{
				specialOffers[i] = offer;
				break;
			}
		}
	}
	
	public void setUserData()
	{
		for(int i = 0; i < specialOffers.Length; ++i)
		{
			User.Instance.setSpecialOffer(specialOffers[i]);
		}
	}
		
	public void updateSpecialOffer(eSpecialOffer offer, int inc)
	{
		if(offer == eSpecialOffer.LargeOffer)
		{
			// The enum value doubles as the array index here, so LargeOffer's value must match its
			// slot.
			int index = (int)offer;
			
			// A progress of -1 marks the offer as switched off, so no progress is counted.
			if(specialOffers[index].progress != -1)
			{
				int missionLimit = GameBalance.getSpecialOfferMissionLimit(specialOffers[index].bonus);
				if(specialOffers[index].progress < missionLimit)
				{
					// Progress can overshoot: with a limit of 5, progress 4 and inc 2 it becomes
					// 6, resetTimer runs once, and later calls stop at the limit check.
					specialOffers[index].progress += inc;
					
					if(specialOffers[index].progress >= missionLimit)
					{
						specialOffers[index].resetTimer();
					}
				}
			}	
		}
	}
	
	public static SpecialOffer SPOFFER(int offer)
	{
		return offer >= 0 && offer < Instance.specialOffers.Length ? Instance.specialOffers[offer] : null;
	}
	
	public static string getSpecialOfferBonusStr(SpecialOffer offer)
	{
		string bonusStr = string.Empty;
		// Indexed by offer.type, so the names must follow the type order and types must stay
		// within 0 to 4.
		string[] typeNames = {"CAR", "MAP", "PAINTJOB", "RIM", "CUSTOM ITEM"};
		bonusStr = Constants.COLORCODES[1] + offer.bonus + "% OFF" + "</color>" + " ALL " + typeNames[offer.type] + " PRICES";
		return bonusStr;
	}
	
	public static string getSpecialOfferDurationStr(SpecialOffer offer)
	{
		string str = string.Empty;
		
		// The duration table is indexed by offer id, not by slot.
		int timeInHour = GameBalance.SpecialOfferTimeLimitsInHour[offer.id];
		
		str = "DURATION: " + Constants.COLORCODES[1] + timeInHour + (timeInHour == 1 ? "HOUR" : "HOURS") + "</color>";
		
		return str;
	}
	
	/// <summary>
	/// A small offer counts as enabled unless its progress is -1, a large offer only once progress
	/// reaches its mission limit, and any other id counts as enabled.
	/// </summary>
	public static bool isOfferEnabled(SpecialOffer offer)
	{
		if(offer.id == (int)eSpecialOffer.SmallOffer)
			return offer.progress != -1;
		if(offer.id == (int)eSpecialOffer.LargeOffer)
			return offer.progress >= GameBalance.getSpecialOfferMissionLimit(offer.bonus);
		
		return true;
	}
	
	/// <summary>
	/// Applies the same rules as isOfferEnabled, looked up by id on the singleton; returns false
	/// when no slot has the id or the id is neither offer.
	/// </summary>
	public static bool isOfferEnabledByID(eSpecialOffer offer)
	{
		for(int i = 0; i < Instance.specialOffers.Length; ++i)
		{
			if(Instance.specialOffers[i].id == (int)offer)
			{
				if(Instance.specialOffers[i].id == (int)eSpecialOffer.SmallOffer)
					return Instance.specialOffers[i].progress != -1;
				if(Instance.specialOffers[i].id == (int)eSpecialOffer.LargeOffer)
					return Instance.specialOffers[i].progress >= GameBalance.getSpecialOfferMissionLimit(Instance.specialOffers[i].bonus);
			}
		}
		
		return false;
	}
	
	public static int getOfferMissionLimit(SpecialOffer offer)
	{
		if(offer.id == (int)eSpecialOffer.LargeOffer)
			return GameBalance.getSpecialOfferMissionLimit(offer.bonus);
		return 0;
	}
	
	public static int getRemainingMissions(SpecialOffer offer)
	{
		if(offer.id == (int)eSpecialOffer.LargeOffer)
		{
			int missionLimit = GameBalance.getSpecialOfferMissionLimit(offer.bonus);
			// Negative progress counts as zero, so a limit of 5 with progress -1 leaves 5
			// missions; progress past the limit gives a negative result.
			int currentProgress = offer.progress >= 0 ? offer.progress : 0;
			return missionLimit - currentProgress;
		}
		return 0;
	}
	
	public int getPriceBonus(eSpecialOfferTypes offer)
	{
		// Bonuses stack: the price cutter's 50 and active offers of 10 and 30 on this type give 90.
		int result = User.Instance.hasBonusItem((int)StoreManager.eBonusItem.PriceCutter) ? 50 : 0;
		
		// Offer bonuses are added only while a network is reachable, whereas hasPriceBonus does
		// not check this.
		if(Util.isActivateNetworkConnection())
		{
			for(int i = 0; i < specialOffers.Length; ++i)
			{
				if(specialOffers[i].type == (int)offer && isOfferEnabled(specialOffers[i]) && specialOffers[i].isActive())
				{
					result += specialOffers[i].bonus;
				}
			}
		}
		
		return result;
	}
	
	public bool hasPriceBonus(eSpecialOfferTypes offer)
	{
		for(int i = 0; i < specialOffers.Length; ++i)
		{
			if(specialOffers[i].type == (int)offer && isOfferEnabled(specialOffers[i]) && specialOffers[i].isActive())
			{
				return true;
			}
		}
		
		return false;
	}
}
