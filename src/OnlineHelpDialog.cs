/*
 * Shows one of three help panels over a shared frame with the same timing as the other online
 * dialogs: the frame appears at once, the panel indexed by the enum value grows in after 0.1 s,
 * and every panel is deactivated 0.3 s after Hide starts its 0.2 s shrink. showFlg stays true
 * while help is open, and the main screen reads it to block its buttons.
 */
using UnityEngine;

/// <summary>
/// オンラインモードのヘルプダイアログ（プロフィール・メイン・ランキング）
/// </summary>
public class OnlineHelpDialog : MonoBehaviour
{
    public enum DIALOG_TYPE
    {
        HELP_PROFILE,
        HELP_MAIN,
        HELP_RANKING,
    }
    public DIALOG_TYPE dialogType;

    // 表示中
    public bool showFlg;

    [SerializeField]
    private Scene_Online sceneOnline;
    [SerializeField]
    private OnlineProfile onlineProfile;
    [SerializeField]
    private GameObject[] dialog;
    [SerializeField]
    private GameObject Frame;

    public void Show(DIALOG_TYPE type)
    {
        dialogType = type;
        showFlg = true;

        Frame.SetActive(true);
        Invoke("ShowInvoke", 0.1f);
    }

    public void ShowInvoke()
    {
        dialog[(int)dialogType].transform.localScale = new Vector3(0.0f, 0.0f, dialog[(int)dialogType].transform.localScale.z);
        iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 1, "y", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog[(int)dialogType].SetActive(true);
    }

    public void ClickHide()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        Hide();
    }

    public void Hide()
    {
        iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 0, "y", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        Frame.SetActive(false);
        // showFlg drops as soon as the close starts, so the main screen's buttons respond again
        // during the 0.3 s shrink.
        showFlg = false;

        // プロフィール画面の入力を戻す
        if (sceneOnline.StateType == Scene_Online.STATE_TYPE.PROFILE)
        {
            onlineProfile.Interactable(true);
        }

        Invoke("HideInvoke", 0.3f);
    }

    public void HideInvoke()
    {
        for (int i = 0; i < dialog.Length; i++)
        {
            dialog[i].SetActive(false);
        }
    }
}
