using System.Text.Json;
using UnityEngine;

namespace Data {
	/// <summary>
	/// Player state of a package, level or tile. It is kept in PlayerPrefs under "record." + key,
	/// never in the level text nor in the protobuf form.
	/// </summary>
	public class Record {
		public bool Opened;
		public bool Cleared;
		public bool ShownCollectAnimation;
		public bool ShownCollectionScene;
		public bool IsRewared;
		public bool UsedHint;

		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string PrefsKey(string key) {
			return "record." + key;
		}

		/// <summary>
		/// An absent entry (or an object without a key) gives a record with every flag false.
		/// </summary>
		public static Record Load(string key) {
			if (key == null) {
				return new Record();
			}
			string json = PlayerPrefs.GetString(PrefsKey(key), string.Empty);
			if (string.IsNullOrEmpty(json)) {
				return new Record();
			}
			return JsonSerializer.Deserialize<Record>(json, options) ?? new Record();
		}

		/// <summary>
		/// An object without a key has no place to be kept, so its record stays in memory only.
		/// </summary>
		public static void Save(string key, Record record) {
			if (key == null || record == null) {
				return;
			}
			PlayerPrefs.SetString(PrefsKey(key), JsonSerializer.Serialize(record, options));
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// A package, level or tile: its key names its place, and its record is read lazily by that key.
	/// </summary>
	public class RecordHolder {
		public string key;

		private Record _record;

		public Record record {
			get {
				if (_record == null) {
					_record = Record.Load(key);
				}
				return _record;
			}
		}

		public void SaveContext() {
			Record.Save(key, record);
		}
	}
}
