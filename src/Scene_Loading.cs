/*
 * Switches straight to the main scene as soon as this object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene_Loading : MonoBehaviour {
	void Awake () {
        Application.LoadLevel ("Scene_Main");
	}
}
