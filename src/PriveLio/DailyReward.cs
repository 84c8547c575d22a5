using System;
using System.Globalization;
using UnityEngine;

namespace PriveLio {
	/// <summary>
	/// The seven-day calendar: one reward a period (DAY_1: a calendar day). Progressive: each claim
	/// moves on to the next day of the calendar, and after day 7 it starts again at day 1.
	/// </summary>
	public static class DailyReward {
		public enum TIME_TYPE {
			DAY_1,
		}

		public static TIME_TYPE timeType = TIME_TYPE.DAY_1;
		public static bool isProgressive = true;

		static int ClaimedDays { get { return PlayerPrefs.GetInt("DailyRewardDay", 0); } }

		static DateTime LastClaim {
			get {
				DateTime last;
				return DateTime.TryParseExact(PlayerPrefs.GetString("DailyRewardDate", ""), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out last) ? last : DateTime.MinValue;
			}
		}

		public static bool IsRewardDay() {
			return DateTime.Today > LastClaim;
		}

		/// <summary>
		/// The calendar day (1 to 7) of today's reward: the one to claim, or the one claimed today.
		/// </summary>
		public static int GetRewardDay() {
			if (!IsRewardDay()) {
				return ClaimedDays;
			}
			if (!isProgressive) {
				return 1;
			}
			return ClaimedDays % 7 + 1;
		}

		public static bool HasRecivedReward(int day) {
			int claimed = ClaimedDays;
			if (IsRewardDay() && claimed == 7) {
				claimed = 0;
			}
			return day <= claimed;
		}

		public static void MarkTodayReward() {
			PlayerPrefs.SetInt("DailyRewardDay", GetRewardDay());
			PlayerPrefs.SetString("DailyRewardDate", DateTime.Today.ToString("yyyyMMdd"));
			PlayerPrefs.Save();
		}
	}
}
