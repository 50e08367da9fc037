using UnityEngine;
public static class CUtils {
	/// <summary>
	/// True with the given chance in percent.
	/// </summary>
	public static bool DropItem(int percent) {
		return Random.Range(0, 100) < percent;
	}
}
