/*
 * Checks the game's data layer: that DataContainer<Root>.Load gives the same packages, levels and
 * tiles as the shipped JSON text, that every shipped level's clue sums match its own answers, and
 * that level and tile records are saved per key in the PlayerPrefs folder named by
 * PERSISTENT_DATA_PATH. The constructor points the working directory at the repository root and
 * the prefs path at a fresh temporary folder. Dispose puts both back and deletes the folders. Step
 * and Walk rebuild the board's hex-line walk, so clue lines can be summed without running the
 * game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Data;
using JsonFx.Json;
using Xunit;

// Process-wide state (working directory, PERSISTENT_DATA_PATH): every such test is in the "Game" collection.
[Collection("Game")]
public class DataTests : IDisposable {
	/// <summary>
	/// Values from before the test. Dispose puts them back because the working directory and
	/// environment variables are shared by the whole process.
	/// </summary>
	private readonly string oldCwd;
	private readonly string oldPrefs;
	/// <summary>
	/// Every folder made by NewTempFolder. RecordsAreKeptInPlayerPrefsByKey adds a second one when
	/// it switches prefs folders.
	/// </summary>
	private readonly List<string> tempFolders = new List<string>();

	public DataTests() {
		oldCwd = Directory.GetCurrentDirectory();
		oldPrefs = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		// The test's own relative paths, such as Assets/Data/text, resolve from the repository
		// root.
		Directory.SetCurrentDirectory(HostRun.RepoRoot);
		// Each test starts with an empty prefs folder, so no record saved by another test shows up
		// in its data.
		UsePrefsFolder(NewTempFolder());
	}

	public void Dispose() {
		Directory.SetCurrentDirectory(oldCwd);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", oldPrefs);
		foreach (string folder in tempFolders) {
			// An IOException while deleting is ignored so cleanup cannot fail the run; other
			// exceptions still propagate.
			try { Directory.Delete(folder, true); } catch (IOException) { }
		}
	}

	private string NewTempFolder() {
		// The GUID in "N" format (32 hex digits, no dashes) makes each folder name unique.
		string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		tempFolders.Add(folder);
		return folder;
	}

	private static void UsePrefsFolder(string folder) {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
	}

	private static Root LoadRoot() {
		DataContainer<Root>.Load();
		return DataContainer<Root>.Data;
	}

	[Fact]
	public void LoadGivesTheShippedTextThroughTheBinaryModel() {
		string folder = Path.Combine("Assets", "Data", "text");
		// The JSON text is the reference; each field of the loaded model is compared with it
		// pairwise.
		Root text = JsonReader.Deserialize<Root>(File.ReadAllText(Path.Combine(folder, "Data.Root.txt")));
		Root root = LoadRoot();

		Assert.Equal("gameData", root.gameData.key);
		Assert.Equal(2, root.packages.Length);
		Assert.Equal(text.packages.Length, root.packages.Length);
		for (int p = 0; p < root.packages.Length; p++) {
			Package package = root.packages[p];
			Assert.Equal(text.packages[p].id, package.id);
			Assert.Equal(text.packages[p].name, package.name);
			// Keys form paths: "packages.<id>", then "<package key>.levels.<index>", "<level
			// key>.tileInfos.<index>" and "<tile key>.sumArea", e.g. packages.package1.levels.3.
			Assert.Equal("packages." + package.id, package.key);
			Assert.Equal(p, root.GetPackageIndex(package));

			Level[] levels = JsonReader.Deserialize<Level[]>(File.ReadAllText(Path.Combine(folder, package.id + ".txt")));
			Assert.Equal(levels.Length, package.levels.Length);
			for (int l = 0; l < levels.Length; l++) {
				Level level = package.levels[l];
				Assert.Equal(levels[l].key, level.key);
				Assert.Equal(levels[l].index, level.index);
				Assert.Equal(package.key + ".levels." + level.index, level.key);
				Assert.Equal(levels[l].tileInfos.Length, level.tileInfos.Length);
				for (int t = 0; t < level.tileInfos.Length; t++) {
					TileInfo a = levels[l].tileInfos[t];
					TileInfo b = level.tileInfos[t];
					Assert.Equal(level.key + ".tileInfos." + b.index, b.key);
					Assert.Equal(b.key + ".sumArea", b.sumArea.key);
					// Boxing into object arrays lets one Equal compare the mixed int and bool
					// fields together.
					Assert.Equal(new object[] { a.index, a.x, a.y, a.isActive, a.answer, a.fixedDice, a.mirrorGroup, a.mysteryGroup },
						new object[] { b.index, b.x, b.y, b.isActive, b.answer, b.fixedDice, b.mirrorGroup, b.mysteryGroup });
					Assert.Equal(new[] { a.sumArea.up, a.sumArea.upRight, a.sumArea.downRight, a.sumArea.down, a.sumArea.downLeft, a.sumArea.upLeft },
						new[] { b.sumArea.up, b.sumArea.upRight, b.sumArea.downRight, b.sumArea.down, b.sumArea.downLeft, b.sumArea.upLeft });
				}
			}
		}
		// The shipped counts: 30 levels in the first package, 10 in the second.
		Assert.Equal(30, root.packages[0].levels.Length);
		Assert.Equal(10, root.packages[1].levels.Length);
		// A fresh load has no package or level selected.
		Assert.Null(root.currentPackage);
		Assert.Null(root.currentLevel);
	}

	// One step from (x, y) as Board.SearchBoardTile takes it; even columns sit half a row higher.
	private static int[] Step(int x, int y, DIRECTION dir) {
		// An up-right step from even column (2,3) gives (3,4); from odd column (3,3) it gives
		// (4,3).
		bool even = x % 2 == 0;
		switch (dir) {
			case DIRECTION.UP: return new[] { x, y + 1 };
			case DIRECTION.DOWN: return new[] { x, y - 1 };
			case DIRECTION.UP_RIGHT: return even ? new[] { x + 1, y + 1 } : new[] { x + 1, y };
			case DIRECTION.DOWN_RIGHT: return even ? new[] { x + 1, y } : new[] { x + 1, y - 1 };
			case DIRECTION.DOWN_LEFT: return even ? new[] { x - 1, y } : new[] { x - 1, y - 1 };
			// Any other direction is taken as up-left.
			default: return even ? new[] { x - 1, y + 1 } : new[] { x - 1, y };
		}
	}

	// The clue tile first, then on until the edge, an absent or inactive tile, or another mystery group.
	private static List<TileInfo> Walk(Dictionary<int, TileInfo> tiles, TileInfo start, DIRECTION dir) {
		// The clue tile itself counts toward its line's sum.
		List<TileInfo> line = new List<TileInfo> { start };
		int[] p = { start.x, start.y };
		while (true) {
			p = Step(p[0], p[1], dir);
			TileInfo next;
			// The board is 7 columns by 9 rows, keyed y*7+x, e.g. (3,2) is 17. The range check
			// comes first so x=7 cannot wrap onto the next row's key.
			if (p[0] < 0 || p[0] > 6 || p[1] < 0 || p[1] > 8 || !tiles.TryGetValue(p[1] * 7 + p[0], out next)
				|| !next.isActive || next.mysteryGroup != start.mysteryGroup) {
				return line;
			}
			line.Add(next);
		}
	}

	[Fact]
	public void EveryShippedLevelIsSolvedByItsOwnAnswers() {
		Root root = LoadRoot();
		foreach (Package package in root.packages) {
			foreach (Level level in package.levels) {
				// Per level: the tiles by index for Walk, the answer and tile count seen for each
				// mirror group, and every tile that some clue line reaches.
				Dictionary<int, TileInfo> tiles = new Dictionary<int, TileInfo>();
				Dictionary<int, int> mirrorAnswer = new Dictionary<int, int>();
				Dictionary<int, int> mirrorCount = new Dictionary<int, int>();
				HashSet<TileInfo> covered = new HashSet<TileInfo>();
				for (int i = 0; i < level.tileInfos.Length; i++) {
					TileInfo tile = level.tileInfos[i];
					if (i > 0) {
						Assert.True(level.tileInfos[i - 1].index < tile.index, level.key + ": tileInfos sorted by index");
					}
					// The index must equal y*7+x, the same key Walk looks tiles up by.
					Assert.Equal(tile.y * 7 + tile.x, tile.index);
					tiles[tile.index] = tile;
					// A fixed die takes the place of the answer; whichever applies must be 1 to 5.
					int die = tile.fixedDice != 0 ? tile.fixedDice : tile.answer;
					Assert.InRange(die, 1, 5);
					// Mirror group 0 means no group. Tiles in a group share one answer and hold no
					// fixed die.
					if (tile.mirrorGroup != 0) {
						Assert.Equal(0, tile.fixedDice);
						if (mirrorAnswer.ContainsKey(tile.mirrorGroup)) {
							Assert.Equal(mirrorAnswer[tile.mirrorGroup], tile.answer);
						}
						mirrorAnswer[tile.mirrorGroup] = tile.answer;
						mirrorCount[tile.mirrorGroup] = mirrorCount.ContainsKey(tile.mirrorGroup) ? mirrorCount[tile.mirrorGroup] + 1 : 1;
					}
				}
				foreach (int count in mirrorCount.Values) {
					Assert.True(count >= 2, level.key + ": a mirror group has two tiles or more");
				}

				foreach (TileInfo tile in level.tileInfos) {
					SumArea s = tile.sumArea;
					int[] sums = { s.up, s.upRight, s.downRight, s.down, s.downLeft, s.upLeft };
					// Each clue walks away from its side: up walks down, upRight walks down-left, and so on.
					DIRECTION[] walks = { DIRECTION.DOWN, DIRECTION.DOWN_LEFT, DIRECTION.UP_LEFT, DIRECTION.UP, DIRECTION.UP_RIGHT, DIRECTION.DOWN_RIGHT };
					for (int d = 0; d < 6; d++) {
						// A clue of zero or less means that side has no clue.
						if (sums[d] <= 0) {
							continue;
						}
						int sum = 0;
						foreach (TileInfo t in Walk(tiles, tile, walks[d])) {
							sum += t.fixedDice != 0 ? t.fixedDice : t.answer;
							covered.Add(t);
						}
						Assert.True(sums[d] == sum, string.Format("{0}: tile {1} clue {2} is {3}, its line sums to {4}", level.key, tile.index, walks[d], sums[d], sum));
					}
				}
				// Every active tile must lie on at least one clue line; inactive tiles are exempt.
				foreach (TileInfo tile in level.tileInfos) {
					Assert.True(!tile.isActive || covered.Contains(tile), level.key + ": tile " + tile.index + " lies on a clue line");
				}
			}
		}
	}

	[Fact]
	public void RecordsAreKeptInPlayerPrefsByKey() {
		// Kept so the test can come back to this folder and find the saved records still there.
		string first = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		Root root = LoadRoot();
		Level level = root.packages[0].levels[3];
		Assert.False(level.record.Cleared);
		level.record.Cleared = true;
		level.SaveContext();
		TileInfo tile = root.packages[1].levels[2].tileInfos[1];
		tile.record.UsedHint = true;
		tile.SaveContext();
		Assert.Equal(1, root.packages[0].StarCount);

		root = LoadRoot();
		Assert.True(root.packages[0].levels[3].record.Cleared);
		// The neighbouring level and tile stay unset, so records are kept per key.
		Assert.False(root.packages[0].levels[4].record.Cleared);
		Assert.True(root.packages[1].levels[2].tileInfos[1].record.UsedHint);
		Assert.False(root.packages[1].levels[2].tileInfos[0].record.UsedHint);
		Assert.Equal(1, root.packages[0].StarCount);
		Assert.Equal(0, root.packages[1].StarCount);

		// A new empty folder hides both records; switching back to the first folder brings them
		// back.
		UsePrefsFolder(NewTempFolder());
		root = LoadRoot();
		Assert.False(root.packages[0].levels[3].record.Cleared);
		Assert.False(root.packages[1].levels[2].tileInfos[1].record.UsedHint);

		UsePrefsFolder(first);
		root = LoadRoot();
		Assert.True(root.packages[0].levels[3].record.Cleared);
	}
}
