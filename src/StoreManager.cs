using UnityEngine;

public class StoreManager
{
	/// <summary>
	/// Bonus items kept in UserData.bonusItems, granted by Game.purchaseSucceeded.
	/// </summary>
	public enum eBonusItem
	{
		x2_Parts = 1,
		x2_Coins_AfterRound = 2,
		PriceCutter = 3,
		PremiumCarPack = 4
	}
}
