/*
 * Coordinates the ball, the racket array and the super gauges for a match between two rackets
 * indexed 0 and 1. Init loads the racket list prefab and initializes the ball and every gauge, and
 * UpdateMethod forwards only to ball.UpdateMethod. StartSettings makes racket
 * MAIN_PLAYER_RACKET_NO, which keeps its default of 0, serve first. SetServeSetting or
 * OneMoreServeSetting then resets every racket, places the server and the opposite receiver, and
 * prepares the ball, while NextServePlayer flips the server between 0 and 1. OnReceive marks which
 * racket may receive next, and the gauge methods forward to SuperGauge entries by index.
 */
using UnityEngine;

/// <summary>
/// マイン操作ラケット管理クラス
/// </summary>
public class MainRacketManager : SingletonCustom<MainRacketManager>
{
    #region 宣言

    /// <summary>メインプレイヤーラケットのラケット番号 </summary>
    public readonly int MAIN_PLAYER_RACKET_NO;
    /// <summary>CPUラケットのラケット番号 </summary>
    public readonly int CPU_RACKET_NO = 1;

    [SerializeField, Header("ボール")]
    private Ball ball;
    [SerializeField, Header("ラケット配列")]
    private MainRacket[] arrayRacket;
    [SerializeField, Header("ラケット生成アンカー")]
    private Transform[] racketCreateAnchor;
    /// <summary>
    /// Filled by Init, and also by RLM, which loads the prefab from Resources again whenever this
    /// is still null.
    /// </summary>
    private RacketListManager racket_list_manager;
    [SerializeField, Header("スーパーゲージ")]
    private SuperGauge[] superGauge;

    /// <summary>
    /// サーブラケット番号
    /// </summary>
    private int serveRacketNo;

    private GameObject instanceEffectYourServe;

    #endregion

    //プロパティ
    public Ball Ball
    {
        get { return ball; }
    }
    public MainRacket[] ArrayRacket
    {
        get { return arrayRacket; }
    }
    public MainRacket ServeRacket
    {
        get { return arrayRacket[ServeRacketNo]; }
    }

    /// <summary>
    /// Returns the first racket whose IsReceiveEnable flag is set, which after OnReceive is the
    /// racket opposite the last hitter; if no flag is set, racket 0 is returned.
    /// </summary>
    public MainRacket ReceiverRacket
    {
        get {
            int max = CAC.MRM.ArrayRacket.Length;
            for (int i = 0; i < max; i++)
            {
                if (arrayRacket[i].IsReceiveEnable)
                    return arrayRacket[i];
            }
            return arrayRacket[0];
        }
    }
    public Transform[] RacketCreateAnchor
    {
        get { return racketCreateAnchor; }
    }
    public RacketListManager RLM
    {
        get
        {//たまに取得できないときがあるので、勝手に取得するように変更
            if (racket_list_manager == null)
                racket_list_manager = (Resources.Load(ResourceName.RACKET_LIST_MANAGER) as GameObject).GetComponent<RacketListManager>();

            return racket_list_manager;
        }
    }
    public SuperGauge[] SuperGaugeList
    {
        get { return superGauge; }
    }

    public int ServeRacketNo
    {
        get { return serveRacketNo; }
    }


    public void Init()
    {
        racket_list_manager = (Resources.Load(ResourceName.RACKET_LIST_MANAGER) as GameObject).GetComponent<RacketListManager>();
        ball.Init();

        for (int i = 0; i < superGauge.Length; i++)
        {
            superGauge[i].Init();
        }
    }

    public void UpdateMethod()
    {
        ball.UpdateMethod();
    }

    /// <summary>
    /// スタート時の設定をする
    /// </summary>
    public void StartSettings()
    {
        serveRacketNo = MAIN_PLAYER_RACKET_NO;
    }

    /// <summary>
    /// サーブ時の設定をする
    /// </summary>
    /// <param name="_totalPoint">ゲーム中の合計得点</param>
    public void SetServeSetting(int _totalPoint, bool isWait)
    {
        Physics.gravity = GameDataParams.BASE_GRAVITY;

        for (int i = 0; i < arrayRacket.Length; i++)
        {
            arrayRacket[i].StartSettings(false);
        }
        // The serve side alternates with the point total: a total of 3 gives 3 % 2 = 1 and a total
        // of 4 gives 0, cast to Racket.ServePosType. The receiver index is 1 - server, so with
        // server 1 racket 0 receives; this indexing assumes exactly two rackets.
        arrayRacket[ServeRacketNo].SetServe((Racket.ServePosType)(_totalPoint % 2), false);
        arrayRacket[1 - ServeRacketNo].SetReceiver(arrayRacket[ServeRacketNo].ServePos);

        ball.SetServeSetting(true);
        ball.DisableTrail();

        CAC.MFM.UpdateCameraPos(true);

        // The serve effect is spawned only in MULTI mode without a CPU battle, when isWait is
        // false and no earlier instance is alive. It is rotated 180 degrees about Z when
        // ServeRacketNo equals CPU_RACKET_NO (1).
        if (
            GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI)
            && CAC.MGM.IsMultiCpuBattle == false
            && isWait == false
            && instanceEffectYourServe == null
            )
        {
            instanceEffectYourServe = Instantiate(Resources.Load("EffectYourServe"), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect) as GameObject;

            if (ServeRacketNo == CPU_RACKET_NO)
                instanceEffectYourServe.transform.SetEulerAnglesZ(180.0f);
        }
    }

    /// <summary>
    /// もう1回サーブ時の設定をする
    /// </summary>
    public void OneMoreServeSetting(bool _let = false)
    {
        Physics.gravity = GameDataParams.BASE_GRAVITY;

        for (int i = 0; i < arrayRacket.Length; i++)
        {
            arrayRacket[i].StartSettings(true);
        }
        arrayRacket[ServeRacketNo].SetServe(Racket.ServePosType.MAX, true);
        arrayRacket[1 - ServeRacketNo].SetReceiver(arrayRacket[ServeRacketNo].ServePos);

        // The ball gets the true serve setting only for a let while the ball still reports
        // IsFirstServe; every other retry passes false.
        ball.SetServeSetting(_let && CAC.MRM.ball.IsFirstServe);
        ball.DisableTrail();
    }

    /// <summary>
    /// 次にサーブをするプレーヤー番号へ移行する
    /// </summary>
    public void NextServePlayer()
    {
        serveRacketNo = 1 - serveRacketNo;
    }

    /// <summary>
    /// レシーブポジションになったときの処理
    /// </summary>
    /// <param name="_racket_no">レシーブしたラケット番号</param>
    public void OnReceive(int _racket_no)
    {
        // While a point is being counted the call is ignored, so the receive flags and the trail
        // colour stay unchanged.
        if (CAC.MGM.IsPointCnt)
        {
            return;
        }

        //レシーブ可能時の着地判定を作る
        for (int i = 0; i < arrayRacket.Length; i++)
        {
            // Every racket except the one passed in becomes receive-enabled: with racket 0 passed,
            // racket 1 is enabled, and ReceiverRacket then returns it.
            arrayRacket[i].IsReceiveEnable = (i == _racket_no) ? false : true;
        }

        ball.ChangeTrailColor(_racket_no);
    }

    /// <summary>
    /// A _no of -1 resets every gauge; any other value resets that gauge only and must be a valid
    /// index. The MAX_GAUGE sound stops only if no gauge is still full, so resetting gauge 0 while
    /// gauge 1 is full keeps it playing.
    /// </summary>
    public void ResetSuperGauge(int _no = -1)
    {
        if (_no == -1)
        {
            for (int i = 0; i < superGauge.Length; i++)
            {
                superGauge[i].ResetGauge();
            }
        }
        else
        {
            superGauge[_no].ResetGauge();
        }

        bool isStop = true;

        for (int i = 0; i < superGauge.Length; i++)
        {
            if (superGauge[i].IsGaugeMax() == true)
            {
                isStop = false;
                break;
            }
        }

        if (isStop == true)
        {
            SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.MAX_GAUGE);
        }
    }

    public void AddSuperGauge(int _no, float _value, bool _setting = false)
    {
        superGauge[_no].AddGauge(_value, _setting);
    }

    public bool IsSuperGaugeMax(int _no)
    {
        return superGauge[_no].IsGaugeMax();
    }

    public bool IsUseSuperShot(int _no)
    {
        return superGauge[_no].IsUseSuperShot;
    }

    public void SetSuperGaugePos(GameSaveData.MainGameMode _mode)
    {
    }

}
