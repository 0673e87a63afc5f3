/*
 * Runs the tournament screen. On enable it either resumes a saved bracket (after a match, or when
 * entering through the prefectural flag) or asks the network singleton for rivals. It then checks
 * the saved dates and results against the server clock to decide whether the player is still in,
 * has been knocked out, or must move to another stage. InitTournamentData seeds the eight entrants
 * into bracket slots once per stage and saves that order. UpdateTouenamentData then replays saved
 * results round by round, simulates every other match and applies win or loss rewards. All lasting
 * state lives in GameSaveData and PlayerPrefs, and startBtnType, set along the way, tells
 * ClickStartBtn whether to launch a match, show a notice or reload for the next stage.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using System;

/// <summary>
/// コンペ画面
/// </summary>
public class Scene_Tournament : MonoBehaviour
{
    /// <summary>
    /// Turned on once the scene starts leaving so further taps never reach the buttons; its active
    /// state always mirrors isEndScene.
    /// </summary>
    [SerializeField] [Header("タッチ無効")] GameObject touchBlockObj;

    [SerializeField] [Header("背景")] tk2dTiledSprite backGround;
    
    [SerializeField] [Header("見出し背景")] tk2dSlicedSprite headlineBack;

    [SerializeField] [Header("日本地図")] GameObject japanMap;

    [SerializeField] [Header("トーナメント名背景")] tk2dSlicedController headLineBack = null;
    /// <summary>
    /// Width of the title plate as laid out in the scene, captured once by Init; ShowTouenamentName
    /// always adds its stretch to this base, so repeated calls don't keep growing the plate.
    /// </summary>
    float headLineBackWidth = 0f;

    [SerializeField] [Header("トーナメント名ボール")] Transform headLineBall = null;

    [SerializeField] [Header("トーナメント名")] TextMeshPro headLineText = null;
    /// <summary>
    /// Original local position of the ball beside the title, captured once by Init;
    /// ShowTouenamentName moves the ball left from this base by half the plate's stretch.
    /// </summary>
    Vector3 headLineBallDefPos = Vector3.zero;

    /// <summary>
    /// Set by another scene before this one opens; OnEnable reads it once, clears it, grants the
    /// entry flag and resumes without asking the network for rivals.
    /// </summary>
    public static bool startPrefecturalCompe = false;

    bool init = false;
    /// <summary>
    /// True once the opening production has been started, either in FindRivalCompetition or in
    /// _ShowDescOpenTournament; the coroutine checks it so the production is never played twice on
    /// one visit.
    /// </summary>
    bool isPlayOpenProduction = false;
    bool isStartRoulette = true;

    /// <summary>
    /// Bracket slot 0–7 where the player was seeded; 8 is written when the player has already lost,
    /// a value that matches no slot, so no match is treated as the player's.
    /// </summary>
    int myUserPtNo = 0;         // 自分のプレイヤー番号
    /// <summary>
    /// Shared scratch for a match's winning side, 0 or 1, used to pick a slot inside a pair as i2 *
    /// 2 + winUserNo.
    /// </summary>
    int winUserNo = 0;          // 勝者のプレイヤー番号

    bool isEndScene = false;
    bool isShowMessageNewTournament = false;
    bool isShowMessageNextTournament = false;
    /// <summary>
    /// Set when the calendar shows a later stage already ran while the player was away; the player
    /// is then forfeited, the dialogs use the "already finished" wording, and each message method
    /// clears it after showing once.
    /// </summary>
    bool isAlreadyFinishNextTournament = false;

    /// <summary>
    /// Stage shown on screen; MAX means not chosen yet, until FindRivalCompetition or Resume reads
    /// the saved current stage.
    /// </summary>
    GameSaveData.TournamentType showTounamentType = GameSaveData.TournamentType.MAX;
    /// <summary>
    /// Working copy of the eight entrants in fetched order (index 0 is the player), with a rank
    /// flag used only while InitTournamentData seeds the bracket.
    /// </summary>
    TournamentPtUserData[] tournamentPtUserDataList = new TournamentPtUserData[8];

    [SerializeField] [Header("ユーザー名情報")] TournamentUserData[] userData = null;

    /// <summary>
    /// One array per round: entry 0 holds slots 0–7, and each later entry holds the slot that won
    /// each match of the round before, or -1 while that match is undecided.
    /// </summary>
    List<int[]> tournamentUserList = new List<int[]>();
    [SerializeField] [Header("トーナメント線リスト")] List<TournamentLineList> tournamentLineList = null;
    /// <summary>
    /// Running delay handed to line and lose animations so rounds resolve one after another instead
    /// of all at once.
    /// </summary>
    float tournamentLineAnimaDelay = 0f;

    [SerializeField] [Header("ユーザー詳細ダイアログ")] TournamentUser userDetailsDialog = null;

    int MAX_SETTING_POINTS = 7;
    float[] settingPointSeed = new float[2] ;
    /// <summary>
    /// Simulated set score for a match between two other entrants: index 0 for the pair's first
    /// slot, index 1 for the second.
    /// </summary>
    int[] settingPoints = new int[2];

    float winningPercentage = 0f;

    [SerializeField] [Header("報酬ダイアログ")] TournamentRewardDialog tournamentRewardDialog = null;

    // 参加ボタンの状態
    StartBtnType startBtnType = StartBtnType.MAX;
    [SerializeField] [Header("はじめるボタン")] GameObject startBtn = null;
    [SerializeField] [Header("はじめるボタンテキスト")] TextMeshPro startBtnText = null;

    [SerializeField] [Header("開催文字エフェクト")] OpenProduction openProduction = null;

    [SerializeField] [Header("優勝文字エフェクト")] ParticleSystem victoryTextEffect;
    
    [SerializeField] [Header("優勝演出")] VictoryProduction victoryProduction;

    [SerializeField] [Header("対戦開始演出")] BattleStartProduction battleStartProduction;

    [SerializeField] [Header("敗退演出")] LoseProduction loseProduction;

    [SerializeField] [Header("ナビゲーターアンカー")]
    Transform navigatorAnchor = null;

    [SerializeField] [Header("ナビゲーター背景")]
    tk2dSpriteController navigatorBack = null;
    bool isShowStartNavigater = true;

    bool showDescOpenTournament = false;

    [SerializeField] [Header("ヘルプ")] SimpleDialogBase helpDialog = null;

    Color colorTemp = Color.white;

    /// <summary>
    /// Names still spinning in the name roulette, kept parallel to userNoList;
    /// OnStopRouletteUserName removes one entry from each list as a name locks in.
    /// </summary>
    List<string> userNameList = new List<string>();
    List<int> userNoList = new List<int>();

    static string PREF_TOURNAMENT_PT_NO = "PREF_TOURNAMENT_PT_NO";
    /// <summary>
    /// Player's bracket slot kept in PlayerPrefs so it survives scene loads; reads 0 when it was
    /// never written.
    /// </summary>
    public static int TournamentPtNo
    {
        get
        {
            return PlayerPrefs.GetInt(PREF_TOURNAMENT_PT_NO, 0);
        }
        set
        {
            PlayerPrefs.SetInt(PREF_TOURNAMENT_PT_NO, value);
        }
    }

    /// <summary>
    /// Prefix for per-slot keys: the slot number is appended, e.g. "PREF_USER_RANK3", and the key
    /// holds that slot's seeding rank flag.
    /// </summary>
    string PREF_USER_RANK = "PREF_USER_RANK";
    /// <summary>
    /// One key serves both court rules: the prefectural branch toggles it between 0 and 1, while
    /// the national branch stores the last picked index 0–3, so each stage reads the other's value
    /// as its own.
    /// </summary>
    string PREF_TOURNAMENT_SELECT_STAGE = "PREF_TOURNAMENT_SELECT_STAGE";

    /// <summary>
    /// 初期化
    /// </summary>
    private void OnEnable()
    {
        // Each enable starts a fresh visit, so the flags that block input and mark a skipped stage
        // are cleared before any branch below reads them.
        isAlreadyFinishNextTournament = false;
        isEndScene = false;
        touchBlockObj.SetActive(isEndScene);

        // Registers LayerEnd as this layer's close callback; IsActive compares against it, so
        // buttons respond only after this call and only while no other layer has replaced it.
        OpenLayer();

        Init();
        // The navigator character is hidden at once so it doesn't linger from a previous screen;
        // _ShowDescOpenTournament shows it again when needed.
        SingletonCustom<CharacterManager>.Instance.Hide(0f, false, 0.5f);

        // トーナメント線リセット
        for (int i = 0;i < tournamentLineList.Count; i++)
        {
            for (int i2 = 0;i2 < tournamentLineList[i].line.Length;i2++)
            {
                // Lines and name plates are cleared first so a previous visit's bracket never
                // shows while new data loads or the network answers.
                tournamentLineList[i].line[i2].Reset();
            }
        }

        // ユーザー名情報リセット
        for (int i = 0;i < userData.Length; i++)
        {
            // Plates get an empty name and the current stage, so they exist before any entrant is
            // known.
            userData[i].SetData(i, string.Empty, 0, 0, ClickUserBtn, OnStopRouletteUserName, false, true, GameSaveData.GetNowTournamentType());
        }

        // 参加ボタンの状態初期化
        startBtnType = StartBtnType.MAX;
        // Coming back from a match, the saved bracket already holds the new result, so it resumes
        // without asking the network again.
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MAIN_GAME))
        {
            Resume();

            // BGM
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f);
        }
        else if(startPrefecturalCompe)
        {
            startPrefecturalCompe = false;

            // Entering through the prefectural flag grants the entry flag before anything else, so
            // the later checks treat the player as entered.
            GameSaveData.SetTournamentPt(true, true);

            // BGM
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            // Starts at half of GameDataParams.BGM_VOLUME; if _ShowDescOpenTournament runs, it
            // sets the volume back to full once the navigator is dismissed.
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, GameDataParams.BGM_VOLUME * 0.5f, 1f, 0f);

            Resume();

        }
        else
        {
            // 別シーンでイベントBGMが流れていない場合
            if(!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TOURNAMENT))
            {
                // 全てのBGMを停止
                SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            }

            // 対戦相手検索
            FindRivalCompetition();
        }

        // バナー広告
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    /// <summary>
    /// 対戦相手取得
    /// </summary>
    public void FindRivalCompetition()
    {
        ///////////////////////////////
        /// 対戦相手取り直しが起こった時のループ防止フォロー
        ///////////////////////////////
        bool is_break = false;

        // All the work below runs inside this callback: saving rivals, reconciling dates, choosing
        // the button state, then starting the opening production or Resume. Nothing on the screen
        // is filled in until the network replies.
        // 組み合わせを決める大会の相手を探す(決めない時は使わない)
        GameSaveData.TournamentType needType = GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock());
        SingletonCustom<NiftyNetwork>.Instance.CallFindRivalCompetition(needType == GameSaveData.TournamentType.MAX ? NiftyNetwork.COMPETITION.PREFECTURAL : (NiftyNetwork.COMPETITION)needType, delegate (NiftyNetwork.ReturnData _data)
        {
            // おかしなデータの場合リトライさせる
            if(_data.result == NiftyNetwork.CALL_RESULT.NG && is_break == false){
                UnityEngine.Debug.Log("通信失敗");
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました" + Environment.NewLine + "通信環境のよい場所" + Environment.NewLine + "でお試しください",
                    DM.PARAM_LIST.BUTTON_TEXT, DM.List(new string[] { "タイトル", "リトライ" }),
                    DM.PARAM_LIST.CALL_BACK, DM.List(new Action[] { delegate() { SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false, 0f); }, delegate() { FindRivalCompetition(); } })
                });

                // is_break is captured by this callback, so after a failure raises the dialog any
                // further call of the same callback returns at once; Retry calls
                // FindRivalCompetition again, which starts with a new flag set to false.
                is_break = true;
                return;
            }else if(is_break == true){
                return;
            }

            UnityEngine.Debug.Log("通信成功");

            // ユーザーデータ追加
            if (GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock()) != GameSaveData.TournamentType.MAX)
            {
                UnityEngine.Debug.Log("対戦相手データを引っ張ってきた");
                // Rivals are saved only when CheckNeedTournamentOpponent returns a stage other
                // than MAX. Entrant 0 is always the player and rivals fill 1–7 in the order
                // received; a short or nameless list leaves those slots unchanged and only logs an
                // error.
                GameSaveData.SetTournamentUserData(0, SingletonCustom<NiftyNetwork>.Instance.myData);
                for (int i = 0; i < 7; i++)
                {
                    if (i < SingletonCustom<NiftyNetwork>.Instance.rivalDataList.Length && SingletonCustom<NiftyNetwork>.Instance.rivalDataList[i].userName != null)
                    {
                        GameSaveData.SetTournamentUserData(i + 1, SingletonCustom<NiftyNetwork>.Instance.rivalDataList[i]);
                    }
                    else
                    {
                        Debug.LogError("参加校が足りない");
                    }
                }
            }

            // 大会が開催中の場合
            if (GameSaveData.CheckNextTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
            {
                // PTゲットして敗退していない場合(試合開始前で次の大会が開催される場合には通っちゃダメー　はじめる押して上書きされる)
                if
                (
                    GameSaveData.IsTournamentPt() == true &&
                    GameSaveData.IsTournamentLose() == false &&
                    CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0, GameSaveData.TournamentType.MAX), 0, 1, true) == false
                )
                {
                    UnityEngine.Debug.Log("大会の途中で日をまたいだので敗退");
                    // Holding the entry flag and not lost, but with no 0/1 result for the final:
                    // the day rolled over mid-stage, so Battlefield records a forfeit for the
                    // current round.
                    Battlefield();
                }
                // 勝利済み、未対戦、まで来ていて、次次の大会始まっている
                else if (
                    GameSaveData.IsTournamentPt() == true &&
                    CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0, GameSaveData.TournamentType.MAX), 0, 1, true) == true &&
                    GameSaveData.IsTournamentBattled(2, 0, GameSaveData.TournamentType.MAX) == false
                )
                {
                    // With the same clock reading this repeats the enclosing open-day check, so
                    // this branch sets NEXT_TOURNAMENT unless the elapsed-day test below replaces
                    // it with LOSE.
                    if (GameSaveData.CheckNextTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) == true)
                    {
                        startBtnType = StartBtnType.NEXT_TOURNAMENT;
                    }
                    Debug.Log("参加日数 = " + (int)GameSaveData.GetNowTournamentType() + "日" + Environment.NewLine + "経過日数 = " + GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");
                    // 次の大会が終了していたら既に次の大会が開始されている通知の後で敗退させる
                    if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)GameSaveData.GetNowTournamentType() >= 2)
                    {
                        UnityEngine.Debug.Log("既に次の大会が終わっている");
                        isAlreadyFinishNextTournament = true;

                        // はじめるをお知らせに
                        startBtnType = StartBtnType.LOSE;

                    }
                }
                // 新しい大会からで新しい大会に行く
                else if (GameSaveData.CheckStartTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
                {
                    // 次の大会に進みだした瞬間から一日が終わった場合への調整
                    if (GameSaveData.IsTournamentPt() == true && GameSaveData.IsTournamentLose() == false)
                    {
                        UnityEngine.Debug.Log("既に次の大会が終わっている");

                        // 参加大会アップ
                        GameSaveData.SetNowTournamentType(GameSaveData.GetNowTournamentType() + 1, true);

                        isAlreadyFinishNextTournament = true;

                        // はじめるを新しいトーナメントから始まると表示
                        startBtnType = StartBtnType.NEW_TOURNAMENT;
                    }
                    else
                    {
                        UnityEngine.Debug.Log("新しい大会へ進める");

                        // Clears saved tournament data with the MAX argument, the same call the
                        // all-data debug button makes, then stamps a new open day from the server
                        // clock.
                        GameSaveData.ResetTournamentData(GameSaveData.TournamentType.MAX);
                        GameSaveData.SetTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock(), true);

                        // 開催演出が始まっていない場合の処理(ここで防がないとリザルトダイアログ→エントリーの流れで防がれる前に気持ち良く進み始める)
                        isPlayOpenProduction = false;
                    }
                }
                else if (GameSaveData.IsTournamentLose())
                {
                    UnityEngine.Debug.Log("敗退している");
                    // Resume reads this flag after building the bracket and shows the next-stage
                    // notice once.
                    isShowMessageNewTournament = true;
                }
                else
                {
                    UnityEngine.Debug.Log("次の大会へ進める");

                    // 開催演出が始まっていない場合の処理(ここで防がないとリザルトダイアログ→エントリーの流れで防がれる前に気持ち良く進み始める)
                    isPlayOpenProduction = false;

                    // 参加大会アップ
                    GameSaveData.SetNowTournamentType(GameSaveData.GetNowTournamentType() + 1, true);
                    Debug.Log("参加日数 = " + (int)GameSaveData.GetNowTournamentType() + "日" + Environment.NewLine + "経過日数 = " + GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");

                    // 次の大会に参加した瞬間から次の大会が始まった、という判定なので「>= 1」
                    if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)GameSaveData.GetNowTournamentType() >= 1)
                    {
                        UnityEngine.Debug.Log("既に次の大会が終わっている");
                        isAlreadyFinishNextTournament = true;

                        // はじめるをお知らせに
                        startBtnType = StartBtnType.LOSE;
                    }
                }
            }
            else if (GameSaveData.IsTournamentLose())
            {
                UnityEngine.Debug.Log("敗退している");
                // Same flag as the open-day branch; Resume shows the days-until-next-stage notice.
                isShowMessageNewTournament = true;
            }
            else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, 0, GameSaveData.TournamentType.MAX), 0, 1, true) &&
                        GameSaveData.IsTournamentBattled(2, 0, GameSaveData.TournamentType.MAX))
            {
                UnityEngine.Debug.Log("優勝している");
                // A 0/1 result for the final with the final marked battled means the win was
                // already shown on an earlier visit; Resume then shows the next-stage notice
                // instead.
                isShowMessageNextTournament = true;
            }
            else
            {
                UnityEngine.Debug.Log("大会中");
            }



            // イベント開始時
            UnityEngine.Debug.Log("イベント開始時の場合");
            // Read only after every branch above, because several of them raise the saved stage.
            showTounamentType = GameSaveData.GetNowTournamentType();

            // 大会開始
            if ((int)showTounamentType == 0 && !GameSaveData.IsLoadTournamentOpponent(showTounamentType))
            {
                // Only the first stage with opponents not yet seeded plays the opening production
                // here; isPlayOpenProduction is set so _ShowDescOpenTournament won't replay it,
                // and Resume is not called from this branch.
                ShowTouenamentName();
                isPlayOpenProduction = true;
                openProduction.Play(0f, headLineText.text, (int)showTounamentType, true);
            }
            else // 8人の場合は即ロードの為
            {
                // 再開
                Resume();
                // If the music is still playing from the previous scene it is only raised to full
                // volume, so it doesn't restart from the beginning.
                if(SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.TOURNAMENT))
                {
                    SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME);
                }
                else
                {
                    SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f);
                }
                
            }
        });
    }

    /// <summary>
    /// レイヤー終了
    /// </summary>
    /// <param name="_closeType"></param>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // When this layer is closed the scene returns to event selection, unless native ad 0 is on
        // screen, in which case the close is ignored.
        if(!AdManager.Instance.IsShowNativeAd(0))
        {
            ReturnScene();
        }
    }

    /// <summary>
    /// レイヤー開通
    /// </summary>
    private void OpenLayer()
    {
        // LayerEnd becomes the current close callback, which is what IsActive compares against.
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// この画面が有効か
    /// </summary>
    private bool IsActive()
    {
        // True only while LayerEnd is the current close callback; any dialog that registers its
        // own callback makes it false until that dialog closes.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    /// <summary>
    /// Every button handler calls this first, so taps made while another layer sits on top do
    /// nothing and play no sound.
    /// </summary>
    private bool IsButtonActive()
    {
        // この画面が有効か
        // 前の画面に戻ろうとした時にクリックした際の音を消す対策
        return IsActive();
    }

    /// <summary>
    /// Runs its body once per component lifetime; later enables skip it, so the stretched plate
    /// width and the moved ball position are never captured as defaults.
    /// </summary>
    private void Init()
    {
        if (init == true)
        {
            return;
        }

        init = true;

        headLineBackWidth = headLineBack.DimensionsX;
        headLineBallDefPos = headLineBall.transform.localPosition;
    }

    /// <summary>
    /// リクエストしたデータのロード
    /// </summary>
    bool InitTournamentData()
    {
        // Seeds only once per stage: when IsLoadTournamentOpponent is already set it returns
        // false, and Resume just rebuilds the name plates from the saved slots.
        if (!GameSaveData.IsLoadTournamentOpponent(showTounamentType))
        {
            // ロードが終わっていない場合
            int[] userPointNo = new int[8];
            List<int> notRankUserPointNoList = new List<int>();
            List<int> rankUserPointNoList = new List<int>();
            int cnt = 0;
            
            // データ取得
            for (int i = 0;i < tournamentPtUserDataList.Length; i++)
            {
                // Ranks are zeroed here, so the rank == 1 test below only sees marks set by the
                // address scan earlier in this same pass.
                tournamentPtUserDataList[i].userData = GameSaveData.GetTournamentUserData(i);
                tournamentPtUserDataList[i].rank = 0;
            }

            // ランキング外チェック
            for (int i = 0;i < tournamentPtUserDataList.Length; i++)
            {
                // An entrant marked by an earlier index as sharing its address goes to the ranked
                // list and is not scanned again.
                if(tournamentPtUserDataList[i].rank == 1)
                {
                    // ランキング内
                    rankUserPointNoList.Add(i);
                    continue;
                }

                // ランキング外
                tournamentPtUserDataList[i].rank = 0;
                notRankUserPointNoList.Add(i);

                // 都道府県同じチェック
                for (int i2 = i; i2 < tournamentPtUserDataList.Length; i2++)
                {
                    if (i == i2) { continue; }

                    // 都道府県同じ
                    if (tournamentPtUserDataList[i].userData.address == tournamentPtUserDataList[i2].userData.address)
                    {
                        // Only the first later entrant with the same address is marked before the
                        // scan stops, and cnt counts the marks. For example, if entrants 2 and 5
                        // share an address, 5 is marked and lands in the ranked list while 2 stays
                        // in the unranked list.
                        tournamentPtUserDataList[i2].rank = 1;

                        cnt++;
                        break;
                    }
                }
            }

            // Address separation applies only in the regional stage and only when at least one
            // shared address was found; every other case uses a plain shuffle of all eight.
            if(cnt > 0 && GameSaveData.CheckNowTournamentType(GameSaveData.TournamentType.REGIONAL_COMPE))
            {
                // ランク外シャッフル
                int[] notRankUserPointNoArray = notRankUserPointNoList.ToArray();
                notRankUserPointNoArray = Shuffle(notRankUserPointNoArray);
                notRankUserPointNoList.Clear();
                notRankUserPointNoList.AddRange(notRankUserPointNoArray);

                // ランク内シャッフル
                int[] rankUserPointNoArray = rankUserPointNoList.ToArray();
                rankUserPointNoArray = Shuffle(rankUserPointNoArray);

                rankUserPointNoList.Clear();
                rankUserPointNoList.AddRange(rankUserPointNoArray);

                // 初期化
                for (int i = 0; i < userPointNo.Length; i++)
                {
                    // -1 marks an empty slot; CheckCanSelectedUser stops comparing at the first -1
                    // it meets.
                    userPointNo[i] = -1;
                }

                // 順位外の人を一戦目に配置(都道府県被りにならない人を探す)
                for (int i = 0; i < 4; i++)
                {
                    // Each of the four first-round pairs takes its first entrant from the unranked
                    // list, scanning from the end for one whose address doesn't clash with
                    // entrants already placed.
                    for (int i2 = notRankUserPointNoList.Count - 1; i2 >= 0; i2--)
                    {
                        if (CheckCanSelectedUser(notRankUserPointNoList[i2], userPointNo, i) == false)
                        {
                            continue;
                        }

                        // Pair i occupies slots i * 2 and i * 2 + 1, so pair 2 fills slots 4 and
                        // 5.
                        userPointNo[i * 2] = notRankUserPointNoList[i2];
                        Debug.Log(userPointNo[i * 2] + "が");
                        notRankUserPointNoList.RemoveAt(i2);

                        // 順位内の人と対戦させる(ランキング内から都道府県被りにならない人を探す)
                        if (rankUserPointNoList.Count > 0)
                        {
                            // The opponent is taken from the address-marked list first, so
                            // entrants who share an address start in different pairs.
                            for (int i3 = rankUserPointNoList.Count - 1; i3 >= 0; i3--)
                            {
                                if (CheckCanSelectedUser(rankUserPointNoList[i3], userPointNo, i) == false)
                                {
                                    continue;
                                }

                                userPointNo[i * 2 + 1] = rankUserPointNoList[i3];
                                Debug.Log(rankUserPointNoList[i3] + "と戦う");
                                rankUserPointNoList.RemoveAt(i3);

                                break;
                            }
                        }

                        // ランキング内から取得できなかった場合
                        if (userPointNo[i * 2 + 1] == -1)
                        {
                            // Fallback opponent from the unranked list, scanned downward from i2 −
                            // 1; i2 was just removed, so the indices below it still point at the
                            // same entrants.
                            for (int i3 = i2 - 1; i3 >= 0; i3--)
                            {
                                if (CheckCanSelectedUser(notRankUserPointNoList[i3], userPointNo, i))
                                {
                                    userPointNo[i * 2 + 1] = notRankUserPointNoList[i3];
                                    Debug.Log(notRankUserPointNoList[i3] + "と戦う");
                                    notRankUserPointNoList.RemoveAt(i3);

                                    break;
                                }
                            }
                        }

                        // Stops the scan once this pair has been handled, so each pair takes at
                        // most one first entrant.
                        break;
                    }
                }

                // Slots left empty, because no non-clashing entrant remained or the unranked list
                // ran out, take what is left from the end of the unranked list, then of the ranked
                // list, so all eight are always placed.
                for (int i = 0; i < userPointNo.Length; i++)
                {
                    if (userPointNo[i] != -1) { continue; }
                    if (notRankUserPointNoList.Count > 0)
                    {
                        userPointNo[i] = notRankUserPointNoList[notRankUserPointNoList.Count - 1];
                        notRankUserPointNoList.RemoveAt(notRankUserPointNoList.Count - 1);
                    }
                    else if (rankUserPointNoList.Count > 0)
                    {
                        userPointNo[i] = rankUserPointNoList[rankUserPointNoList.Count - 1];
                        rankUserPointNoList.RemoveAt(rankUserPointNoList.Count - 1);
                    }
                }

                // 対戦ペア内の並びを50%で入れ替える
                for (int i = 0; i < userPointNo.Length / 2; i++)
                {
                    // Random.Range(0, 100) yields 0–99, so values 0–50 pass, 51 of 100 outcomes,
                    // and the two entrants of that pair swap order.
                    if (UnityEngine.Random.Range(0, 100) <= 50)
                    {
                        CalcManager.mCalcInt = userPointNo[i * 2];
                        userPointNo[i * 2] = userPointNo[i * 2 + 1];
                        userPointNo[i * 2 + 1] = CalcManager.mCalcInt;
                    }
                }

                // Swaps the bracket halves as blocks of four, so pairs stay together.
                if (UnityEngine.Random.Range(0, 100) <= 50)
                {
                    int[] tmpUserPointNo = new int[4];

                    tmpUserPointNo[0] = userPointNo[0];
                    tmpUserPointNo[1] = userPointNo[1];
                    tmpUserPointNo[2] = userPointNo[2];
                    tmpUserPointNo[3] = userPointNo[3];

                    userPointNo[0] = userPointNo[4];
                    userPointNo[1] = userPointNo[5];
                    userPointNo[2] = userPointNo[6];
                    userPointNo[3] = userPointNo[7];

                    userPointNo[4] = tmpUserPointNo[0];
                    userPointNo[5] = tmpUserPointNo[1];
                    userPointNo[6] = tmpUserPointNo[2];
                    userPointNo[7] = tmpUserPointNo[3];
                }

                // 2要素それぞれ50%で入れ替わる
                for (int i = 0; i < 2;i++)
                {
                    // Within each half the two pairs may swap places as units; no pair is ever
                    // split, so the separation made above survives all three shuffles.
                    if (UnityEngine.Random.Range(0, 100) <= 50)
                    {
                        int[] tmpUserPointNo = new int[2];
                        // 2要素入れ替え
                        tmpUserPointNo[0] = userPointNo[i * 4];
                        tmpUserPointNo[1] = userPointNo[i * 4 + 1];
                        userPointNo[i * 4] = userPointNo[i * 4 + 2];
                        userPointNo[i * 4 + 1] = userPointNo[i * 4 + 3];
                        userPointNo[i * 4 + 2] = tmpUserPointNo[0];
                        userPointNo[i * 4 + 3] = tmpUserPointNo[1];
                    }
                }
            }
            else
            {
                // ランクを考慮しない場合
                for (int i = 0; i < userPointNo.Length; i++)
                {
                    // Without separation the slots start as 0–7 and Shuffle returns a random order
                    // of them.
                    userPointNo[i] = i;
                }

                userPointNo = Shuffle(userPointNo);
            }

            userNameList.Clear();
            for (int i = 0; i < 8; i++)
            {
                // Slot i receives the entrant chosen for it. It is read from
                // tournamentPtUserDataList, which was filled before any save slot was rewritten,
                // so the order in which slots are overwritten doesn't matter.
                GameSaveData.SetTournamentUserData(i, tournamentPtUserDataList[userPointNo[i]].userData);
                // Entrant 0 is the player, so the slot holding index 0 becomes both the stored
                // TournamentPtNo and myUserPtNo.
                if (userPointNo[i] == 0) { TournamentPtNo = i; }
                PlayerPrefs.SetInt(PREF_USER_RANK + i, tournamentPtUserDataList[userPointNo[i]].rank);
                // Names are read back from the slot just written, so userNameList ends up in
                // bracket order, parallel to the 0–7 in userNoList.
                userNameList.Add(GameSaveData.GetTournamentUserName(i));
                if (userPointNo[i] == 0) { myUserPtNo = i; }
            }
            userNoList.Clear();
            for (int i = 0; i < 8; i++)
            {
                userNoList.Add(i);
            }

            // 既に敗退している場合(違うユーザーに戦わせちゃダメー)
            if (GameSaveData.IsTournamentLose())
            {
                // An already-lost player gets 8, which matches no slot, so no match is treated as
                // theirs.
                myUserPtNo = 8;
            }

            GameSaveData.SetTournamentPtNo(myUserPtNo, showTounamentType, true);
            // Marks this stage as seeded so later visits skip this method and reuse the saved
            // order.
            GameSaveData.SetLoadTournamentOpponent(true, showTounamentType, true);

            // 名前セット
            for (int i = 0;i < userData.Length; i++)
            {
                // Every plate gets its final name plus the full name and number lists its roulette
                // spins through before stopping.
                userData[i].SetRouletteData(i, userNameList[i], 5 + i * 2, userNameList.ToArray(), userNoList.ToArray());
            }

            // 既に次の大会が開始されている
            if (isAlreadyFinishNextTournament)
            {
                // A stage the player never got to play is recorded as a forfeit right after
                // seeding; the button falls back to LOSE only if Battlefield left it unset.
                Battlefield();

                if (startBtnType == StartBtnType.MAX)
                {
                    startBtnType = StartBtnType.LOSE;
                }
            }
            else
            {
                // Otherwise the opening production and navigator run, followed by the name
                // roulette.
                StartCoroutine(_ShowDescOpenTournament());
            }

            return true;
        }
        else
        {
            // 既にロードが終わっている
            return false;
        }

    }

    /// <summary>
    /// Tells whether entrant _no may go into pair _nowIndex without sharing an address with anyone
    /// already placed. Pairs 2 and 3 (_nowIndex * 2 &gt;= 4) are always allowed. For pairs 0 and 1
    /// it compares slots 0 to (_nowIndex + 1) * 2 − 1, in order, and returns true at the first
    /// empty slot. For pair 1 with slots 0–2 filled, slots 0, 1 and 2 are compared and slot 3 ends
    /// the check.
    /// </summary>
    bool CheckCanSelectedUser(int _no, int[] _list, int _nowIndex)
    {
        /////////////////////////////////
        // エントリー番号順で無視
        /////////////////////////////////

        // 一戦目以外は_userPointNo[i * 2 + 1] == -1と条件が被るので無視するようにする
        if(_nowIndex * 2 >= 4)
        {
            return true;
        }
        /////////////////////////////////

        for (int i = 0; i < (_nowIndex + 1) * 2; i++)
        { 
            if(_list[i] == -1)
            {
                return true;
            }

            if(tournamentPtUserDataList[_no].userData.address == tournamentPtUserDataList[_list[i]].userData.address)
            {
                // Logs the clash with both entrants' addresses looked up in
                // OnlineUserData.AddressList.
                Debug.Log("都道府県が同じ : [" + _no + "] "+ OnlineUserData.AddressList[tournamentPtUserDataList[_no].userData.address] + " : _list[" + i + "] = " + OnlineUserData.AddressList[tournamentPtUserDataList[_list[i]].userData.address]);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// 再開
    /// </summary>
    void Resume()
    {
        // Hides the navigator backdrop; _ShowDescOpenTournament turns it back on if it runs.
        navigatorBack.gameObject.SetActive(false);

        // トーナメント名
        showTounamentType = GameSaveData.GetNowTournamentType();
        // Re-reads the saved stage before naming it, since FindRivalCompetition or a finished
        // match may have moved it.
        ShowTouenamentName();

        // データセット
        if (InitTournamentData())
        {
            for (int i = 0; i < userData.Length; i++)
            {
                if (GameSaveData.GetTournamentUserName(i) == string.Empty)
                {
                    // Debug.Break pauses play mode in the editor when a slot has no name, so an
                    // unseeded slot stops the game right away during development.
                    Debug.Break();
                }
                // The roulette flag is true only when this visit seeded the bracket and the stage
                // wasn't missed; the player's own plate is the one whose slot equals the stored
                // entry number.
                userData[i].SetData(i, GameSaveData.GetTournamentUserName(i), GameSaveData.GetTournamentUserAddress(i), PlayerPrefs.GetInt(PREF_USER_RANK + i, 0), ClickUserBtn, OnStopRouletteUserName, i == GameSaveData.GetTournamentPtNo(showTounamentType), isAlreadyFinishNextTournament == false, GameSaveData.GetNowTournamentType());
            }
        }
        else
        {
            // ユーザーデータセット
            for (int i = 0; i < userData.Length; i++)
            {
                if (GameSaveData.GetTournamentUserName(i) == string.Empty)
                {
                    Debug.Break();
                }
                // Already seeded: roulette is off, so names appear at once.
                userData[i].SetData(i, GameSaveData.GetTournamentUserName(i), GameSaveData.GetTournamentUserAddress(i), PlayerPrefs.GetInt(PREF_USER_RANK + i, 0), ClickUserBtn, OnStopRouletteUserName, i == GameSaveData.GetTournamentPtNo(showTounamentType), false, GameSaveData.GetNowTournamentType());
            }
        }

        // Results are replayed and other matches simulated before CheckShowStartBtn, because that
        // method reads the lose and final flags this step writes.
        UpdateTouenamentData();

        // 挑戦者表示
        Invoke(nameof(StartBattleResultAnimation), 1f);

        // 参加ボタンの状態
        CheckShowStartBtn();

        // メッセージ表示
        if(isShowMessageNewTournament)
        {
            isShowMessageNewTournament = false;
            ShowMessageNewTournament();
        }

        // メッセージ表示
        if (isShowMessageNextTournament)
        {
            isShowMessageNextTournament = false;
            ShowMessageNextTournament();
        }
    }

    /// <summary>
    /// 大会開催演出(大会コンペタッチ無効)
    /// </summary>
    IEnumerator _ShowDescOpenTournament(bool _showNavigator = false)
    {
        // デフォは演出が始まっていないまま
        if(!isPlayOpenProduction)
        {
            // Marked before playing so a second start of this coroutine skips straight to the
            // navigator.
            isPlayOpenProduction = true;
            
            // 大会開催演出
            openProduction.Play(0f, headLineText.text, (int)showTounamentType, false);
            // Waits frame by frame until the production reports it has finished.
            while (openProduction.IsPlay()) { yield return null; }
        }

        // 開始ナビゲーター
        if (isShowStartNavigater)
        {
            // Starts transparent so Fade can raise the backdrop to half alpha; WaitForSeconds uses
            // the fade time Fade returns.
            navigatorBack.ColorA = 0f;
            navigatorBack.gameObject.SetActive(true);

            // BGMを小さく
            SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME * 0.5f);

            // 背景演出
            yield return new WaitForSeconds(Fade(navigatorBack, 0.5f));

            // セリフ再生
            SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1f, true, 0.5f);

            // 報酬手に入れましょう
            TournamentManagerWordList.GetRandomTournamentStart();
            // GetRandomTournamentStart picks the line, which GetWordData then returns twice, once
            // for the text and once for the voice.
            SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);
            SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0f, 1f, 1f, 0.75f, false);
            yield return new WaitForSeconds(1.5f);

            // タッチ
            while (!SingletonCustom<TouchManager>.Instance.CheckTouchDown(0) && !Input.GetKey(KeyCode.Space))
            {
                yield return null;
            }
        }

        // 学校選択に飛ばしてキャラをDestroyしたためエラー吐く
        if (!isStartRoulette)
        {
            // When isStartRoulette is false nothing hides the navigator or starts the roulette;
            // only an error is logged.
            Debug.LogError("学校選択シーンに飛ぼうとしている");
        }
        else
        {
            // キャラ消す
            SingletonCustom<CharacterManager>.Instance.Hide(0f, true, 0.5f);
            // The character and its speech bubble are hidden before the backdrop fades to 0, so
            // the roulette starts on a clear screen.
            SingletonCustom<CharacterManager>.Instance.HideWord();

            // BGM大きく
            SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME);

            // 背景演出
            yield return new WaitForSeconds(Fade(navigatorBack, 0f));

            // ルーレット演出開始
            StartCoroutine(_CheckStopUserNameRoulette());
        }
    }

    /// <summary>
    /// Shows the navigator's win line after _delay seconds; UpdateTouenamentData passes 4.2 s after
    /// a first-round win and 3.2 s after later wins, giving the bracket lines time to animate
    /// first. It waits for any review dialog to close before accepting the tap that dismisses the
    /// line, then fades and hides the backdrop.
    /// </summary>
    IEnumerator _ShowNavigatorQuoteWin(float _delay)
    {
        navigatorBack.ColorA = 0f;
        navigatorBack.gameObject.SetActive(true);

        yield return new WaitForSeconds(_delay);

        // BGMを小さく
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME * 0.5f);

        // 背景演出
        yield return new WaitForSeconds(Fade(navigatorBack, 0.5f));

        // セリフ再生
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1f, true, 0.5f);

        // 報酬手に入れましょう
        TournamentManagerWordList.GetRandomWin();
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0f, 1f, 1f, 0.75f, false);
        yield return new WaitForSeconds(1.5f);

        // レビュー依頼が出ている可能性があるので待機
        if(ReviewDialog.IsOpen())
        {
            while(ReviewDialog.IsOpen())
            {
                yield return null;
            }
        }
        
        // タッチ
        while (!SingletonCustom<TouchManager>.Instance.CheckTouchDown(0))
        {
            yield return null;
        }

        // キャラ消す
        SingletonCustom<CharacterManager>.Instance.Hide(0f, true, 0.5f);
        SingletonCustom<CharacterManager>.Instance.HideWord();

        // BGM大きく
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME);

        // 背景演出
        yield return new WaitForSeconds(Fade(navigatorBack, 0f));
        navigatorBack.gameObject.SetActive(false);

    }

    /// <summary>
    /// Starts every plate's roulette after half a second, then polls once per frame until none
    /// reports it is still animating. When a plate is still running, the coroutine yields one frame
    /// and restarts the scan from the first plate. After all have stopped it hides the navigator
    /// backdrop.
    /// </summary>
    IEnumerator _CheckStopUserNameRoulette()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < userData.Length; i++)
        {
            userData[i].StartRoulette();
        }

        bool stopRoulette = false;
        do
        {
            stopRoulette = true;
            for (int i = 0; i < userData.Length; i++)
            {
                if (userData[i].IsRouletteAnimation())
                {
                    stopRoulette = false;
                    yield return null;
                    break;
                }
            }

        } while (stopRoulette == false);

        navigatorBack.gameObject.SetActive(false);
    }


    // 優勝演出パーティクル
    public IEnumerator _PlayVictoryTextEffect(float _delay)
    {
        // UpdateTouenamentData passes 3 s here, so the text effect comes before the victory
        // production at 4.5 s.
        yield return new WaitForSeconds(_delay);

        victoryTextEffect.Play();

        // 優勝盤エフェクトSE(単体で入れる場合はいじれない)
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_VICTORY, false, 0f, 1f, 1f, 0f);

        // スライドインSE
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SLIDE_IN, false, 0f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Sets the title and stretches the plate for names longer than four characters: the width
    /// grows by (length − 4) × fontSize × 0.1 and the ball moves left by half that. For example, 7
    /// characters at font size 10 give 3 × 1 = 3 units wider and the ball 1.5 units left. It then
    /// picks the headline sprite by stage, using the prefectural sprite by default.
    /// </summary>
    private void ShowTouenamentName()
    {
        // 大会名表示
        headLineText.text = CheckTournamentName(showTounamentType);

        // 長さ適正
        if (headLineText.text.Length >= 4)
        {
            CalcManager.mCalcFloat = (headLineText.text.Length - 4) * (headLineText.fontSize * 0.1f);

            headLineBack.DimensionsX = headLineBackWidth + CalcManager.mCalcFloat;
            headLineBall.transform.SetLocalPositionX(headLineBallDefPos.x - CalcManager.mCalcFloat * 0.5f);
        }

        // 見出し背景テクスチャ
        string suffix = "44";
        switch (showTounamentType)
        {
            case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                {
                    suffix = "44";
                    break;
                }
            case GameSaveData.TournamentType.REGIONAL_COMPE:
                {
                    suffix = "45";
                    break;
                }
            case GameSaveData.TournamentType.NATIONAL_COMPE:
                {
                    suffix = "46";
                    break;
                }
            default:
                {
                    suffix = "44";
                    break;
                }
        }
        headlineBack.SetSprite("underlay" + suffix);
    }

    /// <summary>
    /// Rebuilds the bracket from saved results round by round. Each match takes one of three paths.
    /// An already battled match is redrawn at once. A saved result not yet applied gets its win or
    /// loss consequences and is animated. Once any match of that round has a result, or the player
    /// is out, the match is simulated by win percentage. Each decided match moves its winner into
    /// the next round's array and animates the loser's plate; the lose production is queued after
    /// all line animations.
    /// </summary>
    private void UpdateTouenamentData()
    {
        tournamentUserList.Clear();

        // 初期データ
        tournamentUserList.Add(new int[8]);

        tournamentLineAnimaDelay = 0f;

        // Round 0 simply lists slots 0–7 in order.
        for (int i = 0; i < tournamentUserList[0].Length; i++)
        {
            tournamentUserList[0][i] = i;
        }

        for (int i = 0; i < tournamentLineList.Count; i++)
        {
            // Next-round size is 8 / ((i + 1) * 2): 4 after round one, 2 after round two, then 8 /
            // 6 = 1 in integer division for the champion.
            tournamentUserList.Add(new int[8 / ((i + 1) * 2)]);

            for (int i2 = 0; i2 < tournamentUserList[tournamentUserList.Count - 1].Length; i2++)
            {
                // -1 until a match of this round is decided; later rounds index through these
                // entries.
                tournamentUserList[tournamentUserList.Count - 1][i2] = -1;
            }

            for (int i2 = 0; i2 < tournamentLineList[i].line.Length; i2++)
            {
                if (GameSaveData.IsTournamentBattled(i, i2, showTounamentType))
                {
                    winUserNo = GameSaveData.GetTournamentBattleResult(i, i2, GameSaveData.TournamentType.MAX);
                    // Winner's slot is the pair's first slot plus the winning side: i2 = 1 with
                    // winUserNo = 1 reads tournamentUserList[i][3].
                    tournamentUserList[i + 1][i2] = tournamentUserList[i][i2 * 2 + winUserNo];

                    // (winUserNo + 1) % 2 picks the other side; false and 0 delay show the loss
                    // instantly, since it was animated on an earlier visit.
                    userData[tournamentUserList[i][i2 * 2 + (winUserNo + 1) % 2]].Lose(false, 0f);

                    // The last flag marks the line as the player's when the advancing slot is the
                    // player's entry number.
                    tournamentLineList[i].line[i2].SetData(GameSaveData.GetTournamentResultPoint(0, i, i2, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, i2, showTounamentType), false, tournamentUserList[i + 1][i2] == GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX), 0f);
                    // Resets the delay so redrawn matches add no wait before newly decided ones.
                    tournamentLineAnimaDelay = 0f;
                    continue;
                }
                // 結果が出ていて未反映の場合
                else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(i, i2, showTounamentType), 0, 1, true))
                {
                    winUserNo = GameSaveData.GetTournamentBattleResult(i, i2, GameSaveData.TournamentType.MAX);

                    // 負け
                    if (tournamentUserList[i][i2 * 2 + winUserNo] != GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX))
                    {
                        // 敗退している
                        Debug.Log("敗退");
                        // The winner isn't the player's slot, so this saved result is the player's
                        // loss; the lose production gets the 1-based round and match numbers and
                        // the player's name.
                        loseProduction.SetData(i + 1, i2 + 1, SingletonCustom<NiftyNetwork>.Instance.myData.userName);

                        // 負けにしてあるので次回サーバー飛ばされることはない
                        GameSaveData.SetTournamentLose(true, true);

                        // PTゲットできず
                        GameSaveData.SetTournamentPt(false, true);

                        // その際の連勝データは消す
                        for (int n = (int)GameSaveData.TournamentType.NATIONAL_COMPE; n >= (int)GameSaveData.TournamentType.PREFECTURAL_COMPE; n--)
                        {
                            // 現在の大会タイプでないならやっちゃだめー
                            if (n < (int)showTounamentType)
                            {
                                break;
                            }

                            Debug.Log(n + " : 連勝データ初期化");
                            // The loop runs from national downward and stops below the shown
                            // stage, so the shown stage's streak and those of every stage numbered
                            // above it are reset.
                            GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)n);
                        }
                    }
                    // 勝ち
                    else
                    {
                        // A battle count of 2 at a win means the third round, the final, was just
                        // won.
                        if(GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX) == 2)
                        {
                            // 優勝している
                            Debug.Log("優勝");

                            // The victory text starts at 3 s and the victory production at 4.5 s;
                            // the production's callback shows the next-stage notice.
                            StartCoroutine(_PlayVictoryTextEffect(3f));

                            // 優勝回数を増やす
                            GameSaveData.AddTournamentVictoryNum(1, showTounamentType, false);

                            // 連続優勝回数を増やす
                            GameSaveData.AddTournamentContinuityVictoryNum(1, showTounamentType, true);

                            // 優勝演出
                            victoryProduction.Play(4.5f, headLineText.text, delegate() { ShowMessageNextTournament(); });

                            // 最強のラケット解錠判定
                            if (showTounamentType == GameSaveData.TournamentType.NATIONAL_COMPE)
                            {
                                // ポイントゲットしない予定なのでリセット
                                GameSaveData.SetTournamentPt(false, true);

                                int[] keys = new int[GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.Count];
                                // Keys are copied to an array so the dictionary can be walked by
                                // position; each racket unlocks in color 0 once national wins
                                // reach its required count and it is still locked.
                                GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.Keys.CopyTo(keys, 0);

                                for (int n = 0; n < keys.Length; n++)
                                {
                                    // 解錠条件満たした and 未解錠の場合
                                    if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM[keys[n]] && 
                                        GameSaveData.IsUnlockRacket(keys[n], GameSaveData.RACKET_COLOR_TYPE.COLOR_0) == false)
                                    {
                                        GameSaveData.SetUnlockRacket(keys[n], true, true, GameSaveData.RACKET_COLOR_TYPE.COLOR_0);
                                    }
                                }
                            }

                            // ポイント獲得(ナビゲーターのアナウンスは優勝演出後)
                            GameSaveData.AddHavePoint(TournamentRewardDialog.REWARD_POINT[(int)showTounamentType], true);

                            // 次の大会が開催されていた場合
                            if (isAlreadyFinishNextTournament)
                            {
                                Debug.Log("既に次の大会が終わっている");

                                // 負けにしてあるので次回サーバー飛ばされることはない
                                GameSaveData.SetTournamentLose(true, true);

                                // PTゲットできず
                                GameSaveData.SetTournamentPt(false, true);

                                // その際の連勝データは消す
                                for (int n = (int)GameSaveData.TournamentType.NATIONAL_COMPE; n >= (int)GameSaveData.TournamentType.PREFECTURAL_COMPE; n--)
                                {
                                    // Here the loop stops at the shown stage itself, so only the
                                    // streaks of higher stages reset and the title just won keeps
                                    // its streak.
                                    if(n <= (int)showTounamentType)
                                    {
                                        break;
                                    }
                                    GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)n);
                                }

                                // 次が新しい大会から始まる場合
                                if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
                                {
                                    // Days until the next open of zero or less offer a new
                                    // tournament; anything later leaves only the notice.
                                    startBtnType = StartBtnType.NEW_TOURNAMENT;
                                }
                                // 次の次の大会に参加
                                else
                                {
                                    startBtnType = StartBtnType.LOSE;
                                }
                            }
                        }
                        else if(!GameSaveData.IsTournamentLose())
                        {
                            // ナビゲーター表示演出
                            StartCoroutine(_ShowNavigatorQuoteWin(i == 0 ? 4.2f : 3.2f));

                            // 試合数増やす
                            GameSaveData.AddTournamentBattleNum(GameSaveData.TournamentType.MAX, 1, true);
                        }

                        Debug.Log(GameSaveData.GetTournamentResultPoint(0, i, i2, showTounamentType) + " - " + GameSaveData.GetTournamentResultPoint(1, i, i2, showTounamentType));
                        // Drawn with the current delay; the player flag is set only when the
                        // winning slot is the player's.
                        tournamentLineList[i].line[i2].SetData(GameSaveData.GetTournamentResultPoint(0, i, i2, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, i2, showTounamentType), true, tournamentUserList[i][i2 * 2 + winUserNo] == GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX), tournamentLineAnimaDelay);
                    }
                }
                // 同じ回戦の試合に決着がついているか敗退している場合は自動で決着
                else if(CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(i, -1, showTounamentType), 0, 1, true) || GameSaveData.IsTournamentLose())
                {
                    // Simulated match: the higher win percentage gets 2 and the other side 0 or 1
                    // from Random.Range(0, 2); a tie goes to the second side. For example, 0.6
                    // against 0.4 ends 2–0 or 2–1.
                    float pa = GameSaveData.GetTournamentUserWinPercentage(tournamentUserList[i][i2 * 2 + 0]);
                    float pb = GameSaveData.GetTournamentUserWinPercentage(tournamentUserList[i][i2 * 2 + 1]);

                    if (pa > pb)
                    {
                        settingPoints[0] = 2;
                        settingPoints[1] = UnityEngine.Random.Range(0, 2);
                    }
                    else
                    {
                        settingPoints[0] = UnityEngine.Random.Range(0, 2);
                        settingPoints[1] = 2;
                    }

                    // 勝利登録
                    GameSaveData.SetTournamentBattleResult(settingPoints[0], settingPoints[1], i, i2, showTounamentType, false, true);

                    // Simulated lines never carry the player flag.
                    tournamentLineList[i].line[i2].SetData(GameSaveData.GetTournamentResultPoint(0, i, i2, showTounamentType), GameSaveData.GetTournamentResultPoint(1, i, i2, showTounamentType), true, false, tournamentLineAnimaDelay);
                }
                else
                {
                    // Undecided matches leave the next round's entry at -1 and add no delay.
                    continue;
                }

                // Every path that decides a match now, applied or simulated, reaches here and
                // marks it battled, so the next visit takes the instant redraw path.
                GameSaveData.SetTournamentBattled(true, i, i2, showTounamentType, true);
                // Re-read because the simulated path has just saved its result.
                winUserNo = GameSaveData.GetTournamentBattleResult(i, i2, GameSaveData.TournamentType.MAX);
                tournamentUserList[i + 1][i2] = tournamentUserList[i][i2 * 2 + winUserNo];

                // 現状アニメは動くけど内部の勝敗は変わらない
                userData[tournamentUserList[i][i2 * 2 + (winUserNo + 1) % 2]].Lose(true, tournamentLineAnimaDelay);

                // 子のライン全てがセットされた時折り返し
                if (i2 == tournamentLineList[i].line.Length - 1)
                {
                    // 1試合目からして、折りたたみが激しすぎるの防ぐ(これ無しなら1試合目から全折り返しで激しすぎるので)
                    if(i == 0)
                    {
                        // After a round's last match the delay grows, 3.2 s after round one and
                        // 2.2 s after later rounds. If all three rounds resolve in one visit,
                        // round two starts at 3.2 s, the final at 5.4 s and the lose production at
                        // 7.6 + 1 = 8.6 s.
                        tournamentLineAnimaDelay += 3.2f;
                    }
                    else
                    {
                        tournamentLineAnimaDelay += 2.2f;
                    }
                }
            }
        }

        // Called on every rebuild, one second after the last queued animation; its callback shows
        // the new-tournament notice.
        loseProduction.Play(tournamentLineAnimaDelay + 1f, delegate () { ShowMessageNewTournament(); });
    }

    /// <summary>
    /// Removes the stopped name and its number from the parallel lists. The index is looked up
    /// before Remove so both lists lose the same position; with duplicate names, IndexOf and Remove
    /// both act on the first one. Every plate then gets the shortened lists, so the remaining
    /// roulettes stop cycling through names that are already placed.
    /// </summary>
    private void OnStopRouletteUserName(string _stopUserName)
    {
        userNoList.RemoveAt(userNameList.IndexOf(_stopUserName));
        userNameList.Remove(_stopUserName);

        for (int i = 0;i < userData.Length; i++)
        {
            userData[i].SetRouletteNameList(userNoList.ToArray(), userNameList.ToArray());
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SWITCH, false, 0f, 1f, 0.75f, 0f);
    }

    private void CheckShowStartBtn()
    {
        // Chosen by priority: a pending stage change first, then a loss, then a finished final,
        // then a saved result of 2 for the current match, which the label treats as a replay, and
        // otherwise a fresh start.
        if (startBtnType == StartBtnType.NEW_TOURNAMENT || startBtnType == StartBtnType.NEXT_TOURNAMENT)
        {
            startBtnText.text = "次の大会へ";
        }
        // 既に敗退している場合
        else if (GameSaveData.IsTournamentLose())
        {
            startBtnText.text = "お知らせ";
            startBtnType = StartBtnType.LOSE;
            Debug.Log("敗退");
        }
        // 既に優勝した場合
        else if (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(2, -1, showTounamentType), 0, 1, true))
        {
            startBtnText.text = "お知らせ";
            startBtnType = StartBtnType.VICTORY;
            Debug.Log("決勝戦を戦った場合");
        }
        // 再戦の場合
        else if (GameSaveData.GetTournamentBattleResult(-1, -1, showTounamentType) == 2)
        {
            startBtnText.text = "再試合";
            startBtnType = StartBtnType.RESUME_GAME;
        }
        // 参加の場合
        else
        {
            startBtnText.text = "はじめる";
            startBtnType = StartBtnType.START_GAME;
        }
    }

    /// <summary>
    /// 挑戦者表示
    /// </summary>
    private void StartBattleResultAnimation()
    {
        // Runs one second after Resume via Invoke and starts the animations that SetData and Lose
        // queued with their own delays.
        for (int i = 0; i < tournamentLineList.Count; i++)
        {
            for (int i2 = 0; i2 < tournamentLineList[i].line.Length; i2++)
            {
                tournamentLineList[i].line[i2].StartLineAnimation();
            }
        }

        for (int i = 0; i < userData.Length; i++)
        {
            userData[i].StartLoseAnimation();
        }
    }

    /// <summary>
    /// 選手詳細ダイアログ表示
    /// </summary>
    public void ClickUserBtn(int _no)
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        // _no is the plate index passed to SetData, so the dialog shows the entrant saved in that
        // slot.
        userDetailsDialog.Show(_no);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }

    /// <summary>
    /// 画面戻る
    /// </summary>
    private void ReturnScene()
    {
        // Used both by the back button and by LayerEnd when the layer is closed.
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT, LoadingManager.FADE_TYPE.OUT, false, 0f);
    }

    /// <summary>
    /// トーナメントスタートボタン押した
    /// </summary>
    public void ClickStartBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        // isEndScene blocks a second tap once a scene change has begun.
        if (isEndScene == true) { return; }

        switch(startBtnType)
        {
            case StartBtnType.NEW_TOURNAMENT:
            case StartBtnType.NEXT_TOURNAMENT:
                {
                    isEndScene = true;
                    touchBlockObj.SetActive(isEndScene);

                    // Reloads this same scene, so OnEnable runs the date checks again for the next
                    // stage.
                    SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);
                    break;
                }
            case StartBtnType.LOSE:
                {
                    // LOSE and VICTORY only show notices, so the screen stays and the button can
                    // be pressed again.
                    ShowMessageNewTournament();
                    break;
                }
            case StartBtnType.VICTORY:
                {
                    ShowMessageNextTournament();
                    break;
                }
            case StartBtnType.START_GAME:
            case StartBtnType.RESUME_GAME:
                {
                    isEndScene = true;
                    touchBlockObj.SetActive(isEndScene);

                    // 大会設定
                    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
                    // GetHashCode on an enum gives its underlying integer value, which is what
                    // these setters store.
                    GameSaveData.SetMainGameGameSetting(MainGameParams.GAME_SETTING.FIVE.GetHashCode());
                    GameSaveData.SetMainGameSetSetting(MainGameParams.SET_SETTING.THREE.GetHashCode());
                    GameSaveData.SetTournamentBenchNo(GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX));

                    Debug.Log("第" + (int)(GameSaveData.GetTournamentPtNo(GameSaveData.GetNowTournamentType()) / Mathf.Pow(2, GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX) + 1)) + "試合");
                    Debug.Log("バトル回数 = " + GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX));
                    Debug.Log("参加番号 = " + GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX));
                    Debug.Log("学校番号 = " + ((int)(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX) / Mathf.Pow(2, GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX))) + 1 - GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX) * 2));

                    // Opponent slot: entry number / 2^battleCount, floored, plus 1, minus bench ×
                    // 2. For entry 5 in round two (count 1): 5 / 2 floors to 2, plus 1 is 3, and a
                    // bench of 0 keeps 3, the neighbour of the player's slot 2. For entry 7 (slot
                    // 3) a bench of 1 gives 3 + 1 − 2 = 2.
                    int tt = tournamentUserList[GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX)][(int)(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX) / Mathf.Pow(2, GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX))) + 1 - GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX) * 2];

                    // 次の対戦相手の番号
                    GameSaveData.SetTournamentNextCpuNo(tt);

                    winningPercentage = GameSaveData.GetTournamentUserWinPercentage(tt);
                    // Per the existing note, -2 marks a forfeit; any value below -1 is replaced by
                    // a random 0–0.8 so strength still gets picked.
                    if (winningPercentage < -1f)
                    {
                        // -2は不戦敗なので勝った時にしか呼ばれない( 地域大会２回戦呼ばれそう)
                        winningPercentage = UnityEngine.Random.Range(0f, 0.8f);
                    }

                    switch (showTounamentType)
                    {
                        // 都道府県コンペ
                        case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                            {
                                // 左コートと右コートを交互にセットする
                                if (PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0)
                                {
                                    // The saved key flips after each prefectural match, so the two
                                    // courts alternate.
                                    GameSaveData.SetSelectDeskNo(5, true);
                                }
                                else
                                {
                                    GameSaveData.SetSelectDeskNo(0, true);
                                }
                                PlayerPrefs.SetInt(PREF_TOURNAMENT_SELECT_STAGE, PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0) == 0 ? 1 : 0);

                                // Thresholds are inclusive: 0.6 gives COMMON here, COMMON in the
                                // regional stage and STRONG in the national stage.
                                if (winningPercentage >= 0.8f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.STRONG, true);
                                }
                                else if (winningPercentage >= 0.5f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.COMMON, true);
                                }
                                else
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.WEAK, true);
                                }
                                break;
                            }
                        // 地方大会
                        case GameSaveData.TournamentType.REGIONAL_COMPE:
                            {
                                GameSaveData.SetSelectDeskNo(11, true);

                                if (winningPercentage >= 0.7f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.STRONG, true);
                                }
                                else if (winningPercentage >= 0.3f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.COMMON, true);
                                }
                                else
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.WEAK, true);
                                }
                                break;
                            }
                        // 全国大会
                        case GameSaveData.TournamentType.NATIONAL_COMPE:
                            {
                                // 4会場からランダムに選び、前回選んだコートと同じ場合は隣のコートにする
                                int rnd = UnityEngine.Random.Range(0, 4);
                                if (rnd == PlayerPrefs.GetInt(PREF_TOURNAMENT_SELECT_STAGE, 0))
                                {
                                    // Never repeats the last court: last 2 and a roll of 2 becomes
                                    // 3, and last 3 with a roll of 3 wraps to 0.
                                    rnd = (rnd + 1) % 4;
                                }

                                GameSaveData.SetSelectDeskNo(7 + rnd, true);
                                PlayerPrefs.SetInt(PREF_TOURNAMENT_SELECT_STAGE, rnd);

                                if (winningPercentage >= 0.7f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.VERY_STRONG, true);
                                }
                                else if (winningPercentage >= 0.3f)
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.STRONG, true);
                                }
                                else
                                {
                                    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.COMMON, true);
                                }
                                break;
                            }
                    }
                    // 戦術
                    GameSaveData.SetCpuTactics((CpuArtificialIntelligence.AiTacticsType)GameSaveData.GetTournamentUserTactics(tt), true);
                    // The battle number is the battle count + 1 and the match number is
                    // ConvertPtNoToBattleNo + 1. With bench 0 the player's name comes first and
                    // the opponent's second, otherwise the other way round.
                    // FinishBattleStartProduction runs when the production ends.
                    battleStartProduction.Play(GameSaveData.GetTournamentBattleNum(showTounamentType) + 1, GameSaveData.ConvertPtNoToBattleNo(-1, -1, showTounamentType) + 1, GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX) == 0 ? GameSaveData.GetTournamentUserName(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX)) : GameSaveData.GetTournamentUserName(tt), GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX) == 0 ? GameSaveData.GetTournamentUserName(tt) : GameSaveData.GetTournamentUserName(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX)), GameSaveData.ConvertPtNoToBenchNo(-1, -1, GameSaveData.TournamentType.MAX), 0f, delegate()
                    {
                        FinishBattleStartProduction();
                    });
                    break;
                }
        }

        // The sound plays for every state, including those that only open a notice.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }

    /// <summary>
    /// 新しい大会メッセージ
    /// </summary>
    private void ShowMessageNewTournament()
    {
        Debug.Log("次の大会まで" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");

        // When a later stage was missed, the notice names the shown stage as finished. Both this
        // branch and the plain one pick wording by days until the next open: zero or less means
        // open now, above 1 gives the count, and exactly 1 says tomorrow.
        if (isAlreadyFinishNextTournament)
        {
            // 次の大会が開始された場合(経過日数を参照して、1日→トーナメント開始、1日以上なのはダイアログ一回目は1日減った状態を表示)
            if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は"  + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会が開催中です"
                });
            }
            // また後日
            else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は" + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                });
            }
            // また明日
            else
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName(showTounamentType) + "は" + Environment.NewLine + "終了しました" + Environment.NewLine + "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                });
            }

            // 次の大会が終わっていた場合は、経過日数は考慮せずで受付時間まで戻す
            isAlreadyFinishNextTournament = false;
        }
        // 次の大会が開始された場合(経過日数を参照して、1日→トーナメント開始、1日以上なのはダイアログ一回目は1日減った状態を表示)
        else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
        {
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "次の大会が開催中です"
            });
        }
        // また後日
        else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
        {
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            });
        }
        // また明日
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            });
        }
    }

    /// <summary>
    /// 次の大会メッセージ
    /// </summary>
    private void ShowMessageNextTournament()
    {
        Debug.Log("大会まで" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日");

        // After a win, the notice names the stage numbered one above the shown one, with the same
        // day-count wording when a later stage was missed.
        if (isAlreadyFinishNextTournament)
        {
            // 次の大会が開始された場合(経過日数を参照して、1日→トーナメント開始、1日以上なのはダイアログ一回目は1日減った状態を表示)
            if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) <= 0)
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName((GameSaveData.TournamentType)((int)showTounamentType + 1)) + "は"  + Environment.NewLine + "既に終了しています" + Environment.NewLine + "新しい大会が開催中です"
                });
            }
            // また後日
            else if (GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) > 1)
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName((GameSaveData.TournamentType)((int)showTounamentType + 1)) + "は" + Environment.NewLine + "既に終了しています" + Environment.NewLine + "次の大会は" + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + "日後に" + Environment.NewLine + "開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                });
            }
            // また明日
            else
            {
                SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                    DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName((GameSaveData.TournamentType)((int)showTounamentType + 1)) + "は" + Environment.NewLine + "既に終了しています" + Environment.NewLine + "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
                });
            }

            // 次の大会が終わっていた場合は、経過日数は考慮せずで受付時間まで戻す
            isAlreadyFinishNextTournament = false;
        }
        // 次の大会が開始された場合(経過日数を参照して、1日→トーナメント開始、1日以上なのはダイアログ一回目は1日減った状態を表示)
        // 次の次の大会の場合はこれ
        else if (GameSaveData.CheckTournamentOpenElapsedDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()) - (int)showTounamentType >= 1)
        {
            // Without the missed flag, an elapsed-day count at least one past the stage number
            // means the next stage is already open.
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "次の大会が開催中です"
            });
        }
        // 全国大会の場合
        else if (showTounamentType == GameSaveData.TournamentType.NATIONAL_COMPE)
        {
            // No stage comes after the national one, so the generic tomorrow wording is used
            // instead of a stage name.
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, "次の大会は明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            });
        }
        // また明日
        else
        {
            SingletonCustom<DM>.Instance.OpenDialog(new System.Object[]{
                DM.PARAM_LIST.DIALOG_TEXT, CheckTournamentName((GameSaveData.TournamentType)((int)showTounamentType + 1)) + "は" + Environment.NewLine + "明日開催されます" + Environment.NewLine + "今しばらくお待ち下さい"
            });
        }
    }

    /// <summary>
    /// 対戦開始演出再生終了
    /// </summary>
    private void FinishBattleStartProduction()
    {
        // StartCallBack loads the match once the native ad is set up; while the ad shows, LayerEnd
        // ignores closes so the screen doesn't jump back.
        AdManager.Instance.ShowNativeAd(0, true, true);
        AdManager.Instance.NativeLoadStart(StartCallBack);
    }

    /// <summary>
    /// フェードするための関数
    /// </summary>
    private float Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1)
    {
        // A negative time means the 0.5 s default. Any running iTween on the sprite is stopped
        // first so two fades don't fight, and only alpha changes. The duration is returned so
        // coroutines can yield exactly that long.
        if (_time < 0) { _time = 0.5f; }

        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
        
        return _time;
    }

    private string CheckTournamentName(GameSaveData.TournamentType _typ)
    {
        switch(_typ)
        {
            // 都道府県
            case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                {
                    // Prefectural and regional names come from the player's own saved address, not
                    // the rivals'.
                    return GameDataParams.GetPrefecturalFullName(SingletonCustom<NiftyNetwork>.Instance.myData.address) + "大会";
                }
            // 地方大会
            case GameSaveData.TournamentType.REGIONAL_COMPE:
                {
                    // When the player's address equals this REGIONAL_ADDRESS value, the fixed
                    // combined name is returned instead of a lookup.
                    if(SingletonCustom<NiftyNetwork>.Instance.myData.address == (int)OnlineUserData.REGIONAL_ADDRESS.HOKKAIDO_TOHOKU)
                    {
                        return "北海道東北大会";
                    }
                    else
                    {
                        return GameDataParams.GetRegionalName(SingletonCustom<NiftyNetwork>.Instance.myData.address) + "大会";
                    }
                 }
            // 全国大会
            case GameSaveData.TournamentType.NATIONAL_COMPE:
                default:
                {
                    return "全国大会";
                }
        }
    }

    /// <summary>
    /// Records a forfeit loss for the player's current round. Starting at the saved battle count,
    /// it skips rounds that already hold a 0/1 result and writes -2/-1 into the first one without.
    /// For example, battle count 1 with round two already won gives cnt 2, so the final is
    /// forfeited. It then marks the loss, clears the entry flag, resets streaks for the current and
    /// higher stages, and offers a new tournament if one has opened.
    /// </summary>
    private void Battlefield()
    {
        // 開始日の直前に起動すると、その前の試合まで試合回数&試合結果を反映するが、
        // 名前、学校情報などはまだ前大会なので、未反映の試合結果を試合回数に加算する
        int cnt = GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX);
        while (CalcManager.CheckRange(GameSaveData.GetTournamentBattleResult(cnt, GameSaveData.ConvertPtNoToBattleNo(-1, cnt, GameSaveData.TournamentType.MAX), GameSaveData.TournamentType.MAX), 0, 1, true))
        {
            cnt++;
            Debug.Log("未反映の試合結果があったので、試合回数を加算");
        }
        Debug.Log((cnt + 1) + "回戦不戦敗");
        GameSaveData.SetTournamentBattleResult(-2, -1, cnt, GameSaveData.ConvertPtNoToBattleNo(-1, cnt, GameSaveData.TournamentType.MAX), GameSaveData.TournamentType.MAX, true, true);
        GameSaveData.SetTournamentLose(true, true);
        GameSaveData.SetTournamentPt(false, true);

        // その際の連勝データは消す
        for (int i = (int)GameSaveData.TournamentType.NATIONAL_COMPE; i >= (int)GameSaveData.TournamentType.PREFECTURAL_COMPE; i--)
        {
            // 現在の大会タイプでないならやっちゃだめー
            if (i < (int)GameSaveData.GetNowTournamentType())
            {
                // Stops below the current stage, so lower stages keep their streaks.
                break;
            }

            GameSaveData.ResetTournamentContinuityVictoryNum((GameSaveData.TournamentType)i);
        }

        // 新しい大会が開始されている場合
        if(GameSaveData.CheckStartTournamentOpenDay(SingletonCustom<NiftyNetwork>.Instance.GetClock()))
        {
            startBtnType = StartBtnType.NEW_TOURNAMENT;
        }
    }

    /// <summary>
    /// 戻るを押した
    /// </summary>
    public void ClickReturnBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        // Ignored after a scene change has begun, so a match launch can't be interrupted.
        if (isEndScene == true) { return; }

        ReturnScene();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }

    /// <summary>
    /// Requests the match scene, then deactivates this object; the next activation runs OnEnable
    /// again, which is where the return from the match is handled.
    /// </summary>
    private void StartCallBack()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false, 0f);

        if(SingletonCustom<AudioManager>.Instance != null)
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
        }

        // ネイティブ広告表示のため消えない対策
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 大会報酬
    /// </summary>
    public void ClickRewardBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        if (isEndScene == true) { return; }


        // Shows rewards for the stage on screen, which may differ from the saved current stage if
        // that stage moved during this visit.
        tournamentRewardDialog.Open(showTounamentType, true);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }

    /// <summary>
    /// ヘルプダイアログ表示
    /// </summary>
    public void ClickHelpBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        if (isEndScene == true) { return; }

        // Blocked like the other buttons once the scene is leaving.
        helpDialog.Open();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }

    //-------------------------
    // デバッグ用
    //-------------------------
    public GameObject[] debugBtnList = null;

    /// <summary>
    /// デバッグボタン表示
    /// </summary>
    public void ClickDebugBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        // Each debug button flips on its own, so the list shows or hides as a group only when all
        // start in the same state.
        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(!debugBtnList[i].activeSelf);
        }

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// Clears only the shown stage's data and reloads, so seeding and results start over for that
    /// stage.
    /// </summary>
    public void ClickDebugNowDataClearBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        GameSaveData.ResetTournamentData(showTounamentType);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// Same as above, but with MAX, which every other clearing call here also uses for a full
    /// reset.
    /// </summary>
    public void ClickDebugAllDataClearBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        GameSaveData.ResetTournamentData(GameSaveData.TournamentType.MAX);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// Moves the stored open day num days earlier and reloads, so the elapsed-day checks behave as
    /// if num more days had passed; num 2 shifts it two days back.
    /// </summary>
    public void ClickDebugNextDayBtn(int num)
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        DateTime tempDay = GameSaveData.GetTournamentOpenDay();

        Debug.Log(tempDay.Year + "/" + tempDay.Month + "/" + tempDay.Day + "から");

        tempDay = tempDay.AddDays(-num);

        Debug.Log(tempDay.Year + "/" + tempDay.Month + "/" + tempDay.Day + "に変更");

        GameSaveData.SetTournamentOpenDay(tempDay, true);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// Saves a 2–0 win for the player's current match (the -1 indices) and reloads, so
    /// UpdateTouenamentData applies it as a fresh result.
    /// </summary>
    public void ClickDebugWinBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        GameSaveData.SetTournamentBattleResult(2, 0, -1, -1, GameSaveData.TournamentType.MAX, true, true);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// For each of rounds 0–2 not yet reached by the battle count, saves a 2–0 win, so the reload
    /// applies every remaining win up to the title.
    /// </summary>
    public void ClickDebugVictoryBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        for (int i = 0; i < 3; i++)
        {
            if (i >= GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX))
            {
                GameSaveData.SetTournamentBattleResult(2, 0, i, -1, GameSaveData.TournamentType.MAX, true, true);
            }
        }

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }
    /// <summary>
    /// Saves a 0–2 loss for the current match, which the reload applies as the player's
    /// elimination.
    /// </summary>
    public void ClickDebugLoseBtn()
    {
        //マルチタッチ防止 ーー
        if (!IsButtonActive()) { return; }

        for (int i = 0; i < debugBtnList.Length; i++)
        {
            debugBtnList[i].SetActive(false);
        }

        GameSaveData.SetTournamentBattleResult(0, 2, -1, -1, GameSaveData.TournamentType.MAX, true, true);

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT, false, 0f);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0f, 1f, 1f, 0f);
    }


    // 配列をシャッフルした新しい配列を返す
    public static T[] Shuffle<T>(T[] array)
    {
        // Shuffles a copy, so the input array is left unchanged; arrays of length 0 or 1 come back
        // as plain copies.
        var cnt = array.Length;
        var newArray = new T[cnt];
        System.Array.Copy(array, newArray, cnt);

        while (1 < cnt)
        {
            cnt--;
            // Random.Range with ints excludes its upper bound, so cnt + 1 lets the element at cnt
            // stay in place, which every uniform shuffle must allow.
            var i = UnityEngine.Random.Range(0, cnt + 1);
            var tmp = newArray[i];
            newArray[i] = newArray[cnt];
            newArray[cnt] = tmp;
        }
        return newArray;
    }
    #region トーナメントデータ
    // 参加ボタンの状態
    public enum StartBtnType
    {
        START_GAME,                     // 参加パターン
        LOSE,                           // 敗退パターン
        VICTORY,                        // 優勝パターン
        RESUME_GAME,                    // 再戦パターン
        NEXT_TOURNAMENT,                // 次の大会に参加パターン
        NEW_TOURNAMENT,                 // 新しい大会に参加パターン
        /// <summary>
        /// MAX means no state has been chosen; OnEnable resets to it, and InitTournamentData
        /// replaces it with LOSE only while it is still MAX.
        /// </summary>
        MAX
    }

    // トーナメントライン
    [System.Serializable]
    public struct TournamentLineList
    {
        /// <summary>
        /// One line per match of a round; the loops read tournamentUserList[i][i2 * 2 + 1], so each
        /// round's line count must be at most half the previous round's entries (4, 2, 1).
        /// </summary>
        public TournamentLine[] line;
    }

    public struct TournamentPtUserData
    {
        public NiftyNetwork.UserData userData;
        /// <summary>
        /// 1 means an earlier entrant in fetched order shares this one's address; it is set only
        /// while seeding and saved per slot under PREF_USER_RANK.
        /// </summary>
        public int rank;
    }
    #endregion
}
