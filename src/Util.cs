/*
 * Shared helpers for time, units, quality settings, number formatting and random picks. sTimeInfo
 * pairs a remaining span with its display text, built by getRemainigTime from a stored tick count.
 * The time helpers compare against local time through GetNow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public struct sTimeInfo
{
	public string timeInStr;
	public TimeSpan span;
	
	public bool timeIsElapsed()
	{
		// Zero or negative remaining time counts as elapsed.
		return span.TotalSeconds <= 0;
	}
}

public static class Util
{
	public const int ONE_DAY_IN_SEC = 86400; //24 * 60 * 60
	public const int ONE_HOUR_IN_SEC = 3600; //1 * 60 * 60
	
	public static DateTime GetNow()
	{
		return System.DateTime.Now;
	}
	
	public static float castFloatFromInt(int val)
	{
		return (float)val;
	}
	
	public static float convertSecToMin(float sec)
	{
		return sec / 60.0f;
	}
		
	public static string scoreFormat1K(int score)
	{
		string value = string.Empty;
		
		// Integer division truncates: 12345 gives front 12000, back 345 and bval 3, so "12.3K";
		// the tenth is cut, not rounded.
		int front = (score / 1000) * 1000;

		int back = score - front;
		int bval = back / 100;

		value = (front / 1000) + "." + bval + "K";
		return value;
	}
	
	public static float convertSpeedToHUD(float speed)
	{
		return speed * GameBalance.PlayerCarSpeedMulInHUD;
	}

	public static int convertSpeed(float speed, int speedMeasureType)
	{
		return (speedMeasureType == (int)Constants.eMeasureType.eMT_KM) ? (int)speed : (int)(speed * Constants.KMH_TO_MILES);
	}
		
	public static float convertMeter(float meter, int measureType)
	{
		// Meters become kilometers first, then the KMH_TO_MILES factor gives miles for the other
		// measure type.
		return (measureType == (int)Constants.eMeasureType.eMT_KM) ? meter * 0.001f : meter * 0.001f * Constants.KMH_TO_MILES;
	}
		
	public static string measureTypeString(int measureType, bool full = false) 
	{
		return (!full) ? ((measureType == (int)Constants.eMeasureType.eMT_KM) ? "KMH" : "MPH")	: ((measureType == (int)Constants.eMeasureType.eMT_KM) ? "KM" : "MILES");
	}
	
	public static void setGraphicsQuality(Constants.eGraphicsQuality gQuality)
	{
		switch(gQuality)
		{
		// The false argument tells Unity not to apply expensive changes such as anti-aliasing
		// right away.
		case Constants.eGraphicsQuality.Low: QualitySettings.SetQualityLevel((int)Constants.eGraphicsQuality.Low, false); break;
		case Constants.eGraphicsQuality.Med: QualitySettings.SetQualityLevel((int)Constants.eGraphicsQuality.Med, false); break;
		case Constants.eGraphicsQuality.High: QualitySettings.SetQualityLevel((int)Constants.eGraphicsQuality.High, false); break;			
		}
	}
	
	public static void setShadowDistance(float sDist) 
	{
		// Shadow distance is left unchanged at the Low level or below.
		if(QualitySettings.GetQualityLevel() > (int)Constants.eGraphicsQuality.Low)
		{
			QualitySettings.shadowDistance = sDist;	
		}
	}
	
	public static bool isTimeElapsed(long ticks, int timeLimit)
	{
		System.DateTime timeNow = GetNow();
		// ticks are DateTime ticks compared against local now, and timeLimit is in seconds.
		System.DateTime timeBefore = new System.DateTime(ticks);
		
		return (timeNow - timeBefore).TotalSeconds >= timeLimit;
	}
	
	public static sTimeInfo getRemainigTime(long ticks, eTimeOffSet type, int offset = 1)
	{
		System.DateTime before = new System.DateTime(ticks);
		
		if(type == eTimeOffSet.Day)
			before = before.AddDays(offset);
		else if(type == eTimeOffSet.Hour)
			before = before.AddHours(offset);
		else
			before = before.AddMinutes(offset);
		
		// Rebuilding the deadline drops its milliseconds: ticks at 10:00:00.700 with one Hour give
		// a deadline of 11:00:00, and a now of 10:30:15 yields 00:29:45.
		DateTime deadline = new DateTime(before.Year, before.Month, before.Day, before.Hour, before.Minute, before.Second);
		
		DateTime now = GetNow();
		
		TimeSpan span = deadline - now;

		string str = string.Empty;

		// Any negative component means the deadline has passed, so the text shows zeros while span
		// keeps the negative value for timeIsElapsed.
		if(span.Hours < 0 || span.Minutes < 0 || span.Seconds < 0)
		{
			str = "00:00:00";
		}
		else
		{
			if(type == eTimeOffSet.Day)
				str = new TimeSpan(span.Days, span.Hours, span.Minutes).ToString();
			else
				str = new TimeSpan(span.Hours, span.Minutes, span.Seconds).ToString();
		}

		sTimeInfo timeInfo;
		timeInfo.timeInStr = str;
		timeInfo.span = span;
		
		return timeInfo;
	}

	public static bool isActivateNetworkConnection()
	{
		// This reports only that some network is reachable, not that a request will succeed.
		return (Application.internetReachability != NetworkReachability.NotReachable);
	}
	
	public static int randomElement(List<int> elements)
	{
		int randomIndex = UnityEngine.Random.Range(0, elements.Count);
		// Random.Range excludes Count; for an empty list it returns 0, the check fails, and 0 is
		// returned.
		return randomIndex < elements.Count ? elements[randomIndex] : 0;
	}
}
