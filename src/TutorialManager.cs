/*
 * Runs a scripted tutorial that steps through the texts in TutorialTextData.arrayText, one per
 * ClickTutorial call, changing the guide character's face, the hint animation and the finger
 * cursor by step index. At certain steps it hides the talk overlay and starts a practice (basic
 * movement, serve, receive or super shot), setting a wait flag that CallNextTutorial clears when
 * it resumes the talk. Init must run first: it builds the rackets, resets the ball and gauge, and
 * shows the first text after a one-second delay. Every frame the camera anchor follows the ball or
 * the player's racket, clamped to the court width. Past the last text, completion is saved and the
 * main game scene loads.
 */
using System.Linq;
using TMPro;
using UnityEngine;

public class TutorialManager : SingletonCustom<TutorialManager>
{
	[SerializeField, Header("机コライダー")]
	private BoxCollider[] deskColList;
	[SerializeField, Header("ボール")]
	private TutorialBall ball;
	[SerializeField, Header("操作アニメ")]
	private Animator animator;
	[SerializeField, Header("指カーソル")]
	private tk2dSprite spCursor;
	[SerializeField, Header("チュートリアル用ラケット配列")]
	private TutorialRacket[] arrayRacket;
	[SerializeField, Header("チュートリアル用アンカー")]
	private GameObject tutorialAnchor;
	[SerializeField, Header("チュートリアル用タッチブロック")]
	private GameObject tutorialTouchBloack;
	[SerializeField, Header("チュートリアル用フェード")]
	private GameObject tutorialFade;
	[SerializeField, Header("エフェクト生成ルート")]
	private Transform rootEffect;
	[SerializeField, Header("サービスコート範囲")]
	private BoxCollider[] serviceCourtSize;
	[SerializeField, Header("コート範囲")]
	private BoxCollider[] courtSize;

	/// <summary>
	/// Indexes into arrayRacket. ReceiverRacket uses 1 - serveRacketNo, so the array is expected to
	/// hold exactly these two rackets.
	/// </summary>
	public static readonly int MAIN_PLAYER_RACKET_NO = 0;
	public static readonly int CPU_RACKET_NO = 1;

	/// <summary>
	/// Position in TutorialTextData.arrayText. It is set to 0 in Init's delayed callback and only
	/// ever increased, by ClickTutorial.
	/// </summary>
	private int tutorialIdx;
	[SerializeField, Header("スーパーゲージ")]
	private SuperGauge[] superGauge;
	[SerializeField, Header("机表面座標")]
	private Transform surfaceAnchor;
	[SerializeField, Header("ネット上部アンカー")]
	private Transform netTopAnchor;
	/// <summary>
	/// SetServe sets this to 0 (player serves) and SetReceive sets it to CPU_RACKET_NO.
	/// </summary>
	private int serveRacketNo;

	[SerializeField, Header("カメラアンカー")]
	private Transform cameraAnchor;
	[SerializeField, Header("ステージカメラ")]
	private Camera stageCamera;
	private Vector3 cameraLocalPosDef;
	private Quaternion cameraLocalRotDef;

	/// <summary>
	/// Base rate and distance weighting for the camera's Lerp in UpdateCameraPos.
	/// </summary>
	private float CAMERA_MOVE_SPEED = 1.0f;
	private float CAMERA_MOVE_SPEED_CORR = 3.0f;

	public BoxCollider[] ServiceCourtSize { get { return this.serviceCourtSize; } }

	public BoxCollider[] CourtSize { get { return this.courtSize; } }

	public BoxCollider[] DeskColList { get { return this.deskColList; } }

	public bool IsWaitBasicMove { get; set; }
	public bool IsWaitServe { get; set; }
	public bool IsWaitSmash { get; set; }
	public bool IsWaitSuper { get; set; }

	public Transform RootEffect { get { return this.rootEffect; } }

	/// <summary>
	/// True while a text step is on screen. The practice steps switch the fade off, so this reads
	/// false during practice.
	/// </summary>
	public bool IsTutorialTalk { get { return this.tutorialFade.activeSelf; } }

	public SuperGauge[] SuperGaugeList { get { return this.superGauge; } }

	public Vector3 SurfacePos { get { return this.surfaceAnchor.position; } }
	public Vector3 SurfaceLocalPos { get { return this.surfaceAnchor.localPosition; } }

	public Vector3 NetTopPos { get { return this.netTopAnchor.position; } }

	public TutorialRacket ServeRacket { get { return this.arrayRacket[this.serveRacketNo]; } }
	/// <summary>
	/// Whichever racket is not serving, e.g. serveRacketNo 1 gives index 0, the player.
	/// </summary>
	public TutorialRacket ReceiverRacket { get { return this.arrayRacket[1 - this.serveRacketNo]; } }

	public Transform CameraAnchor { get { return this.cameraAnchor; } }
	public Camera StageCamera { get { return this.stageCamera; } }

	public void Init()
	{
		// Clears every effect object left under the effect root before the scene is rebuilt.
		foreach (Transform _rootEffect in this.rootEffect)
		{
			Destroy(_rootEffect.gameObject);
		}

		for (int i = 0; i < this.arrayRacket.Length; i++)
		{
			this.arrayRacket[i].Init();

			this.arrayRacket[i].CreateRacket();
			this.arrayRacket[i].SetBall(this.ball);

			this.arrayRacket[i].StartSettings(false);
		}

		this.ball.Init();
		this.ball.SetColor(TutorialBall.ColorType.Normal);

		// Trail colours come from each racket's base data, indexed by that racket's colour number,
		// with the player's colour first and the CPU's second.
		this.ball.SetTrailColor(this.arrayRacket[TutorialManager.MAIN_PLAYER_RACKET_NO].BaseData.ballTrailColor[this.arrayRacket[TutorialManager.MAIN_PLAYER_RACKET_NO].ColorNo], this.arrayRacket[TutorialManager.CPU_RACKET_NO].BaseData.ballTrailColor[this.arrayRacket[TutorialManager.CPU_RACKET_NO].ColorNo]);
		this.ball.ShowShadow(false);
		// The ball stays hidden until a practice step (16, 22 or 29) turns it on.
		this.ball.gameObject.SetActive(false);

		this.tutorialTouchBloack.SetActive(true);
		this.animator.gameObject.SetActive(false);

		this.superGauge[0].Init();
		this.superGauge[0].SetSuperShotType(GameDataParams.SuperShotType.SMASH);
		this.superGauge[0].ResetGauge();

		// After one second, shows the overlay and the character with face SP_1, then the first
		// text. ClickTutorial later advances from this index 0.
		WaitAfterExec(1f, () =>
		{
			this.tutorialFade.SetActive(true);
			CharacterManager.Instance.Show(0, this.tutorialAnchor.transform.position, CharacterManager.FaceType.SP_1, 1f, true, 0.5f);
			this.tutorialIdx = 0;
			CharacterManager.Instance.ShowWord(TutorialTextData.arrayText[this.tutorialIdx], 0.5f);
		});
	}

	/// <summary>
	/// スマッシュ可能か
	/// </summary>
	public bool CheckSmashChance(Vector3 _pos_ball)
	{
		// Returns true whatever the ball position.
		return true;
	}

	public void ClickTutorial()
	{
		// The index goes up before the range check, so the first click shows text 1, and a click
		// on the last text ends the tutorial.
		this.tutorialIdx += 1;

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		if (this.tutorialIdx < TutorialTextData.arrayText.Length)
		{
			// Picks the character's face by step, e.g. step 9 gets SP_3, step 7 gets SP_0, and an
			// unlisted step such as 8 gets NORMAL.
			switch (this.tutorialIdx)
			{
				case 7:
				case 11:
				case 27:
					CharacterManager.Instance.Show(0, this.tutorialAnchor.transform.position, CharacterManager.FaceType.SP_0, 1f, false, 0.5f);
					break;

				case 4:
				case 6:
				case 15:
				case 17:
				case 28:
				case 30:
				case 32:
				case 21:
				case 23:
					CharacterManager.Instance.Show(0, this.tutorialAnchor.transform.position, CharacterManager.FaceType.SP_1, 1f, false, 0.5f);
					break;

				case 9:
					CharacterManager.Instance.Show(0, this.tutorialAnchor.transform.position, CharacterManager.FaceType.SP_3, 1f, false, 0.5f);
					break;

				default:
					CharacterManager.Instance.Show(0, this.tutorialAnchor.transform.position, CharacterManager.FaceType.NORMAL, 1f, false, 0.5f);
					break;
			}
			// The text is shown with no delay here, unlike the 0.5 delay used for the first text
			// in Init.
			CharacterManager.Instance.ShowWord(TutorialTextData.arrayText[this.tutorialIdx], 0f);

			// Sets the animation cues for the new step and, at steps 5, 16, 22 and 29, leaves the
			// talk to start a practice.
			switch (this.tutorialIdx)
			{
				case 2:
					this.spCursor.color = new Color(1f, 1f, 1f, 0f);
					this.animator.gameObject.SetActive(true);
					break;
				case 3:
					this.animator.SetBool("isNext0", true);
					break;
				case 5:
					// Step 5 ends the talk and waits for the basic-move practice. CallNextTutorial
					// then advances to step 6.
					this.tutorialTouchBloack.SetActive(false);
					this.tutorialFade.SetActive(false);
					this.animator.gameObject.SetActive(false);
					CharacterManager.Instance.Hide(0f, false);
					CharacterManager.Instance.HideWord();
					this.IsWaitBasicMove = true;
					break;
				case 10:
					this.animator.gameObject.SetActive(true);
					this.animator.Play("AnimTutorial_3");
					break;
				case 12:
					this.animator.SetBool("isNext1", true);
					break;
				// Steps 14 and 15 both set the same animator flag.
				case 14:
					this.animator.SetBool("isNext2", true);
					break;
				case 15:
					this.animator.SetBool("isNext2", true);
					break;
				case 25:
					this.spCursor.SetSprite("two_fingers");
					this.animator.gameObject.SetActive(true);
					this.animator.Play("AnimTutorial_6");
					break;
				case 26:
					this.spCursor.SetSprite("one_finger");
					this.animator.Play("AnimTutorial_7");
					break;
				case 27:
					{
						this.animator.gameObject.SetActive(false);
					}
					break;
				case 16:
					{
						// Serve practice: the ball is shown and placed by SetServe, and the
						// player's grip flag is cleared after the rackets are reset.
						this.tutorialTouchBloack.SetActive(false);
						this.tutorialFade.SetActive(false);
						this.animator.gameObject.SetActive(false);
						CharacterManager.Instance.Hide(0f, false);
						CharacterManager.Instance.HideWord();
						this.IsWaitServe = true;
						this.ball.ShowShadow(true);
						this.ball.gameObject.SetActive(true);
						this.SetServe();
						this.arrayRacket[TutorialManager.MAIN_PLAYER_RACKET_NO].IsGrip = false;
						this.IsWaitServe = true;
					}
					break;
				case 22:
					{
						// Receive practice: the CPU serves and tosses at once, and the step waits
						// for the smash.
						this.tutorialTouchBloack.SetActive(false);
						this.tutorialFade.SetActive(false);
						this.animator.gameObject.SetActive(false);
						CharacterManager.Instance.Hide(0f, false);
						CharacterManager.Instance.HideWord();
						this.ball.ShowShadow(true);
						this.ball.gameObject.SetActive(true);
						this.SetReceive();
						this.IsWaitSmash = true;
					}
					break;
				case 29:
					{
						this.tutorialTouchBloack.SetActive(false);
						this.tutorialFade.SetActive(false);
						this.animator.gameObject.SetActive(false);
						CharacterManager.Instance.Hide(0f, false);
						CharacterManager.Instance.HideWord();
						this.ball.ShowShadow(true);
						this.ball.gameObject.SetActive(true);
						// The gauge gets 1 before the receive starts, so the super shot is
						// available in this practice.
						this.superGauge[0].AddGauge(1f);
						this.SetReceive();
						this.IsWaitSuper = true;
					}
					break;
			}
		}
		else
		{
			// Past the last text: marks the tutorial as done, selects single mode and loads the
			// main game.
			GameSaveData.SetTutorial(true);

			this.tutorialTouchBloack.SetActive(false);
			this.tutorialFade.SetActive(false);
			CharacterManager.Instance.Hide(0f, false);
			CharacterManager.Instance.HideWord();
			GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SINGLE);
			SceneManager.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false);
		}
	}

	public void SetServe(bool _oneMore = false)
	{
		Debug.Log("サーブ練習用：ボール設定");

		// Gravity is reset to the base value before each practice setup.
		Physics.gravity = GameDataParams.BASE_GRAVITY;

		this.serveRacketNo = 0;
		for (int i = 0; i < this.arrayRacket.Length; i++)
		{
			// Every racket is reset before the player is made the server from the RIGHT position.
			this.arrayRacket[i].StartSettings(_oneMore);
		}
		this.ServeRacket.SetServe(Racket.ServePosType.RIGHT, _oneMore);
		this.ball.SetServeSetting(true);

		this.ball.DisableTrail();

		// The camera snaps to its target at once instead of easing in.
		this.UpdateCameraPos(true);
	}

	public void SetReceive(bool _oneMore = false)
	{
		Debug.Log("レシーブ練習用：ボール設定");

		Physics.gravity = GameDataParams.BASE_GRAVITY;

		// The CPU serves here, so ReceiverRacket becomes the player's racket.
		this.serveRacketNo = TutorialManager.CPU_RACKET_NO;
		for (int i = 0; i < this.arrayRacket.Length; i++)
		{
			this.arrayRacket[i].StartSettings(_oneMore);
		}
		this.ball.SetServeSetting(true);
		this.ReceiverRacket.SetReceiver();
		this.ball.SetAlpha(true);
		this.ball.DisableTrail();

		// The toss starts straight away, so the receive practice needs no input from the player to
		// begin.
		this.BallToss();
	}

	public void BallToss()
	{
		Debug.Log("スマッシュ練習用：ボールトス");

		// The fixed position handed to PracticeServe right after the toss.
		Vector3 pos_serve = new Vector3(2f, 2f, -0.5f);
		ServeRacket.Toss();
		ServeRacket.PracticeServe(pos_serve);
	}

	/// <summary>
	/// Called when a practice ends. Each raised flag brings back the overlay, advances one text and
	/// is cleared. ClickTutorial only raises these flags at steps 5, 16, 22 and 29, and none of the
	/// steps it reaches from those raises one, so a call with a single flag set advances once.
	/// </summary>
	public void CallNextTutorial()
	{
		if (this.IsWaitBasicMove)
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TRANSITION);
			this.tutorialFade.SetActive(true);
			this.ClickTutorial();
			this.IsWaitBasicMove = false;
			Debug.Log("IsWaitBasicMove");
		}
		if (this.IsWaitServe)
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TRANSITION);
			this.tutorialFade.SetActive(true);
			this.ClickTutorial();
			this.IsWaitServe = false;
			Debug.Log("IsWaitServe");
		}
		if (this.IsWaitSmash)
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TRANSITION);
			this.tutorialFade.SetActive(true);
			this.ClickTutorial();
			this.IsWaitSmash = false;
			Debug.Log("IsWaitSmash");
		}
		if (this.IsWaitSuper)
		{
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SE_TRANSITION);
			this.tutorialFade.SetActive(true);
			this.ClickTutorial();
			this.IsWaitSuper = false;
			Debug.Log("IsWaitSuper");
		}
	}

	/// <summary>
	/// コート内に收まっている判定
	/// </summary>
	public bool CheckInCourt(Vector3 _pos, int _dNo, float _size = -1f)
	{
		// A negative size, the default, means the ball's own size is used.
		if (_size < 0f)
		{
			_size = this.ball.BallSize;
		}

		// Side 0 is the half at or below the surface z, and the other side is the half above it.
		// Each side gets a margin of 0.45 of the size on its outer edges. Example: surface z 0,
		// court depth 2 and size 0.1 give side 0 the z range from -2.045 to 0.
		if (_dNo == 0)
		{
			if (_pos.z >= this.SurfacePos.z - this.CourtSize[0].size.z - _size * 0.45f && _pos.z <= this.SurfacePos.z)
			{
				if (_pos.x >= this.SurfacePos.x - this.CourtSize[0].size.x * 0.5f - _size * 0.45f && _pos.x <= this.SurfacePos.x + this.CourtSize[0].size.x * 0.5f + _size * 0.45f)
				{
					return true;
				}
			}
		}
		else
		{
			if (_pos.z >= this.SurfacePos.z && _pos.z <= this.SurfacePos.z + this.CourtSize[0].size.z + _size * 0.45f)
			{
				if (_pos.x >= this.SurfacePos.x - this.CourtSize[0].size.x * 0.5f - _size * 0.45f && _pos.x <= this.SurfacePos.x + this.CourtSize[0].size.x * 0.5f + _size * 0.45f)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// サービスコート内に收まっている判定
	/// </summary>
	public bool CheckInServiceCourt(Vector3 _pos, int _racketNo, Racket.ServePosType _servePosType, float _size)
	{
		if (_size < 0f)
		{
			_size = this.ball.BallSize;
		}

		// Racket 0 must land in the half above the surface z, and racket 1 in the half below it.
		// The x range for a serve position is one half of the service box width plus the margin,
		// mirrored between the two rackets. E.g. racket 0 serving RIGHT accepts x from the centre
		// minus the half-width and margin up to the centre plus the margin.
		if (_racketNo == 0)
		{
			if (_pos.z >= this.SurfacePos.z && _pos.z <= this.SurfacePos.z + this.ServiceCourtSize[0].size.z + _size * 0.45f)
			{
				switch (_servePosType)
				{
					case Racket.ServePosType.RIGHT:
						if (_pos.x <= SurfacePos.x + _size * 0.45f && _pos.x >= SurfacePos.x - (this.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
						{
							return true;
						}
						break;
					case Racket.ServePosType.LEFT:
						if (_pos.x >= SurfacePos.x - _size * 0.45f && _pos.x <= SurfacePos.x + (this.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
						{
							return true;
						}
						break;
				}
			}
		}
		else
		{
			if (_pos.z <= this.SurfacePos.z && _pos.z >= this.SurfacePos.z - (this.ServiceCourtSize[0].size.z + _size * 0.45f))
			{
				switch (_servePosType)
				{
					case Racket.ServePosType.RIGHT:
						if (_pos.x >= SurfacePos.x - _size * 0.45f && _pos.x <= SurfacePos.x + (this.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
						{
							return true;
						}
						break;
					case Racket.ServePosType.LEFT:
						if (_pos.x <= SurfacePos.x + _size * 0.45f && _pos.x >= SurfacePos.x - (this.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
						{
							return true;
						}
						break;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Checks local x strictly inside the left (negative) or right (positive) half of the court
	/// width. An x of exactly 0 fails both.
	/// </summary>
	public bool CheckCanService(Vector3 _localPos, Racket.ServePosType _servePosType)
	{
		switch (_servePosType)
		{
			case Racket.ServePosType.LEFT:
				return _localPos.x > -this.CourtSize[0].size.x * 0.5f && _localPos.x < 0;

			case Racket.ServePosType.RIGHT:
				return _localPos.x > 0 && _localPos.x < this.CourtSize[0].size.x * 0.5f;
		}

		return false;
	}

	public void Update()
	{
		this.UpdateCameraPos();
	}

	/// <summary>
	/// Only the x axis moves. While the serving racket is serving and has not tossed, the target is
	/// the ball if the player serves, otherwise the player's racket. Otherwise the ball is followed
	/// in world space.
	/// </summary>
	public void UpdateCameraPos(bool _isPromptly = false)
	{
		if (this.ServeRacket.IsServe)
		{
			if (this.ServeRacket.IsToss == false)
			{
				float posX = 0;
				if (this.arrayRacket[0].IsServe)
				{
					posX = this.ball.transform.localPosition.x;
				}
				else
				{
					posX = this.arrayRacket[0].transform.localPosition.x;
				}

				if (_isPromptly)
				{
					this.cameraAnchor.transform.SetLocalPositionX(posX);
				}
				else
				{
					// The Lerp step is deltaTime × speed × max(distance × 3, 1). E.g. a gap of 2
					// gives deltaTime × 6, and a gap of 0.1 is floored to deltaTime × 1.
					this.cameraAnchor.transform.SetLocalPositionX(Mathf.Lerp(this.cameraAnchor.transform.localPosition.x, posX, Time.deltaTime * this.CAMERA_MOVE_SPEED * Mathf.Max(Mathf.Abs(this.cameraAnchor.transform.localPosition.x - posX) * this.CAMERA_MOVE_SPEED_CORR, 1f)));
				}
			}
		}
		else
		{
			if (_isPromptly)
			{
				this.cameraAnchor.transform.SetPositionX(this.ball.transform.position.x);
			}
			else
			{
				// This branch has no floor of 1, so the step shrinks with the gap, e.g. a gap of
				// 0.1 gives deltaTime × 0.3.
				this.cameraAnchor.transform.SetPositionX(Mathf.Lerp(this.cameraAnchor.transform.position.x, this.ball.transform.position.x, Time.deltaTime * this.CAMERA_MOVE_SPEED * Mathf.Abs(this.cameraAnchor.transform.position.x - this.ball.transform.position.x) * this.CAMERA_MOVE_SPEED_CORR));
			}
		}

		// Keeps the anchor within the court's half-width either side of centre, e.g. width 3
		// clamps local x to the range -1.5 to 1.5.
		this.cameraAnchor.transform.SetLocalPositionX(Mathf.Clamp(this.cameraAnchor.transform.localPosition.x, -this.CourtSize[0].size.x * 0.5f, this.CourtSize[0].size.x * 0.5f));
	}
}
