using UnityEngine;

/// <summary>
/// Garage state shared by the menu and GarageGUI. catCategory is a VehicleParams.eCarCategories
/// value, carCatIdx its position in VehicleParams.categories.
/// </summary>
public static class Garage
{
	public static int catCategory;
	public static int carCatIdx;
	public static int lastValidCarCat;

	/// <summary>
	/// Menu camera per car category; the categories sit 20 apart along x in display order
	/// (OldTimer, City, Muscle, Race, Sport).
	/// </summary>
	public static Vector3[] camPositions = {
		new Vector3(40f, 2f, -8f),	// Muscle
		new Vector3(60f, 2f, -8f),	// Race
		new Vector3(20f, 2f, -8f),	// City
		new Vector3(80f, 2f, -8f),	// Sport
		new Vector3(0f, 2f, -8f)	// OldTimer
	};

	/// <summary>
	/// Garage camera height, distance and rotation per VehicleParams.getVehicleSizeForCamera:
	/// 0 big vehicles, 1 the others.
	/// </summary>
	public static Vector3[] cameraPositions = {
		new Vector3(0f, 3f, -10f),
		new Vector3(0f, 2f, -8f)
	};

	public static Vector3[] cameraRotations = {
		new Vector3(12f, 0f, 0f),
		new Vector3(10f, 0f, 0f)
	};
}
