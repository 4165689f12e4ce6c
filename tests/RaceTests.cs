using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The race as a player drives it with the HUD's pedals and arrows (or tilt), the time
/// challenge's stages, the pause menu, and crash, revive and results. Long drives go through
/// drive(), a simple driver on the HUD's buttons; the traffic it meets follows from the fixed
/// Random seed, so a change in what draws random numbers can change a route.
/// </summary>
public class RaceTests : GameTest
{
	static GameMode gm { get { return Gamelogic.GM(); } }
	static HUD hud { get { return GUI2D.Instance.Hud(); } }
	static PlayerVehicle car { get { return Gamelogic.getPlayerVehicle(); } }

	[Fact]
	public void PedalsAndArrowsDriveTheCarAndTheHudShowsTheRun()
	{
		startRace(g => g.onOneWay());
		float x0 = car.transform.position.x;
		hud.onGasPressed();
		seconds(2f);
		float fast = car.speed.z;
		Assert.True(fast > 14f, "gas: " + fast);
		hud.onLeftPressed();
		seconds(0.5f);
		hud.onLeftReleased();
		frames(2);
		float x = car.transform.position.x;
		Assert.True(x < x0 - 0.3f, "left: " + x);
		seconds(0.3f);
		Assert.Equal(x, car.transform.position.x, 2);
		hud.onRightPressed();
		seconds(0.5f);
		hud.onRightReleased();
		Assert.True(car.transform.position.x > x + 0.3f, "right");
		hud.onGasReleased();
		fast = car.speed.z;
		hud.onBrakePressed();
		seconds(0.2f);
		Assert.True(car.speed.z < fast - 3f && car.brakeLights[0].activeSelf, "brake: " + car.speed.z);
		hud.onBrakeReleased();

		drive(6f, offset: 0f);
		Assert.True(car.isOnHighSpeed() && gm.isIngame(), "high speed: " + car.speed.z);
		frames(1);
		float[] stats = gm.getBasicIngameStats();
		Assert.Equal(((int)stats[0] / 50 * 50).ToString(), hud.distanceLbl.text);
		Assert.Equal(Util.convertSpeed(car.speed.z * 5f, User.Instance.SpeedMeasurement), int.Parse(hud.speedLbl.text), 2f);
		string score = hud.scoreLbl.text;
		Assert.True((score.EndsWith("K") ? float.Parse(score.TrimEnd('K')) * 1000f : int.Parse(score)) >= stats[0] * 5f - 100f, "score " + score);
		Assert.True(hud.hiSpeedBgr.gameObject.activeSelf);
		Assert.EndsWith("S", hud.highSpeedValLbl.text);
		Assert.True(float.Parse(hud.highSpeedValLbl.text.TrimEnd('S')) > 0f);
		Assert.Equal(0f, car.transform.position.y, 2);
	}

	[Fact]
	public void TiltSteersTheCarWhenChosenInTheOptions()
	{
		startRace(g => g.onOneWay(), () =>
		{
			find<MainMenu>().onOptions();
			frames(1);
			find<OptionsGUI>().onTiltControl();
			find<OptionsGUI>().onBack();
			frames(1);
		});
		Assert.False(hud.arrows[0].gameObject.activeSelf);
		Assert.True(hud.pedals[2].gameObject.activeSelf);
		float x = car.transform.position.x;
		Engine.SetAcceleration(new Vector3(-0.3f, 0f, 0f));
		seconds(0.5f);
		Assert.True(car.transform.position.x < x - 0.3f);
		Engine.SetAcceleration(new Vector3(0.02f, 0f, 0f));
		frames(2);
		x = car.transform.position.x;
		seconds(0.5f);
		Assert.Equal(x, car.transform.position.x, 2);
		Engine.SetAcceleration(new Vector3(0.3f, 0f, 0f));
		seconds(0.5f);
		Assert.True(car.transform.position.x > x + 0.3f);

		// the official car's warning, once hidden, shows again in full
		hud.setOfficalCarArriving(car.transform.position, new Color(1f, 0f, 0f));
		hud.HideOfficalCarUI();
		seconds(1.1f);
		Assert.False(hud.sirenaComp.gameObject.activeSelf);
		hud.setOfficalCarArriving(car.transform.position, new Color(1f, 0f, 0f));
		Assert.True(hud.sirenaComp.gameObject.activeSelf);
		Assert.Equal(1f, hud.sirenaComp.canvasRenderer.GetAlpha());
	}

	[Fact]
	public void PassingCloseByScoresANearMiss()
	{
		startRace(g => g.onOneWay());
		for (int i = 0; i < 40 && gm.getBasicIngameStats()[1] == 0f; i++)
			drive(0.5f);
		Assert.Equal(1f, gm.getBasicIngameStats()[1]);
		Assert.Contains(hud.GetComponentsInChildren<Text>(), t => t.text == "+100");
	}

	[Fact]
	public void CoinsOnTheRoadArePickedUp()
	{
		// free ride: no crash ends the round
		startRace(g => g.onFreeRide());
		for (int i = 0; i < 120 && gm.getBasicIngameStats()[3] == 0f; i++)
			drive(0.5f, true);
		Assert.True(gm.getBasicIngameStats()[3] > 0f, "no coin by " + car.transform.position.z);
	}

	[Fact]
	public void APartOnTheRoadIsPickedUp()
	{
		// a part is due at once (not after 40 s of play); the part lies past the first road pattern
		// (500 on), and crashes there are revived: the fire truck's first revive is free, coins pay
		// the others
		startRace(g => g.onOneWay(), () =>
		{
			User.Instance.setNextPartTime(0f);
			User.Instance.completeTutorial(Constants.eTutorial.FirstCarPurchase);
			User.Instance.addCash(10000);
			User.Instance.addVehicle((int)PlayerVehicle.eVehicle.FireTruck);
			User.Instance.setVehicle((int)PlayerVehicle.eVehicle.FireTruck);
		});
		for (int i = 0; i < 200 && gm.CarPartsFound + gm.MapPartsFound == 0; i++)
		{
			drive(0.5f, true, top: 16f);
			if (gm.gmState != GameMode.eGameModeState.EndGame)
				continue;
			seconds(0.6f);
			if (GUI2D.Instance.RevivePopup == null)
				break;
			GUI2D.Instance.RevivePopup.onReviveForCash();
			seconds(0.2f);
		}
		Assert.True(gm.CarPartsFound + gm.MapPartsFound > 0, "no part by " + car.transform.position.z);
		Assert.True(User.Instance.isTutorialCompleted(Constants.eTutorial.Part));
	}

	[Fact]
	public void TimeChallengeStageReachedInTimePaysTheReward()
	{
		startRace(g => g.onTimeChallenge(), () =>
		{
			// Time Challenge is open and a race car owned
			User.Instance.TimeTrialUnlockProgress = 15;
			User.Instance.addVehicle((int)PlayerVehicle.eVehicle.F1);
			User.Instance.setVehicle((int)PlayerVehicle.eVehicle.F1);
		});
		seconds(3.5f);
		int cash = User.Instance.Cash;
		drive(30f, top: 35f);
		seconds(0.6f);
		TimeChallengeFinishGUI finish = GUI2D.Instance.TChallengeFinishGUI;
		Assert.True(finish != null, "stage not finished at " + car.transform.position.z);
		Assert.Contains("STAGE COMPLETED", finish.challengeStateLbl.text);
		Assert.Contains("NEXT: STAGE - 2", finish.nextChallenge.text);
		finish.onGet();
		frames(2);
		find<MissionResults>().onNext();
		frames(1);
		Results results = GUI2D.Instance.ResultsGUI();
		Assert.Equal((100 + 3 * (int)gm.getBasicIngameStats()[3]) + "o", results.rewardLbls[0].text);
		Assert.Equal(User.Instance.Cash - cash + "o", results.rewardLbls[4].text);
		Assert.Equal(1, User.Instance.HiStage);
		// results worked out again score the same
		int best = User.Instance.getHiScorePerMap(2, User.Instance.getMap());
		gm.createResults();
		Assert.Equal(best, User.Instance.getHiScorePerMap(2, User.Instance.getMap()));
	}

	[Fact]
	public void TimeChallengeRunOutOfTimeFailsAndOffersAnotherTry()
	{
		chooseStarterCar();
		int cash = User.Instance.Cash;
		seconds(3.5f);
		// two coins picked up on the road: 3 each, paid as shown
		gm.coinPickedUp();
		gm.coinPickedUp();
		seconds(31.5f);
		TimeChallengeFinishGUI finish = GUI2D.Instance.TChallengeFinishGUI;
		Assert.Contains("STAGE - 1 FAILED", finish.challengeStateLbl.text);
		Assert.False(finish.challengeBtns[0].gameObject.activeSelf);
		Assert.True(finish.challengeBtns[2].gameObject.activeSelf && finish.challengeBtns[3].gameObject.activeSelf);
		Assert.Contains(">6</color> o", finish.rewardLbl[0].text);
		Assert.Equal(cash + 6, User.Instance.Cash);
		finish.onRestart();
		seconds(4.5f);
		Assert.True(gm.isIngame() && car.transform.position.z < 20f);
		Assert.True(int.Parse(hud.distanceLbl.text) > 630);
	}

	[Fact]
	public void PauseStopsTheRaceResumeCountsDownRestartAndExit()
	{
		chooseStarterCar();
		seconds(3.5f);
		hud.onGasPressed();
		seconds(1f);
		Engine.KeyUp(KeyCode.Escape);
		frames(2);
		Assert.True(gm.isPaused() && AudioListener.pause);
		Assert.NotNull(find<PauseMenu>());
		float z = car.transform.position.z;
		string time = hud.ingameTimerLbl.text;
		seconds(2f);
		Assert.Equal(z, car.transform.position.z);
		Assert.Equal(time, hud.ingameTimerLbl.text);

		find<PauseMenu>().onResume();
		frames(1);
		Assert.False(AudioListener.pause);
		Assert.Equal("3", hud._321GOLbl.text);
		seconds(1f);
		Assert.Equal("2", hud._321GOLbl.text);
		Assert.True(gm.isPaused());
		seconds(1f);
		Assert.Equal("1", hud._321GOLbl.text);
		seconds(1.5f);
		Assert.True(gm.isIngame());
		Assert.True(car.transform.position.z > z);

		hud.onPause();
		PlayerVehicle old = car;
		find<PauseMenu>().onRestart();
		seconds(4.5f);
		Assert.True(gm.isIngame() && car != old && car.transform.position.z < 20f);
		Assert.True(int.Parse(hud.distanceLbl.text) > 630);

		hud.onPause();
		find<PauseMenu>().onExitToMainMenu();
		seconds(3f);
		Assert.Equal((int)Constants.eSceneIndex.eSI_MenuScene, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(find<MainMenu>());
	}

	[Fact]
	public void CrashEndsTheRoundAndTheResultsPayScoreWithBonuses()
	{
		startRace(g => g.onOneWay(), () =>
		{
			// a player who has bought a car and unlocked every map (the city's bonus)
			User.Instance.completeTutorial(Constants.eTutorial.FirstCarPurchase);
			for (int m = 1; m < 4; m++) User.Instance.unlockMap(m);
		});
		int cash = User.Instance.Cash;
		crash();
		Assert.True(car.transform.position.z < 500f);
		seconds(0.6f);
		Assert.Null(GUI2D.Instance.RevivePopup);
		MissionResults mr = find<MissionResults>();
		Assert.Equal(((int)gm.getBasicIngameStats()[0]).ToString(), mr.statLbls[0].text);
		mr.onNext();
		frames(1);
		Results results = GUI2D.Instance.ResultsGUI();
		int[] score = new int[5];
		for (int i = 0; i < 5; i++)
			score[i] = int.Parse(results.scoreLbls[i].text.Trim('+', '%'));
		Assert.Equal(10, score[1]);
		Assert.Equal((int)Math.Round(score[0] * (1f + (score[1] + score[2] + score[3]) * 0.01f)), score[4]);
		Assert.Equal(User.Instance.Cash - cash + "o", results.rewardLbls[4].text);
		Assert.Equal(score[4], User.Instance.getHiScorePerMap(0, 0));

		results.onMission();
		frames(1);
		find<MissionResults>().onRestart();
		seconds(1f);
		Assert.True(gm.isIngame());
		Assert.True(car.transform.position.z < 10f);
		crash();
		seconds(0.6f);
		find<MissionResults>().onExitToMenu();
		seconds(3f);
		Assert.NotNull(find<MainMenu>());
	}

	[Fact]
	public void AfterTheFirst500ARevivePaidInCoinsContinuesTheRound()
	{
		startRace(g => g.onOneWay(), () =>
		{
			User.Instance.completeTutorial(Constants.eTutorial.FirstCarPurchase);
			User.Instance.addCash(500);
			// no road works: the revive is what is tested, not the driving
			GameMode.DEBUG_CLEAN_ROADS = true;
		});
		for (int i = 0; i < 110 && gm.isIngame() && car.transform.position.z < 520f; i++)
			drive(0.5f, top: 12f);
		Assert.True(car.transform.position.z >= 520f, "reached " + car.transform.position.z);
		int cash = User.Instance.Cash;
		crash();
		float z = car.transform.position.z;
		seconds(0.6f);
		RevivePopup revive = GUI2D.Instance.RevivePopup;
		Assert.Equal("o100", revive.revivePriceLbl.text);
		PlayerVehicle old = car;
		revive.onReviveForCash();
		frames(3);
		Assert.True(car != old);
		Assert.Equal(z, car.transform.position.z, 1);
		seconds(0.5f);
		Assert.Equal(cash - 100, User.Instance.Cash);
		Assert.True(gm.isIngame());

		// the next revive costs 200, or a video: none here, a popup says so and the offer stays
		crash();
		seconds(0.6f);
		revive = GUI2D.Instance.RevivePopup;
		Assert.Equal("o200", revive.revivePriceLbl.text);
		revive.onReviveForVideoAd();
		Assert.Equal("REVIVE", GUI2D.Instance.ConfirmPopUp.title.text);
		GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.NotNull(GUI2D.Instance.RevivePopup);
		// a network reports the revive video finished
		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.Revive);
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.Null(GUI2D.Instance.RevivePopup);
		seconds(1f);
		Assert.True(gm.isIngame());

		// left alone, the next offer runs out into the results
		crash();
		seconds(6.1f);
		Assert.Null(GUI2D.Instance.RevivePopup);
		find<MissionResults>().onNext();
		frames(1);
		GUI2D.Instance.ResultsGUI().onPlay();
		seconds(1f);
		Assert.True(gm.isIngame() && car.transform.position.z < 10f);
	}

	/// <summary>
	/// Gas held, the arrows steer for the nearest car ahead until the round ends.
	/// </summary>
	internal static void crash()
	{
		for (int i = 0; i < 1200 && gm.gmState != GameMode.eGameModeState.EndGame; i++)
		{
			if (GUI2D.Instance.TutorialPart != null) GUI2D.Instance.TutorialPart.onOk();
			Vector3 pos = car.transform.position;
			AIVehicle next = null;
			foreach (AIVehicle a in gm.trafficManager.getTrafficVehicles())
				if (a.transform.position.z > pos.z && (next == null || a.transform.position.z < next.transform.position.z))
					next = a;
			float x = next != null ? next.transform.position.x : pos.x;
			hud.onGasPressed();
			if (x < pos.x - 0.2f) hud.onLeftPressed(); else if (car.inputs[(int)eInputs.TurnLeft] == 1) hud.onLeftReleased();
			if (x > pos.x + 0.2f) hud.onRightPressed(); else if (car.inputs[(int)eInputs.TurnRight] == 1) hud.onRightReleased();
			frames(1);
		}
		Assert.Equal(GameMode.eGameModeState.EndGame, gm.gmState);
	}

	// the lane the official car comes up, from its warning on
	static int sirenLane;

	/// <summary>
	/// Drives like a player for s seconds with the HUD's pedals and arrows: toward the lane (one
	/// over at most) where the next obstacle is furthest off in time, off the lane's centre by
	/// offset toward the road's middle (close by the next lane's cars: near misses); with collect,
	/// toward coins and parts ahead. Gas up to the speed top; brakes when its own track or every
	/// way is about to close; leaves the lane the siren warns of; answers the part tutorial.
	/// </summary>
	internal static void drive(float s, bool collect = false, float offset = 0.6f, float top = 99f)
	{
		GameMode gm = Gamelogic.GM();
		for (float t = 0f; t < s && gm.gmState != GameMode.eGameModeState.EndGame; t += 1f / 60f)
		{
			if (GUI2D.Instance.TutorialPart != null) GUI2D.Instance.TutorialPart.onOk();
			if (!gm.isIngame()) { frames(1); continue; }
			HUD h = GUI2D.Instance.Hud();
			PlayerVehicle p = gm.playerVehicle;
			Vector3 pos = p.transform.position;
			int lane = TrafficGenerator.getLaneIdx(pos.x);
			// the siren warns of the official car coming up the lane the player is in
			if (!h.sirenaComp.gameObject.activeSelf) sirenLane = 0;
			else if (sirenLane == 0) sirenLane = lane;
			float best = float.MinValue, target = pos.x;
			for (int l = Math.Max(1, lane - 1); l <= Math.Min(4, lane + 1); l++)
			{
				float x = TrafficGenerator.startPosX[l - 1] + (l <= 2 ? offset : -offset);
				float time = l == sirenLane ? 0f : timeTo(x, x, pos, p.speed.z, float.NaN) + (l == lane ? 0.5f : 0f);
				if (l != lane && timeTo(Math.Min(x, pos.x), Math.Max(x, pos.x), pos, p.speed.z, pos.x) < 0f)
					time = -1f;
				if (collect && time >= 0f)
					foreach (Collider c in Gamelogic.Instance.world.GetComponentsInChildren<Collider>())
					{
						Vector3 at = c.transform.position;
						int to = TrafficGenerator.getLaneIdx(at.x);
						if (c.gameObject.layer != (int)Constants.eLayers.Part || at.z < pos.z)
							continue;
						float bonus = c.GetComponent<Part>() ? 40f : 20f;
						if (to == l && time * p.speed.z > at.z - pos.z + 5f)
						{ x = at.x; time += bonus; }
						else if (Math.Abs(to - l) < Math.Abs(to - lane))
							time += bonus * 0.5f;
					}
				if (time > best) { best = time; target = x; }
			}
			bool left = target < pos.x - 0.15f, right = target > pos.x + 0.15f;
			bool brake = best < 1.5f || timeTo(pos.x, pos.x, pos, p.speed.z, float.NaN) < 1f;
			if (p.inputs[(int)eInputs.TurnLeft] == 1 && !left) h.onLeftReleased();
			if (p.inputs[(int)eInputs.TurnRight] == 1 && !right) h.onRightReleased();
			bool gas = !brake && p.speed.z < top;
			if (p.inputs[(int)eInputs.Accelerate] == 1 && !gas) h.onGasReleased();
			if (p.inputs[(int)eInputs.Brake] == 1 && !brake) h.onBrakeReleased();
			if (brake) h.onBrakePressed();
			if (gas) h.onGasPressed();
			if (left) h.onLeftPressed();
			if (right) h.onRightPressed();
			frames(1);
		}
	}

	/// <summary>
	/// Seconds until the player, at speed v, meets the nearest vehicle or road block in the strip
	/// x0..x1 ahead (20 at most); with skipX, -1 when one beside the player (clear of its own
	/// track) is in the way of moving over.
	/// </summary>
	static float timeTo(float x0, float x1, Vector3 p, float v, float skipX)
	{
		float time = 20f;
		List<(Vector3 pos, Vector3 size, float v)> obstacles = new List<(Vector3, Vector3, float)>();
		foreach (AIVehicle a in Gamelogic.TFGen().getTrafficVehicles())
		{
			// a car about to change lanes (blinking or already steering) takes both lanes
			float side = a.speed.x > 0f || a.turnSignalLights[1].activeSelf ? 1.5f : a.speed.x < 0f || a.turnSignalLights[0].activeSelf ? -1.5f : 0f;
			obstacles.Add((a.transform.position + new Vector3(side, 0f, 0f), a.vehicleParams.VehicleSize + new Vector3(Math.Abs(side) * 2f, 0f, 0f), a.speed.z * a.trafficDir));
		}
		foreach (RoadObject r in RoadGenerator.Instance.getNonTrafficAreas())
			if (r.objectType < RoadObject.eRoadObjectType.Coin_A)
				obstacles.Add((r.transform.position, r.size, 0f));
		foreach ((Vector3 pos, Vector3 size, float ov) in obstacles)
		{
			if (pos.x + size.x * 0.5f < x0 - 1.1f || pos.x - size.x * 0.5f > x1 + 1.1f)
				continue;
			float rear = pos.z - size.z * 0.5f - 2.3f - p.z, front = pos.z + size.z * 0.5f + 2.3f - p.z;
			if (!float.IsNaN(skipX))
			{
				if (Math.Abs(pos.x - skipX) >= size.x * 0.5f + 0.9f && (pos.x > skipX) == (x1 > skipX) && rear < 5f + Math.Max(0f, v - ov) && front > -5f - Math.Max(0f, ov - v))
					return -1f;
				continue;
			}
			if (front < 0f && ov > v)
				time = Math.Min(time, -front / (ov - v));
			else if (front >= 0f)
				time = Math.Min(time, Math.Max(0f, rear) / Math.Max(v - ov, 0.5f));
		}
		return time;
	}

}
