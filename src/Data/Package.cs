/*
 * Counts a package's stars by walking its levels and adding one for each non-null level whose
 * record, loaded on first read, is cleared.
 */
namespace Data {
	public class Package : RecordHolder {
		public string id;
		public string name;
		public Level[] levels;

		/// <summary>
		/// One star for each cleared level.
		/// </summary>
		public int StarCount {
			get {
				int count = 0;
				// A null levels array gives zero stars.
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
	}
}
