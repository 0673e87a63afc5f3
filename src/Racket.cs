/*
 * Controls one racket in a table tennis match: it builds the chosen racket model, moves it under
 * touch input, keeps its pose, shadow and shot charge up to date, and hits the ball on the serve
 * or the return. Init must run before CreateRacket, because CreateRacket resets the racket to the
 * local position that Init stores. StartSettings then prepares each rally. Each frame Update
 * follows the touch, logs recent positions into a swing vector, and poses the racket. FixedUpdate
 * checks the serve hit. HitCheck handles returns by placing a box at the racket face, where
 * CreateHitAreaData briefly moves and re-poses the racket and then restores it. Ball velocity on
 * each hit comes from fixed bases plus the swing vector.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// *************************************
// ラケットクラス
// *************************************
public class Racket : MonoBehaviourExtension
{

    //ラケットの操作タイプ
    public enum PlayType
    {
        /// <summary>
        /// Player rackets read touch input in Update and need a held touch (isGrip) to hit a serve;
        /// Cpu rackets skip touch handling, may hit the serve without a grip, and get a smaller hit
        /// box in CreateHitSize.
        /// </summary>
        Player,
        Cpu,
    }

    //移動先のポイント
    protected enum PointType
    {
        /// <summary>
        /// Values act as indices 0–3 into hitColPointBase, and CalcPosture compares postureNo with
        /// LEFT_FRONT (0) to choose which side the face turns to.
        /// </summary>
        LEFT_FRONT,
        LEFT_BACK,
        RIGHT_BACK,
        RIGHT_FRONT,
    }

    // *************************************
    // メンバ変数
    // *************************************
    #region メンバ変数
    [Header("ラケット番号")]
    [SerializeField] protected int racketNo;
    [Header("メインカメラ")]
    [SerializeField] protected Camera cameraTarget;
    [Header("回転値ルート")]
    [SerializeField] protected Transform rootBaseRot;
    [Header("ラケットモデル生成ルート")]
    [SerializeField] protected Transform rootModel;
    [Header("判定用座標")]
    [SerializeField] protected Transform checkPoint;
    [Header("影")]
    [SerializeField] protected tk2dSlicedController shadow;
    /// <summary>
    /// CreateRacket replaces x and y with the model collider's width and height and then multiplies
    /// them by this transform's scale; z, the thickness, keeps this starting value.
    /// </summary>
    protected Vector3 CHECK_SIZE = new Vector3(0.4f, 1.4f, 0.4f); //this.transform.scaleに掛かるので数字を大きくし過ぎない様に注意
    protected Vector3 checkPointDefLocalPos;
    /// <summary>
    /// CreateRacket resets this to half of CHECK_SIZE.z (0.4 gives 0.2); HitCheck starts its box
    /// cast this far behind the face and sweeps the same distance forward.
    /// </summary>
    protected float CHECK_LENGTH = 0.15f;
    /// <summary>
    /// A ball whose local Y is above this cannot be hit: HitCheck returns at once, and FixedUpdate
    /// skips the serve hit.
    /// </summary>
    public static readonly float BALL_HEIGHT_MAX = 8.4f;
    protected static readonly float RECEIVE_POWER_DEFAULT = 2.5f;  //返球の際に前に飛ばす力
    /// <summary>
    /// StartSettings copies this into PosDefaultY and places the racket at this local height.
    /// </summary>
    public static readonly float POS_DEF_Y = 7.3f;
    [Header("判定対象レイヤ")]
    [SerializeField] protected LayerMask checkLayer;
    /// <summary>
    /// CalcPosture builds its base model angles by taking 180 from x and from z, giving (-270, 0,
    /// 0).
    /// </summary>
    protected readonly Vector3 MODEL_DEF_ROT = new Vector3(-90f, 0f, 180f);
    public readonly int REVERBERATION_CNT = 1;  //跳ね回数
    public readonly float REVERBERATION_TIME = 0.05f;
    /// <summary>
    /// CreateHitSize scales the hit-box corners of a player racket by this factor; a CPU racket
    /// uses only the transform scale.
    /// </summary>
    protected readonly float PLAYER_HIT_AREA_MAG = 1.3f;
    [Header("サーブ判定用座標")]
    [SerializeField] protected Transform servePoint;
    [Header("CPUのAI処理")]
    [SerializeField] protected CpuArtificialIntelligence cpuAi;

    [Header("操作タイプ")]
    [SerializeField] protected PlayType playType;
    /// <summary>
    /// Update adds to the charge only while this differs from SmashState.NOT (-1); its default of 0
    /// lets charging run.
    /// </summary>
    protected int smashState;

    /// <summary>
    /// The hit, serve and toss delegates are each called only when they are non-null, and receive
    /// the launch velocity where one is given.
    /// </summary>
    protected delegate void HitMethod();  //ヒット時メソッド

    protected HitMethod hitMethod;

    protected delegate void ServeMethod(Vector3 _velocity);  //サーブ時メソッド

    protected ServeMethod serveMethod;

    protected delegate void TossMethod(Vector3 _velocity);  //トス時メソッド

    protected TossMethod tossMethod;

    /// <summary>
    /// Set by Init and restored by CreateRacket, so Init has to run first.
    /// </summary>
    protected Vector3 localPosDef;

    /// <summary>
    /// Set to 0.25 by Toss when the racket was not yet pulled back, counted down in Update, and
    /// exposed through ShotWaitTime.
    /// </summary>
    protected float shotWaitTime;

    //移動量算出用
    protected Vector3 vecPrevMove;
    /// <summary>
    /// Only x is written, each Update during a serve, through ClampServeArea.
    /// </summary>
    protected Vector3 ballServePos;

    public bool IsServe { get; set; }

    public bool IsToss { get; set; }
    /// <summary>
    /// While true, neither a tap nor a pull-back starts a toss; StartSettings clears it.
    /// </summary>
    public bool IsWaitToss { get; set; }

    /// <summary>
    /// Allows the automatic charge start in Update and chooses between the idle pose and the
    /// receive pose in CalcPosture.
    /// </summary>
    public bool IsReceiveEnable { get; set; }

    public Vector3 ModelDefRot
    {
        get { return MODEL_DEF_ROT; }
    }

    /// <summary>
    /// CreateRacket recomputes this from the racket's power stat; ShotReceive multiplies the
    /// forward speed of a return by it.
    /// </summary>
    protected float baseReceivePower = RECEIVE_POWER_DEFAULT;

    protected float baseServePower = 5f;

    protected int selectNo;
    protected int colorNo;

    protected GameObject objModel;

    public GameObject ObjModel
    {
        get { return objModel; }
        set { objModel = value; }
    }

    public Transform RootBaseRot
    {
        get { return rootBaseRot; }
        set { rootBaseRot = value; }
    }

    public float BaseReceivePower
    {
        get { return baseReceivePower; }
        set { baseReceivePower = value; }
    }

    public float PosDefaultY { get; set; }

    protected Rigidbody ballRigid;

    /// <summary>
    /// The racket's last three local positions, oldest at index 0 and newest at the end; they feed
    /// the swing vector and the swept hit checks.
    /// </summary>
    protected Vector3[] arrayCheckPointLog = new Vector3[3];
    /// <summary>
    /// Four unscaled face corners in the face plane, built by CreateRacket; CreateHitSize writes
    /// rotated and scaled copies into the array it is given, such as hitColPoint.
    /// </summary>
    protected Vector3[] hitColPointBase = new Vector3[4];  //当たり判定を作る用の座標
    protected Vector3[] hitColPoint = new Vector3[4];  //当たり判定を作る用の座標

    protected int reverbeRationCnt;  //跳ねる回数

    public GameDataParams.RacketData BaseData { get; set; }

    public int SelectNo
    {
        get { return selectNo; }
    }

    public int ColorNo
    {
        get { return colorNo; }
    }

    /// <summary>
    /// The latest hit box, set by HitCheck and drawn by OnDrawGizmos; StartSettings zeroes the
    /// width and height.
    /// </summary>
    public Vector3 HitCheckColCenterPos { get; set; }

    public float HitCheckWidth { get; set; }
    public float HitCheckHeight { get; set; }

    /// <summary>
    /// Set when a touch begins away from any collider and cleared when no touch remains; while
    /// true, Update moves the racket to the touch.
    /// </summary>
    protected bool isGrip;

    /// <summary>
    /// Set by FixedUpdate once the racket passes the toss line; after that the serve can be hit
    /// even while the ball is still rising. StartSettings clears it.
    /// </summary>
    protected bool isCheckServeStart;

    /// <summary>
    /// True from hit detection until the ball is launched one frame later, so HitCheck ignores the
    /// ball in the meantime.
    /// </summary>
    protected bool isReceiveReverberation;

    protected bool isSmash;
    protected bool isSuper;

    protected bool isSmashReceive;
    protected bool isSuperReceive;
    /// <summary>
    /// Set during the slow motion after a super shot; Update returns early while it is set.
    /// </summary>
    protected bool isSuperShotSlow;

    protected BoxCollider colModel;

    /// <summary>
    /// A hit box: pos is its world center, size holds width, height and thickness, and hit is the
    /// cast result.
    /// </summary>
    public struct HitAreaData
    {
        public Vector3 pos;
        public Vector3 size;
        public bool hit;
    }
    /// <summary>
    /// Reused buffer that CreateHitAreaData fills and returns by value; its hit field is never set,
    /// so it reads false.
    /// </summary>
    protected HitAreaData hitAreaDataTemp;
    protected HitAreaData hitAreaData;
    protected RaycastHit ballHitData;

    /// <summary>
    /// Taken from the racket's local x before the serve position is clamped to a court half.
    /// </summary>
    public readonly Vector3 servePosOffset = new Vector3(0.125f, 0f, 0f);

    /// <summary>
    /// ClampServeArea handles only RIGHT and LEFT; MAX leads to 0 for racket 0.
    /// </summary>
    public enum ServePosType
    {
        RIGHT,
        LEFT,
        MAX,
    }

    protected ServePosType servePosType;

    public Vector3 SizeRacketCol
    {
        get { return CHECK_SIZE; }
    }

    public Vector3 VecPrevMove
    {
        get { return vecPrevMove; }
    }

    /// <summary>
    /// Hysteresis distance for the receive pose: the swing side is picked again only when the
    /// forecast ball x is at least this far from the racket.
    /// </summary>
    protected float POSTURE_RE_SETTING = 0.2f;

    public int RacketNo
    {
        get { return racketNo; }
    }

    public bool IsReceiveReverberation
    {
        get { return isReceiveReverberation; }
    }

    /// <summary>
    /// The target rotations and height that CalcPosture computes; CreateHitAreaData uses the same
    /// struct to save and restore the current pose.
    /// </summary>
    public struct RacketPostureData
    {
        public float rootBaseRotEulerAnglesX;
        public float rootBaseRotEulerAnglesZ;
        public Quaternion objModelLocalEulerAngles;
        public float rootBaseRotLocalPositionY;
    }

    protected RacketPostureData postureData;

    public enum SmashState
    {
        NOT = -1,
        DEFAULT,
        CONFIRM,
    }

    protected bool isCharge;
    protected float chargeValue;
    /// <summary>
    /// Update reads chargeSpeed; at 1.05 per second, a charge goes from 0 to CHARGE_MAX (1) in
    /// about 0.95 seconds.
    /// </summary>
    protected float CHARGE_SPEED = 1.05f;
    protected float chargeSpeed = 1.05f;
    protected float CHARGE_MAX = 1f;
    [Header("チャージエフェクト")]
    [SerializeField] protected ChargeEffect chargeEffect;
    #endregion

    /// <summary>
    /// CreateRacket places this at the model tip; its distance to the racket sets the serve lines,
    /// and it and the racket span the shadow.
    /// </summary>
    [Header("頂点アンカー")]
    [SerializeField] protected Transform topAnchor;
    #region プロパティ

    public Transform ServePoint
    {
        get { return servePoint; }
    }

    public Transform CheckPoint
    {
        get { return checkPoint; }
    }

    public Transform TopAnchor
    {
        get { return topAnchor; }
    }

    public bool IsBoss { get; set; }

    public bool IsCheckServeStart
    {
        get { return isCheckServeStart; }
    }

    public float ShotWaitTime
    {
        get { return shotWaitTime; }
    }

    public ServePosType ServePos
    {
        get { return servePosType; }
    }

    #endregion

    /// <summary>
    /// 判定座標の移動先のposition取得の処理で判定座標のpositionを拠り所としているため、
    /// positionを動かす処理が重なり処理がおかしくなる事が発生しないよう、
    /// Startでは判定ボックスのスケールは反映しない
    /// </summary>
    public void Init()
    {
        // Used only when no serve point is set in the inspector; the serve position at index
        // racketNo of CAC.MFM.ServePos takes its place.
        if (null == servePoint) { servePoint = CAC.MFM.ServePos[this.racketNo]; }

        if (null != chargeEffect) chargeEffect.Init();

        // CreateRacket restores this position before it rebuilds the model.
        localPosDef = transform.localPosition;
    }

    //攻撃中にタッチポジションを持ち越さない場合はこちらを呼ぶ
    public void InitGrip()
    {
        // Releases the grip so the racket stops following a touch that carries over.
        isGrip = false;
    }

    /// <summary>
    /// サーブ・返球開始時の設定
    /// </summary>
    /// <param name="_isOneMoreToss"></param>
    public void StartSettings(bool _isOneMoreToss = false)
    {
        isCheckServeStart = false;
        isSmash = false;
        isSuper = false;
        isCharge = false;
        chargeValue = 0f;
        // The effects are stopped together with the charge value, so no glow from the last rally
        // remains.
        chargeEffect.StopCharge();
        chargeEffect.StopMaxChargeEffect();

        IsWaitToss = false;

        // Filling the whole log with the current position makes the next swing vector zero, not a
        // jump from stale entries.
        for (int i = 0; i < arrayCheckPointLog.Length; ++i)
        {
            arrayCheckPointLog[i] = transform.localPosition;
        }

        HitCheckWidth = HitCheckHeight = 0f;

        PosDefaultY = POS_DEF_Y;
        transform.SetLocalPositionY(PosDefaultY);

        // On a second toss the model height from the toss pose is kept; otherwise it drops back to
        // 0.
        if (!_isOneMoreToss) rootBaseRot.SetLocalPositionY(0f);
    }

    public void CreateRacket()
    {
        // Only children tagged "Racket" are removed; Unity's Destroy runs at the end of the frame,
        // so the loop over children is not upset.
        transform.localPosition = localPosDef;

        //引っ付いてるゲームObjを全て削除
        foreach (Transform child in rootModel)
        {
            if (child.tag == "Racket") Destroy(child.gameObject);
        }

        var mode = GameSaveData.GetSelectMainGameMode();

        if (mode == GameSaveData.MainGameMode.SINGLE)
        {
            if (playType == PlayType.Cpu)
            {
                // The modulo cycles through the CPU racket table, so with a table of length 4,
                // area 5 uses index 1; colorNo below does the same.
                selectNo = GameDataParams.arraySingleModeCpuUseRacket[SingletonCustom<MainGameManager>.Instance.SingleAreaNum % GameDataParams.arraySingleModeCpuUseRacket.Length];
                colorNo = GameDataParams.arraySingleModeCpuUseRacketColor[SingletonCustom<MainGameManager>.Instance.SingleAreaNum % GameDataParams.arraySingleModeCpuUseRacketColor.Length];
            }
            else
            {
                // The single player's selection is read with index -1, whereas multi and challenge
                // read it by racketNo.
                selectNo = GameSaveData.GetSelectRacketNo(-1);
                colorNo = (int) GameSaveData.GetSelectRacketColor(-1);
            }
        }
        else if (mode == GameSaveData.MainGameMode.TUTORIAL)
        {
            if (playType == PlayType.Cpu)
            {
                // The tutorial uses racket 0 in color 0 for both play types.
                selectNo = colorNo = 0;
            }
            else
            {
                selectNo = colorNo = 0;
            }
        }
        else if (mode == GameSaveData.MainGameMode.MULTI)
        {
            selectNo = GameSaveData.GetSelectRacketNo(racketNo);
            colorNo = (int) GameSaveData.GetSelectRacketColor(racketNo);
        }
        else if (mode == GameSaveData.MainGameMode.CHALLENGE)
        {
            selectNo = GameSaveData.GetSelectRacketNo(racketNo);
            colorNo = (int) GameSaveData.GetSelectRacketColor(racketNo);
        }
        else if (mode == GameSaveData.MainGameMode.NETWORK)
        {
            if (playType == PlayType.Player)
            {
                // The player side takes the local network data and the other side takes the
                // rival's.
                selectNo = SingletonCustom<NiftyNetwork>.Instance.myData.kindPen;
                colorNo = (int) SingletonCustom<NiftyNetwork>.Instance.myData.color;
            }
            else
            {
                selectNo = SingletonCustom<NiftyNetwork>.Instance.rivalData.kindPen;
                colorNo = (int) SingletonCustom<NiftyNetwork>.Instance.rivalData.color;
            }
        }
        else if (mode == GameSaveData.MainGameMode.TOURNAMENT)
        {
            //オンライントーナメント
            var data = GameSaveData.GetTournamentBattleMemberData(racketNo);
            // If the mode matches none of these branches, selectNo and colorNo keep their previous
            // values.
            selectNo = data.kindPen;
            colorNo = (int) data.color;
        }

        BaseData = GameDataParams.GetRacketData(selectNo);
        // The model is created under rootModel with the default rotation; the scale and angles are
        // then set on it again, and the color is applied.
        objModel = CAC.MRM.RLM.InstantiateObj<GameObject>(selectNo, rootModel.position, Quaternion.Euler(MODEL_DEF_ROT), rootModel);
        objModel.transform.localScale = BaseData.mainScale;
        objModel.transform.SetLocalEulerAngles(MODEL_DEF_ROT.x, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z);
        objModel.GetComponent<RacketScript>().ChangeColor(colorNo);

        rootBaseRot.SetLocalPositionY(0f);

        // Each stat point above 1 adds 25%: power 3 gives 2.5 × (1 + 2 × 0.25) = 3.75, and power 1
        // keeps 2.5.
        baseReceivePower = RECEIVE_POWER_DEFAULT * (1 + ((BaseData.power[colorNo] - 1) * 0.25f));

        rootModel.SetLocalPositionY(BaseData.offsetY);

        //バウンディングボックスの大きさ調整
        colModel = objModel.GetComponent<BoxCollider>();

        // The collider's x and z sizes become the check width and height, because the face lies in
        // the model's XZ plane. The tip anchor is then placed at |center.z| plus half that height.
        CHECK_SIZE = new Vector3(colModel.size.x, colModel.size.z, CHECK_SIZE.z);

        //アンカーの位置調整
        topAnchor.SetLocalPositionY(Mathf.Abs(colModel.center.z) + (colModel.size.z * 0.5f));

        //当たり判定作る用の座標調整
        hitColPointBase[(int) PointType.LEFT_FRONT] = new Vector3(-CHECK_SIZE.x / 2, CHECK_SIZE.y / 2, 0f);
        // The four corners lie at ± half width and ± half height around the face center, with zero
        // depth.
        hitColPointBase[(int) PointType.LEFT_BACK] = new Vector3(-CHECK_SIZE.x / 2, -CHECK_SIZE.y / 2, 0f);
        hitColPointBase[(int) PointType.RIGHT_BACK] = new Vector3(CHECK_SIZE.x / 2, CHECK_SIZE.y / 2, 0f);
        hitColPointBase[(int) PointType.RIGHT_FRONT] = new Vector3(CHECK_SIZE.x / 2, -CHECK_SIZE.y / 2, 0f);

        CHECK_LENGTH = CHECK_SIZE.z * 0.5f;

        //HitCheckりアクションからの座標取得
        HitCheckWidth = CHECK_SIZE.x;

        // The corners above stay unscaled, and CreateHitSize scales them itself; x and y are read
        // from the collider again first, so repeated calls do not stack the scale.
        CHECK_SIZE.x *= this.transform.localScale.x;
        CHECK_SIZE.y *= this.transform.localScale.y;

        // checkPoint sits at the collider center along the face and one thickness behind it; the
        // charge effect goes to the opposite z.
        checkPoint.SetLocalPositionY(-colModel.center.z);
        checkPoint.SetLocalPositionZ(-CHECK_SIZE.z);
        chargeEffect.transform.SetLocalPositionZ(-checkPoint.localPosition.z);

        //判定座標のローカル座標保存
        checkPointDefLocalPos = checkPoint.localPosition;
    }

    // *************************************
    // メソッド
    // *************************************
    #region メソッド
    /// <summary>
    /// 更新処理
    /// </summary>
    protected void Update()
    {
        // Runs before the pause check, so the gizmo toggle works while the game is paused.
        GizmoDebug();

        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return;
        }

        if (SingletonCustom<DM>.Instance.IsOpen()) return;
        if (isSuperShotSlow) return;


        // Both timers count down in scaled time and stop once they reach 0 or less.
        if (serveAfterTime > 0f)
        {
            serveAfterTime -= Time.deltaTime;
        }
        if (shotWaitTime > 0f)
        {
            shotWaitTime -= Time.deltaTime;
        }

        if (playType == PlayType.Player)
        {
            //トスは触るだけ
            if (SingletonCustom<TouchHelper>.Instance.CheckTouchDown((TouchHelper.TouchType)racketNo))
            {
                // A grip starts only when the touch does not land on a collider, so a touch on a
                // UI or scene object does not move the racket.
                if (SingletonCustom<TouchManager>.Instance.GetHitObj(0).collider == null)
                {
                    isGrip = true;
                }
            }

            if (SingletonCustom<TouchHelper>.Instance.CheckTouchNum((TouchHelper.TouchType)racketNo) == 0)
            {
                isGrip = false;
            }

            // A tap tosses only while serving, before any toss, and at a place
            // CAC.MFM.CheckCanService accepts.
            if (!IsWaitToss && IsServe && !IsToss)
            {
                if (SingletonCustom<TouchHelper>.Instance.CheckTap((TouchHelper.TouchType)racketNo) && CAC.MFM.CheckCanService(transform.localPosition, servePosType))
                {
                    Toss();
                }
            }
        }

        if (isGrip) UpdateTouchPos();

        // Charging adds to the value up to CHARGE_MAX and starts the max-charge effect once,
        // because the outer check stops further growth. When not charging, a charge starts by
        // itself as soon as this racket may receive and the serving racket is not serving.
        if(isCharge)
        {
            if (chargeValue < CHARGE_MAX)
            {
                if (smashState != (int) SmashState.NOT)
                {
                    // With a frame time of 0.016, one step adds about 0.0168.
                    chargeValue += chargeSpeed * Time.deltaTime;
                    chargeValue = Mathf.Clamp(chargeValue, 0, CHARGE_MAX);

                    chargeEffect.UpdateColorChargeEffect(chargeValue);

                    if (chargeValue >= CHARGE_MAX)
                    {
                        chargeEffect.StopCharge();
                        chargeEffect.PlayMaxChargeEffect(true);
                    }
                }

            }
        }
        else
        {
            //受け可能時のみ
            if (!CAC.MRM.ServeRacket.IsServe && IsReceiveEnable)
            {
                //仮：最初のサーブを打つ際はisReceiveEnableがオフになっているのに打てるので、オートにした・・・
                StartCharge();
            }
        }

        //前フレームのスライドベクトル取得
        UpdateMoveData();

        //ラケットの角度調整
        CalcPosture(this.transform.localPosition, CAC.Ball.CalcForecastPosX(this.transform.position.z), true);

        // Runs after the move log and the pose are updated for this frame, so the shadow follows
        // the current tip and base.
        UpdateShadow();

        //サーブの処理？　念のためフォローフレームでは呼ばないように
        if (IsServe)
        {
            // Multiplying by forward.z mirrors x for a racket that faces -z, so both sides clamp
            // in their own left and right.
            ballServePos.x = ClampServeArea((transform.localPosition.x - servePosOffset.x) * transform.forward.z, servePosType);
        }
    }

    /// <summary>
    /// Clamps x to one half of the court width; with a court 2 wide, LEFT keeps x in [-1, 0], so
    /// 0.3 becomes 0.
    /// </summary>
    public float ClampServeArea(float _localPosX, ServePosType _servePosType)
    {
        // 0：自分側左右のみ判定 1:0に対して左右反転
        if (racketNo == 1)
        {
            // Racket 1 faces the other way, so RIGHT (0) becomes LEFT and any other value becomes
            // RIGHT.
            _servePosType = _servePosType == 0 ? ServePosType.LEFT : ServePosType.RIGHT;
        }

        switch (_servePosType)
        {
            case ServePosType.LEFT:
                return Mathf.Clamp(_localPosX, -CAC.MFM.Desk.CourtSize[0].size.x * 0.5f, 0f);

            case ServePosType.RIGHT:
                // Besides returning the value, this case also stores it in ballServePos.x.
                return ballServePos.x = Mathf.Clamp(_localPosX, 0f, (CAC.MFM.Desk.CourtSize[0].size.x * 0.5f));
        }

        return 0f;
    }

    protected void UpdateMoveData()
    {
        // The swing vector compares the current position with the oldest entry, three frames back.
        UpdateVecPrevMove(transform.localPosition, arrayCheckPointLog[0]);

        for (int i = 0; i < arrayCheckPointLog.Length - 1; ++i)
        {
            // Moves each entry one slot older and then appends the current position, so index 0 is
            // always the oldest.
            arrayCheckPointLog[i] = arrayCheckPointLog[i + 1];
        }

        //一フレーム前の位置を入れる
        arrayCheckPointLog[arrayCheckPointLog.Length - 1] = transform.localPosition;
    }

    protected void UpdateVecPrevMove(Vector3 _nowPos, Vector3 _prevPos)
    {
        // The difference is scaled by 10: a move of 0.15 over three frames gives 1.5, and 0.3
        // gives 3, which is clamped to 2.
        vecPrevMove = (_nowPos - _prevPos) * 10f;
        // Multiplying by forward.z makes positive x and z mean the same direction relative to the
        // racket for both sides of the table.
        vecPrevMove.x *= this.transform.forward.z;
        vecPrevMove.z *= this.transform.forward.z;
        float limit = 2f;
        vecPrevMove.x = Mathf.Clamp(vecPrevMove.x, -limit, limit);
        // Height changes are dropped, so only sideways and forward movement adds to a shot.
        vecPrevMove.y = 0f;
        vecPrevMove.z = Mathf.Clamp(vecPrevMove.z, -limit, limit);
    }

    //ラケットの位置情報変更
    protected virtual void UpdateTouchPos()
    {
        // Casts a ray from the stage camera through the touch onto the CheckTouchPos layer; if
        // nothing is hit within 50 units, the racket's own position is the target. After the move,
        // local z is held no deeper than the serve limit while serving before the toss, and never
        // above -0.7.
        Ray ray = RectTransformUtility.ScreenPointToRay(CAC.MFM.StageCamera, SingletonCustom<TouchHelper>.Instance.GetTouchPos((TouchHelper.TouchType)racketNo));
        RaycastHit hit;

        Vector3 target = transform.position;

        if (Physics.Raycast(ray, out hit, 50f, GameDataParams.ConvertLayerMask("CheckTouchPos")))
        {
            target = hit.point;
        }

        //移動量制限
        Vector3 pos = CalcManager.mVector3Zero;
        pos.y = transform.position.y;

        // The target stands ahead of the touch by 1 unit in multi mode with no CPU and by 0.2
        // otherwise; the racket then eases toward it at 10 × deltaTime, about a sixth of the gap
        // per frame at 60 fps.
        if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && GameSaveData.GetCpuNum() == 0)
        {
            //2P（CPU)
            pos.x = target.x;
            pos.z = target.z + 1f * transform.forward.z;
        }
        else
        {
            pos.x = target.x;
            pos.z = target.z + 0.2f * transform.forward.z;
        }

        //移動
        transform.position = Vector3.Lerp(transform.position, pos, 10f * Time.deltaTime);

        //constantsActionからhitAreaを参照しに来た時、最新のpositionのみが参照可能なので、hitAreaの角度補正をこちらに書く訳にいかず・・・

        //移動制限
        if (IsServe && !IsToss)
        {
            //移動してはいけない
            if (transform.localPosition.z > servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z))
            {
                // The limit is the serve point's z minus the racket length (base to tip), so the
                // tip cannot cross the serve line before the toss.
                transform.SetLocalPositionZ(servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z));
            }
        }

        //手前に引きすぎ注意
        if (transform.localPosition.z > -0.7f) transform.SetLocalPositionZ(-0.7f);
    }

    //影処理
    protected void UpdateShadow()
    {
        // The tip-to-base vector scaled by 200 sets the shadow's length in sprite units; the
        // midpoint sets where the shadow sits.
        Vector3 pos = (topAnchor.transform.position - transform.position) * 200f;
        Vector3 posCenter = (topAnchor.transform.position + transform.position) * 0.5f;

        //位置調整
        shadow.transform.SetPosition(posCenter.x, shadow.transform.position.y, posCenter.z);

        //角度調整
        float angle = CalcManager.Rot(topAnchor.transform.position - transform.position, CalcManager.AXIS.Y, true);

        shadow.transform.SetLocalEulerAnglesY(angle);

        // Rotating by the negative heading aligns the vector with the shadow's own axes before
        // width and length are read.
        pos = CalcManager.PosRotation2D(pos, CalcManager.mVector3Zero, -angle, CalcManager.AXIS.Y);

        //サイズ調整
        pos.x = Mathf.Abs(pos.x) + 30f;
        // Padding of 30 and 20 with a floor of 40: a racket 0.6 long along the heading gives x 0 +
        // 30, which becomes 40, and z 120 + 20 = 140.
        pos.z = Mathf.Abs(pos.z) + 20f;
        shadow.DimensionsX = Mathf.Clamp(pos.x, 40, pos.x);
        shadow.DimensionsY = Mathf.Clamp(pos.z, 40, pos.z);
    }

    /// <summary>
    /// 固定フレームでの更新処理
    /// </summary>
    protected void FixedUpdate()
    {
        // The serve is hit once the racket was pulled back or the ball is falling, the ball was
        // tossed, a player is gripping or the racket is CPU, the ball is below the height limit,
        // and the racket is within the serve depth.
        if (IsServe)
        {
            //引き戻した時に打つでも、移動せずに下を通ったら打つでもOKとする
            if (isCheckServeStart || CAC.Ball.Rigid.velocity.y < 0)
            {
                //トスしていて、ドラッグ中か、cpuの時は打つ
                if (IsToss && (isGrip || playType == PlayType.Cpu))
                {
                    //ボールの高さ
                    if (CAC.Ball.transform.localPosition.y < BALL_HEIGHT_MAX)
                    {
                        //平行移動距離内
                        if (Mathf.Abs(transform.localPosition.z) < Mathf.Abs(servePoint.localPosition.z) + (CHECK_SIZE.z * 0.5f))
                        {
                            // The ball counts as reached if it is within 1.5 widths in x, or if a
                            // sphere sweep along the recent motion path hits the ball layer.
                            if (Mathf.Abs(CAC.Ball.transform.position.x - transform.position.x) <= CHECK_SIZE.x * 1.5f || CheckOrbitBall(arrayCheckPointLog[0], transform.position, CHECK_SIZE.x))
                            {
                                //打つ
                                ShotServe();
                            }
                        }

                    }
                }
            }

            // Passing the toss line marks the serve as started and tosses if no toss is pending or
            // done, so pulling back alone can toss.
            if (CheckTossStart(this.transform.localPosition.z))
            {
                isCheckServeStart = true;
                //トス開始
                if (!IsWaitToss && !IsToss) Toss();
            }
        }
    }

    /// <summary>
    /// Tries three tests in turn, each run only if the one before failed: a box swept forward
    /// through the face, an overlap box at the racket, then swept boxes along each logged movement
    /// from newest to oldest. A hit starts the one-frame-delayed return.
    /// </summary>
    public virtual void HitCheck(Rigidbody _rigid)
    {
        if (_rigid.transform.localPosition.y > BALL_HEIGHT_MAX) return;

        //返球時の跳ね時は判定しない
        if (isReceiveReverberation) return;

        // The forecast ball x at this racket's depth sets the pose side, so the hit box matches
        // the swing the racket is about to make.
        float ballForecastPosX = CAC.Ball.CalcForecastPosX(this.transform.position.z);

        //判定作る
        hitAreaData = CreateHitAreaData(hitColPoint, transform.localPosition, ballForecastPosX);

        HitCheckColCenterPos = hitAreaData.pos;
        HitCheckWidth = hitAreaData.size.x;
        HitCheckHeight = hitAreaData.size.y;

        //前方に向かってキャストする
        hitAreaData.hit = Physics.BoxCast(HitCheckColCenterPos - checkPoint.forward * CHECK_LENGTH, hitAreaData.size * 0.5f, checkPoint.forward, out ballHitData, transform.rotation, CHECK_LENGTH, checkLayer);

        //前方へのキャストで当たらなかった場合は、ラケットの位置で判定領域の重なりを調べる
        if (!hitAreaData.hit)
        {
            // Catches a ball that already sits inside the face box, which a forward sweep that
            // starts inside it would miss.
            hitAreaData.hit = Physics.CheckBox(this.transform.position, hitAreaData.size * 0.5f, this.transform.rotation, checkLayer);
        }

        if (!hitAreaData.hit)
        {
            // Walks from the newest movement to the oldest; the first hit found replaces the
            // published box center and size.
            for (int i = arrayCheckPointLog.Length - 1; i >= 0; --i)
            {
                hitAreaData = CheckHitArrayCheckPointLog(i, ballForecastPosX, ballHitData);

                if (hitAreaData.hit)
                {
                    HitCheckColCenterPos = hitAreaData.pos;
                    HitCheckWidth = hitAreaData.size.x;
                    HitCheckHeight = hitAreaData.size.y;

                    break;
                }
            }
        }

        if (hitAreaData.hit)
        {
            // The return is launched in a coroutine, so the ball can stay with the racket for one
            // frame first.
            StartCoroutine(_ShotReceive(_rigid));
        }
    }

    /// <summary>
    /// Launches the serve: up 2.5, forward RECEIVE_POWER_DEFAULT × 2 = 5 along the racket's facing,
    /// plus the sideways swing speed, so a sideways swing angles the serve.
    /// </summary>
    protected void ShotServe()
    {
        //他のボールが跳ねるとかを起こさないように地面重力を母球のみに適用する
        Physics.gravity = GameDataParams.BASE_GRAVITY;

        // Gravity goes back to the base value after the halved toss gravity.
        isReceiveReverberation = false;

        Vector3 velocity = new Vector3(0f,
            2.5f,
            this.transform.forward.z * RECEIVE_POWER_DEFAULT * 2f);

        Vector3 velocity2 = new Vector3(vecPrevMove.x,
            0f,
            0f);

        velocity += velocity2;

        if (serveMethod != null) serveMethod(velocity);

        //ボール飛ばしたら
        IsServe = false;
        // The serve always plays the full-charge shot sound through the powerful flag.
        PlayReceiveSe(true);

        //打つとアニメーションするので0.5
        serveAfterTime = 0.5f;
    }

    /// <summary>
    /// Stops the ball and parents it to the racket for one frame so it moves with the face, then
    /// restores the parent and launches it. After a super shot it holds slow motion at timeScale
    /// 0.3 for 0.35 real seconds.
    /// </summary>
    protected IEnumerator _ShotReceive(Rigidbody _rigid)
    {
        reverbeRationCnt = REVERBERATION_CNT;

        isReceiveReverberation = true;

        _rigid.velocity = CalcManager.mVector3Zero;

        var ballParent = _rigid.transform.parent;
        // The old parent is kept in ballParent and put back after the frame, so the ball's place
        // in the hierarchy does not change.
        _rigid.transform.parent = transform;

        yield return null;

        _rigid.transform.parent = ballParent;

        //一フレーム遅らせて飛ばす
        ShotReceive(_rigid);

        if (hitMethod != null) hitMethod();

        // Cleared only after the ball has a velocity, so HitCheck cannot start a second return in
        // between.
        isReceiveReverberation = false;

        if (isSuper)
        {
            isSuperShotSlow = true;
            float slow_time = 0.35f;
            Time.timeScale = 0.3f;

            do
            {
                // The slow-motion time runs down only while
                // StateBaseClass.CheckPauseFlg(PAUSE_LEVEL.NONE) is true; unscaled time is used
                // because timeScale is lowered.
                if(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE))
                {
                    slow_time -= Time.unscaledDeltaTime;
                }

                yield return null;
            }
            while (slow_time > 0);


            Time.timeScale = 1f;
            isSuperShotSlow = false;
        }

        // Clearing this makes CalcPosture pick the swing side afresh on the next frame.
        isPostureSetting = false;
    }

    protected void ShotReceive(Rigidbody _rigid)
    {
        ballRigid = _rigid;

        //受ける
        Vector3 velocity = Vector3.zero;

        velocity.x = 0f;
        // Deeper positions lift and push harder: at local z -1.5 with power 2.5 facing +z, y = 2.3
        // + 0.375 = 2.675 and z = 2.5 × 0.95 = 2.375.
        velocity.y = 2.3f + (Mathf.Abs(transform.localPosition.z) * 0.25f);
        velocity.z = baseReceivePower * (0.2f + 0.5f * Mathf.Abs(transform.localPosition.z)) * this.transform.forward.z;

        //後ろに引いているか、ほとんど動いていない場合は弱める
        if (vecPrevMove.z * this.transform.forward.z < -1 || vecPrevMove.magnitude <= 0.25f)
        {
            // Pulling back (swing z below -1 in the facing direction) or a swing of 0.25 or less
            // cuts the launch by 15%, so the example becomes 2.274 and 2.019.
            velocity *= 0.85f;
        }

        _rigid.velocity = velocity;

        Vector3 velocity2 = new Vector3(vecPrevMove.x,
            0f,
            vecPrevMove.z * this.transform.forward.z);

        //手前斜め下方向に速度が発生すると、卓外に打ち出すのでここで調整する
        velocity2.z = velocity2.z < 0 ? 0 : velocity2.z;

        // A backward swing is zeroed above so it adds no speed toward the racket's own side; the
        // remaining forward part is turned back into world z here.
        velocity2.z *= this.transform.forward.z;

        //移動を加算
        _rigid.velocity += velocity2;
    }

    /// <summary>
    /// Builds a hit box at logged position _no and sweeps it along that movement, toward the next
    /// entry or, for the last entry, toward the current position, for twice the step length. With
    /// _showGizmo it only draws the box and reports no hit.
    /// </summary>
    protected HitAreaData CheckHitArrayCheckPointLog(int _no, float _ballForecastPosX, RaycastHit _hit, bool _showGizmo = false)
    {
        Vector3 dirNormal = Vector3.zero;
        float dist = 0f;

        if (_no == arrayCheckPointLog.Length - 1)
        {
            dirNormal = (transform.localPosition - arrayCheckPointLog[_no]).normalized;
            dist = CalcManager.Length(arrayCheckPointLog[_no], transform.localPosition);
        }
        else
        {
            dirNormal = (arrayCheckPointLog[_no + 1] - arrayCheckPointLog[_no]).normalized;
            dist = CalcManager.Length(arrayCheckPointLog[_no], arrayCheckPointLog[_no + 1]);
        }

        var arrayCheckPointTemp = new Vector3[4];
        // CreateHitAreaData moves only x to the logged position, so z is shifted afterwards by the
        // logged depth difference in the facing direction.
        HitAreaData tempData = CreateHitAreaData(arrayCheckPointTemp, arrayCheckPointLog[_no], _ballForecastPosX);

        //移動前のラケットとあたっているか
        //現在の角度のラケットが指定の方向に指定の大きさだけ移動したと仮定して、当たるかどうか調べる
        tempData.pos.z += (arrayCheckPointLog[_no].z - transform.localPosition.z) * Mathf.Sign(transform.forward.z);

        if (_showGizmo)
        {
            Gizmos.DrawWireCube(tempData.pos, tempData.size);

            tempData.hit = false;

            return tempData;
        }

        // The cast writes into the by-value _hit copy, so the caller's RaycastHit is not updated.
        tempData.hit = Physics.BoxCast(tempData.pos, tempData.size * 0.5f, dirNormal, out _hit, this.transform.rotation, dist * 2f, checkLayer);

        return tempData;
    }

    public void Toss()
    {
        // Gravity is halved for a slower toss until ShotServe restores it.
        Physics.gravity = GameDataParams.BASE_GRAVITY * 0.5f;

        Vector3 velocity = new Vector3(0f,
            3.75f,
            0);

        if (tossMethod != null) tossMethod(velocity);

        IsToss = true;

        // A tap toss before the pull-back also sets a 0.25 second shot wait.
        if (!isCheckServeStart)
        {
            Debug.Log("まだ手前に引いていない場合");

            //まだ手前に引いていない場合
            shotWaitTime = 0.25f;
        }
    }

    public void SetPlayType(PlayType _type)
    {
        playType = _type;

        // A CPU racket must not keep a player grip, or Update would keep moving it to the touch
        // position.
        if (playType == PlayType.Cpu) isGrip = false;
    }

    /// <summary>
    /// 任意の座標に移動した場合のhitAreaData参照用の公開メソッド
    /// ラケットを移動して
    /// </summary>
    /// <param name="_localPos"></param>
    /// <returns></returns>
    public HitAreaData CheckHitAreaData(Vector3 _localPos, float _ballForecastPosX)
    {
        // Gives the hit box the racket would have at another local x, without casting, so the
        // returned hit is false. The racket is moved and re-posed only during the call.
        HitAreaData hitAreaData;
        hitAreaData = new HitAreaData();

        var arrayCheckPointTemp = new Vector3[4];
        hitAreaData = CreateHitAreaData(arrayCheckPointTemp, _localPos, _ballForecastPosX);

        return hitAreaData;
    }

    protected void PlayReceiveSe(bool _powerful = false)
    {
        // The material sound plays only in the main game scene; the shot or full-charge sound
        // below plays in any scene.
        if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.MAIN_GAME))
        {
            switch (BaseData.seType)
            {
                case GameDataParams.ReceiveSeType.LIGHT:
                    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_HIT_LIGHT, false, vol: 0.5f, pitch: 0.5f, pan: 0.0f);
                    break;
                case GameDataParams.ReceiveSeType.METAL:
                    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_HIT_METAL, false, vol: 0.25f, pitch: 0.2f, pan: 0.0f);
                    break;
                case GameDataParams.ReceiveSeType.WOOD:
                    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_HIT_WOOD, false, vol: 0.25f, pitch: 1.0f, pan: 0.0f);
                    break;
            }
        }

        if (_powerful)
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SMASH_FULLCHARGE, false, vol: 1f, pitch: 1f, pan: 0.0f);
        }
        else
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SHOT, false, vol: 1f, pitch: 1f, pan: 0.0f);
        }
    }

    protected bool isPostureSetting;
    protected int postureNo;
    protected float serveAfterTime;

    /// <summary>
    /// 受ける、サーブ、トスによってラケットの構え状態指示する
    /// </summary>
    protected virtual void CalcPosture(Vector3 _localPos, float _ballForecastPosX, bool _isUpdate = false)
    {
        // Picks target angles in priority order: the follow-through while serveAfterTime runs, the
        // serve stance, the idle stance when another racket serves or receiving is off, and
        // otherwise the receive swing. It then eases toward them when _isUpdate is set, or sets
        // them at once.
        rootBaseRot.SetEulerAnglesY(0f);
        //一応Y軸の回転値もいれるけど通常は0のまま

        Vector3 localEulerAngles = new Vector3(MODEL_DEF_ROT.x - 180, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z - 180);

        postureData.objModelLocalEulerAngles = Quaternion.Euler(localEulerAngles);

        if (serveAfterTime > 0f)
        {
            postureData.rootBaseRotEulerAnglesX = 75f*this.transform.forward.z;
            // Angles are brought into [0, 360): 75 stays 75, while -75 for a racket facing -z
            // becomes 285.
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;

            postureData.rootBaseRotEulerAnglesZ = -15f*this.transform.forward.z;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;

            localEulerAngles.z = 10f * (servePosType == ServePosType.RIGHT ? 1 : -1);
            localEulerAngles.z = (localEulerAngles.z + 360) % 360;

            postureData.objModelLocalEulerAngles = Quaternion.Euler(localEulerAngles);

            postureData.rootBaseRotLocalPositionY = 0f;
        }
        //手の位置に合わせる（ただし前方に向かって構えるのでオフセットをかける）
        //引いている場合
        else if (IsServe)
        {
            // The pose raised for the toss (340° tilt, height 1.25) applies from the toss line on
            // or once tossed.
            if (CheckTossStart(_localPos.z) || IsToss)
            {
                //トス時
                postureData.rootBaseRotEulerAnglesX = 340f*this.transform.forward.z;

                postureData.rootBaseRotLocalPositionY = 1.25f;
            }
            else
            {
                //サーブ時
                postureData.rootBaseRotEulerAnglesX = 20f*this.transform.forward.z;

                postureData.rootBaseRotLocalPositionY = 0f;
            }

            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;

            postureData.rootBaseRotEulerAnglesZ = -15f*this.transform.forward.z;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;

            localEulerAngles.z = 10f * (servePosType == ServePosType.RIGHT ? 1 : -1);
            localEulerAngles.z = (localEulerAngles.z + 360) % 360;

            postureData.objModelLocalEulerAngles = Quaternion.Euler(localEulerAngles);
        }
            //打ったら戻す
        else if (CAC.MRM.ServeRacket.IsServe || !IsReceiveEnable)
        {
            //手の位置に合わせる（ただし前方に向かって構えるのでオフセットをかける）

            //手前
            if (this.transform.localPosition.z > -0.7f)
            {
                // Near the front limit the racket stands upright; deeper it tilts 60° toward its
                // facing.
                postureData.rootBaseRotEulerAnglesX = 0f;
            }
                //奥
            else
            {
                postureData.rootBaseRotEulerAnglesX = 60f * this.transform.forward.z;
            }

            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;

            postureData.rootBaseRotEulerAnglesZ = -15f*this.transform.forward.z;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;

            localEulerAngles.z = 50f;
            localEulerAngles.z = (localEulerAngles.z + 360) % 360;

            postureData.objModelLocalEulerAngles = Quaternion.Euler(localEulerAngles);

            postureData.rootBaseRotLocalPositionY = 0f;
        }
            //返球時
        else
        {
            //ボールの予想ポイントによってスイングする方向が左右に切り替わる場合にラケットの角度がビブラートするのを防ぐ
            if (!isPostureSetting || Mathf.Abs(_ballForecastPosX - this.transform.position.x) >= POSTURE_RE_SETTING)
            {
                // The side is fixed the first time and then only changes when the forecast is at
                // least POSTURE_RE_SETTING (0.2) away, so a ball forecast 0.1 to either side keeps
                // the earlier side.
                isPostureSetting = true;

                // postureNo is 0 when the ball is forecast at larger world x than the racket, and
                // 1 otherwise.
                postureNo = ((_ballForecastPosX - this.transform.position.x) > 0f) ? 0 : 1;
            }

            // Side 0 tilts the base to -80 (280°) and turns the model -30 for a racket facing +z;
            // side 1 mirrors both.
            float zRot = postureNo == (int) PointType.LEFT_FRONT ? 80f : -80f;
            float sideRot = postureNo == (int) PointType.LEFT_FRONT ? 30 : -30;

            postureData.rootBaseRotEulerAnglesX = 10f*this.transform.forward.z;
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;

            postureData.rootBaseRotEulerAnglesZ = -zRot;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;

            sideRot *= this.transform.forward.z;

            sideRot = (-sideRot + 360) % 360;

            localEulerAngles.z = sideRot;

            postureData.objModelLocalEulerAngles = Quaternion.Euler(localEulerAngles);

            // Raises the face by 1.5 hit widths, divided by the scale because the value is a local
            // height.
            postureData.rootBaseRotLocalPositionY = CHECK_SIZE.x * 1.5f / this.transform.localScale.x;
        }

        if (_isUpdate)
        {
            float v;
            v = Mathf.Abs(rootBaseRot.localEulerAngles.z - postureData.rootBaseRotEulerAnglesZ);
            // The ease rate is the angle gap clamped to [1, 7] per second (Sign of an absolute
            // value is 1), so a 90° gap eases at 7 × deltaTime.
            v = Mathf.Clamp(Mathf.Abs(v), 1f, 7f) * Mathf.Sign(v);
            rootBaseRot.SetEulerAnglesZ(Mathf.LerpAngle(rootBaseRot.localEulerAngles.z, postureData.rootBaseRotEulerAnglesZ, v * Time.deltaTime));

            v = Mathf.Abs(rootBaseRot.localEulerAngles.x - postureData.rootBaseRotEulerAnglesX);
            // The tilt eases a little faster, with a rate of up to 10 per second.
            v = Mathf.Clamp(Mathf.Abs(v), 1f, 10f) * Mathf.Sign(v);
            rootBaseRot.SetEulerAnglesX(Mathf.LerpAngle(rootBaseRot.localEulerAngles.x, postureData.rootBaseRotEulerAnglesX, v * Time.deltaTime));

            v = (objModel.transform.localRotation.eulerAngles - postureData.objModelLocalEulerAngles.eulerAngles).magnitude;
            v = Mathf.Clamp(Mathf.Abs(v), 1f, 7f) * Mathf.Sign(v);
            objModel.transform.localRotation = Quaternion.Lerp(objModel.transform.localRotation, postureData.objModelLocalEulerAngles, v * Time.deltaTime);

            // The height eases at ten times the remaining gap, so a gap of 1.25 moves at 12.5 ×
            // deltaTime and slows down as it closes.
            v = Mathf.Abs(rootBaseRot.localPosition.y - postureData.rootBaseRotLocalPositionY);
            v *= 10f;
            rootBaseRot.SetLocalPositionY(Mathf.Lerp(rootBaseRot.localPosition.y, postureData.rootBaseRotLocalPositionY, v * Time.deltaTime));
        }
        else
        {
            // The snap path is what CreateHitAreaData uses to try a pose for one calculation.
            rootBaseRot.SetEulerAnglesZ(postureData.rootBaseRotEulerAnglesZ);
            rootBaseRot.SetEulerAnglesX(postureData.rootBaseRotEulerAnglesX);
            objModel.transform.localRotation = postureData.objModelLocalEulerAngles;
            rootBaseRot.SetLocalPositionY(postureData.rootBaseRotLocalPositionY);
        }
    }

    /// <summary>
    /// Rotates the base corners by the base's z angle and scales them, then returns the corners' x
    /// span as width and (1.5 × top - bottom) as height. Unrotated CPU corners of ±0.2 and ±0.7
    /// give width 0.4 and height 1.05 + 0.7 = 1.75. _hitColPoint must not be longer than
    /// hitColPointBase (4).
    /// </summary>
    protected virtual Vector2 CreateHitSize(Vector3[] _hitColPoint)
    {
        //当たり判定作る用の座標調整
        for(int i = 0; i < _hitColPoint.Length; ++i)
        {
            _hitColPoint[i] = Quaternion.Euler(0, 0, rootBaseRot.localEulerAngles.z) * hitColPointBase[i];

            //CPUは小さめ、それ以外(プレイヤー)は少し大きめ
            if (playType == PlayType.Cpu)
            {
                _hitColPoint[i].Scale(this.transform.localScale);
            }
            else
            {
                _hitColPoint[i].Scale(this.transform.localScale * PLAYER_HIT_AREA_MAG);
            }
        }

        //当たり判定Widthの取得
        Vector2 createPos;

        float yMax = _hitColPoint[0].y;

        for (int i = 1; i < _hitColPoint.Length; ++i)
        {
            if (_hitColPoint[i].y > yMax) yMax = _hitColPoint[i].y;
        }

        // Only the top is stretched by 1.5, so the box reaches farther above the face than below
        // it.
        yMax *= 1.5f;

        float yMin = _hitColPoint[0].y;
        for (int i = 1; i < _hitColPoint.Length; ++i)
        {
            if (_hitColPoint[i].y < yMin) yMin = _hitColPoint[i].y;
        }

        //y座標の当たり判定は斜めがかった当たり判定をとる
        createPos.y = Mathf.Abs(yMax - yMin);

        float xMin = _hitColPoint[0].x;

        for (int i = 1; i < _hitColPoint.Length; ++i)
        {
            if (_hitColPoint[i].x < xMin) xMin = _hitColPoint[i].x;
        }

        float xMax = _hitColPoint[0].x;
        for (int i = 1; i < _hitColPoint.Length; ++i)
        {
            if (_hitColPoint[i].x > xMax) xMax = _hitColPoint[i].x;
        }

        //x座標の当たり判定はまっすぐにとる
        createPos.x = Mathf.Abs(xMin - xMax);

        return createPos;
    }

    protected HitAreaData CreateHitAreaData(Vector3[] _hitColPoint, Vector3 _localPos, float _ballForecastPosX)
    {
        RacketPostureData tempPosture;

        // Saves the current pose so it can be put back after the trial pose below.
        tempPosture.rootBaseRotEulerAnglesZ = rootBaseRot.eulerAngles.z;
        tempPosture.rootBaseRotEulerAnglesX = rootBaseRot.eulerAngles.x;
        tempPosture.objModelLocalEulerAngles = objModel.transform.localRotation;
        tempPosture.rootBaseRotLocalPositionY = rootBaseRot.localPosition.y;


        //一時的に移動させた位置に当たり判定を作って、ボールとぶつかるか判定する
        float tempPositionX = transform.localPosition.x;


        // Only x moves to the trial position; y and z stay as they are.
        transform.SetLocalPositionX(_localPos.x);
       
        //位置調整
        CalcPosture(_localPos, _ballForecastPosX);

        //当たり判定作る
        hitAreaDataTemp.size = (Vector3)CreateHitSize(_hitColPoint);

        //ラケットの移動は考慮せず、角度から指定の大きさを取得する。厚さは通常のZサイズ（=ラケットのyscale）で作ってる
        hitAreaDataTemp.size.z = CHECK_SIZE.z;

        //判定の中心座標
        hitAreaDataTemp.pos = checkPoint.position;

        //返球時のlocation誤差のため、サイズとYを微調整
        hitAreaDataTemp.size.y += hitAreaDataTemp.pos.y - this.transform.position.y - (hitAreaDataTemp.size.y * 0.5f);
        // The line above and this one keep the box top and move its bottom to the racket's height:
        // with racket y 7.3, checkPoint y 7.8 and height 1.75, the height becomes 1.375 and the
        // center 7.9875, so the box spans 7.3 to 8.675.
        hitAreaDataTemp.pos.y = this.transform.position.y + (hitAreaDataTemp.size.y * 0.5f);

        // Puts back position, tilt, model rotation and height, so the trial leaves the racket as
        // it was.
        transform.SetLocalPositionX(tempPositionX);
        rootBaseRot.SetEulerAnglesZ(tempPosture.rootBaseRotEulerAnglesZ);
        rootBaseRot.SetEulerAnglesX(tempPosture.rootBaseRotEulerAnglesX);
        objModel.transform.localRotation = tempPosture.objModelLocalEulerAngles;
        rootBaseRot.SetLocalPositionY(tempPosture.rootBaseRotLocalPositionY);

        return hitAreaDataTemp;
    }

    /// <summary>
    /// The toss line is the serve point's z minus the racket length minus 0.1; with serve z -1.0
    /// and length 0.6, a local z below -1.7 starts the toss.
    /// </summary>
    protected bool CheckTossStart(float _localPositionZ)
    {
        //ボールをラインにつけない仕様のため、少し手前で判定する
        return _localPositionZ < servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z) - 0.1f;
    }

    protected bool CheckOrbitBall(Vector3 _startPos, Vector3 _endPos, float _radius)
    {
        // Both ends are moved to the ball's height, so the sweep runs flat through the ball's
        // plane.
        _startPos.y = _endPos.y = CAC.Ball.transform.position.y;
        return Physics.SphereCast(_startPos, _radius, _endPos - _startPos, out ballHitData, (_endPos - _startPos).magnitude, checkLayer);
    }

    #endregion


    /// <summary>
    /// Starts charging from zero; Update then adds to the value each frame until it reaches
    /// CHARGE_MAX.
    /// </summary>
    public void StartCharge()
    {
        isCharge = true;
        chargeValue = 0f;

        chargeEffect.StartCharge();
    }

    public void StopCharge(float _delay = 0)
    {
        // Charging stops at once, but the effects stop only after the delay; Update may start a
        // new charge on the next frame if receiving is still allowed.
        isCharge = false;

        StartCoroutine(_StopCharge(_delay));
    }

    protected IEnumerator _StopCharge(float _delay)
    {
        yield return new WaitForSeconds(_delay);

        chargeEffect.StopCharge();
        chargeEffect.StopMaxChargeEffect();
    }

    public bool IsMaxCharge()
    {
        return chargeValue >= CHARGE_MAX;
    }

    public float GetSuperShotChargeMag()
    {
        // Base 0.5 plus the charge stat of the current color.
        return  0.5f + BaseData.charge[colorNo];
    }

    public float GetMissAreaMag()
    {
        // The complement of GetControlCorrMag: a control stat of half MAX_PARAM_VALUE gives 0.5
        // for both.
        return 1f - (BaseData.control[colorNo] / GameDataParams.MAX_PARAM_VALUE);

    }

    public float GetControlCorrMag()
    {
        return BaseData.control[colorNo] / GameDataParams.MAX_PARAM_VALUE;
    }

    /// <summary>
    /// デバッグ用
    /// </summary>
    protected void GizmoDebug()
    {
        // Pressing C turns the drawing of the hit box on or off.
        if (Input.GetKeyDown(KeyCode.C))
        {
            isShowGizmos = !isShowGizmos;
        }
    }

    protected bool isShowGizmos;

    void OnDrawGizmos()
    {
        // Draws the last hit box only in play mode, while toggled on or while O is held.
        if (!Application.isPlaying) return;

        if (isShowGizmos || Input.GetKey(KeyCode.O))
        {
            Gizmos.DrawCube(HitCheckColCenterPos, new Vector3(HitCheckWidth, HitCheckHeight, CHECK_SIZE.z));
        }
    }
}
