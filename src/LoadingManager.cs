/*
 * The fade between scenes, started by SceneManager.NextScene. OUT covers the screen, IN_INIT starts
 * already covered (the first scene). Once the screen is covered the old scene is put away
 * (SceneManager.DestroyScene) and, a frame later when what it destroyed is gone, the next one is
 * loaded (LoadScene); the loading illustration stays up for the loading time, then the screen is uncovered; at the end the fade flag drops and the
 * game pause that NextScene raised is lifted. The fade runs on unscaled time, so a slowed or
 * stopped game clock does not hold it.
 */
using UnityEngine;
using System.Collections;

public class LoadingManager : MonoBehaviour {
	// フェードの種類
	public enum FADE_TYPE {
		// 画面を覆ってから切り替える
		OUT,
		// 覆った状態から始める（起動時）
		IN_INIT,
	}

	[SerializeField][Header("フェード画像")]
	private tk2dSprite mFadeSprite = null;
	[SerializeField][Header("ロード中の絵")]
	private GameObject mLoadingObj = null;

	// 覆う・開く時間
	private const float FADE_TIME = 0.25f;

	// フェード中か
	private bool mFadeFlg = false;

	//-------------------------------
	//フェードを開始する関数
	//引数：_type         フェードの種類
	//　　：_sceneChange  覆ったところでシーンを切り替えるか
	//　　：_loadingTime  ロード画面を出しておく時間
	//　　：_delay        フェード開始までの待ち時間
	public void STATE_FADE(FADE_TYPE _type, bool _sceneChange, float _loadingTime, float _delay) {
		if (mFadeFlg) {
			return;
		}
		mFadeFlg = true;
		StartCoroutine(_Fade(_type, _sceneChange, _loadingTime, _delay));
	}

	//-------------------------------
	//フェード中か確認する関数
	public bool GetFadeFlg() {
		return mFadeFlg;
	}

	private IEnumerator _Fade(FADE_TYPE _type, bool _sceneChange, float _loadingTime, float _delay) {
		float time = 0.0f;

		// 開始待ち
		while (time < _delay) {
			yield return null;
			time += Time.unscaledDeltaTime;
		}

		if (_type == FADE_TYPE.IN_INIT) {
			// 覆った状態から始める
			SetFadeAlpha(1.0f);
			yield return null;
		}
		else {
			// 画面を覆う
			for (time = 0.0f; time < FADE_TIME; ) {
				yield return null;
				time += Time.unscaledDeltaTime;
				SetFadeAlpha(time / FADE_TIME);
			}
		}

		// 覆ったところでシーンを切り替える
		if (_sceneChange) {
			if (mLoadingObj != null && _loadingTime > 0.0f) {
				mLoadingObj.SetActive(true);
			}
			SingletonCustom<SceneManager>.Instance.DestroyScene();
			// 破棄される前のシーンのマネージャーを次のシーンが拾わないよう、1フレーム待つ
			yield return null;
			SingletonCustom<SceneManager>.Instance.LoadScene();
		}

		// ロード画面
		for (time = 0.0f; time < _loadingTime; ) {
			yield return null;
			time += Time.unscaledDeltaTime;
		}
		if (mLoadingObj != null) {
			mLoadingObj.SetActive(false);
		}

		// 画面を開く
		for (time = 0.0f; time < FADE_TIME; ) {
			yield return null;
			time += Time.unscaledDeltaTime;
			SetFadeAlpha(1.0f - time / FADE_TIME);
		}

		mFadeFlg = false;
		StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
	}

	// フェード画像の濃さ（0：透明　1：覆う）
	private void SetFadeAlpha(float _alpha) {
		_alpha = Mathf.Clamp01(_alpha);
		if (mFadeSprite == null) {
			return;
		}
		mFadeSprite.gameObject.SetActive(_alpha > 0.0f);
		Color c = mFadeSprite.color;
		c.a = _alpha;
		mFadeSprite.color = c;
	}
}
