using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The saved profile (JsonUtility). Lists and arrays are allocated here, because User.init fills
/// them right after new UserData(). Fields missing from an older save keep these defaults, and
/// User.checkData upgrades them by version.
/// </summary>
[System.Serializable]
public class UserData
{
	public int version;
	public int score;
	public int cash;
	public int lastSelectedVehicle;
	public int lastSelectedMap;
	public int lastSelectGameMode;
	public float distanceTaken;
	public float nextPartTime;

	public List<MapData> maps = new List<MapData>();
	public List<int> vehicles = new List<int>();
	public List<VehicleData> uniqueVehicles = new List<VehicleData>();
	public List<VehicleItemData> vItemDatas = new List<VehicleItemData>();

	public MissionData[] missions = new MissionData[3];
	/// <summary>
	/// Indexed by eMissionDifficulties.
	/// </summary>
	public int[] missionsCompleted = new int[3];

	public int lastCollectedDay;
	public long dailyBonusTimer;
	public int dailyBonusDayDiff;
	public List<int> bonusItems = new List<int>();

	public int graphicsQuality;
	public int controlMethod;
	public int speedMeasurement;
	/// <summary>
	/// One slot per Constants.eTutorial.
	/// </summary>
	public int[] tutorialsCompleted = new int[8];

	public int hiScore;
	public int hiScoreTwoWay;
	public List<HiScoreData> hiScoreDatas = new List<HiScoreData>();
	public int premiumUser;
	public int autoDetail;
	public float distToFreeVideo;
	public int ratingState;
	public long ratingTimer;
	public int missionBtnPressed;
	public int soundOn;
	public int musicOn;
	public List<SpecialOffer> specialOffers = new List<SpecialOffer>();
	public int timeTrialUnlockProgress;
	public int hiScoreTimeTrial;
	public int hiStage;
	public int featureShown;
}
