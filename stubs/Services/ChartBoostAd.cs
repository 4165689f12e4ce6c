// Stand-in for the Chartboost ad network (its SDK is not part of this project). No ad is ever
// loaded: nothing can be shown and no video finishes, unless a test calls reportFinishedVideo.
using System;

public class ChartBoostAd {

	private static ChartBoostAd _instance = null;
	public static ChartBoostAd Instance {
		get {
			if(_instance == null) {
				_instance = new ChartBoostAd();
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

	public bool hasFullScreenAd() {
		return false;
	}

	public void showFullScreenAd() {
	}

	public void cacheFullScreenAd() {
	}

	public bool canShowRewardedAd() {
		return false;
	}

	public void showRewardedVideoAd() {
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
