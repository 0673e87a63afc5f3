/*
 * Controls a touch-driven racket for a single MiniGameBall. CreateRacket builds the racket model
 * and turns its collider into the hit-check box sizes. Init wires the hit, serve and toss
 * callbacks and places the racket. Update then runs each frame: it follows the touch while
 * gripped, eases the posture, resizes the shadow and, while receiving is enabled, tests for a hit.
 * On a hit, HitCheck sets the ball velocity from the ball's height plus the racket's recent
 * movement, runs hitMethod, turns receiving off and calls sceneMiniGame.DoShot. TargetBall must be
 * assigned before Init or Update run, because both read it without a null check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MiniGameRacket : Racket
{
    public Scene_MiniGame sceneMiniGame;
	public MiniGameBall TargetBall;
    [HeaderAttribute("打球速の倍率")]
    [SerializeField]
    private float miniGameBaseShotPower = 0.8f;
    [HeaderAttribute("カーソル速度による倍率(奥行きのみ)")]
    [SerializeField]
    private float miniGameCursorShotPower = 1f;

    /// <summary>
    /// Local position applied as the last step of Init.
    /// </summary>
    private readonly Vector3 POS_START_DEFAULT = new Vector3(0f, 7.2f, -2.5f);
    /// <summary>
    /// HitCheck divides the quaternion z of rootBaseRot by this to get a z shift, then multiplies
    /// by it again for the x shift. For example, localRotation.z 0.5 with forward.z 1 gives subZ
    /// 0.1 and an x offset of 0.5.
    /// </summary>
    private readonly float ANGLE_HIT_POS_FIX = 5f;

    //ミニゲーム用

    public void SetBall(MiniGameBall _ball)
    {
        TargetBall = _ball;
    }

    /// <summary>
    /// Prepares a serve: receiving turns on and the ball is placed at the serve spot.
    /// </summary>
    public void SetServe()
    {
        IsReceiveEnable = true;
        IsServe = false;
        TargetBall.SetAlpha(true);
        // The sign of forward.z mirrors the default depth to whichever side the racket faces.
        TargetBall.transform.SetLocalPositionZ(GachaBall.POS_DEFAULT.z * Mathf.Sign(transform.forward.z));
        TargetBall.transform.SetLocalPositionX(ballServePos.x);
    }

    //ラケットモデル作成
    public void CreateRacket(int _no)
    {
        // Clears any earlier model tagged "Racket" under rootModel before the new one is created,
        // so repeated calls do not stack models.
        foreach (Transform m_child in rootModel)
        {
            if (m_child.tag == "Racket")
            {
                Destroy(m_child.gameObject);
            }
        }

        selectNo = _no;
        colorNo = 0;

        // Loads the RacketListManager prefab from Resources on every call and instantiates model
        // number selectNo under rootModel.
        var manager = ((GameObject)Resources.Load("RacketListManager")).GetComponent<RacketListManager>();
        objModel = manager.InstantiateObj<GameObject>(selectNo, Vector3.zero, Quaternion.Euler(MODEL_DEF_ROT), rootModel);
        objModel.transform.localPosition = Vector3.zero;
        objModel.transform.localScale = Vector3.one;
        objModel.transform.SetLocalEulerAngles(MODEL_DEF_ROT.x, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z);
        

        // The colour always starts at index 0 on every rebuild.
        objModel.GetComponent<RacketScript>().ChangeColor(colorNo);

        //適当に初期化
        rootBaseRot.SetLocalPositionY(0);
        // Per-racket data gives the vertical offset that lifts the model.
        BaseData = GameDataParams.GetRacketData(selectNo);
        rootModel.SetLocalPositionY(BaseData.offsetY);

        colModel = objModel.GetComponent<BoxCollider>();
        // Remaps the collider axes: size.x stays as width, size.z becomes y, and double size.y
        // becomes z (the depth along the cast direction). For example, a size of (0.3, 0.02, 0.4)
        // gives (0.3, 0.4, 0.04).
        CHECK_SIZE = new Vector3(colModel.size.x, colModel.size.z, colModel.size.y * 2f);

        // Places checkPoint at the negated collider centre z, which matches the axis swap above.
        checkPoint.SetLocalPositionY(-colModel.center.z);

        //初期値セット
        checkPointDefLocalPos = checkPoint.localPosition;
        // The cast length is half the depth, so it equals the collider's own size.y.
        CHECK_LENGTH = CHECK_SIZE.z * 0.5f;
        HitCheckWidth = CHECK_SIZE.x;

        //真後ろにセットできなかった(動画撮りのためカメラ台の後ろに置かなければならなかった)関係で強制的にずらす
        StartCoroutine(SettingStartPosition());
    }
    /// <summary>
    /// After one frame, adds 3 to the world z position. The shift is relative to wherever the
    /// racket is then, and each CreateRacket call queues another shift.
    /// </summary>
    private IEnumerator SettingStartPosition()
    {
        //一フレーム待たないと正常に動作しない
        yield return null;
        
        transform.position += new Vector3(0f, 0f, 3f);
    }
    
    public void Init()
    {
        base.Init();

        IsReceiveEnable = false;
        IsToss = false;
        IsServe = false;

        // Cleared so the first receiving-mode CalcPosture picks postureNo afresh. This call snaps
        // (_isUpdate false) using the position from before the reset below.
        isPostureSetting = false;
        CalcPosture(transform.localPosition, TargetBall.CalcForecastPosX(transform.position.z));

        // Called by HitCheck after the ball's velocity has already been set.
        hitMethod = () =>
        {
            //ヒットをエフェクト演出付きで再生
            TargetBall.SetRacketHit(racketNo);
            PlayReceiveSe(false);

            //Now smashエフェクトを出す
            GameObject obj = Instantiate(Resources.Load("EffectSmash")) as GameObject;
            obj.transform.position = TargetBall.transform.position;

            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SMASH);
        };

        serveMethod = (_velocity) =>
        {
            //サーブを開始
            TargetBall.Standby();
            TargetBall.Rigid.velocity = _velocity;

            //打点飛ばす
            TargetBall.SetRacketHit(racketNo, true);
        };
        // Unlike serveMethod, the toss only sets the velocity and marks no racket hit.
        tossMethod = (_velocity) =>
        {
            //サーブを開始
            TargetBall.Standby(true);
            TargetBall.Rigid.velocity = _velocity;

        };

        if(playType == PlayType.Cpu)
        {
            //CPUのあたり判定を少し負ける方向にラケットをずらす
            checkPoint.transform.SetLocalPositionZ(0.25f);
        }

        // Set after CalcPosture, so the posture above used the racket's earlier position.
        transform.localPosition = POS_START_DEFAULT;
    }

    void Update()
    {
        // No movement, posture or hit test happens while the game is paused or while the DM
        // instance is open.
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME)) return;
        if (SingletonCustom<DM>.Instance.IsOpen()) return;

        if (playType == PlayType.Player)
        {
            if (SingletonCustom<TouchHelper>.Instance.CheckTouchDown((TouchHelper.TouchType)racketNo))
            {
                //自分のラケットの場所を触ったらつかめるように変更
                if (SingletonCustom<TouchManager>.Instance.GetHitObj(0).collider == null) isGrip = true;
            }

            if (SingletonCustom<TouchHelper>.Instance.CheckTouchUp((TouchHelper.TouchType)racketNo))
            {
                isGrip = false;
            }
        }
        if (isGrip)
        {
            // The racket follows the finger only while gripped. Otherwise it stays where it was
            // last left.
            UpdateTouchPos();
        }
        UpdateMoveData();
        // Passing true makes the posture ease toward its target each frame instead of snapping.
        CalcPosture(transform.localPosition, TargetBall.CalcForecastPosX(transform.position.z), true);
        UpdateShadow();

        if (IsReceiveEnable)
        {
            // HitCheck clears IsReceiveEnable on a hit, so each enabling allows a single return.
            HitCheck(TargetBall.Rigid);
        }
    }

    /// <summary>
    /// Intersects two lines, each defined by two points (origin and "direction" are both used as
    /// points), through their slopes. For example, (0,0)-(1,1) and (0,2)-(1,1) have slopes 1 and
    /// -1, which gives x = 2/2 = 1 and y = 1.
    /// </summary>
    Vector2 LineIntersect(Vector2 origin1, Vector2 direction1, Vector2 origin2, Vector2 direction2)
    {
        Vector2 answer = Vector2.zero;
        Vector2 ab = origin1 - direction1;
        float a = ab.y / ab.x;

        Vector2 cd = origin2 - direction2;
        float c = cd.y / cd.x;

        answer.x = (a * origin1.x - c * origin2.x + origin2.y - origin1.y) / (a - c);
        answer.y = a * (answer.x - origin1.x) + origin1.y;

        return answer;
    }

    void UpdateShadow()
    {
        // The shadow is hidden once the racket's local z falls below -3.2.
        if(transform.localPosition.z<-3.2)
        {
            shadow.gameObject.SetActive(false);
            return;
        }

        shadow.gameObject.SetActive(true);

        //縮尺
        Vector3 d = (topAnchor.transform.position - transform.position) * 200f;

        //回転は対象の真ん中に向かっていく
        Vector3 center = (topAnchor.transform.position + transform.position) * 0.5f;
        // The shadow sits midway between the racket and topAnchor but keeps its own height.
        shadow.transform.SetPosition(center.x, shadow.transform.position.y, center.z);

        //回転
        float angle = CalcManager.Rot(topAnchor.transform.position - transform.position,CalcManager.AXIS.Y, true);
        shadow.transform.SetLocalEulerAnglesY(angle);

        // Rotating by -angle expresses d in the shadow's own frame, so x is the span across and z
        // the span along. Padding of 30 and 20 is then added.
        d = CalcManager.PosRotation2D(d, CalcManager.mVector3Zero, -angle, CalcManager.AXIS.Y);
        d.x = Mathf.Abs(d.x) + 30f;
        d.z = Mathf.Abs(d.z) + 20f;
        // Clamp with the value as the max acts as a lower bound of 40. For example, 35 becomes 40
        // and 120 stays 120.
        shadow.DimensionsX = Mathf.Clamp(d.x, 40f, d.x);
        shadow.DimensionsY = Mathf.Clamp(d.z, 40f, d.z);

    }
    protected override void UpdateTouchPos()
    {
        // Casts a ray from the 3D camera through this racket's touch point.
        Ray touchRay = RectTransformUtility.ScreenPointToRay(sceneMiniGame.camera3D, SingletonCustom<TouchHelper>.Instance.GetTouchPos((TouchHelper.TouchType)racketNo));

        RaycastHit hit;
        Vector3 touchPos = transform.position;

        // The ray only hits the CheckTouchPos layer within 50 units. On a miss, touchPos keeps the
        // current position, so the racket stays put.
        if (Physics.Raycast(touchRay, out hit, 50f, GameDataParams.ConvertLayerMask("CheckTouchPos")))
        {
            touchPos = hit.point;
        }
        else
        {
            Debug.Log("判定なし");
        }

        // Height is kept; z is pushed 0.25 toward the facing direction.
        transform.SetPosition(touchPos.x, transform.position.y, touchPos.z + (0.25f * transform.forward.z));

        // Caps the local z at -1.5 times the box depth. For example, a depth of 0.04 caps it at
        // -0.06.
        if (transform.localPosition.z > -CHECK_SIZE.z*1.5f)
        {
            transform.SetLocalPositionZ(-CHECK_SIZE.z * 1.5f);
        }
    }

    public override void HitCheck(Rigidbody _rigid)
    {
        //当たり判定
        if (!_rigid.GetComponent<MiniGameBall>().hitEnable) return;

        RaycastHit hit;

        // These are half extents for BoxCast/CheckBox. The height grows with the racket's
        // quaternion z tilt, and then the whole box is shrunk by 1.5.
        Vector3 boxSize = new Vector3(CHECK_SIZE.x, CHECK_SIZE.y * 2f + Mathf.Abs(transform.localRotation.z) / 2f, CHECK_SIZE.z);
        boxSize /= 1.5f;

        float subZ = (Mathf.Abs(rootBaseRot.localRotation.z) / ANGLE_HIT_POS_FIX) * transform.forward.z;
        float subY = 0;
        HitCheckColCenterPos = new Vector3(
            //ZがオブジェクトのForward方向になっているため調整する
                checkPoint.position.x + ((subZ * ANGLE_HIT_POS_FIX) * Mathf.Sign(topAnchor.transform.position.x - transform.position.x)),
                checkPoint.position.y,
                checkPoint.position.z - subZ + subY
            ); ;

        //通常用
        bool isHit = Physics.BoxCast(HitCheckColCenterPos, boxSize, checkPoint.forward, out hit, checkPoint.rotation, CHECK_LENGTH, (int)checkLayer);
        if (!isHit)
        {
            // BoxCast does not report colliders the box already overlaps at its start, so an
            // overlap test covers a ball already inside the racket.
            isHit = Physics.CheckBox(HitCheckColCenterPos, boxSize, checkPoint.rotation, (int)checkLayer);
        }
        //過去ログから計算する場合
        if (!isHit)
        {
            // Sweeps the box along each step between logged check-point positions, so a fast swing
            // that jumped past the ball between frames can still hit. The loop stops at the first
            // hit.
            for (int k = 0; k < arrayCheckPointLog.Length - 1; k++)
            {
                //向き
                Vector3 checkBaseForward = (arrayCheckPointLog[k + 1] - arrayCheckPointLog[k]).normalized;

                //長さ            
                float checkLength = CalcManager.Length(arrayCheckPointLog[k], arrayCheckPointLog[k + 1]);

                Vector3 center = new Vector3(
                //ZがオブジェクトのForward方向になっているため調整する
                arrayCheckPointLog[k].x + ((subZ * ANGLE_HIT_POS_FIX) * Mathf.Sign(transform.localPosition.x)),
                arrayCheckPointLog[k].y,
                arrayCheckPointLog[k].z - subZ + subY
                );

                //Boxを飛ばして当たり判定調べる
                isHit = Physics.BoxCast(center, boxSize, checkBaseForward, out hit, checkPoint.rotation, checkLength, (int)checkLayer);

                if (isHit) break;
            }
        }
        if (isHit)
        {
            //当たった際の処理
            float addPower = 7.8f - _rigid.transform.localPosition.y;

            float addY = 0f;
            if(addPower < 0.55)
            {
                addY = 3f;
            }
            else if (addPower < 0.57)
            {
                addY = 2f;
            }
            else if (addPower < 0.59)
            {
                addY = 1.5f;
            }
            else
            {
                addY = 1.0f;
            }

            // Sideways speed is zeroed. The lift is addPower plus addY, and the depth speed is 3 ×
            // (baseReceivePower - addPower) toward the parent's forward. Everything is scaled by
            // miniGameBaseShotPower, so in the example above the lift is 2.55 × 0.8 = 2.04.
            _rigid.velocity = new Vector3
                (
                0f,
                addPower + addY,
                transform.parent.forward.z * 3 *(baseReceivePower - addPower)
                ) * miniGameBaseShotPower;
                
            // The racket's last movement is added after scaling, so a sideways swing steers the
            // ball, and the z part is scaled by miniGameCursorShotPower.
            Vector3 addVel = new Vector3(
                vecPrevMove.x,
                0,
                vecPrevMove.z * miniGameCursorShotPower
                );

            _rigid.velocity += addVel;

            if (hitMethod != null) hitMethod();

            //余韻をつける
            isReceiveReverberation = true;
            // Turning receiving off here stops the next frame from hitting the same ball again.
            IsReceiveEnable = false;

            sceneMiniGame.DoShot();
        }
    }

    /// <summary>
    /// Fills postureData with target angles and height, then either eases rootBaseRot and the model
    /// toward them (_isUpdate) or sets them directly.
    /// </summary>
    protected override void CalcPosture(Vector3 _localPos, float _ballForecastPosX,bool _isUpdate=false)
    {
        rootBaseRot.SetEulerAnglesY(0);

        //おおもと
        var defAngles = MODEL_DEF_ROT;
        // The model's default rotation is flipped 180 degrees on x and z before any side-dependent
        // z is added.
        var modelRot = new Vector3(defAngles.x - 180f, defAngles.y, defAngles.z - 180f);
        postureData.objModelLocalEulerAngles = Quaternion.Euler(modelRot);

        //x 0.0 <a<= 5.0
        if (!IsReceiveEnable)
        {
            postureData.rootBaseRotEulerAnglesX = (20f) * transform.forward.z;
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

            //z 0.0 <a<= 15.0
            postureData.rootBaseRotEulerAnglesZ = (-15f * Mathf.Sign(transform.localPosition.x)) * transform.forward.z;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;

            //z 0.0 < a <= 50.0
            modelRot.z = 10f * Mathf.Sign(transform.localPosition.x);
            modelRot.z = (modelRot.z + 360f) % 360f;
            postureData.objModelLocalEulerAngles = Quaternion.Euler(modelRot);
        }
        else
        {
            //座標がポスチャを切り替える地点より小さければ更新
            if (!isPostureSetting || Mathf.Abs(_ballForecastPosX - transform.position.x) >= POSTURE_RE_SETTING)
            {
                isPostureSetting = true;
                // 0 when the ball is forecast at a larger x than the racket, otherwise 1.
                postureNo = (_ballForecastPosX - transform.position.x > 0) ? 0 : 1;
            }
            
            // Posture 0 rolls the base to -80 (stored as 280) and posture 1 to 80.
            float addPower = (postureNo == 0) ? 80 : -80;
            float addModelPower = ((postureNo == 0) ? 30 : -30) * transform.forward.z;

            //x 0.0 <a<= 5.0
            postureData.rootBaseRotEulerAnglesX = 10f * transform.forward.z;
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

            //z 0.0 <a<= 160.0
            postureData.rootBaseRotEulerAnglesZ = -addPower;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;

            //z 0.0 < a <= 50.0
            addModelPower = (-addModelPower + 360f) % 360f;
            modelRot.z = addModelPower;
            postureData.objModelLocalEulerAngles = Quaternion.Euler(modelRot);

            //底面の位置調整
            postureData.rootBaseRotLocalPositionY = (CHECK_SIZE.x * 0.4f) / transform.localScale.x;
        }

        if (_isUpdate)
        {
            // The step rate is the angle gap clamped to 1–7 (after Abs, Sign is positive). For
            // example, a 90-degree gap gives 7, about 0.117 per frame at 60 fps. The gap is not
            // wrapped, so 350 versus 10 counts as 340.
            float addPower = Mathf.Abs(rootBaseRot.localEulerAngles.z - postureData.rootBaseRotEulerAnglesZ);
            addPower = Mathf.Clamp(Mathf.Abs(addPower), 1f, 7f) * Mathf.Sign(addPower);
            rootBaseRot.SetEulerAnglesZ(Mathf.LerpAngle(rootBaseRot.localEulerAngles.z, postureData.rootBaseRotEulerAnglesZ, addPower * Time.deltaTime));

            addPower = Mathf.Abs(rootBaseRot.localEulerAngles.x - postureData.rootBaseRotEulerAnglesX);
            addPower = Mathf.Clamp(Mathf.Abs(addPower), 1f, 7f) * Mathf.Sign(addPower);
            rootBaseRot.SetEulerAnglesX(Mathf.LerpAngle(rootBaseRot.localEulerAngles.x, postureData.rootBaseRotEulerAnglesX, addPower * Time.deltaTime));

            //モデル
            addPower = (objModel.transform.localRotation.eulerAngles - postureData.objModelLocalEulerAngles.eulerAngles).magnitude;
            addPower = Mathf.Clamp(Mathf.Abs(addPower), 1f, 7f) * Mathf.Sign(addPower);
            objModel.transform.localRotation = Quaternion.Lerp(objModel.transform.localRotation, postureData.objModelLocalEulerAngles, addPower * Time.deltaTime);

            //底面の位置調整
            addPower = Mathf.Abs(rootBaseRot.localPosition.y - postureData.rootBaseRotLocalPositionY);
            // The height rate is ten times the remaining gap, so it moves faster when farther off.
            // Mathf.Lerp clamps t at 1.
            addPower *= 10f;
            rootBaseRot.SetLocalPositionY(Mathf.Lerp(rootBaseRot.localPosition.y, postureData.rootBaseRotLocalPositionY, addPower * Time.deltaTime));
        }
        else
        {
            //回転・移動を直接設定
            rootBaseRot.SetEulerAnglesZ(postureData.rootBaseRotEulerAnglesZ);
            rootBaseRot.SetEulerAnglesX(postureData.rootBaseRotEulerAnglesX);
            objModel.transform.localRotation = postureData.objModelLocalEulerAngles;

            //底面の位置調整
            rootBaseRot.SetLocalPositionY(postureData.rootBaseRotLocalPositionY);
        }
    }
}
