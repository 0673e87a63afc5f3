/*
 * Holds the player's editable online profile both as fields and as UI text, and copies it into
 * sceneOnline.myData. Indexed fields (subject, club, address, tactics, two achievements, achieve
 * link) are displayed by looking them up in the OnlineUserData tables. Each setter, and
 * CommitInvoke, resets an index at or past the table end to 0. Callers store values with the Set
 * methods and then call Commit, which builds the pen preview and, 0.1 s later, pushes the stored
 * values into the widgets. SetMyData reads name, gender and age back from the widgets. ShowList
 * and ShowAchieveList spawn picker dialogs that write back through the setters.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;

public class OnlineProfileUser : MonoBehaviour
{
    [SerializeField]
    private OnlineProfile                onlineProfile;
    [SerializeField]
    private InputField                   textName;
    [SerializeField]
    private Toggle                       toggleBoy;
    [SerializeField]
    private Toggle                       toggleGirl;
    [SerializeField]
    private InputField                   textAge;
    [SerializeField]
    private Text                         textSubject;
    [SerializeField]
    private Text                         textClub;
    [SerializeField]
    private Text                         textAddress;
    [SerializeField]
    private Text                         textTactics;
    [SerializeField]
    private Text                         textAchieve1;
    [SerializeField]
    private Text                         textAchieve2;
    [SerializeField]
    private Text                         textAchieveLink;
    [SerializeField]
    private Scene_Online                 sceneOnline;
    [SerializeField]
    private Transform                    selectPenAnchor;
    [SerializeField]
    private RacketListManager            racketListManager;
    [SerializeField]
    private OnlineProfileList            onlineProfileList;
    [SerializeField]
    private OnlineAchieveList            onlineAchieveList;
    [SerializeField]
    private GameObject                   listParent;
    [SerializeField]
    [Header("不在対戦切り替えボタン")]
    private tk2dSlicedSprite             noBattleButton;
    [SerializeField]
    private TextMeshPro                  noBattleTextSentence;
    [SerializeField]
    private TextMeshPro                  noBattleTextOnOff;
    [SerializeField]
    private Material                     noBattleOnMat;
    [SerializeField]
    private Material                     noBattleOffMat;
    /// <summary>
    /// One slot per racket, filled lazily by CreateSelectPen, so each preview model is built once
    /// and then reused.
    /// </summary>
    private GameObject[]                 selectPenObj = new GameObject[GameDataParams.GetRacketNum()];
    private string                       name;
    private int                          pen;
    private string                       editEraser;
    private int                          penColor;
    public int                           gender;
    private int                          age;
    public int                           subject;
    public int                           club;
    public int                           address;
    public int                           tactics;
    public int                           achieve1;
    public int                           achieve2;
    public int                           achievelink;
    public int                           noBattle;
    /// <summary>
    /// workName and workAge mirror the input fields every frame in Update.
    /// </summary>
    public string                        workName;
    public int                           workAge;
    /// <summary>
    /// Set by NameCheck: true when the name is empty, longer than 7 characters, or only whitespace.
    /// </summary>
    public bool                          textErrorFlg;
    private GameObject                   onlineRewardEffect;
    private OnlineProfileList                            profileList;
    private OnlineAchieveList                            achieveList;
    /// <summary>
    /// Seconds left before a picker's Hide may play its button sound again; Update counts it down.
    /// </summary>
    public float                         seInterval;
    
    // Use this for initialization
    private void Start()
    {
        Init();
    }

    // Update is called once per frame
    private void Update()
    {
        workName = textName.text;
        // If the age field is not a number, TryParse writes 0 into workAge.
        int.TryParse(textAge.text, out workAge);

        if (0.0f < seInterval)
        {
            seInterval -= Time.deltaTime;
        }
    }

    private void Init()
    {
        textName.text = string.Empty;
        // Appending 0 makes the age field show "0" rather than staying empty.
        textAge.text = string.Empty + 0;
        textClub.text = string.Empty;
        textAddress.text = string.Empty;
        textTactics.text = string.Empty;
        textAchieve1.text = string.Empty;
        textAchieve2.text = string.Empty;
        textAchieveLink.text = string.Empty;
    }

    public void Commit()
    {
        CreateSelectPen(pen);
        // The widgets are filled 0.1 s later, so for that moment they still show the old text.
        Invoke("CommitInvoke", 0.1f);
    }

    public void CommitEraser()
    {
        CreateSelectPen(pen);
    }

    private void CommitInvoke()
    {
        textName.text = name;
        // A gender of 1 selects the girl toggle and any other value selects the boy toggle;
        // SetMyData writes back only 0 or 1.
        if (gender == 1)
        {
            toggleBoy.isOn = false;
            toggleGirl.isOn = true;
        }
        else
        {
            toggleBoy.isOn = true;
            toggleGirl.isOn = false;
        }
        textAge.text = string.Empty + age;

        if(OnlineUserData.SubjectList.Length <= subject){
            subject = 0;
        }
        textSubject.text = OnlineUserData.SubjectList[subject];

        if(OnlineUserData.ClubList.Length <= club){
            club = 0;
        }
        textClub.text = OnlineUserData.ClubList[club];

        if(OnlineUserData.AddressList.Length <= address){
            address = 0;
        }
        textAddress.text = OnlineUserData.AddressList[address];

        if(OnlineUserData.TacticsList.Length <= tactics){
            tactics = 0;
        }
        textTactics.text = OnlineUserData.TacticsList[tactics];

        // AchiveList is two-dimensional: its first dimension counts achievements, and column 0
        // holds the text shown.
        if(OnlineUserData.AchiveList.GetLength(0) <= achieve1){
            achieve1 = 0;
        }
        textAchieve1.text = OnlineUserData.AchiveList[achieve1,0];

        if(OnlineUserData.AchiveList.GetLength(0) <= achieve2){
            achieve2 = 0;
        }
        textAchieve2.text = OnlineUserData.AchiveList[achieve2,0];

        if(OnlineUserData.AchiveLinkList.Length <= achievelink){
            achievelink = 0;
        }
        textAchieveLink.text = OnlineUserData.AchiveLinkList[achievelink];
    }

    /// <summary>
    /// Takes name, gender and age from the widgets rather than from the stored fields. It copies
    /// them into sceneOnline.myData together with every stored index and noBattle.
    /// </summary>
    public void SetMyData()
    {
        name = textName.text;
        if (toggleBoy.isOn)
        {
            gender = 0;
        }
        else
        {
            gender = 1;
        }

        // A non-numeric age becomes 0.
        int.TryParse(textAge.text, out age);

        sceneOnline.myData.name = name;
        sceneOnline.myData.gender = gender;
        sceneOnline.myData.age = age;
        sceneOnline.myData.subject = subject;
        sceneOnline.myData.club = club;
        sceneOnline.myData.address = address;
        sceneOnline.myData.tactics = tactics;
        sceneOnline.myData.achieve1 = achieve1;
        sceneOnline.myData.achieve2 = achieve2;
        sceneOnline.myData.achieveLink = achievelink;
        sceneOnline.myData.noBattle = noBattle;

    }

    public void NameCheck()
    {
        // The 1 to 7 limit counts UTF-16 characters in the field.
        if (textName.text.Length < 1 || 7 < textName.text.Length)
        {
            textErrorFlg = true;
        }
        else
        {
            bool flg = true;
            //文字列判定
            for (int loop = 0; loop < textName.text.Length; ++loop)
            {
                if (char.IsWhiteSpace(textName.text, loop))
                {

                }
                else
                {
                    flg = false;
                    break;
                }
            }
            if(flg)
            {
                Debug.Log("スペース");
                // A whitespace-only name is cleared from the field as well as flagged.
                textName.text = string.Empty;
                textErrorFlg = true;
            }
            else
            {
                textErrorFlg = false;
            }
            
            
        }
    }

    public void SetName(string _name)
    {
        name = _name;
        textName.text = name;
    }

    /// <summary>
    /// _eraser becomes pen, the racket CreateSelectPen builds on the next Commit. The preview's
    /// color comes from sceneOnline.myData.penColor, not from penColor.
    /// </summary>
    public void SetPen(int _eraser, int _color)
    {
        pen = _eraser;
        penColor = _color;
    }
    
    public void SetEditEraser(string _edit)
    {
        editEraser = _edit;
    }

    public void SetGender(int _gender)
    {
        gender = _gender;
    }

    public void SetAge(int _age)
    {
        age = _age;
        textAge.text = string.Empty + age;
    }

    public void SetSubject(int _subject)
    {
        subject = _subject;
        // An index at or past the table length falls back to 0; for example, 12 with a 10-entry
        // list shows entry 0.
        if (OnlineUserData.SubjectList.Length <= subject)
        {
            subject = 0;
        }
        textSubject.text = OnlineUserData.SubjectList[subject];
    }

    public void SetClub(int _club)
    {
        club = _club;
        if (OnlineUserData.ClubList.Length <= club)
        {
            club = 0;
        }
        textClub.text = OnlineUserData.ClubList[club];
    }

    public void SetAddrress(int _address)
    {
        address = _address;
        if (OnlineUserData.AddressList.Length <= address)
        {
            address = 0;
        }
        textAddress.text = OnlineUserData.AddressList[address];
    }

    public void SetTactics(int _tactics)
    {
        tactics = _tactics;
        if (OnlineUserData.TacticsList.Length <= tactics)
        {
            tactics = 0;
        }
        textTactics.text = OnlineUserData.TacticsList[tactics];
    }

    public void SetAchieve1(int _achieve)
    {
        achieve1 = _achieve;
        if (OnlineUserData.AchiveList.GetLength(0) <= achieve1)
        {
            achieve1 = 0;
        }
        textAchieve1.text = OnlineUserData.AchiveList[achieve1,0];
    }

    public void SetAchieve2(int _achieve)
    {
        achieve2 = _achieve;
        if (OnlineUserData.AchiveList.GetLength(0) <= achieve2)
        {
            achieve2 = 0;
        }
        textAchieve2.text = OnlineUserData.AchiveList[achieve2,0];
    }

    public void SetAchieveLink(int _achieve)
    {
        achievelink = _achieve;
        if (OnlineUserData.AchiveLinkList.Length <= achievelink)
        {
            achievelink = 0;
        }
        textAchieveLink.text = OnlineUserData.AchiveLinkList[achievelink];
    }

    /// <summary>
    /// A value of 0 shows ON with the on material; any other value shows OFF with the off material.
    /// </summary>
    public void SetNoBattle(int _noBattle)
    {
        noBattle = _noBattle;
        noBattleButton.SetSprite(noBattle == 0 ? "underlay39" : "underlay47");
        noBattleTextOnOff.text = noBattle == 0 ? "ON" : "OFF" ;
        noBattleTextSentence.fontMaterial = noBattle == 0 ? noBattleOnMat : noBattleOffMat;
        noBattleTextOnOff.fontMaterial = noBattle == 0 ? noBattleOnMat : noBattleOffMat;
    }

    /// <summary>
    /// On first use, builds racket _no under selectPenAnchor at 0.4 of its select scale. Its button
    /// offset is stretched by 1.6 in x and y and z is zeroed. If the model ends up above the
    /// anchor, it is scaled in by a further 0.7; for example, (10, 5) becomes (16, 8) and then
    /// (11.2, 5.6).
    /// </summary>
    private void CreateSelectPen(int _no)
    {
        if (selectPenObj[_no] == null)
        {
            selectPenObj[_no] = racketListManager.InstantiateObj<GameObject>(_no, selectPenAnchor.position, Quaternion.identity, selectPenAnchor);
        selectPenObj[_no].transform.localScale = GameDataParams.GetRacketData(_no).selectScale * 0.4f;
            selectPenObj[_no].transform.eulerAngles = GameDataParams.GetRacketData(_no).eulerAngles;
            selectPenObj[_no].transform.localPosition = GameDataParams.GetRacketData(_no).buttonOffset;

            selectPenObj[_no].transform.SetLocalPositionX(selectPenObj[_no].transform.localPosition.x * 1.6f);
            selectPenObj[_no].transform.SetLocalPositionY(selectPenObj[_no].transform.localPosition.y * 1.6f);
            selectPenObj[_no].transform.SetLocalPositionZ(0.0f);

            if (selectPenObj[_no].transform.localPosition.y > 0.0f)
            {
                selectPenObj[_no].transform.SetLocalPositionX(selectPenObj[_no].transform.localPosition.x * 0.7f);
                selectPenObj[_no].transform.SetLocalPositionY(selectPenObj[_no].transform.localPosition.y * 0.7f);
            }
        }

        // Recolors the chosen model, then shows only that one and hides every other preview
        // already built.
        selectPenObj[_no].GetComponent<RacketScript>().ChangeColor(sceneOnline.myData.penColor);

        for (int i = 0; i < selectPenObj.Length; ++i)
        {
            if (selectPenObj[i] != null)
            {
                selectPenObj[i].SetActive(i == _no);
            }
        }
    }
    
    public void ShowList(int index)
    {
        // Each call spawns a new picker and sets its references before Show, which reads them;
        // profileList keeps only the latest one.
        profileList = Instantiate(onlineProfileList, default(Vector3), default(Quaternion), listParent.transform);
        profileList.transform.localPosition = Vector3.zero;
        profileList.sceneOnline = sceneOnline;
        profileList.onlineProfile = onlineProfile;
        // This resolves to this same component on this object.
        profileList.onlineProfileUser = base.GetComponent<OnlineProfileUser>();
        profileList.Show(index);
    }

    public void HideList()
    {
        profileList.Hide();
    }

    public void ShowAchieveList(int index)
    {
        achieveList = Instantiate(onlineAchieveList, default(Vector3), default(Quaternion), listParent.transform);
        achieveList.transform.localPosition = Vector3.zero;
        achieveList.sceneOnline = sceneOnline;
        achieveList.onlineProfile = onlineProfile;
        achieveList.onlineProfileUser = base.GetComponent<OnlineProfileUser>();
        achieveList.Show(index);
    }

    public void HideAchieveList()
    {
        achieveList.Hide();
    }

    public void ClickNoBattleButton()
    {
        // Flips between 0 and 1; any nonzero value becomes 0.
        noBattle =  noBattle == 0 ? 1 : 0;
        SetNoBattle(noBattle);

        // Written straight into myData, so the change holds without a call to SetMyData.
        sceneOnline.myData.noBattle = noBattle;
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);
    }

}
