using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The special offers screen, and the rule on when an offer's price bonus applies.
/// </summary>
public class OfferTests : GameTest
{
	/// <summary>
	/// The price the game asks for one item of the offer type (eSpecialOfferTypes order).
	/// </summary>
	static ItemPrice priceOf(int type)
	{
		switch ((eSpecialOfferTypes)type)
		{
		case eSpecialOfferTypes.Cars: return VehicleParams.getVehicleCoinPrice((int)PlayerVehicle.eVehicle.PickUp);
		case eSpecialOfferTypes.Maps: return GameBalance.getThemePrice(1);
		case eSpecialOfferTypes.PaintJobs: return GameBalance.getPaintJobPrice(1);
		case eSpecialOfferTypes.Rims: return GameBalance.getRimPrice(1);
		default: return GameBalance.getCustomItemPrice(1, 0, 201);
		}
	}

	static string popupTitle() { return GUI2D.Instance.ConfirmPopUp.title.text; }

	[Fact]
	public void offersActivateByVideoAndDiscount()
	{
		startReturning();
		// the screen opens offline, then the network comes back
		Engine.SetReachability(NetworkReachability.NotReachable);
		GUI2D.Instance.MainMenuGUI.onSpecialOffer();
		frames(1);
		SpecialOffersGUI gui = GUI2D.Instance.SpecialOffersGUI;
		Assert.True(gui.noWifiImgs[0].gameObject.activeSelf && !gui.buttonLbls[0].gameObject.activeSelf);
		Engine.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
		seconds(3.1f);
		Assert.False(gui.noWifiImgs[0].gameObject.activeSelf || gui.noWifiImgs[1].gameObject.activeSelf);
		Assert.True(gui.buttonLbls[0].gameObject.activeSelf && gui.buttonLbls[1].gameObject.activeSelf);
		SpecialOffer small = SpecialOfferManager.SPOFFER(0), large = SpecialOfferManager.SPOFFER(1);
		Assert.Equal(new[] { 0, 1, -1, -1 }, new[] { small.id, large.id, small.progress, large.progress });
		Assert.Equal("WATCH VIDEO\nTO ACTIVATE", gui.buttonLbls[0].text);
		Assert.Equal("WATCH VIDEO\nTO ACTIVATE", gui.buttonLbls[1].text);
		Assert.Contains(small.bonus + "% OFF", gui.offerInfosLbls[0].text);
		Assert.Contains(large.bonus + "% OFF", gui.offerInfosLbls[1].text);
		int smallFull = priceOf(small.type).price;

		// no video here: each button says so
		gui.onOfferSmall();
		Assert.Equal("SMALL OFFER", popupTitle());
		GUI2D.Instance.ConfirmPopUp.onAccept();
		gui.onOfferLarge();
		Assert.Equal("LARGE OFFER", popupTitle());
		GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.Equal(-1, small.progress);

		// the reward kinds the buttons store before a video, reported finished by a network
		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.SmallOffer);
		UnityAd.Instance.reportFinishedVideo(true);
		Assert.True(SpecialOfferManager.isOfferEnabled(small));
		Assert.Equal("REWARD", popupTitle());
		Assert.Equal((int)Math.Round(smallFull * (1 - small.bonus * 0.01)), priceOf(small.type).price);
		GUI2D.Instance.ConfirmPopUp.onAccept();

		PlayerPrefs.SetInt("RewardType", (int)Constants.eVideoRewards.LargeOffer);
		ChartBoostAd.Instance.reportFinishedVideo(true);
		int limit = GameBalance.getSpecialOfferMissionLimit(large.bonus);
		Assert.Equal(0, large.progress);
		Assert.Equal("COMPLETE\n" + limit + " MISSIONS", gui.buttonLbls[1].text);
		Assert.False(SpecialOfferManager.isOfferEnabled(large));
		GUI2D.Instance.ConfirmPopUp.onAccept();

		// the large offer advances with missions: one short of its limit, one more completed
		large.progress = limit - 1;
		int largeFull = priceOf(large.type).price;
		gui.onBack();
		frames(1);
		GUI2D.Instance.MainMenuGUI.onPlay();
		frames(1);
		find<GameModeSelection>().onFreeRide();
		frames(1);
		MissionManager.Instance.missions[0].IsCompleted = true;
		GUI2D.Instance.MapSelectionGUI.onMission();
		frames(2);
		Assert.Equal(limit, large.progress);
		Assert.True(SpecialOfferManager.isOfferEnabled(large));
		Assert.Equal(large.bonus, priceOf(large.type).bonus);
		Assert.True(priceOf(large.type).price < largeFull);

		// an active offer discounts whichever kind it names
		large.progress = -1;
		for (int type = 0; type <= (int)eSpecialOfferTypes.CustomItems; type++)
		{
			small.type = type;
			Assert.Equal(small.bonus, priceOf(type).bonus);
		}
	}

	[Fact]
	public void priceBonusOnlyWhileEnabledAndActive()
	{
		startReturning();
		SpecialOffer small = SpecialOfferManager.SPOFFER(0), large = SpecialOfferManager.SPOFFER(1);
		small.type = (int)eSpecialOfferTypes.Cars;
		large.type = (int)eSpecialOfferTypes.Rims;
		int car = (int)PlayerVehicle.eVehicle.PickUp;
		int carPrice = VehicleParams.vehicleParamss[car].price;

		// generated, not activated
		Assert.Equal(carPrice, VehicleParams.getVehicleCoinPrice(car).price);
		Assert.Equal(0, GameBalance.getRimPrice(1).bonus);

		small.progress = 0;
		Assert.Equal((int)Math.Round(carPrice * (1 - small.bonus * 0.01)), VehicleParams.getVehicleCoinPrice(car).price);

		// the large offer's video was watched, but its missions are not done
		large.progress = GameBalance.getSpecialOfferMissionLimit(large.bonus) - 1;
		Assert.Equal(0, GameBalance.getRimPrice(1).bonus);
		large.progress++;
		Assert.Equal(large.bonus, GameBalance.getRimPrice(1).bonus);

		// offers apply only online
		Engine.SetReachability(NetworkReachability.NotReachable);
		Assert.Equal(carPrice, VehicleParams.getVehicleCoinPrice(car).price);
		Engine.SetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);

		// time ran out: the small offer lasts 1 hour, the large 24
		small.timer = DateTime.Now.AddHours(-1).AddMinutes(-1).Ticks;
		Assert.Equal(carPrice, VehicleParams.getVehicleCoinPrice(car).price);
		large.timer = DateTime.Now.AddHours(-23).Ticks;
		Assert.Equal(large.bonus, GameBalance.getRimPrice(1).bonus);
		large.timer = DateTime.Now.AddHours(-25).Ticks;
		Assert.Equal(0, GameBalance.getRimPrice(1).bonus);
	}
}
