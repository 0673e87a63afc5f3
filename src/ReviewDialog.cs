/*
 * Asks the player to rate the app, keeping a match counter and a done flag in PlayerPrefs. Show
 * counts each call, and on the third counted call and every tenth it calls ShowDialog. The
 * prompt's two buttons lead to OpenStore or ReviewLater, and isOpen tracks whether the prompt is
 * up.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReviewDialog : MonoBehaviour {
	const string SAVE_REVIEW_FLG = "SAVE_REVIEW_FLG";  /// レビュー済みフラグ保存キー
	const string SAVE_REVIEW_COUNT = "SAVE_REVIEW_COUNT"; /// レビューダイアログカウント保存キー
	const string APPLI_NAME_JP = "机でテニス";
	const string APPLI_NAME_EN = "Tennis on Desk";
	const int FIRST_INTERVAL = 3;	/// 初回表示試合数
	const int SECOND_INTERVAL = 10;	/// 2回目表示試合数

	/// <summary>
	/// Static, so it is shared across scenes for the whole session.
	/// </summary>
	private static bool isOpen = false;

    /// <summary>
    /// ダイアログ表示
    /// </summary>
	public static void Show() {
		/// 何らかのダイヤログが出ていないか
		if (SingletonCustom<DM>.Instance.IsOpen ()) { return; }
		/// 表示済みならリターン
		if (PlayerPrefs.GetInt (SAVE_REVIEW_FLG + 7, 0) == 1) { return; }
		/// 試合数判定
		PlayerPrefs.SetInt (SAVE_REVIEW_COUNT + 7, PlayerPrefs.GetInt (SAVE_REVIEW_COUNT + 7) + 1);
		PlayerPrefs.Save ();
		// The counter goes up before the test and starts from 0 when unset, so the prompt shows at
		// counts 3, 10, 20, 30 and so on. Once the flag is 1, Show returns before counting.
		if (PlayerPrefs.GetInt (SAVE_REVIEW_COUNT + 7, 0) == FIRST_INTERVAL
			|| PlayerPrefs.GetInt (SAVE_REVIEW_COUNT + 7, 0) % SECOND_INTERVAL == 0) {
			ShowDialog ();
		}
	}

    /// <summary>
    /// ダイヤログ表示
    /// </summary>
    private static void ShowDialog() {
		string title;
		string allowBtn;
		string denyBtn;
		if (Define.IsEnglishLanguage ()) {
			title = "If you enjoy playing Tennis on Desk," + System.Environment.NewLine + "please take a moment" + System.Environment.NewLine + "to rate the app." + System.Environment.NewLine + "Thank you for your support!";
			allowBtn = "Rate now";
			denyBtn = "Not now";
		} else {
			title = "<color=#FFFF00FF>机でテニスをプレイしていただき" + System.Environment.NewLine + "ありがとうございます！</color>" + System.Environment.NewLine + System.Environment.NewLine +
					"アプリを楽しいと思って" + System.Environment.NewLine + "いただけましたら、" + System.Environment.NewLine + "評価をお願いします！";
			allowBtn = "今すぐ評価";
			denyBtn = "あとで";
		}

		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT, title,
			DM.PARAM_LIST.CHAR_SIZE, 7.0f,
			DM.PARAM_LIST.BUTTON_TEXT, DM.List(allowBtn, denyBtn),
			DM.PARAM_LIST.CALL_BACK, DM.List(new System.Action(OpenStore), new System.Action(ReviewLater)),
			DM.PARAM_LIST.SHOW_BACK_FADE, true,
			DM.PARAM_LIST.DIALOG_SIZE_W, 630f,
			DM.PARAM_LIST.DIALOG_SIZE_H, 500f
		);

		// Set only after the dialog request; either button callback clears it.
		isOpen = true;
	}

	/// <summary>
	/// ストア開く
	/// </summary>
	private static void OpenStore() {
		Application.OpenURL (Define.URL_ANDROID_STORE);
		// A flag of 1 stops all later prompts. ReviewLater leaves the flag unset, so the prompt
		// returns at the next multiple of 10.
		PlayerPrefs.SetInt (SAVE_REVIEW_FLG + 7, 1);
		PlayerPrefs.Save ();
		isOpen = false;
	}

	/// <summary>
	/// 後でレビューする
	/// </summary>
	private static void ReviewLater() {
		isOpen = false;
	}

	public static bool IsOpen() {
		return isOpen;
	}

}
