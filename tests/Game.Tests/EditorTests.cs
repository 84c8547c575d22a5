/*
 * Drives the level editor in a host process on a temporary copy of Assets, then reads back the
 * package1.txt it writes. The shipped text is read from the repository when the test is built.
 * Each test compares the saved levels with it, so only the level that was edited may differ. The
 * screens printed by show are checked for labels, answers and clue colours, and Dispose deletes
 * the copy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data;
using JsonFx.Json;
using Xunit;

// The level editor (load, paint, answers, sums and their check colours, save and its refusals, switch, play), on a copy of Assets.
public class EditorTests : IDisposable {
	/// <summary>
	/// The path of the editor's tiles; in these tests [10] ends up as saved tile index 10.
	/// </summary>
	const string Tile = "EditorScene/BoardRoot/EditorTile";
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own copy.
	/// </summary>
	readonly string work = HostRun.CopyOfAssets();
	/// <summary>
	/// Read from the repository, not from the copy, so it stays the unedited reference.
	/// </summary>
	readonly string shipped = File.ReadAllText(Path.Combine(HostRun.RepoRoot, "Assets", "Data", "text", "package1.txt"));

	public void Dispose() {
		Directory.Delete(work, true);
	}

	string Saved() {
		return File.ReadAllText(Path.Combine(work, "Assets", "Data", "text", "package1.txt"));
	}

	Level[] SavedLevels() {
		return JsonReader.Deserialize<Level[]>(Saved());
	}

	string Edit(HostRun game, string commands) {
		// The editor runs in the copy, so a save never touches the repository's files.
		game.WorkFolder = work;
		return game.Play(commands, "EditorScene");
	}

	[Fact]
	public void ALoadedLevelEditedAndSavedIsWrittenAmongItsPackageAndPlays() {
		using (HostRun game = new HostRun()) {
			// Level index 3 is shown as "Level - 4". The over, wheel and set steps leave tile 10
			// active with answer 1 and an up clue of 1, as the asserts below check.
			string output = Edit(game, "set EditorScene EditorSceneHandler.currentLevelIndex 3; tap EditorScene/OnClickLoad; show; "
				+ "over " + Tile + "[10] left; wheel " + Tile + "[10] -1; set " + Tile + "[10] EditorTile.sumUpNumber 1; "
				+ "tap EditorScene/OnClickSave; tap EditorScene/OnClickPlay; wait 2; show");
			string[] screens = HostRun.Screens(output);
			Assert.Contains("EditorScene/LevelText \"package1 Level - 4,  Set\"", screens[0]);
			Assert.Contains(Tile + "[18]/Answer \"4\"", screens[0]);
			Assert.Contains(Tile + "[18]/DownLeft/Number \"9\"", screens[0]);

			Level[] before = JsonReader.Deserialize<Level[]>(shipped);
			Level[] after = SavedLevels();
			Assert.Equal(before.Length, after.Length);
			// Every level except the edited one is written back exactly as it was serialized
			// before.
			foreach (int i in Enumerable.Range(0, before.Length).Where(i => i != 3)) {
				Assert.Equal(JsonWriter.Serialize(before[i]), JsonWriter.Serialize(after[i]));
			}
			TileInfo added = after[3].tileInfos[0];
			Assert.Equal((10, 1, 1, true), (added.index, added.answer, added.sumArea.up, added.isActive));
			// The added tile 10 comes first, followed by level 3's shipped indices in their order.
			Assert.Equal(new[] { 10 }.Concat(before[3].tileInfos.Select(t => t.index)), after[3].tileInfos.Select(t => t.index));

			Assert.Equal("PlayScene", HostRun.Shown(output)[0]);
			Assert.Contains("PlayScene/Board/BoardTile[10]/Up/Number \"1\"", screens[1]);
			Assert.Contains("CommonOverlay/LevelText \"Level 4\"", screens[1]);
		}
		// A player's fresh start loads the saved text into the game's data.
		using (HostRun player = new HostRun { WorkFolder = work }) {
			// With level index 2 recorded as cleared, LevelItem[3] can be opened, and it plays the
			// edited level.
			player.SetPrefs(new Dictionary<string, object> {
				{ "everPlayed", 1 }, { "record.packages.package1.levels.2", "{\"Opened\":true,\"Cleared\":true}" },
				{ "LastClearedPackageIndex", 0 }, { "LastClearedLevelIndex", 2 },
			});
			string output = player.Play("tap DailyRewardPopup/CloseButton; tap MainScene/PlayButton; tap PackageScene/Scroll/Contents/PackageItem; "
				+ "tap LevelScene/Scroll/Contents/LevelItem[3]; wait 2; show");
			Assert.Contains("PlayScene/Board/BoardTile[10]/Up/Number \"1\"", output);
		}
	}

	[Fact]
	public void NextAndASaveBeforeAnyLoadKeepThePackagesOtherLevels() {
		using (HostRun game = new HostRun()) {
			// Next then Prev goes back to the first level without a load. The save still keeps
			// levels 1 onward and replaces only level 0, which is now just tile 10.
			Edit(game, "tap EditorScene/NextLevel; tap EditorScene/PrevLevel; over " + Tile + "[10] left; wheel " + Tile + "[10] -1; tap EditorScene/OnClickSave");
			Level[] before = JsonReader.Deserialize<Level[]>(shipped);
			Level[] after = SavedLevels();
			Assert.Equal(before.Skip(1).Select(l => JsonWriter.Serialize(l)), after.Skip(1).Select(l => JsonWriter.Serialize(l)));
			Assert.Equal(new[] { 10 }, after[0].tileInfos.Select(t => t.index));
		}
	}

	[Fact]
	public void SaveIsRefusedForAOneTileMirrorGroupAndTakesTwo() {
		using (HostRun game = new HostRun()) {
			// Mirror1 on tile 25 alone makes a one-tile group, so the save is refused and the file
			// stays as shipped.
			Edit(game, "tap EditorScene/OnClickLoad; tap EditorScene/MirrorGroup; tap EditorScene/MirrorGroup/Mirrors/Mirror1; "
				+ "tap " + Tile + "[25]; tap EditorScene/OnClickSave");
			Assert.Equal(shipped, Saved());
			// Once tile 32 joins the same group, the save goes through.
			Edit(game, "tap EditorScene/OnClickLoad; tap EditorScene/MirrorGroup; tap EditorScene/MirrorGroup/Mirrors/Mirror1; "
				+ "tap " + Tile + "[25]; tap " + Tile + "[32]; tap EditorScene/OnClickSave");
			Assert.Equal(new[] { 25, 32 }, SavedLevels()[0].tileInfos.Where(t => t.mirrorGroup == 1).Select(t => t.index));
		}
	}

	[Fact]
	public void SaveAndPlayAreRefusedForATileWithoutAnAnswerUnlessItHoldsAFixedDie() {
		using (HostRun game = new HostRun()) {
			// Tile 10 is painted without an answer, so both save and play are refused and the
			// editor stays the only shown root.
			string output = Edit(game, "tap EditorScene/OnClickLoad; over " + Tile + "[10] left; "
				+ "tap EditorScene/OnClickSave; tap EditorScene/OnClickPlay; show");
			Assert.Equal(new[] { "EditorScene" }, HostRun.Shown(output));
			Assert.Equal(shipped, Saved());
			// With fixed die 3, the same tile saves and keeps answer 0.
			Edit(game, "tap EditorScene/OnClickLoad; over " + Tile + "[10] left; tap EditorScene/FixedDiceGroup; "
				+ "tap EditorScene/FixedDiceGroup/FixedDices/FixedDice3; tap " + Tile + "[10]; tap EditorScene/OnClickSave");
			TileInfo fixedTile = SavedLevels()[0].tileInfos[0];
			Assert.Equal((10, 3, 0), (fixedTile.index, fixedTile.fixedDice, fixedTile.answer));
		}
	}

	[Fact]
	public void TheSumCheckColoursALineGreenWhileItsAnswersAddUp() {
		using (HostRun game = new HostRun()) {
			// With the sum check on, tile 18's down-left line shows green (#B0E249FF). Turning its
			// answer from 4 to 5 breaks the sum, and the line turns grey (#3C3C3CFF).
			string[] screens = HostRun.Screens(Edit(game, "set EditorScene EditorSceneHandler.currentLevelIndex 3; tap EditorScene/OnClickLoad; "
				+ "tap EditorScene/CheckAvailableSumValue; show; wheel " + Tile + "[18] -1; show"));
			Assert.Contains(Tile + "[18]/DownLeft/Bg #B0E249FF", screens[0]);
			Assert.Contains(Tile + "[18]/Answer \"5\"", screens[1]);
			Assert.Contains(Tile + "[18]/DownLeft/Bg #3C3C3CFF", screens[1]);
		}
	}

	[Fact]
	public void SwitchLevelSwapsTwoLevelsWithTheirIndexAndKey() {
		using (HostRun game = new HostRun()) {
			// switchLevelIndex2 of 1 swaps the loaded level 0 with level 1. The tiles move, but
			// each slot keeps its own index and key.
			Edit(game, "set EditorScene EditorSceneHandler.switchLevelIndex2 1; tap EditorScene/OnClickLoad; tap EditorScene/SwitchLevel; tap EditorScene/OnClickSave");
			Level[] before = JsonReader.Deserialize<Level[]>(shipped);
			Level[] after = SavedLevels();
			Assert.Equal(before[1].tileInfos.Select(t => t.index), after[0].tileInfos.Select(t => t.index));
			Assert.Equal(before[0].tileInfos.Select(t => t.index), after[1].tileInfos.Select(t => t.index));
			Assert.Equal((0, "packages.package1.levels.0"), (after[0].index, after[0].key));
			Assert.Equal((1, "packages.package1.levels.1"), (after[1].index, after[1].key));
		}
	}

	[Fact]
	public void TheDuplicateCheckLogsLevelsWithTheSameTiles() {
		using (HostRun game = new HostRun()) {
			// A second text file holds a copy of level 2. The check logs the pair, and both carry
			// the same key because the copy keeps its key.
			File.WriteAllText(Path.Combine(work, "Assets", "Data", "text", "copy.txt"), "[" + JsonWriter.Serialize(JsonReader.Deserialize<Level[]>(shipped)[2]) + "]");
			string output = Edit(game, "tap EditorScene/CheckDuplicationLevel");
			Assert.Matches("\\[packages.package1.levels.2\\] - 2 and \\[packages.package1.levels.2\\] - 2, \n", output);
		}
	}
}
