/*
 * Shows the in-match HUD that fits the selected main game mode and drives the score presentation
 * during play. SetLayout clears old effects, turns on only the layout root for the current mode
 * and resets the shared HUD pieces. It then runs the setup for that mode, which places the super
 * gauges and refreshes the scoreboard. Init must run first, because the network and tournament
 * setups and AddPoint read the default positions it stores. AddPoint raises the point count,
 * schedules scoreboard refreshes, and picks either the game-won sequence or a score call voice. In
 * online modes it also slides the info UI out and back. TransFadeIn and TransFadeOut share one
 * stored callback, which runs after a delay.
 */
using System;//Action
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// レイアウト管理
/// </summary>
//-------------------------------------------------------------------------------
// LayoutManager
//-------------------------------------------------------------------------------
public class LayoutManager : SingletonCustom<LayoutManager>
{
    /// <summary>
    /// Indexed by the integer value of MainGameMode, so the element order must match the enum.
    /// SetLayout activates only the element whose index equals the current mode.
    /// </summary>
    [SerializeField, Header("各レイアウトルート")]
    private GameObject[] arrayLayoutRoot;

    [SerializeField, Header("一人用情報UI移動用ルート")]
    private GameObject rootSingleMove;

    [SerializeField, Header("負け文字")]
    private GameObject loseText;
    
    /// <summary>
    /// SetMultiLayout uses index 0 for a human-vs-human match and index 1 for a CPU battle, so the
    /// array needs at least two entries.
    /// </summary>
    [SerializeField, Header("対戦レイアウトアンカー")]
    private GameObject[] multiLayoutAnchor;

    /// <summary>
    /// This root is tweened on local Y between 0 (during a point) and UI_MOVE_DISTANCE (at rest).
    /// AddPoint and SetNetworkLayout drive it.
    /// </summary>
    [SerializeField, Header("通信用情報UI移動用ルート")]
    private GameObject rootNetworkMove = default;

    [SerializeField, Header("トーナメント用情報UI移動用ルート")]
    private GameObject rootTournamentMove = default;

    [SerializeField, Header("スコア管理")]
    private ScoreBoard scoreBoard;
    
    [SerializeField, Header("スコア管理（対人対戦用）")]
    private ScoreBoardMulti scoreBoardMulti;

    [SerializeField, Header("スコア管理（CPU対戦用）")]
    private ScoreBoard scoreBoardMultiCpuBattle;

    [SerializeField, Header("スコア管理（通信対戦用）")]
    private ScoreBoard scoreBoardNetwork = default;

    [SerializeField, Header("スコア管理（トーナメント）")]
    private ScoreBoard scoreBoardTournament = default;

    [SerializeField, Header("スコア表示")]
    private ScoreDisplay scoreDisplay;

    [SerializeField, Header("吹き出し表示")]
    private Balloon balloon;

    [SerializeField, Header("リザルト")]
    private Result result;

    [SerializeField, Header("対戦相手称号名")]
    private TextMesh opponentNickname = default;

    [SerializeField, Header("対戦相手プレイヤー名")]
    private TextMesh opponentPlayerName = default;

    [SerializeField, Header("対戦相手称号名トーナメント")]
    private TextMesh opponentNicknameTournament = default;

    [SerializeField, Header("対戦相手プレイヤー名トーナメント")]
    private TextMesh opponentPlayerNameTournament = default;

    public OnlineAccessDialog dialog; // 接続中ダイアログ

    private TransFade transFade;

    /// <summary>
    /// One field is shared by TransFadeIn and TransFadeOut. If a second call comes before the first
    /// delay ends, the earlier scheduled callback runs whatever method was stored last.
    /// </summary>
    public FadeMethod fadeMethod; // トランジション中メソッド

    // --------------------
    // エフェクトルート
    // --------------------
    [SerializeField, Header("エフェクト生成ルート")]
    private Transform rootEffect;
    /// <summary>
    /// Effects spawned under this transform are removed by DeleteEffect. ShowLoseSingleMode parents
    /// its lose effect here for that reason.
    /// </summary>
    public Transform RootEffect { get { return rootEffect; } }

    // --------------------
    // ゲーム、セット表示
    // --------------------
    [SerializeField, Header("ゲーム、セット表示")]
    private GameSetBoard gameSetBoardSingle;
    
    [SerializeField, Header("ゲーム、セット表示")]
    private GameSetBoard[] gameSetBoardMulti;

    // --------------------
    // 操作ヒント
    // --------------------
    [SerializeField, Header("操作ヒント")]
    private ControlHintManager controlHintManager;

    /// <summary>
    /// This Y offset hides online UI. For example, a board stored at local y 100 is pushed to 300
    /// while hidden and slides back to 100.
    /// </summary>
    private float UI_MOVE_DISTANCE = 200f;
    private float UI_MOVE_TIME = 0.5f;
    /// <summary>
    /// Filled by Init with one entry per element of CAC.MRM.SuperGaugeList, and null until then.
    /// Index 1 is read in the online modes.
    /// </summary>
    private Vector3[] superGaugeLocalPosDefList;
    private Vector3 scoreBoardTournamentLocalPosDef;
    private Vector3 scoreBoardNetworkLocalPosDef;

    public delegate void FadeMethod();

    /// <summary>
    /// エフェクト消去
    /// </summary>
    //-------------------------------------------------------------------------------
    // DeleteEffect
    // エフェクト消去
    
    // @param : nonw
    // @ret : nonw
    //-------------------------------------------------------------------------------
    public void DeleteEffect(){
        // Unity's Destroy is deferred to the end of the frame, so the child list does not change
        // while this loop runs.
        foreach(Transform child in rootEffect){
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init()
    {
        // Captures the starting local positions before anything moves them. The fade helpers later
        // tween back to these values, so calling Init again after a slide would record a shifted
        // position.
        superGaugeLocalPosDefList = new Vector3[CAC.MRM.SuperGaugeList.Length];
        for (int i = 0; i < superGaugeLocalPosDefList.Length; i ++)
        {
            superGaugeLocalPosDefList[i] = CAC.MRM.SuperGaugeList[i].transform.localPosition;
        }
        scoreBoardTournamentLocalPosDef = scoreBoardTournament.transform.localPosition;
        scoreBoardNetworkLocalPosDef = scoreBoardNetwork.transform.localPosition;
    }

    //-------------------------------------------------------------------------------
    // SetLayout
    // 自動レイアウト処理
    
    // @param : nonw
    // @ret : nonw
    //-------------------------------------------------------------------------------
    public void SetLayout(){
        DeleteEffect();

        // The fade object is found by name once and then cached. Later SetLayout calls reuse the
        // cached reference.
        if(transFade == null)
        {
            GameObject obj = GameObject.Find("TransFade");
            transFade = obj.GetComponent<TransFade>();
        }

        GameSaveData.MainGameMode game_mode = GameSaveData.GetSelectMainGameMode();
        for(int i = 0; i < arrayLayoutRoot.Length; i ++){
            // Exactly one root ends up active, the one whose index equals the mode value. Every
            // other root is turned off.
            arrayLayoutRoot[i].SetActive(i == (int)game_mode);
        }

        // 各種データ初期化
        result.Init();
        scoreDisplay.Init();
        balloon.Init();
        gameSetBoardSingle.Reset();
        for (int i = 0; i < gameSetBoardMulti.Length; i ++)
        {
            gameSetBoardMulti[i].Reset();
        }
        controlHintManager.HideTossHint();
        // Undoes the 180-degree Z rotation that SetMultiLayout applies in a human match. Without
        // this reset, a later layout would keep the second gauge flipped.
        CAC.MRM.SuperGaugeList[1].transform.SetLocalEulerAnglesZ(0);

        // A mode value with no case here gets the shared resets above but no mode-specific setup.
        switch (game_mode)
        {
            case GameSaveData.MainGameMode.SINGLE:
                SetSingleLayout();
                break;
            case GameSaveData.MainGameMode.MULTI:
                SetMultiLayout();
                break;
            case GameSaveData.MainGameMode.NETWORK:
                SetNetworkLayout();
                break;
            case GameSaveData.MainGameMode.TOURNAMENT:
                SetTournamentLayout();
                break;
        }
    }

    // --------------------
    /// <summary>
    /// 一人用レイアウト
    /// </summary>
    // --------------------
    private void SetSingleLayout()
    {
        CAC.MRM.SetSuperGaugePos(GameSaveData.MainGameMode.SINGLE);

        scoreBoard.Refresh();
        loseText.SetActive(false);
    }

    /// <summary>
    /// 一人用モードで負けた時にすごく負けた感じを出す
    /// </summary>
    public void ShowLoseSingleMode()
    {
        // The scale goes to 0 before activation and to 3 right after, so the text appears large.
        // It then bounces down to scale 1 over 0.5 seconds.
        loseText.transform.SetLocalScale(0, 0, 1);
        loseText.SetActive(true);
        loseText.transform.SetLocalScale(3, 3, 1);
        iTween.ScaleTo(loseText, iTween.Hash(
            iTween.PARAM_LIST.X,        1f,
            iTween.PARAM_LIST.Y,        1f,
            iTween.PARAM_LIST.TIME,     0.5f,
            iTween.PARAM_LIST.EASE_TYPE,iTween.EaseType.easeOutBounce
            ));
        // The effect is placed at the RootEffect world position offset by loseText's local
        // position. It is parented under RootEffect so that the next DeleteEffect removes it.
        Instantiate(Resources.Load(ResourceName.EFFECT_LOSE), CAC.LM.RootEffect.position + loseText.transform.localPosition, Quaternion.identity, CAC.LM.RootEffect);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.RESULT_LOSE);
        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.RESULT_LOSE, false, 0f, 1f, 1f, 1.5f);
    }

    // --------------------
    /// <summary>
    /// 対戦型レイアウト
    /// </summary>
    // --------------------
    private void SetMultiLayout()
    {
        CAC.MRM.SetSuperGaugePos(GameSaveData.MainGameMode.MULTI);

        // Every anchor is turned off first, so only the one chosen below stays visible.
        for (int i = 0; i < multiLayoutAnchor.Length; i++)
        {
            multiLayoutAnchor[i].SetActive(false);
        }
        if (CAC.MGM.IsMultiCpuBattle)
        {
            // CPU対戦
            multiLayoutAnchor[1].SetActive(true);
        }
        else
        {
            // 対人戦
            multiLayoutAnchor[0].SetActive(true);
            // Only the human-vs-human layout rotates gauge 1 by 180 about Z. SetLayout resets the
            // rotation to 0 on the next layout.
            CAC.MRM.SuperGaugeList[1].transform.SetLocalEulerAnglesZ(180);
        }
        
        // Both multi boards are refreshed whichever anchor is active. The human board gets false
        // here, while AddPoint passes true.
        scoreBoardMulti.Refresh(false);
        scoreBoardMultiCpuBattle.Refresh();
    }

    public void ShowGetGameOrSetEffect(int _racket_no, int _getType)
    {
        // The single board handles every mode except a human MULTI match, and CPU battles count as
        // single here. A human match plays the production on every multi board and also shows the
        // set effect on scoreBoardMulti.
        if (!GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) || CAC.MGM.IsMultiCpuBattle)
        {
            gameSetBoardSingle.PlayProduction(_racket_no, _getType);
        }
        else
        {
            for (int i = 0; i < gameSetBoardMulti.Length; i ++)
            {
                gameSetBoardMulti[i].PlayProduction(_racket_no, _getType);
            }
            scoreBoardMulti.ShowSetEffect(_racket_no, _getType);
        }
    }

    // --------------------
    // 通信対戦型
    // --------------------
    private void SetNetworkLayout()
    {
        CAC.MRM.SetSuperGaugePos(GameSaveData.MainGameMode.NETWORK);

        // These PlayerPrefs defaults are shown when the rival keys have never been written.
        opponentNickname.text    = PlayerPrefs.GetString("PREF_RIVAL_ACHIEVE", "初心者");
        opponentPlayerName.text   = PlayerPrefs.GetString("PREF_RIVAL_NAME", "対戦相手");
        scoreBoardNetwork.Refresh();

        // Gauge 1 and the network board start raised by UI_MOVE_DISTANCE, then slide back to their
        // stored defaults once the delay ends.
        CAC.MRM.SuperGaugeList[1].transform.SetLocalPositionY(superGaugeLocalPosDefList[1].y + UI_MOVE_DISTANCE);
        scoreBoardNetwork.transform.SetLocalPositionY(scoreBoardNetworkLocalPosDef.y + UI_MOVE_DISTANCE);

        // オンライン対戦の名前表示を遅らせる（シーン移動とかぶらないようにするため）
        WaitAfterExec(1, () =>
        {
            // The root goes to the absolute local Y of UI_MOVE_DISTANCE, while the gauge and board
            // return to their stored default Y.
            iTween.MoveTo(rootNetworkMove, iTween.Hash(
                iTween.PARAM_LIST.Y,        UI_MOVE_DISTANCE,
                iTween.PARAM_LIST.TIME,     UI_MOVE_TIME,
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInCirc
                ));
            FadeInMoveUi(CAC.MRM.SuperGaugeList[1].gameObject, superGaugeLocalPosDefList[1]);
            FadeInMoveUi(scoreBoardNetwork.gameObject, scoreBoardNetworkLocalPosDef);
        });
    }

    // --------------------
    // トーナメントモード
    // --------------------
    private void SetTournamentLayout()
    {
        CAC.MRM.SetSuperGaugePos(GameSaveData.MainGameMode.TOURNAMENT);

        // 戦闘相手の名前を取得
        NiftyNetwork.UserData opponentMemberData = GameSaveData.GetTournamentBattleMemberData(1);

        // The title text joins three table lookups: the achieve1 name, the link text chosen by
        // achieveLink, and the achieve2 name. Each index must be in range for its table.
        opponentNicknameTournament.text = OnlineUserData.AchiveList[opponentMemberData.achieve1, (int)OnlineUserData.AchiveUseType.AchiveName] +
                                            OnlineUserData.AchiveLinkList[opponentMemberData.achieveLink] +
                                            OnlineUserData.AchiveList[opponentMemberData.achieve2, (int)OnlineUserData.AchiveUseType.AchiveName];
        opponentPlayerNameTournament.text   = opponentMemberData.userName;
        scoreBoardTournament.Refresh();

        CAC.MRM.SuperGaugeList[1].transform.SetLocalPositionY(superGaugeLocalPosDefList[1].y + UI_MOVE_DISTANCE);
        scoreBoardTournament.transform.SetLocalPositionY(scoreBoardTournamentLocalPosDef.y + UI_MOVE_DISTANCE);

        // オンライン対戦の名前表示を遅らせる（シーン移動とかぶらないようにするため）
        WaitAfterExec(1, () =>
        {
            iTween.MoveTo(rootTournamentMove, iTween.Hash(
                iTween.PARAM_LIST.Y, UI_MOVE_DISTANCE,
                iTween.PARAM_LIST.TIME, UI_MOVE_TIME,
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInCirc
                ));
            FadeInMoveUi(CAC.MRM.SuperGaugeList[1].gameObject, superGaugeLocalPosDefList[1]);
            FadeInMoveUi(scoreBoardTournament.gameObject, scoreBoardTournamentLocalPosDef);
        });
    }

    // --------------------
    // ヘッド判定受け時の吹き出し表示
    // --------------------
    public void MissShotBalloon(int _racket_no){
        balloon.Show(_racket_no, Balloon.Scene.MISS_RECEIVE);
    }

    // --------------------
    // ポイント加算
    // --------------------
    public void AddPoint(int _racket_no){
        // Both info roots slide to Y 0 in 0.25 seconds whatever the mode is. Only the gauge and
        // board fades below depend on the mode.
        iTween.MoveTo(rootNetworkMove, iTween.Hash(
            iTween.PARAM_LIST.Y, 0f,
            iTween.PARAM_LIST.TIME, 0.25f,
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc
        ));
        iTween.MoveTo(rootTournamentMove, iTween.Hash(
            iTween.PARAM_LIST.Y, 0f,
            iTween.PARAM_LIST.TIME, 0.25f,
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc
        ));
        // Only the online modes hide gauge 1 and the boards. Both online boards are moved even
        // though only one of their layout roots is active.
        if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.NETWORK) || GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.TOURNAMENT))
        {
            FadeOutMoveUi(CAC.MRM.SuperGaugeList[1].gameObject, superGaugeLocalPosDefList[1]);
            FadeOutMoveUi(scoreBoardTournament.gameObject, scoreBoardTournamentLocalPosDef);
            FadeOutMoveUi(scoreBoardNetwork.gameObject, scoreBoardNetworkLocalPosDef);
        }
        // The count is raised before OnPointEnter and CheckGameSettlement, so both of them see the
        // new point.
        CAC.MGM.ArrayPoint[_racket_no] ++;
        CAC.MGM.OnPointEnter();

        // 本当はInvokeでやった方がよさそうだけどわかりやすいからこのままで
        WaitAfterExec(0.5f, () =>
        {
            switch (GameSaveData.GetSelectMainGameMode())
            {
                case GameSaveData.MainGameMode.SINGLE:
                    scoreBoard.Refresh();
                    break;
                case GameSaveData.MainGameMode.MULTI:
                    scoreBoardMulti.Refresh(true);
                    scoreBoardMultiCpuBattle.Refresh();
                    break;
                case GameSaveData.MainGameMode.NETWORK:
                    scoreBoardNetwork.Refresh();
                    break;
                case GameSaveData.MainGameMode.TOURNAMENT:
                    scoreBoardTournament.Refresh();
                    break;
            }
        });

		// Only the -1 check is used here. Any other value sends control into the game-won branch.
		int game_racket_no = CAC.MGM.CheckGameSettlement ();
		
		if(game_racket_no != -1){
            // Racket numbers are 0 and 1, so 1 - _racket_no gives the opponent. The scorer gets
            // the WIN balloon and the opponent the LOSE balloon.
            balloon.Show(_racket_no, Balloon.Scene.WIN);
            balloon.Show(1 - _racket_no, Balloon.Scene.LOSE);
            // The game or set effect and the 3-second wait are used in MULTI, or when the game or
            // set setting is not 1. A match of a single game and a single set in the other modes
            // skips the effect and ends the score display after 1 second.
            if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) || GameSaveData.GetMainGameGameSetting() != 1 || GameSaveData.GetMainGameSetSetting() != 1)
            {
                int get_type;
                // Type 2 is chosen when the scorer's game count equals the game setting minus 1,
                // otherwise type 1. For example, with a setting of 3 and ArrayGame at 2 the type
                // is 2.
                if (CAC.MGM.ArrayGame[_racket_no] == GameSaveData.GetMainGameGameSetting() - 1)
                {
                    get_type = 2;
                }
                else
                {
                    get_type = 1;
                }
                ShowGetGameOrSetEffect(_racket_no, get_type);
                WaitAfterExec(3.0f, () =>
                {
                    CAC.MGM.OnEndScoreDisplay();
                });
            }
            else
            {
                WaitAfterExec(1, () =>
                {
                    CAC.MGM.OnEndScoreDisplay();
                });
            }
		}
		else{
            // Both players are at or past the last SCORE_TABLE entry. If the table had 4 entries,
            // this means both are on 3 points or more.
            if (CAC.MGM.ArrayPoint[0] >= GameDataParams.SCORE_TABLE.Length - 1 && CAC.MGM.ArrayPoint[1] >= GameDataParams.SCORE_TABLE.Length - 1)
            {
                // Equal points play the deuce call when deuce is enabled and the forty-all call
                // when it is not.
                if (CAC.MGM.ArrayPoint[0] == CAC.MGM.ArrayPoint[1])
                {
                    if (CAC.MGM.IsEnableDeuce)
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.DEUCE);
                    }
                    else
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.FOURTY_ALL);
                    }
                }
                else if (CAC.MGM.ArrayPoint[0] > CAC.MGM.ArrayPoint[1])
                {
                    // The leader is compared with the server: when racket 0 leads and also serves,
                    // the server advantage call plays, otherwise the receiver call.
                    if (CAC.MRM.ServeRacketNo == 0)
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.ADVANTAGE_SERVER);
                    }
                    else
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.ADVANTAGE_RECEIVER);
                    }
                }
                else
                {
                    if (CAC.MRM.ServeRacketNo == 1)
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.ADVANTAGE_SERVER);
                    }
                    else
                    {
                        SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_GIRL_INDEX.ADVANTAGE_RECEIVER);
                    }
                }
            }
            else
            {
                // The score voices are treated as a grid in row order: SCORE_00_00 + p0 * Length +
                // p1. With a table length of 4, scores 2 and 1 give offset 9. The enum must list
                // these voices in that layout.
                SingletonCustom<AudioManager>.Instance.VoicePlay((AudioManager.VOICE_GIRL_INDEX)((int)AudioManager.VOICE_GIRL_INDEX.SCORE_00_00 + CAC.MGM.ArrayPoint[0] * GameDataParams.SCORE_TABLE.Length + CAC.MGM.ArrayPoint[1]));
            }
            // Point balloons go to the scorer and the opponent only when no game has been decided.
            scoreDisplay.Show(_racket_no);
            balloon.Show(_racket_no, Balloon.Scene.POINT_GET);
            balloon.Show(1 - _racket_no, Balloon.Scene.POINT_LOSS);
		}

        // After 1.5 seconds the roots go back to UI_MOVE_DISTANCE. In online modes the gauge and
        // boards slide back to their defaults, undoing the hide done at the start of AddPoint.
        WaitAfterExec(1.5f, ()=>
        {
            iTween.MoveTo(rootNetworkMove, iTween.Hash(
                iTween.PARAM_LIST.Y, UI_MOVE_DISTANCE,
                iTween.PARAM_LIST.TIME, UI_MOVE_TIME,
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInCirc
            ));
            iTween.MoveTo(rootTournamentMove, iTween.Hash(
                iTween.PARAM_LIST.Y, UI_MOVE_DISTANCE,
                iTween.PARAM_LIST.TIME, UI_MOVE_TIME,
                iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInCirc
            ));
            if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.NETWORK) || GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.TOURNAMENT))
            {
                FadeInMoveUi(CAC.MRM.SuperGaugeList[1].gameObject, superGaugeLocalPosDefList[1]);
                FadeInMoveUi(scoreBoardTournament.gameObject, scoreBoardTournamentLocalPosDef);
                FadeInMoveUi(scoreBoardNetwork.gameObject, scoreBoardNetworkLocalPosDef);
            }
        });
	}

    /// <summary>
    /// Only Y is tweened, to the stored default plus UI_MOVE_DISTANCE, over UI_MOVE_TIME with
    /// easeOutCirc. X and Z are not passed.
    /// </summary>
    private void FadeOutMoveUi(GameObject _obj, Vector3 _localPosDef)
    {
        iTween.MoveTo(_obj, iTween.Hash(
            iTween.PARAM_LIST.Y, _localPosDef.y + UI_MOVE_DISTANCE,
            iTween.PARAM_LIST.TIME, UI_MOVE_TIME,
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc
        ));
    }

    /// <summary>
    /// The counterpart of FadeOutMoveUi, returning Y to the stored default value.
    /// </summary>
    private void FadeInMoveUi(GameObject _obj, Vector3 _localPosDef)
    {
        iTween.MoveTo(_obj, iTween.Hash(
            iTween.PARAM_LIST.Y, _localPosDef.y,
            iTween.PARAM_LIST.TIME, UI_MOVE_TIME,
            iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCirc
        ));
    }

    // --------------------
    // スコアボード更新
    // --------------------
    public void RefreshScore(){
        switch (GameSaveData.GetSelectMainGameMode())
        {
            case GameSaveData.MainGameMode.SINGLE:
                scoreBoard.Refresh();
                break;
            case GameSaveData.MainGameMode.MULTI:
                scoreBoardMulti.Refresh(false);
                scoreBoardMultiCpuBattle.Refresh();
                break;
            case GameSaveData.MainGameMode.NETWORK:
                scoreBoardNetwork.Refresh();
                break;
            case GameSaveData.MainGameMode.TOURNAMENT:
                scoreBoardTournament.Refresh();
                break;
        }
        // The sprite update runs after the board refresh in every mode, including a mode with no
        // matching case.
        scoreDisplay.UpdateSprite();
    }

    // --------------------
    // リザルト表示
    // --------------------
    public void ShowResult(){
        result.Show();
    }
    // --------------------
    // リザルト表示終了チェック
    // --------------------
    public bool IsShowResult(){
        return result.IsShow();
    }

    /// <summary>
    /// トス操作ヒント表示
    /// </summary>
    public void ShowTossHint()
    {
        controlHintManager.ShowTossHint();
    }

    /// <summary>
    /// 操作ヒントを待機状態にする
    /// パス受け取り時と、ゲームシーン終了時に呼ぶ
    /// </summary>
    public void StopTossHint()
    {
        controlHintManager.StopTossHint();
    }

    // --------------------
    // キャラクター表示
    // --------------------
    public void ShowCharacter(bool _win = true){
        scoreDisplay.ShowCharacter(_win);
    }

    // --------------------
    // フェードイン
    // --------------------
    public void TransFadeIn(FadeMethod _method, float _time = 0.75f)
    {
        // The callback runs after the full fade time, so by default it fires at the end of a
        // 0.75-second fade.
        fadeMethod = _method;
        transFade.FadeIn(_time);
        WaitAfterExec(_time, () =>
        {
            // A null callback is allowed; the fade still plays and nothing else runs.
            if (fadeMethod != null)
            {
                fadeMethod();
            }
        });
    }

    // --------------------
    // フェードアウト
    // --------------------
    public void TransFadeOut(FadeMethod _method, float _time = 0.75f)
    {
        fadeMethod = _method;
        transFade.FadeOut(_time);
        // The callback fires at half the fade time, for example 0.375 seconds into a 0.75-second
        // fade out.
        WaitAfterExec(_time * 0.5f, () =>
        {
            if (fadeMethod != null)
            {
                fadeMethod();
            }
        });
    }

	// ========
	// ボタン制御
	// ========
	public void ClickPause(){
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<PauseManager>.Instance.OpenPause();
	}
	public void ClickCapture(){
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	public void ClickTitle(){
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        // Both Title and Retry leave with an OUT fade and stop the result sound after the scene
        // request.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
        SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.SE_MAIN_GAME_RESULT);
	}

	// --------------------
	// 再戦
	// --------------------
	public void ClickRetry(){
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
        SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.SE_MAIN_GAME_RESULT);
    }

	// --------------------
	// ツイート
	// --------------------
	public void ClickTwitter(){
        // Both text arguments are empty strings.
        PostShare.ToTwitter(string.Empty, string.Empty);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	// --------------------
	// LINE
	// --------------------
	public void ClickLINE(){
        PostShare.ToLINE(string.Empty);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	// --------------------
	// 通信対戦画面に戻るボタン
	// --------------------
	public void ClickNetworkClose(){
        // Characters are hidden before the scene request; the tournament close button repeats the
        // same order.
        SingletonCustom<CharacterManager>.Instance.Hide(0f, true, 1f);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);
	}

	// --------------------
	// トーナメント関連
	// --------------------
	public void ClickTournamentClose(){
        SingletonCustom<CharacterManager>.Instance.Hide(0f, true, 1f);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT);
	}
}
