/*
 * Holds the fixed mission definitions as one static array of 27 entries, nine per difficulty in
 * the order easy, medium, hard, and gives access by array position through MS. MissionManager
 * picks candidates from this table by difficulty and rebuilds saved missions from it, so each
 * entry is both the template that new missions copy and the lookup target for a stored ID.
 */
using UnityEngine;

/// <summary>
/// The mission table. IDs run from 1 in table order, so mission ID is missionDatas[ID - 1].
/// missionParams holds the targets in the slots that each Mission subclass reads; CrashYCarXTimes
/// keeps the car type (AIVehicle.eAIVehicle) in slot 0 and the crash count in slot 1, FinishSession
/// the minimum and maximum distance in slots 0 and 1. Reward 0 is a car part, 1 a map part, more is
/// coins. Each difficulty has at least six missions, so three slots and a reroll that avoids them
/// always leave one to choose.
/// </summary>
public static class MissionDatas
{
	/// <summary>
	/// Each entry gives ID, type, title, description, reward, three target params and difficulty,
	/// then a flag that is true on 17 (near miss 10 cars in one round) and false on 5 (near miss 5
	/// cars overall). An entry must stay at position ID - 1, because a saved profile stores only
	/// the ID and is mapped back through that index, so inserting or reordering entries would load
	/// different missions. As a worked reward, mission 3 with 0 gives a car part, 7 with 1 a map
	/// part, and 1 with 200 gives 200 coins.
	/// </summary>
	public static Mission[] missionDatas = new Mission[]{
		//easy
		new Mission(1, eMissionTypes.Distance, "DISTANCE", "DRIVE 1000 M IN ONE ROUND", 200, new float[]{1000, 0, 0}, eMissionDifficulties.Easy, true),
		new Mission(2, eMissionTypes.ReachScore, "SCORE", "SCORE 5000 POINTS IN ONE ROUND", 200, new float[]{5000, 0, 0}, eMissionDifficulties.Easy, true),
		new Mission(3, eMissionTypes.PlayXRounds, "ROUNDS", "PLAY 3 ROUNDS", 0, new float[]{3, 0, 0}, eMissionDifficulties.Easy, false),
		new Mission(4, eMissionTypes.CrashXTimes, "CRASH", "CRASH 3 TIMES", 150, new float[]{3, 0, 0}, eMissionDifficulties.Easy, false),
		new Mission(5, eMissionTypes.NearMissXCars, "NEAR MISS", "NEAR MISS 5 CARS", 250, new float[]{5, 0, 0}, eMissionDifficulties.Easy, false),
		new Mission(6, eMissionTypes.TravelHighSpeed, "HIGH SPEED", "DRIVE AT HIGH SPEED FOR 20 SECONDS IN ONE ROUND", 200, new float[]{20, 0, 0}, eMissionDifficulties.Easy, true),
		new Mission(7, eMissionTypes.CollectXCoins, "COINS", "COLLECT 200 COINS", 1, new float[]{200, 0, 0}, eMissionDifficulties.Easy, false),
		new Mission(8, eMissionTypes.DontCrash, "NO CRASH", "DRIVE FOR 60 SECONDS WITHOUT CRASHING", 250, new float[]{60, 0, 0}, eMissionDifficulties.Easy, true),
		new Mission(9, eMissionTypes.TravelXMInTheSameLane, "SAME LANE", "DRIVE 300 M IN THE SAME LANE", 200, new float[]{300, 0, 0}, eMissionDifficulties.Easy, true),
		//medium
		new Mission(10, eMissionTypes.Distance, "DISTANCE", "DRIVE 10000 M IN TOTAL", 0, new float[]{10000, 0, 0}, eMissionDifficulties.Medium, false),
		new Mission(11, eMissionTypes.FinishSession, "FINISH", "CRASH BETWEEN 1000 M AND 1500 M", 500, new float[]{1000, 1500, 0}, eMissionDifficulties.Medium, true),
		new Mission(12, eMissionTypes.TravelXMOnHighSpeed, "HIGH SPEED", "DRIVE 1500 M AT HIGH SPEED IN ONE ROUND", 400, new float[]{1500, 0, 0}, eMissionDifficulties.Medium, true),
		new Mission(13, eMissionTypes.EvadeXRoadBlocks, "ROAD BLOCKS", "EVADE 20 ROAD BLOCKS", 1, new float[]{20, 0, 0}, eMissionDifficulties.Medium, false),
		new Mission(14, eMissionTypes.CollectXCarPart, "CAR PARTS", "COLLECT 2 CAR PARTS", 500, new float[]{2, 0, 0}, eMissionDifficulties.Medium, false),
		new Mission(15, eMissionTypes.EvadeTheCrossTrafficXTimes, "CROSS TRAFFIC", "EVADE 5 CROSS TRAFFIC CARS", 400, new float[]{5, 0, 0}, eMissionDifficulties.Medium, false),
		new Mission(16, eMissionTypes.CrashYCarXTimes, "DUMP TRUCK", "CRASH INTO A DUMP TRUCK", 0, new float[]{(int)AIVehicle.eAIVehicle.DumpTruck, 1, 0}, eMissionDifficulties.Medium, true),
		new Mission(17, eMissionTypes.NearMissXCars, "NEAR MISS", "NEAR MISS 10 CARS IN ONE ROUND", 500, new float[]{10, 0, 0}, eMissionDifficulties.Medium, true),
		new Mission(18, eMissionTypes.ReachScore, "SCORE", "SCORE 50000 POINTS IN TOTAL", 1, new float[]{50000, 0, 0}, eMissionDifficulties.Medium, false),
		//hard
		new Mission(19, eMissionTypes.EvadeTheTrainsXTimes, "TRAINS", "EVADE 5 TRAINS", 1, new float[]{5, 0, 0}, eMissionDifficulties.Hard, false),
		new Mission(20, eMissionTypes.CrashTrainsXTimes, "TRAIN CRASH", "CRASH INTO A TRAIN 2 TIMES", 800, new float[]{2, 0, 0}, eMissionDifficulties.Hard, false),
		new Mission(21, eMissionTypes.TravelOppositeLaneXSec, "OPPOSITE LANE", "DRIVE IN THE OPPOSITE LANE FOR 30 SECONDS IN ONE ROUND", 0, new float[]{30, 0, 0}, eMissionDifficulties.Hard, true),
		new Mission(22, eMissionTypes.Distance, "DISTANCE", "DRIVE 5000 M IN ONE ROUND", 1000, new float[]{5000, 0, 0}, eMissionDifficulties.Hard, true),
		new Mission(23, eMissionTypes.FinishSession, "FINISH", "CRASH BETWEEN 3000 M AND 3500 M", 1000, new float[]{3000, 3500, 0}, eMissionDifficulties.Hard, true),
		new Mission(24, eMissionTypes.DontCrash, "NO CRASH", "DRIVE FOR 180 SECONDS WITHOUT CRASHING", 0, new float[]{180, 0, 0}, eMissionDifficulties.Hard, true),
		new Mission(25, eMissionTypes.TravelXMInTheSameLane, "SAME LANE", "DRIVE 1000 M IN THE SAME LANE", 1, new float[]{1000, 0, 0}, eMissionDifficulties.Hard, true),
		new Mission(26, eMissionTypes.CrashYCarXTimes, "TANK TRUCK", "CRASH INTO A TANK TRUCK", 800, new float[]{(int)AIVehicle.eAIVehicle.Truck_A_Tank, 1, 0}, eMissionDifficulties.Hard, true),
		new Mission(27, eMissionTypes.TravelHighSpeed, "HIGH SPEED", "DRIVE AT HIGH SPEED FOR 90 SECONDS IN ONE ROUND", 1000, new float[]{90, 0, 0}, eMissionDifficulties.Hard, true),
	};

	/// <summary>
	/// Takes a zero-based position, not a mission ID: MS(0) returns mission 1 and MS(26) returns
	/// mission 27, while 27 or a negative index throws IndexOutOfRangeException.
	/// </summary>
	public static Mission MS(int idx)
	{
		// Returns the table entry itself, so any change made through it alters the template that
		// later missions are created from.
		return missionDatas[idx];
	}
}
