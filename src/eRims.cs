using UnityEngine;

/// <summary>
/// Wheel and rim combos.
/// </summary>
public enum eRims
{
	Rim_1,
	Rim_2,
	Rim_3,
	Rim_4,
	Rim_5,
	Rim_6,
	Rim_7,
	Rim_8,
	Rim_9,
	Rim_10,
	Rim_11,
	Rim_12,
	Rim_13,
	Rim_14,
	Rim_15,

	/// <summary>
	/// Max is 15, the rim count; Rim_N has the value N-1.
	/// </summary>
	Max,
};
