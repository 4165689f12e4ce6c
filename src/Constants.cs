using UnityEngine;

/// <summary>
/// Shared enums, tables and store ids. Enums that index arrays, bits, layers or scenes keep
/// those numbers.
/// </summary>
public static class Constants
{
	public const string VERSION_CODE = "1";

	/// <summary>
	/// km/h to mph; also turns kilometres into miles.
	/// </summary>
	public const float KMH_TO_MILES = 0.621371f;

	/// <summary>
	/// Rich-text colour tags, closed by </color>: 0 green highlight, 1 yellow, 2 red warning.
	/// </summary>
	public static string[] COLORCODES = { "<color=#57F140FF>", "<color=#FFD800FF>", "<color=#FF3A3AFF>" };

	/// <summary>
	/// 0 in the menu scene, 1 in the race scene.
	/// </summary>
	public static float[] ShadowDistances = { 20f, 60f };

	/// <summary>
	/// The ad networks AdManager.init starts, in this order.
	/// </summary>
	public static eAds[] ADS = { eAds.ChartBoost, eAds.UnityAds, eAds.Admob };

	public enum eAds
	{
		ChartBoost,
		UnityAds,
		Admob
	}

	/// <summary>
	/// Shares its numbers with eControlMethod; stored in UserData.controlMethod.
	/// </summary>
	public enum eControl
	{
		Touch,
		Tilt
	}

	public enum eControlMethod
	{
		TOUCH = (int)eControl.Touch
	}

	/// <summary>
	/// Bit flags of UserData.featureShown.
	/// </summary>
	public enum eFeatureShowed
	{
		Customization = 1,
		CustomCategories = 2
	}

	/// <summary>
	/// Stored by User.setGameMode, so it follows eGameModes.
	/// </summary>
	public enum eGameModeType
	{
		TimeChallenge = (int)eGameModes.TimeChallenge
	}

	/// <summary>
	/// The quality level indices of QualitySettings.
	/// </summary>
	public enum eGraphicsQuality
	{
		Low,
		Med,
		High
	}

	/// <summary>
	/// Unity layer numbers that the scene objects carry.
	/// </summary>
	public enum eLayers
	{
		TrafficVehicles = 8,
		Train = 9,
		RoadObject = 10,
		Part = 11
	}

	/// <summary>
	/// UserData.speedMeasurement: 0 is km, anything else miles.
	/// </summary>
	public enum eMeasureType
	{
		eMT_KM = 0
	}

	public enum eSpeedMeasurement
	{
		MPH = 1
	}

	/// <summary>
	/// Indexes Storage.pickableObjects.
	/// </summary>
	public enum ePickableObjects
	{
		Coin,
		VehiclePart,
		MapPart
	}

	/// <summary>
	/// Reason passed to RatingManager.showRatingGUI; the main menu passes 0.
	/// </summary>
	public enum eRating
	{
		UnlockCar = 1
	}

	/// <summary>
	/// The "RewardType" PlayerPrefs value read by AdManager.onFinishedVideoAd; 0 is none pending.
	/// </summary>
	public enum eVideoRewards
	{
		DoubleReward = 1,
		FreeCoin,
		DoubleDailyBonus,
		SmallOffer,
		LargeOffer,
		Revive
	}

	public enum eRewardType
	{
		coins = (int)eVideoRewards.FreeCoin
	}

	/// <summary>
	/// Build indices of the scenes.
	/// </summary>
	public enum eSceneIndex
	{
		eSI_MenuScene = 1,
		eSI_CarSelectScene = 2
	}

	/// <summary>
	/// Map ids; 0 is the map every player starts with.
	/// </summary>
	public enum eThemes
	{
		Earth = 0
	}

	/// <summary>
	/// Indexes UserData.tutorialsCompleted. User.checkData marks 6 and 7 (the race control hints)
	/// done for saves of version 10 and older.
	/// </summary>
	public enum eTutorial
	{
		FirstCarPurchase,
		SwitchCar,
		SwitchCategory,
		PremiumCar,
		Part,
		Shop,
		Hud_Tilt,
		Hud_Touch
	}

	public enum eUserNoPremium
	{
		NOT_PREMIUM = 0
	}

	/// <summary>
	/// Item ids of VehicleItemData.item: the regular paint job and the three Easter custom items.
	/// </summary>
	public enum eVehicleAttachItems
	{
		REGULAR_PJ = (int)ePaintJobs.Paint_A,
		EASTER_BUNNY_HAT = (int)eUniqueItem.EasterEars_Top,
		EASTER_EGG_RIM = (int)eUniqueItem.EasterEgg_Back,
		EASTER_PJ = (int)eUniqueItem.EasterNose_Hood
	}

	/// <summary>
	/// VehicleItemData.isAttached; a custom item stores its slot (> 0) there instead of ATTACH.
	/// </summary>
	public enum eVehicleItemAttach
	{
		DETACH = 0,
		ATTACH = 1
	}

	private static PlayerVehicle.eVehicle[] iapVehicles = {
		PlayerVehicle.eVehicle.Charger,
		PlayerVehicle.eVehicle.F1,
		PlayerVehicle.eVehicle.FireTruck,
		PlayerVehicle.eVehicle.Pagani,
		PlayerVehicle.eVehicle.BT57
	};

	private static string[] vehicleIAPs = {
		"com.galnodex.car_rammer",
		"com.galnodex.car_racecar",
		"com.galnodex.car_firetruck",
		"com.galnodex.car_blur",
		"com.galnodex.car_hermes"
	};

	/// <summary>
	/// Indexed by map id; map 0 is free.
	/// </summary>
	private static string[] mapIAPs = {
		string.Empty,
		"com.galnodex.map_desert",
		"com.galnodex.map_mountain",
		"com.galnodex.map_arctic"
	};

	private static string[] consumableIAPs = {
		"com.galnodex.small_coin_pack",
		"com.galnodex.medium_coin_pack",
		"com.galnodex.large_coin_pack"
	};

	public static string getVehicleIAP(int vehID)
	{
		for(int i = 0; i < iapVehicles.Length; i++)
		{
			if((int)iapVehicles[i] == vehID)
				return vehicleIAPs[i];
		}
		return string.Empty;
	}

	public static int getVehicleIDByIAP(string item)
	{
		for(int i = 0; i < vehicleIAPs.Length; i++)
		{
			if(vehicleIAPs[i] == item)
				return (int)iapVehicles[i];
		}
		return -1;
	}

	public static string getMapIAP(int mapID)
	{
		return mapID > 0 && mapID < mapIAPs.Length ? mapIAPs[mapID] : string.Empty;
	}

	public static int getMapIDByIAP(string item)
	{
		for(int i = 1; i < mapIAPs.Length; i++)
		{
			if(mapIAPs[i] == item)
				return i;
		}
		return -1;
	}

	public static bool isConsumableItem(string item)
	{
		for(int i = 0; i < consumableIAPs.Length; i++)
		{
			if(consumableIAPs[i] == item)
				return true;
		}
		return false;
	}

	/// <summary>
	/// gameMode is the per-map score slot: 0 one way, 1 two way, 2 time challenge.
	/// </summary>
	public static string getLeaderboardID(int gameMode, int mapId)
	{
		return "LEADERBOARD_ID_PLACEHOLDER_" + gameMode + "_" + mapId;
	}
}
