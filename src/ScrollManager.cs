/*
 * Drives a scrolled object from touch input through two state methods run by StateBaseClass.
 * StateScrollCheck turns drags into a velocity that loses 10% each run, moves the object, and
 * clamps it between its starting local position and mEndAnchor. StateAutoScroll eases the object
 * toward a target, which is either a clamped rest point or an mAutoScrollAnchor page chosen on
 * release. Init must run first: it records the start limit, sizes the anchor buffer and, in repeat
 * mode, builds three copies of repeatObject that ForcingMove and UpdateRepeatObj keep rotated
 * around the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScrollManager : StateBaseClass {
    //無効スクロール距離
    [Header("ボタン無効スクロール距離")]
    public readonly float BUTTON_INVALID_LENGTH = 50.0f;

    /// <summary>
    /// Only UP and DOWN are read for this field; any other value, including NONE, means vertical
    /// drag never sets the y velocity.
    /// </summary>
    public SCROLL_TYPE mScrollTypeVertical = SCROLL_TYPE.NONE;
    
    /// <summary>
    /// Only LEFT and RIGHT are read here; they let horizontal drag set the x velocity.
    /// </summary>
    public SCROLL_TYPE mScrollTypeHorizon = SCROLL_TYPE.NONE;

    /// <summary>
    /// FAR or NEAR let drag set the z velocity, taken from the vertical touch delta.
    /// </summary>
    public SCROLL_TYPE mScrollTypeDepth = SCROLL_TYPE.NONE;

    /// <summary>
    /// Object that actually moves; Init uses this component's own GameObject when the field is left
    /// empty.
    /// </summary>
    public GameObject mScrollObj = default;
    Vector3 mScrollObjPosBuf;

    /// <summary>
    /// Far scroll limit. Every bounds check reads its local position directly rather than mEndPos,
    /// so it must be assigned whenever any scroll type is not NONE. SetEndAnchor moves it.
    /// </summary>
    public GameObject mEndAnchor = default;
    /// <summary>
    /// Near scroll limit, taken once in Init from the scrolled object's local position.
    /// </summary>
    Vector3 mStartPos;
    Vector3 mEndPos;

    //どんだけスワイプしたらスクロール開始するか
    public Vector2 EFFECTIVE_NEED_LENGTH;
    
    //第一段階として、ドラッグの座標を検出。その座標の格納配列
    Vector3[] CalcPos;

    //押すのを止めた際、移動を中央値に固めるか
    public bool AUTO_SCROLL_FLG = false;      //AutoScrollを使うか
    /// <summary>
    /// Share of the remaining gap closed per second in StateAutoScroll; 10 with a 0.016 s frame
    /// closes 16% of the gap each run.
    /// </summary>
    public float AUTO_SCROLL_SPEED;
    /// <summary>
    /// Distance on x from the current anchor within which a release snaps back to that same anchor
    /// instead of paging.
    /// </summary>
    public float AUTO_SCROLL_NEED_LENGTH = 0;
    /// <summary>
    /// Set on release when AUTO_SCROLL_FLG is on, and cleared only when StateAutoScroll arrives, so
    /// the coast keeps checking anchors until then.
    /// </summary>
    bool mAutoScrollFlg = false;
    /// <summary>
    /// Only x is compared when choosing a page on release, but the whole vector becomes the
    /// auto-scroll target.
    /// </summary>
    public Vector3[] mAutoScrollAnchor;
    /// <summary>
    /// Working copy filled by UpdateRepeatObj; every anchor setter reallocates it to the same
    /// length as mAutoScrollAnchor.
    /// </summary>
    Vector3[] mAutoScrollAnchorBuf;
    /// <summary>
    /// Target of StateAutoScroll, set by ForcingMove, DirectMove or the spring-back after release.
    /// </summary>
    Vector3 mAutoScrollPos;

    /// <summary>
    /// A release speed at or below this value starts anchor snapping; one tenth of it gates the
    /// spring-back when snapping is off.
    /// </summary>
    float AUTO_SCROLL_CHECK_SPEED = 30;
    /// <summary>
    /// Distance at which StateAutoScroll stops easing and places the object exactly on its target.
    /// </summary>
    float STOP_SCROLL_CHECK_LENGTH = 1; //押すのを止めた際の、慣性移動が動きを止めるチェック距離
    /// <summary>
    /// Overshoot allowed on each axis beyond start and end while dragging or coasting. A nonzero
    /// magnitude also enables the spring-back to the strict limits.
    /// </summary>
    public Vector3 SCROLL_OVER_LENGTH;

    /// <summary>
    /// Overshoot used by the current CheckScrollArea call: either SCROLL_OVER_LENGTH or all zeros.
    /// </summary>
    Vector3 mScrollOverLength;



    /// <summary>
    /// True from a touch-down inside the effect area until that touch is released.
    /// </summary>
    protected bool mTouchFlg = false;       //操作中フラグ?
    /// <summary>
    /// Translation applied each run along the object's own axes. It drives drags and carries
    /// inertia after release; Mag exposes it.
    /// </summary>
    Vector3 mAccele;

    /// <summary>
    /// Limits each axis of mAccele to ±MAX_ACCEL per run, so one large finger jump cannot throw the
    /// content far.
    /// </summary>
    [SerializeField]
    [Header("最大加速度")]
    float MAX_ACCEL = 100;

    public Vector3 Mag {
        get {
            return mAccele;
        }
    }
    /// <summary>
    /// Makes StateScrollCheck return at once for this instance, so no drag, decay or clamping
    /// happens.
    /// </summary>
    bool mDisableFlg = false;

    /// <summary>
    /// Set once the drag passes EFFECTIVE_NEED_LENGTH; cleared when the coast ends or auto-scroll
    /// arrives.
    /// </summary>
    bool mScrollFlg = false;

    //タッチ有効エリア(左上を0,0とした絶対値で設定)
    public Vector2 mEffectAreaCenter = new Vector2();    //中心座標(Canvasの左上が0,0で)
    /// <summary>
    /// World-space center passed to the touch test: the transform position plus mEffectAreaCenter,
    /// recomputed at touch-down and in the gizmo.
    /// </summary>
    Vector3 mEffectAreaCenterBuf;
    public Vector2 mEffectAreaSize = new Vector2();     //サイズ
    Vector3 mEffectAreaSizeBuf;
    Color mGizmosColor = new Color(0.45f, 0.75f, 0.45f, 0.25f);
    Color mGizmosWireColor = new Color(0.55f, 0.95f, 0.55f, 1.0f);

    /// <summary>
    /// Bitmask of SCROLL_TYPE values rebuilt by IsOutScrollArea, read through IsOverScroll and
    /// GetOverScrollFlg.
    /// </summary>
    int mOverFlg = 0;
    /// <summary>
    /// Index into mAutoScrollAnchor of the page last targeted; the repeat panels are arranged
    /// around it.
    /// </summary>
    [SerializeField]
    int mNowAnchorNo = 0;

    /// <summary>
    /// World position of the scroll object at the last touch-down; GetScrollLength, IsButtonInvalid
    /// and IsDidScrool measure from it.
    /// </summary>
    Vector3 mTouchDownObjPos;

    /// <summary>
    /// Guards the end-of-coast branch so Inertia is raised only once per scroll.
    /// </summary>
    bool firstInertia = false;
    /// <summary>
    /// Cleared at the start of every StateScrollCheck run, so it stays true only from the run in
    /// which the coast stops until the next run.
    /// </summary>
    public bool Inertia = false;

    /// <summary>
    /// Seconds of coasting allowed after release in anchor mode before the velocity is zeroed; zero
    /// or less stops it at release.
    /// </summary>
    [SerializeField]
    [Header("滑る時間")]
    float AUTO_SLIDE_TIME = 3;
    float mSlideTime;

    [SerializeField]
    private bool SHOW_TOUCH_AREA = true;

    private bool isUnTimeScale = false;

    /// <summary>
    /// Needs repeatObject and at least two anchors. Init builds three panels from it, and
    /// ForcingMove and UpdateRepeatObj keep them arranged.
    /// </summary>
    [SerializeField]
    [Header("繰り返しスクロールを有効")]
    private bool isRepeatScroll = false;
    [SerializeField]
    [Header("繰り返すオブジェクト")]
    private GameObject repeatObject = null;
    /// <summary>
    /// Spacing along local x between neighbouring repeat panels; one rotation moves a single panel
    /// by three of these.
    /// </summary>
    [SerializeField]
    [Header("繰り返しの間隔")]
    private float repeatInterval;

    /// <summary>
	/// 繰り返しスクロールオブジェクトの位置補正が必要になるオブジェクト
	/// </summary>
    private Action callBackReplaceRepeatObj = null;

    /// <summary>
	/// 繰り返しすグロールオブジェクトが行われたオブジェクト
	/// </summary>
    private GameObject[] saveRepeatObj = new GameObject[3];
    /// <summary>
	/// 繰り返しすグロールオブジェクトのデフォルト
	/// </summary>
    private GameObject[] repeatObjDef = new GameObject[3];

    /// <summary>
    /// Replaces any handler already set. Init calls the handler only if it was registered before
    /// Init ran.
    /// </summary>
    public void SetCallBackReplaceRepeatObj(Action _callBack)
    {
        callBackReplaceRepeatObj = _callBack;
    }

    /// <summary>
    /// Chains one more handler; all of them run after each rearrangement of the panels.
    /// </summary>
    public void AddCallBackReplaceRepeatObj(Action _callBack)
    {
        callBackReplaceRepeatObj += _callBack;
    }

    public void ResetCallBackReplaceRepeatObj()
    {
        callBackReplaceRepeatObj = null;
    }

    /// <summary>
    /// Each value is a single bit, so several can share one int in mOverFlg; NONE is zero and never
    /// sets a bit.
    /// </summary>
    public enum SCROLL_TYPE {
        NONE = 0x00,    //スクロールしない
        UP = 0x02,      //上方向スクロール
        DOWN = 0x04,    //下方向スクロール
        LEFT = 0x08,   //左方向スクロール
        RIGHT = 0x10,   //右方向スクロール
        NEAR = 0x20,    //手前側へスクロール
        FAR = 0x40     //奥へスクロール
    };
    // 移動方向
    private enum RepeatScrollDir
    {
        /// <summary>
        /// ForcingMove produces only LEFT, RIGHT and NONE, based on the change in anchor index.
        /// </summary>
        TOP = 0,
        DOWN = 1,
        RIGHT = 2,
        LEFT = 3,
        NONE = 4
    };


    /// <summary>
    /// Must run before the state methods. It records mStartPos, sizes the anchor buffer (so
    /// mAutoScrollAnchor must not be null) and installs StateScrollCheck as the current state.
    /// </summary>
    public override void Init() {
        base.Init();

        if (mScrollObj == null) {
            mScrollObj = gameObject;
        }

        // The object's resting position becomes the near limit, so it must sit at its start when
        // Init runs.
        mStartPos = mScrollObj.transform.localPosition;

        if (mEndAnchor != null) {
            mEndPos = mEndAnchor.transform.localPosition;
        }




        mTouchFlg = false;

        mAutoScrollFlg = false;

        mDisableFlg = false;

        mScrollFlg = false;


        SetState(StateScrollCheck, 0.0f);

        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];
        mOverFlg = 0;
        mNowAnchorNo = 0;

        mTouchDownObjPos = mScrollObj.transform.position;

        // 繰り返しスクロールを有効化する場合
        if(isRepeatScroll)
        {
            // 繰り返しスクロールの移動要素を用意する
            for (int i = 0; i < saveRepeatObj.Length; i++)
            {
                // Panels are children of the scrolled object, so they move with it. With
                // repeatInterval 800 the loop places them at x -800, 0 and 800, at z -10; the one
                // at -800 lies before anchor 0 and is hidden next.
                saveRepeatObj[i] = Instantiate(repeatObject,mScrollObj.transform);
                saveRepeatObj[i].transform.localPosition = new Vector3(0,0,-10);
                saveRepeatObj[i].transform.SetLocalPositionX(i * repeatInterval- repeatInterval);
                saveRepeatObj[i].name = i.ToString();
            }

            //初回は最初に移動してくる要素が不要なので最初を非表示化
            saveRepeatObj[0].SetActive(false);

            // 繰り返しスクロールすると位置が変更されるため、必要に応じて処理反映を行わせる
            if(callBackReplaceRepeatObj != null)
            {
                callBackReplaceRepeatObj();
            }
            
            
        }

        // Keeps the original order so UpdateRepeatObj can rebuild the rotation from mNowAnchorNo
        // modulo 3; anchor 0 maps to exactly this order.
        repeatObjDef[0] = saveRepeatObj[0];
        repeatObjDef[1] = saveRepeatObj[1];
        repeatObjDef[2] = saveRepeatObj[2];

        
    }

    /// <summary>
    /// Shared by every ScrollManager; SetAllDisableFlg halts all instances at once.
    /// </summary>
    static bool mAllDisableFlg = false;

    /// <summary>
    /// Idle, drag and coast state. Each run reads touch input, updates mAccele, moves and clamps
    /// the object, and after release hands control to StateAutoScroll, either through ForcingMove
    /// or through the spring-back.
    /// </summary>
    public void StateScrollCheck() {
        if(mDisableFlg || mAllDisableFlg) {
            return;
        }

        Inertia = false;


        //ここで、スクロール可能条件 = 制限解除フラグにあたるのを入れる
        if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.DOWN, 0)) {
            // Captured on every touch-down, even outside the area, so the distance helpers measure
            // from the latest press.
            mTouchDownObjPos = mScrollObj.transform.position;

            // 移動しているときは設定しない。lateで呼ばれた場合の設定をスキップ
            if (!mTouchFlg)
            {
                // Skipped while a drag is active, so a repeated down event cannot restart or
                // cancel the current drag.
                mEffectAreaCenterBuf.x = transform.position.x + mEffectAreaCenter.x;
                mEffectAreaCenterBuf.y = transform.position.y + mEffectAreaCenter.y;
                mEffectAreaCenterBuf.z = transform.position.z;

                mEffectAreaSizeBuf.x = mEffectAreaSize.x;
                mEffectAreaSizeBuf.y = mEffectAreaSize.y;
                mEffectAreaSizeBuf.z = 0.0f;

                //スクロールエリアにタッチしていれば、スクロール開始
                if (SingletonCustom<TouchManager>.Instance.CheckTouchInArea(mEffectAreaCenterBuf, mEffectAreaSizeBuf, 0)) {
                    mTouchFlg = true;
                }
            }
        }

        if (SingletonCustom<TouchManager>.Instance.CheckTouchFlg(TouchManager.TOUCH_TYPE.MOVE, 0) && mTouchFlg && !mScrollFlg) {

            // Both axes must reach their thresholds. EFFECTIVE_NEED_LENGTH (20, 0) starts a scroll
            // once the x move length reaches 20, since any non-negative y length passes.
            if (SingletonCustom<TouchManager>.Instance.MoveVec2Length(0).x >= EFFECTIVE_NEED_LENGTH.x) {
                if (SingletonCustom<TouchManager>.Instance.MoveVec2Length(0).y >= EFFECTIVE_NEED_LENGTH.y) {
                    mScrollFlg = true;
                    firstInertia = false;
                    mScrollObjPosBuf = mScrollObj.transform.localPosition;
                }
            }
            
        }
        // Release arms anchor snapping and starts the coast timer. mTouchFlg is cleared in either
        // case, which lets the release branch below run.
        if (SingletonCustom<TouchManager>.Instance.CheckTouchUp(0)) {

            //拡張性を残すため、」多段チェックしてるけど、同時押しは無理
            if (AUTO_SCROLL_FLG) {
                mAutoScrollFlg = true;
                if (AUTO_SLIDE_TIME <= 0)
                    mAccele *= 0;
                else
                    mSlideTime = AUTO_SLIDE_TIME;
            }
            mTouchFlg = false;
        }

        // The timer counts down on every run, so it is already negative when no release has set
        // it; it matters only while mAutoScrollFlg is set.
        if (isUnTimeScale)
            mSlideTime -= Time.unscaledDeltaTime;
        else
            mSlideTime -= Time.deltaTime;

        if (mAutoScrollFlg && mSlideTime <= 0)
            mAccele *= 0;

        //移動ベクトルの生成
        if (mTouchFlg && mScrollFlg) {
            if (mScrollTypeVertical == SCROLL_TYPE.UP || mScrollTypeVertical == SCROLL_TYPE.DOWN) {
                mAccele.y = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
                if (mAccele.y > MAX_ACCEL) mAccele.y = MAX_ACCEL;
                else if (mAccele.y < -MAX_ACCEL) mAccele.y = -MAX_ACCEL;
            }
            if (mScrollTypeHorizon == SCROLL_TYPE.LEFT || mScrollTypeHorizon == SCROLL_TYPE.RIGHT) {
                mAccele.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
                if (mAccele.x > MAX_ACCEL) mAccele.x = MAX_ACCEL;
                else if (mAccele.x < -MAX_ACCEL) mAccele.x = -MAX_ACCEL;
            }
            if(mScrollTypeDepth == SCROLL_TYPE.FAR || mScrollTypeDepth == SCROLL_TYPE.NEAR) {
                mAccele.z = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;    //yで問題なし
                if (mAccele.z > MAX_ACCEL) mAccele.z = MAX_ACCEL;
                else if (mAccele.z < -MAX_ACCEL) mAccele.z = -MAX_ACCEL;
            }
        }

        //減速させる
        mAccele *= 0.90f;

        // The velocity has just been cut by 10%, during drags too. A throw of 100 therefore falls
        // below 1 after 44 runs (100 × 0.9^44 ≈ 0.97).
        mScrollObj.transform.Translate(mAccele);

        // Clamps with overshoot allowed. For LEFT with mStartPos.x 0, end x -1000 and
        // SCROLL_OVER_LENGTH.x 100, x stays within -1100 to 100.
        mScrollObj.transform.localPosition = CheckScrollArea(true);


        //限界値チェック
        if (IsOutScrollArea()) {
            // Touching or passing either limit, even exactly, removes all remaining velocity.
            mAccele *= 0;
        }

        // Runs after release until mScrollFlg is cleared, either by the coast ending or by
        // StateAutoScroll arriving.
        if (!mTouchFlg && mScrollFlg) {
            //オートスクロールする場合、
            if (mAutoScrollFlg) {
                // Once slow enough, picks a page by x only. With anchors at x 0, -800 and -1600,
                // mNowAnchorNo 1 and AUTO_SCROLL_NEED_LENGTH 200: x -1000 stays on 1, x -1100
                // moves to 2, x -500 moves to 0. Indexes are clamped to the array.
                if (SingletonCustom<TouchManager>.Instance.Length(Vector3.zero, mAccele) <= AUTO_SCROLL_CHECK_SPEED) {
                    if(Mathf.Abs(mScrollObj.transform.localPosition.x - mAutoScrollAnchor[mNowAnchorNo].x) <= AUTO_SCROLL_NEED_LENGTH) {
                        ForcingMove(mNowAnchorNo);
                    }
                    else if(mScrollObj.transform.localPosition.x < mAutoScrollAnchor[mNowAnchorNo].x) {
                        //左
                        ForcingMove(Mathf.Max(0, Mathf.Min(mNowAnchorNo + 1, mAutoScrollAnchor.Length - 1)));
                    }
                    else {
                        ForcingMove(Mathf.Min(mAutoScrollAnchor.Length - 1, Mathf.Max(mNowAnchorNo - 1, 0)));
                    }
                }
            }
            else {
                // Spring-back when snapping is off. Once speed is at most 3, it targets the
                // position clamped with no overshoot; in the example above, x 100 returns to 0.
                if (SCROLL_OVER_LENGTH.magnitude > 0) {
                    if (SingletonCustom<TouchManager>.Instance.Length(Vector3.zero, mAccele) <= AUTO_SCROLL_CHECK_SPEED * 0.1f) {
                        mAutoScrollPos = CheckScrollArea(false);
                        SetState(StateAutoScroll, 0.0f);
                    }
                }


                // Ends the coast once speed drops below 1: raises Inertia for one run and stops
                // scrolling.
                if (!firstInertia && mAccele.magnitude < 1f && !mTouchFlg) {

                    Inertia = firstInertia = true;
                    mScrollFlg = false;
                    mAccele *= 0;
                }
            }
        }

    }

    /// <summary>
    /// Eases toward mAutoScrollPos. Vertical scrolling keeps the current z, horizontal keeps the
    /// current y and z, and depth keeps the current x and y; all other axes move toward the target.
    /// </summary>
    public void StateAutoScroll() {

        if (mScrollTypeVertical == SCROLL_TYPE.UP || mScrollTypeVertical == SCROLL_TYPE.DOWN) {
            mAutoScrollPos.z = mScrollObj.transform.localPosition.z;
        }
        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT || mScrollTypeHorizon == SCROLL_TYPE.RIGHT) {
            mAutoScrollPos.y = mScrollObj.transform.localPosition.y;
            mAutoScrollPos.z = mScrollObj.transform.localPosition.z;
        }
        if(mScrollTypeDepth == SCROLL_TYPE.FAR || mScrollTypeDepth == SCROLL_TYPE.NEAR) {
            mAutoScrollPos.x = mScrollObj.transform.localPosition.x;
            mAutoScrollPos.y = mScrollObj.transform.localPosition.y;
        }
        // Each run closes AUTO_SCROLL_SPEED × frame time of the remaining gap. With speed 10 and
        // 0.016 s, a gap of 500 becomes 420, then 352.8, shrinking geometrically.
        if (isUnTimeScale) {
            mScrollObj.transform.localPosition += (mAutoScrollPos - mScrollObj.transform.localPosition) * AUTO_SCROLL_SPEED * Time.unscaledDeltaTime;
        } else {
            mScrollObj.transform.localPosition += (mAutoScrollPos - mScrollObj.transform.localPosition) * AUTO_SCROLL_SPEED * DELTA_TIME;
        }

        // Within STOP_SCROLL_CHECK_LENGTH the object is placed exactly on target, and control
        // returns to StateScrollCheck with scrolling and velocity reset.
        if (SingletonCustom<TouchManager>.Instance.Length(mScrollObj.transform.localPosition, mAutoScrollPos) <= STOP_SCROLL_CHECK_LENGTH) {
            mScrollObj.transform.localPosition = mAutoScrollPos;
            mAutoScrollFlg = false;
            //stateリセット
            SetState(StateScrollCheck, 0.0f);
            mScrollFlg = false;
            mAccele *= 0;   //きちんと止める
        }
    }

    /// <summary>
    /// Rebuilds mOverFlg from the current position and overwrites TouchManager's shared
    /// mCalcVector3. A LEFT scroller at or left of the end anchor gets the RIGHT bit, and at or
    /// right of the start gets LEFT.
    /// </summary>
    bool IsOutScrollArea() {
        //全部0ならはみ出てない
        mOverFlg = 0;
        SingletonCustom<TouchManager>.Instance.mCalcVector3 = mScrollObj.transform.localPosition;

        //一番上方向(エンドよりも下　もしくは　開始位置よりも上)ならtrue
        if (mScrollTypeVertical == SCROLL_TYPE.UP) {
            if (mScrollObj.transform.localPosition.y >= mEndAnchor.transform.localPosition.y) {
                mOverFlg |= (int)SCROLL_TYPE.DOWN;
            }
            else if (mScrollObj.transform.localPosition.y <= mStartPos.y) {
                mOverFlg |= (int)SCROLL_TYPE.UP;
            }
        }
        //一番下方向(エンドよりも上 もしくは 開始位置よりも下)だったらtrue
        else if (mScrollTypeVertical == SCROLL_TYPE.DOWN) {
            if (mScrollObj.transform.localPosition.y <= mEndAnchor.transform.localPosition.y) {
                mOverFlg |= (int)SCROLL_TYPE.UP;
            }
            else if (mScrollObj.transform.localPosition.y >= mStartPos.y) {
                mOverFlg |= (int)SCROLL_TYPE.DOWN;
            }
        }

        //左
        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT) {
            //左端
            if (mScrollObj.transform.localPosition.x <= mEndAnchor.transform.localPosition.x) {
                mOverFlg |= (int)SCROLL_TYPE.RIGHT;
            }
            //右端
            else if (mScrollObj.transform.localPosition.x >= mStartPos.x) {
                mOverFlg |= (int)SCROLL_TYPE.LEFT;
            }
        }
        else if (mScrollTypeHorizon == SCROLL_TYPE.RIGHT) {
            if (mScrollObj.transform.localPosition.x >= mEndAnchor.transform.localPosition.x) {
                mOverFlg |= (int)SCROLL_TYPE.LEFT;
            }
            else if (mScrollObj.transform.localPosition.x <= mStartPos.x) {
                mOverFlg |= (int)SCROLL_TYPE.RIGHT;
            }
        }

        if(mScrollTypeDepth == SCROLL_TYPE.FAR) {
            if(mScrollObj.transform.localPosition.z >= mEndAnchor.transform.localPosition.z) {
                mOverFlg |= (int)SCROLL_TYPE.NEAR;
            }
            else if(mScrollObj.transform.localPosition.z <= mStartPos.z) {
                mOverFlg |= (int)SCROLL_TYPE.FAR;
            }
        }
        else if(mScrollTypeDepth == SCROLL_TYPE.NEAR) {
            if(mScrollObj.transform.localPosition.z <= mEndAnchor.transform.localPosition.z) {
                mOverFlg |= (int)SCROLL_TYPE.FAR;
            }
            else if(mScrollObj.transform.localPosition.z >= mStartPos.z) {
                mOverFlg |= (int)SCROLL_TYPE.NEAR;
            }
        }


        return (mOverFlg != 0);
    }

    public bool IsAutoScrolling() {
        return IsState(StateAutoScroll);
    }

    //移動可能な限界値を超えないためのチェック　checkflgで多次元処理時に一つで通してオーバー
    Vector3 CheckScrollArea(bool _overFlg = false) {

        // With true, both limits widen by SCROLL_OVER_LENGTH; with false, the strict start and end
        // apply. The result is built in TouchManager's shared mCalcVector3 and returned as a copy,
        // so callers must use it before another call overwrites that field.
        if (_overFlg) {
            mScrollOverLength = SCROLL_OVER_LENGTH;
        }
        else {
            mScrollOverLength.x = 0;
            mScrollOverLength.y = 0;
            mScrollOverLength.z = 0;
        }

        // Starts from the current position, so axes set to NONE, or already inside their limits,
        // come back unchanged.
        SingletonCustom<TouchManager>.Instance.mCalcVector3 = mScrollObj.transform.localPosition;
        
        //一番上方向(エンドよりも上 もしくは 開始位置よりも上)だったらtrue
        if (mScrollTypeVertical == SCROLL_TYPE.UP) {
            if (mScrollObj.transform.localPosition.y > mEndAnchor.transform.localPosition.y + mScrollOverLength.y) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mEndAnchor.transform.localPosition.y + mScrollOverLength.y;
            }
            else if (mScrollObj.transform.localPosition.y < mStartPos.y - mScrollOverLength.y) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mStartPos.y - mScrollOverLength.y;
            }
        }
        //一番下方向(エンドよりも下 もしくは 開始位置よりも下)だったらTrue
        else if (mScrollTypeVertical == SCROLL_TYPE.DOWN) {
            if (mScrollObj.transform.localPosition.y < mEndAnchor.transform.localPosition.y - mScrollOverLength.y) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mEndAnchor.transform.localPosition.y - mScrollOverLength.y;
            }
            else if (mScrollObj.transform.localPosition.y > mStartPos.y + mScrollOverLength.y) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.y = mStartPos.y + mScrollOverLength.y;
            }
        }

        //左
        if (mScrollTypeHorizon == SCROLL_TYPE.LEFT) {
            if (mScrollObj.transform.localPosition.x < mEndAnchor.transform.localPosition.x - mScrollOverLength.x) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mEndAnchor.transform.localPosition.x - mScrollOverLength.x;
            }
            else if (mScrollObj.transform.localPosition.x > mStartPos.x + mScrollOverLength.x) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mStartPos.x + mScrollOverLength.x;
            }
        }
        else if (mScrollTypeHorizon == SCROLL_TYPE.RIGHT) {
            if (mScrollObj.transform.localPosition.x > mEndAnchor.transform.localPosition.x + mScrollOverLength.x) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mEndAnchor.transform.localPosition.x + mScrollOverLength.x;
            }
            else if (mScrollObj.transform.localPosition.x < mStartPos.x - mScrollOverLength.x) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.x = mStartPos.x - mScrollOverLength.x;
            }
        }

        if(mScrollTypeDepth == SCROLL_TYPE.FAR) {
            if (mScrollObj.transform.localPosition.z > mEndAnchor.transform.localPosition.z + mScrollOverLength.z) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mEndAnchor.transform.localPosition.z + mScrollOverLength.z;
            }
            else if (mScrollObj.transform.localPosition.z < mStartPos.z - mScrollOverLength.z) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mStartPos.z - mScrollOverLength.z;
            }
        }
        else if(mScrollTypeDepth == SCROLL_TYPE.NEAR) {
            if(mScrollObj.transform.localPosition.z < mEndAnchor.transform.localPosition.z - mScrollOverLength.z) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mEndAnchor.transform.localPosition.z - mScrollOverLength.z;
            }
            else if(mScrollObj.transform.localPosition.z > mStartPos.z + mScrollOverLength.z) {
                SingletonCustom<TouchManager>.Instance.mCalcVector3.z = mStartPos.z + mScrollOverLength.z;
            }
        }


        return SingletonCustom<TouchManager>.Instance.mCalcVector3;
    }

    //オートスクロール
    public void SetEndAnchor(Vector3 _pos) {
        // Moves the anchor object itself; the next bounds check uses the new position because
        // limits are read from it directly.
        mEndAnchor.transform.localPosition = _pos;
    }

    /// <summary>
    /// Copies the anchors' local positions once; later movement of those transforms is not
    /// followed.
    /// </summary>
    public void SetAutoScrollAnchor(Transform[] _checkObj) {
        mAutoScrollAnchor = new Vector3[_checkObj.Length];
        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];

        for (int i = 0; i < mAutoScrollAnchor.Length; i++) {
            mAutoScrollAnchor[i] = _checkObj[i].transform.localPosition;
        }
    }

    public void SetAutoScrollAnchor(Vector3[] _checkPos) {
        mAutoScrollAnchor = new Vector3[_checkPos.Length];
        mAutoScrollAnchorBuf = new Vector3[mAutoScrollAnchor.Length];
        for (int i = 0; i < mAutoScrollAnchor.Length; i++) {
            mAutoScrollAnchor[i] = _checkPos[i];
        }
    }

    /// <summary>
    /// Takes only the first _num entries; _checkPos must hold at least that many.
    /// </summary>
    public void SetAutoScrollAnchor(Vector3[] _checkPos, int _num) {
        mAutoScrollAnchor = new Vector3[_num];
        mAutoScrollAnchorBuf = new Vector3[_num];
        for (int i = 0; i < mAutoScrollAnchor.Length; i++) {
            mAutoScrollAnchor[i] = _checkPos[i];
        }
    }

    /// <summary>
    /// Returns the stored array itself, so writes through it change the anchors in use.
    /// </summary>
    public Vector3[] GetAutoScrollAnchor() {
        return mAutoScrollAnchor;
    }

    public Vector3 GetAutoScrollAnchor(int _no) {
        return mAutoScrollAnchor[_no];
    }

    //強制移動
    public void ForcingMove(Vector3 _pos) {
        // Sends the object to any position without changing mNowAnchorNo or the repeat panels.
        mAutoScrollPos = _pos;
        SetState(StateAutoScroll, 0.0f);
    }

    /// <summary>
    /// A lower index counts as LEFT, a higher one as RIGHT, and the same index as NONE; the size of
    /// the jump is not passed on.
    /// </summary>
    public void ForcingMove(int _anchorNo) {
        RepeatScrollDir dir= RepeatScrollDir.NONE;
        if (mNowAnchorNo != _anchorNo)
        {
            if (mNowAnchorNo > _anchorNo)
            {
                // 左方向に移動(0 → 1 → 2の順)
                dir = RepeatScrollDir.LEFT;
            }
            else
            {
                // 右方向に移動(0 → 1 → 2の順)
                dir = RepeatScrollDir.RIGHT;
            }
            
        }

        mAutoScrollPos = mAutoScrollAnchor[_anchorNo];
        // The index is updated before ReplaceRepeatObj runs, because that method reads it to
        // decide which edge panel to hide.
        mNowAnchorNo = _anchorNo;

        SetState(StateAutoScroll, 0.0f);

        // 繰り返しスクロールが有効の場合は移動させる必要があるかのチェックを行う
        if(isRepeatScroll)
        {
            ReplaceRepeatObj(dir);
        }
    }

    /// <summary>
    /// Places the object on the anchor at once, with no easing, state change or panel rotation.
    /// </summary>
    public void DirectMove(int _anchorNo) {
        mAutoScrollPos = mAutoScrollAnchor[_anchorNo];
        mNowAnchorNo = _anchorNo;
        mScrollObj.transform.localPosition = mAutoScrollPos;
    }



    /// <summary>
    /// Offsets the scroll object's local position directly; it ignores the limits until the next
    /// bounds check.
    /// </summary>
    public void AddPos(Vector3 _add) {
        mScrollObj.transform.AddLocalPosition(_add.x, _add.y, _add.z);
    }


    //直接指定計算用に追加
    public void SetPosX(float _value) {
        mScrollObj.transform.SetLocalPositionX(_value);
    }
    public void SetPosY(float _value) {
        mScrollObj.transform.SetLocalPositionY(_value);
    }
    public void SetPosZ(float _value) {
        mScrollObj.transform.SetLocalPositionZ(_value);
    }
    public void SetPos(float _x, float _y, float _z) {
        mScrollObj.transform.SetLocalPosition(_x, _y, _z);
    }

    //多少増える用
    public void AddPosX(float _value) {
        mScrollObj.transform.AddLocalPositionX(_value);
    }
    public void AddPosY(float _value) {
        mScrollObj.transform.AddLocalPositionY(_value);
    }
    public void AddPosZ(float _value) {
        mScrollObj.transform.AddLocalPositionZ(_value);
    }
    public void AddPos(float _addX, float _addY, float _addZ) {
        mScrollObj.transform.AddLocalPosition(_addX, _addY, _addZ);
    }

    public void SetDisableFlg(bool _flg) {
        mDisableFlg = _flg;
    }

    /// <summary>
    /// Static, so it affects every instance, including ones created later, until it is cleared.
    /// </summary>
    public static void SetAllDisableFlg(bool _flg) {
        mAllDisableFlg = _flg;
    }

    public bool GetScrollFlg() {
        return mScrollFlg;
    }

    /// <summary>
    /// Tests one SCROLL_TYPE bit of the most recent IsOutScrollArea result.
    /// </summary>
    public bool IsOverScroll(SCROLL_TYPE _flg) {
        return ((mOverFlg & (int)_flg) != 0);
    }

    public int GetOverScrollFlg() {
        return mOverFlg;
    }

    public int GetNowAnchorNo() {
        return mNowAnchorNo;
    }

    /// <summary>
    /// Uses the same center and size calculation as the touch-down test, so the drawn box matches
    /// the touch area; it also writes the same buffer fields.
    /// </summary>
    private void OnDrawGizmos() {
        if (SHOW_TOUCH_AREA) {
            mEffectAreaCenterBuf.x = transform.position.x + mEffectAreaCenter.x;
            mEffectAreaCenterBuf.y = transform.position.y + mEffectAreaCenter.y;
            mEffectAreaCenterBuf.z = transform.position.z;

            mEffectAreaSizeBuf.x = mEffectAreaSize.x;
            mEffectAreaSizeBuf.y = mEffectAreaSize.y;
            mEffectAreaSizeBuf.z = 0.0f;

            Gizmos.color = mGizmosColor;
            Gizmos.DrawCube(mEffectAreaCenterBuf, mEffectAreaSizeBuf);
            Gizmos.color = mGizmosWireColor;
            Gizmos.DrawWireCube(mEffectAreaCenterBuf, mEffectAreaSizeBuf);

        }
    }

    /// <summary>
    /// スクロールの移動量をざっくり取得する
    /// </summary>
    /// <returns>移動量</returns>
    public float GetScrollLength()
    {
        // Straight-line world distance from the last touch-down position, not the length of the
        // path travelled.
        return SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position);
    }

    /// <summary>
    /// 移動が大きすぎて移動時のボタンを押せないようにすべきか
    /// </summary>
    /// <returns></returns>
    public bool IsButtonInvalid()
    {
        // True once the content has moved BUTTON_INVALID_LENGTH (50) from the touch-down position.
        return SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position) >= BUTTON_INVALID_LENGTH;
    }

    /// <summary>
    /// 移動量が一定量を超えていればTrue
    /// </summary>
    /// <returns>移動量が多いか</returns>
    public bool IsDidScrool()
    {
        // Same distance check with a fixed threshold of 30.
        return SingletonCustom<TouchManager>.Instance.Length(mTouchDownObjPos, mScrollObj.transform.position) >= 30;
    }


    /// <summary>
    /// When true, the coast timer and auto-scroll easing use unscaled time, so they keep running
    /// while Time.timeScale is 0.
    /// </summary>
    public bool gsIsUnTimeScale {
        get {return isUnTimeScale;}
        set {isUnTimeScale = value; }
    }

    /// <summary>
    /// 一定方向の繰り返しスクロールオブジェクトを移動させる。
    /// </summary>
    /// <param name="_dir">移動方向</param>
    void ReplaceRepeatObj(RepeatScrollDir _dir)
    {
        // Rotates the three panels by one step. For RIGHT, the slot-0 panel jumps 3 ×
        // repeatInterval ahead and becomes slot 2; for LEFT, the slot-2 panel jumps back and
        // becomes slot 0. With interval 800, panels at -800, 0, 800 become 0, 800, 1600.
        if(!isRepeatScroll)
        {
            return;
        }
        if(_dir == RepeatScrollDir.NONE)
        {
            return;
        }
        // Snapshot of the old order, because the slots are reassigned from it.
        GameObject[] tmpObj = new GameObject[3];
        tmpObj[0] = this.saveRepeatObj[0];
        tmpObj[1] = this.saveRepeatObj[1];
        tmpObj[2] = this.saveRepeatObj[2];

        // Shows every panel first; only an edge panel facing past the first or last anchor is
        // hidden again.
        for (int i = 0; i < this.saveRepeatObj.Length; i++)
        {
            this.saveRepeatObj[i].SetActive(true);
        }

        // 左端の場合にDOWNで移動する場合
        if(_dir == RepeatScrollDir.LEFT)
        {
            this.saveRepeatObj[2].transform.AddLocalPositionX(this.repeatInterval * 3 * -1);
            this.saveRepeatObj[0] = tmpObj[2];
            this.saveRepeatObj[1] = tmpObj[0];
            this.saveRepeatObj[2] = tmpObj[1];
            if (mNowAnchorNo <= 0)
            {
                this.saveRepeatObj[0].SetActive(false);
            }
        }
        // 右端の場合にTopで移動する場合
        else if (_dir == RepeatScrollDir.RIGHT)
        {
            this.saveRepeatObj[0].transform.AddLocalPositionX(this.repeatInterval * 3);
            saveRepeatObj[0] = tmpObj[1];
            saveRepeatObj[1] = tmpObj[2];
            saveRepeatObj[2] = tmpObj[0];
            if (mNowAnchorNo >= mAutoScrollAnchor.Length - 1)
            {
                this.saveRepeatObj[2].SetActive(false);
            }
        }

        // コールバックがあれば実行
        if(callBackReplaceRepeatObj != null)
        {
            // Tells listeners that the slot order and positions have changed.
            callBackReplaceRepeatObj();
        }
    }

    /// <summary>
    /// [強制的]消えても大丈夫な複製オブジェクトが見切れない位置で移動されているか確認及び更新する
    /// </summary>
    public void UpdateRepeatObj()
    {
        // 繰り返しスクロールが有効の場合は移動させる必要があるかのチェックを行う
        if (!isRepeatScroll)
        {
            return;
        }

        // Copies each anchor with its non-scrolling axes replaced by the current position, so the
        // distances below count only the scrolling axes.
        for (int i = 0; i < mAutoScrollAnchor.Length; i++)
        {
            // 更新用アンカー領域でスクロールの移動要素が定着しているアンカー要素で変動していないものとは差し替えておく
            mAutoScrollAnchorBuf[i] = mAutoScrollAnchor[i];

            if(mScrollTypeVertical == SCROLL_TYPE.NONE)
            {
                mAutoScrollAnchorBuf[i].y = mScrollObj.transform.localPosition.y;
            }
            if (mScrollTypeHorizon == SCROLL_TYPE.NONE)
            {
                mAutoScrollAnchorBuf[i].x = mScrollObj.transform.localPosition.x;
            }
            if (mScrollTypeDepth == SCROLL_TYPE.NONE)
            {
                mAutoScrollAnchorBuf[i].z = mScrollObj.transform.localPosition.z;
            }
        }

        // 現在のスクロールの座標とスクロールアンカーの座標と比較して直近のオブジェクトが何かを判定する
        int nearAnchorNo = 0;
        // The nearest anchor wins; because the test uses <=, a tie goes to the later index.
        for(int i = 0;i < mAutoScrollAnchorBuf.Length;i++)
        {
            if(SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchorBuf[i], mScrollObj.transform.localPosition) <= SingletonCustom<TouchManager>.Instance.Length(mAutoScrollAnchorBuf[nearAnchorNo], mScrollObj.transform.localPosition))
            {
                nearAnchorNo = i;
            }
        }

        // 現在のアンカーのよりも近いアンカーが存在していた場合は移動させる
        if(nearAnchorNo != mNowAnchorNo)
        {
            // 近いアンカーで現在とは別のものを確認した場合は位置補正を行わせる
            mNowAnchorNo = nearAnchorNo;

            
            // 繰り返し用オブジェクトをリストにして使いまわししやすくしておく
            saveRepeatObj[0] = repeatObjDef[mNowAnchorNo % 3];
            // Rebuilds the rotation from the original order: anchor n puts repeatObjDef[n % 3] in
            // slot 0. Anchor 4 gives the order 1, 2, 0, the same order four one-step RIGHT
            // rotations would leave.
            saveRepeatObj[1] = repeatObjDef[(mNowAnchorNo + 1) % 3];
            saveRepeatObj[2] = repeatObjDef[(mNowAnchorNo + 2) % 3];

            for (int i = 0; i < saveRepeatObj.Length; i++)
            {
                saveRepeatObj[i].SetActive(true);
            }

            if (mNowAnchorNo <= 0)
            {
                this.saveRepeatObj[0].SetActive(false);
            }
            if (mNowAnchorNo >= mAutoScrollAnchor.Length - 1)
            {
                this.saveRepeatObj[2].SetActive(false);
            }

            // Uses anchor 1 as the page step, so at least two anchors are needed. With anchors at
            // x 0, -800, -1600 and current anchor 2, the slots go to 800, 1600 and 2400.
            saveRepeatObj[0].transform.localPosition = -mAutoScrollAnchorBuf[mNowAnchorNo] + mAutoScrollAnchorBuf[1];
            saveRepeatObj[1].transform.localPosition = -mAutoScrollAnchorBuf[mNowAnchorNo];
            saveRepeatObj[2].transform.localPosition = -mAutoScrollAnchorBuf[mNowAnchorNo] - mAutoScrollAnchorBuf[1];
            // コールバックがあれば実行
            if(callBackReplaceRepeatObj != null)
            {
                callBackReplaceRepeatObj();
            }
        }
    }

    /// <summary>
    /// Returns the live slot array, whose order changes on every rotation.
    /// </summary>
    public GameObject[] GetRepeatObj()
    {
        return saveRepeatObj;
    }
}
