namespace Data {
	public class TileInfo {
		public string key;
		public int index;
		public int x;
		public int y;
		public SumArea sumArea;
		public bool isActive;
		public int answer;
		public int fixedDice;
		public int mirrorGroup;
		public int mysteryGroup;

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
