namespace Data {
	/// <summary>
	/// The sum clues shown on one tile, one per side. 0 means no clue on that side.
	/// </summary>
	public class SumArea {
		public string key;
		public int up;
		public int upRight;
		public int downRight;
		public int down;
		public int downLeft;
		public int upLeft;
	}
}
