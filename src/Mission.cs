/*
 * Holds one mission's progress in up to three float slots and checks it against target values
 * stored in MissionDatas.missionDatas, indexed by ID minus one. Each subclass is built from a
 * template Mission through the copy constructor, whose call to setMissionParamsType runs the
 * subclass override to tag which event type feeds each slot and to set type. Game code reports
 * events through updateMissionParam, which finds the slot whose tag matches. isCompleted compares
 * slots with the targets and latches the result in _isCompleted, and getProgressStr formats the
 * remaining amount and reward for display.
 */
using UnityEngine;

public class Mission
{
	//max mission params count
	public const int eMaxMissionParams = 3;
	
	/// <summary>
	/// Replaced by each subclass's setMissionParamsType; the parameterless constructor leaves it
	/// Invalid.
	/// </summary>
	public eMissionTypes type = eMissionTypes.Invalid;
	
	//ID
	public int ID = 0;
	
	public string name = string.Empty,
	//mission description
		description = string.Empty;
	
	//the reward for performing the task: 1 = map part, 0 = car part, otherwise coins
	public int reward = 0;
	
	//mission params
	public float[] missionParams = new float[eMaxMissionParams]{0,0,0};
	
	//param types
	protected eMissionParamType[] paramTypes = new eMissionParamType[eMaxMissionParams]{eMissionParamType.Invalid,eMissionParamType.Invalid,eMissionParamType.Invalid};
	
	//difficulty level
	public eMissionDifficulties difficulty = eMissionDifficulties.Easy;
	
	//completed
	protected bool _isCompleted = false;
	
	/// <summary>
	/// Reads and writes the latch directly, without the target comparison that isCompleted()
	/// performs.
	/// </summary>
	public bool IsCompleted {
		get {
			return _isCompleted;
		}
		set {
			_isCompleted = value;
		}
	}
	
	//is this a one time mission?
	public bool isOneSession = true;
	
	bool _isRewarded = false;
	
	public bool isRewarded {
		get {
			return _isRewarded;
		}
		set {
			_isRewarded = value;
		}
	}
	
	//constructor
	public Mission(int id, eMissionTypes t,string n, string desc, int reward, float[] mParams, 
					eMissionDifficulties diff, bool oneSession = true)
	{
		ID = id;
		type = t;
		name = n;
		description = desc;
		this.reward = reward;
		// Stores the caller's array itself, so later progress writes also change that array; the
		// update loops index slots 0 to 2, so it needs at least three entries.
		missionParams = mParams;
		
		difficulty = diff;
		isOneSession = oneSession;
		
		// Virtual call that runs the subclass override, which fills paramTypes and may overwrite
		// the type set above; paramTypes already holds its initializer array at this point.
		setMissionParamsType();
	}
	
	//copy contructor
	public Mission(Mission m)
	{
		ID = m.ID;
		type = m.type;
		name = m.name;
		description = m.description;
		reward = m.reward;
		isOneSession = m.isOneSession;
		// The copy starts with all progress slots zeroed in its own array; the template's
		// progress, completed and rewarded state are not carried over.
		resetParams();
		setMissionParamsType();
		difficulty = m.difficulty;
	}
	
	//constructor
	public Mission()
	{
		type = eMissionTypes.Invalid;
	}
	
	//get reward
	public string getRewardStr()
	{
		// Reward 1 gives "MAP PART", 0 gives "CAR PART", and any other amount such as 250 gives "
		// o 250".
		return reward == 1 ? "MAP PART" : reward == 0 ? "CAR PART" : " o " + reward;
	}
	
	
	//get progress string
	public virtual string getProgressStr()
	{
		// Target for slot 0 minus progress; with target 500 and progress 120 the text is "(380 TO
		// GO) " followed by the reward.
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		// Clamps so an overshot counter shows 0 rather than a negative amount.
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}

	
	
	//is mission completed
	public virtual bool isCompleted()
	{
		// Once latched, later progress changes or resets of missionParams do not clear it.
		if(_isCompleted) 
		{
			return true;
		}
		
		// Only slot 0 decides completion in the base class; the assignment both latches and
		// returns true.
		if(missionParams[0] >= MissionDatas.missionDatas[ID - 1].missionParams[0])
		{
			return _isCompleted = true;
		}
		
		return false;
	}
	
	//overridden in subclasses
	protected virtual void setMissionParamsType()
	{
		
	}
	
	//set mission data
	public void setMissionData(MissionData md)
	{
		// Shares md.mParams rather than copying it, so progress written here and later resetParams
		// calls act on the MissionData's array too.
		missionParams = md.mParams;
	}
	
	//update param
	public virtual void updateMissionParam(eMissionParamType pt, float p, bool isAdditive = true)
	{
		// Completed missions ignore further events, which keeps counters from moving after the
		// latch.
		if(isCompleted()) return;
		
		for(int i = 0; i < eMaxMissionParams; ++i)
		{
			// Only the first slot tagged with pt is updated, because of the break below.
			if(paramTypes[i] == pt)
			{
				// Additive updates stop once a slot reaches its target but can overshoot on the
				// last step: target 10, progress 9 and p 5 give 14.
				if(isAdditive && MissionDatas.missionDatas[ID - 1].missionParams[i] > missionParams[i])
				{
					missionParams[i] += p;
				}
				else if(!isAdditive)
				{
					// Non-additive updates overwrite the slot even past the target.
					missionParams[i] = p;
				}
				
				break;
			}
		}
	}
	
	public void resetParams()
	{
		// Writes zeros into whatever array missionParams currently refers to, including one shared
		// through setMissionData.
		for(int i = 0; i < Mission.eMaxMissionParams; ++i)
		{
			missionParams[i] = 0;
		}
	}
	
}


/// <summary>
/// Like the other single-slot subclasses below, it only tags slot 0 and keeps the base update and
/// completion logic.
/// </summary>
public class DistanceMission : Mission
{
	public DistanceMission(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Distance;
		type = eMissionTypes.Distance;
	}
}


/// <summary>
/// Uses three slots: a minimum in slot 0, a maximum in slot 1, and a crash value in slot 2.
/// </summary>
public class FinishSession : Mission
{
	public FinishSession(Mission m)
		:base(m)
	{
	}
	
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[1] - missionParams[1];
		if(remaining < 0)	remaining = 0;
		// Shows only the reward text, with no remaining amount.
		return string.Empty + getRewardStr();
	}
	
	
	//is mission completed
	public override bool isCompleted()
	{
		if(_isCompleted) 
		{
			return true;
		}
		
		// With targets 1000 and 1500, progress 1200, slot 1 at 1400 and crash 1 completes; slot 1
		// at 1600 does not.
		if(missionParams[2] >= 1 && missionParams[0] >= MissionDatas.missionDatas[ID - 1].missionParams[0] && missionParams[1] <= MissionDatas.missionDatas[ID - 1].missionParams[1])
		{
			return _isCompleted = true;
		}
		
		return false;
	}
	
	//set param types
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.DistanceMin;
		paramTypes[1] = eMissionParamType.DistanceMax;
		paramTypes[2] = eMissionParamType.Crash;
		
		type = eMissionTypes.FinishSession;
	}
	
	//update param
	public override void updateMissionParam(eMissionParamType pt, float p, bool isAdditive = true)
	{
		if(isCompleted()) return;
		
		for(int i = 0; i < eMaxMissionParams; ++i)
		{
			if(paramTypes[i] == pt)
			{
				switch(pt)
				{
				
				
				// Crash values always overwrite the slot, whether or not isAdditive is set.
				case eMissionParamType.Crash:
					missionParams[i] = p;
					break;
				
				default:
					if(isAdditive && MissionDatas.missionDatas[ID - 1].missionParams[i] > missionParams[i])
					{
						missionParams[i] += p;
					}
					else if(!isAdditive)
					{
						missionParams[i] = p;
					}
					break;
				}
				
				
				break;
			}
		}
	}
	
}

public class HighScoreMission : Mission
{
	public HighScoreMission(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Score;
		type = eMissionTypes.ReachScore;
	}
}


public class HighSpeedMission : Mission
{
	public HighSpeedMission(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.HiSpeedTime;
		type = eMissionTypes.TravelHighSpeed;
	}
}


public class CrashXTimes : Mission
{
	public CrashXTimes(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Crash;
		type = eMissionTypes.CrashXTimes;
	}
}


public class CollectXCoins : Mission
{
	public CollectXCoins(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Coins;
		type = eMissionTypes.CollectXCoins;
	}
}


public class PlayXRounds : Mission
{
	public PlayXRounds(Mission m)
		:base(m)
	{
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Round;
		type = eMissionTypes.PlayXRounds;
	}
}


/// <summary>
/// Its getProgressStr builds the same slot-0 text as the base version, as do the similar overrides
/// below except CrashYCarXTimes, which reads slot 1.
/// </summary>
public class TravelXMInTheSameLane : Mission
{
	public TravelXMInTheSameLane(Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.SameLaneDistance;
		type = eMissionTypes.TravelXMInTheSameLane;
	}
}


public class NearMissXCars : Mission
{
	public NearMissXCars(Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.NearMiss;
		type = eMissionTypes.NearMissXCars;
	}
}


public class TravelXMOnHighSpeed  : Mission
{
	public TravelXMOnHighSpeed(Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.DistanceOnHiSpeed;
		type = eMissionTypes.TravelXMOnHighSpeed;
	}
}

public class EvadeTheTrainsXTimes  : Mission
{
	public EvadeTheTrainsXTimes (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.TrainEvaded;
		type = eMissionTypes.EvadeTheTrainsXTimes;
	}
}

public class EvadeTheCrossTrafficXTimes  : Mission
{
	public EvadeTheCrossTrafficXTimes (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.CrossVehicleEvaded;
		type = eMissionTypes.EvadeTheCrossTrafficXTimes;
	}
}

public class DontCrash : Mission
{
	public DontCrash (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.Time;
		type = eMissionTypes.DontCrash;
	}
}

public class CollectXCarPart  : Mission
{
	public CollectXCarPart (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.CarParts;
		type = eMissionTypes.CollectXCarPart;
	}
}

public class EvadeXRoadBlocks  : Mission
{
	public EvadeXRoadBlocks (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.RoadBlocksEvaded;
		type = eMissionTypes.EvadeXRoadBlocks;
	}
}

public class CrashTrainsXTimes  : Mission
{
	public CrashTrainsXTimes (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.TrainCrash;
		type = eMissionTypes.CrashTrainsXTimes;
	}
}

/// <summary>
/// Counts crashes only after a vehicle type matching the target has been recorded in slot 0;
/// completion and progress text use slot 1.
/// </summary>
public class CrashYCarXTimes  : Mission
{
	public CrashYCarXTimes (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[1] - missionParams[1];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	//is mission completed
	public override bool isCompleted()
	{
		if(_isCompleted) 
		{
			return true;
		}
		
		if(missionParams[1] >= MissionDatas.missionDatas[ID - 1].missionParams[1])
		{
			return _isCompleted = true;
		}
		
		return false;
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.CarType;
		paramTypes[1] = eMissionParamType.Crash;
		
		type = eMissionTypes.CrashYCarXTimes;
	}
	
	//update param
	public override void updateMissionParam(eMissionParamType pt, float p, bool isAdditive = true)
	{
		if(isCompleted()) return;
		
		if(paramTypes[0] == pt)
		{
		
			// Slot 0 changes only on an exact match with the target value, so other reported types
			// leave it unchanged.
			if(MissionDatas.missionDatas[ID - 1].missionParams[0] ==p)
			{
				missionParams[0] = p;
			}
		}
		
		if(paramTypes[1] == pt)
		{
			// Crash events are dropped until slot 0 equals the target: with target type 3 and a
			// crash count of 5, crashes add to slot 1 only after type 3 was reported.
			if(MissionDatas.missionDatas[ID - 1].missionParams[0] !=  missionParams[0])
			{
				return;
			}
			
			//assigning
			if(isAdditive && MissionDatas.missionDatas[ID - 1].missionParams[1] > missionParams[1])
			{
				missionParams[1] += p;
			}
			else if(!isAdditive)
			{
				missionParams[1] = p;
			}
		}
		
	}
}

public class TravelOppositeLaneXSec  : Mission
{
	public TravelOppositeLaneXSec (Mission m)
		:base(m)
	{
	}
	
	//get progress string
	public override string getProgressStr()
	{
		float remaining = MissionDatas.missionDatas[ID - 1].missionParams[0] - missionParams[0];
		if(remaining < 0)	remaining = 0;
		return "(" + (int)remaining + " TO GO) " + getRewardStr();
	}
	
	protected override void setMissionParamsType()
	{
		//set param types
		paramTypes[0] = eMissionParamType.OppositeLaneDistance;
		type = eMissionTypes.TravelOppositeLaneXSec;
	}
}
