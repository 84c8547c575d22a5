/*
 * Each test starts a fresh HostRun, plays a short script and reads the names that Shown lists,
 * checking the first start, the update popup driven by the APP_VERSION environment value, the back
 * key's quit popup and taps blocked by an open popup.
 */
using System;
using Xunit;

// The start, the quit popup and the update popup.
public class StartTests {
	[Fact]
	public void FirstStartShowsTheMainMenuWithMusicCoinsAndTheDailyReward() {
		using (HostRun game = new HostRun()) {
			string output = game.Play("show");
			Assert.Equal(new[] { "MainScene", "CommonOverlay", "DailyRewardPopup" }, HostRun.Shown(output));
			Assert.Contains("BGM main_bgm", output);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"100\"", output);
			Assert.Contains("CommonOverlay/SettingButton (tap)", output);
			Assert.DoesNotContain("CommonOverlay/PauseButton", output);
		}
	}

	[Fact]
	public void ANewerVersionShowsTheUpdatePopupBeforeTheDailyReward() {
		using (HostRun game = new HostRun()) {
			// With 1.0.10 no update popup appears, while 1.1.0 shows it ahead of the daily reward.
			game.Env["APP_VERSION"] = "1.0.10";
			Assert.DoesNotContain("UpdatePopup", game.Play("show"));
			game.Env["APP_VERSION"] = "1.1.0";
			string output = game.Play("show; tap UpdatePopup/CloseButton; show");
			Assert.Contains("UpdatePopup/VersionText \"v1.1.0\"", output);
			string[] first = HostRun.Shown(HostRun.Screens(output)[0]);
			Assert.Equal("UpdatePopup", first[first.Length - 1]);
			Assert.DoesNotContain("DailyRewardPopup", first);
			Assert.Equal("DailyRewardPopup", HostRun.Shown(output)[2]);
			// After the popup has been closed once, a later run with the same version no longer
			// shows it.
			Assert.DoesNotContain("UpdatePopup", game.Play("show"));
		}
	}

	[Fact]
	public void TheBackKeyOnTheMainMenuOpensTheQuitPopupAndKeepClosesIt() {
		using (HostRun game = new HostRun()) {
			string output = game.Play("tap DailyRewardPopup/CloseButton; key escape; show; tap QuitPopup/KeepButton; show");
			Assert.Equal(new[] { "MainScene", "CommonOverlay", "QuitPopup" }, HostRun.Shown(HostRun.Screens(output)[0]));
			Assert.Equal(new[] { "MainScene", "CommonOverlay" }, HostRun.Shown(output));
		}
	}

	[Fact]
	public void QuitEndsTheGameAndAPopupCoversTheSceneFromTaps() {
		using (HostRun game = new HostRun()) {
			string output = game.Play("tap MainScene/PlayButton; tap DailyRewardPopup/CloseButton; key escape; tap QuitPopup/QuitButton; show");
			// The daily reward popup is still open when Play is tapped, so that tap is refused.
			Assert.Contains("refused: MainScene/PlayButton", output);
			// Quitting ends the output before any line reading "end".
			Assert.DoesNotContain("\nend", output);
		}
	}
}
