/*
 * A player- or CPU-driven racket for the gacha scene. The player drags it over a touch plane, it
 * leans toward the ball's forecast X, and when a box cast around its check point meets the ball it
 * sets the ball's velocity, then either plays a miss sound or runs hitMethod, which scores through
 * sceneGacha.Shot. CreateRacket builds the model and sets CHECK_SIZE from its BoxCollider. SetBall
 * must be called before Init, because Init reads TargetBall, and Init needs objModel from
 * CreateRacket. Update runs each frame unless paused or DM is open, in this order: grip, movement,
 * posture easing, shadow, then the hit check while IsReceiveEnable.
 */
using NCMB;
using UnityEngine;
using UnityEngine.UI;

public class GachaRacket : Racket
{
    public Scene_Gacha sceneGacha;
    public GachaBall TargetBall;

    /// <summary>
    /// Local position applied at the end of Init, after the first posture is set.
    /// </summary>
    readonly Vector3 POS_START_DEFAULT = new Vector3(0, 7.2f, -2.5f);
    /// <summary>
    /// Divisor and multiplier for the rotation-based shift of the hit box in HitCheck.
    /// </summary>
    readonly float ANGLE_HIT_POS_FIX = 5;

    public void SetBall(GachaBall _ball)
    {
        TargetBall = _ball;
    }

    public void SetServe()
    {
        IsReceiveEnable = true;
        IsServe = false;
        TargetBall.SetAlpha(true);
        // The sign of forward.z puts the ball on this racket's side, e.g. forward.z = -1 places it
        // at -POS_DEFAULT.z.
        TargetBall.transform.SetLocalPositionZ(GachaBall.POS_DEFAULT.z * Mathf.Sign(transform.forward.z));
        TargetBall.transform.SetLocalPositionX(ballServePos.x);
    }

    //ラケット作成
    public void CreateRacket(int _no)
    {
        // Only children tagged Racket are removed, so other children of rootModel stay; Unity's
        // Destroy takes effect at the end of the frame.
        foreach (Transform _child in rootModel)
        {
            if (_child.tag == "Racket")
            {
                Destroy(_child.gameObject);
            }
        }

        //モデルと初期データ設定
        selectNo = _no;

        // Colour is reset to 0 on every rebuild.
        colorNo = 0;

        // The prefab asset is loaded only to reach its RacketListManager, which instantiates the
        // chosen model.
        var prefab = (GameObject)Resources.Load("RacketListManager");
        var managements = prefab.GetComponent<RacketListManager>();

        objModel = managements.InstantiateObj<GameObject>(selectNo, Vector3.zero, Quaternion.Euler(MODEL_DEF_ROT), rootModel);
        objModel.transform.localPosition = Vector3.zero;
        objModel.transform.localScale = Vector3.one;
        objModel.transform.SetLocalEulerAngles(MODEL_DEF_ROT.x, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z);

        //カラー設定
        objModel.GetComponent<RacketScript>().ChangeColor(colorNo);

        //オーバースピン軸調整
        rootBaseRot.SetEulerAngles(0, 0, 0);
        // Rotation and height are reset before the catalogue offset and posture are applied.
        rootBaseRot.SetLocalPositionY(0);

        //カタログデータ読み込み
        BaseData = GameDataParams.GetRacketData(selectNo);

        rootModel.SetLocalPositionY(BaseData.offsetY);

        // The axes are reordered: collider size (a, b, c) gives CHECK_SIZE (a, c, b), and x
        // becomes the hit width.
        colModel = objModel.GetComponent<BoxCollider>();
        CHECK_SIZE = new Vector3(colModel.size.x, colModel.size.z, colModel.size.y);

        //判定幅の設定
        HitCheckWidth = CHECK_SIZE.x;
    }

    public void Init()
    {
        // Flags are cleared after the base init, so the racket starts neither receiving nor
        // serving.
        base.Init();
        IsReceiveEnable = false;
        IsToss = false;
        IsServe = false;

        //姿勢
        isPostureSetting = false;
        // Runs with _isUpdate false, so the non-receive posture is applied at once instead of
        // eased; clearing isPostureSetting forces postureNo to be chosen again on the next
        // receive.
        CalcPosture(transform.localPosition, TargetBall.CalcForecastPosX(transform.position.z), false);

        //ヒットメソッドの投入
        hitMethod = () =>
        {
            //速度加算
            TargetBall.SetRacketHit(racketNo);

            PlayReceiveSe(false);

            //エフェクト設定
            GameObject _effLand = Instantiate(Resources.Load("EffectSmash")) as GameObject;
            _effLand.transform.position = TargetBall.transform.position;

            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SMASH);

            TargetBall.SetSmashEffect(true);
            TargetBall.SetTrailEffect(false);

            //スコア加算
            sceneGacha.Shot();
        };

        if (playType == PlayType.Cpu)
        {
            checkPoint.SetLocalPositionZ(0.25f);
        }

        // Position is set after the first posture is computed, so that posture uses the old
        // position.
        transform.localPosition = POS_START_DEFAULT;

    }

    private void Update()
    {
        // While paused or while DM is open nothing moves or hits.
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return;
        }

        if (SingletonCustom<DM>.Instance.IsOpen())
        {
            return;
        }

        if (playType == PlayType.Player)
        {
            // The touch channel is picked by casting racketNo; a grip starts only if the
            // touch-down reports no collider at hit 0.
            if (SingletonCustom<TouchHelper>.Instance.CheckTouchDown((TouchHelper.TouchType)(int)(racketNo)))
            {
                if (SingletonCustom<TouchManager>.Instance.GetHitObj(0).collider == null)
                {
                    isGrip = true;
                }
            }

            if (SingletonCustom<TouchHelper>.Instance.CheckTouchUp((TouchHelper.TouchType)(int)(racketNo)))
            {
                isGrip = false;
            }
        }

        // isGrip stays set between frames until a touch-up on the same channel.
        if (isGrip)
        {
            UpdateTouchPos();
        }

        UpdateMoveData();

        //画像更新
        CalcPosture(transform.localPosition, TargetBall.CalcForecastPosX(transform.position.z), true);

        //UIカメラベースの影の更新
        UpdateShadow();

        //ヒットチェック
        if (IsReceiveEnable)
        {
            HitCheck(TargetBall.Rigid);
        }
    }

    /// <summary>
    /// 直線交点の算出
    /// </summary>
    Vector2 LineIntersect(Vector2 origin1, Vector2 direction1, Vector2 origin2, Vector2 direction2)
    {
        // The slope of each line comes from origin minus direction, so direction is used as a
        // second point; the two line equations are then set equal. Example: (0,0)-(1,1) has slope
        // 1 and (0,2)-(1,1) has slope -1, giving x = 2/2 = 1 and y = 1. Vertical or parallel lines
        // divide by zero and give infinite or NaN results.
        Vector2 intersection = Vector2.zero;


        var _vec1diff = origin1 - direction1;
        var _vec1Grate = _vec1diff.y / _vec1diff.x;

        var _vec2diff = origin2 - direction2;
        var _vec2Grate = _vec2diff.y / _vec2diff.x;

        intersection.x = ((_vec1Grate * origin1.x - _vec2Grate * origin2.x) + origin2.y - origin1.y) / (_vec1Grate - _vec2Grate);
        intersection.y = _vec1Grate * (intersection.x - origin1.x) + origin1.y;

        return intersection;
    }

    // オーバーライド────────────────────────────────────────────────/

    /// <summary>
    /// タッチ位置の更新
    /// </summary>
    protected override void UpdateTouchPos()
    {
        //3Dワールド空間と同期したUI世界での入力点から，3D世界に向かう直線

        //判定を取る座標を変更
        Ray ray = RectTransformUtility.ScreenPointToRay(sceneGacha.camera3D, SingletonCustom<TouchHelper>.Instance.GetTouchPos((TouchHelper.TouchType)(int)(racketNo)));

        // On a miss, _newPos stays at the current position, so the racket holds its x and z.
        RaycastHit _hit;
        Vector3 _newPos = transform.position;
        if (Physics.Raycast(ray, out _hit, 50.0f, GameDataParams.ConvertLayerMask("CheckTouchPos")))
        {
            //判定
            _newPos = _hit.point;
        }
        else
        {
            Debug.Log("判定なし");
        }
        // Height is kept; z is pushed 0.25 along the facing sign.
        transform.SetPosition(_newPos.x, transform.position.y, _newPos.z + 0.25f * transform.forward.z);

        //タッチ位置が奥に行き過ぎない処理
        if (transform.localPosition.z > -CHECK_SIZE.z * 1.5f)
        {
            transform.SetLocalPositionZ(-CHECK_SIZE.z * 1.5f);
        }
    }

    /// <summary>
    /// ヒット判定
    /// </summary>
    /// <param name="_rigid"></param>
    public override void HitCheck(Rigidbody _rigid)
    {
        //ヒットエナブルfalseだったら、ヒットチェックを行わない
        if ((!TargetBall.hitEnable) || (!TargetBall.missEnable))
        {
            return;
        }

        RaycastHit _rayHit;
        // Height grows with the absolute quaternion z component, not an angle, and the whole box
        // is then divided by 1.5 before being used as Unity half extents.
        Vector3 _boxSize = new Vector3(CHECK_SIZE.x, (CHECK_SIZE.y * 2) + (Mathf.Abs(transform.localRotation.z) / 2), CHECK_SIZE.z);
        _boxSize /= 1.5f;

        // The box centre shifts with the model's roll. Example: quaternion z 0.5 and forward.z 1
        // give b = 0.1, so x moves 0.5 toward topAnchor and z moves by -0.1.
        float b = (Mathf.Abs(rootBaseRot.localRotation.z)) / ANGLE_HIT_POS_FIX * transform.forward.z;
        float _boxCenterFixZ = 0;


        HitCheckColCenterPos = new Vector3(checkPoint.position.x + (b* ANGLE_HIT_POS_FIX*Mathf.Sign(topAnchor.transform.position.x-transform.position.x)),
                                            checkPoint.position.y, checkPoint.position.z - b + _boxCenterFixZ);

        // Three stages in turn: a sweep along checkPoint.forward for CHECK_LENGTH, then an overlap
        // test at the centre, then sweeps between logged positions.
        bool _hitFlg = Physics.BoxCast(HitCheckColCenterPos, _boxSize, checkPoint.forward, out _rayHit, checkPoint.rotation, CHECK_LENGTH, (int)checkLayer);

        if (!_hitFlg)
        {
            _hitFlg = Physics.CheckBox(HitCheckColCenterPos, _boxSize, checkPoint.rotation, (int)checkLayer);
        }

        //前回更新位置で当たり判定を取る
        if (!_hitFlg)
        {
            // Sweeping from each logged point to the next catches a ball passed between frames by
            // a fast swing; with fewer than two entries no sweep runs.
            for (int _i = 0; _i < arrayCheckPointLog.Length - 1; _i++)
            {
                //前回位置と目的位置の方向
                Vector3 _vecPass = (arrayCheckPointLog[_i + 1] - arrayCheckPointLog[_i]).normalized;

                //前回位置と目的位置の距離
                float _nowDistance = CalcManager.Length(arrayCheckPointLog[_i], arrayCheckPointLog[_i + 1]);

                // Here the x shift takes its sign from the racket's local x instead of topAnchor.
                Vector3 _checkPos = new Vector3(arrayCheckPointLog[_i].x + (b * ANGLE_HIT_POS_FIX * Mathf.Sign(transform.localPosition.x)),
                                                arrayCheckPointLog[_i].y, arrayCheckPointLog[_i].z - b + _boxCenterFixZ);

                //2次元距離check
                _hitFlg = Physics.BoxCast(_checkPos, _boxSize, _vecPass, out _rayHit, checkPoint.rotation, _nowDistance, (int)checkLayer);
                if (_hitFlg)
                {
                    //一致したら、break.
                    break;
                }
            }
        }

        // A ball beyond 1.4 in local x cancels any hit found above.
        if (Mathf.Abs(TargetBall.transform.localPosition.x) > 1.4f)
        {
            _hitFlg = false;
        }

        //.ヒットした!!!
        if (_hitFlg)
        {
            // The lower the ball, the stronger the upward speed. Example: local y 7.3 gives 0.5,
            // which is below 0.55, so 2 is added and vertical speed is 2.5.
            float _fixSpeed = (7.8f - _rigid.transform.localPosition.y);
            float _addJump = 0;

            if (_fixSpeed < 0.55)
            {
                _addJump = 2;
            }
            else if (_fixSpeed < 0.57)
            {
                _addJump = 1;
            }
            else if (_fixSpeed < 0.59)
            {
                _addJump = 0.5f;
            }
            else
            {
                _addJump = 0.0f;
            }

            // Any sideways speed is discarded; the ball goes forward at 2 along the parent's
            // facing.
            _rigid.velocity = new Vector3( 0,_fixSpeed+ _addJump, transform.parent.forward.z * 2);


            // ラケットスピードで飛ぶ方向と力を変更
            Vector3 _vec = new Vector3(vecPrevMove.x * 5, 0, vecPrevMove.z);
            // The racket's last movement is added, with x amplified five times.
            _rigid.velocity += _vec;

            // 空振り
            if (vecPrevMove.z < 1)
            {
                //miss
                SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SHOT);
                TargetBall.missEnable = false;
            }
            else if (hitMethod != null)
            {
                //ヒット
                hitMethod();
            }
            // Set on both a hit and a miss.
            isReceiveReverberation = true;
        }
    }


    protected override void CalcPosture(Vector3 _localPos, float _ballForecastPosX, bool _isUpdate = false)
    {


        //姿勢データを更新
        rootBaseRot.SetEulerAnglesY(0);

        // The catalogue rotation is offset by -180 on x and z; this is the default when neither
        // branch overrides the model rotation.
        Vector3 addLocalRot = new Vector3(MODEL_DEF_ROT.x - 180, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z - 180);

        //例外時のデータ加工を先に行っておく
        postureData.objModelLocalEulerAngles = Quaternion.Euler(addLocalRot);

        //非レシーブ姿勢
        if (!IsReceiveEnable)
        {
            postureData.rootBaseRotEulerAnglesX = 20 * transform.forward.z;
            // Adding 360 and taking the remainder keeps angles in [0, 360), e.g. -20 becomes 340.
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;


            // Sideways lean mirrored by the side of the table the racket is on and by its facing.
            postureData.rootBaseRotEulerAnglesZ = -15 * Mathf.Sign(transform.localPosition.x) * transform.forward.z;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;

            addLocalRot.z = 10 * Mathf.Sign(transform.localPosition.x);
            addLocalRot.z = (addLocalRot.z + 360) % 360;
            postureData.objModelLocalEulerAngles = Quaternion.Euler(addLocalRot);
        }
        else
        {
            //姿勢を初めて作る時と、設定距離分ボールが移動したとき.
            if (!isPostureSetting || (Mathf.Abs(_ballForecastPosX - transform.position.x) >= POSTURE_RE_SETTING))
            {
                isPostureSetting = true;
                postureNo = (_ballForecastPosX - transform.position.x) > 0 ? 0 : 1;
            }

            //フォアとバックで角度を変える
            float _rotFlagX = postureNo == 0 ? 80 : -80;
            float _rotFlagY = (postureNo == 0 ? 30 : -30) * transform.forward.z;

            // 打つ姿勢の設定
            postureData.rootBaseRotEulerAnglesX = (-45) * transform.forward.z;
            postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360) % 360;
            // postureNo 0 gives -80, stored as 280; postureNo 1 gives 80.
            postureData.rootBaseRotEulerAnglesZ = -_rotFlagX;
            postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360) % 360;
            _rotFlagY = (-_rotFlagY + 360) % 360;
            addLocalRot.z = _rotFlagY;
            postureData.objModelLocalEulerAngles = Quaternion.Euler(addLocalRot);

            //ラケットの加工
            postureData.rootBaseRotLocalPositionY = (CHECK_SIZE.x * 0.4f) / transform.localScale.x;
        }


        // The update path eases toward the target each frame; otherwise the target is applied at
        // once.
        if (_isUpdate)
        {
            //姿勢データに近づける
            float _gap = Mathf.Abs(rootBaseRot.localEulerAngles.z - postureData.rootBaseRotEulerAnglesZ);
            // The gap is an absolute value, so the rate is always 1 to 7 per second. It uses the
            // raw difference: 350 vs 10 gives 340 and rate 7, while LerpAngle still turns the
            // short way.
            _gap = Mathf.Clamp((Mathf.Abs(_gap)), 1, 7) * Mathf.Sign(_gap);
            rootBaseRot.SetEulerAnglesZ(Mathf.LerpAngle(rootBaseRot.localEulerAngles.z, postureData.rootBaseRotEulerAnglesZ, _gap * Time.deltaTime));

            _gap = Mathf.Abs(rootBaseRot.localEulerAngles.x - postureData.rootBaseRotEulerAnglesX);
            _gap = Mathf.Clamp((Mathf.Abs(_gap)), 1, 7) * Mathf.Sign(_gap);
            rootBaseRot.SetEulerAnglesX(Mathf.LerpAngle(rootBaseRot.localEulerAngles.x, postureData.rootBaseRotEulerAnglesX, _gap * Time.deltaTime));

            // Euler difference magnitude, clamped the same way, sets the model's rotation rate.
            _gap = (objModel.transform.localRotation.eulerAngles - postureData.objModelLocalEulerAngles.eulerAngles).magnitude;
            _gap = Mathf.Clamp((Mathf.Abs(_gap)), 1, 7) * Mathf.Sign(_gap);
            objModel.transform.localRotation = Quaternion.Lerp(objModel.transform.localRotation, postureData.objModelLocalEulerAngles, _gap * Time.deltaTime);

            // ラケットの高さ調整にも使用.
            _gap = Mathf.Abs(rootBaseRot.localPosition.y - postureData.rootBaseRotLocalPositionY);
            // The height rate is ten times the distance left, e.g. 0.1 away gives rate 1, so it
            // slows near the target.
            _gap *= 10;
            rootBaseRot.SetLocalPositionY(Mathf.Lerp(rootBaseRot.localPosition.y, postureData.rootBaseRotLocalPositionY, _gap * Time.deltaTime));

        }
        else
        {
            //反映
            rootBaseRot.SetEulerAnglesZ(postureData.rootBaseRotEulerAnglesZ);
            rootBaseRot.SetEulerAnglesX(postureData.rootBaseRotEulerAnglesX);
            objModel.transform.localRotation = postureData.objModelLocalEulerAngles;

            // ラケットの高さ調整にも使用.
            rootBaseRot.SetLocalPositionY(postureData.rootBaseRotLocalPositionY);
        }
    }


    void UpdateShadow()
    {
        // 影の頂点間の方向を求める
        Vector3 _dirShadowVertexPos = (topAnchor.transform.position - transform.position) * 200;

        // 中心位置の更新
        Vector3 _shadowCenterPos = (topAnchor.transform.position + transform.position) * 0.5f;
        // The shadow is centred between racket and topAnchor but keeps its own height.
        shadow.transform.SetPosition(_shadowCenterPos.x, shadow.transform.position.y, _shadowCenterPos.z);

        float _shadowRotY = CalcManager.Rot(topAnchor.transform.position - transform.position, CalcManager.AXIS.Y, true);

        shadow.transform.SetLocalEulerAnglesY(_shadowRotY);
        // The vector is passed through PosRotation2D with the negated shadow angle before its x
        // and z size the shadow.
        _dirShadowVertexPos = CalcManager.PosRotation2D(_dirShadowVertexPos, CalcManager.mVector3Zero, -_shadowRotY, CalcManager.AXIS.Y);

        // Padding is added (30 across x, 20 across z) and a minimum of 40 applied; the clamp's
        // maximum is the value itself, e.g. x 5 becomes 35 and then 40.
        _dirShadowVertexPos.x = Mathf.Abs(_dirShadowVertexPos.x) + 30;
        _dirShadowVertexPos.z = Mathf.Abs(_dirShadowVertexPos.z) + 20;
        shadow.DimensionsX = Mathf.Clamp(_dirShadowVertexPos.x, 40, _dirShadowVertexPos.x);
        shadow.DimensionsY = Mathf.Clamp(_dirShadowVertexPos.z, 40, _dirShadowVertexPos.z);
    }
}
