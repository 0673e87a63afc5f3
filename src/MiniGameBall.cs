/*
 * Drives the ball in the ping-pong boss minigame. Unity collision callbacks count table bounces
 * and settle the point, and racket code calls SetRacketHit to record the last hitter and restart
 * the bounce count. Update places the desk shadow, floor shadow and bounce-marker offset from the
 * ball's local position each frame. FixedUpdate keeps a velocity history that the panel-hit
 * coroutine reads to relaunch the ball at half speed after a short freeze. Init (also run from
 * Awake) and ResetScene restore the shared flags. FrameHit and the coroutine mark the ball dead,
 * and hitEnable gates both collisions and racket hits.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ミニゲームboss戦 玉
/// </summary>
public class MiniGameBall : MonoBehaviour {
    /// <summary>ミニゲーム用</summary>
    [SerializeField, Header("シーン")] private Scene_MiniGame sceneMiniGame = null;

    /// <summary>影</summary>
    [SerializeField, Header("影レンダラ")] private Renderer rendererShadow = null;

    /// <summary>床影</summary>
    [SerializeField, Header("床影レンダラ")] private Renderer rendererFloorShadow = null;

    /// <summary>バウンド表示用</summary>
    [SerializeField, Header("バウンド位置用板ポリ")] private Transform boundPoint = null;

    /// <summary>リジッドボディ</summary>
    [SerializeField, Header("リジッドボディ")] private Rigidbody rigid = null;

    /// <summary>ボールレンダラー</summary>
    [SerializeField, Header("メッシュレンダラー")] private MeshRenderer ballRenderer = null;

    /// <summary>スマッシュエフェクト</summary>
    [SerializeField, Header("スマッシュエフェクト")] private GameObject smashEffect = null;

    /// <summary>トレイルエフェクト</summary>
    [SerializeField, Header("トレイルエフェクト")] private GameObject trailEffect = null;

    /// <summary>パネルヒットエフェクト</summary>
    [SerializeField, Header("パネルヒットエフェクト")]
    private GameObject panelHitEffect = null;

    /// <summary>フレームヒットエフェクト</summary>
    [SerializeField, Header("フレームヒットエフェクト")]
    private GameObject frameHitEffect = null;

    /// <summary>ボールの大きさ</summary>
    public readonly float BALL_RAD = 0.01f;

    /// <summary>影の移動範囲</summary>
    private readonly Vector3 SHADOW_AREA = new Vector3(2.55f, 0f, 3.555f);

    /// <summary>影の移動範囲</summary>
    private readonly Vector3 SHADOW_LIMIT_AREA = new Vector3(2.43f, 0f, 3.435f);

    /// <summary>バウンド位置の範囲</summary>
    private readonly Vector3 BOUND_LIMIT_AREA = new Vector3(2.34f, 0f, 3.335f);

    /// <summary>影の大きさ</summary>
    /// <value>The shadow radius.</value>
    private readonly float SHADOW_RAD = 0.12f;

    /// <summary>影の大きさ(卓球台幅)</summary>
    /// <value>The shadow desk width.</value>
    private readonly float SHADOW_DESK_WIDTH = 2.37f;

    /// <summary>影の大きさ(卓球台高さ)</summary>
    /// <value>The shadow desk height.</value>
    private readonly float SHADOW_DESK_HEIGHT = 3.35f;

    /// <summary>影のオフセット</summary>
    private Vector2 shadowOffset = Vector2.zero;

    /// <summary>前フレームの速度</summary>
    private Vector3 befVelocity;

    /// <summary>前前フレームの速度</summary>
    private Vector3 befBefVelocity;

    /// <summary>バウンド位置表示用レンダラー</summary>
    private MeshRenderer boundPointMeshRenderer;

    /// <summary>
    /// Filled lazily by SetColor and SetAlpha from this object's MeshRenderer. Unity's .material
    /// gives the renderer its own instance, so color changes affect only this ball.
    /// </summary>
    private Material mat;

    /// <summary>
    /// マテリアル.
    /// </summary>
    /// <value>mat.</value>
    public Material Mat {
        get { return mat; }

        set { mat = value; }
    }

    /// <summary>最後に触れたラケット番号</summary>
    private int lastTouchRacktNo = 1;

    /// <summary>バウンド位置のラケット番号</summary>
    private int boundPosRacket = -1;

    /// <summary>
    /// ボールの色.
    /// </summary>
    private Color baseBallColor = Color.white;

    /// <summary>
    /// アウトラインの色.
    /// </summary>
    private Color baseOutLineColor = Color.black;

    /// <summary>
    /// トレイルレンダラー.
    /// </summary>
    private TrailRenderer[] arrayTrail = new TrailRenderer[2];

    /// <summary>
    /// バウンドカウント.
    /// </summary>
    private int boundCnt;

    /// <summary>
    /// リジッド.
    /// </summary>
    /// <value>リジッド.</value>
    public Rigidbody Rigid {
        get { return rigid; }

        set { rigid = value; }
    }

    /// <summary>
    /// ボールレンダラー.
    /// </summary>
    /// <value>メッシュレンダラー.</value>
    public MeshRenderer BallRenderer {
        get { return ballRenderer; }

        set { ballRenderer = value; }
    }

    /// <summary>
    /// バウンドカウント.
    /// </summary>
    /// <value>The bound count.</value>
    public int BoundCnet {
        get { return boundCnt; }

        set { boundCnt = value; }
    }

    /// <summary>最初のサーブをみているか</summary>
    private bool isCheckServe;

    /// <summary>最初のサーブをみているか</summary>
    public bool IsCheckServe {
        get { return isCheckServe; }
    }

    private bool isServeBound;

    /// <summary>判定したか</summary>
    private bool isPointConfirmed;

    /// <summary>
    /// Set by Standby. While true, the first table contact settles the point instead of counting a
    /// bounce.
    /// </summary>
    private bool isToss;

    /// <summary>
    /// 有効フラグ(強ヒット時に一瞬だけ使って無効にする.消すタイミングは強ヒットになった時.
    /// </summary>
    public bool hitEnable = true;

    /// <summary>
    /// ネットにあたっているかどうか.
    /// </summary>
    private bool isNet;

    /// <summary>
    /// ボールが死んだら再利用しなくなる.
    /// </summary>
    public bool isDead = false;

    /// <summary>スマッシュしているか</summary>
    public bool IsSmash { get; set; }

    /// <summary>
    /// Set by a panel hit and cleared only by ResetScene. Until then it blocks repeat panel effects
    /// and frame-hit effects.
    /// </summary>
    private bool nowDelayPanelHit = false;

    /// <summary>
    /// 開始位置.
    /// </summary>
    public static readonly Vector3 POS_DEFAULT = new Vector3(10f, 8.2f, -3.44f);

    /// <summary>
    /// ボールの色タイプ.
    /// </summary>
    public enum ColorType {

        /// <summary>
        /// 通常.
        /// </summary>
        Normal,

        /// <summary>
        /// BOSS.
        /// </summary>
        Boss,
    }

    /// <summary>
    /// The whole handler is skipped while hitEnable is false. After a racket hit or a net contact,
    /// no bounce is counted until another caller sets hitEnable true again.
    /// </summary>
    void OnCollisionEnter(Collision _col) {
        if (!hitEnable) {
            return;
        }

        // The match is a substring test, so any collider whose name contains "net" stops further
        // collision handling for this ball.
        if (_col.transform.name.Contains("net")) {
            hitEnable = false;
            isNet = true;
            CreateCrashEffect();
        }

        if (_col.transform.name.Contains("fbx_Desk")) {
            // 盤面に当たった

            if (isToss) {
                // A toss serve ends at its first table contact, without moving the marker or
                // counting a bounce.
                isPointConfirmed = true;
                return;
            }

            // The marker is clamped into BOUND_LIMIT_AREA, so an edge hit at x = 2.5 puts the
            // marker at x = 2.34, still on the table.
            boundPoint.SetLocalPositionX(Mathf.Clamp(transform.localPosition.x, -BOUND_LIMIT_AREA.x, BOUND_LIMIT_AREA.x));
            boundPoint.SetLocalPositionZ(Mathf.Clamp(transform.localPosition.z, -BOUND_LIMIT_AREA.z, BOUND_LIMIT_AREA.z));

            boundPoint.GetComponent<BoundPoint>().SetWave();
            // shadowOffset comes from the latest Update, so the marker texture shifts near the
            // table edges the same way as the shadow.
            boundPointMeshRenderer.material.mainTextureOffset = shadowOffset;
            boundPointMeshRenderer.enabled = true;

            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_BOUND);

            // SetRacketHit and Init reset this to 0. A second table contact with no racket hit in
            // between makes the count 2 and settles the point.
            boundCnt++;

            // 2回バウンドした場合
            if (boundCnt > 1) {
                isPointConfirmed = true;
            }
        }
    }

    /// <summary>
    /// Any trigger whose name contains "PointChecker" settles the point; a point already settled
    /// stays settled.
    /// </summary>
    void OnTriggerEnter(Collider _col) {
        if (_col.transform.name.Contains("PointChecker")) {
            if (!isPointConfirmed) {
                isPointConfirmed = true;
            }
        }
    }

    /// <summary>
    /// ラケット0 or ラケット1とあたった時に呼ばれるとします.
    /// サーブのときは0番
    /// </summary>
    public void SetRacketHit(int _racket_no, bool _is_serve = false) {
        // Only one racket hit is accepted per enable, because a hit clears hitEnable below.
        if (!hitEnable) {
            return;
        }

        // A serve skips these checks. On a return, the point is settled if the same racket hits
        // twice in a row, or if the ball has not bounced since the last hit (boundCnt 0). For
        // example, racket 1 hitting after racket 0 with boundCnt 1 keeps the rally going.
        if (!_is_serve) {
            // 2回連続で同じラケットで打つまたは、返してない
            if (lastTouchRacktNo == _racket_no || boundCnt <= 0) {
                lastTouchRacktNo = _racket_no;
                isPointConfirmed = true;
            }
        }

        // Zeroing boundCnt makes the next table contact count as the first bounce on the other
        // side.
        hitEnable = false;
        lastTouchRacktNo = _racket_no;
        boundCnt = 0;
        isServeBound = false;
        smashEffect.SetActive(false);
    }

    /// <summary>
    /// Sets the smash effect.
    /// </summary>
    /// <param name="_flg">If set to <c>true</c> flg.</param>
    public void SetSmashEffect(bool _flg) {
        smashEffect.SetActive(_flg);
    }

    /// <summary>
    /// Sets the trail effect.
    /// </summary>
    /// <param name="_flg">If set to <c>true</c> flg.</param>
    public void SetTrailEffect(bool _flg) {
        trailEffect.SetActive(_flg);
    }

    /// <summary>
    /// Sets the color of the trail.
    /// </summary>
    /// <param name="_color_type_front">Color type front.</param>
    /// <param name="_color_type_back">Color type back.</param>
    public void SetTrailColor(GameDataParams.BallTrailColorType _color_type_front,
        GameDataParams.BallTrailColorType _color_type_back) {
    }

    /// <summary>
    /// _racket_no must be 0 or 1: arrayTrail has two slots, and 1 - _racket_no addresses the other
    /// one. The hitter's trail is shown by giving it a width, and the other trail is hidden by
    /// setting its width to 0.
    /// </summary>
    public void ChangeTrailColor(int _racket_no) {
        arrayTrail[_racket_no].startWidth = 0.15f;
        arrayTrail[_racket_no].endWidth = 0.05f;

        arrayTrail[1 - _racket_no].startWidth = 0;
        arrayTrail[1 - _racket_no].endWidth = 0;
    }

    /// <summary>
    /// Sets the color.
    /// </summary>
    /// <param name="_color_type">Color type.</param>
    public void SetColor(MiniGameBall.ColorType _color_type = ColorType.Normal) {
        // The chosen color is kept in baseBallColor so that SetAlpha can reuse its RGB.
        switch (_color_type) {
            case MiniGameBall.ColorType.Normal:
                baseBallColor = Color.white;
                break;
            case MiniGameBall.ColorType.Boss:
                baseBallColor = new Color(1f, 0.47f, 0f, 1f);
                break;
        }

        // SetAlpha fills the same cache, so either method can run first.
        if (mat == null) {
            mat = GetComponent<MeshRenderer>().material;
        }

        mat.SetColor("_Color", baseBallColor);
    }

    /// <summary>
    /// Keeps the stored RGB of both the ball and its outline, and switches alpha between 1 and 0.5.
    /// The material must expose "_Color" and "_OutlineColor".
    /// </summary>
    public void SetAlpha(bool _is_enable) {
        if (mat == null) {
            mat = GetComponent<MeshRenderer>().material;
        }

        if (_is_enable) {
            mat.SetColor("_Color", new Color(baseBallColor.r, baseBallColor.g, baseBallColor.b, 1f));
            mat.SetColor("_OutlineColor",
                new Color(baseOutLineColor.r, baseOutLineColor.g, baseOutLineColor.b, 1f));
        } else {
            mat.SetColor("_Color", new Color(baseBallColor.r, baseBallColor.g, baseBallColor.b, 0.5f));
            mat.SetColor("_OutlineColor",
                new Color(baseOutLineColor.r, baseOutLineColor.g, baseOutLineColor.b, 0.5f));
        }
    }

    /// <summary>
    /// 待機にする(最初のサーブ).
    /// </summary>
    public void Standby(bool _is_toss_serve = false) {
        // Null trail slots are skipped; each present trail gets a 0.75 s lifetime.
        for (int i = 0; i < arrayTrail.Length; i++) {
            if (arrayTrail[i] != null) {
                arrayTrail[i].time = 0.75f;
            }
        }

        Rigid.useGravity = true;
        isToss = _is_toss_serve;
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Init() {
        // Puts the ball at POS_DEFAULT with no motion and clears the rally flags. hitEnable and
        // isDead are left unchanged.
        Rigid.useGravity = true;
        Rigid.velocity = Vector3.zero;
        Rigid.angularVelocity = Vector3.zero;
        transform.localPosition = POS_DEFAULT;
        boundCnt = 0;
        isCheckServe = true;
        isPointConfirmed = false;
        isToss = false;
        isNet = false;
        isServeBound = false;
        boundPosRacket = -1;
        IsSmash = false;
        smashEffect.SetActive(false);
    }

    /// <summary>
    /// クラッシュエフェクトを作る.
    /// </summary>
    void CreateCrashEffect() {
    }

    void Update() {
        shadowOffset = Vector2.zero;

        // 奥行き影表示距離
        if (SHADOW_AREA.z - SHADOW_RAD < Mathf.Abs(transform.localPosition.z)) {
            // The threshold SHADOW_AREA.z - SHADOW_RAD is 3.435, the same as SHADOW_LIMIT_AREA.z.
            // Past it, the offset grows by the overshoot divided by SHADOW_RAD, and its sign is
            // opposite to z. For example, z = 3.495 gives 0.06 / 0.12 = 0.5, signed -0.5.
            float temp_pos = SHADOW_LIMIT_AREA.z - Mathf.Abs(transform.localPosition.z);
            float tt = Mathf.Clamp(Mathf.Abs(temp_pos) / SHADOW_RAD, 0f, 1f) *
                       Mathf.Sign(-transform.localPosition.z);
            shadowOffset.y = tt;
        }

        // 横軸影表示距離
        if (SHADOW_AREA.x - SHADOW_RAD < Mathf.Abs(transform.localPosition.x)) {
            // The same rule applies on x, where the threshold 2.55 - 0.12 equals 2.43. For
            // example, x = -2.49 gives an offset of +0.5.
            float temp_pos = SHADOW_LIMIT_AREA.x - Mathf.Abs(transform.localPosition.x);
            float tt2 = Mathf.Clamp(Mathf.Abs(temp_pos) / SHADOW_RAD, 0f, 1f) *
                        Mathf.Sign(-transform.localPosition.x);
            shadowOffset.x = tt2;
        }

        // ボールの大きさ
        float scaleSize = 7.5f;
        // The scale is forced to 7.5 on every axis each frame, overriding any other change to it.
        transform.SetLocalScale(scaleSize, scaleSize, scaleSize);

        // 影
        float shadowPosX = 0f;
        float shadowPosZ = 0f;

        // 卓球台縦軸の影
        if (transform.localPosition.x > 0f) {
            // Inside the table width the shift is 0. Past the edge it pulls the shadow back by at
            // most 1 unit, so x = 2.87 puts the shadow at 2.37 and x = 4 puts it at 3.
            shadowPosX = Mathf.Clamp(SHADOW_DESK_WIDTH - transform.localPosition.x, -1f, 0f);
        } else {
            shadowPosX = Mathf.Clamp(-SHADOW_DESK_WIDTH - transform.localPosition.x, 0f, 1f);
        }

        // 卓球台横軸の影
        if (transform.localPosition.z > 0f) {
            shadowPosZ = Mathf.Clamp(SHADOW_DESK_HEIGHT - transform.localPosition.z, -1f, 0f);
        } else {
            shadowPosZ = Mathf.Clamp(-SHADOW_DESK_HEIGHT - transform.localPosition.z, 0f, 1f);
        }

        rendererShadow.transform.SetLocalPositionX(transform.localPosition.x + shadowPosX);
        rendererShadow.transform.SetLocalPositionZ(transform.localPosition.z + shadowPosZ);

        // 卓球台内なら床に影を写さない
        if (transform.localPosition.x > SHADOW_DESK_WIDTH ||
            transform.localPosition.x < -SHADOW_DESK_WIDTH ||
            transform.localPosition.z > SHADOW_DESK_HEIGHT ||
            transform.localPosition.z < -SHADOW_DESK_HEIGHT) {
            // Off the table, the floor shadow follows the ball; over the table, it is parked at
            // the local origin.
            rendererFloorShadow.transform.SetLocalPositionX(transform.localPosition.x);
            rendererFloorShadow.transform.SetLocalPositionZ(transform.localPosition.z);
        } else {
            rendererFloorShadow.transform.SetLocalPositionX(0);
            rendererFloorShadow.transform.SetLocalPositionZ(0);
        }

        // 2Dアニメシャドウの表示用
        // 卓球台縦軸の影
        if (transform.localPosition.x > 0f) {
            // Here the overshoot is scaled by 5, so the texture offset reaches ±1 at 0.2 units
            // past the edge. For example, x = 2.47 gives -0.5.
            shadowPosX = Mathf.Clamp(
                (SHADOW_DESK_WIDTH - transform.localPosition.x) * 5f, -1f, 0f);
        } else {
            shadowPosX = Mathf.Clamp(
                (-SHADOW_DESK_WIDTH - transform.localPosition.x) * 5f, 0f, 1f);
        }

        // 卓球台横軸の影
        if (transform.localPosition.z > 0f) {
            shadowPosZ = Mathf.Clamp(
                (SHADOW_DESK_HEIGHT - transform.localPosition.z) * 5f, -1f, 0f);
        } else {
            shadowPosZ = Mathf.Clamp(
                (-SHADOW_DESK_HEIGHT - transform.localPosition.z) * 5f, 0f, 1f);
        }

        rendererShadow.material.SetTextureOffset("_MainTex", new Vector2(shadowPosX, shadowPosZ));

        // スマッシュ判定
        if (transform.localPosition.y >= 7.7f) {
            // IsSmash latches true at a local height of 7.7 or more, and stays true until Init
            // clears it.
            IsSmash = true;
        }
    }

    void FixedUpdate() {
        // Runs once per physics step, so befVelocity holds the velocity recorded at the last step
        // when DelayPanelHit reads it.
        befBefVelocity = befVelocity;
        befVelocity = Rigid.velocity;
    }

    void Awake() {
        shadowOffset = Vector2.zero;
        // boundPoint must carry a MeshRenderer, because the bounce code in OnCollisionEnter uses
        // this cached renderer.
        boundPointMeshRenderer = boundPoint.GetComponent<MeshRenderer>();
        baseBallColor = Color.white;
        baseOutLineColor = Color.black;

        Init();
    }

    /// <summary>
    /// Prepares the ball for reuse. It re-enables the renderers, collider and physics, clears
    /// isDead and nowDelayPanelHit, deactivates the ball, and moves the ball and both shadows 100
    /// units further along world x on each call.
    /// </summary>
    public void ResetScene() {
        rendererShadow.enabled = true;
        rendererShadow.transform.position += Vector3.right * 100f;
        rendererFloorShadow.enabled = true;
        rendererFloorShadow.transform.position += Vector3.right * 100f;
        Rigid.isKinematic = false;
        BallRenderer.enabled = true;
        nowDelayPanelHit = false;
        isDead = false;

        gameObject.GetComponent<Collider>().enabled = true;
        gameObject.SetActive(false);
        transform.position += Vector3.right * 100f;
    }

    /// <summary>
    /// The effect and sound play only for a live ball that is not in a panel hit. The ball is
    /// marked dead in every case.
    /// </summary>
    public void FrameHit() {
        if (!isDead) {
            if (!nowDelayPanelHit) {
                Instantiate(frameHitEffect, transform.position, Quaternion.identity);
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.FRAME_HIT);
            }
        }

        isDead = true;
    }

    /// <summary>
    /// Only one panel hit is accepted per ResetScene. The scene's frame colliders are disabled
    /// before the coroutine starts.
    /// </summary>
    public void PanelHit() {
        if (!nowDelayPanelHit) {
            Instantiate(panelHitEffect, transform.position, Quaternion.identity);
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.PANEL_HIT);
            nowDelayPanelHit = true;
            sceneMiniGame.FrameCollidersSetEnabled(false);
            StartCoroutine(DelayPanelHit());
        }
    }

    private IEnumerator DelayPanelHit() {
        // Takes half of the recorded velocity before the freeze zeroes it, so (0, 0, -8) resumes
        // as (0, 0, -4).
        var vel = befVelocity / 2;
        float timer = 0f;
        // Velocity is zeroed every frame for about 0.15 s, so gravity cannot build up speed during
        // the hold.
        while (timer < 0.15f) {
            Rigid.velocity = Vector3.zero;
            timer += Time.deltaTime;
            yield return null;
        }

        Rigid.velocity = vel;
        // smashEffect needs at least three children. They are switched off for 0.1 s and back on,
        // then the parent is hidden.
        smashEffect.transform.GetChild(0).gameObject.SetActive(false);
        smashEffect.transform.GetChild(1).gameObject.SetActive(false);
        smashEffect.transform.GetChild(2).gameObject.SetActive(false);
        yield return new WaitForSeconds(0.1f);
        smashEffect.transform.GetChild(0).gameObject.SetActive(true);
        smashEffect.transform.GetChild(1).gameObject.SetActive(true);
        smashEffect.transform.GetChild(2).gameObject.SetActive(true);
        smashEffect.SetActive(false);

        // The ball stays alive for 1 s after resuming, then it is marked dead.
        yield return new WaitForSeconds(1);
        isDead = true;
    }

    /// <summary>
    /// プレイヤーの位置から予測位置を取る
    /// </summary>
    public float CalcForecastPosX(float _posZ) {
        // Projects x along the current velocity direction onto the plane z = _posZ, ignoring
        // gravity. It returns 0 when there is no z motion, which avoids dividing by zero. For
        // example, a ball at x = 1, z = 0 moving (1, 0, 2) with _posZ = 4 gives 1 + 4 / 0.894 ×
        // 0.447 = 3.
        if (rigid.velocity.z == 0f) {
            // おかしいので適当な値を返す
            return 0f;
        }

        Vector3 velocity_dir = rigid.velocity.normalized;

        float length = Mathf.Abs(_posZ - transform.position.z);
        // Because both distances are absolute values, the result is the same whether _posZ lies
        // ahead of the ball or behind it.
        float calc_x = transform.position.x + Mathf.Abs(length / velocity_dir.z) * velocity_dir.x;

        return calc_x;
    }
}
