/*
 * Prepares the main game each time its object is enabled. It registers a layer-close callback,
 * shows the bottom banner, and then runs the one-time Init calls on CAC.LM, MFM, MRM and MGM in
 * that order, guarded by isInit. It calls CAC.MGM.StartSettings on every enable. Each frame,
 * Update forwards to MRM.UpdateMethod, and when another layer closes, LayerEnd handles it as a
 * pause press.
 */
using UnityEngine;

/// <summary>
/// メインゲームのシーンスクリプト
/// ゲーム自体の制御ではなく初期化・下準備が主要
/// </summary>
public class Scene_MainGame : MonoBehaviourExtension
{
    /// <summary>初期化が済んでるか </summary>
    private bool isInit = false;

    //登場時の処理
    private void OnEnable()
    {
        OpenLayer();

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

        //初期化とか
        if (!isInit)
        {
            //最初のみ行う初期化
            CAC.LM.Init();
            CAC.MFM.Init();
            CAC.MRM.Init();
            CAC.MGM.Init();

            isInit = true;
        }

        //テキストカウントや開始判定の初期化（何回でも行う）
        CAC.MGM.StartSettings();
    }

    //終了時の処理
    private void OnDisable()
    {

        if (SingletonCustom<AudioManager>.Instance != null)
        {
            SingletonCustom<AudioManager>.Instance.SeStop(AudioManager.SE_INDEX.MAX_GAUGE);
        }

    }

    /// <summary>
    /// ほかのレイヤーが閉じられたら
    /// </summary>
    /// <param name="_closeType">どのように閉じられたか</param>
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        ReturnScene();
    }

    /// <summary>
    /// レイヤーを追加
    /// </summary>
    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    /// <summary>
    /// このレイヤーが一番上にあるかチェック
    /// </summary>
    private bool IsActive()
    {
        // Delegates compare equal by target and method, so this is true only when this instance's
        // LayerEnd is the current close callback.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(LayerEnd);
    }

    /// <summary>
    /// シーンを元に戻す（ここではポーズを押したことにする）
    /// </summary>
    private void ReturnScene()
    {
        SingletonCustom<LayoutManager>.Instance.ClickPause();
    }


    public void Update()
    {
        CAC.MRM.UpdateMethod();
    }
}
