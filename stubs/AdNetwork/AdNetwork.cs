// Stand-in for the ad network (there are no ads here): a video is shown and reported watched, an
// interstitial closes at once; there is no banner to hide.
using System;
using UnityEngine;

public static class AdNetwork
{
	public static bool IsVideoReady() {
		return true;
	}

	public static void ShowVideo(string placement, Action<bool> onClosed) {
		Debug.Log("AdNetwork: video " + placement + " watched");
		onClosed(true);
	}

	public static void ShowInterstitial(string placement, Action onClosed) {
		Debug.Log("AdNetwork: interstitial " + placement + " closed");
		onClosed();
	}

	public static void HideBanner() {
		Debug.Log("AdNetwork: banner hidden");
	}
}
