using System;

namespace PriveLio {
	/// <summary>
	/// Ads from the ad network; none is shown while the wallet holds adsfree.
	/// </summary>
	public static class AdManager {
		public enum AdType {
			INTERSTITIAL,
			VIDEO,
		}

		public static Action<AdType> OnClosed;

		public static void ShowVideo(string placement, Action<bool> callback) {
			// Videos play even with adsfree; the callback runs before OnClosed.
			AdNetwork.ShowVideo(placement, watched => {
				callback(watched);
				Closed(AdType.VIDEO);
			});
		}

		public static void ShowInterstitial(string placement, bool force, Action<bool> callback) {
			// With adsfree the callback gets false and OnClosed is not raised.
			if (Wallet.GetItemCount("adsfree") > 0) {
				callback(false);
				return;
			}
			AdNetwork.ShowInterstitial(placement, () => {
				callback(true);
				Closed(AdType.INTERSTITIAL);
			});
		}

		public static void Stop() {
			AdNetwork.HideBanner();
		}

		static void Closed(AdType type) {
			if (OnClosed != null) {
				OnClosed(type);
			}
		}
	}

	/// <summary>
	/// Reward videos: available while the ad network has one and today's views are under the limit.
	/// </summary>
	public static class RewardVideoAds {
		const int DAILY_LIMIT = 5;

		static int GetCount(string name) {
			// A count stored on another day reads 0, so the limit starts over daily; after 5 views
			// today, that kind of video waits until tomorrow.
			return UnityEngine.PlayerPrefs.GetString(name + "Day", "") == DateTime.Today.ToString("yyyyMMdd") ? UnityEngine.PlayerPrefs.GetInt(name, 0) : 0;
		}

		static void SetCount(string name, int count) {
			UnityEngine.PlayerPrefs.SetString(name + "Day", DateTime.Today.ToString("yyyyMMdd"));
			UnityEngine.PlayerPrefs.SetInt(name, count);
			// Saved at once, so each view counts even if the game ends right after.
			UnityEngine.PlayerPrefs.Save();
		}

		public static bool IsAvailableRewardVideoAds() { return AdNetwork.IsVideoReady(); }
		public static bool IsAvailableHintRewardAds() { return IsAvailableRewardVideoAds() && GetHintRewardAdsViewCount() < DAILY_LIMIT; }
		public static bool IsAvailableStoreRewardAds() { return IsAvailableRewardVideoAds() && GetStoreRewardAdsViewCount() < DAILY_LIMIT; }
		public static int GetHintRewardAdsViewCount() { return GetCount("HintRewardAdsViewCount"); }
		public static void SetHintRewardAdsViewCount(int count) { SetCount("HintRewardAdsViewCount", count); }
		public static int GetStoreRewardAdsViewCount() { return GetCount("StoreRewardAdsViewCount"); }
		public static void SetStoreRewardAdsViewCount(int count) { SetCount("StoreRewardAdsViewCount", count); }
	}

	public static class BannerAnchor {
		public const float BannerHeight = 50f;
		public static bool BannerActive = false;
	}
}
