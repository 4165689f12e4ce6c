// Stand-in for the Unity Ads network (its SDK is not part of this project). No ad is ever loaded:
// nothing can be shown and no video finishes, unless a test calls reportFinishedVideo.
using System;

public class UnityAd {

	private static UnityAd _instance = null;
	public static UnityAd Instance {
		get {
			if(_instance == null) {
				_instance = new UnityAd();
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

	public bool canShowVideoAd() {
		return false;
	}

	public void showVideoAd() {
	}

	public bool canShowRewardedAd() {
		return false;
	}

	public void showRewardedAd() {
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
