/*
 * Wheel rim option that swaps its first child's renderer between a garage material and its
 * starting material, and decides which vehicles may use it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Rim : MonoBehaviour
{
	public eRims rim;
	public Sprite itemCard;
	
	public Material garageMaterial;
	[HideInInspector]
	public Material baseMaterial;	
	private MeshRenderer mRenderer;
	
	public List<PlayerVehicle.eVehicle> vehicleExcludes = new List<PlayerVehicle.eVehicle>();
	public List<PlayerVehicle.eVehicle> vehicleIncludes = new List<PlayerVehicle.eVehicle>();
	
	/// <summary>
	/// Tracks which material is applied, so each change method only assigns when the material
	/// really changes.
	/// </summary>
	private bool baseMaterialUsed = true; // if baseMaterial used then true
	
	void Awake()
	{
		// Assumes the rim mesh is the first child; with no children, GetChild throws.
		mRenderer = transform.GetChild(0).GetComponent<MeshRenderer>();
		
		if(mRenderer != null)	baseMaterial = mRenderer.material;
	}
	
	public void changeGarageMaterial()
	{
		if(baseMaterialUsed)
		{
			baseMaterialUsed = false;			
			mRenderer.material = garageMaterial;
		}
	}
	
	public void changeBaseMaterial()
	{
		if(!baseMaterialUsed)
		{
			baseMaterialUsed = true;
			mRenderer.material = baseMaterial;
		}
	}
	
	/// <summary>
	/// Empty lists allow every vehicle. A listed exclude rejects. If any exclude exists, the
	/// include list is ignored and others pass; with excludes {2} and includes {5}, vehicle 7
	/// returns true. With no excludes, only listed includes pass: includes {5} accepts 5 and
	/// rejects 7.
	/// </summary>
	public bool isVehicleSupported(int vehID)
	{		
		int excludeCount = vehicleExcludes.Count;
		int includeCount = vehicleIncludes.Count;
		
		if(excludeCount == 0 && includeCount == 0)
			return true;
		
		for(int j = 0; j < excludeCount; ++j)
		{
			if(vehicleExcludes[j] == (PlayerVehicle.eVehicle)vehID)
				return false;
		}
		
		if(excludeCount == 0)
		{
			for(int j = 0; j < includeCount; ++j)
			{
				if(vehicleIncludes[j] == (PlayerVehicle.eVehicle)vehID)
					return true;
			}
			
			if(includeCount != 0)
				return false;
		}
				
		return true;
	}
}
