/*
 * Runs a five-day daily reward streak stored on User.Instance as a day index and a tick timestamp
 * of the last claim. GetActualDailyBonus compares the calendar day of the last claim with
 * Util.GetNow to pick today's reward or null, and ChangeActualDailyBonus records a claim. The
 * remaining-time helpers measure up to the midnight ending the day after the last claim.
 * setNotification uses that to schedule a single reminder, guarded by the DailyBonusNoti
 * PlayerPrefs flag.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/************************************************************************/
public class DailyBonus
{
    #region Properties
    public int ID;
    public int Reward;

    public DailyBonus(int id, int reward)
    {
        ID = id;
        Reward = reward;
    }

    private static List<DailyBonus> _dailyBonuses;
    /// <summary>
    /// The list is built on first access and then reused. GameBalance.DailyBonusRewards needs at
    /// least five entries, since it is read at index 0 to 4.
    /// </summary>
    public static List<DailyBonus> DailyBonuses
    {
        get
        {
            if (_dailyBonuses == null)
            {
                _dailyBonuses = new List<DailyBonus>();
                
                _dailyBonuses.Add(new DailyBonus(1, GameBalance.DailyBonusRewards[0])); // 1st day
                _dailyBonuses.Add(new DailyBonus(2, GameBalance.DailyBonusRewards[1])); // 2nd day
                _dailyBonuses.Add(new DailyBonus(3, GameBalance.DailyBonusRewards[2])); // 3rd day
                _dailyBonuses.Add(new DailyBonus(4, GameBalance.DailyBonusRewards[3])); // 4th day
                _dailyBonuses.Add(new DailyBonus(5, GameBalance.DailyBonusRewards[4])); // 5th day
            }

            return _dailyBonuses;
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Linear search by ID that returns null when no entry matches.
    /// </summary>
    private static DailyBonus GetDailyBonus(int id)
    {
        foreach (DailyBonus db in DailyBonuses)
        {
            if (db.ID == id)
                return db;
        }

        return null;
    }

    /// <summary>
    /// Any day outside 1 to 5, including 0 or a negative value, falls back to the day 1 bonus.
    /// </summary>
    public static DailyBonus GetDailyBonusByDay(int day)
    {
        switch (day)
        {
            case 1: return GetDailyBonus(1);
            case 2: return GetDailyBonus(2);
            case 3: return GetDailyBonus(3);
            case 4: return GetDailyBonus(4);
            case 5: return GetDailyBonus(5);
            default: return GetDailyBonus(1);
        }
    }

    /// <summary>
    /// A diff of zero or less returns null: the last claim was today, or the clock is behind it.
    /// The stored day is the last claimed day. Day 3 claimed yesterday gives day 4, and a stored 0
    /// left by the wrap gives day 1.
    /// </summary>
    public static DailyBonus GetActualDailyBonus()
    {
        int day = User.Instance.DailyBonusDay;
        long timer = User.Instance.DailyBonusTimer;
        DateTime date = new DateTime(timer);

        int diff = GetDayDiff(date, Util.GetNow());

        // Last claim was yesterday
        if (diff == 1)
            return GetDailyBonusByDay(day + 1);
        // Last claim was two or more days ago
        else if (diff > 1)
            return GetDailyBonusByDay(1);
        else
            return null;
    }

    /// <summary>
    /// Example: stored day 4 claimed yesterday becomes 5, then wraps to 0, so the next bonus
    /// offered is day 1. Any other nonzero diff, including a negative one, sets the stored day to
    /// 1. The timer only moves when diff is positive.
    /// </summary>
    public static void ChangeActualDailyBonus()
    {        
        // Get Temporary variable
        int day = User.Instance.DailyBonusDay;
        long timer = User.Instance.DailyBonusTimer;
        DateTime date = new DateTime(timer);

        int diff = GetDayDiff(date, Util.GetNow());

        // Advance the bonus day
        User.Instance.DailyBonusDay++;

        // If 5 or more, reset it to 0
        if (User.Instance.DailyBonusDay >= 5)
        {
            User.Instance.DailyBonusDay = 0;
        }

        // Yesterday (consecutive)
        if (diff == 1)
        {
            User.Instance.DailyBonusDayDiff = 1;
        }
        // Any other day - reset streak
        else if (diff != 0)
        {
            User.Instance.DailyBonusDayDiff = 0;
            User.Instance.DailyBonusDay = 1;
        }

        // Update Timer
        if (diff > 0)
        {
            User.Instance.DailyBonusTimer = Util.GetNow().Ticks;
        }

        // The flag is cleared first so that setNotification can schedule a new reminder.
        PlayerPrefs.SetInt("DailyBonusNoti", 0);
        setNotification();
    }

    /// <summary>
    /// Compares calendar dates only. 23:59 on one day to 00:01 the next gives 1, while 00:01 to
    /// 23:59 on the same day gives 0.
    /// </summary>
    public static int GetDayDiff(DateTime day, DateTime newDay)
    {
        DateTime startDay = new DateTime(day.Year, day.Month, day.Day);
        DateTime today = new DateTime(newDay.Year, newDay.Month, newDay.Day);

        return (int)(today - startDay).TotalDays;
    }

    /// <summary>
    /// Builds hh:mm:ss from only the hours, minutes and seconds of the span; any negative part
    /// yields 00:00:00.
    /// </summary>
    public static string getRemainingTimeStr()
    {
        long timer = User.Instance.DailyBonusTimer;
        DateTime date = new DateTime(timer);

        date = date.AddDays(1);

        DateTime tomorrow = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
        DateTime now = Util.GetNow();

        TimeSpan ts = tomorrow - now;
        string rwTime = string.Empty;

        if (ts.Hours < 0 || ts.Minutes < 0 || ts.Seconds < 0)
            rwTime = "00:00:00";
        else
            rwTime = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds).ToString();

        return rwTime;
    }

    /// <summary>
    /// Has the same target as getRemainingTimeStr but returns whole seconds, which are negative
    /// once that midnight has passed.
    /// </summary>
    public static long getRemainingTime()
    {
        long timer = User.Instance.DailyBonusTimer;
        DateTime date = new DateTime(timer);

        date = date.AddDays(1);

        DateTime tomorrow = new DateTime(date.Year, date.Month, date.Day, 0, 0, 0);
        DateTime now = Util.GetNow();

        return (long)(tomorrow - now).TotalSeconds;
    }

    public static void setNotification()
    {
        bool hasShown = PlayerPrefs.GetInt("DailyBonusNoti", 0) == 1;

        if (!hasShown)
        {
            long rwTime = getRemainingTime();

            // Send notification if the next bonus is within 24 hours
            if (rwTime > 0 && rwTime <= 24 * 60 * 60)
            {
                // Adding 14 hours moves the reminder from midnight to 14:00 on the day after the
                // last claim. For example, 3 hours left gives 17 hours.
                rwTime += 14 * 60 * 60;
                LocalNotification.SendNotification(1, rwTime, "DAILY BONUS", "Come back to get your reward!", new Color32(1, 0, 0, 1), true, true, true, string.Empty, LocalNotification.NotificationExecuteMode.Inexact);
                PlayerPrefs.SetInt("DailyBonusNoti", 1);
            }
        }
    }
    #endregion
}
