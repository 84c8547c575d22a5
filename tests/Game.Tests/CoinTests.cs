/*
 * End-to-end tests that drive the game through HostRun scripts of taps, waits and show commands,
 * then check the printed screen dumps and the saved PlayerPrefs. Each Play starts the game afresh
 * on the prefs left by the Play before, so SetPrefs between Plays can stage a later day or a moved
 * end time without replaying. Screens splits an output into the dumps that each show prints, and
 * Shown gives the scene and popup names of the last dump, which is how a popup opening or closing
 * is checked. The paid-store class instead runs Program inside this process and has to restore
 * every process-wide setting it changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Xunit;

// The daily reward, the store and NeedCoins, the remove-ads popup and the special offer, and the settings.
public class CoinTests {
	/// <summary>
	/// Dates are written as yyyyMMdd, the form the tests store under DailyRewardDate and
	/// StoreRewardAdsViewCountDay; days shifts the date, so Today(-1) stages yesterday's claim.
	/// </summary>
	static string Today(int days = 0) {
		return DateTime.Today.AddDays(days).ToString("yyyyMMdd");
	}

	/// <summary>
	/// The dump printed by a given show command of the output, counting from zero.
	/// </summary>
	static string Part(string output, int show) {
		return HostRun.Screens(output)[show];
	}

	[Fact]
	public void ClaimingTheDailyRewardPaysTheDaysCoinsOnceADay() {
		using (HostRun game = new HostRun()) {
			// The first tap claims and closes the popup, so the second tap is refused and only the
			// main scene and overlay remain. Day 1 is stored with today's date, and the second
			// Play, a new run on the same day, opens no popup and pays nothing more, so the coins
			// stay at 140.
			string output = game.Play("tap DailyRewardPopup/RewardAdsButtons/GetButton; tap DailyRewardPopup/RewardAdsButtons/GetButton; wait 4; show");
			Assert.Contains("refused: DailyRewardPopup/RewardAdsButtons/GetButton", output);
			Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"140\"", output);
			Assert.Equal(1, game.Prefs()["DailyRewardDay"].GetInt32());
			Assert.Equal(Today(), game.Prefs()["DailyRewardDate"].GetString());
			output = game.Play("show");
			Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"140\"", output);
		}
	}

	[Fact]
	public void TheNextDayPaysTheNextCalendarDayAndAVideoDoublesIt() {
		using (HostRun game = new HostRun()) {
			// A day-1 claim dated yesterday makes this run day 2: the first item shows the check
			// and the second, DailyRewardItem[1], the Today mark.
			game.SetPrefs(new Dictionary<string, object> { { "DailyRewardDay", 1 }, { "DailyRewardDate", Today(-1) } });
			string output = game.Play("show; tap DailyRewardPopup/RewardAdsButtons/GetDoubleButton; wait 4; show");
			string popup = Part(output, 0);
			Assert.Contains("DailyRewardPopup/Contents/DailyRewardItem/Check", popup);
			Assert.Contains("DailyRewardPopup/Contents/DailyRewardItem[1]/Today", popup);
			Assert.DoesNotContain("DailyRewardPopup/Contents/DailyRewardItem/Today", popup);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"200\"", output);
			Assert.Equal(2, game.Prefs()["DailyRewardDay"].GetInt32());
		}
	}

	[Fact]
	public void AnUnpaidPurchasePaysNothingAndTheStoreVideoPaysThirtyCoinsUpToTheDailyLimit() {
		using (HostRun game = new HostRun()) {
			// Four store videos already watched today leave exactly one under the daily limit of
			// five, which the last assertion reads back.
			game.SetPrefs(new Dictionary<string, object> { { "StoreRewardAdsViewCount", 4 }, { "StoreRewardAdsViewCountDay", Today() } });
			string items = "StorePopup/Scroll/Contents/StoreItem";
			// Store item 0 is the coin345 pack and item 5 is Remove Ads. With both purchases
			// unpaid the coins stay at 100, and closing the store opens NeedCoinsPopup, whose
			// video pays 30, so 100 becomes 130.
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap CommonOverlay/StoreButton; tap " + items + "[0]; tap " + items + "[5]; tap StorePopup/RestoreButton; show; "
				+ "tap StorePopup/CloseButton; show; tap NeedCoinsPopup/WatchButton; wait 3; tap CommonOverlay/StoreButton; tap StorePopup/CloseButton; show");
			Assert.Contains("AppStore: purchase coin345 unpaid", output);
			Assert.Contains("AppStore: purchase adsfree unpaid", output);
			Assert.Contains(items + "[5]/NameText \"Remove Ads\"", Part(output, 0));
			Assert.Contains("StorePopup/Coin/CoinText \"100\"", Part(output, 0));
			// The second dump is trimmed and given an end line so that Shown can read it on its
			// own; its third name is the popup over the main scene and overlay.
			Assert.Equal("NeedCoinsPopup", HostRun.Shown(Part(output, 1).TrimStart('\n') + "\nend")[2]);
			// The fifth store video of the day was the last: closing the store offers no more.
			Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"130\"", Part(output, 2));
			// An unpaid adsfree purchase must leave nothing in the Wallet pref.
			Assert.DoesNotContain("adsfree", game.Prefs()["Wallet"].GetString());
			Assert.Equal(5, game.Prefs()["StoreRewardAdsViewCount"].GetInt32());
		}
	}

	[Fact]
	public void TheSpecialOfferOpensOnClearingPackageTwosTenthLevelAndIsGoneAfterItsEndTime() {
		using (HostRun game = new HostRun()) {
			game.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 },
				{ "record.packages.package1", "{\"Opened\":true,\"Cleared\":true,\"ShownCollectAnimation\":true}" },
				{ "record.packages.package2.levels.8", "{\"Opened\":true,\"Cleared\":true}" },
			});
			// The records clear all of package 1 and level 8 of package 2, so the level at index
			// 9, the tenth, can be opened and then solved with the taps that Solve returns.
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap PackageScene/Scroll/Contents/PackageItem[1]; tap LevelScene/Scroll/Contents/LevelItem[9]; "
				+ HostRun.Solve("package2", 9) + "show");
			Assert.Equal(new[] { "PlayScene", "CommonOverlay", "ClearPopup", "SpecialOfferPopup" }, HostRun.Shown(output));
			// A countdown of 71:59 is just under the 72 hours the offer runs from the moment it
			// opens.
			Assert.Contains("SpecialOfferPopup/TimeText \"71:59:", output);
			Assert.Equal(1, game.Prefs()["SpecialOfferOpened"].GetInt32());

			// A new run with the offer still open shows it over the main scene and puts a tappable
			// button on the overlay.
			output = game.Play("tap DailyRewardPopup/CloseButton; show");
			Assert.Equal("SpecialOfferPopup", HostRun.Shown(output)[2]);
			Assert.Contains("CommonOverlay/SpecialOfferButton (tap)", output);

			// A day and two seconds left: the countdown goes on past the whole day.
			game.SetPrefs(new Dictionary<string, object> { { "SpecialOfferEndTime", DateTime.Now.AddDays(1).AddSeconds(2).ToString("yyyyMMddHHmmss") } });
			Assert.Contains("CommonOverlay/SpecialOfferButton (tap)", game.Play("tap DailyRewardPopup/CloseButton; wait 3000; show"));

			// An end time one minute in the past removes both the popup and the overlay button.
			game.SetPrefs(new Dictionary<string, object> { { "SpecialOfferEndTime", DateTime.Now.AddMinutes(-1).ToString("yyyyMMddHHmmss") } });
			output = game.Play("tap DailyRewardPopup/CloseButton; show");
			Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.DoesNotContain("SpecialOffer", output);
		}
	}

	[Fact]
	public void EveryFifthInterstitialAfterDayTwosRewardOffersToRemoveAds() {
		// Level 0 of package 1 is cleared, so its second level can be played. The first dump
		// follows four replays and must show no popup; the second follows the fifth replay, where
		// RemoveAdsPopup opens.
		string replay = "tap PlayScene/ReplayButton; wait 2; ";
		string play = "tap MainScene/PlayButton; tap PackageScene/Scroll/Contents/PackageItem[0]; tap LevelScene/Scroll/Contents/LevelItem[1]; wait 2; "
			+ replay + replay + replay + replay + "show; " + replay + "show";
		using (HostRun game = new HostRun()) {
			game.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 }, { "record.packages.package1.levels.0", "{\"Opened\":true,\"Cleared\":true}" },
				{ "DailyRewardDay", 2 }, { "DailyRewardDate", Today() },
			});
			string output = game.Play(play);
			Assert.Contains("AdNetwork: interstitial ReplayButton closed", output);
			Assert.DoesNotContain("RemoveAdsPopup", Part(output, 0));
			Assert.Equal("RemoveAdsPopup", HostRun.Shown(output)[2]);
			// With the reward day set back to 1, the same play offers no popup, so the offer waits
			// for day two's reward.
			game.SetPrefs(new Dictionary<string, object> { { "DailyRewardDay", 1 } });
			Assert.DoesNotContain("RemoveAdsPopup", game.Play(play));
		}
	}

	[Fact]
	public void TheSettingsTogglesAreKeptAcrossARestart() {
		using (HostRun game = new HostRun()) {
			// Each of the three toggles writes 0 to its pref. The dump taken before them shows
			// music on, the notification check and, without GAME_EU, no privacy button.
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap CommonOverlay/SettingButton; show; tap SettingPopup/BgmButton; tap SettingPopup/SfxButton; tap SettingPopup/NotificationButton");
			Assert.Contains("SettingPopup/BgmButton [icon_bgm_on]", output);
			Assert.Contains("SettingPopup/NotificationButton/Check", output);
			Assert.DoesNotContain("PrivacyPolicyNoticeButton", output);
			Assert.Equal(0, game.Prefs()["EnableBGM"].GetInt32());
			Assert.Equal(0, game.Prefs()["EnableSFX"].GetInt32());
			Assert.Equal(0, game.Prefs()["CSH_NOTIFICATION"].GetInt32());
			// Env is passed to later Plays, and GAME_EU=1 adds the privacy-policy button. This run
			// starts with music off, so main_bgm plays only after its button is tapped, between
			// the two dumps.
			game.Env["GAME_EU"] = "1";
			output = game.Play("tap DailyRewardPopup/CloseButton; tap CommonOverlay/SettingButton; show; tap SettingPopup/BgmButton");
			Assert.DoesNotContain("BGM main_bgm", Part(output, 0));
			Assert.Contains("BGM main_bgm", Part(output, 1));
			Assert.Contains("SettingPopup/BgmButton [icon_bgm_off]", output);
			Assert.Contains("SettingPopup/SfxButton [icon_sfx_off]", output);
			Assert.DoesNotContain("SettingPopup/NotificationButton/Check", output);
			Assert.Contains("SettingPopup/PrivacyPolicyNoticeButton (tap)", output);
		}
	}
}

// The store and the special offer: a purchase that pays. The app store stand-in pays only on the test's own call, so
// this runs the game in this process (process-wide state: the "Game" collection).
[Collection("Game")]
public class CoinTestsPaidStore {
	[Fact]
	public void APaidSpecialOfferAndCoinPackPayTheirRewardsAndHideRemoveAds() {
		// Everything changed here is process-wide: the working directory, PERSISTENT_DATA_PATH,
		// Console.Out and the store's pay switch. The finally block puts each one back even when a
		// step throws.
		string oldCwd = Directory.GetCurrentDirectory();
		string oldPrefs = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		TextWriter oldOut = Console.Out;
		StringWriter output = new StringWriter();
		string prefs = Directory.CreateTempSubdirectory("game-prefs-").FullName;
		try {
			Directory.SetCurrentDirectory(HostRun.RepoRoot);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", prefs);
			// A prefs file written before Start opens the special offer with a day left, without
			// clearing any level.
			File.WriteAllText(Path.Combine(prefs, "PlayerPrefs.json"), "{\"SpecialOfferOpened\":1,\"SpecialOfferEndTime\":\"" + DateTime.Now.AddDays(1).ToString("yyyyMMddHHmmss") + "\"}");
			Console.SetOut(output);
			AppStore.PayPurchasesForTest(true);
			Program.Start("MainScene");
			foreach (string line in new[] { "tap DailyRewardPopup/CloseButton", "tap SpecialOfferPopup/GetButton", "show",
				"tap CommonOverlay/StoreButton", "tap StorePopup/Scroll/Contents/StoreItem[0]", "wait 2", "show", "tap StorePopup/CloseButton", "show" }) {
				Program.Run(line);
			}
		} finally {
			AppStore.PayPurchasesForTest(false);
			Console.SetOut(oldOut);
			Directory.SetCurrentDirectory(oldCwd);
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", oldPrefs);
		}
		string text = output.ToString();
		// The prefs are read before the temporary folder is deleted. The asserts come after the
		// restore, so a failing one leaves no setting changed.
		Dictionary<string, JsonElement> saved = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(prefs, "PlayerPrefs.json")));
		Directory.Delete(prefs, true);
		// The fragment rror matches both Error and error.
		Assert.DoesNotContain("rror", text);
		string[] shows = HostRun.Screens(text);
		Assert.Contains("AppStore: purchase specialoffer paid", shows[0]);
		// From the 100 coins a fresh player has, as the unpaid store test shows, the paid offer
		// brings the balance to 1,100.
		Assert.Contains("CommonOverlay/CoinInfo/CoinText \"1,100\"", shows[0]);
		Assert.DoesNotContain("SpecialOffer", shows[0].Substring(shows[0].IndexOf("\nMainScene")));
		Assert.Contains("AppStore: purchase coin345 paid", shows[1]);
		// Remove Ads was item 5 in the unpaid test; with adsfree owned that entry is gone, yet the
		// list still reaches item 4.
		Assert.DoesNotContain("Remove Ads", shows[1]);
		// A purchase was made, so closing the store offers no video.
		Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(text));
		Assert.Contains("StorePopup/Scroll/Contents/StoreItem[4]", shows[1]);
		// The paid coin345 pack adds 345: 1,100 + 345 = 1,445.
		Assert.Contains("CommonOverlay/CoinInfo/CoinText \"1,445\"", shows[2]);
		// The adsfree entry came from the special offer, since the only other purchase was
		// coin345.
		Assert.Contains("\"adsfree\":{\"itemId\":\"adsfree\",\"count\":1}", saved["Wallet"].GetString());
		Assert.Equal(1, saved["SpecialOfferGot"].GetInt32());
	}
}
