using UnityEngine;

/// <summary>
/// A premium car collected from parts; parts holds the parts still missing.
/// </summary>
[System.Serializable]
public class VehicleData
{
	public int vehicleID;
	public int parts;
}
