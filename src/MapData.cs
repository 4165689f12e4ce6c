using UnityEngine;

/// <summary>
/// parts holds the parts still missing; 0 means the map is unlocked.
/// </summary>
[System.Serializable]
public class MapData
{
	public int mapID;
	public int parts;
}
