/*
 * Runs the doubles type select menu. On enable it switches to the menu music after a main game,
 * registers LayerEnd as the current layer-close callback and shows a full-screen ad and a bottom
 * banner. Each click handler returns early unless IsActive finds that callback still current. The
 * layer close and the return and title buttons go to the title scene, and the racket button goes
 * to racket select.
 */
using UnityEngine;

public class Scene_DoublesTypeSelect : MonoBehaviour {

    private bool areaCreateFlg = false;

    private static float WAIT_TIME = 0.4f;
    private float waitTime = Scene_DoublesTypeSelect.WAIT_TIME;

    void OnEnable()
    {
        // The music is restarted only when the previous scene was the main game; from other scenes
        // it is left as it is.
        if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MAIN_GAME) == true)
        {
            // BGM停止
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);

            // BGM再生
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, GameDataParams.BGM_VOLUME, 1.0f, 0.0f);
        }

        // Registration is what IsActive compares against, so it has to happen before any click is
        // handled.
        OpenLayer();
        AdManager.Instance.ShowFullScreen(0);
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }


    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    //全レイヤ一番下レイヤーかどうか
    bool IsActive()
    {
        // Delegate equality matches on the target and the method, so this is true only while this
        // instance's LayerEnd is the current callback.
        return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd));
    }

    private void Start()
    {
        // Resets the z of the static vector shared through CalcManager.
        CalcManager.mCalcVector3.z = 0.0f;

        this.areaCreateFlg = true;
    }
    private void Update()
    {
        // 待機時間
        if (this.waitTime > 0.0f)
        {
            // Decreases once per frame until the value is zero or below.
            this.waitTime -= Time.deltaTime;
        }
           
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

        // タイトルシーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// ラケット選択ボタンをクリックしたときの処理
    /// </summary>
    public void ClickRacketSelectButton()
    {
        if (this.IsActive() == false)
        {
            return;
        }

        // ラケット選択シーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT, false);
        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// シーンを抜ける
    /// </summary>
    void ReturnScene()
    {
        // タイトルシーンへ
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);
    }


    /// <summary>
    /// スタートボタンをクリックしたときの処理
    /// </summary>
    public void ClickStartButton()
    {
        // Only plays the button sound; the scene stays the same.
        if (this.IsActive() == false)
        {
            return;
        }

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    /// <summary>
    /// 戻るボタンをクリックしたときの処理
    /// </summary>
    public void ClickReturnButton()
    {
        // Asks for the title scene first, then plays the sound.
        if (this.IsActive() == false)
        {
            return;
        }

        // 自シーンからの返却
        this.ReturnScene();

        // SE再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}
