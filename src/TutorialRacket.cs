/*
 * Drives one racket in the tutorial match, either from touch input or as a CPU. Update reads
 * touches, moves the racket, starts the toss, builds up the swing charge and smooths the racket's
 * posture. FixedUpdate checks for serve contact and, while receiving, for a hit on the ball. When
 * a hit is found, the hit callback picks a super, smash or normal shot. Each shot sets the ball's
 * forecast landing point and time, then solves the ball velocity needed to reach that point.
 * SetBall and Init must run before the first frame, because both update loops use TargetBall every
 * frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialRacket : Racket
{
	/// <summary>
	/// Sum of |x| + |z| of the previous frame's movement, added up while the tutorial waits for
	/// basic movement. At 90 or more the next tutorial step is requested. Only Init resets it.
	/// </summary>
	private float totalMove = 0.0f;

	private float missCheckScale = 1.0f;

	public TutorialBall TargetBall { get; set; }

	/// <summary>
	/// Write-only access to the base grip flag. For player rackets, Update rewrites the flag every
	/// frame from the touch state.
	/// </summary>
	public bool IsGrip
	{
		set { isGrip = value; }
	}

	/// <summary>
	/// Must be set before Update or FixedUpdate runs, because both read TargetBall without a null
	/// check.
	/// </summary>
	public void SetBall(TutorialBall _ball)
	{
		TargetBall = _ball;

	}

	/// <summary>
	/// Clears isPostureSetting so that CalcPosture picks the receive side again on its next receive
	/// frame.
	/// </summary>
	public void StartSettings(bool _isOneMoreToss = false)
	{
		base.StartSettings(_isOneMoreToss);
		IsReceiveEnable = false;
		IsToss = false;
		IsServe = false;
		IsWaitToss = false;
		isSuper = false;
		isSmash = false;
		isPostureSetting = false;
		missCheckScale = 1.0f;
	}


	/// <summary>
	/// Passing MAX keeps the current servePosType. Unless this is a repeated toss, X is placed at a
	/// quarter of the court width: with a width of 8, RIGHT gives 2 and LEFT gives -2. The racket
	/// is pulled back to the serve point when it is not gripped, when a CPU controls it, or when it
	/// stands too far forward. In that case the posture is first set at servePoint's z, so the
	/// topAnchor offset measured next matches that posture, and then the racket is moved back from
	/// servePoint by that offset.
	/// </summary>
	public void SetServe(ServePosType _servePosType = ServePosType.MAX, bool _oneMore = false)
	{
		IsReceiveEnable = false;
		IsServe = true;
		if (_servePosType != ServePosType.MAX)
		{
			servePosType = _servePosType;
		}
		if (_oneMore == false)
		{
			if (servePosType == ServePosType.RIGHT)
			{
				transform.SetLocalPositionX(SingletonCustom<TutorialManager>.Instance.CourtSize[racketNo].size.x * 0.25f);
			}
			else if (servePosType == ServePosType.LEFT)
			{
				transform.SetLocalPositionX(-SingletonCustom<TutorialManager>.Instance.CourtSize[racketNo].size.x * 0.25f);
			}
		}
		CalcPosture(transform.localPosition, 0.0f);
		if (isGrip == false ||
			GameSaveData.IsPlayerCpu(racketNo) == true ||
			transform.localPosition.z > servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z))
		{
			transform.SetLocalPositionZ(servePoint.localPosition.z);
			CalcPosture(transform.localPosition, 0.0f);
			transform.SetLocalPositionZ(servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z));
		}

	}


	/// <summary>
	/// Enables both StartCharge in Update and HitCheck in FixedUpdate. The hit callback turns
	/// receiving off again after each shot.
	/// </summary>
	public void SetReceiver()
	{
		IsReceiveEnable = true;
	}

	public void Init()
	{
		base.Init();
		IsReceiveEnable = false;
		IsToss = false; ;
		IsServe = false;
		totalMove = 0.0f;
		IsGrip = false;
		// Installs the hit, serve and toss delegates. PracticeServe and the shot paths depend on
		// them.
		SettingsCallBack();
	}

	private void SettingsCallBack()
	{
		// Records whether the incoming ball was a smash or super shot, and resets gravity, which
		// serve and super shots change. A super shot needs a full gauge, a human player, and
		// either two or more touches or the gauge's IsUseSuperShot flag. Otherwise a smash is
		// possible only when the incoming ball is not a super shot and the ball is smash-ready or
		// the charge is full.
		hitMethod = () =>
		{
			isSmash = false;
			isSuper = false;
			isSmashReceive = TargetBall.IsSmash;
			isSuperReceive = TargetBall.IsSuper;
			Physics.gravity = GameDataParams.BASE_GRAVITY;
			TargetBall.SetRacketHit(racketNo);

			if (SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].IsGaugeMax() == true &&
				GameSaveData.IsPlayerCpu(racketNo) == false &&
				(SingletonCustom<TouchHelper>.Instance.CheckTouchNum((TouchHelper.TouchType)racketNo) >= 2 ||
				SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].IsUseSuperShot == true))
			{
				SuperShot();
			}
			else
			{
				if (isSuperReceive == false &&
					(TargetBall.IsSmashReady == true || IsMaxCharge() == true))
				{
					// The previous frame's move must exceed 1 sideways, or exceed 1 toward the
					// facing direction. The next check also rejects moving back by more than 1.
					// For example, with forward.z = 1 and a move of (1.5, 0, -2), the first test
					// passes but -2 < -1, so a normal shot is played.
					if (Mathf.Abs(vecPrevMove.x) > 1.0f || vecPrevMove.z * Mathf.Sign(transform.forward.z) > 1.0f)
					{
						if (vecPrevMove.z * transform.forward.z >= -1f)
						{
							SmashShot();
						}
						else
						{
							NormalShot();
						}
					}
					else
					{
						NormalShot();
					}
				}
				else
				{
					NormalShot();
				}
			}
			// Turning receive off stops FixedUpdate from testing further hits on the same ball
			// until SetReceiver is called again.
			StopCharge(0.2f);
			TargetBall.ReceiveMoveTime = 0f;
			IsReceiveEnable = false;
		};
		serveMethod = (Vector3 _velocity) =>
		{
			ServeShot(_velocity);
		};
		// Puts the ball into its standby state, launches it with the toss velocity and marks this
		// racket as the last to touch it.
		tossMethod = (Vector3 _velocity) =>
		{
			TargetBall.Standby(true);
			TargetBall.Rigid.velocity = _velocity;
			TargetBall.LastTouchRacketNo = racketNo;
		};
	}

	public void PracticeServe(Vector3 _velocity)
	{
		// The delegate exists only after Init, so the call is skipped before that.
		if (serveMethod != null)
		{
			serveMethod(_velocity);
		}
	}

	private void Update()
	{
		// While tutorial talk, a game pause, the DM dialog or the super-shot slow motion is
		// active, nothing moves, charges or counts.
		if (SingletonCustom<TutorialManager>.Instance.IsTutorialTalk == true)
		{
			return;
		}
		if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME) == true)
		{
			return;
		}
		if (SingletonCustom<DM>.Instance.IsOpen() == true)
		{
			return;
		}
		if (isSuperShotSlow == true)
		{
			return;
		}

		if (SingletonCustom<TutorialManager>.Instance.IsWaitBasicMove == true)
		{
			totalMove += Mathf.Abs(vecPrevMove.x);
			totalMove += Mathf.Abs(vecPrevMove.z);
			if (totalMove >= 90f)
			{
				SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
			}
		}

		// Before the toss, the ball is pinned to the racket. Z is mirrored by the facing
		// direction, and x comes from ballServePos.x as computed at the end of the previous
		// Update. The ball stays hidden until the serve start is detected; FixedUpdate shows it
		// again.
		if (SingletonCustom<TutorialManager>.Instance.IsWaitServe == true &&
			IsServe == true && IsToss == false)
		{
			if (isCheckServeStart == false)
			{
				TargetBall.SetAlpha(false);
			}

			TargetBall.transform.SetLocalPositionZ(TargetBall.DefPos.z * Mathf.Sign(transform.forward.z));
			TargetBall.transform.SetLocalPositionX(ballServePos.x);

		}

		// While serveAfterTime is positive, CalcPosture uses the follow-through pose.
		if (serveAfterTime > 0f)
		{
			serveAfterTime -= Time.deltaTime;
		}

		if (playType == PlayType.Player)
		{
			// A touch that lands on no collider grabs the racket. When no touches remain, the
			// racket is released.
			if (SingletonCustom<TouchHelper>.Instance.CheckTouchDown((TouchHelper.TouchType)racketNo) == true)
			{
				if (SingletonCustom<TouchManager>.Instance.GetHitObj().collider == null)
				{
					isGrip = true;
				}
			}

			if (SingletonCustom<TouchHelper>.Instance.CheckTouchNum((TouchHelper.TouchType)racketNo) == 0)
			{
				isGrip = false;
			}

			// A tap tosses the ball only while serving, not yet tossed or waiting for the toss,
			// and from a position the tutorial manager accepts for this serve side.
			if (IsWaitToss == false &&
				IsServe == true && IsToss == false && SingletonCustom<TouchHelper>.Instance.CheckTap((TouchHelper.TouchType)racketNo) == true && 
				SingletonCustom<TutorialManager>.Instance.CheckCanService(transform.localPosition, servePosType) == true)
			{
				Toss();
			}
		}

		if (isGrip == true)
		{
			UpdateTouchPos();
		}
		if (isCharge == true)
		{
			// Charge grows at chargeSpeed per second and is clamped at CHARGE_MAX. A smashState of
			// -1 freezes it. On reaching the maximum, the charging effect is swapped for the
			// max-charge effect.
			if (chargeValue < CHARGE_MAX && smashState != -1)
			{
				chargeValue += chargeSpeed * Time.deltaTime;
				chargeValue = Mathf.Clamp(chargeValue, 0f, CHARGE_MAX);
				chargeEffect.UpdateColorChargeEffect(chargeValue);
				if (chargeValue >= CHARGE_MAX)
				{
					chargeEffect.StopCharge();
					chargeEffect.PlayMaxChargeEffect(true);
				}
			}
		}
		else
		{
			// Charging starts only once the serving racket has finished its serve and this racket
			// is allowed to receive.
			if (SingletonCustom<TutorialManager>.Instance.ServeRacket.IsServe == false)
			{
				if (IsReceiveEnable == true)
				{
					StartCharge();
				}
			}
		}
		UpdateMoveData();
		// The posture is eased toward the side where the ball is forecast to cross the racket's z.
		CalcPosture(transform.localPosition, TargetBall.CalcForecastPosX(transform.position.z), true);
		UpdateShadow();

		if (IsServe == true)
		{
			// Multiplying by forward.z mirrors the offset for a racket facing -z, and the result
			// is then clamped to the half of the court for the current serve side.
			ballServePos.x = ClampServeArea((transform.localPosition.x - servePosOffset.x) * transform.forward.z, servePosType);
		}



	}
	/// <summary>
	/// Serve contact requires all of the following: the serve start was detected or the ball is
	/// falling, the toss happened, the racket is gripped or CPU-controlled, the ball is below
	/// BALL_HEIGHT_MAX, and the racket is no deeper than half a check box past the serve point. The
	/// ball must also be within 1.5 check widths sideways, or be crossed by the sweep from the
	/// first logged check point to the racket.
	/// </summary>
	protected void FixedUpdate()
	{
		if (SingletonCustom<TutorialManager>.Instance.IsTutorialTalk == true)
		{
			return;
		}

		if (IsServe == true)
		{
			if (isCheckServeStart == true || TargetBall.Rigid.velocity.y < 0f)
			{
				if (IsToss == true)
				{
					if (isGrip == true || playType == PlayType.Cpu)
					{
						if (TargetBall.transform.localPosition.y < BALL_HEIGHT_MAX)
						{
							if (Mathf.Abs(this.transform.localPosition.z) <
								Mathf.Abs(servePoint.localPosition.z) + CHECK_SIZE.z * 0.5f)
							{
								if (Mathf.Abs(TargetBall.transform.position.x - transform.position.x) <= CHECK_SIZE.x * 1.5f ||
									CheckOrbitBall(arrayCheckPointLog[0], transform.position, CHECK_SIZE.x) == true)
								{
									ShotServe();
								}
							}
						}
					}
				}
			}

			// Reaching the toss-start depth marks the serve as started and tosses automatically if
			// no toss is pending or done.
			if (CheckTossStart(transform.localPosition.z) == true)
			{
				isCheckServeStart = true;
				if (IsWaitToss == false && IsToss == false)
				{
					Toss();
				}
			}
		}

		if (isCheckServeStart == true || IsToss == true || IsServe == false)
		{
			TargetBall.SetAlpha(true);
		}

		if (IsServe == false)
		{
			// Receive hits are tested only when not serving, when receiving is enabled, and when
			// the ball is neither in its serve check nor in a confirmed point.
			if (IsReceiveEnable == true && TargetBall.IsCheckServe == false && TargetBall.IsPointConfirmed == false)
			{
				HitCheck(TargetBall.Rigid);
			}
		}
	}


	/// <summary>
	/// Both ends are moved to the ball's current height, so the sphere sweeps horizontally through
	/// it. The sweep result overwrites ballHitData.
	/// </summary>
	protected bool CheckOrbitBall(Vector3 _startPos, Vector3 _endPos, float _radius)
	{
		_startPos.y = _endPos.y = TargetBall.transform.position.y;
		return Physics.SphereCast(
								_startPos,
								_radius,
								_endPos - _startPos,
								out ballHitData,
								(_endPos - _startPos).magnitude,
								(int)checkLayer);
	}

	/// <summary>
	/// Fills postureData for one of four states, in this priority: follow-through after a serve,
	/// serving, waiting (the other racket is serving or receiving is off), and receiving. Angles
	/// are wrapped into 0–360 with (a + 360) % 360, so -15 becomes 345. If _isUpdate is set, the
	/// transforms ease toward the target; otherwise they snap to it.
	/// </summary>
	protected override void CalcPosture(Vector3 _localPos, float _ballForecastPosX, bool _isUpdate = false)
	{
		rootBaseRot.SetEulerAnglesY(0f);

		// The base model rotation is MODEL_DEF_ROT with x and z turned by 180 degrees. Each branch
		// then replaces z.
		Vector3 euler = new Vector3(MODEL_DEF_ROT.x - 180f, MODEL_DEF_ROT.y, MODEL_DEF_ROT.z - 180f);
		postureData.objModelLocalEulerAngles = Quaternion.Euler(euler);

		if (serveAfterTime > 0f)
		{
			postureData.rootBaseRotEulerAnglesX = 75f * transform.forward.z;
			postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

			postureData.rootBaseRotEulerAnglesZ = -15f * transform.forward.z;
			postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;

			euler.z = 10f * (servePosType == ServePosType.RIGHT ? 1 : -1);
			euler.z = (euler.z + 360f) % 360f;

			postureData.objModelLocalEulerAngles = Quaternion.Euler(euler);
			postureData.rootBaseRotLocalPositionY = 0;
		}
		else if (IsServe == true)
		{
			// The toss stance raises the base by 1.25 and tilts it to 340, that is -20. The ready
			// stance tilts to +20 at base height.
			if (CheckTossStart(_localPos.z) == true || IsToss == true)
			{
				postureData.rootBaseRotEulerAnglesX = 340f * transform.forward.z;
				postureData.rootBaseRotLocalPositionY = 1.25f;
			}
			else
			{
				postureData.rootBaseRotEulerAnglesX = 20f * transform.forward.z;
				postureData.rootBaseRotLocalPositionY = 0;
			}
			postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

			postureData.rootBaseRotEulerAnglesZ = -15f * transform.forward.z;
			postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;


			euler.z = 10f * (servePosType == ServePosType.RIGHT ? 1 : -1);
			euler.z = (euler.z + 360f) % 360f;

			postureData.objModelLocalEulerAngles = Quaternion.Euler(euler);
		}

		else if (SingletonCustom<TutorialManager>.Instance.ServeRacket.IsServe == true || IsReceiveEnable == false)
		{

			// -0.7 is the forward limit that UpdateTouchPos enforces. At that limit the racket
			// stands upright; behind it, the racket tilts by 60.
			if (transform.localPosition.z > -0.7f)
			{
				postureData.rootBaseRotEulerAnglesX = 0;
			}
			else
			{
				postureData.rootBaseRotEulerAnglesX = 60f * transform.forward.z;
			}
			postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

			postureData.rootBaseRotEulerAnglesZ = -15f * transform.forward.z;
			postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;

			euler.z = 50f;
			euler.z = (euler.z + 360f) % 360f;

			postureData.objModelLocalEulerAngles = Quaternion.Euler(euler);

			postureData.rootBaseRotLocalPositionY = 0;
		}
		else
		{
			// The side is picked once per receive, or again only when the forecast x is at least
			// POSTURE_RE_SETTING away from the racket, so small shifts do not flip the pose. For
			// example, a forecast x of 1.2 against a racket x of 0.5 gives postureNo 0. The base Z
			// angle becomes -80, wrapped to 280, and with forward.z = 1 the model z becomes 330.
			if (isPostureSetting == false || Mathf.Abs(_ballForecastPosX - transform.position.x) >= POSTURE_RE_SETTING)
			{
				isPostureSetting = true;
				postureNo = (_ballForecastPosX - transform.position.x) > 0f ? 0 : 1;
				
			}

			float y = (postureNo == 0 ? 80 : -80f);
			float z = (postureNo == 0 ? 30f : -30f) * transform.forward.z;

			postureData.rootBaseRotEulerAnglesX = 10f * transform.forward.z;
			postureData.rootBaseRotEulerAnglesX = (postureData.rootBaseRotEulerAnglesX + 360f) % 360f;

			postureData.rootBaseRotEulerAnglesZ = -y;
			postureData.rootBaseRotEulerAnglesZ = (postureData.rootBaseRotEulerAnglesZ + 360f) % 360f;

			z = (-z + 360f) % 360f;
			euler.z = z;
			postureData.objModelLocalEulerAngles = Quaternion.Euler(euler);

			// Divided by the local scale to turn the world-sized check width into the base's local
			// height.
			postureData.rootBaseRotLocalPositionY = CHECK_SIZE.x * 1.5f / transform.localScale.x;
		}

		if (_isUpdate == true)
		{
			// The ease rate is the angle gap clamped to 1–7, or 1–10 for X, and is used as a
			// per-second lerp factor. A 30-degree gap at 60 fps gives about 7 × 0.016 ≈ 0.11 per
			// frame. Because the gap is non-negative, the Sign factor is 1.
			float f = Mathf.Abs(rootBaseRot.localEulerAngles.z - postureData.rootBaseRotEulerAnglesZ);
			f = Mathf.Clamp(Mathf.Abs(f), 1f, 7f) * Mathf.Sign(f);
			rootBaseRot.SetEulerAnglesZ(Mathf.LerpAngle(rootBaseRot.localEulerAngles.z, postureData.rootBaseRotEulerAnglesZ, f * Time.deltaTime));

			f = Mathf.Abs(rootBaseRot.localEulerAngles.x - postureData.rootBaseRotEulerAnglesX);
			f = Mathf.Clamp(Mathf.Abs(f), 1f, 10f) * Mathf.Sign(f);
			rootBaseRot.SetEulerAnglesX(Mathf.LerpAngle(rootBaseRot.localEulerAngles.x, postureData.rootBaseRotEulerAnglesX, f * Time.deltaTime));


			f = (objModel.transform.localRotation.eulerAngles - postureData.objModelLocalEulerAngles.eulerAngles).magnitude;
			f = Mathf.Clamp(Mathf.Abs(f), 1f, 7f) * Mathf.Sign(f);
			objModel.transform.localRotation = Quaternion.Lerp(objModel.transform.localRotation, postureData.objModelLocalEulerAngles, f * Time.deltaTime);

			// Height eases at ten times the remaining gap with no clamp. A gap of 1.25 gives 12.5
			// per second, about 0.2 per frame at 60 fps.
			f = Mathf.Abs(rootBaseRot.localPosition.y - postureData.rootBaseRotLocalPositionY);
			f *= 10f;
			rootBaseRot.SetLocalPositionY(Mathf.Lerp(rootBaseRot.localPosition.y, postureData.rootBaseRotLocalPositionY, f * Time.deltaTime));

		}
		else
		{
			rootBaseRot.SetEulerAnglesZ(postureData.rootBaseRotEulerAnglesZ);
			rootBaseRot.SetEulerAnglesX(postureData.rootBaseRotEulerAnglesX);
			objModel.transform.localRotation = postureData.objModelLocalEulerAngles;
			rootBaseRot.SetLocalPositionY(postureData.rootBaseRotLocalPositionY);
		}

	}
	protected override void UpdateTouchPos()
	{
		// The ray from the stage camera through the touch point is tested against the
		// CheckTouchPos layer within 50 units. On a miss, the racket keeps its current position.
		Ray ray = RectTransformUtility.ScreenPointToRay(SingletonCustom<TutorialManager>.Instance.StageCamera, SingletonCustom<TouchHelper>.Instance.GetTouchPos((TouchHelper.TouchType)racketNo));
		RaycastHit hit;
		Vector3 newPos = transform.position;

		if (Physics.Raycast(ray, out hit, 50f, GameDataParams.ConvertLayerMask("CheckTouchPos")))
		{
			newPos = hit.point;
		}

		// The racket is placed ahead of the touch point along its facing direction: 0.5 in
		// multiplayer with no CPU, 0.2 otherwise.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) == true && GameSaveData.GetCpuNum() == 0)
		{
			transform.SetPosition(newPos.x, transform.position.y, newPos.z + (0.5f * transform.forward.z));
		}
		else
		{
			transform.SetPosition(newPos.x, transform.position.y, newPos.z + (0.2f * transform.forward.z));
		}

		// Before the toss, the racket cannot pass the serve point, using the same topAnchor offset
		// as SetServe.
		if (IsServe == true && IsToss == false)
		{
			if (transform.localPosition.z >
				servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z))
			{
				transform.SetLocalPositionZ(servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z));
			}


		}

		// The racket never goes past local z -0.7, whatever state it is in.
		if (transform.localPosition.z > -0.7f)
		{
			transform.SetLocalPositionZ(-0.7f);


		}

	}

	public override void HitCheck(Rigidbody _rigid)
	{
		// 打球位置チェック
		if (_rigid.transform.localPosition.y > BALL_HEIGHT_MAX)
		{
			return;
		}

		if (isReceiveReverberation == true)
		{
			return;
		}

		// The ball's forecast crossing x shapes the hit area built for this frame.
		float forecastX = TargetBall.CalcForecastPosX(transform.position.z);

		// 何かに当たったかのチェック
		hitAreaData = CreateHitAreaData(hitColPoint, transform.localPosition, forecastX);
		// These values are refreshed on each hit test. If a logged point produces the hit, they
		// are replaced by that point's area.
		HitCheckColCenterPos = hitAreaData.pos;
		HitCheckWidth = hitAreaData.size.x;
		HitCheckHeight = hitAreaData.size.y;

		// まずラケットから前方に飛ばしてチェック
		hitAreaData.hit =
			Physics.BoxCast(
				HitCheckColCenterPos - checkPoint.forward * CHECK_LENGTH,
				hitAreaData.size * 0.5f,
				checkPoint.forward,
				out ballHitData,
				transform.rotation,
				CHECK_LENGTH,
				(int)checkLayer);

		// キューブサイズが小さい場合ビームが当たらなくなるので、もしビームに当たらなかた場合重なってるのを確認
		if (hitAreaData.hit == false)
		{
			hitAreaData.hit = Physics.CheckBox(transform.position, hitAreaData.size * 0.5f, transform.rotation, (int)checkLayer);
		}

		// あたらなければ、
		if (hitAreaData.hit == false)
		{
			// Logged check points are tried from the last index down to 0, and the first hit stops
			// the search.
			for (int i = arrayCheckPointLog.Length - 1; i >= 0; --i)
			{
				hitAreaData = CheckHitArrayCheckPointLog(i, forecastX, ballHitData);
				if (hitAreaData.hit == true)
				{
					HitCheckColCenterPos = hitAreaData.pos;
					HitCheckWidth = hitAreaData.size.x;
					HitCheckHeight = hitAreaData.size.y;
					break;
				}
			}
		}

		if (hitAreaData.hit == true)
		{
			// The return is tied to the coroutine.
			StartCoroutine(_ShotReceive(_rigid));
		}
	}

	/// <summary>
	/// Racket 1 faces the other way, so its side is flipped with 1 - value before clamping. LEFT
	/// clamps to [-w/2, 0] and RIGHT to [0, w/2], where w is court 0's width; any other value
	/// returns 0. With w = 8, x = 3 gives 0 for LEFT and 3 for RIGHT. The RIGHT branch also stores
	/// its result in ballServePos.x.
	/// </summary>
	public float ClampServeArea(float _localPosX, Racket.ServePosType _servePosType)
	{
		if (racketNo == 1)
		{
			_servePosType = (ServePosType)(1 - (int)_servePosType);
		}
		switch (_servePosType)
		{
			case ServePosType.LEFT:
				return Mathf.Clamp(_localPosX, -SingletonCustom<TutorialManager>.Instance.CourtSize[0].size.x * 0.5f, 0);
			case ServePosType.RIGHT:
				return ballServePos.x = Mathf.Clamp(_localPosX, 0f, SingletonCustom<TutorialManager>.Instance.CourtSize[0].size.x * 0.5f);
		}
		return 0f;
	}


	/// <summary>
	/// Ignores the incoming velocity and solves a new one. Gravity is raised to 1.5 times base, and
	/// the ball is lifted to at least two ball sizes above the serve point. It is then aimed at
	/// GetServeTargetPos, with the last move vector as the aim direction. Flight time is 0.55 for
	/// racket 0 and 0.8 for racket 1. Only racket 0 spawns the hit effect, and the gauge grows by
	/// 0.1.
	/// </summary>
	private void ServeShot(Vector3 _velocity)
	{
		Debug.Log("サーブショット");
		Physics.gravity = GameDataParams.BASE_GRAVITY * 1.5f;
		if (TargetBall.transform.localPosition.y < servePoint.localPosition.y + TargetBall.BallSize * 2f)
		{
			TargetBall.transform.SetLocalPositionY(servePoint.localPosition.y + TargetBall.BallSize * 2f);
		}
		TargetBall.ForecastDropPos = GetServeTargetPos(racketNo, TargetBall.transform.position, servePosType, vecPrevMove);

		float flyTime = 0.55f;
		if (racketNo == 1)
		{
			flyTime = 0.8f;
		}

		_velocity = CalcManager.GetVelocityPositionVec(
													TargetBall.transform.position,
													TargetBall.ForecastDropPos,
													flyTime,
													Physics.gravity.y);
		TargetBall.Standby(false);
		TargetBall.Rigid.velocity = _velocity;
		TargetBall.SetRacketHit(racketNo, true);
		if (racketNo == 0)
		{
			GameObject effect = Instantiate(Resources.Load("EffectReceive_" + GameDataParams.GetRacketData(selectNo).hitEffect), TargetBall.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect) as GameObject;
		}
		SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].AddGauge(0.1f);
	}

	private void SuperShot()
	{
		// Each type gets its own gravity. DROP keeps the base gravity that the hit callback set
		// just before.
		switch (BaseData.superShotType)
		{
			case GameDataParams.SuperShotType.SMASH:
				Physics.gravity = GameDataParams.BASE_GRAVITY * 3.5f;
				break;
			case GameDataParams.SuperShotType.SLICE:
				Physics.gravity = GameDataParams.BASE_GRAVITY * 2.0f;
				break;
			case GameDataParams.SuperShotType.ROB:
				Physics.gravity = GameDataParams.BASE_GRAVITY * 5f;
				break;
			case GameDataParams.SuperShotType.DROP:
				break;
		}

		Vector3 target = new Vector3(0,
									 SingletonCustom<TutorialManager>.Instance.SurfaceLocalPos.y,
									 SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.z * Mathf.Sign(transform.forward.z));

		Vector3 testPos = ShotTargetPos(
									TargetBall.transform.localPosition,
									TargetBall.Rigid.velocity.normalized,
									target,
									SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size,
									TargetBall.BallSize);


		// DROP keeps a quarter of the forecast depth and clamps it inside half the service court's
		// depth.
		if (BaseData.superShotType == GameDataParams.SuperShotType.DROP)
		{
			// ドロップの場合奥に球が飛ばないように調整
			testPos.z = Mathf.Clamp(
				testPos.z * 0.25f,
				-SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[1 - racketNo].size.z * 0.5f,
				SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[1 - racketNo].size.z * 0.5f);
		}
		// ROB pushes the landing point deep. For example, a forecast z of 10 with a court depth of
		// 12 gives 2.5 + 9 = 11.5.
		if (BaseData.superShotType == GameDataParams.SuperShotType.ROB)
		{
			testPos.z = testPos.z * 0.25f +
				SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.z * 0.75f * Mathf.Sign(testPos.z);
		}

		testPos.y = 0f;
		testPos += SingletonCustom<TutorialManager>.Instance.SurfacePos;
		TargetBall.ForecastDropPos = testPos;
		switch (BaseData.superShotType)
		{
			case GameDataParams.SuperShotType.SMASH:
				TargetBall.ForecastDropTime = 0.4f;
				// A ball below the net top gets half of that gap added to its flight time, giving
				// it time to clear the net.
				TargetBall.ForecastDropTime += Mathf.Max((SingletonCustom<TutorialManager>.Instance.NetTopPos.y - TargetBall.transform.position.y) * 0.5f, 0f);
				break;
			case GameDataParams.SuperShotType.SLICE:
				TargetBall.ForecastDropTime = 0.5f;
				TargetBall.ForecastDropTime += Mathf.Max((SingletonCustom<TutorialManager>.Instance.NetTopPos.y - TargetBall.transform.position.y) * 0.5f, 0f);

				break;
			case GameDataParams.SuperShotType.ROB:
				TargetBall.ForecastDropTime = 0.6f;
				break;
			case GameDataParams.SuperShotType.DROP:
				TargetBall.ForecastDropTime = 0.75f;
				break;
		}

		Vector3 velocity = CalcManager.GetVelocityPositionVec(
														TargetBall.transform.position,
														TargetBall.ForecastDropPos,
														TargetBall.ForecastDropTime,
														Physics.gravity.y);
		GameObject effect = Instantiate(Resources.Load("EffectSmash"), TargetBall.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect) as GameObject;
		if (BaseData.superShotType == GameDataParams.SuperShotType.SLICE)
		{
			// Slice turns the velocity by 35 degrees about Y. The turn direction flips with the
			// signs of the x and z velocity.
			velocity = CalcManager.PosRotation2D(velocity, CalcManager.mVector3Zero, -35f * Mathf.Sign(velocity.x) * Mathf.Sign(velocity.z), CalcManager.AXIS.Y);
		}
		TargetBall.Rigid.velocity = velocity;
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SUPER_SHOT, false, 0f, 1f, 1f, 0f);
		isSuper = true;
		TargetBall.SetSuperShot(BaseData.superShotType);

		isReceiveReverberation = false;
		// A super shot empties the gauge. Smash and normal shots add to it instead.
		SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].ResetGauge();
	}

	/// <summary>
	/// Aims like a super shot but with a margin of two ball sizes. Flight time is 0.6 plus half of
	/// the ball's gap below the net top: a ball at 0.5 under a net top of 1.0 gets 0.85, and a ball
	/// above the net gets 0.6.
	/// </summary>
	private void SmashShot()
	{
		Vector3 target = new Vector3(0,
									 SingletonCustom<TutorialManager>.Instance.SurfaceLocalPos.y,
									 SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.z * Mathf.Sign(transform.forward.z));

		Vector3 testPos = ShotTargetPos(
									TargetBall.transform.localPosition,
									TargetBall.Rigid.velocity.normalized,
									target,
									SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size,
									TargetBall.BallSize * 2f);
		testPos.y = 0f;
		testPos += SingletonCustom<TutorialManager>.Instance.SurfacePos;
		TargetBall.ForecastDropPos = testPos;
		TargetBall.ForecastDropTime = 0.6f + Mathf.Max((SingletonCustom<TutorialManager>.Instance.NetTopPos.y - TargetBall.transform.position.y) * 0.5f, 0f);

		Vector3 velocity = CalcManager.GetVelocityPositionVec(
														TargetBall.transform.position,
														TargetBall.ForecastDropPos,
														TargetBall.ForecastDropTime,
														Physics.gravity.y);
		GameObject effect = Instantiate(Resources.Load("EffectSmash"), TargetBall.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect) as GameObject;
		// The ball's viewport position in cameraTarget is mapped into the touch camera's world,
		// raised by 80 units and flattened to local z 0, so the smash text appears over the ball.
		Vector3 effectPos = cameraTarget.WorldToViewportPoint(TargetBall.transform.position);
		Vector3 effectPos_World = SingletonCustom<TouchManager>.Instance.myCamera.ViewportToWorldPoint(effectPos);
		effectPos_World.y += 80f;
		GameObject effectF = Instantiate(Resources.Load("EffectSmashFont"), effectPos_World, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect) as GameObject;
		effectF.transform.SetLocalPositionZ(0f);
		TargetBall.Rigid.velocity = velocity;
		PlayReceiveSe(true);
		isSmash = true;

		TargetBall.SetSmashEffect();

		isReceiveReverberation = false;
		SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].AddGauge(0.2f);
	}

	/// <summary>
	/// Keeps the ball's current flight and only predicts where and when it meets the surface
	/// height.
	/// </summary>
	private void NormalShot()
	{
		Debug.Log("通常ショット");
		TargetBall.ForecastDropPos = CalcManager.GetVelocityFallPositionY(
													TargetBall.Rigid.velocity, 
													TargetBall.transform.position, 
													SingletonCustom<TutorialManager>.Instance.SurfacePos.y, 
													Physics.gravity.y);
		TargetBall.ForecastDropTime = CalcManager.GetVelocityFallGroundTime(
													TargetBall.Rigid.velocity,
													TargetBall.transform.position,
													SingletonCustom<TutorialManager>.Instance.SurfacePos.y,
													Physics.gravity.y);
		Vector3 tPos = TargetBall.ForecastDropPos;

		// A landing wider than half the opponent's court width is pulled back in with some
		// probability. Random.Range(0, 100) returns 0–99, so with GetControlCorrMag() = 0, 81 of
		// the 100 values pass.
		if (Mathf.Abs(SingletonCustom<TutorialManager>.Instance.SurfacePos.x - tPos.x) > SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.x * 0.5f &&
			UnityEngine.Random.Range(0, 100) <= 80f + GetControlCorrMag() * 20f)
		{
			// X is set just inside the sideline, by up to half a ball size, on the side the ball
			// is travelling toward.
			tPos.x = SingletonCustom<TutorialManager>.Instance.SurfacePos.x + 
					(SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.x * 0.5f - TargetBall.BallSize * UnityEngine.Random.Range(0f, 0.5f)) *
					Mathf.Sign(TargetBall.Rigid.velocity.x);

			// A landing short of half the court depth is also pushed out to 50–75 percent of that
			// depth. The velocity is then re-solved for the same flight time.
			if (Mathf.Abs(SingletonCustom<TutorialManager>.Instance.SurfacePos.z - tPos.z) < SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.z * 0.5f)
			{
				tPos.z = SingletonCustom<TutorialManager>.Instance.SurfacePos.z +
					SingletonCustom<TutorialManager>.Instance.CourtSize[1 - racketNo].size.z * UnityEngine.Random.Range(0.5f, 0.75f) *
						Mathf.Sign(TargetBall.Rigid.velocity.z);
			}
			TargetBall.ForecastDropPos = tPos;
			TargetBall.Rigid.velocity = CalcManager.GetVelocityPositionVec(
													TargetBall.transform.position,
													TargetBall.ForecastDropPos,
													TargetBall.ForecastDropTime,
													Physics.gravity.y);
		}

		GameObject effect = Instantiate(Resources.Load("EffectReceive_" + GameDataParams.GetRacketData(selectNo).hitEffect), TargetBall.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect) as GameObject;
		PlayReceiveSe(false);
		SingletonCustom<TutorialManager>.Instance.SuperGaugeList[racketNo].AddGauge(0.1f);
	}

	/// <summary>
	/// Moves the ball in a straight line along the given direction until it is _marginSpace short
	/// of the target z. For example, a ball at (0, y, -2) moving along (0.6, 0, 0.8) toward z = 12
	/// with a margin of 0.2 reaches z = 11.8 and x = 10.35. On a court 8 wide, x is then clamped to
	/// between 3.8 and 4.
	/// </summary>
	private Vector3 ShotTargetPos(Vector3 _ballPos, Vector3 _ballVelocity, Vector3 _baseLinePos, Vector3 _courtSize, float _marginSpace)
	{
		float dist = Mathf.Abs(_baseLinePos.z - _ballPos.z) - _marginSpace;
		float time = Mathf.Abs(dist / _ballVelocity.z);
		Vector3 testPos = _ballPos;
		testPos.y = _baseLinePos.y;
		testPos.z += time * _ballVelocity.z;
		testPos.x += time * _ballVelocity.x;
		if (Mathf.Abs(testPos.x) > _courtSize.x * 0.5f)
		{
			testPos.x = (_courtSize.x * 0.5f - _marginSpace * UnityEngine.Random.Range(0f, 1.0f)) * Mathf.Sign(testPos.x);
		}
		// A point that is still inside half the court's depth is pushed further out by up to half
		// that depth.
		if (Mathf.Abs(testPos.z) < _courtSize.z * 0.5f)
		{
			testPos.z += (_courtSize.z * 0.5f - _marginSpace * UnityEngine.Random.Range(0f, 1.0f)) * Mathf.Sign(testPos.z);
		}
		return testPos;
	}

	/// <summary>
	/// Starts from the center of service court 0. X is offset by a quarter of its width (LEFT
	/// positive, RIGHT negative, times the facing), and z is moved one service-court depth, minus
	/// 1.5 ball sizes, to the side set by the racket number.
	/// </summary>
	public Vector3 GetServeTargetPos(
								int _racketNo,
								Vector3 _ballPos,
								Racket.ServePosType _posType,
								Vector3 _shotDir)
	{

		Vector3 posTemp = SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[0].transform.position;
		posTemp.x += SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[0].size.x * 0.25f * (_posType == Racket.ServePosType.LEFT ? 1 : -1) * transform.forward.z;
		posTemp.z += (SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[0].size.z - TargetBall.BallSize * 1.5f) * (_racketNo == 0 ? 1f : -1f);

		// The aim angle is biased by 25 degrees toward the serve side, clamped to ±30, and moves x
		// by up to another quarter width. For example, an angle of 0 on RIGHT gives 25, so x
		// shifts by 25/30 of a quarter width: 0.83 on a court 4 wide.
		float dir = CalcManager.Rot(_shotDir * transform.forward.z, CalcManager.AXIS.Y);
		if (_posType == ServePosType.RIGHT)
		{
			dir += 25f;
		}
		else
		{
			dir -= 25f;
		}
		dir = Mathf.Clamp(dir, -30f, 30f);
		posTemp.x += SingletonCustom<TutorialManager>.Instance.ServiceCourtSize[0].size.x * 0.25f * (dir / 30f);
		return posTemp;
	}


}
