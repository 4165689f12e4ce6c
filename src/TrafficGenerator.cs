using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps traffic on the four lanes ahead of the player and sends cross traffic over the road.
/// Lanes are numbered 1 to 4 from left to right; in two-way traffic lanes 1 and 2 are the oncoming
/// ones. Traffic cars remove themselves once passed (AIVehicle), cross traffic once it falls off
/// the road's far side or off a recycled piece (CrossAIVehicle).
/// </summary>
public class TrafficGenerator
{
	public enum eTrafficDir
	{
		OneWay,
		TwoWay
	};

	public const int eDefaultRadioPlayChance = 10;

	/// <summary>
	/// Cross traffic starts this far to the side of the road's centre line.
	/// </summary>
	private const float eCrossStartX = 30.0f;

	public static bool isRadioPlay = false;
	public static int radioPlayChance = eDefaultRadioPlayChance;

	//  x of the lane centres, lane 1 first
	public static float[] startPosX = new float[] { -4.5f, -1.5f, 1.5f, 4.5f };

	public int nextTrafficID = 0;

	private List<AIVehicle> trafficVehicles = new List<AIVehicle>();
	private float nextTrafficZ = 0;
	private float nextCrossZ = 0;
	private AIVehicle crossVehicle = null;

	/// <summary>
	/// The lane (1 to 4) whose centre is nearest to x.
	/// </summary>
	public static int getLaneIdx(float x)
	{
		int lane = 1;
		while (lane < startPosX.Length && x > (startPosX[lane - 1] + startPosX[lane]) * 0.5f)
			lane++;
		return lane;
	}

	/// <summary>
	/// laneIdx counts from 0, so lane 1 is 0: callers pass getLaneIdx(x) - 1.
	/// </summary>
	public Vector3 getStartPos(int laneIdx, float z)
	{
		return new Vector3(startPosX[laneIdx], 0, z);
	}

	/// <summary>
	/// Spawns a car in a random lane each time the road up to GENERATE_DISTANCE past the player
	/// reaches nextTrafficZ; the gap to the next one comes from trafficDensities for the difficulty
	/// at playerZ. Past getMinDistForCrossTraffic, one crossing (a train or a cross car) at a time
	/// starts at the far end, the next one getMinDistForCrossTraffic further on.
	/// </summary>
	public void update(float playerZ, eTrafficDir dir)
	{
		if (GameMode.DEBUG_NO_TRAFFIC) return;

		float maxZ = playerZ + RoadGenerator.Instance.GENERATE_DISTANCE;
		int[] density = GameBalance.trafficDensities[Road.getRoadDifficulty(playerZ)];
		if (nextTrafficZ < playerZ)
			nextTrafficZ = playerZ + density[0];

		while (nextTrafficZ <= maxZ)
		{
			int lane = Random.Range(1, startPosX.Length + 1);
			bool oncoming = dir == eTrafficDir.TwoWay && lane < 3;
			spawn(Storage.Instance.getTrafficVehiclePref(Random.Range(0, (int)AIVehicle.eAIVehicle.Max)), getStartPos(lane - 1, nextTrafficZ), oncoming ? -1 : 1, oncoming ? 180 : 0);
			nextTrafficZ += Random.Range(density[0], density[1]);
		}

		int crossDist = Gamelogic.GM().getMinDistForCrossTraffic();
		if (playerZ >= crossDist && maxZ >= nextCrossZ && crossVehicle == null)
		{
			//  side 1 comes from the left and drives toward +x
			int side = Random.Range(0, 2) * 2 - 1;
			bool isTrain = Random.Range(0, 2) == (int)eCrossTrafficType.Train;
			AIVehicle pref = isTrain ? Storage.Instance.getTrain(Random.Range(0, Storage.Instance.trainPrefabs.Count))
									 : Storage.Instance.getTrafficVehiclePref(Random.Range(0, (int)AIVehicle.eAIVehicle.Max));
			crossVehicle = spawn(pref, new Vector3(-side * eCrossStartX, 0, maxZ), 1, side * 90);
			crossVehicle.setCrossVehicle(side, 1.0f, isTrain);
			if (isTrain)
				SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.fx_TrainCross);
			nextCrossZ = maxZ + crossDist;
		}
	}

	private AIVehicle spawn(AIVehicle pref, Vector3 pos, float dir, float rotY)
	{
		AIVehicle v = GameObject.Instantiate(pref);
		v.transform.parent = Gamelogic.Instance.getWorldTransform();
		v.transform.position = pos;
		v.transform.rotation = Quaternion.Euler(0, rotY, 0);
		v.trafficDir = dir;
		v.TrafficID = nextTrafficID++;
		addTrafficVehicle(v);
		return v;
	}

	public void addTrafficVehicle(AIVehicle vehicle)
	{
		trafficVehicles.Add(vehicle);
	}

	public void remTrafficVehicle(int trafficID)
	{
		for (int i = 0; i < trafficVehicles.Count; i++)
		{
			if (trafficVehicles[i].TrafficID == trafficID)
			{
				trafficVehicles.RemoveAt(i);
				return;
			}
		}
	}

	public List<AIVehicle> getTrafficVehicles()
	{
		return trafficVehicles;
	}

	/// <summary>
	/// destroyCar takes each vehicle off the list. The spawn points stay ahead, so the road just
	/// ahead of a revived player stays free.
	/// </summary>
	public void clearTraffic()
	{
		for (int i = trafficVehicles.Count - 1; i >= 0; i--)
		{
			trafficVehicles[i].destroyCar();
		}
	}

	public void haltTraffic()
	{
		for (int i = 0; i < trafficVehicles.Count; i++)
		{
			trafficVehicles[i].CanMove = false;
			trafficVehicles[i].haltVehicle();
		}
	}

	/// <summary>
	/// For a new round: GameMode.restart has already destroyed the vehicles with the world's other
	/// children, so the list is only emptied.
	/// </summary>
	public void reset()
	{
		trafficVehicles.Clear();
		nextTrafficZ = 0;
		nextCrossZ = 0;
		resetRadioPlay();
	}

	public void resetRadioPlay()
	{
		isRadioPlay = false;
		radioPlayChance = eDefaultRadioPlayChance;
	}
}
