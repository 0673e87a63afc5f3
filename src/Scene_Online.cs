/*
 * Drives the online screen. On start it begins the scene transition, requests server status and
 * shows an access dialog; the reply then picks either an error dialog or the first panel. Four
 * panels (profile, main, select and ranking) are switched by the To methods, each showing one
 * panel and hiding the rest over a duration. The back button is routed through a layer-close
 * callback registered in OnEnable. Leaving goes either to the title scene, or to the main game
 * after both players' rackets are stored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ネットワーク接続を行うシーン
public class Scene_Online : StateBaseClass
{

    /// <summary>
    /// PlayerPrefs keys; DEFINE_OPEN_RANKING set to 1 makes the screen open on the ranking panel.
    /// </summary>
    public const string DEFINE_FIRST_HELP_PROFILE = "DEFINE_FIRST_HELP_PROFILE";
    public const string DEFINE_FIRST_HELP_MAIN = "DEFINE_FIRST_HELP_MAIN";
    public const string DEFINE_FIRST_HELP_RANKING = "DEFINE_FIRST_HELP_RANKING";
    public const string DEFINE_OPEN_RANKING = "DEFINE_OPEN_RANKING";

    public enum STATE_TYPE
    {
        NONE = 0,
        PROFILE,
        MAIN,
        SELECT,
        RANKING,
        EDIT
    }
    /// <summary>
    /// StateType decides which help ClickHelp shows. ToStart sets both fields, and the To methods
    /// do not change them.
    /// </summary>
    public STATE_TYPE StateType = STATE_TYPE.NONE;
    public STATE_TYPE StateTypeBefore = STATE_TYPE.NONE;


    [SerializeField]
    private OnlineProfile onlineProfile;
    [SerializeField]
    private OnlineMain onlineMain;
    [SerializeField]
    private OnlineSelect onlineSelect;
    [SerializeField]
    private OnlineRanking onlineRanking;


    /// <summary>
    /// Both players' data; ToBattle reads the racket kind and colour from each.
    /// </summary>
    public OnlineUserData myData;
    public OnlineUserData rivalData;


    public OnlineAccessDialog accessDialog;
    public OnlineAccessFailedDialog accessFailedDialog;
    public OnlineBattleDialog battleDialog;
    public OnlinePointDialog pointDialog;
    public OnlineEditableDialog editableDialog;
    public OnlineHelpDialog helpDialog;
    public OnlineServerDialog serverDialog;
    public OnlineRankingDialog rankingDialog;

    public OnlineDebugAccessFailed debugFailed;

    // Use this for initialization
    void Start()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);

        // The callback runs when the time request answers. Each non-success result hides the
        // access dialog and shows a failure or server dialog; only the final else goes on to
        // ToStart.
        SingletonCustom<NiftyNetwork>.Instance.CallTime(delegate (NiftyNetwork.ReturnData _data)
        {

            //通信失敗失敗
            if (_data.result == NiftyNetwork.RESULT.ACCESS_FAILED)
            {
                Debug.Log("通信失敗");
                accessDialog.Hide();
                accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
                return;
            }

            //バージョンが古い
            else if (_data.result == NiftyNetwork.RESULT.OLD_VERSION)
            {
                Debug.Log("アップデートが必要");
                accessDialog.Hide();
                serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_VERSION, string.Empty);
                return;
            }

            //メッセージ表示
            else if (_data.result == NiftyNetwork.RESULT.SERVER_INFO)
            {
                Debug.Log("メッセージを表示:" + _data.serverData.message);
                accessDialog.Hide();
                serverDialog.Show(OnlineServerDialog.DIALOG_TYPE.SERVER_MESSAGE, _data.serverData.message);
                return;
            }

            //サーバーログイン禁止
            else if (_data.result == NiftyNetwork.RESULT.SERVER_STOP)
            {
                Debug.Log("ログインさせたくない");
                accessDialog.Hide();
                accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
            }

            //アップデートがない
            else
            {
                Debug.Log("通信成功");
                ToStart();
            }

        });

        // Shown after the request is issued; the failure branches of the callback hide it.
        accessDialog.Show();
        //バージョンや実績がたりていないと現されない様な処理
        OnlineUserData.DefaultOpenAchieve();

    }

    /// <summary>
    /// Each time the object is enabled, this registers the back-button handler, marks the selected
    /// mode as network play and shows the bottom banner.
    /// </summary>
    private void OnEnable()
    {
        OpenLayer();

        GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.NETWORK);

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

    }

    //戻るボタンが押されたらメソッド
    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        //通信中
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            // Back presses are ignored while a network request or a fade is running.
            return;
        }

        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }


        // The first active panel wins. Profile handles its own return, and select goes back to
        // profile. Main closes an open battle dialog, or else leaves for the title unless rival
        // search has ended. Ranking closes the daily ranking, or else returns to main when
        // DEFINE_OPEN_RANKING is 0 and to the title otherwise.
        if (onlineProfile.IsActive())
        {
            onlineProfile.ClickReturn();
        }

        else if (onlineSelect.IsActive())
        {
            ToProfile();
        }

        else if (onlineMain.IsActive())
        {
            if (!battleDialog.IsShowDialog())
            {
                if (!onlineMain.IsEndFindRival())
                {
                    ToTitle();
                }
            }
            else
            {
                battleDialog.Hide();
            }

        }
        else if (onlineRanking.IsActive())
        {

            if (!onlineRanking.IsActiveDailyRanking())
            {

                if (PlayerPrefs.GetInt(DEFINE_OPEN_RANKING, 0) == 0)
                {
                    ToMain();

                }
                else
                {
                    ToTitle();
                }
            }
            else
            {
                onlineRanking.CloseDailyRanking();
            }
        }
    }


    //戻るボタンの関数
    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(new SceneManager.LayerClose(LayerEnd));
    }

    //今開いているかどうか
    private bool IsActive()
    {
        // Delegate equality compares target and method, so a new LayerClose for LayerEnd equals
        // the registered one when this handler is on top.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() ==
                new SceneManager.LayerClose(LayerEnd);
    }

    //開始時の画面を決める
    public void ToStart()
    {
        // When the screen opens on ranking and there is no user id, the main panel logs in first
        // with its state set to RANKING; otherwise ranking shows at once. Without ranking, a
        // DEFINE_SIGN_UP value of 0 starts on the profile panel and any other value starts on
        // main. All of these paths pass 0 as the hide duration.
        if (PlayerPrefs.GetInt(DEFINE_OPEN_RANKING, 0) == 1)
        {
            StateType = STATE_TYPE.RANKING;
            StateTypeBefore = STATE_TYPE.RANKING;

            if (SingletonCustom<NiftyNetwork>.Instance.myData.userId == string.Empty)
            {
                onlineMain.StateType = OnlineMain.STATE_TYPE.RANKING;
                onlineMain.Login();
            }
            else
            {
                ToRanking(0f);
            }

        }
        else
        {
            if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
            {
                StateType = STATE_TYPE.PROFILE;
                StateTypeBefore = STATE_TYPE.PROFILE;
                ToProfile(0f);
            }
            else
            {
                StateType = STATE_TYPE.MAIN;
                StateTypeBefore = STATE_TYPE.MAIN;
                ToMain(0f);
            }
        }

    }

    /// <summary>
    /// Each To method shows one panel and hides the others with the given duration, 0.5 by default.
    /// ToEdit hides all four and shows none.
    /// </summary>
    public void ToProfile(float time = 0.5f)
    {
        onlineProfile.Show();
        onlineMain.Hide(time);
        onlineSelect.Hide(time);
        onlineRanking.Hide(time);
    }

    public void ToMain(float time = 0.5f)
    {
        onlineMain.Show();
        onlineProfile.Hide(time);
        onlineSelect.Hide(time);
        onlineRanking.Hide(time);
    }

    public void ToSelect(float time = 0.5f)
    {
        onlineSelect.Show();
        onlineProfile.Hide(time);
        onlineMain.Hide(time);
        onlineRanking.Hide(time);
    }

    public void ToRanking(float time = 0.5f)
    {
        onlineRanking.Show();
        onlineSelect.Hide(time);
        onlineProfile.Hide(time);
        onlineMain.Hide(time);
    }

    public void ToEdit(float time = 0.5f)
    {

        onlineRanking.Hide(time);
        onlineSelect.Hide(time);
        onlineProfile.Hide(time);
        onlineMain.Hide(time);
    }

    /// <summary>
    /// Ignored during a request or fade. The panels get 0.5 seconds to hide, and the title load
    /// starts after 0.4 seconds through Invoke by method name. The banner is hidden at once.
    /// </summary>
    public void ToTitle()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        onlineSelect.Hide(0.5f);
        onlineProfile.Hide(0.5f);
        onlineMain.Hide(0.5f);


        Invoke("InvkeToTitle", 0.4f);

        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

    }

    private void InvkeToTitle()
    {
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);

    }

    /// <summary>
    /// Ignored during a request or fade. Sets one human player, the total member count as players
    /// plus CPUs and random characters. It then sets the racket kind and colour for slot 0 from
    /// myData and slot 1 from rivalData before loading the main game.
    /// </summary>
    public void ToBattle()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        // プレイヤーの人数をセット
        GameSaveData.SetPlayerNum(1);

        // 全員の人数をセット
        GameSaveData.SetMemberNum(GameSaveData.GetPlayerNum(false) + GameSaveData.GetCpuNum());

        // キャラをランダムに決める
        SingletonCustom<CharacterManager>.Instance.SetRandomChara();

        // ラケットをセット
        GameSaveData.SetSelectRacketNo(myData.kindPen, (GameSaveData.RACKET_COLOR_TYPE)myData.penColor, 0);
        GameSaveData.SetSelectRacketNo(rivalData.kindPen, (GameSaveData.RACKET_COLOR_TYPE)rivalData.penColor, 1);



        // シーンを遷移
        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
    }

    /// <summary>
    /// Static, so the recorded stages are shared by every instance and outlive any one of them;
    /// each entry is an {area, hole} pair.
    /// </summary>
    static List<int[]> saveSelectStage = new List<int[]>();

    //同じステージが選ばれていたか
    private bool IsSameCountFive(int _areaNo, int _holeNo)
    {
        // Returns true when any stored pair matches both area and hole; an empty list gives false.
        for (int i = 0; i < saveSelectStage.Count; i++)
        {
            // 2つが一致していたら返す
            if (saveSelectStage[i][0] == _areaNo &&
                saveSelectStage[i][1] == _holeNo)
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Help follows StateType: profile and select both show the profile help, and only profile
    /// disables the profile panel while the help is open.
    /// </summary>
    public void ClickHelp()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (StateType == STATE_TYPE.PROFILE)
        {
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
            onlineProfile.Interactable(false);
        }
        if (StateType == STATE_TYPE.MAIN)
        {

            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_MAIN);
        }
        if (StateType == STATE_TYPE.RANKING)
        {
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_RANKING);
        }
        if (StateType == STATE_TYPE.SELECT)
        {
            helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);
        }
    }
}
