/*
 * The dialog manager: one message dialog shown over any screen. OpenDialog takes PARAM_LIST keys
 * each followed by its value (text, button texts, button callbacks, size, position, back fade).
 * It has as many buttons as callbacks or button texts are given (at least one); a button calls
 * ClickButton with its number, which closes the dialog and then calls that button's callback, so
 * a callback may open the next dialog. While open the dialog is on SceneManager's layer-close
 * list: the back key closes it without calling a callback, a scene change closes it too.
 */
using UnityEngine;
using System;

public class DM : SingletonCustom<DM> {
	// OpenDialogに渡す項目
	public enum PARAM_LIST {
		// 本文（string）
		DIALOG_TEXT,
		// 本文の文字の大きさ（float）
		CHAR_SIZE,
		// ボタンの文字（string[]：DM.List）
		BUTTON_TEXT,
		// ボタンの文字の大きさ（float）
		BUTTON_CHAR_SIZE,
		// ボタンのコールバック（Action[]：DM.List　nullは何もしない）
		CALL_BACK,
		// 後ろを暗くするか（bool）
		SHOW_BACK_FADE,
		// ダイアログの幅（float）
		DIALOG_SIZE_W,
		// ダイアログの高さ（float）
		DIALOG_SIZE_H,
		// 画面上の位置（ピクセル、左下が0,0）（float）
		POS_X,
		POS_Y,
		// 画面上の位置（画面の割合0～1）（float）
		POS_W,
		POS_H,
		// 中央からの高さ（float）
		POS_Y_L,
	}

	[SerializeField][Header("ダイアログ")]
	private GameObject mDialogRoot = null;
	[SerializeField][Header("背景の暗幕")]
	private GameObject mBackFade = null;
	[SerializeField][Header("枠")]
	private tk2dSlicedSprite mFrame = null;
	[SerializeField][Header("本文")]
	private TextMesh mText = null;
	[SerializeField][Header("ボタン（1つの時は0番）")]
	private GameObject[] mButton = null;
	[SerializeField][Header("ボタンの文字")]
	private TextMesh[] mButtonText = null;

	// 項目の初期値
	private const float DEFAULT_CHAR_SIZE = 6.0f;
	private const float DEFAULT_BUTTON_CHAR_SIZE = 6.0f;
	private const float DEFAULT_SIZE_W = 600.0f;
	private const float DEFAULT_SIZE_H = 380.0f;
	private static readonly string[] DEFAULT_BUTTON_TEXT_ONE = { "OK" };
	private static readonly string[] DEFAULT_BUTTON_TEXT_TWO = { "はい", "いいえ" };

	// 開いているか
	private bool mOpenFlg = false;
	// 本文
	private string mDialogText = string.Empty;
	// ボタンの文字
	private string[] mButtonLabel = new string[0];
	// ボタンのコールバック
	private Action[] mCallBack = new Action[0];

	//-------------------------------
	//リストを作る（OpenDialogの値に）
	public static T[] List<T>(params T[] _list) {
		return _list;
	}

	//-------------------------------
	//コールバックのリストを作る（メソッド名をそのまま渡せるように）
	public static Action[] List(params Action[] _list) {
		return _list;
	}

	//-------------------------------
	//ダイアログを開く
	//引数：PARAM_LISTと値の組を並べる
	public void OpenDialog(params object[] _param) {
		mDialogText = string.Empty;
		string[] buttonText = null;
		mCallBack = new Action[0];
		float charSize = DEFAULT_CHAR_SIZE;
		float buttonCharSize = DEFAULT_BUTTON_CHAR_SIZE;
		bool backFade = false;
		float sizeW = DEFAULT_SIZE_W;
		float sizeH = DEFAULT_SIZE_H;
		Vector3 pos = Vector3.zero;

		for (int i = 0; i + 1 < _param.Length; i += 2) {
			object value = _param[i + 1];
			switch ((PARAM_LIST)_param[i]) {
			case PARAM_LIST.DIALOG_TEXT:
				mDialogText = (string)value;
				break;
			case PARAM_LIST.CHAR_SIZE:
				charSize = Convert.ToSingle(value);
				break;
			case PARAM_LIST.BUTTON_TEXT:
				buttonText = (string[])value;
				break;
			case PARAM_LIST.BUTTON_CHAR_SIZE:
				buttonCharSize = Convert.ToSingle(value);
				break;
			case PARAM_LIST.CALL_BACK:
				mCallBack = (Action[])value;
				break;
			case PARAM_LIST.SHOW_BACK_FADE:
				backFade = (bool)value;
				break;
			case PARAM_LIST.DIALOG_SIZE_W:
				sizeW = Convert.ToSingle(value);
				break;
			case PARAM_LIST.DIALOG_SIZE_H:
				sizeH = Convert.ToSingle(value);
				break;
			case PARAM_LIST.POS_X:
				pos.x = Convert.ToSingle(value) - Screen.width * 0.5f;
				break;
			case PARAM_LIST.POS_Y:
				pos.y = Convert.ToSingle(value) - Screen.height * 0.5f;
				break;
			case PARAM_LIST.POS_W:
				pos.x = (Convert.ToSingle(value) - 0.5f) * Screen.width;
				break;
			case PARAM_LIST.POS_H:
				pos.y = (Convert.ToSingle(value) - 0.5f) * Screen.height;
				break;
			case PARAM_LIST.POS_Y_L:
				pos.y = Convert.ToSingle(value);
				break;
			}
		}

		// ボタンの数：コールバックか文字の多い方（最低1つ）
		int buttonNum = Mathf.Max(1, mCallBack.Length, buttonText != null ? buttonText.Length : 0);
		mButtonLabel = new string[buttonNum];
		for (int i = 0; i < buttonNum; i++) {
			if (buttonText != null && i < buttonText.Length) {
				mButtonLabel[i] = buttonText[i];
			}
			else {
				mButtonLabel[i] = buttonNum == 1 ? DEFAULT_BUTTON_TEXT_ONE[0] : (i < DEFAULT_BUTTON_TEXT_TWO.Length ? DEFAULT_BUTTON_TEXT_TWO[i] : string.Empty);
			}
		}

		// 表示
		if (mDialogRoot != null) {
			mDialogRoot.transform.localPosition = new Vector3(pos.x, pos.y, mDialogRoot.transform.localPosition.z);
			mDialogRoot.SetActive(true);
		}
		if (mBackFade != null) {
			mBackFade.SetActive(backFade);
		}
		if (mFrame != null) {
			mFrame.dimensions = new Vector2(sizeW, sizeH);
		}
		if (mText != null) {
			mText.text = mDialogText;
			mText.characterSize = charSize;
		}
		for (int i = 0; mButton != null && i < mButton.Length; i++) {
			mButton[i].SetActive(i < buttonNum);
		}
		for (int i = 0; mButtonText != null && i < mButtonText.Length && i < buttonNum; i++) {
			mButtonText[i].text = mButtonLabel[i];
			mButtonText[i].characterSize = buttonCharSize;
		}

		// 開いていなければバックキーで閉じるように登録
		if (!mOpenFlg) {
			mOpenFlg = true;
			SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(DialogClose);
		}
	}

	//-------------------------------
	//ダイアログが開いているか
	public bool IsOpen() {
		return mOpenFlg;
	}

	//-------------------------------
	//ボタンが押された（_no：ボタンの番号　左から0）
	//閉じてから、そのボタンのコールバックを呼ぶ
	public void ClickButton(int _no) {
		if (!mOpenFlg) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		Action callBack = _no >= 0 && _no < mCallBack.Length ? mCallBack[_no] : null;
		DialogClose(SceneManager.LayerCloseType.NORMAL);
		if (callBack != null) {
			callBack();
		}
	}

	//-------------------------------
	//ダイアログを閉じる（コールバックは呼ばない）
	//シーン切り替えの時はSceneManagerがレイヤーを消すので外さない
	public void DialogClose(SceneManager.LayerCloseType _closeType) {
		if (!mOpenFlg) {
			return;
		}
		mOpenFlg = false;
		mCallBack = new Action[0];

		if (mDialogRoot != null) {
			mDialogRoot.SetActive(false);
		}
		if (mBackFade != null) {
			mBackFade.SetActive(false);
		}

		if (_closeType != SceneManager.LayerCloseType.CHANGE_SCENE) {
			SingletonCustom<SceneManager>.Instance.CloseComplete();
		}
	}
}
