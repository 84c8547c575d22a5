namespace Data {
	public class Root {
		public GameData gameData;
		public Package[] packages;

		// What is being played; properties, so they stay out of the text and the protobuf form.
		public Package currentPackage { get; set; }
		public Level currentLevel { get; set; }

		/// <summary>
		/// The package's place in packages, or -1 when it is not there.
		/// </summary>
		public int GetPackageIndex(Package package) {
			if (packages == null || package == null) {
				return -1;
			}
			return System.Array.IndexOf(packages, package);
		}
	}
}
