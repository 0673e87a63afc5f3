/*
 * Base of the game's managers: SingletonCustom<T>.Instance is the one live instance of T in the
 * scene. It is looked up among the active objects on first use and kept; once that object is
 * destroyed the next access looks it up again. T need not derive from this class (any
 * MonoBehaviour can be reached this way).
 */
using UnityEngine;

public class SingletonCustom<T> : MonoBehaviourExtension where T : MonoBehaviour {
	private static T instance;

	public static T Instance {
		get {
			if (instance == null) {
				instance = (T)FindObjectOfType(typeof(T));
				if (instance == null) {
					Debug.LogWarning(typeof(T) + " is not in the scene.");
				}
			}
			return instance;
		}
	}
}
