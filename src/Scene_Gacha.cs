/*
 * Runs a gacha screen where, once Shot is called, the served ball flies to the machine's hole,
 * capsules drop and a result panel follows; each pull's racket prize is rolled and passed to the
 * save data before the ball is hit. OnEnable registers the back-navigation callback, starts the
 * music and calls Init, which resets everything into the TITLE state through GameStart. ToGame,
 * ToGameFive, ToRetry and ToRetryFive switch to GAME behind a fade and roll prizes with
 * SelectGetRacketData. Shot starts the ShotDirection and CameraZoom coroutines, which end in
 * HitCapsule and the delayed Fase2 result. StateType gates these entry points so a new run cannot
 * start while one is in GAME.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_Gacha : StateBaseClass
{
	//状態タイプ
	public enum STATE_TYPE
	{
		/// <summary>
		/// GameStart sets TITLE, the ToGame and ToRetry methods set GAME, and HitCapsule sets
		/// RESULT; those entry points refuse only GAME, so they run again from TITLE or RESULT.
		/// </summary>
		TITLE,        //スタート前
        GAME,         //ゲーム中
		RESULT,       //ゲーム終了
		RETRY_WAIT,   //リトライ演出待ち
	}

	//オーバーラップ確率
	const int OVERLAP_RACKET_NUM = 10;

	//ガチャプレ
	public List<GachaCapsule> capsulePrefab;

	//ゲーム終了時にシーンを戻せるように
	private Fade fade;
	/// <summary>
	/// LayerEnd reads this to decide whether a close request leaves for the title scene; within
	/// this class only Init sets it true, while the ToGame and ToRetry methods clear it.
	/// </summary>
	[HideInInspector]
	public bool isCanReturn = false;
	/// <summary>
	/// ShotDirection reads this to choose between dropping one capsule and five; it is public and
	/// no method in this class assigns it.
	/// </summary>
	[HideInInspector]
	public bool isFive = false;

	//タイトル
	[SerializeField][Header("タイトル")]
	private GachaTitle title;

	//リザルト
	[SerializeField][Header("リザルト")]
	private GachaResult result;

	//球
	[SerializeField][Header("ボール")]
	private GachaBall ball;

	//ラケット
	[SerializeField][Header("ラケット")]
	private GachaRacket racket;

	//ガチャカプセル管理
	[SerializeField][Header("ガチャカプセル管理")]
	public GachaCapsuleList capsuleList;

	//ボールトス
	[SerializeField][Header("ボールトス")]
	private GachaBallToss ballToss;

	//ガチャマシーンの穴
	[SerializeField][Header("ガチャマシーンの穴")]
	private Transform gachaHoleTrans;

	//カプセル生成位置
	[SerializeField][Header("カプセル生成位置")]
	private Transform capsuleCreateTrans;

	//RJ_GatyaMachine_Desk
	[SerializeField][Header("机レンダラー")]
	private MeshRenderer deskRenderer;

	//RJ_GatyaMachine_Trophy
	[SerializeField][Header("トロフィーレンダラー")]
	private MeshRenderer trophyRenderer;

	//マテリアル切り替え用
	[SerializeField][Header("マテリアル切り替え用")]
	private Material normalDeskMat;
	[SerializeField]
	private Material fiveDeskMat;
	[SerializeField]
	private Material normalTrophyMat;
	[SerializeField]
	private Material fiveTrophyMat;

	//それぞれのガチャでゲットしたラケットのデータ番号
	public int GetRacketDataNum;
	/// <summary>
	/// Start sizes this to 5, and SelectGetRacketData fills it slot by slot when it recurses for a
	/// five-pull; GetRacketDataNum and GetRacketDataColor keep the last single roll.
	/// </summary>
	public int[] GetRacketDataNumFive;

	//それぞれのガチャでゲットしたラケットのデータ色番号
	public GameSaveData.RACKET_COLOR_TYPE GetRacketDataColor;
	public GameSaveData.RACKET_COLOR_TYPE[] GetRacketDataColorFive;

	//最後に出た球のカラー
	public GachaBall.ColorType rareBall = GachaBall.ColorType.Normal;

    //スクリーンショット時に非表示にするオブジェクト達
    [SerializeField][Header("スクリーンショット時に非表示にするもの")]
    private GameObject[] invisibleScreenShotObj;
    
    public const int PLAY_POINT = 500;     //スタートPP
    public const int PLAY_POINT_FIVE = 2200;   //スタートPP
    public bool debugFlg=false; //デバッグ用
    public int debugIndex=0;//デバッグ用
    //状態
    private STATE_TYPE StateType;
    //カメラ
    public Camera camera3D;    //カメラ
    /// <summary>
    /// GameStart treats an all-zero value here as not yet captured and then copies the camera's
    /// current local transform into these fields instead of applying them.
    /// </summary>
    private Vector3 defaultCameraPos = new Vector3(0,10.62f,-5.66f);
    private Vector3 defaultCameraRot = new Vector3(28.5f,0,0);
    private Vector3 endCameraLocalPos = new Vector3(0, 8.56f, -0.71f);
    private Vector3 endCameraLocalRot = new Vector3(12, 0, 0);
    //球がどっちのカプセルに当たったか　1は成功 2は失敗
    public int hitKindCapsule=0;
    //球がどっちのカプセルに当たったか　Five版
    public int[] hitKindCapsuleFive;
    //成功カプセル(ノーマルガチャのときはこっちを使う)
    public GachaCapsule[] capsules = new GachaCapsule[5];
    
    //OnEnable、画面が表示されたときに実行
    void OnEnable()
    {
        // Registers LayerEnd as the current layer's close callback; IsActive compares against this
        // same delegate.
        OpenLayer();

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

        //「ガチャ」BGMを流す
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.GACHA)){
            // Runs only when the gacha track is not already playing, so enabling the screen again
            // keeps the music going; any other BGM is stopped first.
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.GACHA, true, 0, GameDataParams.BGM_VOLUME, 1, 0);
        }

        // The Fade is looked up once and cached; the start and retry methods call it without a
        // null check, so a Fade must exist in the scene.
        if (fade == null)
        {
            //フェードを取得する
            fade = FindObjectOfType<Fade>();
        }

        Init();

    }


    /// <summary>
    /// OpenLayer registers this as the close callback; it ignores the close type and returns to the
    /// title only while isCanReturn is true, so a close during a run does nothing.
    /// </summary>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        if(isCanReturn)
        {
            ReturnScene();
        }
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }
    
    //レイヤーがimguiに登録されてるか=アクティブになっているか
    public bool IsActive()
    {
        // Delegate equality compares both the method and the target instance, so this is true only
        // when this object's LayerEnd is the registered callback.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    //タイトルシーンに戻る
    void ReturnScene()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
    }

    //初期化
    public void Init()
    {
        // Back navigation is allowed until a run starts.
        isCanReturn = true;

        //ラケットを生成
        RacketStart();

        //見下ろす
        camera3D.transform.eulerAngles = defaultCameraRot;

        //机・トロフィーの色の切り替え
        GachaColorChange(false);

        //ゲーム開始
        GameStart();
    }

    public void RacketStart()
    {
        racket.gameObject.SetActive(true);

        int r = 0;
        // Racket 0 is always created here; the racket is then given the ball and put into its
        // serve pose.
        racket.CreateRacket(r);
        racket.Init();

        racket.SetBall(ball);
        racket.SetServe();
    }

    //ゲームを開始する
    public void GameStart()
    {

        if(defaultCameraPos == new Vector3(0,0,0))
        {
            // Reached only when defaultCameraPos is zero; the camera's current placement then
            // becomes the default that later resets use.
            defaultCameraPos = camera3D.transform.localPosition;
            defaultCameraRot = camera3D.transform.localEulerAngles;
        }
        else
        {
            camera3D.transform.localPosition = defaultCameraPos;
            camera3D.transform.localEulerAngles = defaultCameraRot;
        }

        // TITLE lets the start methods run and makes IsCanClick return true.
        StateType = STATE_TYPE.TITLE;

        capsuleList.Init();

        title.Show();
        result.Hide();

        racket.Init();
        racket.SetBall(ball);
        racket.SetServe();
        ball.Init();

        // The racket stays hidden on the title screen, and the start methods' fade callbacks show
        // it again.
        racket.gameObject.SetActive(false);

    }

    public void RareBallCheck()
    {
        // Random.Range with int arguments excludes the upper bound, so r runs from 0 to 99 and r <
        // 20 gives a Boss ball 20 times in 100.
        int r = Random.Range(0, 100);

        if (r < 20)
        {
            rareBall = GachaBall.ColorType.Boss;

        }
        else
        {
            rareBall = GachaBall.ColorType.Normal;

        }

    }

    /// <summary>
    /// Captures the full screen as a JPEG; ScreenShotBeforeAfter brackets the capture, and
    /// CloseScreenShotDialog runs when the resulting dialog closes.
    /// </summary>
    public void ScreenShot()
    {
        SingletonCustom<ScreenShotManager>.Instance.ScreenShot(
            this.ScreenShotBeforeAfter, 
            this.CloseScreenShotDialog, 
            0, 
            0, 
            Screen.width, 
            Screen.height, "TTOD_Challenge_[time]", 
            ScreenShotManager.IMAGE_FORMAT_TYPE.JPEG);
    }

    /// <summary>
    /// スクリーンショットの前後に非表示処理を入れる
    /// </summary>
    /// <param name="_before"></param>
    public void ScreenShotBeforeAfter(bool _before)
    {
        if (_before)
        {
            // Pauses everything for the capture; the pause remains after the capture and only
            // CloseScreenShotDialog lifts it.
            StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.ALL);
            
            //背景以外を非表示にする
            for(int i = 0;i < invisibleScreenShotObj.Length;i++)
            {
                invisibleScreenShotObj[i].SetActive(false);
            }
        }
        else
        {
            // After the capture the hidden objects are turned back on and the captured image is
            // shown, with the pause still in place for the dialog.
            for (int i = 0; i < invisibleScreenShotObj.Length; i++)
            {
                invisibleScreenShotObj[i].SetActive(true);
            }
            SingletonCustom<ScreenShotManager>.Instance.ShowScreenShot(true);
        }

    }

    /// <summary>
    /// スクリーンショットのダイアログが閉じられたとき、ポーズを解除する
    /// </summary>
    public void CloseScreenShotDialog()
    {
        StateBaseClass.SetPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE);
    }

    // Use this for initialization
    void Start()
    {
        //ゲットラケットデータのリストの初期化
        GetRacketDataNumFive = new int[5];
        // The five-pull arrays always hold 5 slots, matching the _no limit in SelectGetRacketData
        // and the capsules array.
        GetRacketDataColorFive = new GameSaveData.RACKET_COLOR_TYPE[5];
        hitKindCapsuleFive = new int[5] { 0, 0, 0, 0, 0 };

    }
    
    // Update is called once per frame
    void Update()
    {
        base.Update();
    }

    //ゲーム中&きってない場合はクリック不可にする
    public bool IsCanClick()
    {
        // True in every state except GAME, so clicks are blocked from a start call until
        // HitCapsule sets RESULT.
        return StateType != STATE_TYPE.GAME;
    }

    //ゲームスタート用
    public void ToGame()
    {
        //ゲーム中なら何もしない
        if (StateType == STATE_TYPE.GAME)
            return;
        // The guard check and the state change happen before the fade, so a second tap during the
        // fade is already rejected by the GAME guard.
        isCanReturn = false;
        result.Hide();

        StateType = STATE_TYPE.GAME;
        // Hiding the title, starting the toss and rolling the prize run only in the callback, once
        // the fade has covered the screen; the prize is rolled and saved here, before the player
        // hits anything.
        fade.FadeIn(0.5f, 0.2f, () =>
        {
            fade.FadeOut(0.5f);
            title.Hide();
            ballToss.TossStart();
            racket.gameObject.SetActive(true);

            //ゲットラケットデータの決定
            SelectGetRacketData();

            //パーツ色の切り替え
            GachaColorChange(false);
        });
    }
    /// <summary>
    /// Follows the same flow as ToGame, but rolls five prizes and applies the five-pull desk and
    /// trophy materials.
    /// </summary>
    public void ToGameFive()
    {
        //ゲーム中なら何もしない
        if (StateType == STATE_TYPE.GAME)
            return;
        isCanReturn = false;
        result.Hide();

        StateType = STATE_TYPE.GAME;
        fade.FadeIn(0.5f, 0.2f, () =>
        {
            fade.FadeOut(0.5f);
            title.Hide();
            ballToss.TossStart();
            racket.gameObject.SetActive(true);

            //ゲットラケットデータの決定
            SelectGetRacketData(true);

            //パーツ色の切り替え
            GachaColorChange(true);
        });
    }

    /// <summary>
    /// Goes back to the title state without a fade and puts the camera back at its default
    /// placement.
    /// </summary>
    public void ToTitle()
    {
        GameStart();

        camera3D.transform.localPosition = defaultCameraPos;
        camera3D.transform.localEulerAngles = defaultCameraRot;
    }

    //やり直しボタン
    public void ToRetry()
    {
        //ゲーム中なら何もしない
        if (StateType == STATE_TYPE.GAME)
            return;
        isCanReturn = false;

        // Unlike ToGame, the retry callback rebuilds the racket, capsule list, ball and camera
        // itself, because it starts from RESULT without passing through GameStart.
        StateType = STATE_TYPE.GAME;
        fade.FadeIn(0.5f, 0.2f, () =>
        {
            fade.FadeOut(0.5f);

            RacketStart();

            ballToss.TossStart();
            racket.gameObject.SetActive(true);
            // Undoes the camera placement left by CameraZoom or SlowMotion from the previous shot.
            camera3D.transform.localPosition = defaultCameraPos;
            camera3D.transform.localEulerAngles = defaultCameraRot;

            capsuleList.Init();
            result.Hide();
            racket.Init();
            racket.SetBall(ball);
            racket.SetServe();
            ball.Init();

            //ゲットラケットデータの決定
            SelectGetRacketData();

            //パーツ色の切り替え
            GachaColorChange(false);

        });
    }
    /// <summary>
    /// Five-pull counterpart of ToRetry; only the prize roll and the materials differ.
    /// </summary>
    public void ToRetryFive()
    {
        //ゲーム中なら何もしない
        if (StateType == STATE_TYPE.GAME)
            return;
        isCanReturn = false;

        StateType = STATE_TYPE.GAME;
        fade.FadeIn(0.5f, 0.2f, () =>
        {
            fade.FadeOut(0.5f);

            RacketStart();

            ballToss.TossStart();
            racket.gameObject.SetActive(true);
            camera3D.transform.localPosition = defaultCameraPos;
            camera3D.transform.localEulerAngles = defaultCameraRot;

            capsuleList.Init();
            result.Hide();

            racket.Init();
            racket.SetBall(ball);
            racket.SetServe();
            ball.Init();

            //ゲットラケットデータの決定
            SelectGetRacketData(true);

            //パーツ色の切り替え
            GachaColorChange(true);
        });
    }

    //ゲットラケットデータの決定
    public void SelectGetRacketData(bool _isFive = false, int _no = 0)
    {

        // Each call, including every recursive step of a five-pull, rolls the ball colour again,
        // so rareBall ends up holding the last roll.
        RareBallCheck();

        //オーバーラップの確率
        GameDataParams.Rarity selectRare = GameDataParams.Rarity.NORMAL;
        int r = Random.Range(0, 100);
        // With a Normal ball, r from 0 to 9 gives SUPER_RARE (10 in 100), 10 to 29 gives RARE (20
        // in 100) and 30 to 99 stays NORMAL; a Boss ball gives SUPER_RARE for 0 to 29 and RARE
        // otherwise, never NORMAL. OVERLAP_RACKET_NUM serves here as the super-rare threshold.
        if (rareBall == GachaBall.ColorType.Normal)
        {
            if (r < OVERLAP_RACKET_NUM)
            {
                selectRare = GameDataParams.Rarity.SUPER_RARE;
                
            }
            else if (r < 30)
            {
                selectRare = GameDataParams.Rarity.RARE;
            }
        }
        else
        {
            if (r < 30)
            {
                selectRare = GameDataParams.Rarity.SUPER_RARE;
            }
            else
            {
                selectRare = GameDataParams.Rarity.RARE;
            }
        }

        //オーバーラップまで含めた全候補リスト
        List<int> allRecketList = new List<int>();

        // Candidates start as every racket index; the Remove calls below remove by value, and each
        // value equals its index.
        for (int i = 0; i < GameDataParams.GetRacketNum(); i++)
        {
            allRecketList.Add(i);
        }

        //初期ラケットを消す
        int[] defaultList = new int[GameDataParams.RACKET_UNLOCK_NEED_NUM.Count];
        // Rackets unlocked by a count condition or by tournaments are taken out of the gacha pool.
        GameDataParams.RACKET_UNLOCK_NEED_NUM.Keys.CopyTo(defaultList, 0);
        for (int i = 0; i < defaultList.Length; i++)
        {
            allRecketList.Remove(defaultList[i]);
        }

        //トーナメントラケットを消す
        int[] tournamentList = new int[GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.Count];
        GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.Keys.CopyTo(tournamentList, 0);
        for (int i = 0; i < tournamentList.Length; i++)
        {
            allRecketList.Remove(tournamentList[i]);
        }

        //オーバーラップさせてもいいかのチェック
        if (IsOverlapRedoCheck())
        {
            //この時だけ
            for (int i = 0; i < GameDataParams.GetRacketNum(); i++)
            {
                //獲得済みラケットを候補から消す
                if (GameSaveData.IsUnlockRacket(i, GameSaveData.RACKET_COLOR_TYPE.COLOR_0))
                {
                    // While fewer than OVERLAP_RACKET_NUM gacha-only rackets are owned, any racket
                    // already owned in COLOR_0 is dropped, so early pulls give new rackets; once
                    // the count is reached, repeats are allowed.
                    allRecketList.Remove(i);
                }
            }
        }

        //allRecketListから、レアリティが合わないものを消す
        for (int i = 0; i < GameDataParams.GetRacketNum() && allRecketList.Count > 1; i++)
        {
            // The loop stops as soon as one candidate is left, so one racket always survives even
            // if its rarity differs from selectRare. For example, with candidates [4,7] and
            // neither matching, 4 is removed and 7 is kept. The list must not already be empty
            // here, because indexing an empty list throws.
            if (GameDataParams.GetRacketData(i).rarity != selectRare)
                allRecketList.Remove(i);
        }

        //一つランダムにとって、ゲット予定のラケットデータ番号とする
        int select = Random.Range(0, allRecketList.Count);
        // Random.Range(0, Count) picks a uniform index into the remaining candidates.
        GetRacketDataNum = allRecketList[select];

        // The colour is COLOR_0 if the racket is not owned in that colour, otherwise COLOR_1 if
        // that one is missing, otherwise a coin flip between the two.
        bool red0 = GameSaveData.IsUnlockRacket(GetRacketDataNum, GameSaveData.RACKET_COLOR_TYPE.COLOR_0);
        bool red1 = GameSaveData.IsUnlockRacket(GetRacketDataNum, GameSaveData.RACKET_COLOR_TYPE.COLOR_1);

        //ゲット予定のラケットカラーを決める
        if (!red0)
        {
            GetRacketDataColor = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
            Debug.Log("カラー0が解放されてなかったら:" + GetRacketDataColor);
        }
        else if (red0 && !red1)
        {
            GetRacketDataColor = GameSaveData.RACKET_COLOR_TYPE.COLOR_1;
            Debug.Log("カラー0が解放されててカラー1とカラー2が解放されてなかったら:" + GetRacketDataColor);
        }
        else if(red0 && red1)
        {
            // Int Range(0, 2) yields only 0 or 1.
            int r2 = Random.Range(0, 2);

            if (r2 == 0)
            {
                GetRacketDataColor = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
            }
            else if (r2 == 1)
            {
                GetRacketDataColor = GameSaveData.RACKET_COLOR_TYPE.COLOR_1;
            }
            else
            {
                GetRacketDataColor = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
            }
            Debug.Log("全色解放されてたらランダム:" + GetRacketDataColor);
        }

        //ゲット予定のラケットを解放する（セーブデータ自体未解放に）
        Debug.Log("ラケット解放-----------------");
        // The prize is passed to the save data here, before the result screen and before the next
        // five-pull step runs its own filtering.
        GameSaveData.SetUnlockRacket(GetRacketDataNum, true,true, GetRacketDataColor);

        if(_isFive)
        {
            // In a five-pull, slot _no receives this roll and the method calls itself with _no + 1
            // until slots 0 to 4 are filled, five calls in all; a single pull leaves these arrays
            // untouched.
            GetRacketDataNumFive[_no] = GetRacketDataNum;
            GetRacketDataColorFive[_no] = GetRacketDataColor;
            _no += 1;
            if(_no < 5)
            {
                SelectGetRacketData(_isFive, _no);
            }
            
        }
    }

    //オーバーラップさせてもいいかチェック
    bool IsOverlapRedoCheck()
    {
        // Counts the gacha-only rackets (not default, not condition-unlocked, not tournament)
        // owned in COLOR_0. With 9 owned it returns true and owned rackets are filtered out; with
        // 10 it returns false and repeats are allowed.
        int num = 0;
         
        for (int i = 0; i < GameDataParams.GetRacketNum(); i++)
        {
            //初期解放ラケなら関係なし
            if (GameDataParams.RACKET_DEFAULT_NUM.Contains(i))
                continue;

            //最初から解放条件なら関係なし
            if (GameDataParams.RACKET_UNLOCK_NEED_NUM.ContainsKey(i))
                continue;

            //トーナメント解放条件も関係なし
            if (GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.ContainsKey(i))
                continue;

            if (GameSaveData.IsUnlockRacket(i, GameSaveData.RACKET_COLOR_TYPE.COLOR_0))
            {
                num++;
            }
        }

        return num < OVERLAP_RACKET_NUM;
        
    }



    //球が飛んでいく
    public void Shot()
    {
        ball.Shot();
        ballToss.TossEnd();

        // ShotDirection then moves the ball itself each frame, from its current position to the
        // hole.
        StartCoroutine(ShotDirection());
    }


    //どこの穴に飛んでいくかの演出
    IEnumerator ShotDirection()
    {

        Vector3 startPos = ball.transform.position;
        Vector3 endPos = gachaHoleTrans.position;

        float SPEED = 10.0f;

        // Flight time is distance divided by a fixed speed of 10 units per second; a ball 5 units
        // from the hole arrives in 0.5 seconds.
        float dirTime = (startPos - endPos).magnitude / SPEED;

        // The camera zoom runs in parallel and follows the ball position every frame.
        StartCoroutine(CameraZoom());

        float timer = 0;

        while(timer < dirTime)
        {
            float lerp = timer / dirTime;
            // Linear interpolation; timer advances after the yield, so the first frame draws the
            // start position.
            ball.transform.position = Vector3.Lerp(startPos, endPos, lerp);

            //穴に近づいて来たら、ラケットを見えなくする
            if(racket.gameObject.active == true && lerp > 0.3f)
            {
                // The racket is hidden once 30 percent of the path has been covered.
                racket.gameObject.SetActive(false);
            }
            

            yield return null;
            timer += Time.deltaTime;
        }

        // Snaps to the hole because the lerp on the last frame stays below 1.
        ball.transform.position = endPos;

        ball.Stop();

        //ガチャカプセル落とし

        yield return new WaitForSeconds(0.5f);
        
        int cnt = 0;
        // The do-while drops at least one capsule; with isFive it repeats until five are placed in
        // capsules[0..4], 0.5 seconds apart, each with a random prefab, a sideways jitter of up to
        // 0.02 and a random rotation.
        do
        {
            // Capsules are parented to this object, so destroying it destroys them too.
            capsules[cnt] = Instantiate(capsulePrefab[Random.Range(0,capsulePrefab.Count)], transform);
            Vector3 pos = capsuleCreateTrans.position;
            pos.x += Random.Range(-0.02f, 0.02f);
            capsules[cnt].transform.position = pos;
            capsules[cnt].transform.localScale = Vector3.one * 0.15f;
            capsules[cnt].transform.localEulerAngles = new Vector3(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360));

            //外枠の色を変える
            capsules[cnt].OutlineWorldSetting();
            cnt += 1;
            // The fall sound plays after this wait, so each sound follows its capsule by half a
            // second.
            yield return new WaitForSeconds(0.5f);
            //ガチャカプセルが出てきた時
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CAPSULE_FALL, false, 0, 1, 1, 0);
        } while (isFive && cnt < 5);
        
        // After the last capsule there is a 1.5 second pause, then the result path runs with kind
        // 1.
        yield return new WaitForSeconds(1.5f);

        //ガチャカプセルに当たったら
        HitCapsule(1, 1);
    }

    IEnumerator CameraZoom()
    {
        // Runs until both the position and the tilt have settled; the target follows the ball,
        // sitting 3.2 units behind it and 0.3 units below.
        bool endMoveFlg = false;
        bool endRotFlg = false;

        while (!endMoveFlg || !endRotFlg)
        {
            Vector3 ballPos = ball.transform.position;

            Vector3 cameraEndPos = ballPos;
            cameraEndPos.z -= 3.2f;
            cameraEndPos.y -= 0.3f;

            if (!endMoveFlg)
            {
                Vector3 cameraMove = cameraEndPos - camera3D.transform.position;
                cameraMove.y *= 0.5f;
                // Each frame covers 4 × deltaTime of the remaining gap, with the vertical gap
                // halved first, so the camera eases out; once this halved gap falls under 0.002
                // the camera snaps to the target.
                camera3D.transform.position += cameraMove * Time.deltaTime * 4;
                if (cameraMove.magnitude < 0.002f)
                {
                    camera3D.transform.position = cameraEndPos;
                    endMoveFlg = true;
                }
            }

            if (!endRotFlg)
            {
                Vector3 cameraRot = camera3D.transform.localEulerAngles;
                // Tilt shrinks by the factor (1 − 2 × deltaTime) each frame; starting from 28.5
                // degrees at 60 fps it loses about 3.3 percent per frame, and it snaps once below
                // 0.02 degrees.
                cameraRot.x -= (cameraRot.x * Time.deltaTime * 2);
                camera3D.transform.localEulerAngles = cameraRot;
                if (Mathf.Abs(cameraRot.x) < 0.02f)
                {
                    // Zeroes the whole local rotation, not only x.
                    camera3D.transform.localEulerAngles = Vector3.zero;
                    endRotFlg = true;
                }
            }

            yield return null;
        }
    }

    //カプセル当たった時
    public void HitCapsule(int _num,int _kind)
    {
        //リザルトへ
        StateType = STATE_TYPE.RESULT;
        // Switching to RESULT lets the start and retry methods run at once, although the result
        // panel appears only 1.3 seconds later in Fase2.
        ballToss.TossEnd();

        hitKindCapsule = _kind;

        // The five-pull kinds are overwritten with the fixed sequence 1 to 5 on every hit.
        hitKindCapsuleFive = new int[5] { 1, 2, 3, 4, 5 };
        // The coroutine is started by name, so renaming Fase2 breaks this call without a compile
        // error.
        StartCoroutine("Fase2");
    }

    public void SlowMotion()
    {
        // Places the camera 4 units above and 2 units behind the ball without changing its
        // rotation.
        Vector3 cameraPos = new Vector3(ball.transform.position.x, ball.transform.position.y+ 4.0f,ball.transform.position.z-2.0f);
        camera3D.transform.position = cameraPos;
    }
    //カプセル外れた時
    public void NohitCapsule()
    {
        camera3D.transform.localPosition = defaultCameraPos;
        camera3D.transform.localEulerAngles = defaultCameraRot;
    }

    //当たった時どうするか
    IEnumerator Fase2()
    {
        // Shows the result 1.3 seconds after HitCapsule and hides the racket.
        yield return new WaitForSeconds(1.3f);

        result.Show();
        racket.gameObject.SetActive(false);

    }
    private void GachaColorChange(bool _isFive)
    {
        // false selects the normal materials and true the five-pull ones; Init and the single-pull
        // methods pass false, and the five-pull methods pass true.
        deskRenderer.material = _isFive ? fiveDeskMat : normalDeskMat;
        trophyRenderer.material = _isFive ? fiveTrophyMat : normalTrophyMat;
    }
}
