using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazy singleton holding the three active missions, each an instance of the Mission subclass of
/// its type, copied from its MissionDatas entry. The constructor does not touch User, so User can
/// fill the slots while it loads (generateMission for a new profile, setMissionDatas for a saved
/// one).
/// </summary>
public class MissionManager {

	public Mission[] missions = new Mission[3];

	private static MissionManager _instance = null;
	public static MissionManager Instance {
		get {
			if(_instance == null) {
				_instance = new MissionManager();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Fills slot idx with a new mission that no slot holds. isInit is set while a new profile is
	/// built: the slots from idx on are filled next, so only the ones before idx are avoided.
	/// </summary>
	public void generateMission(int idx, bool isInit) {
		generateMission(idx, null, isInit);
	}

	/// <summary>
	/// As above, also avoiding the missions in history (the reroll). With at least six missions
	/// per difficulty, the three slots and a history of three leave a candidate.
	/// </summary>
	public void generateMission(int idx, Mission[] history, bool isInit) {
		eMissionDifficulties diff = getNextDifficulty();
		List<Mission> candidates = new List<Mission>();
		for(int i = 0; i < MissionDatas.missionDatas.Length; ++i) {
			Mission md = MissionDatas.missionDatas[i];
			if(md.difficulty == diff && !isMissionUsed(md.ID, idx, history, isInit)) {
				candidates.Add(md);
			}
		}

		missions[idx] = createMission(candidates[Random.Range(0, candidates.Count)]);
	}

	/// <summary>
	/// A copy of the slots, so it still holds the old missions while a reroll replaces them.
	/// </summary>
	public Mission[] getMissionHistory() {
		return (Mission[])missions.Clone();
	}

	public void sendEvent(eMissionParamType type, float value) {
		sendEvent(type, value, true);
	}

	public void sendEvent(eMissionParamType type, float value, bool isAdditive) {
		for(int i = 0; i < missions.Length; ++i) {
			missions[i].updateMissionParam(type, value, isAdditive);
		}
	}

	public void sendEvent(eMissionParamType type1, float value1, eMissionParamType type2, float value2) {
		sendEvent(type1, value1);
		sendEvent(type2, value2);
	}

	/// <summary>
	/// Ends a round: one-session missions that did not complete start again, and the user's mission
	/// data takes the progress of every slot.
	/// </summary>
	public void updateMissions() {
		for(int i = 0; i < missions.Length; ++i) {
			if(missions[i].isOneSession && !missions[i].isCompleted()) {
				missions[i].resetParams();
			}

			MissionData md = new MissionData();
			md.mID = missions[i].ID;
			md.mParams = missions[i].missionParams;
			User.Instance.setMissionData(i, md);
		}
	}

	public string getMissionProgressStr(int idx) {
		return missions[idx].getProgressStr();
	}

	/// <summary>
	/// Stores slot idx's mission in the user's profile with no progress. The slot's own mission is
	/// stored, whether mission is the one it replaced or the new one.
	/// </summary>
	public void updateUserMissionData(int idx, Mission mission) {
		MissionData md = new MissionData();
		md.mID = missions[idx].ID;
		User.Instance.setMissionData(idx, md, true);
	}

	/// <summary>
	/// Rebuilds the slots from a loaded profile. Each mission shares its params with its
	/// MissionData, so progress made later is in the profile too.
	/// </summary>
	public void setMissionDatas(MissionData[] datas) {
		for(int i = 0; i < missions.Length; ++i) {
			missions[i] = createMission(MissionDatas.missionDatas[datas[i].mID - 1]);
			missions[i].setMissionData(datas[i]);
		}
	}

	/// <summary>
	/// Hard once HardMissionRequirement medium missions are completed, with HardMissionChance
	/// percent; else Medium once MediumMissionRequirement easy ones are, with MediumMissionChance
	/// percent; else Easy.
	/// </summary>
	eMissionDifficulties getNextDifficulty() {
		if(User.Instance.getCompletedMissionByDiff(eMissionDifficulties.Medium) >= GameBalance.HardMissionRequirement
			&& Random.Range(0, 100) < GameBalance.HardMissionChance) {
			return eMissionDifficulties.Hard;
		}
		if(User.Instance.getCompletedMissionByDiff(eMissionDifficulties.Easy) >= GameBalance.MediumMissionRequirement
			&& Random.Range(0, 100) < GameBalance.MediumMissionChance) {
			return eMissionDifficulties.Medium;
		}
		return eMissionDifficulties.Easy;
	}

	bool isMissionUsed(int id, int idx, Mission[] history, bool isInit) {
		for(int i = 0; i < missions.Length; ++i) {
			if((i < idx || !isInit) && missions[i] != null && missions[i].ID == id) {
				return true;
			}
		}
		if(history != null) {
			for(int i = 0; i < history.Length; ++i) {
				if(history[i] != null && history[i].ID == id) {
					return true;
				}
			}
		}
		return false;
	}

	Mission createMission(Mission m) {
		switch(m.type) {
		case eMissionTypes.Distance: return new DistanceMission(m);
		case eMissionTypes.FinishSession: return new FinishSession(m);
		case eMissionTypes.ReachScore: return new HighScoreMission(m);
		case eMissionTypes.TravelHighSpeed: return new HighSpeedMission(m);
		case eMissionTypes.CrashXTimes: return new CrashXTimes(m);
		case eMissionTypes.CollectXCoins: return new CollectXCoins(m);
		case eMissionTypes.PlayXRounds: return new PlayXRounds(m);
		case eMissionTypes.TravelXMInTheSameLane: return new TravelXMInTheSameLane(m);
		case eMissionTypes.NearMissXCars: return new NearMissXCars(m);
		case eMissionTypes.TravelXMOnHighSpeed: return new TravelXMOnHighSpeed(m);
		case eMissionTypes.EvadeTheTrainsXTimes: return new EvadeTheTrainsXTimes(m);
		case eMissionTypes.EvadeTheCrossTrafficXTimes: return new EvadeTheCrossTrafficXTimes(m);
		case eMissionTypes.DontCrash: return new DontCrash(m);
		case eMissionTypes.CollectXCarPart: return new CollectXCarPart(m);
		case eMissionTypes.EvadeXRoadBlocks: return new EvadeXRoadBlocks(m);
		case eMissionTypes.CrashTrainsXTimes: return new CrashTrainsXTimes(m);
		case eMissionTypes.CrashYCarXTimes: return new CrashYCarXTimes(m);
		case eMissionTypes.TravelOppositeLaneXSec: return new TravelOppositeLaneXSec(m);
		}
		return new Mission(m);
	}
}
