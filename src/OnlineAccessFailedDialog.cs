/*
 * Pops up an error dialog and remembers its kind; after closing, it returns to the title for TITLE
 * and DISCONNECT. For DISCONNECT the game is paused 0.2 seconds after opening, once the pop-in
 * tween has ended.
 */
using UnityEngine;

/// <summary>
/// オンライン対戦通信エラー
/// ※ダイアログ名はあれだけど…
/// </summary>
public class OnlineAccessFailedDialog : MonoBehaviour {
	public enum FAILED_TYPE {
		NONE,
		TITLE,
		DISCONNECT,
	}
	public FAILED_TYPE FailedType;

	[SerializeField]
	private Scene_Online sceneOnline = null;

	[SerializeField]
	private GameObject dialog = null;

	[SerializeField]
	private GameObject frame = null;

	[SerializeField]
	private TextMesh btText = null;

	private void Start() {

	}

	public void Show(FAILED_TYPE type) {
		FailedType = type;

		dialog.SetActive(true);
		frame.transform.localScale = new Vector3(0, 0, frame.transform.localScale.z);
		iTween.ScaleTo(frame, iTween.Hash("x", 1, "y", 1, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		if (FailedType == FAILED_TYPE.DISCONNECT) {
			Invoke("ShowInvoke", 0.2f);
		}
	}

	public void ShowInvoke() {
		Time.timeScale = 0;
	}

	public void ClickHide() {
		// The time scale is restored before Hide because Invoke counts scaled time, so HideInvoke
		// would not fire while the game is paused.
		Time.timeScale = 1;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		Hide();
	}

	public void Hide() {
		iTween.ScaleTo(frame, iTween.Hash("x", 0, "y", 0, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		// The 0.3-second delay gives the 0.2-second shrink time to finish before the panel is
		// turned off.
		Invoke("HideInvoke", 0.3f);
	}

	public void HideInvoke() {
		dialog.SetActive(false);

		if (FailedType == FAILED_TYPE.TITLE || FailedType == FAILED_TYPE.DISCONNECT) {
			sceneOnline.ToTitle();
		}
	}

}
