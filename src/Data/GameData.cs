/*
 * Game-wide data; loading sets its key to "gameData".
 */
namespace Data {
	public class GameData {
		public string key;
	}
}
