// Stand-in for the Chartboost ad network (its SDK is not part of this project); see AdNetwork.
public class ChartBoostAd : AdNetwork {

	private static ChartBoostAd _instance = null;
	public static ChartBoostAd Instance {
		get {
			if(_instance == null) {
				_instance = new ChartBoostAd();
			}

			return _instance;
		}
	}

	public bool hasFullScreenAd() {
		return false;
	}

	public void showFullScreenAd() {
	}

	public void cacheFullScreenAd() {
	}

	public void showRewardedVideoAd() {
	}
}
