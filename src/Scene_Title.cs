/*
 * Runs the title screen: Start marks the tutorial as done, grants a one-time point bonus and
 * spawns a login-bonus dialog, and that dialog's open and close callbacks set the two flags that
 * release the rest of the intro. Each OnEnable registers LayerEnd as the back-close handler,
 * restarts the menu BGM, shows ads, resets and replays the logo, button and character tweens, and
 * refreshes the icons and the promo-button badge. WaitTitleAnimation polls the login-bonus flags
 * before playing the tweens, and _PlayTitleCall also waits for the dialog to close and for help to
 * hide before the voice call. Most button handlers first check IsActive, which is true only while
 * this screen's LayerEnd is the current close callback and no native ad is showing. PlayerPrefs
 * keys carry one-shot grant flags and a visit counter across runs.
 */
using UnityEngine;
using System.Collections;
using System;

public class Scene_Title : MonoBehaviour
{
	[SerializeField, Header("サウンドマネージャー")]
	private SoundManager soundManager = null; // サウンドマネージャを指定

	[SerializeField, Header("最高エリアテキスト")]
	private TextMesh textHighestArea; // 最高到達エリアを表示するテキスト
    [SerializeField, Header("所持ポイントテキスト")]
    private TextMesh textHavePoint; // 所持ポイントを表示するテキスト
	[SerializeField, Header("ボール移動時間")]
	private float BALL_MOVE_TIME = 1.0f;

	[SerializeField, Header("ボール移動遅延時間")]
	private float BALL_MOVE_DELAY_TIME = 1.0f;

	/// <summary>
	/// PlayerPrefs key for a counter that OnEnable steps through 0..4; the badge shows only when it
	/// reads 0.
	/// </summary>
	private string SCHOOL_SERIES_CHECK_CNT = "SCHOOL_SERIES_CHECK_CNT";

	/// <summary>
	/// One-shot PlayerPrefs flag: 0 means the bonus has not been granted yet, 1 means it has.
	/// </summary>
	private string PREF_2019_NEW_YEAR = "PREF_2019_NEW_YEAR";

	/// <summary>
	/// One-shot flag for ShowDodgeBallRelease, following the same 0/1 rule.
	/// </summary>
	private string PREF_DODGEBALL_RELEASE = "PREF_DODGEBALL_RELEASE";

	public static readonly string PREF_SELECT_CHARA_NO = "PREF_SELECT_CHARA_NO";

	public const string TEST_MODE_TYPE = "TEST_MODE_TYPE";
	public const string DEFINE_FIRST_HELP_TITLE = "DEFINE_FIRST_HELP_TITLE";

	private bool isAnimationDataInit = false;
	private float ballMoveTime       = 0;
	private float ballMoveDelayTime  = 0;
	private float delayTime          = 0;
	/// <summary>
	/// Set to 0 or 1 by AnimationChara; each step moves the character 8 units down from
	/// charaAnchor, and _PlayTitleCall reuses it for that offset.
	/// </summary>
	private int charaNo              = 0; // 選択されているキャラ番号
	private bool init                = false;

	/// <summary>
	/// PlayButtonAnim scales these in array order with staggered delays, and OnDisable stops their
	/// tweens; every entry must be assigned, or both paths throw.
	/// </summary>
	[SerializeField, Header("アニメーションさせるボタン")]
	private GameObject[] animButton = new GameObject[4];

	[SerializeField, Header("キャラ座標アンカー")]
	private Transform charaAnchor = null;

	[SerializeField, Header("ロゴ画像")]
	private GameObject logoObj = null;

	[SerializeField, Header("ロゴ移動位置")]
	private Transform logoMovePos = null;

	[SerializeField, Header("ラケット画像")]
	private GameObject racketObj = null;

	[SerializeField, Header("ラケット移動位置")]
	private Transform racketMovePos = null;

	[SerializeField, Header("ボール画像")]
	private GameObject ballObj = null;

	/// <summary>
	/// AnimationBall plays index 0 first and index 1 second, so both entries must be set and each
	/// must have a named path.
	/// </summary>
	[SerializeField, Header("ボールの移動パス")]
	private iTweenPath[] ballMovePath = new iTweenPath[2];

	// 起動直後用のフラグ
	private bool isImmediatelyStartup = true;

    /// <summary>
    /// One-shot flag checked in Start; while it reads 0, YOYAKU_POINT_ANDROID points are added
    /// once.
    /// </summary>
    private const string PREF_YOYAKU_POINT_PRESENT = "PREF_YOYAKU_POINT_PRESENT";
    private const int YOYAKU_POINT_ANDROID = 2000;
    private const int YOYAKU_POINT_IOS = 300;

    private const string PREF_YOYAKU_ADD_POINT_PRESENT = "PREF_YOYAKU_ADD_POINT_PRESENT";
    private const int YOYAKU_ADD_POINT_IOS = 1700;

    [SerializeField, Header("学校シリーズボタン")]
    private GameObject schoolSeriesButton = null;

    [SerializeField, Header("学校シリーズチェック")]
    private tk2dSpriteController schoolSeriesCheck = null;

    [SerializeField, Header("お楽しみ可能アイコン")]
    private tk2dSprite miniGameIcon = null;
    [SerializeField, Header("ガチャ可能アイコン")]
    private tk2dSprite gachaIcon = null;

    private const string PREF_ERASER_PARTY_COLLABO = "PREF_ERASER_PARTY_COLLABO";

    /// <summary>
    /// Set when the login-bonus dialog closes. WaitTitleAnimation proceeds when either this or
    /// isopenLoginBonusDialog is true, but _PlayTitleCall waits for this one alone.
    /// </summary>
    private bool isfinishLoginBonusDialog = false;
    private bool isopenLoginBonusDialog = false;

    [SerializeField, Header("おすすめアプリアイコン")]
    private tk2dButtonController recommendAppIcon;
    [SerializeField, Header("おすすめアプリテキスト")]
    private tk2dSpriteController recommendAppText;

    private string STORE_URL_GOLF = "market://details?id=com.example.golfondesk&hl=jp";
    private string STORE_URL_RULER_BATTLE = "market://details?id=com.example.rulerbattle&hl=jp";

    void Start()
    {
		// Marks the tutorial as finished and not running, and saves at once so the state persists
		// even if the app is killed on this screen.
		PlayerPrefs.SetInt("ALREADY_PLAYED_TUTORIAL", 1);

		PlayerPrefs.SetInt("PLAYING_TUTORIAL", 0);

		PlayerPrefs.Save();

		// The flag is set before the points are added, so the grant happens only on the first run
		// where it reads 0.
		if (PlayerPrefs.GetInt(PREF_YOYAKU_POINT_PRESENT, 0) == 0)
        {
            PlayerPrefs.SetInt(PREF_YOYAKU_POINT_PRESENT, 1);
            GameSaveData.AddHavePoint(YOYAKU_POINT_ANDROID, true);
            textHavePoint.text = GameSaveData.GetHavePoint() + "P";
        }

        // Alpha 0 hides the recommend-app widgets until the login bonus closes and
        // UpdateRecommendApp fades them in.
        recommendAppIcon.ColorA = 0;
        recommendAppText.ColorA = 0;

        // Loads the login-bonus prefab from Resources and parents it under this object. Its two
        // callbacks are the only places in this class that set the flags WaitTitleAnimation waits
        // on.
        var rbd = (Instantiate(Resources.Load("RoginBonusDialog"),
                                transform.position,
                                Quaternion.identity,
                                this.gameObject.transform)as GameObject).GetComponent<RoginBonus>();

        // Local z of -300 relative to this object sets the dialog's depth against the title
        // elements.
        rbd.gameObject.transform.SetLocalPosition(0, 0, -300);
        rbd.SetCallBackEndProcess(CallBackRoginBonusClose);
        rbd.SetCallBackOpenDialog(CallBackRoginBonusOpen);
    }

    private void UpdateRecommendApp()
    {
        // Both widgets fade from the alpha 0 set in Start to opaque white over 0.5 s, while
        // HouseAdManager fills their sprites.
        iTween.ColorTo(recommendAppIcon.gameObject , iTween.Hash(
                            iTween.PARAM_LIST.COLOR , Color.white ,
                            iTween.PARAM_LIST.TIME , 0.5f));

        iTween.ColorTo(recommendAppText.gameObject , iTween.Hash(
                            iTween.PARAM_LIST.COLOR , Color.white ,
                            iTween.PARAM_LIST.TIME , 0.5f));

        SingletonCustom<HouseAdManager>.Instance.UpdateRecommendApp(
                                                recommendAppText.Sprite ,
                                                recommendAppIcon.Sprite);
    }

    private void CallBackRoginBonusClose()
    {
        // Runs once when the login bonus is dismissed; this is where the recommend widgets appear
        // and the start ad is rolled.
        UpdateRecommendApp();
        // Invoke looks up methods by string name, so renaming either target silently stops the
        // call; OnDisable's CancelInvoke drops both if the screen leaves within the 0.4 s.
        Invoke("ShowEraserPartyCollaboDialog" , 0.4f);
        Invoke("ShowDodgeBallRelease" , 0.4f);
        ShowStartAd();
        // Set last; _PlayTitleCall is polling this flag to start the character voice.
        isfinishLoginBonusDialog = true;
    }

    private void ShowStartAd()
    {
        // Two independent rolls: 40% show nothing, otherwise 50% the text popup and 50% the house
        // ad, so overall 40% / 30% / 30%.
        if(UnityEngine.Random.Range(0 , 100) < 40)
        {
            return;
        }

        if(UnityEngine.Random.Range(0 , 100) < 50)
        {
            AdManager.Instance.ShowiMobileTextPopUp();
            return;
        }

        // ハウス広告
        SingletonCustom<HouseAdManager>.Instance.ShowRecommendNative(true);
    }

    private void CallBackRoginBonusOpen()
    {
        // Lets WaitTitleAnimation start the intro as soon as the dialog is shown, not only after
        // it closes.
        isopenLoginBonusDialog = true;
    }

    void OnEnable()
	{
		// Registers LayerEnd as the current close callback, which is exactly what IsActive
		// compares against.
		OpenLayer();

		// BGMが鳴っているなら再生位置をリセットして再生。
		if (SingletonCustom<AudioManager>.Instance.IsSound())
		{
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, GameDataParams.BGM_VOLUME);
		}
		else
		{
			SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
		}

		// The first enable after launch skips the fullscreen ad; every later enable, such as
		// returning from another scene, shows one.
		if(isImmediatelyStartup)
		{
			isImmediatelyStartup = false;
		}
		else
		{
			// 広告を表示
			ShowAd();
		}

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

		// キャラが残っていたら非表示にする
		SingletonCustom<CharacterManager>.Instance.Hide(0, false, 0.5f);

		// Resets the tween targets to their start positions and starts the coroutine that waits on
		// the login-bonus flags.
		TitleAnimation();
        miniGameIcon.gameObject.SetActive(MiniGameCheckTime());
        // The gacha icon shows once points reach 500; at 499 it stays hidden.
        gachaIcon.gameObject.SetActive(GameSaveData.GetHavePoint() >= 500);
        init = true;

		// Clears flags other scenes read; ClickRankingBtn sets DEFINE_OPEN_RANKING to 1 just
		// before leaving, so it is 1 only for that transition.
		PlayerPrefs.SetInt("DEFINE_BATTLE", 0);
		PlayerPrefs.SetInt("DEFINE_OPEN_RANKING" , 0);

		Init();

        // Stopping the tweens and zeroing the angle first keeps a new looping shake from stacking
        // on one left over from an earlier enable.
        iTween.Stop(schoolSeriesButton);
        schoolSeriesButton.transform.SetLocalEulerAnglesZ(0);
        // Shakes 5 degrees around local Z for 1 s after a 3 s delay and loops;
        // SchoolSeriesButtonShakeEnd runs at each loop end.
        iTween.ShakeRotation(schoolSeriesButton , iTween.Hash(
                                iTween.PARAM_LIST.IS_LOCAL , true ,
                                iTween.PARAM_LIST.Z , 5f ,
                                iTween.PARAM_LIST.TIME , 1f ,
                                iTween.PARAM_LIST.DELAY , 3f ,
                                iTween.PARAM_LIST.LOOP_TYPE , iTween.LoopType.loop ,
                                iTween.PARAM_LIST.CALL_END_METHOD , "SchoolSeriesButtonShakeEnd" ,
                                iTween.PARAM_LIST.CALL_END_METHOD_TARGET , base.gameObject));

        // The badge shows when the stored count is 0, then the count advances mod 5. Reading 0
        // shows it and stores 1, and so on up to 4, which stores 0, so the badge appears on every
        // fifth enable.
        schoolSeriesCheck.gameObject.SetActive(PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT,0) == 0);
        PlayerPrefs.SetInt(SCHOOL_SERIES_CHECK_CNT , (PlayerPrefs.GetInt(SCHOOL_SERIES_CHECK_CNT,0)+1)%5);

        // The badge pops from scale 0 to 1 over 1 s; the coroutine starts the pulse at 1.25 s,
        // just after the pop ends.
        if(schoolSeriesCheck.gameObject.activeSelf)
        {
            iTween.Stop(schoolSeriesCheck.gameObject);
            schoolSeriesCheck.transform.SetLocalScale(0f, 0f, 1f);
            schoolSeriesCheck.ColorA = 1f;
            iTween.ScaleTo(schoolSeriesCheck.gameObject,
                            iTween.Hash(iTween.PARAM_LIST.IS_LOCAL,true,
                            iTween.PARAM_LIST.X , 1,
                            iTween.PARAM_LIST.Y , 1 ,
                            iTween.PARAM_LIST.TIME , 1.0f,
                            iTween.PARAM_LIST.DELAY , 0.0f));

            StartCoroutine(_LinesObjScaling(1.25f));
        }
    }

    private bool MiniGameCheckTime()
    {
        System.DateTime nowtime = DateTime.Now;
        // True once the whole seconds since the saved mini-game time reach
        // Scene_MiniGame.PREF_MINIGAME_TIME_SPAN.
        if ((DateTime.Now - MiniGameGetSaveTime()).TotalSeconds >= Scene_MiniGame.PREF_MINIGAME_TIME_SPAN)
        {/*時間がたっていたらアイコン表示*/
            return true;
        }
        return false;
    }

    private System.DateTime MiniGameGetSaveTime()
    {
        // The fallback is a fixed past local time in DateTime.ToBinary form. With no saved value,
        // the elapsed time is large and the icon shows unless the span is longer still.
        string logtimes = new System.DateTime(2000, 1, 1, 16, 32, 00, DateTimeKind.Local).ToBinary().ToString();
        // The pref must hold a ToBinary value as a decimal string; Convert.ToInt64 throws on any
        // other text.
        return System.DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME,logtimes)));
    }

    private void ShowEraserPartyCollaboDialog()
    {
    }

    private void Show2019NewYear()
    {
        // Grants 5000 points once, spawns the dialog under this object at local z 100, then sets
        // the flag so later calls do nothing.
        if(PlayerPrefs.GetInt(PREF_2019_NEW_YEAR , 0) == 0)
        {
            GameSaveData.AddHavePoint(5000 , true);
            PlayerPrefs.Save();
            var ani = ((Instantiate(Resources.Load("2019NewYearDialog"),
                                            transform.position,
                                            Quaternion.identity,
                                            transform))as GameObject);
            ani.transform.SetLocalPositionZ(100);

            PlayerPrefs.SetInt(PREF_2019_NEW_YEAR , 1);
        }
    }

    private void ShowDodgeBallRelease()
    {
        // Same one-shot pattern as Show2019NewYear, with 2000 points and the dialog at local z
        // -60; it runs 0.4 s after the login bonus closes.
        if(PlayerPrefs.GetInt(PREF_DODGEBALL_RELEASE , 0) == 0)
        {
            GameSaveData.AddHavePoint(2000 , true);
            PlayerPrefs.Save();
            var ani = ((Instantiate(Resources.Load("DodgeBallReleaseDialog"),
                                            transform.position,
                                            Quaternion.identity,
                                            transform))as GameObject);
            ani.transform.SetLocalPositionZ(-60);

            PlayerPrefs.SetInt(PREF_DODGEBALL_RELEASE , 1);
        }
    }

    private void SchoolSeriesButtonShakeEnd()
    {
        // Called by iTween at each shake loop end, so every cycle starts from an upright button.
        schoolSeriesButton.transform.SetLocalEulerAnglesZ(0);
    }

    private IEnumerator _LinesObjScaling(float _delay)
    {
        // The delay lets the 1 s pop-in from OnEnable finish before this tween takes over the
        // scale.
        yield return new WaitForSeconds(_delay);

        // Pulses the badge between scale 1 and 1.1, one second per direction with sine easing,
        // until iTween.Stop is called on it.
        iTween.ScaleTo(schoolSeriesCheck.gameObject,
                        iTween.Hash(iTween.PARAM_LIST.IS_LOCAL,true,
                                    iTween.PARAM_LIST.X , 1.1f,
                                    iTween.PARAM_LIST.Y , 1.1f ,
                                    iTween.PARAM_LIST.TIME , 1.0f,
                                    iTween.PARAM_LIST.EASE_TYPE , iTween.EaseType.easeInOutSine,
                                    iTween.PARAM_LIST.LOOP_TYPE , iTween.LoopType.pingPong));
    }

    void OnDisable()
	{
		// Cancels every pending Invoke from this component (logo, character, dialogs, ball SE) so
		// none fire while the screen is off.
		CancelInvoke();

		for(int i = 0; i < animButton.Length; i++)
		{
			iTween.Stop(animButton[i]);
		}

		// Null check keeps the hide from throwing when the CharacterManager singleton is not
		// available.
		if (SingletonCustom<CharacterManager>.Instance != null)
		{
			SingletonCustom<CharacterManager>.Instance.Hide(0, false, 0.5f);
		}

		StopAnimation();
	}

	void Update()
	{
		ballMoveDelayTime -= Time.deltaTime;

		if (ballMoveDelayTime <= 0)
		{
			ballMoveTime += Time.deltaTime;

			if (ballMoveTime < BALL_MOVE_TIME && ballMoveTime > BALL_MOVE_TIME)
			{
				ballMoveTime = BALL_MOVE_TIME;
			}
		}
		// Rewriting the points text every frame makes grants from the dialogs show up without an
		// explicit refresh.
		textHavePoint.text = GameSaveData.GetHavePoint() + "P";
	}

	// データ初期化
	void Init()
	{
		// Refreshes the highest reached area and the points; OnEnable calls this each time the
		// screen is shown.
		textHighestArea.text = GameSaveData.GetHighestReachingArea().ToString();
        textHavePoint.text = GameSaveData.GetHavePoint() + "P";
    }

	// ボタン開く演出
	void PlayButtonAnim()
	{
		// Builds staggered start delays; with four buttons they are 0.4, 0.5, 0.6 and 0.7 s. An
		// empty animButton array makes delay[0] throw.
		float[] delay = new float[animButton.Length];

		delay[0] = 0.4f;

		for (int idx = 1; idx < delay.Length; idx++)
		{
			delay[idx] = delay[idx - 1] + 0.1f;
		}

		for (int idx = 0; idx < animButton.Length; idx++)
		{
			// Each button restarts from scale 0 and grows to 1 over 0.5 s; easeOutBack overshoots
			// slightly before settling.
			animButton[idx].transform.SetLocalScale(0, 0, 1);
			iTween.ScaleTo(animButton[idx], iTween.Hash("x", 1, "y", 1, "delay", delay[idx], "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		}
	}

	// タイトル演出
	private void TitleAnimation()
	{
		// Positions must be reset before new tweens because OnDisable can stop the old ones
		// mid-flight.
		InitAnimation();

		StartCoroutine(WaitTitleAnimation());
	}


    private IEnumerator WaitTitleAnimation()
    {
        // The do-while always yields at least one frame, then keeps polling until the dialog has
        // opened or closed.
        do{
            yield return null;
        }while(isfinishLoginBonusDialog == false && isopenLoginBonusDialog == false);

        PlayButtonAnim();
        // Logo starts at 0.3 s and the character at 0.5 s after the buttons; both use string
        // Invoke, so OnDisable can cancel them.
        Invoke("AnimationLogo", 0.3f);
        Invoke("AnimationChara", 0.5f);
    }

	// ボール移動演出
	void AnimationBall()
	{
		// The first path runs 0.6 s linearly, the second starts at 0.475 s for 0.55 s, and two
		// full turns (-720°) run from 0.55 s to 1.1 s; the shot SE fires at 0.6 s.
		iTween.MoveTo(ballObj, iTween.Hash("path", iTweenPath.GetPath(ballMovePath[0].pathName, ballMovePath[0].transform.position), "time", 0.6f, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(ballObj, iTween.Hash("path", iTweenPath.GetPath(ballMovePath[1].pathName, ballMovePath[1].transform.position), "delay", 0.475f, "time", 0.55f, "easetype", iTween.EaseType.easeOutQuad));
		iTween.RotateTo(ballObj, iTween.Hash("z", -720.0f, "delay", 0.55f, "time", 0.55f, "islocal", true, "easetype", iTween.EaseType.easeInQuad));
		Invoke("DelaySePlayBall", 0.6f);
	}

	// ラケット移動演出
	void AnimationRacket()
	{
		// Moves from the (-500, -500) start set in InitAnimation to racketMovePos over 0.5 s in
		// local space.
		iTween.MoveTo(racketObj, iTween.Hash("position", racketMovePos.localPosition, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
	}

	// ロゴ移動演出
	void AnimationLogo()
	{
		// Drops from local y 520 to logoMovePos over 1.5 s with a bounce ease.
		iTween.MoveTo(logoObj, iTween.Hash("position", logoMovePos.localPosition, "time", 1.5f, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
	}

	// キャラ登場演出
	void AnimationChara()
	{
        SingletonCustom<CharacterManager>.Instance.SetRandomChara();
		// Integer Random.Range excludes the max, so this picks 0 or 1; index 1 also places the
		// character 8 units lower.
		charaNo = UnityEngine.Random.Range(0, 2);
		var offset = Vector3.down * 8 * charaNo;
		SingletonCustom<CharacterManager>.Instance.Show(charaNo, charaAnchor.position + offset, CharacterManager.FaceType.NORMAL, 0.95f, true, 0.4f);

		// The 1.25 s delay is the wait before the voice once the login bonus and help are out of
		// the way.
		StartCoroutine(_PlayTitleCall(charaNo , 1.25f));
	}

	public IEnumerator _PlayTitleCall(int _no , float _delay)
	{
        // If the dialog is still open, 1 s is taken off the delay (1.25 becomes 0.25), since time
        // already passes while waiting for the close.
        if(!isfinishLoginBonusDialog)
			_delay -= 1;
        do{
            yield return null;
        }while(!isfinishLoginBonusDialog);

        // Waits until the help screen is hidden so the voice does not play over it.
        do{
            yield return null;
        }while(SingletonCustom<Scene_Help>.Instance.IsShowHelp());

		yield return new WaitForSeconds(_delay);

		// 0 plays the girl's title call; any other value plays the boy's.
		if (_no == 0)
			SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.TITLE_CALL);
		else
			SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.TITLE_CALL);

		yield return new WaitForSeconds(2.5f);

		// After the 2.5 s voice window, the same character is shown again at the same spot with
		// different trailing arguments (false, 0.5).
		var offset = Vector3.down * 8 * charaNo;
		SingletonCustom<CharacterManager>.Instance.Show(_no, charaAnchor.position + offset, CharacterManager.FaceType.NORMAL, 0.95f, false, 0.5f);
	}

	// アニメーション要素初期化
	void InitAnimation()
	{
		// Start poses for the intro tweens; these values pair with the targets in AnimationBall,
		// AnimationRacket and AnimationLogo.
		ballObj.transform.localPosition  = new Vector3(555, -100, -1);
		ballObj.transform.localEulerAngles  = new Vector3(0, 0, 0);
		racketObj.transform.localPosition = new Vector3(-500, -500, -0.5f);
		logoObj.transform.localPosition = new Vector3(0, 520, -5);

    }

    // アニメーション停止
    void StopAnimation()
	{
		// Stops the ball, racket and logo tweens; the button tweens are stopped separately in
		// OnDisable.
		iTween.Stop(ballObj);
		iTween.Stop(racketObj);
		iTween.Stop(logoObj);
	}

	// 球の音を再生
	void DelaySePlayBall()
	{
		// Invoked by name from AnimationBall 0.6 s in.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_SHOT);
	}

	void DelaySePlayTitleCall()
	{
	}

	void DelaySePlayTitleCar()
	{
	}

	void ShowAd()
	{
        // Fullscreen ad index 0; OnEnable calls this on every enable except the first.
        AdManager.Instance.ShowFullScreen(0);
	}

	void LayerEnd(SceneManager.LayerCloseType _closeType)
	{
        // When AdManager does not show its own quit dialog, this screen asks instead: yes quits,
        // and no calls OpenLayer to re-register LayerEnd so IsActive is true again and the next
        // close request reaches here.
        if(!AdManager.Instance.ShowAppQuitDialog())
        {
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT , "ゲームを終了しますか？" ,
                DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(QuitGame),
                                                new System.Action(OpenLayer)));
        }
	}

	void OpenLayer()
	{
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    bool IsActive()
	{
		// Delegate equality matches both target and method, so this is true only when this
		// instance's LayerEnd is current and no native house ad is open.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd && !SingletonCustom<HouseAdManager>.Instance.IsShowNative();
    }

    void QuitGame()
    {
        // Application.Quit has no effect in the Unity editor, so there only the log line shows.
        Application.Quit();
        Debug.Log("ゲーム終了");
    }

    public void ClickSingleButton()
	{
		// Taps are ignored while another layer owns the close callback or a native ad is up; the
		// log prints which callback is current.
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}
        // Hands ClickSingle to Scene_Help as the callback instead of switching scenes directly.
        SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickSingle, true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickSingle()
	{
		// Single play is set up as two members: one player and one CPU.
		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.SINGLE);
        GameSaveData.SetMemberNum(2);
        GameSaveData.SetPlayerNum(1);
        GameSaveData.SetCpuNum(1);

		// With no suspend data, play goes straight to racket select. Otherwise a prompt offers to
		// resume in the main game or, after a second confirm, to clear the suspend data and start
		// fresh.
		if (string.IsNullOrEmpty(GameSaveData.GetSuspendData()))
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT);
		}
		else
		{
			SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT , "中断データがあります" + Environment.NewLine + "再開しますか？" ,
                DM.PARAM_LIST.BUTTON_TEXT , DM.List("はい" , "いいえ") ,
                DM.PARAM_LIST.SHOW_BACK_FADE , true ,
                DM.PARAM_LIST.DIALOG_SIZE_H , 380f ,
                DM.PARAM_LIST.DIALOG_SIZE_W , 600f ,
                DM.PARAM_LIST.CALL_BACK ,
                DM.List(()=>
                {
                    SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
                },()=>
                {
                    SingletonCustom<DM>.Instance.OpenDialog(
                                            DM.PARAM_LIST.DIALOG_TEXT ,
                                            "中断データを削除して" + Environment.NewLine + "ゲームを開始しますか？" + Environment.NewLine + Environment.NewLine + "※前回のプレイ状況は" + Environment.NewLine + "保存されません" ,
                                            DM.PARAM_LIST.SHOW_BACK_FADE ,true ,
                                            DM.PARAM_LIST.DIALOG_SIZE_H ,530f,
                                            DM.PARAM_LIST.DIALOG_SIZE_W ,600f,
                                            DM.PARAM_LIST.CALL_BACK ,DM.List(
                                                    ()=>
                                                    {
                                                        // Clears the suspend data before the scene change,
                                                        // so the next ClickSingle sees none and skips the
                                                        // prompt.
                                                        GameSaveData.SetSuspendData(string.Empty);
                                                        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT);
                                                    },() =>
                                                    {
                                                        return;
                                                    }) ,
                                            DM.PARAM_LIST.BUTTON_TEXT , DM.List(new string[]{"はい", "いいえ"}));
                }));
		}
	}

	public void ClickMultiButton()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}
		SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickMulti, true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    void ClickMulti()
	{
		// Unlike ClickSingle, member, player and CPU counts are left to the multi menu.
		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MULTI_MENU, LoadingManager.FADE_TYPE.OUT);
	}

	// ボタンを押すとメイン画面へ
	public void ClickChallengeButton()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}

		// Challenge goes straight to its select scene without the help step; the SE plays after
		// NextScene is requested.
		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.CHALLENGE);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	// ボタンを押すとメイン画面へ
	public void ClickEventButton()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}
		SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickEvent, true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	void ClickEvent()
	{
        // Sets the same one-player, one-CPU counts as single play but leaves the main game mode as
        // it was.
        GameSaveData.SetMemberNum(2);
        GameSaveData.SetPlayerNum(1);
        GameSaveData.SetCpuNum(1);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT, LoadingManager.FADE_TYPE.OUT);
    }

    // ランキングボタンを押した時
    public void ClickRankingBtn()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}

		// The flag tells the online scene to open rankings; OnEnable resets it to 0 when this
		// screen shows again.
		PlayerPrefs.SetInt("DEFINE_OPEN_RANKING" , 1);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//gacha
	public void ClickGachaButton()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}
		SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickGacha, true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
    void ClickGacha()
	{
		// Reached only through the help callback from ClickGachaButton.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA, LoadingManager.FADE_TYPE.OUT);
	}

    //pleasure
    public void ClickPleasureBtn()
	{
		if (!IsActive())
		{
			Debug.Log("IsActive() : " + SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack());

			return;
		}
		SingletonCustom<Scene_Help>.Instance.ShowHelp(ClickPleasure, true);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void ClickPleasure()
	{
		// Sets the mini-game mode before switching scenes.
		GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT);
	}    

	//debug用
	public void ClickDebugTutorial()
	{
		// Skips the IsActive check, so it works even while a dialog or native ad is up.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TUTORIAL, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	// Twitterリンク
	public void ClickTwitter()
	{
		// Sharing is not gated by IsActive either.
		PostShare.ToTwitter();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // lineリンク
	public void ClickLINE()
	{
		PostShare.ToLINE();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	// ヘルプ表示
	public void ClickHelpButton()
	{
		if (!IsActive())
		{
			return;
		}
		// Shows help with no follow-up action, unlike the mode buttons, which pass their scene
		// switch.
		SingletonCustom<Scene_Help>.Instance.ShowHelp(null, false);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // おすすめアプリボタンを押した時
    public void ClickRecommendAppButton()
    {
        // Gated only by the fade flag, so it still works while IsActive would be false.
        if(SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        SingletonCustom<HouseAdManager>.Instance.OpenRecommendAppStore(HouseAdManager.HouseAdType.MAX);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // 学校シリーズボタンを押した時
    public void ClickSchoolSeriesButton()
    {
        if (!IsActive())
        {
            return;
        }
		// Opens the promo page outside the app through Application.OpenURL.
		Application.OpenURL("http://promo.example/Promotional/promo_android");
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    // サウンド設置
    public void ClickSoundButton()
	{
		if (!IsActive())
		{
			return;
		}
		// Delegates to the SoundManager set in the inspector; soundManager must be assigned.
		soundManager.ClickConfigBtn();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    void YesDialogTest()
    {
        // Dialog test chain: the two buttons lead to TopShow and BottomShow, both continue to
        // LongTextTest, and from there the chain ends in NoDialogTest.
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.BUTTON_TEXT , DM.List(new string[]{"上に出す","下に出す"}),
            DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(TopShow),
                                            new System.Action(BottomShow)));
    }

    void NoDialogTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT , "ダイアログテストを"
                                                + Environment.NewLine + "終了します");
    }

    void TopShow()
    {
        // Fixed POS_X/POS_Y places the dialog near the top; BottomShow uses the same X with a
        // lower Y.
        SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT , "画面上に表示" ,
                                    DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(LongTextTest)),
                                    DM.PARAM_LIST.POS_X , 187.5f ,
                                    DM.PARAM_LIST.POS_Y , 1000.5f);
    }

    void BottomShow()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT , "画面下に表示" ,
                                    DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(LongTextTest)),
                                    DM.PARAM_LIST.POS_X , 187.5f ,
                                    DM.PARAM_LIST.POS_Y , 333.5f);
    }

    void LongTextTest()
    {
        SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT , "長文テストを開始します" + Environment.NewLine + "文章が複数行の場合にどこ"
                                                                + Environment.NewLine + "まで表示できるかのテスト" + Environment.NewLine +
                                                                "ここまで表示することは稀" + Environment.NewLine + "だがこれに対応できるのな"
                                                                + Environment.NewLine + "らば問題はおそらくなくな" + Environment.NewLine + "ると思われる"
                                                                + Environment.NewLine + "テストをまだ続けますか？" ,
                                    DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(ContinueTest),
                                    new System.Action(NoDialogTest)));
    }

    void ContinueTest()
    {
        // Long text with only one callback, ContinueTest's version of the line-count check, which
        // moves on to ReSizeTest.
        SingletonCustom<DM>.Instance.OpenDialog(
           DM.PARAM_LIST.DIALOG_TEXT , "長文テスト(ボタン無し)を" + Environment.NewLine + "開始します。文章が複数行"
                                       + Environment.NewLine + "の場合にどこまで表示でき" + Environment.NewLine + "るかのテスト、ここまで表"
                                       + Environment.NewLine + "示することは稀だがこれに" + Environment.NewLine + "対応できるのならば問題は"
                                       + Environment.NewLine + "おそらくなくなると思わ" + Environment.NewLine + "れる" ,
                                       DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(ReSizeTest)));
    }

    void ReSizeTest()
    {
        // Overrides the dialog size to 800 by 600, then moves on to ShowPosHW.
        SingletonCustom<DM>.Instance.OpenDialog(
                            DM.PARAM_LIST.DIALOG_TEXT , "ダイアログリサイズテスト" ,
                            DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(ShowPosHW)),
                            DM.PARAM_LIST.DIALOG_SIZE_H , 600f ,
                            DM.PARAM_LIST.DIALOG_SIZE_W , 800f);
    }

    void ShowPosHW()
    {
        // Positions through POS_W/POS_H rather than POS_X/POS_Y, then ends the chain in
        // NoDialogTest.
        SingletonCustom<DM>.Instance.OpenDialog(
                            DM.PARAM_LIST.DIALOG_TEXT , "HW(0.5f,0.3f)" ,
                            DM.PARAM_LIST.CALL_BACK , DM.List(new System.Action(NoDialogTest)),
                            DM.PARAM_LIST.POS_W , 0.5f ,
                            DM.PARAM_LIST.POS_H , 0.3f);
    }

    // データマネージャーのダイアログのテスト
    public void AddPoint()
	{
        // Adds 100000 points through the single-argument overload and confirms with a dialog.
        GameSaveData.AddHavePoint(100000);
        SingletonCustom<DM>.Instance.OpenDialog(
                                    DM.PARAM_LIST.DIALOG_TEXT , "100000Pを" + Environment.NewLine + "獲得しました");
    }

    public void ClickDebugOnOff()
    {
        // Toggles only while debug is on, so in practice this turns debug mode off.
        if(DebugManager.Instance.IsDebug())
        {
            DebugManager.Instance.SetDebug(!DebugManager.Instance.IsDebug());
        }
    }
}
