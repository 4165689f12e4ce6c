using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Customization of the user's car: paint job, rims and custom items.
/// </summary>
public class CustomizationTests : GameTest
{
	const int PickUp = (int)PlayerVehicle.eVehicle.PickUp;

	/// <summary>
	/// The screen's handlers read the touch that pressed the button (off the car).
	/// </summary>
	static void press() { Engine.SetTouches(Engine.MakeTouch(TouchPhase.Ended, new Vector2(20f, 700f))); }

	static List<CustomItemCard> cards(CustomizationGUI cu)
	{
		List<CustomItemCard> list = new List<CustomItemCard>();
		for (int i = 0; i < cu.itemListBgr.childCount; i++)
			list.Add(cu.itemListBgr.GetChild(i).GetComponent<CustomItemCard>());
		return list;
	}

	/// <summary>
	/// Picks the first locked card and gives its item and price.
	/// </summary>
	static (int item, int price) pickLocked(CustomizationGUI cu)
	{
		foreach (CustomItemCard c in cards(cu))
		{
			if (c.IsUnlocked) continue;
			Assert.True(c.lockImg.gameObject.activeSelf);
			press(); c.onSelected();
			return (c.ItemID, c.Price);
		}
		throw new Xunit.Sdk.XunitException("no locked card");
	}

	static PlayerVehicle menuCar(int id)
	{
		foreach (PlayerVehicle v in GameObject.Find("MenuCars").GetComponentsInChildren<PlayerVehicle>())
			if ((int)v.ID == id) return v;
		return null;
	}

	[Fact]
	public void PickSeeTheCostUnlockAndAttachPaintRimsAndItems()
	{
		startReturning();
		seconds(1f);
		User.Instance.addCash(20000);
		GUI2D.Instance.MainMenuGUI.onGarage();
		frames(1);
		press(); GUI2D.Instance.GarageGUI.unlock();
		// the tap is over when the screen starts
		Engine.SetTouches();
		frames(1);
		CustomizationGUI cu = GUI2D.Instance.CustomizationGUI;
		Assert.NotNull(cu);
		Assert.False(cu.unlockBtn.gameObject.activeSelf);

		var paint = pickLocked(cu);
		Assert.Equal(paint.price + "o", cu.unlockLbl.text);
		press(); cu.OnRims();
		var rim = pickLocked(cu);
		press(); cu.OnCustomItems();
		var hood = pickLocked(cu);
		press(); cu.OnFilterTopItems();
		var top = pickLocked(cu);
		press(); cu.OnFilterBackItems();
		var back = pickLocked(cu);
		int cost = paint.price + rim.price + hood.price + top.price + back.price;
		Assert.True(cu.unlockBtn.gameObject.activeSelf);
		Assert.Equal(cost + "o", cu.unlockLbl.text);

		int cash = User.Instance.Cash;
		press(); cu.Unlock();
		press(); GUI2D.Instance.ConfirmPopUp.onAccept();
		Assert.Equal(cash - cost, User.Instance.Cash);
		Assert.False(cu.unlockBtn.gameObject.activeSelf);

		press(); cu.OnBack();
		frames(1);
		Assert.NotNull(GUI2D.Instance.GarageGUI);
		Assert.Equal(paint.item, User.Instance.getVehicleActPaintJob(PickUp));
		Assert.Equal(rim.item, User.Instance.getVehicleActRim(PickUp));

		// leaving with a locked paint job picked reverts to the attached one, even when the last
		// card picked is a rim with the same id
		press(); GUI2D.Instance.GarageGUI.unlock();
		Engine.SetTouches();
		frames(1);
		cu = GUI2D.Instance.CustomizationGUI;
		pickLocked(cu);
		press(); cu.OnRims();
		CustomItemCard sameId = cards(cu).Find(c => c.ItemID == paint.item);
		if (sameId.ItemID != rim.item) { press(); sameId.onSelected(); }
		press(); cu.OnBack();
		press(); GUI2D.Instance.ConfirmPopUp.onDecline();
		frames(1);
		Assert.Equal(paint.item, User.Instance.getVehicleActPaintJob(PickUp));
		Assert.Equal(rim.item, User.Instance.getVehicleActRim(PickUp));

		// the menu car, as the next start builds it, shows what is attached
		restart();
		seconds(3f);
		PlayerVehicle car = menuCar(PickUp);
		Assert.NotNull(car.body.GetComponent<MeshRenderer>().material);
		Assert.Same(Storage.Instance.getPaintJob(paint.item, PickUp).mPaintJob, car.body.GetComponent<MeshRenderer>().material);
		foreach (Rim r in car.GetComponentsInChildren<Rim>())
			Assert.Equal(rim.item, (int)r.rim);
		List<int> items = new List<int>();
		foreach (UniqueItem u in car.bodyParent.GetComponentsInChildren<UniqueItem>())
			items.Add((int)u.item);
		Assert.Equal(new[] { hood.item, top.item, back.item }, items.ToArray());

		// attaching the regular paint job, stored before the bought one, detaches that one
		User.Instance.attachVehicleItem(PickUp, (int)eVehicleItemType.PaintJobs, (int)Constants.eVehicleAttachItems.REGULAR_PJ);
		Assert.Single(User.Instance.getVehiclePaintJobs(PickUp), d => d.isAttached == 1);
	}
}
