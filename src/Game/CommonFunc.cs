using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class CommonFunc {
	/// <summary>
	/// The special offer ends at the time saved when it opened; before that, never.
	/// </summary>
	public static DateTime SpecialOfferSaleEndTime {
		get {
			DateTime end;
			if (DateTime.TryParseExact(PlayerPrefs.GetString("SpecialOfferEndTime", ""), "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end)) {
				return end;
			}
			return DateTime.MinValue;
		}
	}

	/// <summary>
	/// Group 0 has no mirror sprite.
	/// </summary>
	public static string GetMirrorName(int mirrorGroup) {
		return mirrorGroup == 0 ? "" : "mirror_0" + mirrorGroup;
	}

	public static bool IsRewardLevel(int packIdx, int levelIdx) {
		return CommonValue.REWARD_LEVEL_DATA.Any(n => n.packIdx == packIdx && n.levelIdx == levelIdx);
	}

	/// <summary>
	/// The banner's height in world units: none while no banner shows.
	/// </summary>
	public static float GetBannerHeightInWorld(int cameraIndex) {
		return PriveLio.BannerAnchor.BannerActive ? PriveLio.BannerAnchor.BannerHeight / Camera.PixelsPerUnit : 0f;
	}
}

public static class CommonValue {
	public struct RewardLevel {
		public int packIdx;
		public int levelIdx;
		public int coin;

		public RewardLevel(int packIdx, int levelIdx, int coin) {
			this.packIdx = packIdx;
			this.levelIdx = levelIdx;
			this.coin = coin;
		}
	}

	/// <summary>
	/// The levels that pay coins on their first clear.
	/// </summary>
	public static readonly RewardLevel[] REWARD_LEVEL_DATA = new RewardLevel[] {
		new RewardLevel(0, 9, 30),
		new RewardLevel(0, 19, 50),
		new RewardLevel(0, 29, 70),
		new RewardLevel(1, 4, 50),
	};
}
