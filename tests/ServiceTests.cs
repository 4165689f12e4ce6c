/*
 * Drives the game's reward, store and sound paths by calling the ad, store and GUI managers
 * directly. Video rewards are read from PlayerPrefs: a test writes RewardType, and dReward for the
 * double reward, as the screen would, then calls reportFinishedVideo on an ad network. A finished
 * report pays and clears the keys, so a repeat report pays nothing. Store tests switch IAPManager
 * to paid, buy through GUI buttons or product IDs and check cash, bonus items and unlocks. playing
 * looks through the SoundManager's audio sources for a playing clip by name.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's paths through the stand-ins of ads, store billing and sound. The free-coin
/// video is in ShopTests, the offer videos in OfferTests.
/// </summary>
public class ServiceTests : GameTest
{
	static ConfirmPopUp popup() { return GUI2D.Instance.ConfirmPopUp; }

	static bool playing(string clip)
	{
		// Returns true as soon as any source under SoundManager is playing a clip with that name.
		foreach (AudioSource s in GameObject.Find("SoundManager").GetComponentsInChildren<AudioSource>())
			if (s.isPlaying && s.clip.name == clip) return true;
		return false;
	}

	[Fact]
	public void finishedVideoPaysDoubleRewardOnce()
	{
		startReturning();
		int cash = User.Instance.Cash;

		// what the results screen stores before its video; a video that did not finish pays nothing
		// and drops the pending reward
		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.DoubleReward);
		PlayerPrefs.SetInt("dReward", 300);
		// An unfinished report from one network drops the pending reward, so the finished report
		// that follows from another network finds nothing to pay.
		AdmobAd.Instance.reportFinishedVideo(false);
		ChartBoostAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash, User.Instance.Cash);

		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.DoubleReward);
		PlayerPrefs.SetInt("dReward", 300);
		// A finished report pays the stored 300, shows the REWARD popup and resets both keys to 0.
		ChartBoostAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash + 300, User.Instance.Cash);
		Assert.Equal("REWARD", popup().title.text);
		Assert.Equal(0, PlayerPrefs.GetInt("RewardType"));
		Assert.Equal(0, PlayerPrefs.GetInt("dReward"));
		// A report from a third network pays nothing, because the keys were already cleared.
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash + 300, User.Instance.Cash);
	}

	[Fact]
	public void dailyBonusDoubleNeedsAFinishedVideo()
	{
		startReturning();
		// Moving the bonus timer back a day and restarting makes the daily bonus due when the menu
		// opens.
		User.Instance.DailyBonusTimer = DateTime.Now.AddDays(-1).Ticks;
		User.Instance.saveData();
		restart();
		seconds(3f);
		DailyBonusGUI bonus = GUI2D.Instance.DailyBonusGUI;
		Assert.NotNull(bonus);
		int cash = User.Instance.Cash;

		// With no video loaded, asking to double the bonus only shows a not-available popup.
		bonus.onDoubleReward();
		Assert.Equal("DAILY BONUS", popup().title.text);
		Assert.Contains("VIDEOAD IS NOT AVAILABLE", popup().desc.text);
		popup().onAccept();

		// what onDoubleReward stores before a video
		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.DoubleDailyBonus);
		// A failed video shows a failure message, pays nothing and leaves the bonus pending.
		UnityAd.Instance.reportFinishedVideo(false);
		Assert.Contains("FAILED TO DOUBLE", popup().desc.text);
		Assert.Equal(cash, User.Instance.Cash);
		Assert.True(GUI2D.Instance.HasDailyBonus());
		popup().onAccept();

		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.DoubleDailyBonus);
		UnityAd.Instance.reportFinishedVideo(true);
		// A finished video pays twice the first day's reward and consumes the bonus; the repeat
		// report below adds nothing.
		Assert.Equal(cash + 2 * GameBalance.DailyBonusRewards[0], User.Instance.Cash);
		Assert.False(GUI2D.Instance.HasDailyBonus());
		Assert.Equal(0, PlayerPrefs.GetInt("RewardType"));
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash + 2 * GameBalance.DailyBonusRewards[0], User.Instance.Cash);
	}

	[Fact]
	public void paidStoreGrantsEachProductKind()
	{
		startReturning();
		IAPManager.Instance.setPaid(true);
		int cash = User.Instance.Cash;

		GUI2D.Instance.TopInfoPanel.onShowIAP();
		frames(1);
		IAPGUI shop = GUI2D.Instance.IAPGUI;
		shop.onPack1();
		shop.onPack2();
		shop.onPack3();
		shop.onDoubleParts();
		shop.onDoubleCash();
		// The three packs add 25000, 100000 and 300000; the two doubles grant bonus items and make
		// the profile premium.
		Assert.Equal(cash + 25000 + 100000 + 300000, User.Instance.Cash);
		Assert.True(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Parts));
		Assert.True(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Coins_AfterRound));
		Assert.True(User.Instance.isPremiumUser());
		Assert.Equal("PURCHASE", popup().title.text);
		shop.onBack();
		frames(1);

		// a premium car, as the garage's unlock button buys it
		int rammer = (int)PlayerVehicle.eVehicle.Charger;
		cash = User.Instance.Cash;
		// Buying the car by its vehicle IAP id unlocks it without spending cash.
		IAPManager.Instance.purchaseItem(Constants.getVehicleIAP(rammer));
		Assert.True(User.Instance.isVehicleUnlocked(rammer));
		Assert.Equal(cash, User.Instance.Cash);

		GUI2D.Instance.MainMenuGUI.onSpecialOffer();
		frames(1);
		GUI2D.Instance.SpecialOffersGUI.onOfferPriceCutter();
		Assert.True(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.PriceCutter));
		// Once PriceCutter is owned, rim 1's price reports a bonus of 50.
		Assert.Equal(50, GameBalance.getRimPrice(1).bonus);
		GUI2D.Instance.SpecialOffersGUI.onOfferPremiumCars();
		Assert.True(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.PremiumCarPack));
		foreach (PlayerVehicle.eVehicle v in new[] { PlayerVehicle.eVehicle.F1, PlayerVehicle.eVehicle.FireTruck, PlayerVehicle.eVehicle.Pagani, PlayerVehicle.eVehicle.BT57 })
			Assert.True(User.Instance.isVehicleUnlocked((int)v));
		Assert.Equal(cash, User.Instance.Cash);

		GUI2D.Instance.SpecialOffersGUI.onBack();
		frames(1);
		GUI2D.Instance.MainMenuGUI.onPlay();
		frames(1);
		find<GameModeSelection>().onFreeRide();
		frames(1);
		GUI2D.Instance.MapSelectionGUI.onUnlockMap2();
		frames(1);
		// Unlocking map 2 by IAP unlocks map index 1 and costs no cash.
		GUI2D.Instance.UnlockMapPopup.onUnlockByIAP();
		Assert.True(User.Instance.isMapUnlocked(1));
		Assert.Equal(cash, User.Instance.Cash);
		Assert.Equal("PURCHASE", popup().title.text);
	}

	[Fact]
	public void restoreSkipsConsumables()
	{
		startReturning();
		GUI2D.Instance.MainMenuGUI.onOptions();
		frames(1);
		OptionsGUI options = GUI2D.Instance.OptionsGUI;

		// Before anything is bought, a restore reports that no items are available.
		options.onRestorePurchase();
		Assert.Equal("NO ITEMS ARE AVAILABLE!", popup().desc.text);
		popup().onAccept();

		IAPManager.Instance.setPaid(true);
		IAPManager.Instance.purchaseItem("com.galnodex.small_coin_pack");
		IAPManager.Instance.purchaseItem("com.galnodex.double_coins");
		popup().onAccept();
		int cash = User.Instance.Cash;
		// The restore re-grants the double-coins item, but the unchanged cash shows that the coin
		// pack is not paid again.
		options.onRestorePurchase();
		Assert.Equal("YOUR ITEMS HAVE BEEN RESTORED!", popup().desc.text);
		Assert.Equal(cash, User.Instance.Cash);
		Assert.True(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Coins_AfterRound));
	}

	[Fact]
	public void soundOffSilencesEffectsAndMusicReturns()
	{
		startReturning();
		// The menu music clip plays at start, and opening options plays the tap effect.
		Assert.True(playing("fx_Menu"));
		GUI2D.Instance.MainMenuGUI.onOptions();
		frames(1);
		OptionsGUI options = GUI2D.Instance.OptionsGUI;
		Assert.True(playing("fx_GuiTap"));

		// Turning both off stops the menu clip at once, and both flags are saved as off.
		options.onSoundOnOff();
		options.onMusicOnOff();
		Assert.False(playing("fx_Menu"));
		options.onBack();
		seconds(1.5f);
		Assert.False(User.Instance.SoundEnabled);
		Assert.False(User.Instance.MusicEnabled);

		GUI2D.Instance.MainMenuGUI.onOptions();
		frames(1);
		// With sound off, opening options plays no tap; turning music back on restarts the menu
		// clip while effects stay silent.
		Assert.False(playing("fx_GuiTap"));
		GUI2D.Instance.OptionsGUI.onMusicOnOff();
		Assert.True(playing("fx_Menu"));
		Assert.False(playing("fx_GuiTap"));
		Assert.True(User.Instance.MusicEnabled);
	}
}
