/*
 * Runs a mini game with a start dialog, a ball toss, a racket and scoring targets placed in
 * shuffled positions, ending on a result screen. States go through StateBaseClass.SetState as
 * pairs of an init method and a per-frame method: the start dialog first, then after the start
 * button the start and kick-check states, with DoShot showing the result three seconds later.
 * OnEnable registers the layer close callback, resets targets and ball, and prepares racket and
 * ball through Init. A start time saved in PlayerPrefs blocks play for PREF_MINIGAME_TIME_SPAN
 * seconds, shown as a countdown dialog while it runs.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class Scene_MiniGame : StateBaseClass {
    public static string PREF_MINIGAME_SAVE_TIME = "PREF_MINIGAME_SAVE_TIME";
    public static double PREF_MINIGAME_TIME_SPAN = 18000;    //5時間
    public enum CameraType
    {
        START,
        KICK_CHECK,
        SHOOT,
        RESULT,
    }

    /// <summary>
    /// True from Init until the start button is pressed; while false the layer close callback does
    /// not leave the scene.
    /// </summary>
    [HideInInspector]
    public bool isCanReturn = false;

    //カメラ
    [Header("カメラ"), SerializeField]
    private Camera mainCamera;
    //スタートダイアログ
    [Header("スタートダイアログ"), SerializeField]
    private GameObject startDialog;
    //スタートキャラアンカー
    [Header("スタートキャラアンカー"), SerializeField]
    private Transform startCharaAnchor;

    //時間確認ダイアログ
    [Header("時間確認ダイアログ"), SerializeField]
    private GameObject timeCheckDialog;
    //残り時間テキスト
    [Header("残り時間テキスト"), SerializeField]
    private TextMeshPro timeText;

    //ボール
    [Header("ボール"), SerializeField]
    private GameObject ballObj;
    //ターゲット
    [Header("ターゲット"), SerializeField]
    private MiniGameTarget[] targetObj;
    //リザルト
    [Header("リザルト"), SerializeField]
    private MiniGameResult miniGameResult;

    private Fade fade;

    [Header("タイトル"),SerializeField]
    private GachaTitle title = null;
    [Header("リザルト"),SerializeField]
    private GachaResult result = null;
    [Header("メニュー"),SerializeField]
	public GachaMenu menu = null;

	[Header("ボール"),SerializeField]
	private MiniGameBall ball = null;
	[Header("ラケット"),SerializeField]
	private MiniGameRacket racket = null;
    [Header("ボールトス"), SerializeField]
    private MiniGameBallToss ballToss = null;

    [Header("フレームコライダー"), SerializeField]
    private Collider[] frameColliders = null;

    private const int MIN_POINT = 50;
    private const float SHOOT_POWER = 1.7f;

    private float updateCount = 0.0f;

    private Vector3[] targetLocalPos;
    /// <summary>
    /// Set once the targets' scene positions have been recorded, so later resets shuffle the
    /// original layout and not an already shuffled one.
    /// </summary>
    private bool isSetTargetPos = false;

    private void OnEnable()
    {
        OpenLayer();
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

		//ゲーム音再生
		if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MINIGAME))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
            SingletonCustom<AudioManager>.Instance.BgmPlay(
                AudioManager.BGM_INDEX.MINIGAME,
                true, 0.0f, 
                GameDataParams.BGM_VOLUME, 1, 0.0f
            );
        }

		ResetScene();
		//シーンロード時に
		if (fade == null)
		{
			//フェードオブジェクトを探して
			fade = FindObjectOfType<Fade>() ;
		}

		Init();
	}
	/// <summary>
	/// レイヤー終了時
	/// </summary>
	/// <param name="_closeType"></param>
	private void LayerEnd(SceneManager.LayerCloseType _closeType) {
        //戻るボタン有効時
        if(isCanReturn)
        {
            //ゲームに戻る
            ReturnScene();
        }
    }

    /// <summary>
    /// 開始
    /// </summary>
    private void OpenLayer()
    {
        //SceneManagerの戻るボタン登録処理
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }
	/// <summary>
	/// シーンが上がっているかどうか
	/// </summary>
	/// <returns></returns>
    public bool IsActive()
    {
        // True only while LayerEnd is the callback of the top layer, so buttons ignore presses
        // while another layer is open above this scene.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    /// <summary>
    /// タイトルシーンに戻る
    /// </summary>
    private void ReturnScene()
    {
        //タイトルシーンに戻る
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
    }
	/// <summary>
	/// カメラ
	/// </summary>
	public Camera camera3D { get { return mainCamera; } }
	/// <summary>
	/// Update
	/// </summary>
	private void Update()
    {
        base.Update();

        // The countdown text is rebuilt once per second rather than every frame, with updateCount
        // as the timer.
        if(updateCount > 0.0f)
        {
            updateCount -= Time.deltaTime;
        }else
        {
            updateCount = 1.0f;
            if(!CheckTime())
            {
                // Remaining wait is saved time plus the span minus now; for example a start saved
                // one hour ago leaves four hours and shows 04:00:00.
                TimeSpan timeSpan = GetSaveTime().AddSeconds(PREF_MINIGAME_TIME_SPAN) - DateTime.Now;
                timeText.text = "遊べるまであと" + string.Format("{0:D2}", timeSpan.Hours) + ":" + string.Format( "{0:D2}", timeSpan.Minutes) + ":" + string.Format("{0:D2}", timeSpan.Seconds);
            }
            else
            {
                // Once the wait is over the time-check dialog is hidden, even if it was opened by
                // StateStartDialogInit.
                timeCheckDialog.SetActive(false);
            }
        }
    }

    /// <summary>
    /// シーンのリセット処理
    /// </summary>
    private void ResetScene()
    {
        //シーン上のターゲットの位置を初期配置として保存する
        if(!isSetTargetPos)
        {
            targetLocalPos = new Vector3[targetObj.Length];
            for(int i = 0; i < targetObj.Length; i++)
            {
                targetLocalPos[i] = targetObj[i].transform.localPosition;
            }
            isSetTargetPos = true;
        }

        //配置先番号を作成
        int[] lotteryNo = new int[targetLocalPos.Length];
        for(int i = 0; i < lotteryNo.Length; i++)
        {
            lotteryNo[i] = i;
        }

        //ターゲットの配置をランダム処理する
        for(int i = 0; i < lotteryNo.Length; i++)
        {
            //配置先を決める
            int next = UnityEngine.Random.Range(0, lotteryNo.Length);

            //配置先の番号を代入する
            int temp = lotteryNo[i];
            lotteryNo[i] = lotteryNo[next];
            lotteryNo[next] = temp;
        }

        //ターゲットを初期化配置を行う
        for (int i = 0; i < lotteryNo.Length; i++)
        {
            targetObj[i].transform.localPosition = targetLocalPos[lotteryNo[i]];
            targetObj[i].transform.localRotation = Quaternion.identity;
            // Rotation is reset as well as position, then each target resets its own state.
            targetObj[i].ResetScene();
        }

        //フレームとボールの当たり判定を初期化する
        FrameCollidersSetEnabled(true);

        //ボールの初期化
        ball.ResetScene();

        // Every reset returns to the start dialog state.
        SetState(StateStartDialogInit, StateStartDialog);

        //スタートボイスを再生
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.SMASH_NINE);
    }

    /// <summary>
    /// スタートダイアログ出現前初期化
    /// </summary>
    public void StateStartDialogInit()
    {
        Debug.Log("StateStartDialogInit");

        //カメラ移動
        MoveCamera(CameraType.START);

        // The time-check dialog is hidden first and shown again only if the wait has not passed,
        // so it covers the start dialog just while play is blocked.
        timeCheckDialog.gameObject.SetActive(false);
        //スタートダイアログを表示
        startDialog.SetActive(true);
        //キャラクターを表示
        SingletonCustom<CharacterManager>.Instance.Show(1, startCharaAnchor.position);

        //規定時間かチェック
        if (CheckTime())
        {
        }else
        {
            //インストール時間確認ダイヤログを表示
            timeCheckDialog.gameObject.SetActive(true);
        }

    }

    public void StateStartDialog()
    {
        
    }

    /// <summary>
    /// 開始押されたとき初期化
    /// </summary>
    public void StateStartInit()
    {
        Debug.Log("StateStartInit");

        //スタートダイアログを非表示
        startDialog.SetActive(false);
        //キャラクターを非表示
        SingletonCustom<CharacterManager>.Instance.Hide();

        //ゲーム開始
        ToGame();

        //カメラ移動
        MoveCamera(CameraType.KICK_CHECK, 0.0f, 0.5f);
    }

    public void StateStart()
    {
        //カメラ移動時間
        if (mStateTime >= 0.5f)
        {
            SetState(StateKickCheckInit, StateKickCheck);
        }
    }

    public void StateKickCheckInit()
    {
        Debug.Log("StateKickCheckInit");
    }

    public void StateKickCheck()
    {
    }

    public void DoShot()
    {
        //ボールトス停止
        ballToss.TossEnd();

        // The result is shown after three seconds by a coroutine that calls StateResultInit
        // directly, without changing the current state.
        StartCoroutine(DelayResult());
    }
    private IEnumerator DelayResult()
    {
        yield return new WaitForSeconds(3.0f);

        StateResultInit();
    }

    /// <summary>
    /// ショットは打たれたときの処理
    /// </summary>
    public void StateShootInit()
    {
        Debug.Log("StateShootInit");

        MoveCamera(CameraType.SHOOT, 0.0f, 0.25f);
    }

    public void StateShoot()
    {
        // Switches to the result state after three seconds in the shoot state.
        if(mStateTime >= 3.0f)
        {
            SetState(StateResultInit,StateResult);
        }
    }

    public void StateResultInit()
    {
        Debug.Log("StateResultInit");

        miniGameResult.ShowResult();
    }

    public void StateResult()
    {
    }

    private bool CheckTime()
    {
        //現在の時間
        DateTime now = DateTime.Now;

        //現在の時間から保存経過時間経過しているかチェック
        if((DateTime.Now - GetSaveTime()).TotalSeconds >= PREF_MINIGAME_TIME_SPAN)
        {
            return true;
        }
        return false;
    }
    private DateTime GetSaveTime()
    {
        // With no saved value the default is a fixed past date, so the check passes on the first
        // run. The time is stored as the string of DateTime.ToBinary, since PlayerPrefs cannot
        // hold a long.
        string deflString = new DateTime(2000, 1, 1, 16, 32, 0, DateTimeKind.Local).ToBinary().ToString();
        return DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(PREF_MINIGAME_SAVE_TIME, deflString)));
    }

    public void MoveCamera(
        CameraType _type,
        float _delayTime = 0.0f,
        float _moveTime = 0.0f,
        iTween.EaseType _easeType = iTween.EaseType.linear
    )
    {
        var pos = Vector3.zero;
        var rot = Vector3.zero;
        bool islocal = true;

        // The camera's parent is moved in local space, not the camera itself.
        pos = new Vector3(0.0f, 10.91f, -4.95f);
        rot.x = 41.7f;

        //カメラを移動する
        iTween.MoveTo(
            mainCamera.transform.parent.gameObject,
            iTween.Hash(
                "position", pos,
                "delay", _delayTime,
                "time", _moveTime,
                "islocal", islocal,
                "easetype", _easeType
            )
        );

        //回転も合わせる
        if(islocal)
        {
            // Y rotation is set at once from rot.y, which stays 0 here, while X is tweened to 41.7
            // degrees below with the same delay, time and easing as the move.
            mainCamera.transform.parent.SetLocalEulerAnglesY(rot.y);
        }else
        {
            mainCamera.transform.parent.SetEulerAnglesY(rot.y);
        }

        iTween.RotateTo(
            mainCamera.transform.parent.gameObject,
            iTween.Hash(
                "x", rot.x,
                "delay", _delayTime,
                "time", _moveTime,
                "islocal", islocal,
                "easetype", _easeType
            )
        );
    }

    public int GetTotalPoint()
    {
        int point = 0;
        for(int i = 0; i < targetObj.Length; i++)
        {
            if(targetObj[i].IsHit)
            {
                point += targetObj[i].GetPoint();
            }
        }

        // A throw that hits no target still scores MIN_POINT; for example hits worth 100 and 30
        // give 130, and no hits give 50.
        if(point == 0)
        {
            point = MIN_POINT;
        }
        return point;
    }

	public void Init()
	{
		isCanReturn = true ;
		// RacketStart creates racket type 0 and sets it up; GameStart then sets up racket and ball
		// again and hides the racket until ToGame shows it.
		RacketStart() ;
		GameStart() ;
	}
	public void RacketStart()
	{
		int racketType = 0;
		racket.CreateRacket(racketType);
		racket.Init();
		racket.SetBall(ball);
		racket.SetServe();
	}
	public void GameStart()
	{
		racket.Init();
		racket.SetBall(ball);
		racket.SetServe();
		ball.Init();
		racket.gameObject.SetActive(false);
    }
	
	public void ToGame()
	{
        //ボールを初期位置にセット
        ballToss.TossStart();

        //ラケット表示にセット
        racket.gameObject.SetActive(true);
    }

    public void FrameCollidersSetEnabled(bool _enabled)
    {
        // ResetScene turns these colliders back on for every new round.
        for(int i = 0; i < frameColliders.Length; i++)
        {
            frameColliders[i].enabled = _enabled;
        }
    }

    public void ClickStartButton()
    {
        // Presses are ignored while a scene fade is running.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;

        //スタート処理
        SetState(StateStartInit, StateStart);

        //プレイ時間保存
        DateTime now = DateTime.Now;
        // Saving the start time here begins the cooldown that CheckTime and the countdown read.
        PlayerPrefs.SetString(PREF_MINIGAME_SAVE_TIME, now.ToBinary().ToString());

        //画面遷移不可にする
        isCanReturn = false;

        //SE
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public void ClickReturnBtn()
    {
        // Only acts while this scene is the top layer.
        if (!IsBtnActive()) return;

        //ゲームに戻る
        ReturnScene();

        //SE
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
	private bool IsBtnActive()
	{
        return IsActive();
	}

    public void ClickDebugButton()
    {
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;

        //スタート処理
        SetState(StateStartInit, StateStart);

        //SE
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

	public void ClickDebugRetryButton()
	{
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg()) return;
		//シーンを再ロード
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MINI_GAME, LoadingManager.FADE_TYPE.OUT, false);
		//SE
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

}
