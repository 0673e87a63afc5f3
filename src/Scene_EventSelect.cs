/*
 * Runs the event select menu. On enable it starts the menu music unless it is already playing,
 * registers LayerEnd as the current layer-close callback, shows ads and fills in the tournament
 * status. Event buttons switch the game mode and scene, and they act only while IsActive finds
 * this scene's callback current. The return button and the layer close both go to the title scene.
 */
using UnityEngine;

public class Scene_EventSelect : MonoBehaviour
{
    [SerializeField, Header("トーナメント情報")]
    private GameObject[] tournamentDataObj;

    [SerializeField, Header("情報テキスト")]
    private TMPro.TextMeshPro[] jointText;

    void OnEnable()
    {
        // BGM処理
        if (SingletonCustom<AudioManager>.Instance.IsBgmPlaying(AudioManager.BGM_INDEX.MENU) == false)
        {
            // BGM停止(タイトルからページ推移時にはタイトルBGM停止)
            SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
            // BGM再生
            SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, GameDataParams.BGM_VOLUME, 1.0f, 0.0f);
        }

        // IsActive depends on this registration, so it must happen before any button is used.
        this.OpenLayer();

        // 広告表示
        AdManager.Instance.ShowFullScreen(0);

        // 日付情報を更新
        this.ShowTournamentData();

        // バナー表示
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM);
    }

    void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        this.ReturnScene();
    }

    void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(this.LayerEnd);
    }

    //全レイヤ一番下レイヤーかどうか
    bool IsActive()
    {
        // A new delegate for this instance's LayerEnd equals the registered one, because C#
        // compares target and method.
        return (SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose(this.LayerEnd));
    }


    /// <summary>
    /// 日付情報を表示
    /// </summary>
    void ShowTournamentData()
    {
        // Three cases, checked in order. If the player has joined, or a tournament is open (the
        // check does not return MAX), text 0 and object 0 are shown. Otherwise text 1 gets the
        // days until the next opening, taken from the network singleton's clock, and object 1 is
        // shown.
        if (GameSaveData.IsTournamentPt() == true)
        {
            this.jointText[0].text = "参加中";
            this.tournamentDataObj[0].SetActive(true);
            this.tournamentDataObj[1].SetActive(false);
        }
        else if(GameSaveData.CheckNeedTournamentOpponent(SingletonCustom<NiftyNetwork>.Instance.GetClock()) != GameSaveData.TournamentType.MAX)
        {
            this.jointText[0].text = "開催中";
            this.tournamentDataObj[0].SetActive(true);
            this.tournamentDataObj[1].SetActive(false);
        }
        else
        {
            this.jointText[1].text = "開催まであと " + GameSaveData.CheckNextTournamentOpenDays(SingletonCustom<NiftyNetwork>.Instance.GetClock()) + " 日";
            this.tournamentDataObj[0].SetActive(false);
            this.tournamentDataObj[1].SetActive(true);
        }

    }

    /// <summary>
    /// イベントボタン処理
    /// </summary>
    /// <param name="_eventNo"></param>
    public void ClickEventBtn(int _eventNo)
    {
        if (this.IsActive() == false)
        {
            return;
        }

        switch (_eventNo)
        {
            case 0:
                // Resets the stored ranking value to 0 before the online battle scene opens.
                PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 0);
                // エキシビションモードに変更
                GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.NETWORK);
                // 対戦一覧シーンに
                SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
                break;
            case 1:
                // An unset value counts as 0, so until the sign-up value is stored the button only
                // shows the prompt and the scene does not change.
                if(PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
                {
                    SingletonCustom<DM>.Instance.OpenDialog
                    (
                        DM.PARAM_LIST.DIALOG_TEXT, "全国遠征でプロフィールを" + System.Environment.NewLine + "設定してください"
                    );
                }
                else
                {
                    // トーナメントモードに変更
                    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
                    // 全国遠征シーンに
                    SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT);
                }
                break;
            // Any other number changes nothing, but the button sound below still plays.
            default:
                break;
        }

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
    /// 戻るボタンをクリックしたときの処理
    /// </summary>
    public void ClickReturnBtn()
    {
        // Ignored unless this scene's close callback is current.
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
