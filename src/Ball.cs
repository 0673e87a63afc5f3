/*
 * Simulates a ball that is served and returned over a desk with a net, and judges points from
 * where and how often it bounces. Setup has an order: SetTrailColor must fill the trail array, and
 * Init must record defPos before SetServeSetting, or defPos is zero. SetServeSetting freezes the
 * ball at the server's spot, Standby turns gravity on, and SetRacketHit marks each hit.
 * UpdateMethod is called from outside every frame and runs timers, shadows, scale, outline, smash
 * readiness and the slice force. The collision and trigger callbacks share boundCnt, isCheckServe,
 * isShotServe and isPointConfirmed with OutArea; once isPointConfirmed is set, nothing more is
 * scored until SetServeSetting clears it.
 */
using UnityEngine;

public class Ball : MonoBehaviourExtension
{
    public enum ColorType { Normal, Boss }

    [SerializeField] [Header("影レンダラ")] private Renderer rendererShadow;
    /// <summary>
    /// Floor shadow: it follows the ball while the ball is off the desk, and UpdateMethod parks it
    /// at the desk's position while the ball is over any desk collider.
    /// </summary>
    [SerializeField][Header("床影レンダラ")] private Renderer rendererFloorShadow;
    [SerializeField] [Header("リジッドボディ")] private Rigidbody rigid;
    [SerializeField] [Header("スマッシュエフェクト")] private GameObject smashEffect;
    [SerializeField] [Header("スーパーショットエフェクト")] private SuperMoveEffect superEffect;

	public Rigidbody Rigid { get { return rigid; } set { rigid = value; } }

    private Material mat;
    public Material Mat { get { return mat; } set { mat = value; } }

    /// <summary>
    /// Index, 0 or 1, of the racket that last struck the ball. 1 - lastTouchRacketNo is the
    /// opponent, and the value also indexes arrayTrail.
    /// </summary>
    private int lastTouchRacketNo;

    private Color baseBallColor = Color.white;
    private Color baseOutLineColor = Color.black;

    /// <summary>
    /// Desk bounces since the last serve setup or racket hit; OnCollisionEnter increments it and
    /// the point rules read it.
    /// </summary>
    private int boundCnt = 0;
    public int BoundCnt { get { return boundCnt; } set { boundCnt = value; } }

    /// <summary>
    /// True from serve setup until the serve lands in the service court without touching the net;
    /// while true, out-of-area results are serve faults instead of rally points.
    /// </summary>
    private bool isCheckServe = false;
    public bool IsCheckServe { get { return isCheckServe; } }

    /// <summary>
    /// Set every frame by UpdateMethod and forced false while gravity is off or the serve is still
    /// being checked.
    /// </summary>
    public bool IsSmashReady { get; set; }
    public bool IsSmash { get { return smashEffect.activeSelf; } }
    public bool IsSuper { get { return superEffect.IsShow; } }
    public int LastTouchRacketNo { get { return lastTouchRacketNo; } set { lastTouchRacketNo = value; } }
    public bool IsPointConfirmed { get { return isPointConfirmed; } }
    public bool IsFirstServe { get { return isFirstServe; } }
    public bool IsNet { get { return isNet; } }

    /// <summary>
    /// Two trails filled by SetTrailColor, index 0 from the front colour and index 1 from the back
    /// colour, and picked per racket by ChangeTrailColor. The other trail methods index into it, so
    /// SetTrailColor must run first.
    /// </summary>
    private TrailRenderer[] arrayTrail = new TrailRenderer[2];

    /// <summary>
    /// Defaults only; Awake recomputes both from the collider.
    /// </summary>
    private float ballRad = 0.05f;
    private float ballSize = 0.1f;
    public float ReceiveMoveTime { get { return receiveMoveTime; } set { receiveMoveTime = value; } }
    public float BallSize { get { return ballSize; } }

    private Vector3 defPos;
    public Vector3 DefPos { get { return defPos; } }

    public readonly float TRAIL_TIME = 0.6f;

    /// <summary>
    /// False until the first SetRacketHit after serve setup; no collision or trigger scoring
    /// happens before that.
    /// </summary>
    private bool isShotServe = false;
    private bool isFirstServe = false;
    private bool isPointConfirmed = false;
    /// <summary>
    /// Set by Standby for a toss serve; it suppresses desk bounce effects and drives the red toss
    /// outline in UpdateMethod.
    /// </summary>
    private bool isToss = false;
    private bool isNet = false;

    /// <summary>
    /// Predicted landing point, written from outside and on leaving the net; the slice curve steers
    /// toward it.
    /// </summary>
    private Vector3 forecastDropPos;
    public Vector3 ForecastDropPos { get { return forecastDropPos; } set { forecastDropPos = value; } }

    private float forecastDropTime;
    public float ForecastDropTime { get { return forecastDropTime; } set { forecastDropTime = value; } }

    /// <summary>
    /// Slice curve state, set up on the first super frame before a bounce and reset after a bounce,
    /// a racket hit or serve setup.
    /// </summary>
    protected bool isCurveStart = false;
    protected bool isReturnCurvePrev = false;
    protected bool isReturnCurve = false;
    protected float curvePer = 0f;
    protected float curvePerPrev = 0f;
    protected Vector3 curveStartPos;
    /// <summary>
    /// Countdown started by a bounce effect; while it is positive, OnCollisionEnter drops the
    /// contact entirely, scoring included.
    /// </summary>
    private float boundDelayTime = 0f;

    /// <summary>
    /// Scale at serve setup; the height scaling in UpdateMethod multiplies this value.
    /// </summary>
    private Vector3 defScale;

    [SerializeField] [Header("コライダー")] private SphereCollider collider = null;
    private float radius = 0f;

    private GameDataParams.SuperShotType superShotType = GameDataParams.SuperShotType.COUNTER;

    /// <summary>
    /// Seconds since serve setup, accumulated in UpdateMethod.
    /// </summary>
    private float receiveMoveTime = 0f;

    /// <summary>
    /// Seconds left before a shot that nothing has judged gives the hitter the point.
    /// </summary>
    private float stopTime = 0f;

    private void Awake()
    {
        // Uses localScale.x only, so uniform scale is assumed; a collider radius of 0.5 at scale
        // 0.1 gives ballRad 0.05 and ballSize 0.1.
        ballRad = collider.radius * transform.localScale.x;
        ballSize = ballRad * 2f;
    }

    public void Init()
    {
        // Must run before SetServeSetting, which takes the serve height and side from defPos.
        defPos = transform.localPosition;
        radius = collider.radius * transform.lossyScale.x;
    }

    public void SetServeSetting(bool _isFirstServe = true)
    {
        // Zeroing trail time stops a streak being drawn as the ball jumps to the serve spot;
        // arrayTrail must already be filled.
        for (int i = 0; i < arrayTrail.Length; ++i)
        {
            arrayTrail[i].time = 0f;
        }

        // With gravity off the ball hangs in place, and OnCollisionEnter ignores every contact
        // until Standby turns gravity back on.
        Rigid.useGravity = false;
        Rigid.velocity = Vector3.zero;
        Rigid.angularVelocity = Vector3.zero;

        // x is the server racket's offset, signed by its facing and passed through ClampServeArea.
        // z is defPos.z flipped to the server's side, so defPos.z 1.2 with forward.z -1 gives z
        // -1.2.
        transform.SetLocalPosition(CAC.MRM.ServeRacket.ClampServeArea((CAC.MRM.ServeRacket.transform.localPosition.x - CAC.MRM.ServeRacket.servePosOffset.x) * CAC.MRM.ServeRacket.transform.forward.z, CAC.MRM.ServeRacket.ServePos),
                                   defPos.y,
                                   defPos.z * Mathf.Sign(CAC.MRM.ServeRacket.transform.forward.z));

        // Clears all rally state, isPointConfirmed included, so scoring can happen again.
        boundCnt = 0;
        isCheckServe = true;
        isShotServe = false;
        isFirstServe = _isFirstServe;
        isPointConfirmed = false;
        isCurveStart = false;
        isToss = false;
        isNet = false;
        IsSmashReady = false;

        smashEffect.SetActive(false);
        superEffect.Hide();

        // Captured here so the height scaling in UpdateMethod starts from the scale at this
        // moment.
        defScale = transform.localScale;

        // Sets half alpha; SetAlpha also fetches the material if it is still null, which the next
        // line relies on.
        SetAlpha(false);
        mat.SetFloat("_Outline", 0.045f);

        receiveMoveTime = 0f;
	}

    public void SetRacketHit(int _racket_no, bool _is_serve = false)
    {
        // If the ball's bottom is at or below the surface anchor, it is lifted to 1.2 ball sizes
        // above it; with ballSize 0.1 and anchor y 0.76 the ball ends at y 0.88.
        if (transform.position.y - ballSize <= CAC.MFM.SurfaceAnchor.position.y)
        {
            transform.SetPositionY(CAC.MFM.SurfaceAnchor.position.y + (ballSize * 1.2f));
        }

        // Bounce count and curve start are reset so later bounces are judged from this hit.
        // isCheckServe is left alone, so a serve stays under serve rules.
        lastTouchRacketNo = _racket_no;
        boundCnt = 0;
        isCurveStart = false;
        isNet = false;

        mat.SetFloat("_Outline", 0.045f);
        mat.SetColor("_OutlineColor", baseOutLineColor);
        smashEffect.SetActive(false);
        superEffect.Hide();

        // Enables scoring in the collision and trigger callbacks.
        isShotServe = true;

        // Restarts the 5 second countdown in UpdateMethod; if no point is confirmed by then, the
        // hitter scores.
        stopTime = 5f;
    }

    public void SetSmashEffect()
    {
        // Trails are hidden while the smash effect shows; IsSmash reads whether this effect object
        // is active.
        DisableTrail();
        smashEffect.SetActive(true);
    }

    public void SetSuperShot(GameDataParams.SuperShotType _type)
    {
        // The stored type drives the slice force in UpdateMethod, the drop handling in
        // OnCollisionEnter and CheckSuperShotType; calling SetSuperEffect alone changes only the
        // visuals.
        superShotType = _type;

        SetSuperEffect(superShotType);
    }

    public void SetSuperEffect(GameDataParams.SuperShotType _type)
    {
        DisableTrail();
        superEffect.ChangeColor(_type);
        superEffect.Show();
    }

    public void SetTrailColor(GameDataParams.BallTrailColorType _color_type_front, GameDataParams.BallTrailColorType _color_type_back)
	{
        // Old trail objects are destroyed before new ones are made, so repeated calls still leave
        // exactly two trails.
        for(int i = 0; i < arrayTrail.Length; ++i)
        {
            if(arrayTrail[i] != null)
            {
                Destroy(arrayTrail[i].gameObject);
            }
        }

        // The prefab path ends in the enum's integer, so value 2 loads Trail/Trail_2. The trail is
        // parented to the ball and starts with zero width and time, hidden until ChangeTrailColor.
        arrayTrail[0] = (Instantiate(Resources.Load("Trail/Trail_" + (int)_color_type_front), transform.position, Quaternion.identity, transform) as GameObject).GetComponent<TrailRenderer>();
		arrayTrail[0].startWidth = 0f;
		arrayTrail[0].endWidth = 0f;
		arrayTrail[0].time = 0f;

		arrayTrail[1] = (Instantiate(Resources.Load("Trail/Trail_" + (int)_color_type_back), transform.position, Quaternion.identity, transform) as GameObject).GetComponent<TrailRenderer>();
		arrayTrail[1].startWidth = 0f;
		arrayTrail[1].endWidth = 0f;
		arrayTrail[1].time = 0f;
	}

	public void DisableTrail()
    {
		// Only widths are zeroed; trail time keeps its value.
		arrayTrail[0].startWidth = 0f;
		arrayTrail[0].endWidth = 0f;
		arrayTrail[1].startWidth = 0f;
		arrayTrail[1].endWidth = 0f;
	}

	public void ChangeTrailColor(int _racket_no)
    {
		// _racket_no must be 0 or 1. That trail is shown and trail 1 - _racket_no is hidden, so
		// passing 1 shows index 1 and clears index 0.
		arrayTrail[_racket_no].startWidth = 0.15f;
		arrayTrail[_racket_no].endWidth = 0.05f;
		arrayTrail[_racket_no].time = TRAIL_TIME;

		arrayTrail[1 - _racket_no].startWidth = 0f;
		arrayTrail[1 - _racket_no].endWidth = 0f;
		arrayTrail[1 - _racket_no].time = 0f;
	}

	public void SetColor(ColorType _color_type = ColorType.Normal)
    {
        // Renderer.material gives this renderer its own material instance, which is fetched once
        // and cached in mat.
        if (mat == null)
        {
            mat = GetComponent<MeshRenderer>().material;
        }

        switch (_color_type)
        {
            case ColorType.Normal:
                baseBallColor = Color.white;
                break;

            case ColorType.Boss:
                baseBallColor = Color.white;
                break;
        }

        // SetAlpha(false) just after this rewrites _Color with alpha 0.5, so the ball ends
        // semi-transparent.
        mat.SetColor("_Color", baseBallColor);

        SetAlpha(false);
    }

    public void SetAlpha(bool _is_enable)
    {
        if(mat == null)
        {
            mat = GetComponent<MeshRenderer>().material;
        }

        // Only alpha changes, 1 when enabled and 0.5 otherwise, on both the body and outline
        // colours; the stored RGB is kept.
        if (_is_enable)
        {
            mat.SetColor("_Color", new Color(baseBallColor.r, baseBallColor.g, baseBallColor.b, 1f));
            mat.SetColor("_OutlineColor", new Color(baseOutLineColor.r, baseOutLineColor.g, baseOutLineColor.b, 1f));
        }
        else
        {
            mat.SetColor("_Color", new Color(baseBallColor.r, baseBallColor.g, baseBallColor.b, 0.5f));
            mat.SetColor("_OutlineColor", new Color(baseOutLineColor.r, baseOutLineColor.g, baseOutLineColor.b, 0.5f));
        }
	}

	public void Standby(bool _is_toss_serve = false)
    {
        for (int i = 0; i < arrayTrail.Length; ++i)
        {
            // Trails get time 0.75 here, longer than the TRAIL_TIME that ChangeTrailColor sets.
            arrayTrail[i].time = 0.75f;
        }

        // Turning gravity on releases the ball and lets OnCollisionEnter process contacts.
        Rigid.useGravity = true;

		isToss = _is_toss_serve;
    }

    private void CreateCrashEffect()
    {
        // Parented under the effect root; the callback given to WaitAfterExec with 0.5 destroys
        // it.
        GameObject obj_crash = Instantiate(Resources.Load(ResourceName.EFFECT_CRASH_WAVE), transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

        WaitAfterExec(0.5f, () =>
        {
            Destroy(obj_crash);
        });
    }

    private void CreateBoundEffect()
    {
        // Smash and super shots get the stronger wave effect on a bounce.
        if (IsSmash || IsSuper)
        {
            Instantiate(Resources.Load(ResourceName.EFFECT_SMASH_WAVE), transform.position, Quaternion.identity, CAC.LM.RootEffect);
        }
        else
        {
            Instantiate(Resources.Load(ResourceName.EFFECT_WAVE), transform.position, Quaternion.identity, CAC.LM.RootEffect);
        }
    }

    public void UpdateMethod()
    {
        // Bounce debounce countdown that OnCollisionEnter checks.
        if (boundDelayTime > 0f)
        {
            boundDelayTime -= Time.deltaTime;
        }

        // Runs only after a hit and before a point is confirmed; SetRacketHit restarts it at 5
        // seconds.
        if (isShotServe && !isPointConfirmed)
        {
            stopTime -= Time.deltaTime;

            if (stopTime <= 0f)
            {
                isPointConfirmed = true;
                SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
                Debug.Log("ノーバウンドショット、自分の得点");
            }
        }

        receiveMoveTime += Time.deltaTime;

        // ディスク影の更新
        float diffx = 0f;
        float diffz = 0f;

        float outer_x_plus = 0f;
        float outer_x_minus = 0f;
        float outer_z_plus = 0f;
        float outer_z_minus = 0f;
        // Negative local z uses desk collider 0, otherwise collider 1. Its half extents are scaled
        // by 0.927, so a collider centred at x 0 with size 1.5 gives outer_x_plus of about 0.695.
        if (transform.localPosition.z < 0f)
        {
            outer_x_plus = CAC.MFM.Desk.DeskColList[0].center.x + CAC.MFM.Desk.DeskColList[0].size.x / 2f * 0.927f;
            outer_x_minus = CAC.MFM.Desk.DeskColList[0].center.x - CAC.MFM.Desk.DeskColList[0].size.x / 2f * 0.927f;
            outer_z_plus = CAC.MFM.Desk.DeskColList[0].center.z + CAC.MFM.Desk.DeskColList[0].size.z / 2f * 0.927f;
            outer_z_minus = CAC.MFM.Desk.DeskColList[0].center.z - CAC.MFM.Desk.DeskColList[0].size.z / 2f * 0.927f;
        }
        else
        {
            outer_x_plus = CAC.MFM.Desk.DeskColList[1].center.x + CAC.MFM.Desk.DeskColList[1].size.x / 2f * 0.927f;
            outer_x_minus = CAC.MFM.Desk.DeskColList[1].center.x - CAC.MFM.Desk.DeskColList[1].size.x / 2f * 0.927f;
            outer_z_plus = CAC.MFM.Desk.DeskColList[1].center.z + CAC.MFM.Desk.DeskColList[1].size.z / 2f * 0.927f;
            outer_z_minus = CAC.MFM.Desk.DeskColList[1].center.z - CAC.MFM.Desk.DeskColList[1].size.z / 2f * 0.927f;
        }

        // The offset is zero while the ball is inside the scaled edge; beyond the edge it pulls
        // the shadow back to the edge, by at most 1. With the edge at 0.695 and the ball at x 0.9,
        // diffx is -0.205. It is computed in local space and added to the world position.
        if (transform.localPosition.x > CAC.MFM.Desk.DeskColList[transform.localPosition.z < 0f ? 0 : 1].center.x)
        {
            diffx = Mathf.Clamp(outer_x_plus - transform.localPosition.x, -1f, 0f);
        }
        else
        {
            diffx = Mathf.Clamp(outer_x_minus - transform.localPosition.x, 0f, 1f);
        }
        if (transform.localPosition.z > CAC.MFM.Desk.DeskColList[transform.localPosition.z < 0f ? 0 : 1].center.z)
        {
            diffz = Mathf.Clamp(outer_z_plus - transform.localPosition.z, -1f, 0f);
        }
        else
        {
            diffz = Mathf.Clamp(outer_z_minus - transform.localPosition.z, 0f, 1f);
        }
        rendererShadow.transform.SetPositionX(transform.position.x + diffx);
        rendererShadow.transform.SetPositionZ(transform.position.z + diffz);


        bool is_up = false;
        // is_up is true when the ball's local x and z lie strictly inside the full, unscaled
        // footprint of any desk collider; height is not checked.
        for (int i = 0; i < CAC.MFM.Desk.DeskColList.Length; ++i)
        {
            if (transform.localPosition.x > CAC.MFM.Desk.DeskColList[i].center.x - CAC.MFM.Desk.DeskColList[i].size.x / 2f)
            {
                if (transform.localPosition.x < CAC.MFM.Desk.DeskColList[i].center.x + CAC.MFM.Desk.DeskColList[i].size.x / 2f)
                {
                    if (transform.localPosition.z > CAC.MFM.Desk.DeskColList[i].center.z - CAC.MFM.Desk.DeskColList[i].size.z / 2f)
                    {
                        if (transform.localPosition.z < CAC.MFM.Desk.DeskColList[i].center.z + CAC.MFM.Desk.DeskColList[i].size.z / 2f)
                        {
                            is_up = true;
                        }
                    }
                }
            }
        }
        if (!is_up)
        {
            rendererFloorShadow.transform.SetPositionX(transform.position.x);
            rendererFloorShadow.transform.SetPositionZ(transform.position.z);
        }
        else
        {
            rendererFloorShadow.transform.SetPositionX(CAC.MFM.Desk.transform.position.x);
            rendererFloorShadow.transform.SetPositionZ(CAC.MFM.Desk.transform.position.z);
        }

        // The same distances times 5 become a texture offset that saturates 0.2 beyond the edge,
        // so a ball 0.1 beyond the edge gives -0.5.
        if (transform.localPosition.x > CAC.MFM.Desk.DeskColList[transform.localPosition.z < 0f ? 0 : 1].center.x)
        {
            diffx = Mathf.Clamp((outer_x_plus - transform.localPosition.x) * 5f, -1f, 0f);
        }
        else
        {
            diffx = Mathf.Clamp((outer_x_minus - transform.localPosition.x) * 5f, 0f, 1f);
        }
        if (transform.localPosition.z > CAC.MFM.Desk.DeskColList[transform.localPosition.z < 0f ? 0 : 1].center.z)
        {
            diffz = Mathf.Clamp((outer_z_plus - transform.localPosition.z) * 5f, -1f, 0f);
        }
        else
        {
            diffz = Mathf.Clamp((outer_z_minus - transform.localPosition.z) * 5f, 0f, 1f);
        }

        // Off the desk the offset is fixed at (1, 1).
        if (!is_up)
        {
            diffx = diffz = 1f;
        }

        rendererShadow.material.SetTextureOffset("_MainTex", new Vector2(diffx, diffz));



		// Applies only in multiplayer when it is not a CPU battle and the receiver is not in the
		// receive reverberation state.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && !CAC.MGM.IsMultiCpuBattle && !CAC.MRM.ReceiverRacket.IsReceiveReverberation)
		{
			// Scale grows with height relative to the receiver's serve point and is clamped to 1
			// to 1.5: y 0.9 over a serve point at 0.6 gives 1.5, and any height at or below the
			// serve point gives 1.
			float perc = Mathf.Clamp(transform.localPosition.y / CAC.MRM.ReceiverRacket.ServePoint.localPosition.y, 1f, 1.5f);

			transform.localScale = defScale * perc;
		}



        // During a toss the outline turns thick and red while the ball is below BALL_HEIGHT_MAX
        // and either the server has started the serve check or the ball is falling.
        if (isToss)
        {
            if (transform.localPosition.y < Racket.BALL_HEIGHT_MAX && (CAC.MRM.ServeRacket.IsCheckServeStart || rigid.velocity.y < 0f))
            {
                mat.SetFloat("_Outline", 0.225f);
                mat.SetColor("_OutlineColor", Color.red);
            }
            else
            {
                mat.SetFloat("_Outline", 0.045f);
                mat.SetColor("_OutlineColor", Color.black);
            }
        }



        // スマッシュ判定
        if (Rigid.useGravity && !isCheckServe)
        {
            // Once the serve check has ended, the ball is smash-ready whenever it is at or above
            // that anchor's height.
            if (transform.localPosition.y >= CAC.MFM.SHB.localPosition.y)
            {
                IsSmashReady = true;
            }
            else
            {
                IsSmashReady = false;
            }
        }
        else
        {
            IsSmashReady = false;
        }



        // スーパーショットの効果でボールを動かす【実験的】
        if (IsSuper && !isPointConfirmed)
        {

            switch (superShotType)
            {
                case GameDataParams.SuperShotType.SLICE: // スライス

                    // The slice force applies only before the first bounce after a hit; after a
                    // bounce isCurveStart is cleared, so a later slice starts fresh.
                    if (boundCnt == 0)
                    {
                        if (!isCurveStart)
                        {
                            // The first slice frame records the start point, sets curvePer to 1
                            // and sets both return flags to true.
                            isCurveStart = true;

                            curveStartPos = transform.position;
                            curvePerPrev = curvePer = 1f;
                            isReturnCurve = isReturnCurvePrev = true;
                        }

                        // curvePer is 0.2 plus the squared remaining distance over the squared
                        // starting distance, so halfway gives 0.45. It is recomputed only while it
                        // has not risen since the previous frame; a rise drops it to 0.2 for one
                        // frame.
                        if (curvePerPrev >= curvePer)
                        {
                            curvePerPrev = curvePer;
                            curvePer = 0.2f + (ForecastDropPos - transform.position).sqrMagnitude / (ForecastDropPos - curveStartPos).sqrMagnitude;
                        }
                        else
                        {
                            curvePer = 0.2f;
                        }

                        // isReturnCurve is true when the x velocity points away from the forecast
                        // x. If the flag changed since the previous frame, it is forced false for
                        // this frame.
                        if (isReturnCurve == isReturnCurvePrev)
                        {
                            isReturnCurvePrev = isReturnCurve;
                            isReturnCurve = !(Mathf.Sign(ForecastDropPos.x - transform.position.x) == Mathf.Sign(rigid.velocity.x));
                        }
                        else
                        {
                            isReturnCurve = false;
                        }

                        // Sideways acceleration toward the forecast x is the x gap times 1100,
                        // four times that on a return; lift is the gap times 20, doubled on a
                        // return. Both are scaled by curvePer and deltaTime, so a gap of 0.5 with
                        // curvePer 0.45 gives 247.5 times deltaTime sideways.
                        rigid.AddForce(Mathf.Sign(ForecastDropPos.x - transform.position.x) * Mathf.Abs(ForecastDropPos.x - transform.position.x) * 1100f * (isReturnCurve ? 4f : 1f) * curvePer * Time.deltaTime,
                                       Mathf.Abs(ForecastDropPos.x - transform.position.x) * 20f * (isReturnCurve ? 2f : 1f) * curvePer * Time.deltaTime, 0f, ForceMode.Acceleration);
                    }
                    else
                    {
                        isCurveStart = false;
                    }
                    break;

                case GameDataParams.SuperShotType.COUNTER: // カウンター
                    break;

                case GameDataParams.SuperShotType.DROP: // ドロップ
                    break;
            }
        }
    }


#region その他メソッド群
    public float CalcForecastPosX(float _posZ)
    {
        // With no z velocity the ball never reaches _posZ along this line, so the current x is
        // returned.
        if (rigid.velocity.z == 0f)
        {
            return transform.position.x;
        }

        Vector3 n = rigid.velocity.normalized;
        float diffZ = Mathf.Abs(_posZ - transform.position.z);
        // Extrapolates in a straight line along the velocity in the xz plane: from x 0, z 0 with
        // velocity (1, 0, 2) and _posZ 1, the result is x 0.5. Forces applied later, such as the
        // slice, are not included.
        return transform.position.x + Mathf.Abs((diffZ / n.z)) * n.x;
    }

    public bool CheckSuperShotType(GameDataParams.SuperShotType _type)
    {
        return superShotType == _type;
    }



    private void OutArea(bool _outsideDesk = false)
    {
        // During the serve check, a first serve is a fault, and a second serve gives the receiver,
        // 1 - lastTouchRacketNo, the point.
        if (isCheckServe)
        {
            if (isFirstServe)
            {
                Debug.Log("ファーストサーブがコート外になったので、フォルト");
                isPointConfirmed = true;
                SingletonCustom<MainGameManager>.Instance.OnServeFault();
            }
            else
            {
                Debug.Log("セカンドサーブがコート外になったので、相手の得点");
                isPointConfirmed = true;
                SingletonCustom<MainGameManager>.Instance.OnServeDoubleFault(1 - lastTouchRacketNo);
            }
        }
        else
        {
            // Out before any bounce: the opponent scores.
            if (boundCnt == 0)
            {
                Debug.Log("直接コート外に落としたので、相手の得点");
                isPointConfirmed = true;
                SingletonCustom<LayoutManager>.Instance.AddPoint(1 - lastTouchRacketNo);
            }
            else if (boundCnt == 1)
            {
                // _outsideDesk is true only from the floor trigger; landing there after one bounce
                // gives the hitter the point.
                if (_outsideDesk)
                {
                    Debug.Log("場外でレシーブ不可なので、自分の得点");
                    isPointConfirmed = true;
                    SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
                }
                else
                {
					isPointConfirmed = true;

					// Compares the ball's side with Sign(lastTouchRacketNo - 1), which is -1 for
					// racket 0 and +1 for racket 1 because Mathf.Sign(0) is 1. Either label gives
					// the opponent the point; racket 0 with z -0.5 takes the first label.
					if (Mathf.Sign(transform.localPosition.z) == Mathf.Sign(lastTouchRacketNo - 1))
                    {
						SingletonCustom<MainGameManager>.Instance.OnOut("ミス", 1 - lastTouchRacketNo);
					}
                    else
                    {
						SingletonCustom<MainGameManager>.Instance.OnOut("オーバー", 1 - lastTouchRacketNo);
					}
                }
            }
            else
            {
                // Two or more bounces: the hitter scores.
                Debug.Log("２バウンドしたので、自分の得点");
                isPointConfirmed = true;
                SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
            }
        }

        // Logged on every path.
        Debug.Log("有効エリア外、もしくは落下ポイントに接触");
    }
#endregion


#region 衝突
    private void OnCollisionEnter(Collision _col)
    {
        // In the reverberation state or the frozen serve state, with gravity off, every contact is
        // ignored, effects and scoring included.
        if (CAC.MRM.ReceiverRacket.IsReceiveReverberation)
        {
            return;
        }
        else if(!rigid.useGravity)
		{
			return;
		}
		else
        {
			if (_col.gameObject.tag == "Desk" || _col.gameObject.tag == "OuterObject")
			{
				// スーパーショットの効果でボールを動かす【実験的】
				if (boundCnt == 0 && IsSuper)
				{
					// On a super drop, the first contact with the desk or an outer object resets
					// the global Physics.gravity, which every rigidbody uses, and sets the ball's
					// speed to 2 along its current direction.
					switch (superShotType)
					{
						case GameDataParams.SuperShotType.DROP: // ドロップ
							Physics.gravity = GameDataParams.BASE_GRAVITY;
							rigid.velocity = rigid.velocity.normalized * 2f;
							break;
					}
				}
			}
            else if (_col.gameObject.tag == "Net")
            {
                // The net contact is remembered until the next hit or serve setup, so a serve that
                // then lands in the service court is a let.
                isNet = true;
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TURN_OVER);
				CreateCrashEffect();
			}
        }



		// Within 0.1 s of the last bounce effect the whole contact is dropped, so a second desk
		// contact in that window does not add to boundCnt.
		if (boundDelayTime > 0f)
		{
			return;
		}
		else if (_col.gameObject.tag == "Desk" && !isToss)
		{
			boundDelayTime = 0.1f;
			CreateBoundEffect();
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_BOUND);
		}
        else if (_col.gameObject.tag == "OuterObject")
        {
			boundDelayTime = 0.1f;
			CreateCrashEffect();
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_BOUND);
		}



        // Scoring stops once a point is confirmed; a contact while the server is in the serve toss
        // calls OneMoreServeSetting(true) and stops there, and nothing is scored before the first
        // hit.
        if (isPointConfirmed)
        {
            return;
        }
        else if (CAC.MRM.ServeRacket.IsServe && CAC.MRM.ServeRacket.IsToss)
        {
            CAC.MRM.OneMoreServeSetting(true);
            return;
        }
        else if (!isShotServe)
		{
			return;
		}



        // Outer object: during the serve check or before any bounce OutArea decides; after a
        // bounce the hitter scores.
        if (_col.gameObject.tag == "OuterObject")
        {
            if (isCheckServe)
            {
                OutArea();
            }
            else
            {
                if (boundCnt == 0)
                {
                    OutArea();
                }
                else
                {
                    isPointConfirmed = true;
                    SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
                    Debug.Log("２バウンドしたので、得点");
                }
            }
        }
        else if (_col.gameObject.tag == "Desk")
        {
            ++boundCnt;

            // Serve bounce inside the service court: a net touch makes it a let, otherwise serve
            // rules end and later bounces follow rally rules. A bounce outside the service court
            // goes to OutArea.
            if (isCheckServe)
            {
                if (CAC.MFM.CheckInServiceCourt(transform.position, lastTouchRacketNo, CAC.MRM.ServeRacket.ServePos, ballRad * 2f))
                {
                     if (IsNet)
                    {
                        Debug.Log("サーブネットイン");
                        isPointConfirmed = true;
                        SingletonCustom<MainGameManager>.Instance.OnServeLet();
                    }
                    else
                    {
                        isCheckServe = false;
                    }
                }
                else
                {
                    OutArea();
                }
            }
            else
            {
                // Landing in the opponent's court is legal on the first bounce and gives the
                // hitter the point on the second.
                if (CAC.MFM.CheckInCourt(transform.position, 1 - lastTouchRacketNo, ballRad * 2f))
                {
                    if (boundCnt == 2)
                    {
                        isPointConfirmed = true;
                        SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
                        Debug.Log("２バウンドしたので、相手の得点");
                    }
                }
                else
                {
                    // First bounce outside the opponent's court: in the hitter's own court the
                    // opponent scores, and anywhere else OutArea decides.
                    if (boundCnt == 1)
                    {
                        if (CAC.MFM.CheckInCourt(transform.position, lastTouchRacketNo, ballRad * 2f))
                        {
                            isPointConfirmed = true;
                            SingletonCustom<LayoutManager>.Instance.AddPoint(1 - lastTouchRacketNo);
                            Debug.Log("自コート内に落ちたので、相手の得点");
                        }
                        else
                        {
                            OutArea();
                        }
                    }
                    else
                    {
                        // Any later bounce outside the opponent's court gives the hitter the
                        // point.
                        isPointConfirmed = true;
                        SingletonCustom<LayoutManager>.Instance.AddPoint(lastTouchRacketNo);
                        Debug.Log("２バウンドしたので、自分の得点 : boundCnt = " + boundCnt);
                    }
                }
            }
        }
    }

    private void OnCollisionExit(Collision _col)
    {
        if (_col.gameObject.tag == "Net")
        {
            // Leaving the net recomputes the predicted landing from the current velocity,
            // position, surface height and gravity, because the net contact changed the path.
            ForecastDropPos = CalcManager.GetVelocityFallPositionY(rigid.velocity,
                                                                   transform.position,
                                                                   CAC.MFM.SurfacePos.y,
                                                                   Physics.gravity.y);
        }
    }
#endregion


    /// <summary>
    /// 外部壁接触
    /// </summary>
    /// <param name="_col"></param>
    private void OnTriggerEnter(Collider _col)
    {
        // Floor trigger contacts count only after a hit and before a point is confirmed.
        if (isPointConfirmed)
        {
            return;
        }
        else
        {
            if (!isShotServe)
            {
                return;
            }
        }
        
        if (_col.gameObject.tag == "Floor")
        {
            OutArea(true);
        }
    }

    private void OnDrawGizmos()
    {
        // Draws the predicted landing point only in play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        Gizmos.color = ColorPalet.lightgreen;
        Gizmos.DrawSphere(forecastDropPos, ballRad);
    }
}
