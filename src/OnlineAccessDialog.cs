/*
 * Shows or hides the waiting dialog, animating its two labels with zero to three trailing dots
 * every 0.3 seconds and counting the seconds since the last Show. Show and Hide also start and
 * stop the ball animation and toggle a native ad.
 */
using UnityEngine;

/// <summary>
/// ロビー通信中ダイアログ
/// </summary>
public class OnlineAccessDialog : MonoBehaviour {

	[SerializeField]
	private GameObject dialog = null;

	[SerializeField]
	private GameObject frame = null;

	[SerializeField]
	private TextMesh text = null;

	[SerializeField]
	private TextMesh text2 = null;

	[SerializeField]
	private AccessAnimation accessAnimation = null;

	[SerializeField]
	private GameObject findDialog = null;

	private int textAnimeNum = 0;
	private float textAnimeInterval = 0;
	private float showTime = 0;

	private void Update() {
		showTime += Time.deltaTime;

		// textAnimeNum cycles 0, 1, 2, 3 and back to 0, and each value picks the matching number
		// of dots.
		if (textAnimeInterval < 0.3f) {
			textAnimeInterval += Time.deltaTime;
		} else {
			textAnimeInterval = 0;
			if (textAnimeNum < 3) {
				textAnimeNum++;
			} else {
				textAnimeNum = 0;
			}
			
			if (textAnimeNum == 0) {
				text.text = "通信中";
				text2.text = "対戦相手を探しています";
			}
			if (textAnimeNum == 1) {
				text.text = "通信中.";
				text2.text = "対戦相手を探しています.";
			}
			if (textAnimeNum == 2) {
				text.text = "通信中..";
				text2.text = "対戦相手を探しています..";
			}
			if (textAnimeNum == 3) {
				text.text = "通信中...";
				text2.text = "対戦相手を探しています...";
			}

		}
	}

	/// <summary>
	/// find chooses which of the two panels is active, and the other one is turned off.
	/// </summary>
	public void Show(bool find = false) {
		if (!find) {
			dialog.SetActive(true);
			if (findDialog != null) {
				findDialog.SetActive(false);
			}
			
		} else {
			dialog.SetActive(false);
			if (findDialog != null) {
				findDialog.SetActive(true);
			}
		}

		showTime = 0;

		// Init runs first because it is skipped once the animation has started, so the ball is
		// reset only while it is stopped.
		accessAnimation.Init();
		accessAnimation.StartAnimation();

		if (SingletonCustom<NiftyNetwork>.Instance.popNaiveAd && AdManager.Instance != null) {
			AdManager.Instance.ShowNativeAd(1, true);
		}
	}

	public void Hide() {
		if (AdManager.Instance != null) {
			AdManager.Instance.ShowNativeAd(1, false);
		}
		
		dialog.SetActive(false);

		if (findDialog != null) {
			findDialog.SetActive(false);
		}
		accessAnimation.EndAnimation();
	}

	/// <summary>
	/// This reports only the main panel, so it is false while the find panel alone is shown.
	/// </summary>
	public bool IsShow() {
		return dialog.activeSelf;
	}

	public float GetShowTime() {
		return showTime;
	}

}
