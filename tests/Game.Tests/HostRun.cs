using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using Data;
using JsonFx.Json;
using Xunit;

/// <summary>
/// Plays the game as a player does: the host started with a PlayerPrefs folder of its own, the
/// player's actions on its standard input, and what it printed.
/// </summary>
public class HostRun : IDisposable {
	public readonly string PrefsFolder = Directory.CreateTempSubdirectory("game-prefs-").FullName;
	public string WorkFolder = RepoRoot;
	public readonly Dictionary<string, string> Env = new Dictionary<string, string>();

	public static string RepoRoot {
		get {
			DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
			while (!File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) {
				dir = dir.Parent;
			}
			return dir.FullName;
		}
	}

	public void Dispose() {
		Directory.Delete(PrefsFolder, true);
	}

	/// <summary>
	/// A new temporary folder holding a copy of Assets, for a WorkFolder whose data a test changes.
	/// </summary>
	public static string CopyOfAssets() {
		string work = Directory.CreateTempSubdirectory("game-assets-").FullName;
		string assets = Path.Combine(RepoRoot, "Assets");
		foreach (string file in Directory.GetFiles(assets, "*", SearchOption.AllDirectories)) {
			string copy = Path.Combine(work, "Assets", Path.GetRelativePath(assets, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		return work;
	}

	/// <summary>
	/// Starts the game (at the scene named, else the main menu), plays the commands and returns
	/// everything the host printed.
	/// </summary>
	public string Play(string commands, string scene = null) {
		string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
		ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" " + (scene ?? "")) {
			WorkingDirectory = WorkFolder,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
		};
		start.Environment["PERSISTENT_DATA_PATH"] = PrefsFolder;
		foreach (KeyValuePair<string, string> pair in Env) {
			start.Environment[pair.Key] = pair.Value;
		}
		using (Process process = Process.Start(start)) {
			process.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			Assert.DoesNotMatch("[Ee]rror", output);
			return output;
		}
	}

	/// <summary>
	/// What each `show` printed, in order.
	/// </summary>
	public static string[] Screens(string output) {
		return output.Split("\nend\n");
	}

	/// <summary>
	/// The roots shown by the last `show` (or on one of the Screens), bottom to top.
	/// </summary>
	public static string[] Shown(string output) {
		List<string> lines = output.Split('\n').ToList();
		List<string> roots = new List<string>();
		int end = lines.LastIndexOf("end") >= 0 ? lines.LastIndexOf("end") : lines.Count;
		for (int i = end - 1; i >= 0 && lines[i] != "end" && (lines[i].StartsWith("  ") || !lines[i].Contains(' ')); i--) {
			if (!lines[i].StartsWith("  ")) {
				roots.Insert(0, lines[i]);
			}
		}
		return roots.ToArray();
	}

	/// <summary>
	/// A shipped level as its package text holds it.
	/// </summary>
	public static Level Level(string packageId, int index) {
		return JsonReader.Deserialize<Level[]>(File.ReadAllText(Path.Combine(RepoRoot, "Assets", "Data", "text", packageId + ".txt")))[index];
	}

	public static string Drag(int number, int tileIndex) {
		return string.Format("drag PlayScene/Board/blockBoard/Block_0{0} PlayScene/Board/BoardTile[{1}]; ", number, tileIndex);
	}

	/// <summary>
	/// The drags that solve a level once its board is built: each open tile gets its answer, the
	/// mystery groups in their order; then the clear effect and popup get their time.
	/// </summary>
	public static string Solve(string packageId, int index) {
		return string.Concat(Level(packageId, index).tileInfos.Where(t => t.fixedDice == 0).OrderBy(t => t.mysteryGroup).Select(t => Drag(t.answer, t.index))) + "wait 3; ";
	}

	/// <summary>
	/// PlayerPrefs as the game saved them.
	/// </summary>
	public Dictionary<string, JsonElement> Prefs() {
		string file = Path.Combine(PrefsFolder, "PlayerPrefs.json");
		return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
	}

	/// <summary>
	/// Adds keys to PlayerPrefs before a start, as earlier play would have left them.
	/// </summary>
	public void SetPrefs(Dictionary<string, object> values) {
		Dictionary<string, JsonElement> prefs = Prefs();
		foreach (KeyValuePair<string, object> pair in values) {
			prefs[pair.Key] = JsonSerializer.SerializeToElement(pair.Value);
		}
		File.WriteAllText(Path.Combine(PrefsFolder, "PlayerPrefs.json"), JsonSerializer.Serialize(prefs));
	}
}
