/*
 * Runs the online profile screen, where the player creates or edits the profile that is sent to
 * the network service. Show slides three panels in, reads PlayerPrefs to decide whether this is
 * the first sign-up, fills the form from sceneOnline.myData (with random values on a first
 * sign-up) and takes a snapshot of the pen settings. CheckEdit sets editOkFlg from the server
 * clock, and Interactable locks or unlocks the controls from that flag. ClickEntry goes through
 * confirmation dialogs to Entry, which calls SignUp or UpdateData. Each network call shows the
 * access dialog, and its callback hides it and then goes to the main screen or shows a failure
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineProfile : MonoBehaviour
{
    public const string DEFINE_PROFILE_EDIT_YEAR = "DEFINE_PROFILE_EDIT_YEAR";
    public const string DEFINE_PROFILE_EDIT_MONTH = "DEFINE_PROFILE_EDIT_MONTH";
    public const string DEFINE_PROFILE_EDIT_DAY = "DEFINE_PROFILE_EDIT_DAY";

    [SerializeField]
    Scene_Online sceneOnline;

    [SerializeField]
    OnlineMain onlineMain;

    [SerializeField]
    OnlineProfileUser sceneProfileUser;

    [SerializeField]
    GameObject Frame;

    [SerializeField]
    OnlineProfileUser profileUser;

    /// <summary>
    /// Set in Show to true when the PlayerPrefs key DEFINE_SIGN_UP is 0. It chooses sign-up or
    /// update, title or main screen on return, and whether the delete button is shown.
    /// </summary>
    bool firstSignUpFlg;

    [SerializeField]
    GameObject eraserFrame;
    [SerializeField]
    GameObject profileFrame;
    [SerializeField]
    GameObject buttonFrame;

    /// <summary>
    /// Whether the identity fields may be edited; it starts true and CheckEdit recomputes it.
    /// </summary>
    private bool editOkFlg = true;

    bool editNoFlg;

    /// <summary>
    /// Pen kind and colour as they were when the screen opened; ClickReturn writes them back, so
    /// leaving without saving discards pen changes.
    /// </summary>
    int workEraser;
    int workColor;

    /// <summary>
    /// Edited eraser data captured in Show together with the pen snapshot.
    /// </summary>
    string workEditData;

    [SerializeField]
    InputField name;

    [SerializeField]
    Toggle boy;
    [SerializeField]
    Toggle girl;

    [SerializeField]
    InputField age;

    [SerializeField]
    Button address;
    [SerializeField]
    Button club;
    [SerializeField]
    Button subject;
    [SerializeField]
    Button tactics;

    [SerializeField]
    Button achieve1;
    [SerializeField]
    Button achieve2;

    [SerializeField]
    Button achieveLink;

    [SerializeField]
    GameObject deleteBt;

    /// <summary>
    /// Keeps SePlayGender silent on its first call; it is never set back to false.
    /// </summary>
    bool firstGenderFlg;

    [SerializeField]
    GameObject changeButtonFrame;

    bool entryFlg;

    /// <summary>
    /// With flg true and editing allowed, every control is enabled. With editing locked, name,
    /// gender, age, address, club and subject stay locked, while tactics and the achievement
    /// buttons stay usable and changeButtonFrame is shown. With flg false every control is locked,
    /// as is done while a dialog is open, and changeButtonFrame keeps its current state.
    /// </summary>
    public void Interactable(bool flg)
    {
        if (flg == true)
        {
            if (editOkFlg)
            {
                name.interactable = true;

                boy.interactable = true;
                girl.interactable = true;
                age.interactable = true;
                address.interactable = true;
                club.interactable = true;
                subject.interactable = true;

                tactics.interactable = true;

                achieve1.interactable = true;
                achieve2.interactable = true;

                achieveLink.interactable = true;

                //スキンは変更できるフレームを非表示
                changeButtonFrame.SetActive(false);
            }
            else
            {
                name.interactable = false;

                boy.interactable = false;
                girl.interactable = false;
                age.interactable = false;
                address.interactable = false;
                club.interactable = false;
                subject.interactable = false;

                tactics.interactable = true;

                achieve1.interactable = true;
                achieve2.interactable = true;

                achieveLink.interactable = true;

                //スキン変更できるフレームを表示
                changeButtonFrame.SetActive(true);
            }
        }
        else
        {
            name.interactable = false;

            boy.interactable = false;
            girl.interactable = false;
            age.interactable = false;
            address.interactable = false;
            club.interactable = false;
            subject.interactable = false;

            tactics.interactable = false;

            achieve1.interactable = false;
            achieve2.interactable = false;

            achieveLink.interactable = false;
        }
    }

    public void ClickReturn()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(
            AudioManager.SE_INDEX.BUTTON_COMMON
            , false, 0, 1, 1, 0
        );

        // The click sound plays even when a network request is in progress and the click is
        // otherwise ignored.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // Restores the pen snapshot taken in Show, discarding pen choices that were not saved.
        sceneOnline.myData.kindPen = workEraser;
        sceneOnline.myData.penColor = workColor;

        if (firstSignUpFlg)
        {
            sceneOnline.ToTitle();
        }
        else
        {
            sceneOnline.ToMain(0.5f);
        }
    }

    /// <summary>
    /// A first sign-up is always editable. Otherwise the server's editableTime is cut down to
    /// midnight of its day and compared with the server clock, so editing opens at the start of
    /// that day: an editableTime of 15:30 allows editing from 00:00 on the same day.
    /// </summary>
    bool CheckEdit()
    {
        if (firstSignUpFlg)
        {
            editOkFlg = true;

            return editOkFlg;
        }

        System.DateTime target = SingletonCustom<NiftyNetwork>.Instance.myData.editableTime; ;

        System.DateTime targetHidukeOnly = new System.DateTime(target.Year,target.Month,target.Day);

        if (SingletonCustom<NiftyNetwork>.Instance.GetClock() >= targetHidukeOnly)
        {
            editOkFlg = true;
        }
        else
        {
            editOkFlg = false;
        }

        return editOkFlg;
    }

    public bool GetEditOkFlg()
    {
        return editOkFlg;
    }

    public void ChangeBt()
    {
        // Ignored while the help dialog is showing; when editing is allowed, this method does
        // nothing.
        if (sceneOnline.helpDialog.showFlg) return;

        if(editOkFlg == false)
        {
            sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_NO);

            return;
        }
    }
   
    void ClickEntry()
    {
        if (sceneOnline.helpDialog.showFlg) return;

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // A text error in the form blocks saving: a dialog explains it and the controls are
        // locked.
        if (sceneProfileUser.textErrorFlg)
        {
            sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_TEXT);

            Interactable(false);

            return;
        }

        // A first sign-up always asks for confirmation before Entry runs.
        if (firstSignUpFlg)
        {
            sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_FIRST_CHECK);

            Interactable(false);
        }
        else
        {
            // Only name, gender, age, subject, club and address are compared. When none of them
            // changed, the save goes straight to Entry, so changes to tactics, pen or achievements
            // alone never bring up the confirmation.
            editNoFlg = false;
            if(sceneOnline.myData.name != sceneProfileUser.workName)
            {
                editNoFlg = true;
            }
            if (sceneOnline.myData.gender != sceneProfileUser.gender)
            {
                editNoFlg = true;
            }
            if (sceneOnline.myData.age != sceneProfileUser.workAge)
            {
                editNoFlg = true;
            }
            if (sceneOnline.myData.subject != sceneProfileUser.subject)
            {
                editNoFlg = true;
            }
            if (sceneOnline.myData.club != sceneProfileUser.club)
            {
                editNoFlg = true;
            }
            if (sceneOnline.myData.address != sceneProfileUser.address)
            {
                editNoFlg = true;
            }
            
            if(editNoFlg == false)
            {
                Entry();
            }
            else
            {
                sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_CHECK);
                Interactable(false);
            }
        }
    }

    /// <summary>
    /// profileUser.SetMyData runs before SignUp or UpdateData, and both of those read their values
    /// from sceneOnline.myData.
    /// </summary>
    public void Entry()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        profileUser.SetMyData();

        if (firstSignUpFlg)
        {
            SignUp();
        }
        else
        {
            this.UpdateData();
        }
    }

    void ClickDelete()
    {
        if (sceneOnline.helpDialog.showFlg) return;

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // Deletion needs confirmation through the editable dialog; DeleteData sends the actual
        // request.
        sceneOnline.editableDialog.Show(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_DELETE);

        Interactable(false);
    }

    public void DeleteData()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // On failure a failure dialog is shown and nothing else changes. On success the saved
        // previous win, lose and draw counts are removed so the player starts again as
        // unregistered, and ToStart restarts the flow.
        SingletonCustom<NiftyNetwork>.Instance.CallDeleteUserData(new NiftyNetwork.CallBackData(
            (NiftyNetwork.ReturnData _data) => {
                sceneOnline.accessDialog.Hide();

                if (_data.result == NiftyNetwork.RESULT_TYPE.FAILED)
                {
                    sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);

                    return;
                }

                //不在時の対戦の比較用の戦績も消して、未登録から始める
                PlayerPrefs.DeleteKey("DEFINE_BEFORE_WIN");
                PlayerPrefs.DeleteKey("DEFINE_BEFORE_LOSE");
                PlayerPrefs.DeleteKey("DEFINE_BEFORE_DRAW");
                sceneOnline.ToStart();
            } )
        );

        //アクセス中ダイアログを出す
        sceneOnline.accessDialog.Show(false);
    }

    void ClickSelect()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(
           AudioManager.SE_INDEX.BUTTON_COMMON
           , false, 0, 1, 1, 0
           );

        // After the click sound, the click is ignored while a request is in flight.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        sceneOnline.ToSelect(0.5f);
    }

    public void Show()
    {
        Frame.SetActive(true);
        // The panels are moved off screen before they become visible, and they slide in after 0.5
        // s.
        this.ShowInit();
        Invoke("ShowInvoke", 0.5f);


        // The previous state is recorded first because the branches below depend on whether the
        // player came back from the SELECT screen.
        sceneOnline.StateTypeBefore = sceneOnline.StateType;
        sceneOnline.StateType = Scene_Online.STATE_TYPE.PROFILE;

        //初回か確認
        if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
        {
            firstSignUpFlg = true;

            deleteBt.SetActive(false);

            onlineMain.CheckAchieve(true);
        }
        else
        {
            firstSignUpFlg = false;

            deleteBt.SetActive(true);
        }

        //ランダムに設定
        if ( (sceneOnline.StateTypeBefore != Scene_Online.STATE_TYPE.SELECT) && firstSignUpFlg)
        {
            // Random values fill the form only on a first sign-up and only when not returning from
            // SELECT, so choices made before visiting SELECT survive the trip.
            RandomProfile();
        }

        //ペンの色を編集ステータスから戻ってきた場合は保存できないのでそのままペンの色だけ継続する
        if(sceneOnline.StateTypeBefore == Scene_Online.STATE_TYPE.SELECT)
        {
            // Returning from SELECT refreshes only the pen display and keeps the earlier snapshot,
            // so ClickReturn still restores the pen from before SELECT.
            SetEraser();
        }
        else
        {
            //画面を設定
            SetData();

            // The snapshot for ClickReturn is taken here, after SetData has filled the form.
            workEraser = sceneOnline.myData.kindPen;
            workColor = sceneOnline.myData.penColor;

            workEditData = sceneOnline.myData.editEraser;

            
        }

        sceneOnline.accessDialog.Hide();


        // Editability must be computed before Interactable reads editOkFlg.
        CheckEdit();
        Interactable(true);

        // The profile help appears only once: the controls are locked while it is shown, and the
        // PlayerPrefs flag stops it from appearing again.
        if (PlayerPrefs.GetInt("DEFINE_FIRST_HELP_PROFILE", 0) == 0)
        {
            sceneOnline.helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_PROFILE);

            Interactable(false);

            PlayerPrefs.SetInt("DEFINE_FIRST_HELP_PROFILE",1);
        }
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    /// <summary>
    /// Off-screen start positions: the eraser panel sits 600 above, the profile panel 1100 below
    /// and the buttons 300 below. ShowInvoke and Hide tween the panels between these positions and
    /// the origin.
    /// </summary>
    private void ShowInit()
    {
        eraserFrame.transform.localPosition =
            new Vector3(0, 600, eraserFrame.transform.localPosition.z);

        profileFrame.transform.localPosition =
            new Vector3(0, -1100, profileFrame.transform.localPosition.z);

        buttonFrame.transform.localPosition =
            new Vector3(0, -300, buttonFrame.transform.localPosition.z);
    }

    private void ShowInvoke()
    {
        // Each panel slides to local (0,0) over 0.4 s, and z is left unchanged.
        iTween.MoveTo(
            eraserFrame,
            iTween.Hash(
                "x", 0,
                "y", 0,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );

        iTween.MoveTo(
            profileFrame,
            iTween.Hash(
                "x", 0,
                "y", 0,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );

        iTween.MoveTo(
            buttonFrame,
            iTween.Hash(
                "x", 0,
                "y", 0,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );
    }

    /// <summary>
    /// The panels slide back over 0.4 s and Frame is deactivated after time seconds, so a time
    /// below 0.4 cuts the slide short.
    /// </summary>
    public void Hide(float time)
    {
        iTween.MoveTo(
            eraserFrame,
            iTween.Hash(
                "x", 0,
                "y", 600,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );

        iTween.MoveTo(
            profileFrame,
            iTween.Hash(
                "x", 0,
                "y", -1100,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );

        iTween.MoveTo(
            buttonFrame,
            iTween.Hash(
                "x", 0,
                "y", -300,
                "time", 0.4f,
                "islocal", true,
                "easetype",
                iTween.EaseType.easeOutQuad
            )
        );

        Invoke("HideInvoke", time);
    }

    private void HideInvoke()
    {
        Frame.SetActive(false);
    }

    /// <summary>
    /// ランダムに設定
    /// </summary>
    void RandomProfile()
    {
        // Random.Range with ints excludes the upper bound, so every index is valid for its list;
        // gender 0 gets a boy's name and any other value gets a girl's name.
        sceneOnline.myData.gender = UnityEngine.Random.Range(0, OnlineUserData.GenderList.Length);

        if (sceneOnline.myData.gender == 0)
        {
            sceneOnline.myData.name = BoyName[UnityEngine.Random.Range(0, BoyName.Length)];
        }
        else
        {
            sceneOnline.myData.name = GirlName[UnityEngine.Random.Range(0, GirlName.Length)];
        }

        sceneOnline.myData.club = UnityEngine.Random.Range(0, OnlineUserData.ClubList.Length);
        // Age ranges from 6 to 22 inclusive.
        sceneOnline.myData.age = UnityEngine.Random.Range(6, 23);
        sceneOnline.myData.subject = UnityEngine.Random.Range(0, OnlineUserData.SubjectList.Length);
        sceneOnline.myData.address = UnityEngine.Random.Range(0, OnlineUserData.AddressList.Length);
        sceneOnline.myData.tactics = UnityEngine.Random.Range(0, OnlineUserData.TacticsList.Length);

        // A new profile starts with the default pen, no results, the first achievement slot set to
        // 1 and the other achievement values at 0.
        sceneOnline.myData.kindPen = 0;
        sceneOnline.myData.penColor = 0;

        sceneOnline.myData.win = 0;
        sceneOnline.myData.lose = 0;
        sceneOnline.myData.draw = 0;

        sceneOnline.myData.achieve1 = 1;
        sceneOnline.myData.achieve2 = 0;

        sceneOnline.myData.achieveLink = 0;

        sceneOnline.myData.noBattle = 0;
    }

    /// <summary>
    /// Pushes every profile field into profileUser; Commit then reflects them on screen, so it has
    /// to come last.
    /// </summary>
    private void SetData()
    {
        //名前
        profileUser.SetName(sceneOnline.myData.name);
        //性別
        profileUser.SetGender(sceneOnline.myData.gender);
        //年齢
        profileUser.SetAge(sceneOnline.myData.age);
        //勉強
        profileUser.SetSubject(sceneOnline.myData.subject);
        //クラブ
        profileUser.SetClub(sceneOnline.myData.club);
        //住所
        profileUser.SetAddrress(sceneOnline.myData.address);
        //戦法
        profileUser.SetTactics(sceneOnline.myData.tactics);
        //ペンの種類と色
        profileUser.SetPen(sceneOnline.myData.kindPen, sceneOnline.myData.penColor);

        //編集済みペンデータ取得
        profileUser.SetEditEraser(sceneOnline.myData.editEraser);

        //実績1
        profileUser.SetAchieve1(sceneOnline.myData.achieve1);

        //実績2
        profileUser.SetAchieve2(sceneOnline.myData.achieve2);

        //実績リンク可能か
        profileUser.SetAchieveLink(sceneOnline.myData.achieveLink);

        //対戦できない状態
        profileUser.SetNoBattle(sceneOnline.myData.noBattle);

        //設定されたパラメータを反映
        profileUser.Commit();
    }

    /// <summary>
    /// Pen-only counterpart of SetData, used when returning from SELECT.
    /// </summary>
    private void SetEraser()
    {
        //ペンの種類と色
        profileUser.SetPen(sceneOnline.myData.kindPen, sceneOnline.myData.penColor);

        //編集済みペンデータ取得
        profileUser.SetEditEraser(sceneOnline.myData.editEraser);

        profileUser.CommitEraser();
    }

    /// <summary>
    /// サインアップ
    /// </summary>
    public void SignUp()
    {
        // Every profile field goes to CallSignUp. The callback hides the access dialog and then
        // either shows a failure dialog or goes to the main screen after 0.5 s.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        SingletonCustom<NiftyNetwork>.Instance.CallSignUp(
            sceneOnline.myData.name,
            sceneOnline.myData.kindPen,
            sceneOnline.myData.penColor,
            sceneOnline.myData.gender,
            sceneOnline.myData.age,
            sceneOnline.myData.subject,
            sceneOnline.myData.club,
            sceneOnline.myData.address,
            sceneOnline.myData.tactics,
            sceneOnline.myData.achieve1,
            sceneOnline.myData.achieve2,
            sceneOnline.myData.achieveLink,
            sceneOnline.myData.noBattle,
            new NiftyNetwork.CallBackData


                ( (NiftyNetwork.ReturnData _data) => {
                    sceneOnline.accessDialog.Hide();

                    if (_data.result == NiftyNetwork.RESULT_TYPE.FAILED)
                    {
                        sceneOnline.accessDialog.Hide();

                        sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);

                        return;
                    }

                    sceneOnline.ToMain(0.5f);
                } )
            
        );

        //アクセス中ダイアログを出す
        sceneOnline.accessDialog.Show(false);
    }

    /// <summary>
    /// データの更新
    /// </summary>
    public void UpdateData()
    {
        // Returns early while another request is in flight.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // Tells CallUpdateUserData whether any of the six identity fields changed. It must be
        // computed before the copy below, because the copy makes both sets of values equal.
        bool iconFlg = false;

        //アイコン用のデータが変化してないか、確認をとる
        if ((SingletonCustom<NiftyNetwork>.Instance.myData.userName != sceneOnline.myData.name) ||
            (SingletonCustom<NiftyNetwork>.Instance.myData.gender != sceneOnline.myData.gender) ||
            (SingletonCustom<NiftyNetwork>.Instance.myData.age != sceneOnline.myData.age) ||
            (SingletonCustom<NiftyNetwork>.Instance.myData.subject != sceneOnline.myData.subject) ||
            (SingletonCustom<NiftyNetwork>.Instance.myData.club != sceneOnline.myData.club) ||
            (SingletonCustom<NiftyNetwork>.Instance.myData.address != sceneOnline.myData.address))
        {
            iconFlg = true;
        }

        //DataBaseに値を設定
        SingletonCustom<NiftyNetwork>.Instance.myData.userName = sceneOnline.myData.name;
        // The network object's data is overwritten before the request is made; the pen colour is
        // stored under color there.
        SingletonCustom<NiftyNetwork>.Instance.myData.kindPen = sceneOnline.myData.kindPen;
        SingletonCustom<NiftyNetwork>.Instance.myData.color = sceneOnline.myData.penColor;
        SingletonCustom<NiftyNetwork>.Instance.myData.gender = sceneOnline.myData.gender;
        SingletonCustom<NiftyNetwork>.Instance.myData.age = sceneOnline.myData.age;
        SingletonCustom<NiftyNetwork>.Instance.myData.subject = sceneOnline.myData.subject;
        SingletonCustom<NiftyNetwork>.Instance.myData.club = sceneOnline.myData.club;
        SingletonCustom<NiftyNetwork>.Instance.myData.address = sceneOnline.myData.address;
        SingletonCustom<NiftyNetwork>.Instance.myData.tactics = sceneOnline.myData.tactics;
        SingletonCustom<NiftyNetwork>.Instance.myData.achieve1 = sceneOnline.myData.achieve1;
        SingletonCustom<NiftyNetwork>.Instance.myData.achieve2 = sceneOnline.myData.achieve2;
        SingletonCustom<NiftyNetwork>.Instance.myData.achieveLink = sceneOnline.myData.achieveLink;
        SingletonCustom<NiftyNetwork>.Instance.myData.noBattle = sceneOnline.myData.noBattle;


        SingletonCustom<NiftyNetwork>.Instance.CallUpdateUserData(iconFlg,new NiftyNetwork.CallBackData
            (
            (NiftyNetwork.ReturnData _data) =>
                {
                    sceneOnline.accessDialog.Hide();

                    if (_data.result == NiftyNetwork.RESULT_TYPE.FAILED)
                    {
                        sceneOnline.accessDialog.Hide();

                        sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);

                        return;
                    }

                    // After a successful update, editOkFlg is recomputed from
                    // NiftyNetwork.myData.editableTime and the achievement check flag is cleared
                    // before returning to the main screen.
                    CheckEdit();

                    onlineMain.checkAchieveFlg = false;
                    sceneOnline.ToMain(0.5f);
                }
            )
        );

        //アクセスダイアログを表示
        sceneOnline.accessDialog.Show(false);
    }

    public void SePlay()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(
           AudioManager.SE_INDEX.BUTTON_COMMON
           , false, 0, 1, 1, 0
           );
    }

    public void SePlayGender()
    {
        // The first call only sets the flag, and every later call plays the sound.
        if (!firstGenderFlg)
        {
            firstGenderFlg = true;

            return;
        }

        SingletonCustom<AudioManager>.Instance.SePlay(
       AudioManager.SE_INDEX.BUTTON_COMMON
       , false, 0, 1, 1, 0
       );
    }

    /// <summary>
    /// True from Show until HideInvoke deactivates Frame.
    /// </summary>
    public bool IsActive()
    {
        return Frame.activeSelf;
    }

    /// <summary>
    /// Pools of 40 names each, from which RandomProfile picks a name by gender.
    /// </summary>
    public static string[] BoyName = {
        "たろう",
        "じろう",
        "たかし",
        "ひろし",
        "おさむ",
        "てつや",
        "つよし",
        "まこと",
        "けんじ",
        "だいすけ",
        "なおき",
        "たくや",
        "すすむ",
        "しげる",
        "いちろう",
        "よしお",
        "ゆうと",
        "しょうた",
        "つばさ",
        "たくみ",
        "けんじ",
        "わたる",
        "ゆうた",
        "けいすけ",
        "かずや",
        "とものり",
        "こうへい",
        "りょうへい",
        "ひろゆき",
        "ゆうや",
        "ともや",
        "きょうすけ",
        "けいいち",
        "えいじ",
        "ひろと",
        "あつし",
        "かずき",
        "ひろき",
        "けん",
        "しゅんすけ"
    };

    public static string[] GirlName = {
        "はなこ",
        "さちよ",
        "かずこ",
        "ようこ",
        "あけみ",
        "まゆみ",
        "まい",
        "めぐみ",
        "あや",
        "みほ",
        "さおり",
        "あい",
        "みさと",
        "さくら",
        "あおい",
        "はるか",
        "あゆみ",
        "ひとみ",
        "ゆうこ",
        "ゆい",
        "あすか",
        "みどり",
        "みさき",
        "ゆみ",
        "みき",
        "あかね",
        "ゆり",
        "あずさ",
        "かな",
        "なな",
        "ちか",
        "あかり",
        "かなこ",
        "しずか",
        "しほ",
        "れいな",
        "ななこ",
        "えりか",
        "りか",
        "えり"
    };
}
