using UnityEngine;

/// <summary>
/// An item a vehicle owns. type is an eVehicleItemType; isAttached is a
/// Constants.eVehicleItemAttach value, or the slot number for a custom item.
/// </summary>
[System.Serializable]
public class VehicleItemData
{
	public int vehicleID;
	public int type;
	public int item;
	public int isAttached;
}
