// Stand-in for the AdMob ad network (its SDK is not part of this project); see AdNetwork. Banners
// stay hidden.
public class AdmobAd : AdNetwork {

	private static AdmobAd _instance = null;
	public static AdmobAd Instance {
		get {
			if(_instance == null) {
				_instance = new AdmobAd();
			}

			return _instance;
		}
	}

	public bool canShowFullScreenAd() {
		return false;
	}

	public void showFullScreenAd() {
	}

	public void showRewardedAd() {
	}

	public void showBannerAd() {
	}

	public void hideBanner() {
	}

	public void refreshBanner(bool show, bool top) {
	}
}
