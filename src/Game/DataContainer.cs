using System.IO;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Holds the game's level data. Load() assembles Root from the shipped text, writes it through
/// DataBuilder into its protobuf form and reads it back from there, so the game always plays
/// what the binary model carries.
/// </summary>
public static class DataContainer<T> where T : class {
	private static string postfix = "";

	public static T Data;

	public static string GetPostfix() {
		return postfix;
	}

	private static string GetTextFolder() {
		string folder = Application.dataPath + "/Data/text/";
		if (GetPostfix() != string.Empty) {
			folder += GetPostfix() + "/";
		}
		return folder;
	}

	/// <summary>
	/// Starts fresh each time: the editor calls it again after it saves.
	/// </summary>
	public static void Load() {
		string folder = GetTextFolder();
		global::Data.Root root = JsonReader.Deserialize<global::Data.Root>(File.ReadAllText(folder + "Data.Root.txt"));
		if (root.packages != null) {
			for (int i = 0; i < root.packages.Length; i++) {
				global::Data.Package package = root.packages[i];
				package.levels = JsonReader.Deserialize<global::Data.Level[]>(File.ReadAllText(folder + package.id + ".txt"));
			}
		}
		SetKeys(root);

		DataBuilder builder = new DataBuilder();
		using (MemoryStream stream = new MemoryStream()) {
			builder.Serialize(stream, root);
			stream.Position = 0;
			Data = (T)builder.Deserialize(stream, null, typeof(T));
		}
	}

	/// <summary>
	/// Each key names the object's place: "packages.<id>.levels.<index>.tileInfos.<tile index>".
	/// A level's index is its place in its package, whatever the text holds.
	/// </summary>
	private static void SetKeys(global::Data.Root root) {
		if (root.gameData != null) {
			root.gameData.key = "gameData";
		}
		if (root.packages == null) {
			return;
		}
		for (int i = 0; i < root.packages.Length; i++) {
			global::Data.Package package = root.packages[i];
			package.key = "packages." + package.id;
			if (package.levels == null) {
				continue;
			}
			for (int j = 0; j < package.levels.Length; j++) {
				global::Data.Level level = package.levels[j];
				level.index = j;
				level.key = package.key + ".levels." + level.index;
				if (level.tileInfos == null) {
					continue;
				}
				for (int k = 0; k < level.tileInfos.Length; k++) {
					global::Data.TileInfo tile = level.tileInfos[k];
					tile.key = level.key + ".tileInfos." + tile.index;
					if (tile.sumArea != null) {
						tile.sumArea.key = tile.key + ".sumArea";
					}
				}
			}
		}
	}
}
