using UnityEngine;
using Xunit;

/// <summary>
/// The garage, and the rules it rests on: the car price with its discount, premium cars
/// from parts.
/// </summary>
public class GarageTests : GameTest
{
	const int PickUp = (int)PlayerVehicle.eVehicle.PickUp, HotRod = (int)PlayerVehicle.eVehicle.HotRoad;
	const int Rally = (int)PlayerVehicle.eVehicle.Rally, StockCar = (int)PlayerVehicle.eVehicle.Nascar;
	const int RaceCar = (int)PlayerVehicle.eVehicle.F1, Rammer = (int)PlayerVehicle.eVehicle.Charger;

	/// <summary>
	/// The garage's handlers read the touch that pressed the button (off the car).
	/// </summary>
	static void press() { Engine.SetTouches(Engine.MakeTouch(TouchPhase.Ended, new Vector2(20f, 700f))); }

	static int front() { return (int)Game.Instance.actMenuCarOrder[Garage.catCategory][0].vehicleID; }

	/// <summary>
	/// The menu after its loading screen has gone (startReturning returns while it still shows).
	/// </summary>
	void menu()
	{
		startReturning();
		seconds(1f);
	}

	static GarageGUI openGarage()
	{
		GUI2D.Instance.MainMenuGUI.onGarage();
		frames(1);
		return GUI2D.Instance.GarageGUI;
	}

	[Fact]
	public void BrowseBuyRefuseAskTheStoreAndLeaveOnTheBoughtCar()
	{
		menu();
		User.Instance.addCash(5000 - User.Instance.Cash);
		GarageGUI g = openGarage();
		Assert.Equal(PickUp, front());

		// a swipe to the left shows the next category
		Engine.SetTouches(Engine.MakeTouch(TouchPhase.Began, new Vector2(700f, 700f)));
		frames(1);
		Engine.SetTouches(Engine.MakeTouch(TouchPhase.Moved, new Vector2(400f, 700f)));
		seconds(0.5f);
		Assert.Equal((int)VehicleParams.eCarCategories.Race, Garage.catCategory);
		Assert.Equal(Rally, front());
		Assert.Equal("o3000", g.unlockLbl[0].text);

		// unlock after a confirm
		press(); g.unlock();
		Assert.Contains("3000", GUI2D.Instance.ConfirmPopUp.desc.text);
		Assert.False(User.Instance.isVehicleUnlocked(Rally));
		press(); GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.True(User.Instance.isVehicleUnlocked(Rally));
		Assert.Equal(2000, User.Instance.Cash);
		Assert.Equal("CUSTOMIZE", g.unlockLbl[0].text);

		// the next car costs more than there is
		press(); g.changeCarRight();
		Assert.Equal(StockCar, front());
		press(); g.unlock();
		Assert.NotNull(GUI2D.Instance.NotEnoughMoneyPopup);
		press(); GUI2D.Instance.NotEnoughMoneyPopup.onBack();
		Assert.Null(GUI2D.Instance.NotEnoughMoneyPopup);
		Assert.False(User.Instance.isVehicleUnlocked(StockCar));

		// a premium car comes from the store: unpaid here, nothing is granted
		press(); g.changeCarLeft();
		press(); g.changeCarLeft();
		Assert.Equal(RaceCar, front());
		press(); g.unlock();
		Assert.False(User.Instance.isVehicleUnlocked(RaceCar));
		Assert.Equal(2000, User.Instance.Cash);

		// leaving on the bought car makes it the user's car
		press(); g.changeCarRight();
		Assert.Equal(Rally, front());
		g.back();
		frames(1);
		Assert.True(GUI2D.Instance.HasMainMenuGUI());
		Assert.Equal(Rally, User.Instance.getVehicle());
		restart();
		Assert.Equal(Rally, User.Instance.getVehicle());
	}

	[Fact]
	public void ACarCostsItsDiscountedPrice()
	{
		menu();
		User.Instance.addBonusItem((int)StoreManager.eBonusItem.PriceCutter);
		int price = (int)System.Math.Round(VehicleParams.vehicleParamss[HotRod].price * 0.5f);
		User.Instance.addCash(price - User.Instance.Cash);
		GarageGUI g = openGarage();

		press(); g.changeCarRight();
		Assert.Equal(HotRod, front());
		Assert.Equal("o" + price, g.unlockLbl[0].text);
		Assert.True(g.bonusBadge.gameObject.activeSelf);
		press(); g.unlock();
		Assert.Contains(price + " o", GUI2D.Instance.ConfirmPopUp.desc.text);
		press(); GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.True(User.Instance.isVehicleUnlocked(HotRod));
		Assert.Equal(0, User.Instance.Cash);
	}

	[Fact]
	public void PartsCompleteAPremiumCar()
	{
		menu();
		int needed = VehicleParams.vehicleParamss[Rammer].partsRequired;
		User.Instance.addVehiclePart(Rammer, needed - 1);
		GarageGUI g = openGarage();

		// locked: the parts progress shows; leaving on it keeps the user's car
		press(); g.changeCarLeft();
		Assert.Equal(Rammer, front());
		Assert.Equal((needed - 1) + "/" + needed, g.carStatsLbl[(int)GarageGUI.eCarStats.Parts].text);
		Assert.True(g.lockIcon.gameObject.activeSelf);
		g.back();
		frames(1);
		Assert.Equal(PickUp, User.Instance.getVehicle());

		// the last part, as a race pickup or a reward adds it
		User.Instance.addVehiclePart(Rammer, 1);
		Assert.True(User.Instance.isVehicleUnlocked(Rammer));
		g = openGarage();
		press(); g.changeCarLeft();
		Assert.Equal(Rammer, front());
		Assert.False(g.lockIcon.gameObject.activeSelf);
		Assert.False(g.carStatsLbl[(int)GarageGUI.eCarStats.Parts].gameObject.activeSelf);
		g.back();
		frames(1);
		Assert.Equal(Rammer, User.Instance.getVehicle());
	}
}
