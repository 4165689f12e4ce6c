/*
 * Holds the inspector-assigned prefab lists and looks up prefabs for other code through the static
 * Instance, which the latest Awake sets. Awake also sorts roadObjectPatterns into easy, medium and
 * hard lists. Lookups by ID scan a list and return the first match or null. Index getters either
 * check bounds and return null or index directly, and several pick a random entry for -1. Callers
 * need Awake to have run, or Instance is null.
 */
using UnityEngine;
using System.Collections.Generic;


public class Storage : MonoBehaviour
{
    public static Storage Instance;

	//  look at inspector
	public GameObject finishLinePrefab = null;
	public GameObject officialCarWarningPrefab = null;

    //  road stuff
    public List<Road> roadCityPrefabs = new List<Road>();
    public List<Road> roadDesertPrefabs = new List<Road>();
    public List<Road> roadHillPrefabs = new List<Road>();
    public List<Road> roadNorthPrefabs = new List<Road>();

    public List<RoadPattern> roadObjectPatterns = new List<RoadPattern>();
    public List<RoadObject> roadObjects = new List<RoadObject>();

    //  vehicle types
    public List<PlayerVehicle> vehiclePrefabs = new List<PlayerVehicle>();
    public List<AIVehicle> trafficCarPrefabs = new List<AIVehicle>();
    public List<AIVehicle> trainPrefabs = new List<AIVehicle>();
    public List<AIVehicle> officialCarPrefabs = new List<AIVehicle>();

    //  road patterns
    private List<RoadPattern> easyRoadPrefabs = new List<RoadPattern>();
    private List<RoadPattern> medRoadPrefabs = new List<RoadPattern>();
    private List<RoadPattern> hardRoadPrefabs = new List<RoadPattern>();

    public List<GameObject> pickableObjects = new List<GameObject>();
    public List<LivingObjects> livingObjects = new List<LivingObjects>();
	public List<LivingObjects> fixRoadObjects = new List<LivingObjects> ();

	//  the dirty 3d stuff
	public List<GameObject> cloudsPrefabs = new List<GameObject>();

	//  PaintJobPrefabs
	public List<PaintJob> paintJobs = new List<PaintJob>();

	public List<Rim> menuRims = new List<Rim>();
	public List<Rim> ingameRims = new List<Rim>();

	//	uniqueItems
	public List <UniqueItem> customItemsOnHood = new List<UniqueItem>();
	public List <UniqueItem> customItemsOnTop = new List<UniqueItem>();
	public List <UniqueItem> customItemsOnBack = new List<UniqueItem>();


    private void Awake()
    {
        Instance = this;

        for (int i = 0; i < roadObjectPatterns.Count; i++)
        {
            // Patterns with any other difficulty are left out.
            switch (roadObjectPatterns[i].difficulty)
            {
                case Road.eRoadDifficulty.Easy:
                    easyRoadPrefabs.Add(roadObjectPatterns[i]);
                    break;
                case Road.eRoadDifficulty.Medium:
                    medRoadPrefabs.Add(roadObjectPatterns[i]);
                    break;
                case Road.eRoadDifficulty.Hard:
                    hardRoadPrefabs.Add(roadObjectPatterns[i]);
                    break;
            }
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Searches the theme's list for the first prefab of the type; an unknown theme or type gives
    /// null.
    /// </summary>
    public Road getRoadPrefab(int theme, int roadType)
    {
        switch ((Road.eRoadTheme)theme)
        {
            case Road.eRoadTheme.City:
                for (int i = 0; i < roadCityPrefabs.Count; i++)
                {
                    if((int) roadCityPrefabs[i].roadType == roadType)
                    {
                        return roadCityPrefabs[i];
                    }
                }
                break;
            case Road.eRoadTheme.Desert:
                for (int i = 0; i < roadDesertPrefabs.Count; i++)
                {
                    if ((int)roadDesertPrefabs[i].roadType == roadType)
                    {
                        return roadDesertPrefabs[i];
                    }
                }
                break;
            case Road.eRoadTheme.Hills:
                for (int i = 0; i < roadHillPrefabs.Count; i++)
                {
                    if ((int)roadHillPrefabs[i].roadType == roadType)
                    {
                        return roadHillPrefabs[i];
                    }
                } 
                break;
            case Road.eRoadTheme.North:
                for (int i = 0; i < roadNorthPrefabs.Count; i++)
                {
                    if ((int)roadNorthPrefabs[i].roadType == roadType)
                    {
                        return roadNorthPrefabs[i];
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Unlike getRoadPrefab, an unknown theme falls back to the City list instead of null.
    /// </summary>
    public List<Road> getRoadPrefabsByTheme(int theme)
    {
        switch ((Road.eRoadTheme)theme)
        {
            case Road.eRoadTheme.City:
                return roadCityPrefabs;
            case Road.eRoadTheme.Desert:
                return roadDesertPrefabs;
            case Road.eRoadTheme.Hills:
                return roadHillPrefabs;
            case Road.eRoadTheme.North:
                return roadNorthPrefabs;
        }

        return roadCityPrefabs;
    }

    /// <summary>
    /// Returns the live list; an unknown difficulty gives null.
    /// </summary>
    public List<RoadPattern> getROPatternPrefabs(int diff)
    {
        switch ((Road.eRoadDifficulty)diff)
        {
            case Road.eRoadDifficulty.Easy:     return easyRoadPrefabs;
            case Road.eRoadDifficulty.Medium:   return medRoadPrefabs;
            case Road.eRoadDifficulty.Hard  :   return hardRoadPrefabs;
        }
        return null;
    }

    /// <summary>
    /// First prefab whose ID matches, or null; the traffic lookup below works the same way.
    /// </summary>
    public PlayerVehicle getVehiclePrefab(int id)
    {
        for (int i = 0; i < vehiclePrefabs.Count; i++)
        {
            if ((int)vehiclePrefabs[i].ID == id)
            {
                return vehiclePrefabs[i];
            }
        }

        return null;
    }

    public AIVehicle getTrafficVehiclePref(int id)
    {
        for (int i = 0; i < trafficCarPrefabs.Count; i++)
        {
            if ((int)trafficCarPrefabs[i].ID == id)
            {
                return trafficCarPrefabs[i];
            }
        }

        return null;
    }

    /// <summary>
    /// First road object of the type, or null.
    /// </summary>
    public RoadObject getRoadObject(int roType)
    {
        for (int i = 0; i < roadObjects.Count; i++)
        {
            if ((int)roadObjects[i].objectType == roType)
            {
                return roadObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Indexes directly, so an out-of-range index throws.
    /// </summary>
    public AIVehicle getTrain(int idx)
    { 
        return trainPrefabs[idx];
    }

    /// <summary>
    /// An index of -1 picks a random entry, and other indices are used as given; an empty list or
    /// an out-of-range index throws.
    /// </summary>
    public LivingObjects getLivingObject(int idx = -1)
    {
        int k = idx;
        if (idx == -1)
        {
            k = Random.Range(0, livingObjects.Count);
        }

        return livingObjects[k];
    }

	/// <summary>
	/// Works like getLivingObject, over fixRoadObjects.
	/// </summary>
	public LivingObjects getFixRoadObject(int idx = -1)
	{
		int k = idx;
		if (idx == -1)
		{
			k = Random.Range(0, fixRoadObjects.Count);
		}

		return fixRoadObjects[k];
	}

    /// <summary>
    /// Out-of-range or negative indices give null instead of throwing.
    /// </summary>
    public GameObject getClouds(int idx)
	{
		return cloudsPrefabs.Count > idx && idx >= 0 ? cloudsPrefabs[idx] : null;
	}

	/// <summary>
	/// Matches both the paint job and the vehicle ID; the first such entry wins.
	/// </summary>
	public PaintJob getPaintJob(int ptJob, int vID)
	{
		for (int count = paintJobs.Count, k = 0; k < count; k++)
		{
			if ((int)paintJobs[k].pJob == ptJob && (int)paintJobs[k].vehicleID == vID)
			{
				return paintJobs[k];
			}
		}
		return null;
	}

	public List<PaintJob> getVehiclePaintJobs(int vehID)
	{
		int max = paintJobs.Count;
		List<PaintJob> ret_list = new List<PaintJob>();
		for (int i = 0; i < max; i++)
		{ 
			if ((int)paintJobs[i].vehicleID == vehID)
			{
				ret_list.Add(paintJobs[i]);
			}
		}

		return ret_list;
	}

	/// <summary>
	/// Checks only in-game rims, asking each whether it supports the vehicle.
	/// </summary>
	public List<Rim> getVehicleRims(int vehID)
	{
		int max = ingameRims.Count;
		List<Rim> ret_list = new List<Rim>();
		for (int i = 0; i < max; i++)
		{
            if (ingameRims[i].isVehicleSupported(vehID))
            {
                ret_list.Add(ingameRims[i]);
            }
		}

		return ret_list;
	}

	/// <summary>
	/// fromMenu, true by default, selects menuRims; false selects ingameRims.
	/// </summary>
	public Rim getRim(int rimID, bool fromMenu = true)
	{
		List <Rim> list = fromMenu ? menuRims : ingameRims;
		for (int count = list.Count, k = 0; k < count; k++)
		{
			if ((int)list[k].rim == rimID)
			{
				return list[k];
			}
		}
		return null;
	}

	/// <summary>
	/// Back, Hood and Top map to their lists; other slots give null.
	/// </summary>
	private List<UniqueItem> getCustomItemList(int slot)
	{
		switch ((eItemSlot)slot)
		{
			case eItemSlot.Back:
				return customItemsOnBack;

			case eItemSlot.Hood:
				return customItemsOnHood;

			case eItemSlot.Top:
				return customItemsOnTop;
		}

		return null;
	}

	/// <summary>
	/// A null slot list counts as empty, so an unknown slot yields an empty list;
	/// CustomizationManager decides which items the vehicle supports.
	/// </summary>
	public List<UniqueItem> getActCustomItems(int slot, int vehID)
	{
		List<UniqueItem> list = getCustomItemList(slot);
		int cnt = list == null ? 0 : list.Count;
		List<UniqueItem> retList = new List<UniqueItem>();
		for (int i = 0; i < cnt; i++)
		{
			if (CustomizationManager.CUMManager.isCustomItemSupported(vehID, (int)list[i].item))
			{
				retList.Add(list[i]);
			}
		}
		return retList;
	}

	/// <summary>
	/// Returns null for an unknown slot or item.
	/// </summary>
	public UniqueItem getCustomItem(int slot, int item)
	{
		List<UniqueItem> list = getCustomItemList(slot);
		int cnt = list == null ? 0 : list.Count;
		for (int i = 0; i < cnt; i++)
		{
			if ((int)list[i].item == item)
			{
				return list[i];
			}
		}

		return null;
	}

	/// <summary>
	/// An index of -1 picks a random index, and the bounds check then turns an empty list or a bad
	/// index into null. Example: with three cars, idx 3 gives null.
	/// </summary>
	public AIVehicle getOfficialCar(int idx = -1)
	{
		int k = idx == -1 ? Random.Range(0, officialCarPrefabs.Count) : idx;
		return k >= 0 && k < officialCarPrefabs.Count ? officialCarPrefabs[k] : null;
	}

	/// <summary>
	/// The enum value is the list index, so pickableObjects must be ordered like ePickableObjects;
	/// values beyond the list give null.
	/// </summary>
	public GameObject getPickableObject(Constants.ePickableObjects obj)
	{
		int k = (int)obj;
		return k >= 0 && k < pickableObjects.Count ? pickableObjects[k] : null;
	}
}
