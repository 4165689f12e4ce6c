// Stand-in for the app store's billing (the store SDK is not part of this project). No product
// price is known and every purchase answers unpaid; a restore answers with the products sold, which
// is none. Only a test may make purchases paid, through setPaid.
using System;
using System.Collections.Generic;

public class IAPManager {

	public delegate void OnPurchaseFINISHED(string item, bool completed);

	private bool paid = false;
	private List<string> sold = new List<string>();

	private static IAPManager _instance = null;
	public static IAPManager Instance {
		get {
			if(_instance == null) {
				_instance = new IAPManager();
			}

			return _instance;
		}
	}

	public event OnPurchaseFINISHED onPurchaseFINISHED;

	public event Action<string> onRestorePurchaseOK;

	public void init(bool debug) {
	}

	public void deInit() {
	}

	public string getItemPrice(string productID) {
		return "";
	}

	public void purchaseItem(string productID) {
		if(paid) {
			sold.Add(productID);
			Game.Instance.purchaseSucceeded(productID);
		}
		if(onPurchaseFINISHED != null) {
			onPurchaseFINISHED(productID, paid);
		}
	}

	/// <summary>
	/// Answers with the product IDs sold so far, comma-separated; the game grants them itself.
	/// </summary>
	public void restorePurchases() {
		if(onRestorePurchaseOK != null) {
			onRestorePurchaseOK(string.Join(",", sold));
		}
	}

	/// <summary>
	/// Test only: makes the following purchases paid (true) or unpaid again (false).
	/// </summary>
	public void setPaid(bool isPaid) {
		paid = isPaid;
	}
}
