// Stand-in for the AdMob ad network (its SDK is not part of this project). No ad is ever loaded:
// nothing can be shown, banners stay hidden and no video finishes, unless a test calls
// reportFinishedVideo.
using System;

public class AdmobAd {

	private static AdmobAd _instance = null;
	public static AdmobAd Instance {
		get {
			if(_instance == null) {
				_instance = new AdmobAd();
			}

			return _instance;
		}
	}

	public event Action<bool> onFinishedVideoAd;

	public bool IsEnabled {
		get { return false; }
	}

	public void init(bool debug) {
	}

	public void deInit() {
	}

	public bool canShowFullScreenAd() {
		return false;
	}

	public void showFullScreenAd() {
	}

	public bool canShowRewardedAd() {
		return false;
	}

	public void showRewardedAd() {
	}

	public void showBannerAd() {
	}

	public void hideBanner() {
	}

	public void refreshBanner(bool show, bool top) {
	}

	/// <summary>
	/// Test only: reports a finished video as the network would.
	/// </summary>
	public void reportFinishedVideo(bool completed) {
		if(onFinishedVideoAd != null) {
			onFinishedVideoAd(completed);
		}
	}
}
