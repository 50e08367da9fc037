using UnityEngine;
/// <summary>
/// The scene's one T, or a new one on its own GameObject when the scene has none.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T> {
	public static T Instance {
		get {
			T instance = FindObjectOfType<T>();
			if (instance == null) {
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
			}
			return instance;
		}
	}
}
