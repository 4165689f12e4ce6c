using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The daily bonus. Days pass by moving the stored claim time (User.DailyBonusTimer) back;
/// the game is then started again, as a player coming back would.
/// </summary>
public class DailyBonusTests : GameTest
{
	/// <summary>
	/// The last claim was of day lastDay, daysAgo calendar days ago; the menu opens again.
	/// </summary>
	DailyBonusGUI comeBack(int lastDay, int daysAgo)
	{
		User.Instance.DailyBonusDay = lastDay;
		User.Instance.DailyBonusTimer = DateTime.Now.AddDays(-daysAgo).Ticks;
		User.Instance.saveData();
		restart();
		seconds(3f);
		return GUI2D.Instance.DailyBonusGUI;
	}

	/// <summary>
	/// The day whose marker the popup shows (two markers would read as two digits).
	/// </summary>
	static int offeredDay(DailyBonusGUI gui)
	{
		int shown = 0;
		for (int i = 0; i < gui.days.Length; i++)
			if (gui.days[i].gameObject.activeSelf) shown = shown * 10 + i + 1;
		return shown;
	}

	[Fact]
	public void NewDayOffersTheRewardCollectingPaysAndDoublingNeedsAVideo()
	{
		startReturning();
		Assert.False(GUI2D.Instance.HasDailyBonus());

		DailyBonusGUI gui = comeBack(0, 1);
		Assert.Equal(1, offeredDay(gui));
		int cash = User.Instance.Cash;

		// no video here: an info popup says so, the bonus stays open and nothing is paid
		gui.onDoubleReward();
		Assert.Equal("DAILY BONUS", GUI2D.Instance.ConfirmPopUp.title.text);
		GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.True(GUI2D.Instance.HasDailyBonus());
		Assert.Equal(cash, User.Instance.Cash);

		gui.onCollect();
		frames(1);
		Assert.Equal(cash + GameBalance.DailyBonusRewards[0], User.Instance.Cash);
		Assert.Equal("REWARD", GUI2D.Instance.ConfirmPopUp.title.text);
		Assert.False(GUI2D.Instance.HasDailyBonus());

		// the same day again: no bonus
		restart();
		seconds(3f);
		Assert.False(GUI2D.Instance.HasDailyBonus());
	}

	[Fact]
	public void StreakGoesOnNextDayRestartsAfterAMissedDayAndWrapsAfterTheFifth()
	{
		startReturning();
		// one part short of the first locked map, as if collected on earlier days
		User.Instance.addMapPart(1, Road.themes[1].parts - 1);

		// fifth day: parts, one car part and one map part per round
		DailyBonusGUI gui = comeBack(4, 1);
		Assert.Equal(5, offeredDay(gui));
		int cash = User.Instance.Cash;
		gui.onCollect();
		frames(1);
		int rounds = -GameBalance.DailyBonusRewards[4];
		Assert.Equal(rounds, User.Instance.getCollectedVehicleParts((int)PlayerVehicle.eVehicle.Charger));
		Assert.True(User.Instance.isMapUnlocked(1));
		Assert.Equal(rounds - 1, User.Instance.getCollectedMapParts(2));
		Assert.Equal(cash, User.Instance.Cash);
		// the completed map is announced as a map
		Assert.Contains("NEW MAP: " + Road.themeNames[1], GUI2D.Instance.RewardPopup.desc.text);

		// the next day starts over at day 1
		gui = comeBack(User.Instance.DailyBonusDay, 1);
		Assert.Equal(1, offeredDay(gui));

		// a missed day: day 3 would be next, day 1 is offered and collected
		gui = comeBack(2, 2);
		Assert.Equal(1, offeredDay(gui));
		gui.onCollect();
		Assert.Equal(1, User.Instance.DailyBonusDay);

		// the day after: day 2
		gui = comeBack(User.Instance.DailyBonusDay, 1);
		Assert.Equal(2, offeredDay(gui));
	}
}
