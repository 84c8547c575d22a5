/*
 * One board tile of a level: place, sum clues, answer, fixed die, mirror and mystery group.
 */
namespace Data {
	public class TileInfo : RecordHolder {
		public int index;
		public int x;
		public int y;
		public SumArea sumArea;
		public bool isActive;
		public int answer;
		public int fixedDice;
		public int mirrorGroup;
		public int mysteryGroup;
	}
}
