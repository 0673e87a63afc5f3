/*
 * Runs the menu before a match: first the player-count panel, and, when coming back from racket
 * selection, the table panel. OnEnable reads the static desk-select flag once, shows one of the
 * two panels and puts LayerEnd on SceneManager's layer-close list. Every button handler first
 * checks that LayerEnd is still the newest close callback and that no start is under way. Choosing
 * a count goes to racket selection, choosing a table starts a native ad load whose callback opens
 * the main game, and going back leads to racket selection or the title.
 */
using UnityEngine;

public class Scene_MultiMenu : MonoBehaviour {

    // 選択した卓球台の保存キー
    public const string PREF_SETTING_COURT = "PREF_SETTING_COURT";

    // 対戦する人数（自分と相手）
    private const int MEMBER_NUM = 2;

    // 卓球台選択で開くか（ラケット選択から戻るときに設定される）
    private static bool deskSelectFlg = false;

    [SerializeField, Header("人数選択メニュー")]
    private GameObject memberSelectObj = null;

    [SerializeField, Header("卓球台選択")]
    private CourtSelectManager courtSelectManager = null;

    // 卓球台選択を表示しているか
    private bool isDeskSelect = false;

    // 開始が決まったら操作を受け付けない
    [HideInInspector]
    public bool isEndScene = false;

    /// <summary>
    /// 次にこのシーンを開くとき、卓球台選択で開くか
    /// </summary>
    /// <param name="_flg">true 卓球台選択 / false 人数選択</param>
    public static void SetDeskSelectFlg(bool _flg)
    {
        // Static, so the value outlives this object and is read by the next OnEnable of the menu.
        deskSelectFlg = _flg;
    }

    void OnEnable()
    {
        // The music is swapped for the menu music only on return from a match; arriving from any
        // other scene leaves the current music playing.
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MAIN_GAME) == true)
        {
            // BGM停止
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);

            // BGM再生
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, GameDataParams.BGM_VOLUME, 1.0f, 0.0f);
        }

        OpenLayer();
        AdManager.Instance.ShowFullScreen(0);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

        isEndScene = false;

        // フラグは一度だけ使う（タイトルから来たときは人数選択）
        isDeskSelect = deskSelectFlg;
        // Cleared right after reading, so it opens the table panel once: if racket selection sets
        // it true, this enable shows the table panel, and the next enable without a new call shows
        // the count panel.
        deskSelectFlg = false;

        memberSelectObj.SetActive(!isDeskSelect);
        courtSelectManager.gameObject.SetActive(isDeskSelect);
        if (isDeskSelect)
        {
            courtSelectManager.Init();
        }
    }

    /// <summary>
    /// Runs when SceneManager closes this layer, and the close type is not looked at; while the
    /// native ad is shown it does nothing.
    /// </summary>
    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // ネイティブ広告を表示中は戻らない
        if (AdManager.Instance.IsShowNativeAd(0) == false)
        {
            ReturnScene();
        }
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    //全レイヤ一番下レイヤーかどうか
    public bool IsActive()
    {
        // Delegate equality holds only while this object's LayerEnd is the newest close callback,
        // so input is ignored while a layer added later has its own callback on top.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

    /// <summary>
    /// 1人で遊ぶ（CPUと対戦）ボタンをクリックしたときの処理
    /// </summary>
    public void ClickVsCpuButton()
    {
        SelectMember(1);
    }

    /// <summary>
    /// 2人で遊ぶ（プレイヤー同士で対戦）ボタンをクリックしたときの処理
    /// </summary>
    public void ClickVsPlayerButton()
    {
        SelectMember(2);
    }

    /// <summary>
    /// 人数を保存してラケット選択へ
    /// </summary>
    /// <param name="_playerNum">プレイヤーの人数（残りはCPU）</param>
    private void SelectMember(int _playerNum)
    {
        if (this.IsActive() == false)
        {
            return;
        }
        if (isEndScene)
        {
            return;
        }

        // With MEMBER_NUM at 2, the CPU button stores 2 members, 1 player and 1 CPU, and the
        // two-player button stores 2 members, 2 players and 0 CPU.
        GameSaveData.SetMemberNum(MEMBER_NUM);
        GameSaveData.SetPlayerNum(_playerNum);
        GameSaveData.SetCpuNum(MEMBER_NUM - _playerNum);

        // ラケット選択シーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT, false);
        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 卓球台を決定したときの処理（CourtSelectManagerの決定ボタンから）
    /// </summary>
    /// <param name="_tableNo">卓球台の番号</param>
    public void ClickTableSelectButton(int _tableNo)
    {
        if (this.IsActive() == false)
        {
            return;
        }
        if (isEndScene)
        {
            return;
        }

        // 選択した卓球台を保存
        PlayerPrefs.SetInt(PREF_SETTING_COURT, _tableNo);
        GameSaveData.SetSelectDeskNo(_tableNo, true);

        // ネイティブ広告を表示して、読み込み完了したらメインゲームへ
        AdManager.Instance.ShowNativeAd(0, true);
        // StartCallBack moves to the main game only when the load is done; isEndScene, set just
        // after, makes every handler return meanwhile, so a second table tap cannot start another
        // load.
        AdManager.Instance.NativeLoadStart(StartCallBack);

        // 読み込み中は操作させない
        isEndScene = true;

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// スタート処理
    /// </summary>
    private void StartCallBack()
    {
        // メインゲームシーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT, false, 0.0f);
    }

    /// <summary>
    /// タイトルボタンをクリックしたときの処理
    /// </summary>
    public void ClickTitleButton()
    {
        if (this.IsActive() == false)
        {
            return;
        }
        if (isEndScene)
        {
            return;
        }

        // タイトルシーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 戻るボタンをクリックしたときの処理
    /// </summary>
    public void ClickReturnButton()
    {
        if (this.IsActive() == false)
        {
            return;
        }
        if (isEndScene)
        {
            return;
        }

        // 自シーンからの返却
        this.ReturnScene();

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// シーンを抜ける
    /// </summary>
    void ReturnScene()
    {
        // The destination follows the panel chosen in OnEnable: from the table panel it goes back
        // to racket selection, from the count panel to the title.
        if (isDeskSelect)
        {
            // 卓球台選択中はラケット選択へ
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT, false);
        }
        else
        {
            // 人数選択中はタイトルシーンへ
            SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
        }
    }
}
