/*
 * Reads the touches from Input once a frame (on first use or in Update, whichever comes first) and
 * answers the screens' questions about them by touch number (the order in Input.touches): touched,
 * just down, moved, just up, where it went down / is now / went up, how far it moved since it went
 * down and since the last frame. Positions are in the 2D camera's native resolution (the screen
 * scaled to it); what a touch hits is found by a physics ray from the 2D camera.
 */
using UnityEngine;

public class TouchManager : SingletonCustom<TouchManager> {
	// タッチの種類
	public enum TOUCH_TYPE {
		// 押した
		DOWN,
		// 動かした
		MOVE,
		// 離した
		UP,
		// 今
		MAX,
	}

	[Header("2Dカメラ")]
	public tk2dCamera mTk2dCamera;
	[Header("3Dカメラ")]
	public Camera myCamera;

	// 計算用
	[HideInInspector]
	public Vector3 mCalcVector3;

	// 見るタッチの数
	private const int TOUCH_MAX = 5;

	// 触っているか
	private bool[] mTouchFlg = new bool[TOUCH_MAX];
	// 今のフレームのタッチの状態
	private TouchPhase[] mPhase = new TouchPhase[TOUCH_MAX];
	// 押した位置・今の位置・前のフレームの位置・離した位置（画面のピクセル）
	private Vector2[] mDownPos = new Vector2[TOUCH_MAX];
	private Vector2[] mNowPos = new Vector2[TOUCH_MAX];
	private Vector2[] mPrevPos = new Vector2[TOUCH_MAX];
	private Vector2[] mUpPos = new Vector2[TOUCH_MAX];
	// 読み込んだフレーム
	private int mRefreshFrame = -1;

	void Update() {
		Refresh();
	}

	// Inputからタッチを読み込む（1フレームに1回）
	private void Refresh() {
		if (mRefreshFrame == Time.frameCount) {
			return;
		}
		mRefreshFrame = Time.frameCount;

		for (int i = 0; i < TOUCH_MAX; i++) {
			if (i >= Input.touchCount) {
				mTouchFlg[i] = false;
				mPrevPos[i] = mNowPos[i];
				continue;
			}
			Touch touch = Input.GetTouch(i);
			mPhase[i] = touch.phase;
			if (touch.phase == TouchPhase.Began || !mTouchFlg[i]) {
				mDownPos[i] = mPrevPos[i] = touch.position;
			}
			else {
				mPrevPos[i] = mNowPos[i];
			}
			mNowPos[i] = touch.position;

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				mUpPos[i] = touch.position;
				mTouchFlg[i] = false;
			}
			else {
				mTouchFlg[i] = true;
			}
		}
	}

	// このフレームにそのタッチがあるか
	private bool IsTouchNow(int _no) {
		Refresh();
		return _no >= 0 && _no < TOUCH_MAX && _no < Input.touchCount;
	}

	//-------------------------------
	//触っているか
	public bool TouchFlg(int _no = 0) {
		return IsTouchNow(_no) && mTouchFlg[_no];
	}

	//-------------------------------
	//押した瞬間か
	public bool CheckTouchDown(int _no) {
		return IsTouchNow(_no) && mPhase[_no] == TouchPhase.Began;
	}

	//-------------------------------
	//動かしているか
	public bool CheckTouchMove(int _no) {
		return IsTouchNow(_no) && mPhase[_no] == TouchPhase.Moved;
	}

	//-------------------------------
	//離した瞬間か
	public bool CheckTouchUp(int _no) {
		return IsTouchNow(_no) && (mPhase[_no] == TouchPhase.Ended || mPhase[_no] == TouchPhase.Canceled);
	}

	//-------------------------------
	//種類を指定してタッチを確認する（MAX：触っているか）
	public bool CheckTouchFlg(TOUCH_TYPE _type, int _no) {
		switch (_type) {
		case TOUCH_TYPE.DOWN:
			return CheckTouchDown(_no);
		case TOUCH_TYPE.MOVE:
			return CheckTouchMove(_no);
		case TOUCH_TYPE.UP:
			return CheckTouchUp(_no);
		default:
			return TouchFlg(_no);
		}
	}

	//-------------------------------
	//タッチの位置（DOWN：押した位置　UP：離した位置　MOVE/MAX：今の位置）
	public Vector3 GetTouchPos(TOUCH_TYPE _type, int _no = 0) {
		Refresh();
		switch (_type) {
		case TOUCH_TYPE.DOWN:
			return ToNativePos(mDownPos[_no]);
		case TOUCH_TYPE.UP:
			return ToNativePos(mUpPos[_no]);
		default:
			return ToNativePos(mNowPos[_no]);
		}
	}

	//-------------------------------
	//1本目のタッチが前のフレームから動いた量
	public Vector3 GetMouseDeltaPos() {
		Refresh();
		if (!IsTouchNow(0)) {
			return Vector3.zero;
		}
		return ToNativePos(mNowPos[0]) - ToNativePos(mPrevPos[0]);
	}

	//-------------------------------
	//押した位置から今の位置までの距離（x,yそれぞれ）
	public Vector2 MoveVec2Length(int _no) {
		Refresh();
		Vector3 move = ToNativePos(mNowPos[_no]) - ToNativePos(mDownPos[_no]);
		return new Vector2(Mathf.Abs(move.x), Mathf.Abs(move.y));
	}

	//-------------------------------
	//2点間の距離
	public float Length(Vector3 _pos1, Vector3 _pos2) {
		return Vector3.Distance(_pos1, _pos2);
	}

	//-------------------------------
	//今のタッチが範囲（中心と大きさ）の中か
	public bool CheckTouchInArea(Vector3 _center, Vector3 _size, int _no) {
		if (!TouchFlg(_no)) {
			return false;
		}
		Vector3 pos = GetTouchPos(TOUCH_TYPE.MAX, _no);
		return Mathf.Abs(pos.x - _center.x) <= _size.x * 0.5f && Mathf.Abs(pos.y - _center.y) <= _size.y * 0.5f;
	}

	//-------------------------------
	//タッチの先にある物（2Dカメラからの光線）　触っていなければ何もない
	public RaycastHit GetHitObj(int _no = 0) {
		RaycastHit hit = new RaycastHit();
		if (!IsTouchNow(_no) || mTk2dCamera == null) {
			return hit;
		}
		Camera camera = mTk2dCamera.GetComponent<Camera>();
		if (camera == null) {
			return hit;
		}
		Physics.Raycast(camera.ScreenPointToRay(mNowPos[_no]), out hit);
		return hit;
	}

	//-------------------------------
	//触っている先が指定の物か
	public bool CheckHitObject(GameObject _obj, int _no = 0) {
		if (!TouchFlg(_no)) {
			return false;
		}
		RaycastHit hit = GetHitObj(_no);
		return hit.collider != null && hit.collider.gameObject == _obj;
	}

	// 画面のピクセルを2Dカメラの解像度に
	private Vector3 ToNativePos(Vector2 _screenPos) {
		if (mTk2dCamera == null) {
			return _screenPos;
		}
		return new Vector3(_screenPos.x * mTk2dCamera.nativeResolutionWidth / Screen.width, _screenPos.y * mTk2dCamera.nativeResolutionHeight / Screen.height, 0.0f);
	}
}
