/*
 * Base of the screens and parts run as a state machine. SetState installs the function Update
 * calls every frame (an init function, if given, runs once at once) and restarts mStateTime, the
 * seconds spent in the current state. The pause level is shared by the whole game: SceneManager
 * raises it to GAME while a scene changes (LoadingManager lowers it when the fade ends), the pause
 * screen raises it to GAME and the gacha screenshot to ALL.
 */
using UnityEngine;

public class StateBaseClass : MonoBehaviourExtension {
	// ポーズの段階
	public enum PAUSE_LEVEL {
		// ポーズなし
		NONE,
		// ゲームを止める
		GAME,
		// すべてを止める
		ALL,
	}

	// ステートの処理
	public delegate void StateFunc();

	// 現在のポーズ段階（全体で共有）
	private static PAUSE_LEVEL mPauseLevel = PAUSE_LEVEL.NONE;

	// 現在のステート
	private StateFunc mStateFunc;
	// ステート開始までの待ち時間
	private float mStateWaitTime;
	// 現在のステートの経過時間
	protected float mStateTime;

	// 1フレームの時間
	protected float DELTA_TIME {
		get { return Time.deltaTime; }
	}

	//-------------------------------
	//ポーズ段階を設定する
	public static void SetPauseFlg(PAUSE_LEVEL _level) {
		mPauseLevel = _level;
	}

	//-------------------------------
	//ポーズ段階を確認する
	//NONE：ポーズしていないか　それ以外：その段階以上のポーズ中か
	public static bool CheckPauseFlg(PAUSE_LEVEL _level) {
		if (_level == PAUSE_LEVEL.NONE) {
			return mPauseLevel == PAUSE_LEVEL.NONE;
		}
		return mPauseLevel >= _level;
	}

	//-------------------------------
	//初期化　ステートを消す
	public virtual void Init() {
		mStateFunc = null;
		mStateTime = 0.0f;
		mStateWaitTime = 0.0f;
	}

	//-------------------------------
	//ステートを設定する（初期化関数はすぐに呼ぶ）
	public void SetState(StateFunc _init, StateFunc _state) {
		mStateFunc = _state;
		mStateTime = 0.0f;
		mStateWaitTime = 0.0f;
		if (_init != null) {
			_init();
		}
	}

	//-------------------------------
	//ステートを設定する（_waitTime秒後から動かす）
	public void SetState(StateFunc _state, float _waitTime) {
		mStateFunc = _state;
		mStateTime = 0.0f;
		mStateWaitTime = _waitTime;
	}

	//-------------------------------
	//現在のステートか確認する
	public bool IsState(StateFunc _state) {
		return mStateFunc != null && _state != null && mStateFunc.Equals(_state);
	}

	protected void Update() {
		// すべてを止めるポーズ中は動かさない
		if (CheckPauseFlg(PAUSE_LEVEL.ALL)) {
			return;
		}
		if (mStateWaitTime > 0.0f) {
			mStateWaitTime -= DELTA_TIME;
			return;
		}
		mStateTime += DELTA_TIME;
		if (mStateFunc != null) {
			mStateFunc();
		}
	}
}
