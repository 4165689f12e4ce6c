using UnityEngine;

/// <summary>
/// Best score of one game mode slot on one map.
/// </summary>
[System.Serializable]
public class HiScoreData
{
	public int gmID;
	public int mapID;
	public int score;
}
