using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio {
	public static class Platform {
		/// <summary>
		/// Where the game goes on when it comes back from an outside screen such as a video.
		/// </summary>
		public static string RecoverPoint { get; private set; }

		public static void SetRecoverPoint(string point) {
			RecoverPoint = point;
		}
	}

	public static class NativeInterface {
		public static string GetBundleVersion() {
			return Application.version;
		}

		public static void ApplicationQuit() {
			Application.Quit();
		}
	}

	/// <summary>
	/// The cheat setting (GAME_CHEAT=1) opens locked packages and levels to a tap.
	/// </summary>
	public static class Profile {
		public static bool IsEnableCheat {
			get { return Environment.GetEnvironmentVariable("GAME_CHEAT") == "1"; }
		}
	}

	/// <summary>
	/// The daily local notification, registered with the device's notifications.
	/// </summary>
	public static class CSHAlarm {
		public static void RegisterDailyAlarm2() {
			Notifications.Register("daily", TimeSpan.FromDays(1), "Your daily reward is ready!");
		}

		public static void UnregisterAll() {
			Notifications.UnregisterAll();
		}
	}

	/// <summary>
	/// Analytics events: stages started and ended, and named events.
	/// </summary>
	public static class DWATTHelper {
		static string stage;

		public static void startStageEvent(string stageName) {
			stage = stageName;
			Analytics.Send("StageStart", new Dictionary<string, string> { { "stage", stageName } });
		}

		public static void endStageEvent(bool cleared, int score) {
			Analytics.Send("StageEnd", new Dictionary<string, string> { { "stage", stage }, { "cleared", cleared.ToString() }, { "score", score.ToString() } });
		}

		public static void logEvent(string category, string action, string label = null) {
			Analytics.Send(category, new Dictionary<string, string> { { "action", action }, { "label", label } });
		}
	}
}

namespace PriveLio.Diagnostics {
	public static class Debugger {
		public static void Assert(bool condition, string message = null) {
			if (!condition) {
				Debug.LogError("Assertion failed: " + message);
			}
		}
	}
}

namespace PriveLio.Context {
	public static class BMTool {
		/// <summary>
		/// A random int from min up to, not including, max.
		/// </summary>
		public static int Rand(int min, int max) {
			return UnityEngine.Random.Range(min, max);
		}
	}
}
