/*
 * Opens the shop from the top info panel and checks what it pays with the store unpaid and when
 * enough distance has been driven for free coins. openShop waits one frame after the button so the
 * shop exists before IAPGUI is read. Free coins need driven distance; once it is reached, a
 * finished video report with RewardType set pays VideoAdRewardCash once and resets the distance.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shop (IAPGUI) opened from the menu's top panel.
/// </summary>
public class ShopTests : GameTest
{
	static IAPGUI openShop()
	{
		GUI2D.Instance.TopInfoPanel.onShowIAP();
		frames(1);
		return GUI2D.Instance.IAPGUI;
	}

	[Fact]
	public void unpaidStoreGrantsNothingAndFreeCoinsAskForDistance()
	{
		startReturning();
		int cash = User.Instance.Cash;
		IAPGUI shop = openShop();

		// An unpaid store shows empty prices, and every buy button changes nothing and opens no
		// popup.
		foreach (Text price in shop.pricesLbl) Assert.Equal("", price.text);
		shop.onPack1();
		shop.onPack2();
		shop.onPack3();
		shop.onDoubleParts();
		shop.onDoubleCash();
		Assert.Equal(cash, User.Instance.Cash);
		Assert.False(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Parts));
		Assert.False(User.Instance.hasBonusItem((int)StoreManager.eBonusItem.x2_Coins_AfterRound));
		Assert.False(User.Instance.isPremiumUser());
		Assert.Null(GUI2D.Instance.ConfirmPopUp);

		// nothing driven yet: the profile counts in miles, 5000 * 0.621371 m = 1.9 miles to go
		Assert.False(shop.freeCoinLbls[0].gameObject.activeSelf);
		Assert.Equal("1.9 MILES TO GO", shop.freeCoinLbls[1].text);
		shop.onFreeCash();
		Assert.Equal("YOU HAVE TO TAKE 1.9 MILES TO GET FREE COINS!", GUI2D.Instance.ConfirmPopUp.desc.text);
		Assert.Equal(cash, User.Instance.Cash);
	}

	[Fact]
	public void enoughDistanceOffersFreeCoinsByVideo()
	{
		startReturning();
		// The distance is set before the shop opens, so the shop shows the ready label and hint
		// instead of the distance left.
		User.Instance.DistanceToFreeVideo = 3107f;
		int cash = User.Instance.Cash;
		IAPGUI shop = openShop();

		Assert.True(shop.freeCoinLbls[0].gameObject.activeSelf);
		Assert.False(shop.freeCoinLbls[1].gameObject.activeSelf);
		Assert.True(shop.tutorialImg.gameObject.activeSelf);

		// no network has a video here
		shop.onFreeCash();
		Assert.Equal("FREE COINS", GUI2D.Instance.ConfirmPopUp.title.text);
		Assert.Contains("VIDEOAD IS NOT AVAILABLE", GUI2D.Instance.ConfirmPopUp.desc.text);
		Assert.Equal(cash, User.Instance.Cash);
		GUI2D.Instance.ConfirmPopUp.onAccept();

		// what onFreeCash stores before a video plays; the network reports it finished
		PlayerPrefs.SetInt("RewardType", (int)Constants.eRewardType.coins);
		// A finished report pays the video reward and resets the distance to 0; the repeat report
		// pays nothing.
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash + GameBalance.VideoAdRewardCash, User.Instance.Cash);
		Assert.Equal(0f, User.Instance.DistanceToFreeVideo);
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.Equal(cash + GameBalance.VideoAdRewardCash, User.Instance.Cash);

		shop.onBack();
		frames(1);
		// Leaving the shop marks its tutorial complete and removes the shop.
		Assert.True(User.Instance.isTutorialCompleted(Constants.eTutorial.Shop));
		Assert.Null(find<IAPGUI>());
	}
}
