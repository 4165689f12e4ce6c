// Stand-in for the app store's billing (the store SDK is not part of this project). No product
// price is known and every purchase answers unpaid; restoring restores nothing. Only a test may
// make purchases paid, through setPaid.
using System;

public class IAPManager {

	public delegate void OnPurchaseFINISHED(string item, bool completed);

	private bool paid = false;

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

	// Never raised here: there is no store to restore from.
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
			Game.Instance.purchaseSucceeded(productID);
		}
		if(onPurchaseFINISHED != null) {
			onPurchaseFINISHED(productID, paid);
		}
	}

	public void restorePurchases() {
	}

	/// <summary>
	/// Test only: makes the following purchases paid (true) or unpaid again (false).
	/// </summary>
	public void setPaid(bool isPaid) {
		paid = isPaid;
	}
}
