/*
 * Shows the player's cash on the top panel, redrawing only when the value changes, and opens the
 * IAP window from its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopInfoPanel : MonoBehaviour
{
	public Text cashLbl;
	public Button IAPButton;
	
	int lastCash = -1;
	
	// Use this for initialization
	void Start ()
	{
		cashLbl.text = "X " + User.Instance.Cash;
		
		lastCash = User.Instance.Cash;
		
		Animator iapAnimator = IAPButton.GetComponentInChildren<Animator>();
		if(iapAnimator != null)
		{
			// The IAP button animation runs only when AdManager reports enough distance for free
			// coins.
			iapAnimator.enabled = AdManager.Instance.EnoughDistanceTakenToGetFreeCoins();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(lastCash != User.Instance.Cash)
		{
			// Only the display is clamped, e.g. -5 shows 0; lastCash keeps the raw value so the
			// label is not redrawn every frame.
			int shownCash = Mathf.Clamp(User.Instance.Cash, 0, 9999999);
			cashLbl.text = "X " + shownCash;
			lastCash = User.Instance.Cash;
		}
	}
	
	public void onShowIAP()
	{
		GUI2D.playTapSound();
		GUI2D.Instance.CreateIAPGUI();
	}
}
