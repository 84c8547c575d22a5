namespace Data {
	public class Package {
		public string key;
		public string id;
		public string name;
		public Level[] levels;

		private Record _record;

		public Record record {
			get {
				if (_record == null) {
					_record = Record.Load(key);
				}
				return _record;
			}
		}

		/// <summary>
		/// One star for each cleared level.
		/// </summary>
		public int StarCount {
			get {
				int count = 0;
				if (levels != null) {
					for (int i = 0; i < levels.Length; i++) {
						if (levels[i] != null && levels[i].record.Cleared) {
							count++;
						}
					}
				}
				return count;
			}
		}

		public void SaveContext() {
			Record.Save(key, record);
		}
	}
}
