namespace Data {
	public class Level {
		public string key;
		public int index;
		public TileInfo[] tileInfos;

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
