/*
 * Takes a screenshot of a part of the screen and keeps it. ScreenShot calls the before/after
 * callback with true, waits for the end of the frame, reads the rectangle into a texture named
 * after the given name ("[time]" becomes the date and time; nothing is written to a file, so the
 * format is not used), then calls the callback with false.
 * ShowScreenShot opens the dialog showing the picture; while it is open IsDialogFlg is true and
 * it is on SceneManager's layer-close list. Its close button calls ClickClose, which hides it and
 * calls the close callback given to ScreenShot.
 */
using UnityEngine;
using System.Collections;

public class ScreenShotManager : SingletonCustom<ScreenShotManager> {
	// 画像の形式
	public enum IMAGE_FORMAT_TYPE {
		PNG,
		JPEG,
	}

	[SerializeField][Header("スクリーンショットのダイアログ")]
	private GameObject mDialog = null;
	[SerializeField][Header("撮った画像を出すところ")]
	private Renderer mPhoto = null;

	// 撮った画像
	private Texture2D mTexture;
	// ダイアログを閉じた時に呼ぶ
	private System.Action mCloseCallBack;
	// ダイアログが開いているか
	private bool mDialogFlg = false;

	//-------------------------------
	//スクリーンショットを撮る
	//引数：_beforeAfter 撮る前(true)と後(false)に呼ぶ　_closeCallBack ダイアログを閉じた時に呼ぶ
	//　　：_x,_y,_w,_h 撮る範囲（画面のピクセル）　_name 名前（[time]は日時になる）　_format 形式
	public void ScreenShot(System.Action<bool> _beforeAfter, System.Action _closeCallBack, int _x, int _y, int _w, int _h, string _name, IMAGE_FORMAT_TYPE _format) {
		mCloseCallBack = _closeCallBack;
		StartCoroutine(_ScreenShot(_beforeAfter, _x, _y, _w, _h, _name, _format));
	}

	private IEnumerator _ScreenShot(System.Action<bool> _beforeAfter, int _x, int _y, int _w, int _h, string _name, IMAGE_FORMAT_TYPE _format) {
		if (_beforeAfter != null) {
			_beforeAfter(true);
		}

		// 描き終わってから読む
		yield return new WaitForEndOfFrame();

		Texture2D texture = new Texture2D(_w, _h, TextureFormat.RGB24, false);
		texture.ReadPixels(new Rect(_x, _y, _w, _h), 0, 0);
		texture.Apply();

		texture.name = _name.Replace("[time]", System.DateTime.Now.ToString("yyyyMMddHHmmss"));
		mTexture = texture;

		if (_beforeAfter != null) {
			_beforeAfter(false);
		}
	}

	//-------------------------------
	//撮った画像のダイアログを開く・閉じる
	public void ShowScreenShot(bool _show) {
		if (_show == mDialogFlg) {
			return;
		}
		if (_show) {
			mDialogFlg = true;
			if (mPhoto != null) {
				mPhoto.material.mainTexture = mTexture;
			}
			if (mDialog != null) {
				mDialog.SetActive(true);
			}
			SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);
		}
		else {
			Close(SceneManager.LayerCloseType.NORMAL);
		}
	}

	//-------------------------------
	//ダイアログが開いているか
	public bool IsDialogFlg() {
		return mDialogFlg;
	}

	//-------------------------------
	//ダイアログの閉じるボタン
	public void ClickClose() {
		if (!mDialogFlg) {
			return;
		}
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		Close(SceneManager.LayerCloseType.NORMAL);
	}

	// バックキー・シーン切り替え
	private void LayerClose(SceneManager.LayerCloseType _closeType) {
		Close(_closeType);
	}

	private void Close(SceneManager.LayerCloseType _closeType) {
		if (!mDialogFlg) {
			return;
		}
		mDialogFlg = false;
		if (mDialog != null) {
			mDialog.SetActive(false);
		}
		if (_closeType != SceneManager.LayerCloseType.CHANGE_SCENE) {
			SingletonCustom<SceneManager>.Instance.CloseComplete();
		}

		System.Action callBack = mCloseCallBack;
		mCloseCallBack = null;
		if (callBack != null) {
			callBack();
		}
	}
}
