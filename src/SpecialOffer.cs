using UnityEngine;

/// <summary>
/// One offer slot: id is its eSpecialOffer, type an eSpecialOfferTypes, bonus the percent off.
/// progress -1 means not activated. timer holds the DateTime ticks its time limit runs from.
/// </summary>
[System.Serializable]
public class SpecialOffer
{
	public int id;
	public int type;
	public int bonus;
	public int progress;
	public long timer;

	public void reset()
	{
		progress = -1;
		resetTimer();
	}

	public void resetTimer()
	{
		timer = Util.GetNow().Ticks;
	}

	/// <summary>
	/// True while the slot's time limit has not run out since timer.
	/// </summary>
	public bool isActive()
	{
		return !Util.isTimeElapsed(timer, GameBalance.SpecialOfferTimeLimitsInHour[id] * 3600);
	}
}
