/*
 * Shows one of five confirmation or notice panels over a shared frame and, on Yes, passes the
 * chosen action to the profile screen. Show turns the frame on at once and, 0.1 s later,
 * ShowInvoke grows the panel whose dialog index equals the enum value. Hide shrinks that panel,
 * drops the frame and re-enables profile input, and 0.3 s later every panel is deactivated.
 */
using UnityEngine;

/// <summary>
/// プロフィール編集の確認・お知らせダイアログ
/// </summary>
public class OnlineEditableDialog : MonoBehaviour
{
    public enum DIALOG_TYPE
    {
        EDITABLE_EDIT_NO,           // まだ編集できない
        EDITABLE_TEXT,              // 名前が正しくない
        EDITABLE_EDIT_FIRST_CHECK,  // この内容で登録するか
        EDITABLE_EDIT_CHECK,        // この内容で変更するか
        EDITABLE_DELETE,            // データを消すか
    }
    public DIALOG_TYPE dialogType;

    [SerializeField]
    private OnlineProfile onlineProfile;
    [SerializeField]
    private GameObject[] dialog;
    [SerializeField]
    private GameObject Frame;

    public void Show(DIALOG_TYPE type)
    {
        dialogType = type;

        Frame.SetActive(true);
        Invoke("ShowInvoke", 0.1f);
    }

    public void ShowInvoke()
    {
        // Zeroing x and y before activation keeps the panel from appearing at full size for a
        // frame; z is kept so only the 2D scale animates up to 1.
        dialog[(int)dialogType].transform.localScale = new Vector3(0.0f, 0.0f, dialog[(int)dialogType].transform.localScale.z);
        iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 1, "y", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog[(int)dialogType].SetActive(true);
    }

    /// <summary>
    /// はい：登録・変更・削除を行う
    /// </summary>
    public void ClickYes()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // While a request is in flight the click is ignored and the dialog stays open, so Yes
        // cannot start a second entry or delete.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        Hide();

        // dialogType is still readable after Hide; the two notice types, EDITABLE_EDIT_NO and
        // EDITABLE_TEXT, only close.
        if (dialogType == DIALOG_TYPE.EDITABLE_EDIT_FIRST_CHECK || dialogType == DIALOG_TYPE.EDITABLE_EDIT_CHECK)
        {
            onlineProfile.Entry();
        }
        else if (dialogType == DIALOG_TYPE.EDITABLE_DELETE)
        {
            onlineProfile.DeleteData();
        }
    }

    /// <summary>
    /// いいえ・閉じる
    /// </summary>
    public void ClickHide()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        Hide();
    }

    public void Hide()
    {
        iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 0, "y", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        Frame.SetActive(false);

        // プロフィール画面の入力を戻す
        onlineProfile.Interactable(true);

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
