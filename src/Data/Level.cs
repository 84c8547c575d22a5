/*
 * A level of a package; loading sets index and key from its place.
 */
namespace Data {
	public class Level : RecordHolder {
		public int index;
		public TileInfo[] tileInfos;
	}
}
