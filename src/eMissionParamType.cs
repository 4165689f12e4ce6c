using UnityEngine;

/// <summary>
/// For each mission type we will have one or more of these param types.
/// </summary>
public enum eMissionParamType
{
	/// <summary>
	/// Invalid is -1, so valid params run from Distance (0) to OppositeLaneDistance (18).
	/// </summary>
	Invalid = -1,
	Distance,
	DistanceMin,
	DistanceMax,
	DistanceOnHiSpeed,
	Score,
	Time,
	HiSpeedTime,
	Crash,
	Coins,
	Round,
	SameLaneDistance,
	NearMiss,
	TrainEvaded,
	CrossVehicleEvaded,
	CarParts,
	RoadBlocksEvaded,
	TrainCrash,
	CarType,
	OppositeLaneDistance,
}
