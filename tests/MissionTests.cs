using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Paths the mission tests share: a returning profile whose three slots hold chosen table missions,
/// the way to the map selection (the mission screen and the race start there), and the end of a
/// round up to the mission results.
/// </summary>
public abstract class MissionTest : GameTest
{
	protected static Mission slot(int i) { return MissionManager.Instance.missions[i]; }

	protected static int[] ids() { return MissionManager.Instance.missions.Select(m => m.ID).ToArray(); }

	/// <summary>
	/// A starter car was chosen earlier and the profile was saved with these missions, no progress;
	/// the game starts again and the first-visit reward (3000) is taken in the menu.
	/// </summary>
	protected void startWith(params int[] missionIDs)
	{
		chooseStarterCar();
		for (int i = 0; i < 3; i++)
			User.Instance.setMissionData(i, new MissionData { mID = missionIDs[i] }, true);
		User.Instance.saveData();
		restart();
		seconds(3f);
		GUI2D.Instance.RewardPopup.onOk();
	}

	protected static void toModeSelection()
	{
		find<MainMenu>().onPlay();
		frames(2);
	}

	protected static void toMapSelection()
	{
		toModeSelection();
		find<GameModeSelection>().onOneWay();
		frames(2);
	}

	/// <summary>
	/// The map selection's mission button: the mission screen, after its Start has run.
	/// </summary>
	protected static MissionGUI openMissions()
	{
		find<MapSelection>().onMission();
		frames(2);
		return GUI2D.Instance.getMissionGUI();
	}

	/// <summary>
	/// Play from the map selection (One Way): the race runs once the count-down is over.
	/// </summary>
	protected static void race()
	{
		find<MapSelection>().onPlay();
		for (int i = 0; i < 600 && !(Gamelogic.GM() != null && Gamelogic.GM().isIngame()); i++) frames(1);
		Assert.True(Gamelogic.GM().isIngame());
	}

	/// <summary>
	/// The crash ends the round (a short one: no revive is offered); returns the user's cash once
	/// the round's earnings are paid and the mission results are up, two frames before their panel
	/// starts.
	/// </summary>
	protected static int crashToMissionResults()
	{
		Gamelogic.GM().gameOver();
		for (int i = 0; i < 300 && GUI2D.Instance.getMissionResults() == null; i++) frames(1);
		Assert.NotNull(GUI2D.Instance.getMissionResults());
		return User.Instance.Cash;
	}

	protected static string[] labels(MissionGUI gui) { return gui.missionsLbls.Select(l => l.text).ToArray(); }

	protected static void assertProfileHoldsSlots()
	{
		for (int i = 0; i < 3; i++)
			Assert.Equal(slot(i).ID, User.Instance.getMissionData(i).mID);
	}
}

public class MissionRoundTest : MissionTest
{
	/// <summary>
	/// Race events advance the missions, a completed one is announced in the race, the end
	/// of the round pays each reward kind and brings new missions, and the completions unlock Time
	/// Challenge.
	/// </summary>
	[Fact]
	public void raceEventsCompleteMissions_theMissionScreenPaysAndReplacesThem_andUnlocksTimeChallenge()
	{
		// 1: drive 1000 m in one round (200 coins); 3: play 3 rounds (car part); 7: collect 200 coins (map part)
		startWith(1, 3, 7);
		User.Instance.TimeTrialUnlockProgress = 12;
		toModeSelection();
		find<GameModeSelection>().onTimeChallenge();
		Assert.Equal("TIME CHALLENGE", GUI2D.Instance.ConfirmPopUp.title.text);
		Assert.Null(find<MapSelection>());
		GUI2D.Instance.ConfirmPopUp.onAccept();
		find<GameModeSelection>().onOneWay();
		frames(2);
		race();

		seconds(2f);
		float driven = Gamelogic.GM().getBasicIngameStats()[0];
		Assert.True(driven > 0f);
		Assert.Equal(driven, slot(0).missionParams[0], 2);
		Assert.False(GUI2D.Instance.Hud().missionCompletedLbl.gameObject.activeSelf);

		MissionManager.Instance.sendEvent(eMissionParamType.Distance, 1000f);
		for (int i = 0; i < 3; i++) MissionManager.Instance.sendEvent(eMissionParamType.Round, 1f);
		MissionManager.Instance.sendEvent(eMissionParamType.Coins, 200f);
		frames(1);
		Assert.True(slot(0).isCompleted() && slot(1).isCompleted() && slot(2).isCompleted());
		Assert.True(GUI2D.Instance.Hud().missionCompletedLbl.gameObject.activeSelf);

		int vehicle = User.Instance.getNextVehiclePart(), map = User.Instance.getNextMapPart();
		int vehicleParts = User.Instance.getCollectedVehicleParts(vehicle), mapParts = User.Instance.getCollectedMapParts(map);
		int cash = crashToMissionResults();
		frames(2);
		MissionGUI gui = GUI2D.Instance.getMissionGUI();
		Assert.Equal(new[] { "COMPLETED", "COMPLETED", "COMPLETED" }, labels(gui).Skip(3).Take(3));
		Assert.Equal(cash + 200, User.Instance.Cash);
		Assert.Equal(System.Math.Max(vehicleParts, 0) + 1, User.Instance.getCollectedVehicleParts(vehicle));
		Assert.Equal(System.Math.Max(mapParts, 0) + 1, User.Instance.getCollectedMapParts(map));
		Assert.Equal(3, User.Instance.getCompletedMissionByDiff(eMissionDifficulties.Easy));
		Assert.Equal(15, User.Instance.TimeTrialUnlockProgress);
		Assert.Equal(3, ids().Distinct().Count());
		Assert.All(MissionManager.Instance.missions, m => Assert.False(m.isCompleted()));
		assertProfileHoldsSlots();
		seconds(4f);
		Assert.Equal(MissionDatas.MS(slot(0).ID - 1).description, labels(gui)[0]);

		GUI2D.Instance.getMissionResults().onExitToMenu();
		seconds(3f);
		toModeSelection();
		find<GameModeSelection>().onTimeChallenge();
		frames(2);
		Assert.NotNull(find<MapSelection>());
		Assert.Equal((int)eGameModes.TimeChallenge, User.Instance.getGameMode());
	}
}

public class MissionRuleTests : MissionTest
{
	/// <summary>
	/// A new profile starts with three different easy missions, stored in the profile. New
	/// missions stay easy until MediumMissionRequirement (5) easy ones are done, medium ones come
	/// then, hard ones once 5 medium ones are done; the three slots never repeat a mission.
	/// </summary>
	[Fact]
	public void newMissionsAreEasy_harderOnesComeOnceFiveEasierOnesAreDone()
	{
		chooseStarterCar();
		Assert.Equal(3, ids().Distinct().Count());
		Assert.All(MissionManager.Instance.missions, m => Assert.Equal(eMissionDifficulties.Easy, m.difficulty));
		assertProfileHoldsSlots();

		restart();
		seconds(3f);
		GUI2D.Instance.RewardPopup.onOk();
		toMapSelection();
		MissionGUI gui = openMissions();
		for (int i = 0; i < 4; i++) User.Instance.updateCompletedMissionByDiff(eMissionDifficulties.Easy);
		gui.onReRoll();
		Assert.All(MissionManager.Instance.missions, m => Assert.Equal(eMissionDifficulties.Easy, m.difficulty));

		User.Instance.updateCompletedMissionByDiff(eMissionDifficulties.Easy);
		gui.onReRoll();
		Assert.Contains(MissionManager.Instance.missions, m => m.difficulty == eMissionDifficulties.Medium);
		Assert.DoesNotContain(MissionManager.Instance.missions, m => m.difficulty == eMissionDifficulties.Hard);

		for (int i = 0; i < 5; i++) User.Instance.updateCompletedMissionByDiff(eMissionDifficulties.Medium);
		gui.onReRoll();
		Assert.Contains(MissionManager.Instance.missions, m => m.difficulty == eMissionDifficulties.Hard);
		Assert.Equal(3, ids().Distinct().Count());
	}

	/// <summary>
	/// The pause menu's panel pays a mission completed in the race; the mission screen then
	/// replaces it without paying again and counts it.
	/// </summary>
	[Fact]
	public void aCompletedMissionIsPaidOnce()
	{
		startWith(1, 4, 5);
		toMapSelection();
		race();
		MissionManager.Instance.sendEvent(eMissionParamType.Distance, 1000f);
		Engine.KeyUp(KeyCode.Escape);
		frames(2);
		int cash = User.Instance.Cash;
		frames(1);
		MissionGUI gui = GUI2D.Instance.getMissionGUI();
		Assert.Equal("COMPLETED", labels(gui)[3]);
		Assert.True(gui.checkers[0].gameObject.activeSelf);
		Assert.Equal(cash + 200, User.Instance.Cash);
		Assert.Equal(1, slot(0).ID);

		find<PauseMenu>().onExitToMainMenu();
		seconds(3f);
		toMapSelection();
		gui = openMissions();
		Assert.Equal("COMPLETED", labels(gui)[3]);
		Assert.Equal(cash + 200, User.Instance.Cash);
		Assert.NotEqual(1, slot(0).ID);
		Assert.Equal(3, ids().Distinct().Count());
		Assert.Equal(1, User.Instance.getCompletedMissionByDiff(eMissionDifficulties.Easy));
		Assert.Equal(1, User.Instance.TimeTrialUnlockProgress);
		assertProfileHoldsSlots();
	}

	/// <summary>
	/// At the end of a round a one-session mission that did not complete starts again, a lasting
	/// one keeps its progress, in the missions and in the profile.
	/// </summary>
	[Fact]
	public void oneSessionProgressStartsAgainAfterARound_aLastingOneKeepsIt()
	{
		// 1: drive 1000 m in one round; 4: crash 3 times; 5: near miss 5 cars (both lasting)
		startWith(1, 4, 5);
		toMapSelection();
		race();
		MissionManager.Instance.sendEvent(eMissionParamType.Distance, 400f);
		MissionManager.Instance.sendEvent(eMissionParamType.NearMiss, 2f);
		Assert.True(slot(0).missionParams[0] >= 400f);
		crashToMissionResults();
		GUI2D.Instance.getMissionResults().onExitToMenu();
		seconds(3f);

		Assert.Equal(new[] { 1, 4, 5 }, ids());
		Assert.Equal(new float[] { 0, 1, 2 }, new[] { slot(0).missionParams[0], slot(1).missionParams[0], slot(2).missionParams[0] });
		Assert.Equal(new float[] { 0, 1, 2 }, Enumerable.Range(0, 3).Select(i => User.Instance.getMissionData(i).mParams[0]));
		Assert.StartsWith("(1000 TO GO)", MissionManager.Instance.getMissionProgressStr(0));
		Assert.StartsWith("(2 TO GO)", MissionManager.Instance.getMissionProgressStr(1));
		Assert.StartsWith("(3 TO GO)", MissionManager.Instance.getMissionProgressStr(2));
	}

	/// <summary>
	/// A reroll on the mission screen puts three missions in place of the three shown, none of them
	/// one of the old ones, for 100 coins, and saves them; with less than 100 it is refused.
	/// </summary>
	[Fact]
	public void aRerollReplacesAllThreeForAHundred_refusedWhenCashIsShort()
	{
		startWith(1, 4, 5);
		toMapSelection();
		MissionGUI gui = openMissions();
		Assert.True(gui.rerollBtn.gameObject.activeSelf);
		MissionManager.Instance.sendEvent(eMissionParamType.NearMiss, 2f);
		User.Instance.addCash(199 - User.Instance.Cash);

		gui.onReRoll();
		int[] rolled = ids();
		Assert.Equal(99, User.Instance.Cash);
		Assert.Equal(3, rolled.Distinct().Count());
		Assert.Empty(rolled.Intersect(new[] { 1, 4, 5 }));
		Assert.All(MissionManager.Instance.missions, m => Assert.Equal(new float[] { 0, 0, 0 }, m.missionParams));
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(MissionDatas.MS(rolled[i] - 1).description, labels(gui)[i]);
			Assert.Equal(MissionManager.Instance.getMissionProgressStr(i), labels(gui)[i + 3]);
		}

		gui.onReRoll();
		Assert.Equal("REROLL", GUI2D.Instance.ConfirmPopUp.title.text);
		Assert.Equal(99, User.Instance.Cash);
		Assert.Equal(rolled, ids());

		restart();
		seconds(3f);
		Assert.Equal(rolled, ids());
		Assert.Equal(99, User.Instance.Cash);
		Assert.All(MissionManager.Instance.missions, m => Assert.Equal(new float[] { 0, 0, 0 }, m.missionParams));
	}

	/// <summary>
	/// A saved profile brings back the same missions, each of the subclass of its type, with
	/// their progress; the mission screen shows it.
	/// </summary>
	[Fact]
	public void aSavedProfileRestoresTheMissionsWithTheirProgress()
	{
		// 10: drive 10000 m in total; 4: crash 3 times; 5: near miss 5 cars (all lasting)
		startWith(10, 4, 5);
		toMapSelection();
		race();
		MissionManager.Instance.sendEvent(eMissionParamType.Distance, 2500f);
		MissionManager.Instance.sendEvent(eMissionParamType.NearMiss, 3f);
		crashToMissionResults();
		GUI2D.Instance.getMissionResults().onExitToMenu();
		seconds(3f);
		float driven = slot(0).missionParams[0];
		Assert.True(driven >= 2500f);

		restart();
		seconds(3f);
		Assert.Equal(new[] { 10, 4, 5 }, ids());
		Assert.Equal(new[] { typeof(DistanceMission), typeof(CrashXTimes), typeof(NearMissXCars) }, MissionManager.Instance.missions.Select(m => m.GetType()));
		Assert.Equal(new[] { driven, 1f, 3f }, MissionManager.Instance.missions.Select(m => m.missionParams[0]));
		toMapSelection();
		MissionGUI gui = openMissions();
		Assert.StartsWith("(" + (int)(10000f - driven) + " TO GO)", labels(gui)[3]);
		Assert.StartsWith("(2 TO GO)", labels(gui)[4]);
		Assert.StartsWith("(2 TO GO)", labels(gui)[5]);
	}
}
