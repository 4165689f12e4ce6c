using UnityEngine;

/// <summary>
/// Vehicle item types will be used as buckets to register eVehicleItems to appropriate containers.
/// </summary>
public enum eVehicleItemType
{
	/// <summary>
	/// Invalid is -1, so the real buckets run from 0 to 2.
	/// </summary>
	Invalid = -1,
	PaintJobs,
	Rims,
	Custom,
}
