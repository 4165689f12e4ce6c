/*
 * Mission kinds numbered from zero, with Invalid at -1 below them.
 */
using UnityEngine;

public enum eMissionTypes
{
	Invalid = -1,
	Distance,
    FinishSession,
	ReachScore,
	TravelHighSpeed,
	CrashXTimes,
	CollectXCoins,
	PlayXRounds,
	TravelXMInTheSameLane,
	NearMissXCars,
    TravelXMOnHighSpeed,
    EvadeTheTrainsXTimes,
	EvadeTheCrossTrafficXTimes,
	DontCrash,
	CollectXCarPart,
	EvadeXRoadBlocks,
    CrashTrainsXTimes,
	CrashYCarXTimes,
    TravelOppositeLaneXSec,

	/// <summary>
	/// Max is 18, the number of mission kinds above Invalid.
	/// </summary>
	Max,
}
