/*
 * The sound on/off button of the title and the pause screen. ClickConfigBtn flips AudioManager's
 * saved sound setting and shows the matching icon.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	[SerializeField][Header("サウンドON表示")]
	private GameObject soundOnObj = null;
	[SerializeField][Header("サウンドOFF表示")]
	private GameObject soundOffObj = null;

	void OnEnable() {
		UpdateDisplay();
	}

	//-------------------------------
	//サウンド設定ボタン　ON/OFFを切り替える
	public void ClickConfigBtn() {
		AudioManager audioManager = SingletonCustom<AudioManager>.Instance;
		audioManager.SetSound(!audioManager.IsSound());
		UpdateDisplay();
	}

	// 今の設定のアイコンを出す
	void UpdateDisplay() {
		bool sound = SingletonCustom<AudioManager>.Instance.IsSound();
		if (soundOnObj != null) {
			soundOnObj.SetActive(sound);
		}
		if (soundOffObj != null) {
			soundOffObj.SetActive(!sound);
		}
	}
}
