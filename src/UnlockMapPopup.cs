/*
 * Popup that unlocks a map with coins or an in-app purchase. init stores the map id, shows the
 * theme price and bonus, and subscribes to purchase results until onClosePopup. Unlocking itself
 * is left to the caller's unlockMapDelegate. Without enough coins it opens the not-enough-money
 * popup, whose three handlers are removed together before it closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockMapPopup : Popup
{
	public delegate void UnlockMapDelegate(int mapID, bool onlyGUIUpdate);
	public UnlockMapDelegate unlockMapDelegate;
	
	public Text IapLbl;
	public Text[] bonusLbls;
	public Image bonusBadge;
	
	int coinPrice;
	int mapID;
	
	public void init(int price, int m)
	{
		IAPManager.Instance.onPurchaseFINISHED += onPurchaseFINISHED;	
			
		mapID = m;
		
		// The coin price comes from GameBalance for this map, not from the price argument.
		ItemPrice iPrice = GameBalance.getThemePrice(m);
		
		bonusLbls[0].text = iPrice.price + "o";
		bonusLbls[1].text = iPrice.bonus + "%";
		
		coinPrice = iPrice.price;

		// The bonus badge appears only for a positive bonus.
		bonusBadge.gameObject.SetActive(iPrice.bonus > 0);
	}
	
	public void setIapPrice(string price)
	{
		IapLbl.text = price;
	}
	
	public void onUnlock()
	{	
		GUI2D.playTapSound();
		
		// Coins are taken before the delegate runs; onlyGUIUpdate is false for a real unlock.
		if(User.Instance.Cash >= coinPrice)
		{
			User.Instance.addCash(-coinPrice);
			unlockMap(false);
		}
		else
		{
			GUI2D.Instance.CreateNotEnoughMoneyPopup();
			GUI2D.Instance.NotEnoughMoneyPopup.backDelegate += onNotEnoughMoneyClose;
			GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate += onVideoAd;
			GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate += onIAP;
		}
	}

	void closeNotEnoughMoneyPopup()
	{
		GUI2D.Instance.NotEnoughMoneyPopup.backDelegate -= onNotEnoughMoneyClose;
		GUI2D.Instance.NotEnoughMoneyPopup.videoAdDelegate -= onVideoAd;
		GUI2D.Instance.NotEnoughMoneyPopup.iapDelegate -= onIAP;	
		
		GUI2D.Instance.CloseNotEnoughMoneyPopup();						
	}
	
	/// <summary>
	/// Buys the map through its own product id from Constants.getMapIAP.
	/// </summary>
	public void onUnlockByIAP()
	{
		GUI2D.playTapSound();
		
		IAPManager.Instance.purchaseItem(Constants.getMapIAP(mapID));
	}
	
	public void unlockMap(bool onlyGUIUpdate)
	{
		if(unlockMapDelegate != null)
			unlockMapDelegate(mapID, onlyGUIUpdate);
	}
	
	public void onNotEnoughMoneyClose()
	{
		closeNotEnoughMoneyPopup();	
	}
	
	/// <summary>
	/// The video ad option takes the same path as the IAP option.
	/// </summary>
	public void onVideoAd()
	{
		onIAP();
	}
	
	public void onIAP()
	{
		GUI2D.playTapSound();
		
		closeNotEnoughMoneyPopup();
		
		GUI2D.Instance.CreateIAPGUI();	
	}
	
	public override void onClosePopup ()
	{
		IAPManager.Instance.onPurchaseFINISHED -= onPurchaseFINISHED;
		GUI2D.Instance.CloseUnlockMapPopup ();
		
	}
	
	public void onPurchaseFINISHED(string item, bool completed)
	{
	}
}
