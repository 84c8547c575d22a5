/*
 * Each test plays a whole game run through a semicolon-separated HostRun command script, then
 * checks the printed screens and the preferences the run leaves behind. Saved preferences are set
 * first where a test needs a later starting level or a coin balance. After seeds a last clear so
 * that Play opens the following level, TakeBack drags a die onto the hint button, and Record
 * parses one saved JSON record. Screens are read by position: screens[0] is the script's first
 * show, screens[1] its second, and so on.
 */
using System.Collections.Generic;
using System.Text.Json;
using Xunit;

// Play a level, take a die back, hints, replay and pause, reward levels and the rating.
public class PlayTests {
	/// <summary>
	/// Every command ends in "; ", so further commands can be appended directly after this prefix.
	/// </summary>
	const string Menu = "tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; wait 1; ";
	/// <summary>
	/// Tile indices are appended as [n], and a line or layer as a child path such as /Down or /Fg.
	/// </summary>
	const string Tile = "PlayScene/Board/BoardTile";

	// A first game whose last clear was this level of package1: Play goes straight to the next one.
	static HostRun After(int clearedLevel, params string[] alsoCleared) {
		HostRun game = new HostRun();
		// Package index 0 is package1. The opened level is the one after clearedLevel, shown one
		// higher again: After(4) seeds index 4, so Play opens index 5, "Level 6".
		Dictionary<string, object> prefs = new Dictionary<string, object> { { "LastClearedPackageIndex", 0 }, { "LastClearedLevelIndex", clearedLevel } };
		foreach (string level in alsoCleared) {
			// Each extra index gets a record that is both opened and cleared, under the same key
			// path that Record reads back.
			prefs["record.packages.package1.levels." + level] = "{\"Opened\":true,\"Cleared\":true}";
		}
		// Set before the first Play, so the run starts from these values.
		game.SetPrefs(prefs);
		return game;
	}

	static string TakeBack(int tileIndex) {
		// A single drag from the tile to the hint button is the take-back gesture. It is also used
		// on tile 31's fixed die, which stays.
		return string.Format("drag {0}[{1}] PlayScene/HintButton; ", Tile, tileIndex);
	}

	static JsonElement Record(HostRun game, string key) {
		// The stored value is JSON held as a string, so it is read with GetString and parsed a
		// second time.
		return JsonDocument.Parse(game.Prefs()[key].GetString()).RootElement;
	}

	[Fact]
	public void PlayingLevelOneToItsClearSavesItAndNextPlaysLevelTwo() {
		using (HostRun game = new HostRun()) {
			// Solve on a fresh game clears level index 0. The first show catches the clear popup,
			// and the second show comes after Next.
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Solve("package1", 0) + "show; tap ClearPopup/NextButton; wait 1; show"));
			Assert.Contains("ClearPopup/LevelText \"Level 1\"", screens[0]);
			Assert.Contains("ClearPopup/NextButton (tap)", screens[0]);
			// This is the same colour that later tests expect on a completed line.
			Assert.Contains("BoardTile[33]/DownRight/Bg #B0E249FF", screens[0]);
			Assert.Contains("CommonOverlay/LevelText \"Level 2\"", screens[1]);
			Assert.Contains("BoardTile[35]/DownLeft/Number \"12\"", screens[1]);
			// Level 2 has no tile 25, which shows that the board was rebuilt for the new level.
			Assert.DoesNotContain("BoardTile[25]", screens[1]);
			Assert.DoesNotContain("ClearPopup", screens[1]);
			Assert.True(Record(game, "record.packages.package1.levels.0").GetProperty("Cleared").GetBoolean());
			Assert.Equal(0, game.Prefs()["LastClearedPackageIndex"].GetInt32());
			// Both values are 0 because level 1 is package1's index 0.
			Assert.Equal(0, game.Prefs()["LastClearedLevelIndex"].GetInt32());
		}
	}

	[Fact]
	public void CloseGoesToTheLevelsAndClearingALevelAgainKeepsTheLastCleared() {
		using (HostRun game = After(3, "0")) {
			// These runs pass "PlayScene" as a second argument and skip the Menu prefix. Index 0
			// is cleared already, so solving it again leaves the seeded last clear of 3 in place.
			string output = game.Play("wait 1; " + HostRun.Solve("package1", 0) + "tap ClearPopup/CloseButton; show", "PlayScene");
			Assert.Equal(new[] { "LevelScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Equal(3, game.Prefs()["LastClearedLevelIndex"].GetInt32());
		}
	}

	// Level 6: 17's Down line is 17, 24 and the fixed 1 on 31 (sum 6); its DownLeft line is 17 and 18 (sum 9).
	[Fact]
	public void AWrongDieFailsItsLineAndTakingItBackClearsTheFailureButAFixedDieStays() {
		using (HostRun game = After(4)) {
			// First a 5 on 17 goes beside the fixed 1, and the Down line fails. A 3 on 18 then
			// makes DownLeft 5+3=8 against 9, so that line fails too. Taking back 17 removes both
			// failures. Finally, taking back 31 and dragging a 2 onto it leaves the fixed die in
			// place.
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Drag(5, 17) + "wait 0.5; show; " + HostRun.Drag(3, 18) + "show; "
				+ TakeBack(17) + "wait 1.5; show; " + TakeBack(31) + HostRun.Drag(2, 31) + "show"));
			Assert.Contains("BoardTile[17]/Down/Bg #E61D1DFF", screens[0]);
			// Tile 24, the line's empty member, carries an Fg layer while the line is failed.
			Assert.Contains("BoardTile[24]/Fg", screens[0]);
			Assert.Contains("BoardTile[17]/DownLeft/Bg #3C3C3CFF", screens[0]);
			Assert.Contains("BoardTile[17]/DownLeft/Bg #E61D1DFF", screens[1]);
			Assert.DoesNotContain("BoardTile[17]/Dice", screens[2]);
			Assert.Contains("BoardTile[17]/Down/Bg #3C3C3CFF", screens[2]);
			Assert.Contains("BoardTile[17]/DownLeft/Bg #3C3C3CFF", screens[2]);
			// Once the die is taken back, no tile anywhere keeps an Fg layer.
			Assert.DoesNotContain("/Fg", screens[2]);
			Assert.Contains("BoardTile[31]/FixedDice [block_Fixing01]", screens[3]);
			Assert.DoesNotContain("BoardTile[31]/Dice", screens[3]);
		}
	}

	// Level 9: 24 and 37 are mirror group 1; 44's Up line is 44, 37 and 30 (sum 8).
	[Fact]
	public void AMirrorTileFillsItsGroupAndTakingOneBackEmptiesIt() {
		using (HostRun game = After(7)) {
			// The 5 on 24 also fills its mirror 37, so 44's Up line adds up to 2+5+1=8. Taking
			// back 37 empties both mirror tiles and that line.
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Drag(5, 24) + HostRun.Drag(1, 30) + HostRun.Drag(2, 44) + "show; " + TakeBack(37) + "show"));
			Assert.Contains("BoardTile[37]/Dice [block_05]", screens[0]);
			Assert.Contains("BoardTile[44]/Up/Bg #B0E249FF", screens[0]);
			Assert.DoesNotContain("BoardTile[24]/Dice", screens[1]);
			Assert.DoesNotContain("BoardTile[37]/Dice", screens[1]);
			Assert.Contains("BoardTile[44]/Up/Bg #3C3C3CFF", screens[1]);
		}
	}

	// Level 23: group 0 is 30, 36, 37, 43; group 1 is 42, 49, 50; group 2 is 16, 23, 24.
	[Fact]
	public void AMysteryGroupOpensOnlyOnceTheGroupBeforeItIsClear() {
		using (HostRun game = After(21)) {
			// Group 0 filled with 4, 1, 4, 2 does not open group 1, so the 3 dragged onto 50 is
			// not placed. Changing 30 to 5 opens group 1 but not group 2, so the 4 on 16 is
			// refused. Once 42, 49 and 50 hold 4, 3 and 3, tile 16 takes its 4.
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Drag(3, 50) + HostRun.Drag(4, 30) + HostRun.Drag(1, 36) + HostRun.Drag(4, 37) + HostRun.Drag(2, 43)
				+ "show; " + TakeBack(30) + HostRun.Drag(5, 30) + HostRun.Drag(4, 16) + "wait 0.3; show; "
				+ HostRun.Drag(4, 42) + HostRun.Drag(3, 49) + HostRun.Drag(3, 50) + HostRun.Drag(4, 16) + "show"));
			Assert.DoesNotContain("BoardTile[50]/Dice", screens[0]);
			Assert.Contains("BoardTile[50]/DownRight/Mystery {idle}", screens[0]);
			Assert.Contains("BoardTile[50]/DownRight/Mystery {play}", screens[1]);
			Assert.Contains("BoardTile[16]/Down/Mystery {idle}", screens[1]);
			Assert.DoesNotContain("BoardTile[16]/Dice", screens[1]);
			Assert.Contains("BoardTile[16]/Down/Mystery {play}", screens[2]);
			Assert.Contains("BoardTile[16]/Dice [block_04]", screens[2]);
		}
	}

	[Fact]
	public void APaidHintCosts45CoinsStaysThroughReplayAndBelow45OpensTheStore() {
		using (HostRun game = new HostRun()) {
			// 90 coins pay for two hints at 45 each, 90 to 45 to 0. The third tap, made with 0
			// coins, opens the store.
			game.SetPrefs(new Dictionary<string, object> { { "Wallet", "{\"coin\":{\"itemId\":\"coin\",\"count\":90}}" } });
			// Taking back tile 31 keeps its hint. The next tap puts a second hint on 25, and the
			// one after finds too few coins. Closing both popups and replaying keeps both hints.
			string[] screens = HostRun.Screens(game.Play("wait 1; tap PlayScene/HintButton; show; " + TakeBack(31) + "tap PlayScene/HintButton; tap PlayScene/HintButton; show; "
				+ "tap StorePopup/CloseButton; tap NeedCoinsPopup/CloseButton; tap PlayScene/ReplayButton; wait 1; show", "PlayScene"));
			Assert.Contains("BoardTile[31]/Hint/HintDice [block_hint05]", screens[0]);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"45\"", screens[0]);
			Assert.Contains("BoardTile[31]/Hint/HintDice", screens[1]);
			Assert.Contains("BoardTile[25]/Hint/HintDice [block_hint01]", screens[1]);
			// Splitting on "/HintDice" gives one more part than the number of matches, so this
			// counts exactly two.
			Assert.Equal(2, screens[1].Split("/HintDice").Length - 1);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"0\"", screens[1]);
			// The last name in Shown is the one the tests treat as the popup on top.
			Assert.Equal("StorePopup", HostRun.Shown(screens[1])[^1]);
			Assert.Equal(2, screens[2].Split("/HintDice").Length - 1);
			// The hint's use is saved in the record of tile 25 itself, so it outlasts the replay.
			Assert.True(Record(game, "record.packages.package1.levels.0.tileInfos.25").GetProperty("UsedHint").GetBoolean());
		}
	}

	[Fact]
	public void TheFreeHintButtonComesFromGlobalLevel10AndHintsByVideoForFree() {
		using (HostRun game = After(7)) {
			// After(7) opens level 9, which has no free hint button. Clearing it and tapping Next
			// reaches level 10, where the button appears. A hint taken through it leaves the
			// starting 100 coins untouched.
			string[] screens = HostRun.Screens(game.Play(Menu + "show; " + HostRun.Solve("package1", 8) + "tap ClearPopup/NextButton; wait 1; show; tap PlayScene/FreeHintButton; show"));
			Assert.Contains("LevelText \"Level 9\"", screens[0]);
			Assert.DoesNotContain("FreeHintButton", screens[0]);
			Assert.Contains("LevelText \"Level 10\"", screens[1]);
			Assert.Contains("PlayScene/FreeHintButton (tap)", screens[1]);
			Assert.Contains("/Hint/HintDice", screens[2]);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"100\"", screens[2]);
		}
	}

	[Fact]
	public void ReplayEmptiesTheBoardAndPauseClosesOrGoesToTheLevelsOrHome() {
		using (HostRun game = new HostRun()) {
			// Replay removes the 1 placed on 25. The pause popup is closed once, then reopened
			// with the escape key and left to the level list. A level item reopens play, and Home
			// returns to the main menu.
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Drag(1, 25) + "tap PlayScene/ReplayButton; wait 1; show; tap CommonOverlay/PauseButton; tap PausePopup/CloseButton; show; "
				+ "key escape; tap PausePopup/LevelButton; show; tap LevelScene/Scroll/Contents/LevelItem; wait 1; tap CommonOverlay/PauseButton; tap PausePopup/HomeButton; show"));
			Assert.Contains("BoardTile[25]/BgTile", screens[0]);
			Assert.DoesNotContain("/Dice", screens[0]);
			Assert.Equal("PlayScene", HostRun.Shown(screens[1])[0]);
			Assert.DoesNotContain("PausePopup", screens[1]);
			Assert.Equal(new[] { "LevelScene", "CommonOverlay" }, HostRun.Shown(screens[2]));
			Assert.Equal("MainScene", HostRun.Shown(screens[3])[0]);
		}
	}

	// Level 30, the last of package1, pays 70 coins.
	[Fact]
	public void ARewardLevelPaysOnItsFirstClearOnlyAndThePackagesLastLevelClearsThePackage() {
		// Index 28 is cleared already, so solving index 29 is its first clear. The reward raises
		// 100 coins to 170. Clearing it a second time and pressing Next goes to the package list
		// with no reward, and the coins stay at 170.
		using (HostRun game = After(28, "28")) {
			string[] screens = HostRun.Screens(game.Play(Menu + HostRun.Solve("package1", 29) + "tap ClearPopup/CloseButton; show; tap RewardPopup/GetButton; wait 3; show; "
				+ "tap LevelScene/Scroll/Contents/LevelItem[29]; wait 1; " + HostRun.Solve("package1", 29) + "tap ClearPopup/NextButton; wait 1; show"));
			Assert.Equal("RewardPopup", HostRun.Shown(screens[0])[^1]);
			Assert.Equal(new[] { "LevelScene", "CommonOverlay" }, HostRun.Shown(screens[1]));
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"170\"", screens[1]);
			Assert.True(Record(game, "record.packages.package1").GetProperty("Cleared").GetBoolean());
			Assert.Equal("PackageScene", HostRun.Shown(screens[2])[0]);
			Assert.DoesNotContain("RewardPopup", screens[2]);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"170\"", screens[2]);
		}
	}

	[Fact]
	public void IdleTimeHighlightsTheSmallestSumLineAndATappedSumHighlightsItsOwn() {
		using (HostRun game = After(0)) {
			// After 6.5 seconds without input on level 2, tiles 36 and 37 are highlighted. Tapping
			// 35's UpLeft sum then moves the highlight to 35 and 36, dropping 37.
			string[] screens = HostRun.Screens(game.Play(Menu + "wait 6.5; show; wait 3; tap " + Tile + "[35]/UpLeft; show"));
			Assert.Contains(Tile + "[37]/Fg", screens[0]);
			Assert.Contains(Tile + "[36]/Fg", screens[0]);
			Assert.DoesNotContain(Tile + "[35]/Fg", screens[0]);
			Assert.Contains(Tile + "[35]/Fg", screens[1]);
			Assert.Contains(Tile + "[36]/Fg", screens[1]);
			Assert.DoesNotContain(Tile + "[37]/Fg", screens[1]);
		}
	}

	// Package2's level 5 is global level 36; its level 4 is cleared already, so no reward popup comes first.
	static string NextIntoLevel36(HostRun game, string then) {
		// Package1 is marked cleared with its collect animation already shown, so the menu route
		// opens package2 directly. With package1's 30 levels, package2's index 5 is 30+5+1=36.
		game.SetPrefs(new Dictionary<string, object> { { "everPlayed", 1 }, { "record.packages.package1", "{\"Opened\":true,\"Cleared\":true,\"ShownCollectAnimation\":true}" },
			{ "record.packages.package2.levels.4", "{\"Opened\":true,\"Cleared\":true}" } });
		// The caller's commands run after this show, so screens[0] is always the screen right
		// after Next.
		return game.Play(Menu + "tap PackageScene/Scroll/Contents/PackageItem[1]; tap LevelScene/Scroll/Contents/LevelItem[4]; wait 1; "
			+ HostRun.Solve("package2", 4) + "tap ClearPopup/NextButton; wait 1; show; " + then);
	}

	[Fact]
	public void NextIntoGlobalLevel36AsksForARatingUntilThePlayerRates() {
		using (HostRun game = new HostRun()) {
			string output = NextIntoLevel36(game, "tap HavingFunPopup/LoveItButton; tap RateUsPopup/SureButton; show");
			Assert.Equal("HavingFunPopup", HostRun.Shown(HostRun.Screens(output)[0])[^1]);
			// Choosing love it and then sure makes the run print an OpenURL line for the store
			// review page, and it saves RatedUs as 1.
			Assert.Contains("OpenURL: market://details?id=com.hexagon.sumpuzzle&review", output);
			Assert.Equal(new[] { "PlayScene", "CommonOverlay" }, HostRun.Shown(output));
			Assert.Equal(1, game.Prefs()["RatedUs"].GetInt32());
			// NextIntoLevel36 does not set RatedUs, so the same game keeps it and reaches level 36
			// with no popup.
			Assert.Equal(new[] { "PlayScene", "CommonOverlay" }, HostRun.Shown(NextIntoLevel36(game, "")));
		}
		using (HostRun game = new HostRun()) {
			// A fresh game that answers not really gets the feedback popup instead of the rating
			// popup.
			Assert.Equal("GiveUsFeedbackPopup", HostRun.Shown(NextIntoLevel36(game, "tap HavingFunPopup/NotReallyButton; show"))[^1]);
		}
	}
}
