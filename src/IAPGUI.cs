/*
 * Shop window. On start it fills the price labels from the purchase manager, turns off the revive
 * popup's countdown, and chooses between the free-coin offer and a message about the distance
 * still needed. Buttons start purchases by product id or a rewarded video. onBack turns the
 * countdown back on, records the shop tutorial if its hint was shown, and destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPGUI : WindowGUI {
    public Text[] pricesLbl;
    public Text[] freeCoinLbls;
    public Image tutorialImg;
    public Button[] backButtons;

    void Start()
    {
        // Label order here (three coin packs, double parts, double coins) is the index order that
        // setPrice uses.
        pricesLbl[0].text = IAPManager.Instance.getItemPrice("com.galnodex.small_coin_pack");
        pricesLbl[1].text = IAPManager.Instance.getItemPrice("com.galnodex.medium_coin_pack");
        pricesLbl[2].text = IAPManager.Instance.getItemPrice("com.galnodex.large_coin_pack");
        pricesLbl[3].text = IAPManager.Instance.getItemPrice("com.galnodex.double_part");
        pricesLbl[4].text = IAPManager.Instance.getItemPrice("com.galnodex.double_coins");

        if(GUI2D.Instance.RevivePopup != null)
        {
            // The revive countdown is held while the shop is open and turned back on in onBack.
            GUI2D.Instance.RevivePopup.IsCountDownEnabled = false;
        }

        // Without enough distance driven, the free-coin offer label is swapped for a message from
        // the ad manager.
        if(!AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
        {
            freeCoinLbls[0].gameObject.SetActive(false);
            freeCoinLbls[1].gameObject.SetActive(true);
            freeCoinLbls[1].text = AdManager.Instance.getFreeCoinMsg();
        }

        // The shop hint shows only when free coins are already available and the tutorial isn't
        // done.
        if (!User.Instance.isTutorialCompleted(Constants.eTutorial.Shop) &&
            AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
        {
            tutorialImg.gameObject.SetActive(true);
        }

        // Build index 3 counts as in-game as well, and that flag picks which of the two back
        // buttons is visible.
        bool isIngame = (Game.isIngame() || UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 3);
        backButtons[0].gameObject.SetActive(!isIngame);
        backButtons[1].gameObject.SetActive(isIngame);
    }

    public void onBack()
    {
        GUI2D.playTapSound();
        if (GUI2D.Instance.RevivePopup != null)
        {
            GUI2D.Instance.RevivePopup.IsCountDownEnabled = true;
        }

        // Closing with the hint visible marks the shop tutorial done and saves it.
        if (tutorialImg.gameObject.activeSelf)
        {
            tutorialImg.gameObject.SetActive(false);
            User.Instance.completeTutorial(Constants.eTutorial.Shop);
            User.Instance.saveData();
        }
        

        Destroy(gameObject);
    }

    public void onPack1()
    {
        GUI2D.playTapSound();
        IAPManager.Instance.purchaseItem("com.galnodex.small_coin_pack");
    }

    public void onPack2()
    {
        GUI2D.playTapSound();
        IAPManager.Instance.purchaseItem("com.galnodex.medium_coin_pack");
    }

    public void onPack3()
    {
        GUI2D.playTapSound();
        IAPManager.Instance.purchaseItem("com.galnodex.large_coin_pack");
    }
    public void onDoubleParts()
    {
        GUI2D.playTapSound();
        IAPManager.Instance.purchaseItem("com.galnodex.double_part");
    }

    public void onDoubleCash()
    {
        GUI2D.playTapSound();
        IAPManager.Instance.purchaseItem("com.galnodex.double_coins");
    }

    public void onFreeCash()
    {
        GUI2D.playTapSound();

        if (!AdManager.Instance.EnoughDistanceTakenToGetFreeCoins())
        {
            int speedMeasument = User.Instance.SpeedMeasurement;
            float mToGet = AdManager.Instance.distanceToGetFreeCoinsInMeter();
            // The figure shown is at least 100 metres, e.g. 40 becomes 100, before it is converted
            // to the user's unit.
            if (mToGet < 100.0f) mToGet = 100.0f;
            string meterLbl = Util.convertMeter(mToGet, speedMeasument).ToString("0.0") + " " + Util.measureTypeString(speedMeasument, true);
            GUI2D.Instance.CreateInfoPopup("FREE COINS", "YOU HAVE TO TAKE " + meterLbl + " TO GET FREE COINS!");
            return;
        }

        if (AdManager.Instance.canShowRewardedVideoAd())
        {
            // The reward type is stored before the ad is shown, so it is already saved when the ad
            // finishes.
            PlayerPrefs.SetInt("RewardType", (int)Constants.eRewardType.coins);
            AdManager.Instance.showRewardedVideoAd();
        }
        else
        {
            GUI2D.Instance.CreateInfoPopup("FREE COINS", "UNFORTUNATELY VIDEOAD IS NOT AVAILABLE AT THIS MOMENT. YOU SHOULD CHECK OUT YOUR INTERNET CONNECTION!");
        }

        // Both labels change whether the ad was shown or unavailable; the distance case returned
        // earlier and skips this.
        freeCoinLbls[0].text = "REFRESHING ADS";
        freeCoinLbls[1].text = "REFRESHING ADS";
    }

    public void setPrice(string price, int idx)
    {
        // idx follows the order of the labels filled in Start, from 0 to 4.
        pricesLbl[idx].text = price;
    }
}
