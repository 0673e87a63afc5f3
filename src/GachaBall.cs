/*
 * Drives one ball of a desk tennis match and its shadows. Unity physics callbacks update the rally
 * state: OnCollisionEnter counts desk bounces and reacts to the net, OnTriggerEnter watches a
 * scoring sensor, and SetRacketHit, called from outside, judges racket contacts. Any of the three
 * can set the point-confirmed flag, which only Init clears. Update runs every frame to place the
 * desk and floor shadows, shift the shadow texture near the desk edge, set the ball scale and
 * raise IsSmash when the ball is high. Awake caches the bound marker renderer and calls Init,
 * which resets rally state but leaves hitEnable and missEnable to the caller.
 */
using UnityEngine;

public class GachaBall : MonoBehaviourExtension
{
    /// <summary>
    /// カラー種別
    /// </summary>
    public enum ColorType
    {
        Normal,
        /// <summary>
        /// Boss selects the orange tint (1, 0.47, 0) in SetColor, and Normal selects white.
        /// </summary>
        Boss
    }

    /// <summary>
    /// Moved and texture-offset every frame in Update, so it stays on the desk surface until the
    /// ball passes the desk edge.
    /// </summary>
    [SerializeField, Header("影レンダラ")] private Renderer rendererShadow;
    /// <summary>
    /// Follows the ball only while the ball is outside the desk rectangle; otherwise it is parked
    /// at local (0, 0).
    /// </summary>
    [SerializeField, Header("床影レンダラ")] private Renderer rendererFloorShadow;

    /// <summary>
    /// Moved to the clamped contact point on each counted desk bounce; its MeshRenderer is cached
    /// in Awake and enabled at the first bounce.
    /// </summary>
    [SerializeField, Header("バウンド位置用板ポリ")] private Transform boundPoint;

    /// <summary>
    /// Recomputed in each Update, with each axis in -1..1; OnCollisionEnter copies the latest value
    /// to the bound marker's texture offset.
    /// </summary>
    private Vector2 shadowOffset;

    [SerializeField, Header("リジッドボディ")] private Rigidbody rigid;
    [SerializeField, Header("スマッシュエフェクト")] private GameObject smashEffect;
    [SerializeField, Header("トレイルエフェクト")] private GameObject trailEffect;

    [SerializeField, Header("ガチャ突入エフェクトプレハブ")] private GameObject gachaHitEffect;

    private MeshRenderer boundPointMeshRenderer;
    /// <summary>
    /// 球のマテリアル
    /// </summary>
    public Material Mat { get; set; }
    /// <summary>
    /// 初期ポジション
    /// </summary>
    public static readonly Vector3 POS_DEFAULT = new Vector3(10, 8.2f, -3.44f);
    /// <summary>
    /// 球の半径
    /// </summary>
    public readonly float BALL_RAD = 0.01f;
    /// <summary>
    /// 影が床に付く範囲
    /// </summary>
    private readonly Vector3 SHADOW_AREA = new Vector3(2.55f, 0.0f, 3.555f);
    /// <summary>
    /// 影半径
    /// </summary>
    private readonly float SHADOW_RAD = 0.12f;
    /// <summary>
    /// 影がデスクの内側に移る範囲(左右)
    /// </summary>
    private readonly float SHADOW_DESK_WIDTH = 2.37f;
    /// <summary>
    /// 影がデスクの内側に移る範囲(上下)
    /// </summary>
    private readonly float SHADOW_DESK_HEIGHT = 3.35f;

    /// <summary>
    /// Supplies the RGB for SetColor and SetAlpha; the alpha written to the material always comes
    /// from those methods.
    /// </summary>
    private Color baseBallColor = Color.white;
    private Color baseOutLineColor = Color.black;

    /// <summary>
    /// リジッドボディ
    /// </summary>
    public Rigidbody Rigid { get { return this.rigid; } set { this.rigid = value; } }

    /// <summary>
    /// バウンド回数取得/設定
    /// </summary>
    public int BoundCnet { get { return this.boundCnt; } set { this.boundCnt = value; } }
    private int boundCnt = 0;

    private int lastTouchRacktNo = 0; // 最後に打ったラケット

    private int boundPosRacket = -1;

    /// <summary>
    /// Exactly two slots, because ChangeTrailColor reaches the other racket as 1 - n, so racket
    /// numbers must be 0 or 1.
    /// </summary>
    private UnityEngine.TrailRenderer[] arrayTrail = new UnityEngine.TrailRenderer[2];

    private bool isCheckServe = false;
    public bool IsCheckServe { get { return this.isCheckServe; } }

    /// <summary>
    /// スマッシュ判定
    /// </summary>
    public bool IsSmash { get; set; }

    /// <summary>
    /// Cleared by a racket hit or a net contact. While false, OnCollisionEnter and SetRacketHit do
    /// nothing, so a new throw has to set it true again.
    /// </summary>
    public bool hitEnable = true; // ラケットを当てれるか
    public bool missEnable = true;

    private bool isServeBound = false;
    /// <summary>
    /// Set when a rally is decided: a second bounce, a desk contact during a toss, a PointChecker
    /// trigger or a bad racket hit.
    /// </summary>
    private bool isPointConfirmed = false; // 得点確定
    /// <summary>
    /// Set through Standby; while true, a desk contact confirms the point instead of counting a
    /// bounce.
    /// </summary>
    private bool isToss = false; // トス中

    // 壁の入らない領域
    private readonly Vector3 SHADOW_LIMIT_AREA = new Vector3(2.43f, 0.0f, 3.435f);
    /// <summary>
    /// Clamp bounds for the bound marker, slightly inside the shadow limit.
    /// </summary>
    private readonly Vector3 BOUND_LIMIT_AREA = new Vector3(2.34f, 0.0f, 3.335f);
    private bool isNet = false;

    /// <summary>
    /// 球がネットやデスクにぶつかった時のリアクション
    /// </summary>
    /// <param name="_col"></param>
    void OnCollisionEnter(Collision _col)
    {
        // 当たれない状態なら判定しない
        if (this.hitEnable == false)
        {
            // This also skips desk contacts, so after a net contact or a racket hit no bounce is
            // counted until hitEnable is true again.
            return;
        }
        // 当ったものがネットなら
        if (_col.transform.name.Contains("net") == true)
        {
            // 必ず一度取れないようにする
            hitEnable = false;
            // 球をネット判定にする
            this.isNet = true;
            // クラッシュエフェクト発動
            CreateCrashEffect();
        }
        // 当ったものがデスクなら
        if (_col.transform.name.Contains("fbx_Desk") == true)
        {
            // トス中は無視
            if(this.isToss == true)
            {
                // A desk contact during a toss ends the point without moving the marker or
                // counting a bounce.
                this.isPointConfirmed = true;
                return;
            }

            // バウンド位置をセット
            this.boundPoint.SetLocalPositionX(Mathf.Clamp(this.transform.localPosition.x, -BOUND_LIMIT_AREA.x, BOUND_LIMIT_AREA.x));
            this.boundPoint.SetLocalPositionZ(Mathf.Clamp(this.transform.localPosition.z, -BOUND_LIMIT_AREA.z, BOUND_LIMIT_AREA.z));
            this.boundPoint.GetComponent<BoundPoint>().SetWave();
            // Uses the offset from the most recent Update, so the marker texture shifts the same
            // way as the shadow near the edge.
            this.boundPointMeshRenderer.material.mainTextureOffset = this.shadowOffset;
            this.boundPointMeshRenderer.enabled = true;

            // バウンド音発生
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_BOUND);

            // Counts bounces since the last racket hit; the second one (count 2) confirms the
            // point.
            this.boundCnt++;
            if(this.boundCnt > 1)
            {
                this.isPointConfirmed = true;
            }
        }
    }

    /// <summary>
    /// トリガーセンサーに球がはいった時
    /// </summary>
    /// <param name="_col"></param>
    void OnTriggerEnter(UnityEngine.Collider _col)
    {
        // The flag is only ever raised here, so later entries into the sensor change nothing.
        if (_col.transform.name.Contains("PointChecker") == true && this.isPointConfirmed == false)
        {
            this.isPointConfirmed = true;

        }
    }

    /// <summary>
    /// ラケットを当てたかどうかを判定する
    /// </summary>
    /// <param name="_racket_no"></param>
    /// <param name="_is_serve"></param>
    public void SetRacketHit(int _racket_no, bool _is_serve = false)
    {
        // 当たれない状態なら判定しない
        if (this.hitEnable == false)
        {
            // Returns when hits are disabled. Otherwise a non-serve hit ends the point when the
            // same racket hits twice in a row or when no bounce has happened since the last hit.
            // Example: racket 0 hits, one bounce, then racket 1 hits, and the rally goes on; if
            // racket 1 hits before any bounce, boundCnt is 0 and the point is confirmed.
            return;
        }

        // サーブでないなら
        if(_is_serve == false)
        {
            // 同じラケットが連続でとれた時、バウンド前にとれた時
            if(this.lastTouchRacktNo == _racket_no || this.boundCnt <= 0)
            {
                // 最終取得ラケットを登録
                this.lastTouchRacktNo = _racket_no;
                // 強制終了
                this.isPointConfirmed = true;
            }
        }

        // 当たれない状態に
        this.hitEnable = false;
        // 最終取得者を登録する
        this.lastTouchRacktNo = _racket_no;
        // バウンドカウントを０に
        this.boundCnt = 0;
        // Resetting here makes boundCnt count only the bounces since the latest hit, which
        // OnCollisionEnter and the next call depend on.
        this.isServeBound = false;

        this.smashEffect.SetActive(false);
    }

    /// <summary>
    /// スマッシュエフェクトのあり/なし
    /// </summary>
    /// <param name="_flg"></param>
    public void SetSmashEffect(bool _flg)
    {
        this.smashEffect.SetActive(_flg);
    }

    /// <summary>
    /// トレイルエフェクトのあり/なし
    /// </summary>
    /// <param name="_flg"></param>
    public void SetTrailEffect(bool _flg)
    {
        this.trailEffect.SetActive(_flg);
    }

    public void SetTrailColor(GameDataParams.BallTrailColorType _color_type_front, GameDataParams.BallTrailColorType _color_type_back)
    {
    }

    /// <summary>
    /// トレイルの幅を切り替える
    /// </summary>
    /// <param name="_racket_no"></param>
    public void ChangeTrailColor(int _racket_no)
    {
        // Shows the trail for _racket_no, 0.15 wide tapering to 0.05, and hides the other trail by
        // giving it zero width.
        this.arrayTrail[_racket_no].startWidth = 0.15f;
        this.arrayTrail[_racket_no].endWidth = 0.05f;

        this.arrayTrail[1 - _racket_no].startWidth = 0.0f;
        this.arrayTrail[1 - _racket_no].endWidth = 0.0f;
    }

    /// <summary>
    /// 球の色を変更
    /// </summary>
    /// <param name="_color_type"></param>
    public void SetColor(ColorType _color_type = ColorType.Normal)
    {
        switch(_color_type)
        {
            case ColorType.Normal:
                this.baseBallColor = Color.white;
                break;
            case ColorType.Boss:
                this.baseBallColor = new Color(1.0f,0.47f, 0.0f, 1.0f);
                break;
        }

        if(this.Mat == null)
        {
            // Fetched on first use. Renderer.material returns this renderer's own material
            // instance, so tint changes stay on this ball.
            this.Mat = (this.GetComponent<MeshRenderer>() as Renderer).material;
        }
        // Alpha comes from baseBallColor, which is 1 for both types.
        this.Mat.SetColor("_Color", this.baseBallColor);
    }

    /// <summary>
    /// 球の透過度を設定
    /// </summary>
    /// <param name="_is_enable"></param>
    public void SetAlpha(bool _is_enable)
    {
        if (this.Mat == null)
        {
            this.Mat = (this.GetComponent<MeshRenderer>() as Renderer).material;
        }

        // Keeps the RGB last chosen by SetColor and the black outline, and switches only the
        // alpha, between 1 and 0.5.
        if (_is_enable == true)
        {
            this.Mat.SetColor("_Color", new Color(this.baseBallColor.r, this.baseBallColor.g, this.baseBallColor.b, 1.0f));
            this.Mat.SetColor("_OutlineColor", new Color(this.baseOutLineColor.r, this.baseOutLineColor.g, this.baseOutLineColor.b, 1.0f));
        }
        else
        {
            this.Mat.SetColor("_Color", new Color(this.baseBallColor.r, this.baseBallColor.g, this.baseBallColor.b, 0.5f));
            this.Mat.SetColor("_OutlineColor", new Color(this.baseOutLineColor.r, this.baseOutLineColor.g, this.baseOutLineColor.b, 0.5f));
        }
    }

    /// <summary>
    /// 再戦処理
    /// </summary>
    public void Standby(bool _is_toss_serve = false)
    {
        for (int in_i = 0; in_i < this.arrayTrail.Length; ++in_i)
        {
            // Gives both trails a lifetime of 0.75 seconds.
            this.arrayTrail[in_i].time = 1.0f * 0.75f;
        }
        this.Rigid.useGravity = true;
        // Decides whether the next desk contact counts as a bounce or ends the point.
        this.isToss = _is_toss_serve;
    }

    /// <summary>
    /// 初期化（本体側新規時に呼び出し想定）
    /// </summary>
    public void Init()
    {
        // Restores physics and all rally flags; hitEnable, missEnable and the last racket number
        // are left unchanged.
        this.Rigid.useGravity = true;
        this.Rigid.velocity = Vector3.zero;
        this.Rigid.angularVelocity = Vector3.zero;
        this.Rigid.isKinematic = false;
        // POS_DEFAULT has y 8.2, above the 7.70 smash height, so an Update with the ball still
        // there sets IsSmash to true again.
        this.transform.localPosition = POS_DEFAULT;
        this.boundCnt = 0;
        this.isCheckServe = true;
        this.isPointConfirmed = false;
        this.isToss = false;
        this.isNet = false;
        this.isServeBound = false;
        boundPosRacket = -1;
        this.IsSmash = false;
        this.isShot = false;
        this.isStop = false;
        this.smashEffect.SetActive(false);
    }

    /// <summary>
    /// クラッシュエフェクト発動
    /// </summary>
    void CreateCrashEffect()
    {
    }

    void Update()
    {
        float scale = 7.35f / this.transform.localPosition.y;

        // シャドー移動量計算
        this.shadowOffset = Vector2.zero;

        // The threshold 3.555 - 0.12 = 3.435 equals the limit z, so posZ is 0 or less here. Its
        // size over the shadow radius gives an offset from 0 to 1 with the sign opposite to z.
        // Example: z 3.495 gives 0.06 / 0.12 = 0.5 and sign -1, so y = -0.5.
        if(SHADOW_AREA.z - SHADOW_RAD < Mathf.Abs(this.transform.localPosition.z))
        {
            float posZ = SHADOW_LIMIT_AREA.z - Mathf.Abs(this.transform.localPosition.z);
            float scale_z = Mathf.Clamp(Mathf.Abs(posZ) / SHADOW_RAD, 0.0f, 1.0f) * Mathf.Sign(-this.transform.localPosition.z);
            this.shadowOffset.y = scale_z;
        }

        // Same for x with the threshold 2.43: x -2.67 gives 0.24 / 0.12 = 2, clamped to 1, with
        // sign +1.
        if (SHADOW_AREA.x - SHADOW_RAD < Mathf.Abs(this.transform.localPosition.x))
        {
            float posX = SHADOW_LIMIT_AREA.x - Mathf.Abs(this.transform.localPosition.x);
            float scale_x = Mathf.Clamp(Mathf.Abs(posX) / SHADOW_RAD, 0.0f, 1.0f) * Mathf.Sign(-this.transform.localPosition.x);
            this.shadowOffset.x = scale_x;
        }

        // サイズ変更
        float scaleMulti = (this.isStop == true) ? 11.0f : 7.5f;
        // Rewritten every frame, so a scale set elsewhere does not last; Stop switches it from 7.5
        // to 11.
        this.transform.SetLocalScale(scaleMulti, scaleMulti, scaleMulti);

        float posX_ad = 0.0f;
        float posZ_dd = 0.0f;

        // Over the desk the clamp gives 0 and the shadow sits under the ball; past the edge it is
        // held back by up to 1 unit. Example: x 2.87 gives -0.5, so the shadow sits at 2.37; x 4
        // gives -1, so it sits at 3.
        if (this.transform.localPosition.x > 0.0f)
        {
            posX_ad = Mathf.Clamp(((SHADOW_DESK_WIDTH - this.transform.localPosition.x)), -1.0f, 0.0f);
        }
        else
        {
            posX_ad = Mathf.Clamp(((-SHADOW_DESK_WIDTH - this.transform.localPosition.x)), 0.0f, 1.0f);
        }
        if (this.transform.localPosition.z > 0.0f)
        {
            posZ_dd = Mathf.Clamp(((SHADOW_DESK_HEIGHT - this.transform.localPosition.z)), -1.0f, 0.0f);
        }
        else
        {
            posZ_dd = Mathf.Clamp(((-SHADOW_DESK_HEIGHT - this.transform.localPosition.z)), 0.0f, 1.0f);
        }
        this.rendererShadow.transform.SetLocalPositionX(this.transform.localPosition.x + posX_ad);
        this.rendererShadow.transform.SetLocalPositionZ(this.transform.localPosition.z + posZ_dd);

        // Outside the desk rectangle the floor shadow takes the ball's x and z; inside, it goes
        // back to the origin.
        if (this.transform.localPosition.x > this.SHADOW_DESK_WIDTH ||
            this.transform.localPosition.x < -this.SHADOW_DESK_WIDTH ||
            this.transform.localPosition.z > this.SHADOW_DESK_HEIGHT ||
            this.transform.localPosition.z < -this.SHADOW_DESK_HEIGHT)
        {
            
            this.rendererFloorShadow.transform.SetLocalPositionX(this.transform.localPosition.x);
            this.rendererFloorShadow.transform.SetLocalPositionZ(this.transform.localPosition.z);
        }
        else
        {
            this.rendererFloorShadow.transform.SetLocalPositionX(0.0f);
            this.rendererFloorShadow.transform.SetLocalPositionZ(0.0f);
        }

        // The same edge distance scaled by 5, so the texture offset reaches its full ±1 at 0.2
        // units past the edge: x 2.47 gives -0.5.
        if (this.transform.localPosition.x > 0.0f)
        {
            posX_ad = Mathf.Clamp((SHADOW_DESK_WIDTH - this.transform.localPosition.x) * 5.0f, -1.0f, 0.0f);
        }
        else
        {
            posX_ad = Mathf.Clamp((-SHADOW_DESK_WIDTH - this.transform.localPosition.x) * 5.0f, 0.0f, 1.0f);
        }
        if (this.transform.localPosition.z > 0.0f)
        {
            posZ_dd = Mathf.Clamp((SHADOW_DESK_HEIGHT - this.transform.localPosition.z) * 5.0f, -1.0f, 0.0f);
        }
        else
        {
            posZ_dd = Mathf.Clamp((-SHADOW_DESK_HEIGHT - this.transform.localPosition.z) * 5.0f, 0.0f, 1.0f);
        }
        this.rendererShadow.material.SetTextureOffset("_MainTex", new Vector2(posX_ad, posZ_dd));

        // Only Init sets IsSmash back to false in this class.
        if (this.transform.localPosition.y >= 7.70f)
        {
            this.IsSmash = true;
        }
    }

	void Awake()
	{
        this.shadowOffset = Vector2.zero;

        // Unity runs Awake before any collision callback, so this cache is ready for
        // OnCollisionEnter.
        this.boundPointMeshRenderer = this.boundPoint.GetComponent<MeshRenderer>();

        this.baseBallColor = Color.white;
        this.baseOutLineColor = Color.black;

        this.Init();
    }

    bool isShot = false; // 対象が打ち終わっているか
    /// <summary>
    /// Set by Stop; Update then uses the larger scale 11.
    /// </summary>
    bool isStop = false;

    /// <summary>
    /// 球が打たれた
    /// </summary>
    public void Shot()
    {
        isShot = true;
        // Making the body kinematic stops physics from moving it; Init undoes this.
        rigid.isKinematic = true;
    }

    /// <summary>
    /// Turns off the smash effect, enlarges the ball through Update, spawns the hit effect at the
    /// ball for 2.5 seconds and plays a sound; the rigid body is left untouched.
    /// </summary>
    public void Stop()
    {
        smashEffect.SetActive(false);
        isStop = true;

        // 突入エフェクトを生成
        GameObject obj_crash = GameObject.Instantiate(this.gachaHitEffect);
        obj_crash.transform.position = this.transform.position;

        // 2.5f経過後エフェクトを削除
        this.WaitAfterExec(2.5f, () =>
        {
            GameObject.Destroy(obj_crash);
        });

        // 花火音発生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.FIREWORKS_EXPLO);
    }

    public float CalcForecastPosX(float _posZ)
    {
        // Returns 0 instead of dividing by a zero z component below.
        if (rigid.velocity.z == 0)
            return 0;

        var vec = rigid.velocity.normalized;
        var dis = Mathf.Abs(_posZ - transform.position.z);

        // Projects along a straight line without gravity. Example: ball at x 1, z 0, velocity (3,
        // 0, 4) normalizes to (0.6, 0, 0.8); for _posZ 2 the distance 2 / 0.8 = 2.5 times 0.6
        // gives 1.5, so the result is 2.5.
        return transform.position.x + Mathf.Abs(dis / vec.z) * vec.x;
    }
}
