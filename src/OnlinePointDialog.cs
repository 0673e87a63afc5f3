/*
 * Shows a dialog with the player's saved point balance and lets them spend 100 points on a battle,
 * or offers a way to earn points when they have too few. Show turns the backdrop frame on at once
 * and pops the dialog in after 0.1 s. Hide shrinks the dialog, drops the frame at once,
 * deactivates the dialog after the shrink finishes and returns onlineMain to state NONE. A
 * rewarded video path adds 100 points on success and restarts the menu music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using System;

public class OnlinePointDialog : MonoBehaviour
{
    [SerializeField]
    OnlineMain onlineMain;
    [SerializeField]
    GameObject dialog;

    [SerializeField]
    Text pointText;

    [SerializeField]
    GameObject Frame;

    // Start is called before the first frame update
    void Start()
    {
        // Both start hidden, and only Show reveals them.
        dialog.SetActive(false);
        Frame.SetActive(false);
    }

    public void Show()
    {
        Frame.SetActive(true);

        Invoke("ShowInvoke", 0.1f);

        pointText.text = "" + GameSaveData.GetHavePoint();
    }

    public void ShowInvoke()
    {
        // The scale starts at zero in x and y so the tween grows the dialog from nothing; z is
        // kept as it is.
        dialog.transform.localScale =
            new Vector3(0, 0, dialog.transform.localScale.z);

        iTween.ScaleTo(
            dialog,
            iTween.Hash(
                "x", 1,
                "y", 1,
                "time", 0.2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );
        dialog.SetActive(true);
    }
    public void ClickHide()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(
                 AudioManager.SE_INDEX.BUTTON_COMMON
                , false, 0, 1, 1, 0
                );

        Hide();
    }

    public void Hide()
    {
        iTween.ScaleTo(
            dialog,
            iTween.Hash(
                "x", 0,
                "y", 0,
                "time", 0.2f,
                "islocal", true,
                "easetype", iTween.EaseType.easeOutQuad
            )
        );

        Frame.SetActive(false);
        // The 0.3 s delay outlasts the 0.2 s shrink, so the dialog is deactivated only after it
        // has shrunk.
        Invoke("HideInvoke", 0.3f);

        onlineMain.StateType = OnlineMain.STATE_TYPE.NONE;
    }

    public void HideInvoke()
    {
        dialog.SetActive(false);
    }

    void ClickPoint()
    {
        // A battle costs 100 points; with fewer, this dialog closes and a prompt offers free
        // points through ClickPoingGet.
        if (GameSaveData.GetHavePoint() < 100) {
            SingletonCustom<AudioManager>.Instance.SePlay(
                 AudioManager.SE_INDEX.BUTTON_COMMON
                , false, 0, 1, 1, 0
                );

            this.Hide();
           
            SingletonCustom<DM>.Instance.OpenDialog(
               DM.PARAM_LIST.DIALOG_TEXT, "ポイントが足りません" + Environment.NewLine + "無料でポイントを" + Environment.NewLine + "獲得しますか？"
              
               ,DM.PARAM_LIST.CALL_BACK ,DM.List(
                                                     new System.Action(this.ClickPoingGet),
                                                     null
                                                     )
             );
        } else { 
            SingletonCustom<AudioManager>.Instance.SePlay(
                 AudioManager.SE_INDEX.BUTTON_COMMON
                , false, 0, 1, 1, 0
                );
            // The points are deducted and the label refreshed before the day's battle count is
            // reduced and a rival search starts.
            GameSaveData.ReduceHavePoint(100, true);

            pointText.text = "" + GameSaveData.GetHavePoint();

            onlineMain.MinusDayBattleNum();
            onlineMain.FindRival();

            this.Hide();
        }
    }

    public void ClickPoingGet()
    {
        // Clicks that arrive during a scene fade are ignored.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg() == true) return;

        SingletonCustom<PointGetManager>.Instance.OpenDialog();

        SingletonCustom<AudioManager>.Instance.SePlay(
        AudioManager.SE_INDEX.BUTTON_COMMON
        , false, 0, 1, 1, 0
        );
    }
    void PlayVideoAd()
    {
        // The music stops before the video plays, and CompleteVideoAd restarts it.
        SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
        AdManager.Instance.PlayVideoAds(
            this.CompleteVideoAd,
            false
        );
    }

    //動画再生完了通知
    void CompleteVideoAd(bool _success)
    {
        if (_success)
        {
            GameSaveData.AddHavePoint(100, true);
            pointText.text = "" + GameSaveData.GetHavePoint();

            SingletonCustom<PointGetProduction>.Instance.Start(100, false, null,0,true);
        }
        else
        {
          
        }
        // If sound is on, the menu music resumes whether or not the video succeeded.
        if (SingletonCustom<AudioManager>.Instance.IsSound())
        {
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.ONLINE_MENU, true, 0.0f, GameDataParams.BGM_VOLUME, 1.0f, 0.0f);
        }
    }

    void ClickDebug()
    {
     
    }
}
