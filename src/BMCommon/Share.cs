using System;
using UnityEngine;

namespace BMCommon {
	/// <summary>
	/// Mail to support and the privacy notice page, opened as URLs.
	/// </summary>
	public static class Share {
		public static void SendFeedback() {
			Application.OpenURL("mailto:support@example.com?subject=" + Uri.EscapeDataString("Feedback v" + Application.version));
		}

		public static void ShowPrivacyPolicyNotice() {
			Application.OpenURL("https://example.com/privacy");
		}
	}

	/// <summary>
	/// Whether the player is in the EU, where the privacy notice is shown: the GAME_EU=1 setting.
	/// </summary>
	public static class BMGDPR {
		public static bool IsEU() {
			return Environment.GetEnvironmentVariable("GAME_EU") == "1";
		}
	}
}
