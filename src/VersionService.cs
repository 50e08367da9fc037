/*
 * Holds the game's fixed version code as a compile-time constant.
 */
namespace CGame.Utils {
	public static class VersionService {
		public const int VERSIONCODE = 1;
	}
}
