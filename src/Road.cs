using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One piece of road. Its transform position is the piece's start: it covers z from there to
/// z + length. RoadGenerator lays the pieces end to end and keeps them in a pool; the road
/// objects of a pattern are children of the piece, so they are hidden and cleared with it.
/// </summary>
public class Road : MonoBehaviour
{
	public enum eRoadTheme
	{
		City,
		Desert,
		Hills,
		North
	};

	/// <summary>
	/// Indexes GameBalance.difficultiesLimits and GameBalance.trafficDensities.
	/// </summary>
	public enum eRoadDifficulty
	{
		Easy,
		Medium,
		Hard
	};

	/// <summary>
	/// Numbered like ePerks: 0 coins, 1 score, 2 parts. The type column of GameBalance.themeBonuses.
	/// </summary>
	public enum eThemeBonus
	{
		CashBonus,
		ScoreBonus,
		NextPartTime
	};

	/// <summary>
	/// The kinds of road piece; Storage keeps one prefab per kind per theme.
	/// </summary>
	public enum eRoadType
	{
		Straight_A,
		Straight_B,
		Straight_C,
		Bridge,
		Tunnel
	};

	[System.Serializable]
	public class Theme
	{
		//  parts that unlock the map, 0 for a map that is open from the start
		public int parts;

		public Theme(int parts)
		{
			this.parts = parts;
		}
	}

	//  one entry per map, indexed like eRoadTheme
	public static Theme[] themes = new Theme[] { new Theme(0), new Theme(40), new Theme(60), new Theme(80) };
	public static string[] themeNames = { "CITY", "DESERT", "MOUNTAIN", "ARCTIC" };

	//  look at inspector
	public eRoadType roadType;
	public float length = 50.0F;
	/// <summary>
	/// False for pieces that may not start the road: RoadGenerator keeps them out of the first
	/// 100 units.
	/// </summary>
	public bool canStartPattern = true;

	private List<RoadObject> roadObjects = new List<RoadObject>();

	/// <summary>
	/// The map's bonus in percent when its GameBalance.themeBonuses row is of the given type, else 0.
	/// </summary>
	public static int getThemeBonusVal(int map, int type)
	{
		int[] bonus = GameBalance.themeBonuses[map];
		return bonus[0] == type ? bonus[1] : 0;
	}

	/// <summary>
	/// The highest difficulty whose GameBalance.difficultiesLimits entry dist has reached.
	/// </summary>
	public static int getRoadDifficulty(float dist)
	{
		int diff = 0;
		for (int i = 0; i < GameBalance.difficultiesLimits.Length; i++)
		{
			if (dist >= GameBalance.difficultiesLimits[i])
				diff = i;
		}
		return diff;
	}

	public void activate()
	{
		gameObject.SetActive(true);
		LivingObjectSpawner[] spawners = GetComponentsInChildren<LivingObjectSpawner>();
		for (int i = 0; i < spawners.Length; i++)
		{
			spawners[i].reset();
		}
	}

	/// <summary>
	/// Hides the piece for the pool. A new piece (isNew) has no road objects yet.
	/// </summary>
	public void deactivate(bool isNew)
	{
		if (!isNew)
			clearRoadObjects();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Places a random pattern of the difficulty for actZ at the piece's start: each element's road
	/// object spawns with its SpawnChance in percent. A part the game mode has pending goes into a
	/// random lane just past the pattern.
	/// </summary>
	public void generateRoadObjectPattern(float actZ)
	{
		if (GameMode.DEBUG_CLEAN_ROADS) return;

		List<RoadPattern> patterns = Storage.Instance.getROPatternPrefabs(getRoadDifficulty(actZ));
		RoadPattern pattern = Instantiate(patterns[Random.Range(0, patterns.Count)]);
		pattern.transform.parent = transform;
		pattern.transform.localPosition = Vector3.zero;
		pattern.roadObjects = pattern.GetComponentsInChildren<RoadObjectElement>();
		for (int i = 0; i < pattern.roadObjects.Length; i++)
		{
			if (Random.Range(0, 100) < pattern.roadObjects[i].SpawnChance)
			{
				RoadObject ro = Instantiate(Storage.Instance.getRoadObject((int)pattern.roadObjects[i].objectType));
				ro.transform.parent = transform;
				ro.transform.position = pattern.roadObjects[i].transform.position;
				roadObjects.Add(ro);
			}
		}
		Vector3 partPos = Gamelogic.TFGen().getStartPos(Random.Range(0, TrafficGenerator.startPosX.Length), actZ + pattern.Length);
		Destroy(pattern.gameObject);

		GameMode gm = Gamelogic.GM();
		if (gm.NextVehiclePart != -1)
			gm.generateNextVehicleParts(partPos);
		else if (gm.NextMapPart != -1)
			gm.generateNextMapParts(partPos);
	}

	public RoadObject[] getRoadObjects()
	{
		return roadObjects.ToArray();
	}

	public void clearRoadObjects()
	{
		for (int i = 0; i < roadObjects.Count; i++)
		{
			Destroy(roadObjects[i].gameObject);
		}
		roadObjects.Clear();
	}

	/// <summary>
	/// Counts the road blocks (not the coin groups) whose far end the player has passed, each once.
	/// </summary>
	public int getAvoidedRoadObjects(float playerZ)
	{
		int avoided = 0;
		for (int i = 0; i < roadObjects.Count; i++)
		{
			RoadObject ro = roadObjects[i];
			if (!ro.isOverPassed && ro.objectType < RoadObject.eRoadObjectType.Coin_A && ro.transform.position.z + ro.size.z * 0.5F < playerZ)
			{
				ro.isOverPassed = true;
				avoided++;
			}
		}
		return avoided;
	}

	public Transform getRoadTransform()
	{
		return transform;
	}
}
