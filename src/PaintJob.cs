/*
 * Inspector data for one paint job: its material, type, card sprite and vehicle.
 */
using UnityEngine;

public class PaintJob : MonoBehaviour
{
	public Material mPaintJob;
	public ePaintJobs pJob;
	public Sprite itemCard;
	public PlayerVehicle.eVehicle vehicleID = PlayerVehicle.eVehicle.PickUp;

	void Start()
	{
	
	}
}
