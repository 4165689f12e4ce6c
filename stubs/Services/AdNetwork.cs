// Stand-in for what the three ad networks' SDKs share (they are not part of this project). No ad is
// ever loaded: nothing can be shown and no video finishes, unless a test calls reportFinishedVideo.
using System;

public class AdNetwork {

	public event Action<bool> onFinishedVideoAd;

	public bool IsEnabled {
		get { return false; }
	}

	public void init(bool debug) {
	}

	public void deInit() {
	}

	public bool canShowRewardedAd() {
		return false;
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
