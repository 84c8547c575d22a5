/*
 * Each test plays a HostRun script and then checks both the tutorial overlay's message text and
 * the CoPlayTutorial preference that records a finished tutorial. Later levels are reached through
 * OpenLevel, which seeds the previous level as cleared and returns the route through the package
 * and level lists. The wrong-sum tutorial is also covered, counted once through the FirstWrong
 * preference.
 */
using System;
using System.Collections.Generic;
using Xunit;

// Tutorials on their levels and on the first wrong sum, advancing on the player's action.
public class TutorialTests {
	const string Message = "TutorialOverlay/MessageText";
	const string Tile = "PlayScene/Board/BoardTile";

	// Opens package1's level at that index from the level list, its previous level cleared.
	static string OpenLevel(HostRun game, int index) {
		// The prefs are set while the argument to Play is being built, so they are in place before
		// the run. OpenLevel(game, 4) seeds index 3 and opens LevelItem[4], the test's "level
		// five".
		game.SetPrefs(new Dictionary<string, object> {
			{ "everPlayed", 1 },
			{ "record.packages.package1.levels." + (index - 1), "{\"Opened\":true,\"Cleared\":true}" },
			{ "LastClearedPackageIndex", 0 }, { "LastClearedLevelIndex", index - 1 },
		});
		return "tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap PackageScene/Scroll/Contents/PackageItem; "
			+ "tap LevelScene/Scroll/Contents/LevelItem[" + index + "]; wait 2; ";
	}

	[Fact]
	public void LevelOneShowsItsTutorialUntilABlockIsPlacedAndNotOnAReplay() {
		using (HostRun game = new HostRun()) {
			// The first show catches level 1's tutorial, the second comes after the first placed
			// block, and the third after a replay.
			string[] screens = HostRun.Screens(game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; wait 2; show; "
				+ HostRun.Drag(1, 25) + "show; tap PlayScene/ReplayButton; wait 2; show"));
			Assert.Contains(Message + " \"Drag a block onto an empty tile.\"", screens[0]);
			Assert.DoesNotContain("TutorialOverlay", screens[1]);
			Assert.Contains(Tile + "[25]/Dice [block_01]", screens[1]);
			Assert.Contains("CommonOverlay/LevelText \"Level 1\"", screens[2]);
			Assert.DoesNotContain("TutorialOverlay", screens[2]);
			Assert.Equal(1, game.Prefs()["CoPlayTutorial_1"].GetInt32());
		}
	}

	[Fact]
	public void TheFirstWrongSumShowsItsTutorialOnceButNotOverAnotherTutorial() {
		using (HostRun game = new HostRun()) {
			// A 5 on tile 25 fails the sums 4 and 2 of tiles 32 and 33; taking it back clears them.
			// The first failure comes while level 1's own tutorial shows, so it does not count.
			string wrong = HostRun.Drag(5, 25) + "show; ";
			string takeBack = "drag " + Tile + "[25] PlayScene/HintButton; ";
			// There are four shows in all. The second wrong die brings up the tutorial, the show
			// after it is taken back has none, and the last wrong die fails its line again with no
			// tutorial.
			string[] screens = HostRun.Screens(game.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; wait 2; "
				+ wrong + takeBack + wrong + takeBack + "show; " + wrong));
			Assert.Contains(Tile + "[33]/UpRight/Bg #E61D1DFF", screens[0]);
			Assert.DoesNotContain("TutorialOverlay", screens[0]);
			Assert.Contains(Message + " \"That sum is wrong. Drag the die off its tile to take it back.\"", screens[1]);
			Assert.DoesNotContain("TutorialOverlay", screens[2]);
			Assert.Contains(Tile + "[33]/UpRight/Bg #E61D1DFF", screens[3]);
			Assert.DoesNotContain("TutorialOverlay", screens[3]);
			Assert.Equal(1, game.Prefs()["CoPlayTutorial_Wrong"].GetInt32());
			Assert.Equal(1, game.Prefs()["FirstWrong"].GetInt32());
		}
	}

	[Fact]
	public void TheHintTutorialOfLevelFivePutsItsPaidHintOnTileTwoThree() {
		using (HostRun game = new HostRun()) {
			// The paid hint costs 45, taking the starting 100 coins to 55.
			string[] screens = HostRun.Screens(game.Play(OpenLevel(game, 4) + "show; tap PlayScene/HintButton; show"));
			Assert.Contains(Message + " \"Stuck? Tap the hint button.\"", screens[0]);
			Assert.Contains(Tile + "[23]/Hint/HintDice [block_hint01]", screens[1]);
			// A split length of 2 means exactly one hint die on the board.
			Assert.Equal(2, screens[1].Split("/Hint/HintDice").Length);
			Assert.Contains("CommonOverlay/CoinInfo/CoinText \"55\"", screens[1]);
			Assert.DoesNotContain("TutorialOverlay", screens[1]);
			Assert.Equal(1, game.Prefs()["CoPlayTutorial_5"].GetInt32());
		}
	}

	[Fact]
	public void TheSumTutorialOfLevelFourEndsOnASumTapNotOnAPlacedBlock() {
		using (HostRun game = new HostRun()) {
			// Placing a 4 on 18 leaves the tutorial up; tapping the UpLeft sum of 25 ends it.
			string[] screens = HostRun.Screens(game.Play(OpenLevel(game, 3) + HostRun.Drag(4, 18) + "show; tap " + Tile + "[25]/UpLeft; show"));
			Assert.Contains(Message + " \"Tap a sum to see the tiles it adds up.\"", screens[0]);
			Assert.DoesNotContain("TutorialOverlay", screens[1]);
			Assert.Equal(1, game.Prefs()["CoPlayTutorial_4"].GetInt32());
		}
	}

	[Fact]
	public void TheSeveralSumsTutorialOfLevelEightEndsWhenAllSumsOfATileAreComplete() {
		using (HostRun game = new HostRun()) {
			// Tile 40 adds up 7 with tile 32 and 7 with tile 39.
			string[] screens = HostRun.Screens(game.Play(OpenLevel(game, 7) + HostRun.Drag(2, 40) + HostRun.Drag(5, 32) + "show; "
				+ HostRun.Drag(5, 39) + "show"));
			Assert.Contains(Tile + "[40]/UpRight/Bg #B0E249FF", screens[0]);
			Assert.Contains(Message + " \"A tile can hold several sums. Complete all of them.\"", screens[0]);
			Assert.DoesNotContain("TutorialOverlay", screens[1]);
			Assert.Equal(1, game.Prefs()["CoPlayTutorial_8"].GetInt32());
		}
	}
}
