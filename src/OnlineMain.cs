/*
 * Runs the online main screen: it logs in, draws the player's profile and record, caps free
 * matches per day, finds a rival and hands off to battle, then reports the result after the player
 * comes back. Login's callback either jumps to ranking, sends a pending battle result, or shows
 * the absence-battle dialog; the other paths copy the server user into sceneOnline.myData before
 * SetUser draws it. PlayerPrefs carries state across the scene change, and findRivalFlg and
 * endFindRivalFlg lock the buttons while matching.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// オンラインモードのメイン画面
/// 自分のプロフィールと戦績を表示し、対戦相手を探して対戦へ。
/// 対戦から戻ったら結果をサーバーへ送り、不在の間に受けた対戦の結果を見せる
/// </summary>
public class OnlineMain : MonoBehaviour
{
    public enum STATE_TYPE
    {
        NONE = 0,
        RANKING,        // ログインしたらランキングへ
        POINT,          // ポイントで対戦するダイアログ
    }
    /// <summary>
    /// Any value but NONE blocks the battle, profile and ranking buttons; RANKING makes the next
    /// login go straight to ranking without loading the profile.
    /// </summary>
    public STATE_TYPE StateType = STATE_TYPE.NONE;

    // 1日に無料で対戦できる回数
    private const int DAY_BATTLE_MAX = 10;
    // 対戦相手を探している表示の最低時間
    private const float FIND_RIVAL_TIME = 2.0f;

    private const string PREF_DAY_BATTLE_NUM = "DEFINE_DAY_BATTLE_NUM";
    private const string PREF_DAY_BATTLE_DATE = "DEFINE_DAY_BATTLE_DATE";
    // 対戦に出て結果をまだ送っていない（タイトルに戻ると 0 になる）
    private const string PREF_BATTLE_NOW = "DEFINE_BATTLE";
    // 対戦結果（0:勝ち 1:負け。リザルトが書く）
    private const string PREF_BATTLE_RESULT = "DEFINE_BATTLE_RESULT";

    [SerializeField]
    private Scene_Online sceneOnline;
    [SerializeField]
    private GameObject Frame;
    [SerializeField]
    private GameObject userFrame;
    [SerializeField]
    private GameObject buttonFrame;
    [SerializeField]
    private OnlineUser myUser;

    // 称号の獲得を確認済み
    public bool checkAchieveFlg;

    // 対戦相手を探している
    private bool findRivalFlg;
    // 対戦相手が見つかり対戦へ進む
    private bool endFindRivalFlg;

    public void Show()
    {
        Frame.SetActive(true);
        ShowInit();
        Invoke("ShowInvoke", 0.5f);

        sceneOnline.StateTypeBefore = sceneOnline.StateType;
        sceneOnline.StateType = Scene_Online.STATE_TYPE.MAIN;

        // Both rival flags are cleared on every Show, so coming back from a battle unlocks the
        // return button again.
        findRivalFlg = false;
        endFindRivalFlg = false;

        Login();

        // The main help opens only on the first visit; the flag is written right away, whether or
        // not the login that follows succeeds.
        if (PlayerPrefs.GetInt(Scene_Online.DEFINE_FIRST_HELP_MAIN, 0) == 0)
        {
            sceneOnline.helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_MAIN);
            PlayerPrefs.SetInt(Scene_Online.DEFINE_FIRST_HELP_MAIN, 1);
        }
    }

    private void ShowInit()
    {
        // Panels start off-screen, the user area 600 up and the buttons 300 down; ShowInvoke
        // slides both to the origin after 0.5 s, and Hide moves them back to these offsets.
        userFrame.transform.localPosition = new Vector3(0, 600, userFrame.transform.localPosition.z);
        buttonFrame.transform.localPosition = new Vector3(0, -300, buttonFrame.transform.localPosition.z);
    }

    private void ShowInvoke()
    {
        iTween.MoveTo(userFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    public void Hide(float time)
    {
        iTween.MoveTo(userFrame, iTween.Hash("x", 0, "y", 600, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", -300, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        // The frame turns off after the caller's delay, so a time shorter than the 0.4 s slide
        // cuts the movement off.
        Invoke("HideInvoke", time);
    }

    private void HideInvoke()
    {
        Frame.SetActive(false);
    }

    public bool IsActive()
    {
        return Frame.activeSelf;
    }

    public bool IsEndFindRival()
    {
        return endFindRivalFlg;
    }

    /// <summary>
    /// 自分のデータをサーバーから読む
    /// 対戦から戻ったなら結果を送り、そうでなければ不在の間の対戦結果を出す
    /// </summary>
    public void Login()
    {
        // A request already in flight makes this a no-op; each callback branch, directly or
        // through SendBattleResult, hides the access dialog opened below.
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        SingletonCustom<NiftyNetwork>.Instance.CallLogin(delegate (NiftyNetwork.ReturnData _data)
        {
            if (_data.result == NiftyNetwork.RESULT.ACCESS_FAILED)
            {
                sceneOnline.accessDialog.Hide();
                sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.TITLE);
                return;
            }

            // RANKING is cleared before leaving so the next login behaves normally; no server data
            // is copied on this path.
            if (StateType == STATE_TYPE.RANKING)
            {
                StateType = STATE_TYPE.NONE;
                sceneOnline.accessDialog.Hide();
                sceneOnline.ToRanking();
                return;
            }

            CopyMyData();

            if (PlayerPrefs.GetInt(PREF_BATTLE_NOW, 0) == 1)
            {
                // 試合を最後まで終えていれば結果を送る（送れるまで残す）
                int result = PlayerPrefs.GetInt(PREF_BATTLE_RESULT, -1);
                // Example: FindRival stores -1, so a match left before its result was written
                // reads -1 here, the flag is cleared and nothing is sent. For 0 or 1 the flag
                // stays set until SendBattleResult succeeds.
                if (result == 0 || result == 1)
                {
                    SendBattleResult(result == 0);
                    return;
                }
                PlayerPrefs.SetInt(PREF_BATTLE_NOW, 0);
            }

            sceneOnline.accessDialog.Hide();
            SetUser();

            // 不在の間に受けた対戦
            sceneOnline.battleDialog.Show(OnlineBattleDialog.DIALOG_TYPE.BATTLE_LEFT);
            SaveBeforeBattle();

            // false limits this to once per session flag; after a reported battle,
            // SendBattleResult forces the check.
            CheckAchieve(false);
        });

        sceneOnline.accessDialog.Show(false);
    }

    /// <summary>
    /// 対戦結果をサーバーへ送って結果を出す
    /// </summary>
    private void SendBattleResult(bool _win)
    {
        SingletonCustom<NiftyNetwork>.Instance.CallBattleResult(_win, delegate (NiftyNetwork.ReturnData _data)
        {
            sceneOnline.accessDialog.Hide();

            // On failure PREF_BATTLE_NOW stays 1, so the next Login sends the same result again;
            // the absence dialog and record baseline are skipped.
            if (_data.result == NiftyNetwork.RESULT.ACCESS_FAILED)
            {
                SetUser();
                sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
                return;
            }

            PlayerPrefs.SetInt(PREF_BATTLE_NOW, 0);

            CopyMyData();
            SetUser();
            SaveBeforeBattle();

            sceneOnline.battleDialog.Show(_win ? OnlineBattleDialog.DIALOG_TYPE.BATTLE_WIN : OnlineBattleDialog.DIALOG_TYPE.BATTLE_LOSE);

            CheckAchieve(true);
        });
    }

    /// <summary>
    /// 称号の獲得を確認（_force：確認済みでも確認する）
    /// </summary>
    public void CheckAchieve(bool _force)
    {
        // Once the flag is set, unforced calls return early; only a forced call or an outside
        // reset of this public field runs the check again.
        if (checkAchieveFlg && !_force)
        {
            return;
        }
        checkAchieveFlg = true;

        OnlineUserData.OpenAchieve(SingletonCustom<NiftyNetwork>.Instance.myData);
    }

    /// <summary>
    /// 対戦ボタン
    /// </summary>
    private void ClickBattle()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
        if (sceneOnline.helpDialog.showFlg) return;
        // The battle, profile and ranking handlers share these guards: network busy, help open, a
        // dialog state set, or a search running.
        if (StateType != STATE_TYPE.NONE || findRivalFlg) return;

        // 今日の無料対戦を使い切ったらポイントで対戦
        if (GetDayBattleNum() >= DAY_BATTLE_MAX)
        {
            // Example: with 10 free matches already counted today, the next tap opens the point
            // dialog instead of searching.
            StateType = STATE_TYPE.POINT;
            sceneOnline.pointDialog.Show();
            return;
        }

        FindRival();
    }

    /// <summary>
    /// プロフィールボタン
    /// </summary>
    private void ClickProfile()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
        if (sceneOnline.helpDialog.showFlg) return;
        if (StateType != STATE_TYPE.NONE || findRivalFlg) return;

        sceneOnline.ToProfile();
    }

    /// <summary>
    /// ランキングボタン
    /// </summary>
    private void ClickRanking()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;
        if (sceneOnline.helpDialog.showFlg) return;
        if (StateType != STATE_TYPE.NONE || findRivalFlg) return;

        sceneOnline.ToRanking();
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    private void ClickReturn()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Return is blocked only after a rival has been found, during the hand-off to battle;
        // during the search itself it still works.
        if (endFindRivalFlg) return;

        sceneOnline.ToTitle();
    }

    /// <summary>
    /// 対戦相手を探して対戦へ
    /// </summary>
    public void FindRival()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg()) return;

        // デバッグ：通信失敗にする
        if (sceneOnline.debugFailed != null && sceneOnline.debugFailed.DebugFailedFlg)
        {
            sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
            return;
        }

        // Set before the request so the menu buttons stay locked for the whole search; it is
        // cleared on failure or when WaitFindRival finishes.
        findRivalFlg = true;

        SingletonCustom<NiftyNetwork>.Instance.CallFindRival(delegate (NiftyNetwork.ReturnData _data)
        {
            if (_data.result == NiftyNetwork.RESULT.ACCESS_FAILED)
            {
                findRivalFlg = false;
                sceneOnline.accessDialog.Hide();
                sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
                return;
            }

            // The day count rises only after a successful search, so a failed one uses no free
            // match.
            AddDayBattleNum();
            CopyRivalData();

            // 対戦画面に出す名前と称号
            NiftyNetwork.UserData my = SingletonCustom<NiftyNetwork>.Instance.myData;
            NiftyNetwork.UserData rival = SingletonCustom<NiftyNetwork>.Instance.rivalData;
            // Stored under fixed keys so they outlast this scene; AchieveName replaces
            // out-of-range title indexes with a win-count title.
            PlayerPrefs.SetString("PREF_MY_NAME", my.userName);
            PlayerPrefs.SetString("PREF_MY_ACHIEVE", AchieveName(my.achieve1, my.achieveLink, my.achieve2, my.battleWin));
            PlayerPrefs.SetString("PREF_RIVAL_NAME", rival.userName);
            PlayerPrefs.SetString("PREF_RIVAL_ACHIEVE", AchieveName(rival.achieve1, rival.achieveLink, rival.achieve2, rival.battleWin));

            // 結果はリザルトが書く
            PlayerPrefs.SetInt(PREF_BATTLE_NOW, 1);
            // -1 means no result yet, and Login sends only 0 or 1; Save flushes everything before
            // the battle scene is loaded.
            PlayerPrefs.SetInt(PREF_BATTLE_RESULT, -1);
            PlayerPrefs.Save();

            StartCoroutine(WaitFindRival());
        });

        sceneOnline.accessDialog.Show(true);
    }

    private IEnumerator WaitFindRival()
    {
        // Polled once per frame, this keeps the searching display up until the access dialog has
        // shown for at least 2 s, even if the server replied sooner.
        while (sceneOnline.accessDialog.GetShowTime() < FIND_RIVAL_TIME)
        {
            yield return null;
        }

        findRivalFlg = false;
        endFindRivalFlg = true;
        sceneOnline.accessDialog.Hide();
        sceneOnline.ToBattle();
    }

    /// <summary>
    /// 今日の対戦回数を1回戻す（ポイントで対戦する分）
    /// </summary>
    public void MinusDayBattleNum()
    {
        // Goes through GetDayBattleNum, so on a new day this computes 0 - 1 and stores -1 under
        // today's date.
        SetDayBattleNum(GetDayBattleNum() - 1);
    }

    private void AddDayBattleNum()
    {
        SetDayBattleNum(GetDayBattleNum() + 1);
    }

    // 今日（サーバー時刻）の対戦回数
    private int GetDayBattleNum()
    {
        // If the stored date string differs from today's yyyyMMdd on the server clock, this reads
        // 0 while the old number stays stored; the next SetDayBattleNum overwrites both.
        string today = SingletonCustom<NiftyNetwork>.Instance.GetClock().ToString("yyyyMMdd");
        if (PlayerPrefs.GetString(PREF_DAY_BATTLE_DATE, string.Empty) != today)
        {
            return 0;
        }
        return PlayerPrefs.GetInt(PREF_DAY_BATTLE_NUM, 0);
    }

    private void SetDayBattleNum(int _num)
    {
        PlayerPrefs.SetString(PREF_DAY_BATTLE_DATE, SingletonCustom<NiftyNetwork>.Instance.GetClock().ToString("yyyyMMdd"));
        PlayerPrefs.SetInt(PREF_DAY_BATTLE_NUM, _num);
        PlayerPrefs.Save();
    }

    // 不在対戦の比較用に今の戦績を覚える
    private void SaveBeforeBattle()
    {
        PlayerPrefs.SetInt("DEFINE_BEFORE_WIN", sceneOnline.myData.win);
        PlayerPrefs.SetInt("DEFINE_BEFORE_LOSE", sceneOnline.myData.lose);
        PlayerPrefs.SetInt("DEFINE_BEFORE_DRAW", sceneOnline.myData.draw);
        PlayerPrefs.Save();
    }

    // サーバーの自分を画面のデータへ
    private void CopyMyData()
    {
        // Only the fields listed are copied; draw and editEraser are not among them and keep
        // whatever the scene struct already held.
        NiftyNetwork.UserData data = SingletonCustom<NiftyNetwork>.Instance.myData;
        sceneOnline.myData.name = data.userName;
        sceneOnline.myData.kindPen = data.kindPen;
        sceneOnline.myData.penColor = data.color;
        sceneOnline.myData.gender = data.gender;
        sceneOnline.myData.age = data.age;
        sceneOnline.myData.subject = data.subject;
        sceneOnline.myData.club = data.club;
        sceneOnline.myData.address = data.address;
        sceneOnline.myData.tactics = data.tactics;
        sceneOnline.myData.achieve1 = data.achieve1;
        sceneOnline.myData.achieve2 = data.achieve2;
        sceneOnline.myData.achieveLink = data.achieveLink;
        sceneOnline.myData.noBattle = data.noBattle;
        sceneOnline.myData.win = data.battleWin;
        sceneOnline.myData.lose = data.battleLose;
    }

    // サーバーの対戦相手を画面のデータへ
    private void CopyRivalData()
    {
        NiftyNetwork.UserData data = SingletonCustom<NiftyNetwork>.Instance.rivalData;
        sceneOnline.rivalData.name = data.userName;
        sceneOnline.rivalData.kindPen = data.kindPen;
        sceneOnline.rivalData.penColor = data.color;
        sceneOnline.rivalData.gender = data.gender;
        sceneOnline.rivalData.age = data.age;
        sceneOnline.rivalData.subject = data.subject;
        sceneOnline.rivalData.club = data.club;
        sceneOnline.rivalData.address = data.address;
        sceneOnline.rivalData.tactics = data.tactics;
        sceneOnline.rivalData.achieve1 = data.achieve1;
        sceneOnline.rivalData.achieve2 = data.achieve2;
        sceneOnline.rivalData.achieveLink = data.achieveLink;
        sceneOnline.rivalData.noBattle = data.noBattle;
        sceneOnline.rivalData.win = data.battleWin;
        sceneOnline.rivalData.lose = data.battleLose;
    }

    // 自分のプロフィールを表示
    private void SetUser()
    {
        // Reads sceneOnline.myData, so CopyMyData must run first for fresh server values to
        // appear.
        myUser.SetName(sceneOnline.myData.name);
        myUser.SetClubPen(sceneOnline.myData.kindPen, sceneOnline.myData.penColor);
        myUser.SetGender(sceneOnline.myData.gender);
        myUser.SetAge(sceneOnline.myData.age);
        myUser.SetSubject(sceneOnline.myData.subject);
        myUser.SetClub(sceneOnline.myData.club);
        myUser.SetAddrress(sceneOnline.myData.address);
        myUser.SetTactics(sceneOnline.myData.tactics);
        myUser.SetBattle(sceneOnline.myData.win, sceneOnline.myData.lose, sceneOnline.myData.draw);
        myUser.SetAchieve(sceneOnline.myData.achieve1, sceneOnline.myData.achieve2, sceneOnline.myData.achieveLink);
        myUser.Commit();
    }

    // 称号1 + 助詞 + 称号2（読めない番号なら勝利数の称号）
    private static string AchieveName(int _achieve1, int _achieveLink, int _achieve2, int _win)
    {
        // If any index is past its table, achieve1 becomes the win-count title from
        // CheckDefaultAchieveWinNum and achieve2 and the link become 0. Example: with 25 wins this
        // is the last row whose win requirement is 25 or less, joined to link 0 and row 0.
        if (OnlineUserData.AchiveList.GetLength(0) <= _achieve1 ||
            OnlineUserData.AchiveList.GetLength(0) <= _achieve2 ||
            OnlineUserData.AchiveLinkList.Length <= _achieveLink)
        {
            _achieve1 = OnlineUserData.CheckDefaultAchieveWinNum(_win);
            _achieve2 = 0;
            _achieveLink = 0;
        }
        return OnlineUserData.AchiveList[_achieve1, 0] + OnlineUserData.AchiveLinkList[_achieveLink] + OnlineUserData.AchiveList[_achieve2, 0];
    }
}
