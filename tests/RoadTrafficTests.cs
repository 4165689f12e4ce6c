/*
 * Drives races frame by frame and checks the road and traffic rules after every step. Each race
 * test starts a race in the mode picked by the callback passed to startRace, then drives with
 * RaceTests.drive in steps of 1/60 s for up to 600 frames, and stops early once the mode leaves
 * the in-game state. roadPieces reads the live road pieces sorted by z, so that neighbouring
 * pieces can be compared. The high-score test instead crashes, leaves the results screen and walks
 * the menus back to each mode's map list to read the shown score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the race's road and traffic: lanes, road pieces laid ahead and recycled
/// behind, traffic ahead in the lanes and directions of the mode and removed behind, passed road
/// blocks counted once, and the two-way high score on its own map list.
/// </summary>
public class RoadTrafficTests : GameTest
{
	/// <summary>
	/// These are properties rather than cached fields, so each read calls Gamelogic again and gets
	/// the current mode and player vehicle.
	/// </summary>
	static GameMode gm { get { return Gamelogic.GM(); } }
	static PlayerVehicle car { get { return Gamelogic.getPlayerVehicle(); } }

	static Road[] roadPieces()
	{
		// Sorting by z puts the piece under or behind the car first and the farthest piece last,
		// and the recycle checks rely on that order.
		return Gamelogic.Instance.world.transform.GetComponentsInChildren<Road>().OrderBy(r => r.transform.position.z).ToArray();
	}

	[Fact]
	public void LaneIndexIsTheNearestLaneAndStartPositionsStandOnItsCentre()
	{
		TrafficGenerator tg = new TrafficGenerator();
		for (int lane = 1; lane <= 4; lane++)
		{
			float x = TrafficGenerator.startPosX[lane - 1];
			Assert.Equal(lane, TrafficGenerator.getLaneIdx(x));
			// A point 1.4 to either side of a lane centre must still resolve to that lane, and
			// points far outside clamp to lanes 1 and 4.
			Assert.Equal(lane, TrafficGenerator.getLaneIdx(x - 1.4f));
			Assert.Equal(lane, TrafficGenerator.getLaneIdx(x + 1.4f));
			// getStartPos takes a zero-based lane index and keeps the given z with y at 0, so lane
			// 2 (index 1) at z 42 gives (startPosX[1], 0, 42).
			Assert.Equal(new Vector3(x, 0f, 42f), tg.getStartPos(lane - 1, 42f));
		}
		Assert.Equal(1, TrafficGenerator.getLaneIdx(-50f));
		Assert.Equal(4, TrafficGenerator.getLaneIdx(50f));
	}

	[Fact]
	public void RoadPiecesAreRecycledBehindAndTheRoadStaysLaidAhead()
	{
		startRace(g => g.onOneWay());
		Road first = roadPieces()[0];
		// 600 frames of 1/60 s is ten seconds of driving; if the race ends sooner, the assert
		// after the loop reports the state.
		for (int f = 0; f < 600 && gm.isIngame(); f++)
		{
			RaceTests.drive(1f / 60f, offset: 0f);
			float z = car.transform.position.z;
			Road[] pieces = roadPieces();
			Assert.True(pieces[0].transform.position.z <= z, "no road under the car at " + z);
			// The first piece may trail the car by at most its own length plus 30, with 1 of
			// slack, so passed pieces must be recycled soon.
			Assert.True(pieces[0].transform.position.z + pieces[0].length + 30f >= z - 1f, "a piece left behind at " + z);
			for (int i = 1; i < pieces.Length; i++)
				Assert.Equal(pieces[i - 1].transform.position.z + pieces[i - 1].length, pieces[i].transform.position.z, 3);
			Road last = pieces[pieces.Length - 1];
			Assert.True(last.transform.position.z + last.length >= z + RoadGenerator.Instance.GENERATE_DISTANCE);
			Assert.Equal(0f, car.transform.position.y, 2);
		}
		// Driving past z 200 shows that the car went far enough for the first piece to have been
		// recycled.
		Assert.True(car.transform.position.z > 200f, gm.gmState + " at " + car.transform.position.z);
		// the first piece went back to the pool, hidden, its road objects cleared
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal("ROAD POOL", first.transform.parent.name);
		Assert.Empty(first.getRoadObjects());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TrafficIsSpawnedAheadInTheLanesAndDirectionsOfTheModeAndRemovedBehind(bool twoWay)
	{
		startRace(g => { if (twoWay) g.onTwoWay(); else g.onOneWay(); });
		// Keyed by TrafficID, so the spawn checks below run only the first time a vehicle appears.
		Dictionary<int, AIVehicle> seen = new Dictionary<int, AIVehicle>();
		int passed = 0;
		for (int f = 0; f < 600 && gm.isIngame(); f++)
		{
			RaceTests.drive(1f / 60f, offset: 0f);
			float z = car.transform.position.z;
			List<AIVehicle> traffic = gm.trafficManager.getTrafficVehicles();
			foreach (AIVehicle a in traffic)
			{
				Vector3 pos = a.transform.position;
				Assert.True(pos.z > z - 32f, "a car left behind");
				if (seen.ContainsKey(a.TrafficID))
					continue;
				seen[a.TrafficID] = a;
				int lane = TrafficGenerator.getLaneIdx(pos.x);
				// In two-way mode lanes 1 and 2 carry oncoming traffic, with trafficDir -1 and a
				// 180 degree yaw; the other lanes, and all lanes in one-way mode, drive along +z.
				bool oncoming = twoWay && lane < 3;
				Assert.Equal(TrafficGenerator.startPosX[lane - 1], pos.x, 1);
				// A newly seen vehicle must spawn ahead of the car and no farther than the
				// generate distance plus 1.
				Assert.InRange(pos.z, z, z + RoadGenerator.Instance.GENERATE_DISTANCE + 1f);
				Assert.Equal(oncoming ? -1f : 1f, a.trafficDir);
				Assert.Equal(oncoming ? 180f : 0f, a.transform.localEulerAngles.y, 1);
			}
			// A vehicle counts as passed when it is gone from the manager's list while behind the
			// car; its entry is nulled here and removed next, so a later vehicle with the same
			// TrafficID is checked as a new spawn.
			foreach (KeyValuePair<int, AIVehicle> v in seen.ToList())
				if (!traffic.Contains(v.Value) && v.Value.transform.position.z < z)
				{
					passed++;
					seen[v.Key] = null;
				}
			foreach (int id in seen.Where(v => v.Value == null).Select(v => v.Key).ToList())
				seen.Remove(id);
		}
		Assert.True(gm.isIngame(), "crashed at " + car.transform.position.z);
		Assert.True(passed > 0, "no car passed and removed");
	}

	[Fact]
	public void PassedRoadBlocksAreCountedOnceAndCoinsNever()
	{
		startRace(g => g.onOneWay());
		// The farthest piece that can start a pattern lies ahead of the car, and generating the
		// pattern at its own start z gives the test known objects.
		Road piece = roadPieces().Last(r => r.canStartPattern);
		float z = piece.transform.position.z;
		piece.generateRoadObjectPattern(z);
		// Object types ordered before Coin_A in the enum are counted as blocks, so coins are left
		// out.
		int blocks = piece.getRoadObjects().Count(o => o.objectType < RoadObject.eRoadObjectType.Coin_A);
		Assert.True(blocks > 0);
		// At the piece's start nothing is passed yet; 20 past its end every block counts; a later
		// call returns 0, so each block is counted once.
		Assert.Equal(0, piece.getAvoidedRoadObjects(z));
		Assert.Equal(blocks, piece.getAvoidedRoadObjects(z + piece.length + 20f));
		Assert.Equal(0, piece.getAvoidedRoadObjects(z + piece.length + 40f));
	}

	[Fact]
	public void ATwoWayHighScoreShowsOnTheTwoWayMapList()
	{
		startRace(g => g.onTwoWay(), () => User.Instance.TimeTrialUnlockProgress = 15);
		RaceTests.crash();
		seconds(0.6f);
		find<MissionResults>().onNext();
		frames(1);
		// The run's score is read from the results label at index 4 so it can be compared with the
		// map list.
		string score = GUI2D.Instance.ResultsGUI().scoreLbls[4].text;
		GUI2D.Instance.ResultsGUI().onExit();
		seconds(3f);
		find<MainMenu>().onPlay();
		frames(1);
		find<GameModeSelection>().onTwoWay();
		frames(1);
		Assert.Equal(score, find<MapSelection>().hiscoresLbls[0].text);
		// One-way and time challenge must still show N/A, which proves the two-way score is stored
		// apart from the other modes.
		foreach (Action<GameModeSelection> other in new Action<GameModeSelection>[] { g => g.onOneWay(), g => g.onTimeChallenge() })
		{
			find<MapSelection>().onBack();
			frames(1);
			other(find<GameModeSelection>());
			frames(1);
			Assert.Equal("N/A", find<MapSelection>().hiscoresLbls[0].text);
		}
	}
}
