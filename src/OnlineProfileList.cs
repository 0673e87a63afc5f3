/*
 * A pop-up picker for one profile field, chosen by a LIST_TYPE index. Show checks whether the
 * field may be edited, fills the list through OnlineSetProfileList, scrolls it so the current
 * choice is in view, and opens the dialog with a horizontal scale tween. ClickList writes the
 * picked row back through the matching OnlineProfileUser setter and then calls Hide. Hide shrinks
 * the dialog and, 0.3 s later, destroys this whole object. The sceneOnline, onlineProfile and
 * onlineProfileUser fields must be set before Show, as OnlineProfileUser.ShowList does right after
 * instantiating.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineProfileList : MonoBehaviour
{
    [SerializeField]
    public Scene_Online        sceneOnline;
    public OnlineProfile       onlineProfile;
    public OnlineProfileUser   onlineProfileUser;
    [SerializeField]
    public ScrollRect          scrollRect;
    [SerializeField]
    private GameObject         dialog;
    [SerializeField]
    private GameObject         Frame;
    [SerializeField]
    private OnlineSetProfileList   profileList;
    [SerializeField]
    private Text                   titleText;

    /// <summary>
    /// Indexed by the same int passed to Show, so the order must match LIST_TYPE; an index of five
    /// or more throws when the title is set.
    /// </summary>
    private string[] titleList = new string[]{
        "出身地を選んでください",
        "部活を選んでください",
        "好きな教科を選んでください",
        "作戦を選んでください",
        "助詞を選んでください"
    };

    public Color[]             ProfileColor;
    public LIST_TYPE     StateType;

    /// <summary>
    /// The int values are the button indexes passed to Show and the positions in titleList, so the
    /// declared order matters.
    /// </summary>
    public enum LIST_TYPE
    {
        ADDRESS = 0,
        CLUB,
        SUBJECT,
        TACTICS,
        ACHIEVELINK
    };

    // Use this for initialization
    private void Start()
    {
    }

    public void Show(int index)
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);
        onlineProfile.Interactable(false);
        StateType = (LIST_TYPE)index;

        // Address, club and subject need GetEditOkFlg to allow editing; tactics and the achieve
        // link pass this check in every case.
        if (StateType != LIST_TYPE.TACTICS &&
            StateType != LIST_TYPE.ACHIEVELINK &&
            onlineProfile.GetEditOkFlg() == false)
        {
            sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_NO);
            return;
        }

        
        Frame.SetActive(true);

        titleText.text = titleList[index];
        profileList.SetListType((LIST_TYPE)index, onlineProfileUser);
        
        dialog.transform.localScale = new Vector3(0.0f, dialog.transform.localScale.y, dialog.transform.localScale.z);
        // The x scale tweens from 0 up to 0.5, not 1, over 0.2 s.
        iTween.ScaleTo(dialog, iTween.Hash("x", 0.5f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog.SetActive(true);

        int select = 0;
        int max = 0;

        //選択中アイテム角に移動
        if (StateType == LIST_TYPE.ADDRESS)
        {
            select = onlineProfileUser.address;
            max = OnlineUserData.AddressList.Length;
        }
        if (StateType == LIST_TYPE.CLUB)
        {
            // Gives the first index whose text equals the current club's text, which is club
            // itself unless ClubList holds duplicate strings.
            select = System.Array.IndexOf(OnlineUserData.ClubList, OnlineUserData.ClubList[onlineProfileUser.club]);
            max = OnlineUserData.ClubList.Length;
        }
        if (StateType == LIST_TYPE.SUBJECT)
        {
            select = onlineProfileUser.subject;
            max = OnlineUserData.SubjectList.Length;
        }
        if (StateType == LIST_TYPE.TACTICS)
        {
            select = onlineProfileUser.tactics;
            max = OnlineUserData.TacticsList.Length;
        }
        if (StateType == LIST_TYPE.ACHIEVELINK)
        {
            select = onlineProfileUser.achievelink;
            max = OnlineUserData.AchiveLinkList.Length;
        }

        // Each row is 80 units. For example, select 3 of 20 gives 320, which is under both limits,
        // so it stays 320. Select 19 of 20 gives 1600, which is clamped to 80*20-710 = 890 and
        // then, being past 710, becomes 1245.
        var SelectPos = 80f * select + 80f;
        var SelectMaxPos = (80 * max) - 710f;
        
        if(SelectPos > SelectMaxPos)
        {
            SelectPos = SelectMaxPos;

        }

        if(SelectPos > 710)
        {
            SelectPos = SelectPos + 355;
        }

        profileList.transform.localPosition = new UnityEngine.Vector3(profileList.transform.localPosition.x, SelectPos, profileList.transform.localPosition.z);
        Debug.Log("profileList.transform.localPosition" + profileList.transform.localPosition);
    }

    private void ShowInvoke()
    {
        dialog.transform.localScale = new Vector3(0.0f, dialog.transform.localScale.y, dialog.transform.localScale.z);
        iTween.ScaleTo(dialog, iTween.Hash("x", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog.SetActive(true);
    }

    public void Hide()
    {
        // seInterval is counted down in OnlineProfileUser.Update, so the close sound plays at most
        // once per 0.2 s.
        if (onlineProfileUser.seInterval <= 0.0f)
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);
            onlineProfileUser.seInterval = 0.2f;
        }
        iTween.ScaleTo(dialog, iTween.Hash("x", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        Frame.SetActive(false);
        // The 0.3 s delay lets the 0.2 s shrink tween finish before HideInvoke deactivates the
        // dialog and destroys the picker.
        Invoke("HideInvoke", 0.3f);
    }
    public void HideInvoke()
    {
        dialog.SetActive(false);
        onlineProfile.Interactable(true);
        // The picker removes itself, so every Show needs a freshly instantiated copy.
        Destroy(gameObject);

    }

    /// <summary>
    /// index is the row position in the list. Each setter falls back to 0 when the index is at or
    /// past the end of its table.
    /// </summary>
    public void ClickList(int index)
    {
        if (StateType == LIST_TYPE.ADDRESS)
        {
            onlineProfileUser.SetAddrress(index);

        }
        if (StateType == LIST_TYPE.CLUB)
        {
            onlineProfileUser.SetClub(index);

        }
        if (StateType == LIST_TYPE.SUBJECT)
        {
            onlineProfileUser.SetSubject(index);

        }
        if (StateType == LIST_TYPE.TACTICS)
        {
            onlineProfileUser.SetTactics(index);

        }
        if (StateType == LIST_TYPE.ACHIEVELINK)
        {
            onlineProfileUser.SetAchieveLink(index);

        }

        Hide();
    }
}
