/*
 * Plays menu flows end to end through HostRun: the first play against later plays, clearing levels
 * to open the next level and package, refusals of locked items with and without GAME_CHEAT, and
 * the collection gift. Each test seeds PlayerPrefs, scripts taps, drags, waits and show, then
 * checks the printed screens and the prefs the game saved. Every Play starts a new host process,
 * so a second Play in the same HostRun sees the prefs left by the first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

// Play from the main menu, the packages, the levels and the collection.
public class MenuTests {
	const string Packages = "PackageScene/Scroll/Contents/";
	const string Levels = "LevelScene/Scroll/Contents/";

	/// <summary>
	/// Lets record JSON be written with single quotes inside C# strings; every ' becomes a double
	/// quote.
	/// </summary>
	static string Record(string json) {
		return json.Replace("'", "\"");
	}

	// The roots of each `show` in the output, in order.
	static string[][] Screens(string output) {
		return HostRun.Screens(output).Select(HostRun.Shown).ToArray();
	}

	[Fact]
	public void TheFirstPlayOpensLevelOneAndALaterPlayThePackages() {
		using (HostRun game = new HostRun()) {
			// With empty prefs, the first start goes straight into level 1 and stores everPlayed =
			// 1. The next start goes to the packages instead.
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; show");
			Assert.Equal("PlayScene", HostRun.Shown(output)[0]);
			Assert.Contains("CommonOverlay/LevelText \"Level 1\"", output);
			Assert.Equal(1, game.Prefs()["everPlayed"].GetInt32());
			Assert.Equal("PackageScene", HostRun.Shown(game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; show"))[0]);
		}
		using (HostRun game = new HostRun()) {
			// A player of an earlier version who never played here is past the first game.
			game.SetPrefs(new Dictionary<string, object> { { "FirstInstalledVersion", "0.9.0" } });
			Assert.Equal("PackageScene", HostRun.Shown(game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; show"))[0]);
		}
	}

	[Fact]
	public void ClearingALevelOpensTheNextOneOnTheLevelScreen() {
		using (HostRun game = new HostRun()) {
			// With level 0 cleared, LevelItem[1] is open and LevelItem[2] stays locked until level
			// 1 is cleared.
			game.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 },
				{ "record.packages.package1.levels.0", Record("{'Opened':true,'Cleared':true}") },
			});
			// Solve drags every answer, then waits so the clear popup is up before its close
			// button is tapped.
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap " + Packages + "PackageItem[0]; show; tap " + Levels + "LevelItem[1]; "
				+ HostRun.Solve("package1", 1) + "tap ClearPopup/CloseButton; show");
			Assert.Contains(Levels + "LevelItem[2] [level_off] (locked)", HostRun.Screens(output)[0]);
			string after = HostRun.Screens(output)[1];
			Assert.Equal("LevelScene", HostRun.Shown(output)[0]);
			Assert.Contains(Levels + "LevelItem[1]/Cleared", after);
			Assert.Contains(Levels + "LevelItem[2] [level_on] (tap)", after);
			Assert.Contains(Levels + "LevelItem[2]/LevelText \"3\"", after);
			Assert.Contains(Levels + "LevelItem[3] [level_off] (locked)", after);
			// A clear saves the cleared index and marks the next level's record as Opened.
			Assert.Equal(1, game.Prefs()["LastClearedLevelIndex"].GetInt32());
			Assert.Contains("\"Opened\":true", game.Prefs()["record.packages.package1.levels.2"].GetString());
		}
	}

	[Fact]
	public void ALockedPackageOrLevelDoesNotOpenUnlessCheatsAreOn() {
		using (HostRun game = new HostRun()) {
			game.SetPrefs(new Dictionary<string, object> { { "everPlayed", 1 } });
			string play = "tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; ";
			string level6 = "tap " + Packages + "PackageItem[0]; tap " + Levels + "LevelItem[5]; show";
			// Without cheats, taps on locked package 2 and on level 6 are logged as refused, and
			// the run ends on the level list.
			string output = game.Play(play + "tap " + Packages + "PackageItem[1]; " + level6);
			Assert.Contains("refused: " + Packages + "PackageItem[1]", output);
			Assert.Contains("refused: " + Levels + "LevelItem[5]", output);
			Assert.Equal("LevelScene", HostRun.Shown(output)[0]);
			// A locked reward level shows its gift instead of the lock.
			Assert.Contains(Levels + "LevelItem[9]/Gift", output);
			Assert.DoesNotContain(Levels + "LevelItem[9]/Lock", output);
			// Env entries reach only hosts started after this. With GAME_CHEAT=1, the same tap on
			// level 6 opens PlayScene.
			game.Env["GAME_CHEAT"] = "1";
			output = game.Play(play + level6);
			Assert.Equal("PlayScene", HostRun.Shown(output)[0]);
			Assert.Contains("CommonOverlay/LevelText \"Level 6\"", output);
		}
	}

	[Fact]
	public void ClearingAPackagesLastLevelShowsTheCollectPopupOnceAndUnlocksTheNextPackage() {
		// A third package, locked: its card is one that showed package 1 before.
		string work = HostRun.CopyOfAssets();
		string text = Path.Combine(work, "Assets", "Data", "text");
		// Adds a package3 entry before the closing "}]" of the packages list and gives it
		// package2's levels.
		File.WriteAllText(Path.Combine(text, "Data.Root.txt"), File.ReadAllText(Path.Combine(text, "Data.Root.txt")).Replace("}]", "},{\"id\":\"package3\",\"name\":\"Hive\"}]"));
		File.Copy(Path.Combine(text, "package2.txt"), Path.Combine(text, "package3.txt"));
		using (HostRun game = new HostRun { WorkFolder = work }) {
			// With level index 28 cleared, only level 29, the last of package 1's 30 levels, is
			// left to clear.
			game.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 },
				{ "record.packages.package1.levels.28", Record("{'Opened':true,'Cleared':true}") },
			});
			string output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; show; tap " + Packages + "PackageItem[0]; tap " + Levels + "LevelItem[29]; "
				+ HostRun.Solve("package1", 29) + "tap ClearPopup/NextButton; tap RewardPopup/CloseButton; wait 5; show; tap CollectionGetPopup/GetButton; wait 3; show");
			string[] shows = HostRun.Screens(output);
			// Before the clear, package 2 is locked. After the collect popup, it is tappable and
			// Opened, and package 3's card is idle.
			Assert.Contains(Packages + "PackageItem[1] (locked)", shows[0]);
			Assert.Equal(new[] { "PackageScene", "CommonOverlay", "CollectionGetPopup" }, Screens(output)[1]);
			Assert.Contains("CollectionGetPopup/ItemText \"Honeycomb\"", shows[1]);
			Assert.Equal(new[] { "PackageScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Contains(Packages + "PackageItem/Collection {play}", shows[2]);
			Assert.Contains(Packages + "PackageItem[1] (tap)", shows[2]);
			Assert.Contains(Packages + "PackageItem[1]/Title/TitleText \"Beehive\"", shows[2]);
			Assert.Contains(Packages + "PackageItem[2]/Collection {idle}", shows[2]);
			Assert.Contains("\"Opened\":true", game.Prefs()["record.packages.package2"].GetString());
			// Back on the packages with package 1 current again: no second collect popup.
			output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap " + Packages + "PackageItem[0]; tap CommonOverlay/BackButton; show");
			Assert.Equal(new[] { "PackageScene", "CommonOverlay" }, HostRun.Shown(output));
			// The first card now shows package 1's collection image.
			Assert.Contains(Packages + "PackageItem/CollectionImage [pack01_cha]", output);
			Assert.Contains(Packages + "PackageItem[1] (tap)", output);
		}
		Directory.Delete(work, true);
	}

	[Fact]
	public void TheCollectionGiftPaysOnceAndBackReturnsWhereTheCollectionWasOpened() {
		using (HostRun game = new HostRun()) {
			// Package 1 is already cleared and its collect animation shown, so only its collection
			// gift is still pending.
			game.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 },
				{ "record.packages.package1", Record("{'Opened':true,'Cleared':true,'ShownCollectAnimation':true}") },
			});
			string gift = "CollectionScene/Contents/CollectionItem[0]/Gift";
			// The collection is opened from the main menu and the gift is taken (coins shown as
			// 150); Back returns to the main menu.
			string output = game.Play("tap DailyRewardPopup/CloseButton; show; tap CommonOverlay/MainSceneCollectionButton; show; tap " + gift + "; wait 2; show; tap CommonOverlay/BackButton; show");
			string[] shows = HostRun.Screens(output);
			Assert.Contains("CommonOverlay/MainSceneCollectionButton/New", shows[0]);
			Assert.Contains("CollectionScene/Contents/CollectionItem/New", shows[1]);
			Assert.Contains("CollectionScene/Contents/CollectionItem/Gift (tap)", shows[1]);
			Assert.Contains("CollectionScene/Contents/CollectionItem[1]/SilhouetteImage", shows[1]);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"150\"", shows[2]);
			Assert.DoesNotContain("CollectionItem/Gift", shows[2]);
			Assert.Equal("MainScene", Screens(output)[3][0]);
			Assert.DoesNotContain("MainSceneCollectionButton/New", shows[3]);

			// This time the collection is opened from the packages. The gift is gone and its tap
			// is refused, Back steps to the packages and then the main menu, and the coins stay at
			// 150, so the gift paid once.
			output = game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap CommonOverlay/CollectionButton; show; tap " + gift + "; tap CommonOverlay/BackButton; show; tap CommonOverlay/BackButton; show");
			shows = HostRun.Screens(output);
			Assert.Equal("CollectionScene", Screens(output)[0][0]);
			Assert.DoesNotContain("CollectionItem/Gift", shows[0]);
			Assert.DoesNotContain("CollectionItem/New", shows[0]);
			Assert.Contains("refused: " + gift, output);
			Assert.Equal("PackageScene", Screens(output)[1][0]);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"150\"", shows[1]);
			Assert.Equal("MainScene", HostRun.Shown(output)[0]);
		}
	}
}
