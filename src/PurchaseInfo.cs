/*
 * Holds an item index together with its purchase identifier and name.
 */
using UnityEngine;

public struct PurchaseInfo {
	public int item;
	public string purchaseID, itemName;

	public PurchaseInfo(int it, string pID, string iName) {
		item = it;
		purchaseID = pID;
		itemName = iName;
	}
}
