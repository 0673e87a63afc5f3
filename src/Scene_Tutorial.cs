/*
 * Sets up the tutorial screen each time its object is enabled. It registers a layer-close
 * callback, shows a bottom banner ad, keeps the main game BGM running, records TUTORIAL as the
 * selected game mode and then initializes TutorialManager.
 */
using UnityEngine;

/// <summary>
/// チュートリアル画面
/// </summary>
public class Scene_Tutorial : MonoBehaviour
{
    /// <summary>
    /// オブジェクトアクティブ時
    /// </summary>
    void OnEnable()
    {
        OpenLayer();
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

        // The BGM is restarted only when MAIN_GAME is not already playing, so coming back to this
        // screen leaves a running track alone.
        if (!SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MAIN_GAME))
        {
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MAIN_GAME, true, 0F, GameDataParams.BGM_VOLUME);
        }

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL);

        SingletonCustom<TutorialManager>.Instance.Init();
    }

    #region LAYER
    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    bool IsActive()
    {
        // Delegate equality compares target and method, so this is true only while the current
        // layer's close callback is this instance's LayerEnd.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd);
    }
    #endregion

    void ReturnScene()
    {

    }
}
