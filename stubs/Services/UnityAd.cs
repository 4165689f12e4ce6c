// Stand-in for the Unity Ads network (its SDK is not part of this project); see AdNetwork.
public class UnityAd : AdNetwork {

	private static UnityAd _instance = null;
	public static UnityAd Instance {
		get {
			if(_instance == null) {
				_instance = new UnityAd();
			}

			return _instance;
		}
	}

	public bool canShowVideoAd() {
		return false;
	}

	public void showVideoAd() {
	}

	public void showRewardedAd() {
	}
}
