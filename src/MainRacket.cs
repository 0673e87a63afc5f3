/*
 * Controls one racket, human or CPU, through serve, toss and rally by extending Racket. Init must
 * run first: it stores three callbacks in the inherited fields hitMethod, serveMethod and
 * tossMethod. The hit callback picks a super, smash or normal shot, and each shot sets a target
 * drop point on the opponent's court. It then solves a ball velocity with
 * CalcManager.GetVelocityPositionVec under the current Physics.gravity, which is global and
 * rescaled per shot. CreateRacket chooses the CPU strength by game mode, Update runs the AI and
 * holds the ball during a serve, and FixedUpdate calls HitCheck while IsCanShot holds.
 */
using UnityEngine;

public class MainRacket : Racket
{
	// CPU強さ
	CpuArtificialIntelligence.AiStrength aiStrength;
	// ミス判定範囲の倍率
	float missCheckScale = 1f;

	//---------------------------------------------------------------------------
	// モデルデータのTransform
	//---------------------------------------------------------------------------
	public Transform RootModel
	{
		get { return rootModel; }
	}

	//---------------------------------------------------------------------------
	// メインラケットスクリプト初期化
	//---------------------------------------------------------------------------
	public void Init()
	{
		// 継承先でも実行する処理
		base.Init();

		// メインラケット用コールバック設定
		SettingsCallBack();
	}

	//---------------------------------------------------------------------------
	// メインラケット用のコールバック設定
	//---------------------------------------------------------------------------
	private void SettingsCallBack()
	{
		// ラケットで打ち返した際のコールバック登録
		hitMethod = () =>
		{
			// Clears this racket's own shot flags before choosing a new shot; the receive flags
			// record what kind of ball arrived and are read later by the branch below and by
			// NormalShot.
			isSmash = false;
			isSuper = false;
			isSmashReceive = CAC.Ball.IsSmash;
			isSuperReceive = CAC.Ball.IsSuper;
			// Resets global gravity so a normal return flies under base gravity even if the
			// previous shot raised it; SuperShot rescales it again afterwards.
			Physics.gravity = GameDataParams.BASE_GRAVITY;
			
			// Registers this racket as the last hitter before any shot method sets the ball's
			// velocity.
			CAC.Ball.SetRacketHit(racketNo);
			
			// レシーブ
			CAC.MRM.OnReceive(racketNo);

			// スーパー必殺
			if (CAC.MRM.IsSuperGaugeMax(racketNo))
			{
				// With a full gauge, a human fires the super shot when two or more touches are
				// counted for this racket's touch type or when MRM reports the super shot in use.
				// A CPU asks its AI, and when the incoming ball is itself a super it may also
				// answer one through CheckSuperShotReturn.
				if ((!GameSaveData.IsPlayerCpu(racketNo) && (SingletonCustom<TouchHelper>.Instance.CheckTouchNum((TouchHelper.TouchType)racketNo) >= 2 || CAC.MRM.IsUseSuperShot(racketNo))) ||
					GameSaveData.IsPlayerCpu(racketNo) & ((cpuAi.CheckSuperShot() || (isSuperReceive && cpuAi.CheckSuperShotReturn()))))
				{
					SuperShot();
				}
				else
				{
					// A smash needs all of these: the incoming ball is not a super, the ball is
					// smash-ready or the charge is full, and the racket's last move is over 1
					// sideways or over 1 forward along its facing. It must also not move backward
					// by more than 1. Example: forward.z = -1 and vecPrevMove.z = -1.5 gives 1.5 >
					// 1 forward, and 1.5 is not below -1, so the smash fires.
					if (!isSuperReceive && (CAC.Ball.IsSmashReady || IsMaxCharge()) && (Mathf.Abs(vecPrevMove.x) > 1f || vecPrevMove.z * Mathf.Sign(transform.forward.z) > 1f) && !(vecPrevMove.z * transform.forward.z < -1f))
					{
						SmashShot();
					}
					else
					{
						NormalShot();
					}
				}
			}
			else
			{
				// The same smash test as above, used when the super gauge is not full.
				if (!isSuperReceive && (CAC.Ball.IsSmashReady || IsMaxCharge()) && (Mathf.Abs(vecPrevMove.x) > 1f || vecPrevMove.z * Mathf.Sign(transform.forward.z) > 1f) && !(vecPrevMove.z * transform.forward.z < -1f))
				{
					SmashShot();
				}
				else
				{
					NormalShot();
				}
			}

			// The receive timer restarts at zero after each shot; NormalShot counts a value at or
			// below 0.1 as a miss.
			StopCharge(0.2f);
			CAC.Ball.ReceiveMoveTime = 0f;
		};

		// ラケットで打ち返したサーブ用のコールバック登録
		serveMethod = (Vector3 _velocity) =>
		{
			// ServeShot replaces the passed velocity with its own solved one, so the argument here
			// has no effect on the flight.
			ServeShot(_velocity);
		};

		// トス用のコールバック登録
		tossMethod = (Vector3 _velocity) =>
		{
			// A toss, unlike a serve, uses the supplied velocity unchanged and records this racket
			// as the last one to touch the ball.
			CAC.Ball.Standby();
			// 速度の更新
			CAC.Ball.Rigid.velocity = _velocity;
			CAC.Ball.LastTouchRacketNo = racketNo;
		};
	}

	//---------------------------------------------------------------------------
	// 動的にオブジェクトを作る時に呼ばれる
	//---------------------------------------------------------------------------
	public void CreateRacket()
	{
		// 継承先でも実行する処理
		base.CreateRacket();

		// BaseDataから取得済みのスーパー必殺シュットタイプをセットする
		CAC.MRM.SuperGaugeList[racketNo].SetSuperShotType(BaseData.superShotType);

		// プレイタイプがCPUの場合はCPU強さの決定を行う
		if (playType == PlayType.Cpu)
		{
			// Without a cpuAi nothing here sets aiStrength, which then keeps its default value.
			if (cpuAi != null)
			{
				switch (GameSaveData.GetSelectMainGameMode())
				{
				case GameSaveData.MainGameMode.SINGLE:
					// Single mode indexes the strength table by area number, wrapping with modulo;
					// an area number above the table length is forced to GIVE_UP_NOW. Example:
					// with a table of 5, area 7 first reads index 2 and is then overridden because
					// 7 > 5.
					aiStrength = GameDataParams.arraySingleAreaAiStrength[SingletonCustom<MainGameManager>.Instance.SingleAreaNum % GameDataParams.arraySingleAreaAiStrength.Length];
					if (SingletonCustom<MainGameManager>.Instance.SingleAreaNum > GameDataParams.arraySingleAreaAiStrength.Length)
					{
						aiStrength = CpuArtificialIntelligence.AiStrength.GIVE_UP_NOW;
					}
					cpuAi.Init(CAC.Ball, this, CAC.MRM.ArrayRacket[CAC.MRM.MAIN_PLAYER_RACKET_NO], CAC.MFM.Desk.CourtSize, aiStrength, (IsBoss) ? CpuArtificialIntelligence.AiType.BOSS : CpuArtificialIntelligence.AiType.NORMAL, CpuArtificialIntelligence.AiTacticsType.BALANCE);
					break;

				case GameSaveData.MainGameMode.MULTI:
					// In multi mode the AI is set up here only in a CPU-versus-CPU battle;
					// otherwise neither cpuAi nor aiStrength is touched.
					if (CAC.MGM.IsMultiCpuBattle)
					{
						// Maps the saved setting onto AI levels, so WEAK becomes VERY_WEAK and
						// STRONG becomes MASTER; any other value falls back to COMMON.
						switch ((GameSaveData.CpuStrength)GameSaveData.GetCpuStrength())
						{
						case GameSaveData.CpuStrength.NOOB:
							aiStrength = CpuArtificialIntelligence.AiStrength.NOOB;
							break;
						case GameSaveData.CpuStrength.WEAK:
							aiStrength = CpuArtificialIntelligence.AiStrength.VERY_WEAK;
							break;
						case GameSaveData.CpuStrength.COMMON:
							aiStrength = CpuArtificialIntelligence.AiStrength.COMMON;
							break;
						case GameSaveData.CpuStrength.STRONG:
							aiStrength = CpuArtificialIntelligence.AiStrength.MASTER;
							break;
						case GameSaveData.CpuStrength.VERY_STRONG:
							aiStrength = CpuArtificialIntelligence.AiStrength.GIVE_UP_NOW;
							break;
						default:
							aiStrength = CpuArtificialIntelligence.AiStrength.COMMON;
							break;
						}
						cpuAi.Init(CAC.Ball, this, CAC.MRM.ArrayRacket[CAC.MRM.MAIN_PLAYER_RACKET_NO], CAC.MFM.Desk.CourtSize, aiStrength, (IsBoss) ? CpuArtificialIntelligence.AiType.BOSS : CpuArtificialIntelligence.AiType.NORMAL, CpuArtificialIntelligence.AiTacticsType.BALANCE);
					}
					break;

				case GameSaveData.MainGameMode.NETWORK:
					// Network play starts at COMMON with the rival's tactics from the network
					// data, then reads the strength back from the AI so NormalShot uses what the
					// AI holds.
					cpuAi.Init(CAC.Ball, this, CAC.MRM.ArrayRacket[CAC.MRM.MAIN_PLAYER_RACKET_NO], CAC.MFM.Desk.CourtSize, CpuArtificialIntelligence.AiStrength.COMMON, CpuArtificialIntelligence.AiType.NETWORK, (CpuArtificialIntelligence.AiTacticsType)SingletonCustom<NiftyNetwork>.Instance.rivalData.tactics);
					aiStrength = cpuAi.GetStrength();
					break;

				case GameSaveData.MainGameMode.TOURNAMENT:
					// Tournament casts twice the saved strength to the enum, so a saved value of 2
					// becomes enum value 4, and the tactics come from the save data.
					cpuAi.Init(CAC.Ball, this, CAC.MRM.ArrayRacket[CAC.MRM.MAIN_PLAYER_RACKET_NO], CAC.MFM.Desk.CourtSize, (CpuArtificialIntelligence.AiStrength)(GameSaveData.GetCpuStrength() * 2), CpuArtificialIntelligence.AiType.TOURNAMENT, (CpuArtificialIntelligence.AiTacticsType)GameSaveData.GetCpuTactics());
					aiStrength = cpuAi.GetStrength();
					break;
				}
			}
			if (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE))
			{
				// In single mode only, the model spins 360 degrees locally over 2 seconds after a
				// 3-second delay for a boss or 2 seconds otherwise. At the same delay the
				// transition SE plays and AppearEffect spawns at the racket under the effect root.
				float effectDelay = (IsBoss) ? 3f : 2f;
				iTween.RotateAdd(rootModel.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 360f, iTween.PARAM_LIST.TIME, 2.0f, iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.DELAY, effectDelay));
				WaitAfterExec(effectDelay, () => {
					SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TRANSITION);
					GameObject heartPrefab = Instantiate(Resources.Load("AppearEffect"), transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;
				});
			}
		}
	}

	//---------------------------------------------------------------------------
	// サーブ用の設定
	//---------------------------------------------------------------------------
	public void SetServe(ServePosType _servePosType = ServePosType.MAX, bool _oneMore = false)
	{
		// A serving racket cannot receive, since IsCanShot requires both !IsServe and
		// IsReceiveEnable.
		IsReceiveEnable = false;
		IsServe = true;
		// サーブ位置のセット
		if (_servePosType != ServePosType.MAX)
		{
			// The MAX default means the serve side from the previous point is kept.
			servePosType = _servePosType;
		}

		// A repeated toss keeps the current X; otherwise RIGHT or LEFT puts the racket at plus or
		// minus a quarter of its own court width, e.g. width 2 gives x = ±0.5.
		if (!_oneMore)
		{
			switch (servePosType)
			{
			case ServePosType.RIGHT:
				transform.SetLocalPositionX(CAC.MFM.Desk.CourtSize[racketNo].size.x * 0.25f);
				break;
			case ServePosType.LEFT:
				transform.SetLocalPositionX(-CAC.MFM.Desk.CourtSize[racketNo].size.x * 0.25f);
				break;
			}
		}

		CalcPosture(transform.localPosition, 0f, false);

		// A CPU racket, a racket not gripped, or one further forward than the allowed serve line
		// is snapped back. It is first placed at the serve point's Z and its posture recomputed so
		// topAnchor moves with it. It is then pulled back by the Z distance between topAnchor and
		// the racket in that posture.
		if (!isGrip || GameSaveData.IsPlayerCpu(racketNo) || transform.localPosition.z > servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z))
		{
			transform.SetLocalPositionZ(servePoint.localPosition.z);
			CalcPosture(transform.localPosition, 0f, false);
			transform.SetLocalPositionZ(servePoint.localPosition.z - Mathf.Abs(topAnchor.position.z - transform.position.z));
		}
	}

	//---------------------------------------------------------------------------
	// レシーバー用の設定
	//---------------------------------------------------------------------------
	public void SetReceiver(ServePosType _servePosType = ServePosType.MAX)
	{
		IsReceiveEnable = true;
		// The receiver starts at the serve point; when _servePosType is MAX it is still stored,
		// and the switch leaves X at the serve point's value.
		transform.localPosition = servePoint.localPosition;
		servePosType = _servePosType;
		switch (servePosType)
		{
		case ServePosType.RIGHT:
			transform.SetLocalPositionX(CAC.MFM.Desk.CourtSize[racketNo].size.x * 0.25f);
			break;
		case ServePosType.LEFT:
			transform.SetLocalPositionX(-CAC.MFM.Desk.CourtSize[racketNo].size.x * 0.25f);
			break;
		}
		transform.SetLocalPositionZ(servePoint.localPosition.z);
	}

	//---------------------------------------------------------------------------
	// 開始時の設定
	//---------------------------------------------------------------------------
	public void StartSettings(bool _isOneMoreToss = false)
	{
		// Clears the per-point flags after the base reset, and restores the full-width miss window
		// that NormalShot narrows during a rally.
		base.StartSettings(_isOneMoreToss);
		IsReceiveEnable = false;
		IsToss = false;
		IsServe = false;
		IsWaitToss = true;
		isSuper = false;
		isSmash = false;
		isPostureSetting = false;
		missCheckScale = 1f;
	}

	//---------------------------------------------------------------------------
	// 更新処理
	//---------------------------------------------------------------------------
	void Update()
	{
		// 待機中であるか
		IsWaitToss = SingletonCustom<MainGameManager>.Instance.IsWait;
		// IsWaitToss is refreshed before these early returns, but while the result or DM is open
		// neither the AI nor base.Update runs.
		if (SingletonCustom<LayoutManager>.Instance.IsShowResult())
		{
			return;
		}

		if(SingletonCustom<DM>.Instance.IsOpen())
		{
			return;
		}

		if (playType == PlayType.Cpu && !IsWaitToss && cpuAi != null)
		{
			// The AI acts only while play is not waiting, and its return value becomes smashState.
			smashState = cpuAi.CpuAction();
		}

		if (IsServe && !IsToss)
		{
			// Before the toss, a human player's ball is hidden until the serve-start check begins,
			// and it is held at its default depth on this racket's side (sign of facing) and at
			// the serve X.
			if (playType == PlayType.Player && !isCheckServeStart)
			{
				CAC.Ball.SetAlpha(false);
			}
			CAC.Ball.transform.SetLocalPositionZ(CAC.Ball.DefPos.z * Mathf.Sign(transform.forward.z));
			CAC.Ball.transform.SetLocalPositionX(ballServePos.x);
		}
		// タッチされたらトスのヒントを止める
		if (SingletonCustom<TouchHelper>.Instance.CheckTouch((TouchHelper.TouchType)racketNo))
		{
			// Any touch for this racket's touch type stops the toss hint.
			CAC.LM.StopTossHint();
		}

		base.Update();
	}

	//---------------------------------------------------------------------------
	// 物理計算更新
	//---------------------------------------------------------------------------
	void FixedUpdate()
	{
		// 継承先でも実行する処理
		base.FixedUpdate();
		if (SingletonCustom<MainGameManager>.Instance.IsWait)
		{
			return;
		}

		// サーブチェック中で無い時は弾のアルファを有効化する
		if (isCheckServeStart || IsToss || !IsServe)
		{
			// Shows the ball again once the serve check starts, the toss happens or no serve is
			// pending, undoing the hiding done in Update.
			CAC.Ball.SetAlpha(true);
		}

		if (IsCanShot())
		{
			// Hit detection runs in the physics step and only while IsCanShot holds.
			HitCheck(CAC.Ball.Rigid);
		}
	}

	//---------------------------------------------------------------------------
	// 弾を打ち返しできるか
	//---------------------------------------------------------------------------
	public bool IsCanShot()
	{
		// A ball is playable only outside a serve, with receive enabled, and before the serve
		// check or the point is settled. It must also be forecast to land in this racket's court
		// or have bounced at least once, so a ball heading out is left alone until it bounces.
		return !IsServe && IsReceiveEnable && !CAC.Ball.IsCheckServe && !CAC.Ball.IsPointConfirmed &&
			(CAC.MFM.CheckInCourt(CAC.Ball.ForecastDropPos, racketNo) || 0 < CAC.Ball.BoundCnt);
	}

	#region Shot

	//---------------------------------------------------------------------------
	// サーブ打ち
	//---------------------------------------------------------------------------
	private void ServeShot(Vector3 _velocity)
	{
		// 打ち返す時の重力の変更
		Physics.gravity = GameDataParams.BASE_GRAVITY * 1.5f;
		// 地面に落としたいのでサーブの最低位置以下にボールがあれば強制的に移動させる
		if (CAC.Ball.transform.localPosition.y < servePoint.localPosition.y + CAC.Ball.BallSize * 2f)
		{
			// Keeps the ball at least two ball sizes above the serve point, so the solved path
			// starts high enough to come down onto the court.
			CAC.Ball.transform.SetLocalPositionY(servePoint.localPosition.y + CAC.Ball.BallSize * 2f);
		}

		// Targetの設定 強制打ち返し位置のため物理計算が多少おかしくても理論値で位置を出してそこから軌道計算で射角を出す
		CAC.Ball.ForecastDropPos = CAC.MFM.GetServeTargetPos(racketNo, CAC.Ball.transform.position, servePosType, vecPrevMove);

		// 発射時間計算
		float time = 0.75f - GameDataParams.GetRacketData(selectNo).power[colorNo] / GameDataParams.MAX_PARAM_VALUE * 0.1f - 0.2f * Mathf.Clamp(CAC.Ball.transform.position.y - CAC.MFM.SurfaceAnchor.position.y, 0f, 1f);
		// Solves the launch velocity for the 1.5x gravity set above, so the ball reaches
		// ForecastDropPos after that time.
		_velocity = CalcManager.GetVelocityPositionVec(CAC.Ball.transform.position, CAC.Ball.ForecastDropPos, time, Physics.gravity.y);
		CAC.Ball.Standby(false);
		// 速度の更新
		CAC.Ball.Rigid.velocity = _velocity;
		// 最終打ち返しラケット番号の登録
		CAC.Ball.SetRacketHit(racketNo, true);
		// The effect prefab name is built from the racket's hitEffect value, so each racket type
		// loads its own receive effect.
		GameObject snkPrefab = Instantiate(Resources.Load("EffectReceive_" + GameDataParams.GetRacketData(selectNo).hitEffect), 
			CAC.Ball.transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

		// レシーブ
		CAC.MRM.OnReceive(racketNo);		
		// スーパーゲージUP
		CAC.MRM.AddSuperGauge(racketNo, 0.15f * GetSuperShotChargeMag());
	}

	//---------------------------------------------------------------------------
	// スーパーショット
	//---------------------------------------------------------------------------
	private void SuperShot()
	{
		// 打った必殺技に応じて引力を変更
		switch (BaseData.superShotType)
		{
		// Gravity per super type: smash 3.5x, slice 2x and rob 5x base; drop keeps the base
		// gravity set by the hit callback.
		case GameDataParams.SuperShotType.SMASH:
			Physics.gravity = GameDataParams.BASE_GRAVITY * 3.5f;
			break;

		case GameDataParams.SuperShotType.SLICE:
			Physics.gravity = GameDataParams.BASE_GRAVITY * 2f;
			break;

		case GameDataParams.SuperShotType.ROB:
			Physics.gravity = GameDataParams.BASE_GRAVITY * 5f;
			break;

		case GameDataParams.SuperShotType.DROP:
			break;
		}

		// 相手のコートサイズの中央位置取得
		Vector3 targetPos = new Vector3(0f, CAC.MFM.SurfaceLocalPos.y, CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * Mathf.Sign(transform.forward.z));
		// ボールの位置と予想角度とコートサイズとボールサイズから現時点での着弾位置を予測
		Vector3 dropPos = ShotTargetPos(CAC.Ball.transform.localPosition, CAC.Ball.Rigid.velocity.normalized, targetPos, CAC.MFM.Desk.CourtSize[1 - racketNo].size, CAC.Ball.BallSize);

		// 必殺技別で狙う位置の補正
		switch (BaseData.superShotType)
		{
		case GameDataParams.SuperShotType.DROP:
			// Drop lands short: a quarter of the projected depth, kept within half the service
			// court. Example: z 3 with service depth 2 gives 0.75, inside ±1.
			dropPos.z = Mathf.Clamp(dropPos.z * 0.25f, -CAC.MFM.Desk.ServiceCourtSize[1 - racketNo].size.z * 0.5f, CAC.MFM.Desk.ServiceCourtSize[1 - racketNo].size.z * 0.5f);
			break;

		case GameDataParams.SuperShotType.ROB:
			// Rob lands deep: a quarter of the projected depth plus three quarters of the court
			// depth, same sign. Example: z 1.6 with depth 2 gives 0.4 + 1.5 = 1.9.
			dropPos.z = dropPos.z * 0.25f + CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * 0.75f * Mathf.Sign(dropPos.z);
			break;

		case GameDataParams.SuperShotType.SLICE:
			// Slice pulls the landing point 25% toward the centre line before the velocity is
			// rotated below.
			dropPos.x *= 0.75f;
			break;
		}

		// ShotTargetPos works in local coordinates; zeroing Y and adding SurfacePos turns the
		// point into a world position on the court surface.
		dropPos.y = 0f;
		dropPos += CAC.MFM.SurfacePos;

		// 弾の狙い位置を変更
		CAC.Ball.ForecastDropPos = dropPos;
		switch (BaseData.superShotType)
		{
		case GameDataParams.SuperShotType.SMASH:
			// Smash and slice get extra flight time of half the ball's height below the net top.
			// Example: a smash from 0.4 below the net takes 0.4 + 0.2 = 0.6 seconds; rob and drop
			// use fixed times.
			CAC.Ball.ForecastDropTime = 0.4f + Mathf.Max((CAC.MFM.NetTopPos - CAC.Ball.transform.position.y) * 0.5f, 0f);
			break;

		case GameDataParams.SuperShotType.SLICE:
			CAC.Ball.ForecastDropTime = 0.5f + Mathf.Max((CAC.MFM.NetTopPos - CAC.Ball.transform.position.y) * 0.5f, 0f);
			break;

		case GameDataParams.SuperShotType.ROB:
			CAC.Ball.ForecastDropTime = 0.6f;
			break;

		case GameDataParams.SuperShotType.DROP:
			CAC.Ball.ForecastDropTime = 0.75f;
			break;
		}
		// そして弾の物理計算から弾の軌道を計算して速度を更新する
		Vector3 power = CalcManager.GetVelocityPositionVec(CAC.Ball.transform.position, CAC.Ball.ForecastDropPos, CAC.Ball.ForecastDropTime, Physics.gravity.y);

		// 演出
		GameObject snkPrefab = Instantiate(Resources.Load("EffectSmash"), 
			CAC.Ball.transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

		// スライスの時はボール速度を回転させる
		if (BaseData.superShotType == GameDataParams.SuperShotType.SLICE)
		{
			// The velocity is rotated 35 degrees after solving, in a direction set by the signs of
			// its x and z, so a slice curves away from the straight path to ForecastDropPos.
			power = CalcManager.PosRotation2D(power, CalcManager.mVector3Zero, -35f * Mathf.Sign(power.x) * Mathf.Sign(power.z));
		}
		// 計算速度を弾の速度へ反映する
		CAC.Ball.Rigid.velocity = power;

		// SE
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SUPER_SHOT);
		// 次回のボールの軌道計算で補正入れる
		isSuper = true;
		// The ball learns which super type hit it, and the gauge is reset only after the shot has
		// been applied.
		CAC.Ball.SetSuperShot(BaseData.superShotType);
		isReceiveReverberation = false;

		CAC.MRM.ResetSuperGauge(racketNo);
	}

	//---------------------------------------------------------------------------
	// スマッシュ放つ
	//---------------------------------------------------------------------------
	private void SmashShot()
	{
		// 打った弾の位置と予想角度とスマッシュとしてのサイズ(ボールサイズ*2)を取得
		Vector3 dropPos = ShotTargetPos(CAC.Ball.transform.localPosition, CAC.Ball.Rigid.velocity.normalized, new Vector3(0f, CAC.MFM.SurfaceLocalPos.y, CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * Mathf.Sign(transform.forward.z)), CAC.MFM.Desk.CourtSize[1 - racketNo].size, CAC.Ball.BallSize * 2f);
		dropPos.y = 0f;
		dropPos += CAC.MFM.SurfacePos;

		CAC.Ball.ForecastDropPos = dropPos;
		// Base flight of 0.6 seconds plus half the ball's height below the net top; a ball above
		// the net adds nothing.
		CAC.Ball.ForecastDropTime = 0.6f + Mathf.Max((CAC.MFM.NetTopPos - CAC.Ball.transform.position.y) * 0.5f, 0f);
		// そして弾の物理計算から弾の軌道を計算して速度を更新する
		Vector3 power = CalcManager.GetVelocityPositionVec(CAC.Ball.transform.position, CAC.Ball.ForecastDropPos, CAC.Ball.ForecastDropTime, Physics.gravity.y);

		GameObject snkPrefab = Instantiate(Resources.Load("EffectSmash"), 
			CAC.Ball.transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

		// Converts the ball's position through viewport space from the game camera to the touch
		// camera, so the SMASH text appears over the ball on the UI layer, 80 units higher and at
		// local Z 0.
		Vector3 screenPos = cameraTarget.WorldToViewportPoint(CAC.Ball.transform.position);
		Vector3 fontPos = SingletonCustom<TouchManager>.Instance.myCamera.ViewportToWorldPoint(screenPos);
		fontPos.y += 80f;
		GameObject snkFontPrefab = Instantiate(Resources.Load("EffectSmashFont"), fontPos,
			Quaternion.identity, CAC.LM.RootEffect) as GameObject;
		snkFontPrefab.transform.SetLocalPositionZ(0f);

		// 計算速度を弾の速度へ反映する
		CAC.Ball.Rigid.velocity = power;

		PlayReceiveSe(true);
		// 次回のボールの軌道計算で補正入れる
		isSmash = true;
		CAC.Ball.SetSmashEffect();
		isReceiveReverberation = false;

		// スーパーゲージUP
		CAC.MRM.AddSuperGauge(racketNo, 0.25f * GetSuperShotChargeMag());
	}

	//---------------------------------------------------------------------------
	// 通常の打ち返し
	//---------------------------------------------------------------------------
	private void NormalShot()
	{
		// 判定範囲
		float xDiffCheck = Mathf.Abs(CAC.Ball.transform.position.x - HitCheckColCenterPos.x);
		float criticalWidth = HitCheckWidth * missCheckScale;

		// ネット際であるか
		if (CAC.MFM.CheckNetPlay(HitCheckColCenterPos, racketNo))
		{
			criticalWidth = HitCheckWidth * 0.5f;
		}

		// スーパー打ち返し
		if (isSuperReceive)
		{
			criticalWidth = HitCheckWidth * 0.1f;
		}
		// Ai強さに応じての判定の変化
		else if (playType == PlayType.Cpu)
		{
			//CPU特殊
			switch (aiStrength)
			{
			case CpuArtificialIntelligence.AiStrength.STRONG:
			case CpuArtificialIntelligence.AiStrength.VERY_STRONG:
				// Strong CPUs get a perfect hit whenever GetHalfProbability returns true, which
				// zeroes the offset.
				if (CalcManager.GetHalfProbability())
				{
					xDiffCheck = 0f;
				}
				break;
			case CpuArtificialIntelligence.AiStrength.EXPERT:
			case CpuArtificialIntelligence.AiStrength.MASTER:
				//80%でパーフェクト
				if (UnityEngine.Random.Range(0, 100) <= 80)
				{
					xDiffCheck = 0f;
				}
				break;
			case CpuArtificialIntelligence.AiStrength.GOD:
			case CpuArtificialIntelligence.AiStrength.GIVE_UP_NOW:
				xDiffCheck = 0f;
				break;
			}
		}

		bool isMiss = false;
		// A return misses when any of these holds: the offset exceeds the width, the ball is a
		// super, ReceiveMoveTime is at most 0.1, or a CPU receiving a smash fails its AI
		// pre-check. Net play also misses on a smash receive or on a roll within 30 minus ten
		// times the control multiplier, e.g. 20 at a multiplier of 1.
		if ((xDiffCheck > criticalWidth || isSuperReceive || CAC.Ball.ReceiveMoveTime <= 0.1f ||
			(GameSaveData.IsPlayerCpu(racketNo) && isSmashReceive && cpuAi.CheckSmashReceiveMissPre()) ||
			(CAC.MFM.CheckNetPlay(HitCheckColCenterPos, racketNo) && (UnityEngine.Random.Range(0, 100) <= 30f - (GetControlCorrMag() * 10f) || isSmashReceive))))
		{
			isMiss = true;
		}

		if (isMiss)
		{
			// 打ち返しミス
			missCheckScale = 1f;
			// The second roll starts at 30, rises to 50 for a smash away from the net and to 100
			// for a smash at the net or a super. Ten times the control multiplier is then
			// subtracted, and the chance is halved away from the net when the offset is within
			// half a ball size.
			float missRandomPar = 30f;
			bool isMissSuccess = false;
			bool isSmashSquare = false;

			// スマッシュを何らかの方法で返したらミス判定増やす
			if (isSmashReceive)
			{
				if (CAC.MFM.CheckNetPlay(HitCheckColCenterPos, racketNo))
				{
					missRandomPar = 100f;
				}
				else
				{
					missRandomPar = 50f;
				}
			}
			else if (isSuperReceive)
			{
				missRandomPar = 100f;
			}

			missRandomPar -= GetControlCorrMag() * 10f;
			// 判定の真ん中に近ければ近いほどミスの確率が減る
			if (!CAC.MFM.CheckNetPlay(HitCheckColCenterPos, racketNo) && xDiffCheck <= (CAC.Ball.BallSize) * 0.5f)
			{
				missRandomPar *= 0.5f;
			}
			isMissSuccess = UnityEngine.Random.Range(0, 100) <= missRandomPar;

			float missFallTime = 1f;
			// Only at the net, when the second roll passes and either a coin roll passes or the
			// ball was a smash, is the ball sent onto the surface at the court's centre Z in 0.25
			// seconds.
			isSmashSquare = isMissSuccess && (UnityEngine.Random.Range(0, 100) <= 50f || isSmashReceive) && CAC.MFM.CheckNetPlay(HitCheckColCenterPos, racketNo);

			if (isSmashSquare)
			{
				missFallTime = 0.25f;
				// Projects along the incoming direction by the racket's distance from the centre
				// line, then puts the point one ball size above the surface at the surface's Z.
				CAC.Ball.ForecastDropPos = transform.position + CAC.Ball.Rigid.velocity.normalized * Mathf.Abs(transform.localPosition.z);
				CalcManager.mCalcVector3 = CAC.Ball.ForecastDropPos;
				CalcManager.mCalcVector3.y = CAC.MFM.SurfacePos.y + CAC.Ball.BallSize;
				CalcManager.mCalcVector3.z = CAC.MFM.SurfacePos.z;
				CAC.Ball.ForecastDropPos = CalcManager.mCalcVector3;
			}
			else
			{
				Vector3 pos;
				if (isMissSuccess)
				{
					// pos.x is a world offset applied toward the racket's last sideways move, and
					// pos.z is a fraction of the opponent's court depth. Example: pos.z 0.5 with
					// depth 2 and facing +1 lands at surface Z + 1.
					int deskAreaRandomInt = UnityEngine.Random.Range(0, 100);
					if (deskAreaRandomInt <= 40)
					{
						pos.x = UnityEngine.Random.Range(1.5f, 1.75f);
						pos.z = UnityEngine.Random.Range(0.3f, 1.5f);
					}
					else if (deskAreaRandomInt <= 30)
					{
						pos.x = UnityEngine.Random.Range(0.5f, 1.5f);
						pos.z = UnityEngine.Random.Range(1.5f, 1.75f);
					}
					else
					{
						pos.x = UnityEngine.Random.Range(1.25f, 1.5f);
						pos.z = UnityEngine.Random.Range(1.25f, 1.75f);
					}
				}
				else
				{
					pos.x = UnityEngine.Random.Range(0.4f, 0.7f);
					pos.z = UnityEngine.Random.Range(0.25f, 0.6f);
				}
				CAC.Ball.ForecastDropPos = new Vector3(CAC.MFM.SurfacePos.x + transform.localPosition.x + pos.x * Mathf.Sign(vecPrevMove.x),
					CAC.MFM.SurfacePos.y, CAC.MFM.SurfacePos.z + CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * pos.z * transform.forward.z);
			}

			// A miss uses a fixed 1-second flight, or 0.25 seconds for the net case above.
			Vector3 power = CalcManager.GetVelocityPositionVec(CAC.Ball.transform.position, CAC.Ball.ForecastDropPos, missFallTime, Physics.gravity.y);
			// 計算速度を弾の速度へ反映する
			CAC.Ball.Rigid.velocity = power;
			// 次回のボール軌道計算で補正入れる
			isReceiveReverberation = false;
			SingletonCustom<LayoutManager>.Instance.MissShotBalloon(racketNo);
		}
		else
		{
			// 打ち返し成功時はミス判定範囲を縮める
			if(missCheckScale > 0.5f)
			{
				// Each clean return narrows the miss window by 0.05 times GetMissAreaMag, down to
				// 0.5. Example: at a multiplier of 1, ten returns take it from 1 to 0.5, and any
				// miss restores 1.
				missCheckScale = Mathf.Max(missCheckScale - 0.05f * GetMissAreaMag(), 0.5f);
			}

			// 狙う位置を出す
			CAC.Ball.ForecastDropPos = CalcManager.GetVelocityFallPositionY(CAC.Ball.Rigid.velocity, CAC.Ball.transform.position, CAC.MFM.SurfacePos.y, Physics.gravity.y);
			CAC.Ball.ForecastDropTime = CalcManager.GetVelocityFallGroundTime(CAC.Ball.Rigid.velocity, CAC.Ball.transform.position, CAC.MFM.SurfacePos.y, Physics.gravity.y);

			Vector3 setDropPos = CAC.Ball.ForecastDropPos;
			// 相手のコートサイズから打ち返してはいけない位置に打ち返そうとしていないかチェック
			if (Mathf.Abs(CAC.MFM.SurfacePos.x - setDropPos.x) > CAC.MFM.Desk.CourtSize[1 - racketNo].size.x * 0.5f && UnityEngine.Random.Range(0, 100) <= 80f + GetControlCorrMag() * 20f)
			{
				// 打ち返しXをコート端の内側に補正
				setDropPos.x = CAC.MFM.SurfacePos.x + (CAC.MFM.Desk.CourtSize[1 - racketNo].size.x * 0.5f - CAC.Ball.BallSize * UnityEngine.Random.Range(0f, 0.5f)) * Mathf.Sign(CAC.Ball.Rigid.velocity.x);
				// コート中央寄りに入ってしまう場合はZの場所を補正する
				if (Mathf.Abs(CAC.MFM.SurfacePos.z - setDropPos.z) < CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * 0.5f)
				{
					// 打ち返しZ座標を補正 0.5~0.75割合の位置に行くように補正を入れる
					setDropPos.z = CAC.MFM.SurfacePos.z + CAC.MFM.Desk.CourtSize[1 - racketNo].size.z * UnityEngine.Random.Range(0.5f, 0.75f) * Mathf.Sign(CAC.Ball.Rigid.velocity.z);
				}
				CAC.Ball.ForecastDropPos = setDropPos;
				// The velocity is re-solved to the corrected point with the same forecast flight
				// time.
				CAC.Ball.Rigid.velocity = CalcManager.GetVelocityPositionVec(CAC.Ball.transform.position, CAC.Ball.ForecastDropPos, CAC.Ball.ForecastDropTime, Physics.gravity.y);
			}
		}

		GameObject snkPrefab = Instantiate(Resources.Load("EffectReceive_" + GameDataParams.GetRacketData(selectNo).hitEffect), 
			CAC.Ball.transform.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

		PlayReceiveSe();

		// スーパーゲージUP
		CAC.MRM.AddSuperGauge(racketNo, 0.2f * GetSuperShotChargeMag() * (isMiss ? 0.5f : 1f));
	}

	//---------------------------------------------------------------------------
	// スマッシュとして返す狙い位置作成
	//---------------------------------------------------------------------------
	private Vector3 ShotTargetPos(Vector3 _ballPos, Vector3 _ballVelocity, Vector3 _baseLinePos, Vector3 _courtSize, float _marginSpace)
	{
		// ボールの進行方向からベースライン手前の着弾位置を求める
		float moveZ = Mathf.Abs(_baseLinePos.z - _ballPos.z) - _marginSpace;
		// The velocity passed in is normalized, so dropTime is the distance along the path to a
		// line one margin short of the baseline. Example: baseline z 2, ball z -1, margin 0.1 and
		// direction (0.6, 0, 0.8) give moveZ 2.9, dropTime 3.625, z 1.9 and x shifted by 2.175.
		float dropTime = Mathf.Abs(moveZ / _ballVelocity.z);
		Vector3 dropPos = _ballPos;
		dropPos.y = _baseLinePos.y;
		dropPos.z += dropTime * _ballVelocity.z;
		dropPos.x += dropTime * _ballVelocity.x;

		// 場外の場合は場外寸前で落とす　その際０～１割合の余白分だけ中央寄りにボールを移動させる
		if (Mathf.Abs(dropPos.x) > _courtSize.x * 0.5f)
		{
			// A point past the side line is moved inside the edge by a random part of the margin.
			// Example: court width 1.5 gives at most 0.75 minus that share.
			dropPos.x = (_courtSize.x * 0.5f - _marginSpace * UnityEngine.Random.Range(0f, 1f)) * Mathf.Sign(dropPos.x);
		}

		// 相手コートの中央より手前に落ちる場合は奥へ補正
		if (Mathf.Abs(dropPos.z) < _courtSize.z * 0.5f)
		{
			// A landing in the near half of the depth is pushed deeper by half the depth less a
			// random part of the margin, keeping its side of the net.
			dropPos.z += (_courtSize.z * 0.5f - _marginSpace * UnityEngine.Random.Range(0f, 1f)) * Mathf.Sign(dropPos.z);
		}

		return dropPos;
	}
	#endregion
}
