/*
 * Holds the game's tuning values as static fields and constants, and computes shop prices from
 * them. Each price method takes a base price from a table indexed by its argument, asks
 * SpecialOfferManager.Instance for a percentage bonus for that item category, and returns an
 * ItemPrice holding the base price, the discounted price and the bonus. The time challenge lookups
 * send out-of-range levels to the last table entry. The special-offer mission limit is found by
 * matching a bonus value in one array and reading the same position in a second array.
 */
using UnityEngine;

public static class GameBalance
{

    // 0 - LOW
    // 1 - MED
    // 2 - HIGH
    public static Constants.eGraphicsQuality defaultGraphQuality = Constants.eGraphicsQuality.Med;  //default = Med

    public static int[] DailyBonusRewards = { 500, 1500, 3000, -2, -4 };  //-2 - none, -4 - car
    public static int DailyBonusReward = 3000;

    public static int[] IAP_Packs = { 25000, 100000, 300000 };

    public const float DefaultNextPartTime = 40;     
    public const float NextPartTimeRandom = 10;     
    public const int DefaultCarPartChance = 60;     

    public const float PlayerCarSpeedMulInHUD = 5;

    public static int VideoAdRewardCash = 500;

    public static int[] difficultiesLimits = new int[] { 0, 1500, 3000 };
    public static int[] offSetZForRoadPatterns = new int[] { 500, 1600 };
    public static int[] offSetZForCrossTraffic = new int[] { 1000, 6100 };
    public static int[][] trafficDensities = new int[][] { new int[] { 30, 60 }, new int[] { 25, 45 }, new int[] { 20, 30 } };
    /// <summary>
    /// GameModeNames, GameModeScoreBonuses and GameModeRewardBonuses each have four entries in the
    /// same order, so one mode index reads all three.
    /// </summary>
    public static string[] GameModeNames = { "FREE RIDE", "ONE WAY", "TWO WAY", "TIME CHALLENGE" };
    public static int[] GameModeScoreBonuses = { 0, 0, 20, 0 };
    public static int[] GameModeRewardBonuses = { 0, 0, 20, 0 };
    public static int[][] themeBonuses = { new int[] { 1, 10 }, new int[] { 0, 10 }, new int[] { 2, 10 }, new int[] { 0, 10 } };
    public static int[] themePrices = { 0, 10000, 10000, 10000 };
    public static int[][] carCategoryBonuses = { new int[] { 0, 5 }, new int[] { 1, 10 }, new int[] { 2, 10 }, new int[] { 0, 5 }, new int[] { 2, 10 } };
    public static int[][] vehiclePerks = { new int[] { 0, 10 }, new int[] { 1, 20 }, new int[] { 2, 40 }, new int[] { 3, 1 } };

    public static int[] vehiclePrices = { 3000, 15000, 30000 };

    public const int MissionReRollPrice = 100;

    public const int MediumMissionRequirement = 5;
    public const int HardMissionRequirement = 5;

    public const int MediumMissionChance = 80;
    public const int HardMissionChance = 60;
		
	public const int roadPatternGenDist = 100;

    public const float NearMissDistance = 0.45f;
    public const float NearMissGUITime = 0.5f;
    public const float NearMissTimeLimit = 5;

    public const int BustedVehicleCrashReward = 100;
    public const int ReviveCashPrice = 100;
    public const int MinReviveDistance = 500;

    public const float ScoreDistanceMultiplier = 5;
    public const int ScoreNearMiss = 100;
    public const int ScoreNearMissMax = 1000;
    public const float ScoreHiSpeedMultiplier = 200;
    public const float ScoreIngameTimeMultiplier = 10;
    public const float RewardBaseMultiplier = 0.01f;
    public const float CoinTap = 0.6f;

    public const int StarterCoinReward = 3000;
    public const float HighSpeedLimit = 25;
	
	public const float TimeChallengeTimeLimit = 30;
    public const int ScoreTimeRemainedPerSec = 250;
    public const int TimeChallengeMaxLevel = 10;
	
	public const float eOfficialCarTimePeriodInSec =30;
    public static int[] OfficialCarGenDistance =  {0, 3500};
    public const int eOfficialCarSpawnChance = 30; 
    public const int eOfficialCarChanceAfterAccident = 30; 
    public const float eOfficialCarHUDTime = 2.5f;

    public const int eMissionsToUnlockTimeTrial = 15;
    public const int eCoinValue = 3;
    public static int[] SpecialOfferBonus = { 5, 10, 15, 20, 25, 30, 35 };
    public static int[] SpecialOfferMissionConditions = { 0, 5, 8, 11, 14, 17, 20 };
    public static int[] SpecialOfferTimeLimitsInHour = { 1, 24 };
    public const int eSpecialOfferReRollPrice = 100;
    /// <summary>
    /// Returns the first entry of offSetZForRoadPatterns, which is 500.
    /// </summary>
    public static int getOffSetZForRoadPatternsForInit()
    {
        return offSetZForRoadPatterns[0];
    }

    /* ITEM PRICES */

    public static ItemPrice getThemePrice(int mID)
    {
        int price = themePrices[mID];
		int bonus = SpecialOfferManager.Instance.getPriceBonus(eSpecialOfferTypes.Maps);
		// The bonus is a percentage, and RewardBaseMultiplier (0.01) turns it into a fraction. For
		// example, a price of 10000 with a bonus of 15 becomes 10000 * 0.85 = 8500. A bonus of 0
		// leaves the price unchanged.
		int discountedPrice = (int)System.Math.Round(price * (1-bonus*RewardBaseMultiplier));
		ItemPrice item = new ItemPrice(price, discountedPrice, bonus);
		return item;
    }

    public const float eInputBasicSteeringForce = 0.5f;
    
    /// <summary>
    /// Indexed by car class. The four entries make 0 to 3 the valid classes, and any other index
    /// throws IndexOutOfRangeException.
    /// </summary>
    static int[] paintJobPrices = { 600, 3000, 6000, 12000 };
    public static ItemPrice getPaintJobPrice(int carClass)
    {
        int price =  paintJobPrices[carClass];
		int bonus = SpecialOfferManager.Instance.getPriceBonus(eSpecialOfferTypes.PaintJobs);
		// Same discount formula as getThemePrice, using the PaintJobs offer bonus.
		int discountedPrice = (int)System.Math.Round(price * (1-bonus*RewardBaseMultiplier));
		ItemPrice item = new ItemPrice(price, discountedPrice, bonus);
		return item;
    }

    static int[] rimPrices = { 600, 3000, 6000, 12000 };

    public static ItemPrice getRimPrice(int carClass)
    {
        int price = rimPrices[carClass];
		int bonus = SpecialOfferManager.Instance.getPriceBonus(eSpecialOfferTypes.Rims);
		// Same discount formula as getThemePrice, using the Rims offer bonus.
		int discountedPrice = (int)System.Math.Round(price * (1-bonus*RewardBaseMultiplier));
		ItemPrice item = new ItemPrice(price, discountedPrice, bonus);
		return item;
    }

    /// <summary>
    /// Rows are indexed by zero-based slot and columns by the item offset from getCustomItemIdx.
    /// The rows have different lengths (6, 8 and 8), so the valid offsets depend on the slot.
    /// </summary>
    static int[][] customItemPrices = {
                                            new int[] {900, 1200,    900,   600, 1200, 1200},
                                            new int[] {600,  900,    900, 1200, 1200,  600, 600,  900},   
                                            new int[] {600,  900,   1200, 1200, 1200,  900, 900, 1200},   
                                    };
    /// <summary>
    /// Indexed by car class, and scales the base custom item price from customItemPrices.
    /// </summary>
    static float[] customItemPriceMultipliers = { 1, 5, 10, 20 };

    /// <summary>
    /// Converts the zero-based slot to eItemSlot by adding 1. It then subtracts the first unique
    /// item of that slot, giving the item's offset within its row. Any other slot returns 0.
    /// </summary>
    static int getCustomItemIdx(int slot, int item)
    {
        switch ((eItemSlot)(slot+1))
        {
            case eItemSlot.Hood:
                return item - (int)eUniqueItem.AirIntake_1_Hood;
            case eItemSlot.Top:
                return item - (int)eUniqueItem.Antenna_Top;
            case eItemSlot.Back:
                return item - (int)eUniqueItem.ExtraWheel_1_Back;
            default:
                break;
        }

        return 0;
    }

    public static ItemPrice getCustomItemPrice(int carClass, int slot, int item)
    {
        float mul = customItemPriceMultipliers[carClass];
        int idx = getCustomItemIdx(slot, item);

        // Example: carClass 2 gives a multiplier of 10, and slot 1 with offset 3 reads 1200, so
        // the price is 12000. The cast truncates any fraction.
        int price = (int)(customItemPrices[slot][idx] * mul);
		
		int bonus = SpecialOfferManager.Instance.getPriceBonus(eSpecialOfferTypes.CustomItems);
		int discountedPrice = (int)System.Math.Round(price * (1-bonus*RewardBaseMultiplier));
		ItemPrice itemPrice = new ItemPrice(price, discountedPrice, bonus);
		return itemPrice;
    }

    public const int TimeChallengeDefaultDist = 750;
    /// <summary>
    /// Both tables are indexed by level minus one. Their ten entries match TimeChallengeMaxLevel.
    /// </summary>
    static float[] TimeChallengeDistLimit = { 650, 690, 730, 750, 780, 810, 840, 890, 940, 1080 };
    static int[] TimeChallengeBaseReward = { 100, 200, 400, 600, 800, 1000, 1500, 2000, 2500, 3000 };

    public static float getTimeChallengeDistLimit(int level)
    {
        // Levels below 1 or above TimeChallengeMaxLevel fall back to the last entry. For example,
        // level 0 or level 11 gives 1080.
        if (level >= 1 && level <= TimeChallengeMaxLevel)
        {
            return TimeChallengeDistLimit[level - 1];
        }

        return TimeChallengeDistLimit[TimeChallengeDistLimit.Length-1];
    }

    public static int getTimeChallengeReward(int level)
    {
        // For example, level 3 reads index 2 and returns 400. Out-of-range levels return 3000, the
        // last entry.
        if (level >= 1 && level <= TimeChallengeMaxLevel)
        {
            return TimeChallengeBaseReward[level - 1];
        }

        return TimeChallengeBaseReward[TimeChallengeBaseReward.Length-1];
    }

    public static int getSpecialOfferMissionLimit(int bonus)
    {
        var length = SpecialOfferBonus.Length;
        // Linear search for an exact match. For example, bonus 15 is at index 2 and gives 8
        // missions. A bonus not in SpecialOfferBonus returns 0.
        for (var i=0 ; i<length ; ++i)
        {
            if (SpecialOfferBonus[i] == bonus)
                return SpecialOfferMissionConditions[i];
        }
        return 0;
    }
}
