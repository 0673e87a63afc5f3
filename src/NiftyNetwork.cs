/*
 * Wraps NCMB calls for the game's online features: server time and notices, sign-up, profile
 * update, delete and login, rival search, battle results, and the daily and profile rankings. Each
 * public Call method starts a coroutine that raises accessCount and waits one frame. The coroutine
 * then issues NCMB async calls through helpers that return a Request, polling its end flag each
 * frame. Each return path of the coroutines goes through End, which stores the result, lowers
 * accessCount and then runs the callback. Shared state is myData, rivalData, rivalDataList, the
 * server-clock fields, and the user id kept in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NCMB;
using UnityEngine;

/// <summary>
/// ゲームサーバー（NCMB）との通信
/// 呼び出しはすべて非同期：通信中は GetAccessFlg() が true になり、結果は次のフレーム以降に
/// CallBackData へ ReturnData で返る（コールバックの時には通信中フラグは下りている）
/// </summary>
public class NiftyNetwork : SingletonCustom<NiftyNetwork>
{
    /// <summary>
    /// 通信結果
    /// </summary>
    public enum RESULT
    {
        SUCCESS,            // 成功
        FAULT,              // 通信失敗
        OLD_VERSION,        // アプリのバージョンが古い（時刻は取得済み）
        SERVER_INFO,        // サーバーからのお知らせがある（時刻は取得済み）
        SERVER_STOP,        // サーバー停止中（時刻は取得済み）
        /// <summary>
        /// ACCESS_FAILED has the same value as FAULT, so a check against either name matches the
        /// same results.
        /// </summary>
        ACCESS_FAILED = FAULT,
    }

    // 登録・更新の結果（成功は RESULT.SUCCESS）
    public static class RESULT_TYPE
    {
        /// <summary>
        /// RESULT_TYPE.FAILED, RESULT_VALUE.NG and CALL_RESULT.NG all equal RESULT.FAULT, so
        /// callers may compare with any of them.
        /// </summary>
        public const RESULT FAILED = RESULT.FAULT;
    }

    // ランキング取得の結果（成功は RESULT.SUCCESS）
    public static class RESULT_VALUE
    {
        public const RESULT NG = RESULT.FAULT;
    }

    // 対戦相手取得の結果（成功は RESULT.SUCCESS）
    public static class CALL_RESULT
    {
        public const RESULT NG = RESULT.FAULT;
    }

    /// <summary>
    /// プロフィールランキングの種類
    /// </summary>
    public enum RANKING_KIND
    {
        ADDRESS,    // 出身地
        CLUB,       // 部活
        SUBJECT,    // 得意教科
    }

    /// <summary>
    /// 全国遠征の対戦相手の探し方
    /// </summary>
    public enum COMPETITION
    {
        PREFECTURAL,    // 同じ都道府県から
        REGIONAL,       // 同じ地方から
        NATIONAL,       // 全国から
    }

    /// <summary>
    /// サーバーに保存されたユーザー
    /// </summary>
    public struct UserData
    {
        public string userId;       // サーバーでのID（未登録・未取得は空）
        public string userName;
        public int kindPen;         // ラケットの種類
        public int color;           // ラケットの色
        public int gender;
        public int age;
        public int subject;
        public int club;
        public int address;
        public int tactics;
        public int achieve1;
        public int achieve2;
        public int achieveLink;
        /// <summary>
        /// RivalQuery only matches rows where this is 0.
        /// </summary>
        public int noBattle;        // 1:不在時の対戦を受けない
        public int battleWin;
        public int battleLose;
        /// <summary>
        /// Set to DateTime.MinValue by ToUserData when the server row has no date stored here.
        /// </summary>
        public DateTime editableTime;   // この日からプロフィールを編集できる
    }

    /// <summary>
    /// プロフィールランキングの1項目（一覧の番号とその勝利数）
    /// </summary>
    public struct ProfileData
    {
        /// <summary>
        /// index is a position in the matching OnlineUserData list; count is the sum of battleWin
        /// for every user with that entry.
        /// </summary>
        public int index;
        public int count;
    }

    /// <summary>
    /// 通信の結果
    /// </summary>
    public class ReturnData
    {
        /// <summary>
        /// サーバーからの設定（お知らせ・おすすめアプリ）
        /// </summary>
        public class ServerData
        {
            public string message = string.Empty;
            /// <summary>
            /// The defaults stay when the ServerInfo class has no row or lacks a field.
            /// </summary>
            public int appNum = -1;
            public int appTextNum = 0;
            public int nativeNum = -1;
            public string showAppData = string.Empty;
            public string showNativeData = string.Empty;
        }

        /// <summary>
        /// 出身地・部活・得意教科ごとの勝利数（多い順、全項目）と全体の勝利数
        /// </summary>
        public class ProfileRanking
        {
            /// <summary>
            /// Each array has one entry per list item, including those with zero wins, so ranks
            /// cover the whole list.
            /// </summary>
            public ProfileData[] addressRankArray;
            public ProfileData[] clubRankArray;
            public ProfileData[] subjectRankArray;
            public int addressRankAll;
            public int clubRankAll;
            public int subjectRankAll;
        }

        /// <summary>
        /// その日の勝利数ランキング（順位順）
        /// </summary>
        public class DailyRanking
        {
            public UserData[] rankArray = new UserData[0];
        }

        /// <summary>
        /// End always overwrites this before the callback runs.
        /// </summary>
        public RESULT result = RESULT.SUCCESS;
        public ServerData serverData = new ServerData();
        /// <summary>
        /// Left null except by _CallGetProfileRanking after a full read; dailyRanking is set only
        /// by _CallGetDailyRanking.
        /// </summary>
        public ProfileRanking profileRanking;
        public DailyRanking dailyRanking;
    }

    public delegate void CallBackData(ReturnData _data);

    // サーバーのクラス名
    private const string CLASS_USER = "UserData";
    private const string CLASS_DAILY = "DailyRanking";
    private const string CLASS_SERVER = "ServerInfo";

    // 端末に保存するキー
    private const string PREF_USER_ID = "DEFINE_USER_ID";
    private const string PREF_SIGN_UP = "DEFINE_SIGN_UP";

    // プロフィール（アイコン用の項目）を変えたあと編集できない日数
    private const int EDITABLE_DAYS = 7;
    // 日別ランキングの人数
    private const int DAILY_RANKING_MAX = 100;
    // 全国遠征の対戦相手の数
    private const int COMPETITION_RIVAL_NUM = 7;
    // 一度に取得できる件数
    private const int FIND_LIMIT = 1000;

    // 自分
    public UserData myData = new UserData { userId = string.Empty, userName = string.Empty };
    // オンライン対戦の相手
    public UserData rivalData;
    // 全国遠征の相手
    public UserData[] rivalDataList = new UserData[0];
    // 通信中ダイアログでネイティブ広告を出すか
    public bool popNaiveAd;

    // 通信中の数
    private int accessCount;
    // サーバー時刻と、それを受け取った時の経過時間
    private bool clockFlg;
    /// <summary>
    /// GetClock advances serverClock by the real seconds passed since serverClockTime was taken.
    /// </summary>
    private DateTime serverClock;
    private float serverClockTime;

    /// <summary>
    /// NCMB の非同期呼び出し1回分の結果
    /// </summary>
    private class Request
    {
        /// <summary>
        /// Each helper sets end after the other fields, so a coroutine that sees end can read the
        /// rest.
        /// </summary>
        public bool end;
        public NCMBException error;
        public List<NCMBObject> objects;
        public int count;
        public DateTime time;
    }

    /// <summary>
    /// 通信中か
    /// </summary>
    public bool GetAccessFlg()
    {
        // A counter rather than a flag, because several calls may run at once.
        return accessCount > 0;
    }

    /// <summary>
    /// 登録したユーザーのID（未登録なら空）
    /// </summary>
    public string GetUserId()
    {
        // Empty until a sign-up stores the server's ObjectId; a delete removes it again.
        return PlayerPrefs.GetString(PREF_USER_ID, string.Empty);
    }

    /// <summary>
    /// サーバーの現在時刻（CallTime で受け取った時刻からの経過で進む。未取得なら端末の時刻）
    /// </summary>
    public DateTime GetClock()
    {
        if (!clockFlg)
        {
            return DateTime.Now;
        }
        // realtimeSinceStartup is not affected by timeScale. Example: server time 12:00:00
        // received at 30 s; at 95 s this returns 12:01:05.
        return serverClock.AddSeconds(Time.realtimeSinceStartup - serverClockTime);
    }

    /// <summary>
    /// サーバー時刻とサーバーの設定を取得
    /// 結果：FAULT / SERVER_STOP / OLD_VERSION / SERVER_INFO（serverData.message）/ SUCCESS
    /// </summary>
    public void CallTime(CallBackData _callBack)
    {
        // Every public Call method returns at once; the result comes only through the callback.
        StartCoroutine(_CallTime(_callBack));
    }

    /// <summary>
    /// ユーザー登録（成功すると myData に入り、IDと登録済みを端末に保存）
    /// </summary>
    public void CallSignUp(string _name, int _kindPen, int _color, int _gender, int _age, int _subject, int _club, int _address,
        int _tactics, int _achieve1, int _achieve2, int _achieveLink, int _noBattle, CallBackData _callBack)
    {
        UserData data = new UserData();
        data.userName = _name;
        data.kindPen = _kindPen;
        data.color = _color;
        data.gender = _gender;
        data.age = _age;
        data.subject = _subject;
        data.club = _club;
        data.address = _address;
        data.tactics = _tactics;
        data.achieve1 = _achieve1;
        data.achieve2 = _achieve2;
        data.achieveLink = _achieveLink;
        data.noBattle = _noBattle;
        // The userId and editableTime are not set here; the coroutine fills them in.
        StartCoroutine(_CallSignUp(data, _callBack));
    }

    /// <summary>
    /// myData のプロフィールをサーバーに保存（戦績はサーバーのまま）
    /// _iconFlg：アイコン用の項目を変えた（しばらく編集できなくなる）
    /// </summary>
    public void CallUpdateUserData(bool _iconFlg, CallBackData _callBack)
    {
        StartCoroutine(_CallUpdateUserData(_iconFlg, _callBack));
    }

    /// <summary>
    /// 登録したユーザーをサーバーから消し、端末の登録（IDと登録済み）と myData を消す
    /// </summary>
    public void CallDeleteUserData(CallBackData _callBack)
    {
        StartCoroutine(_CallDeleteUserData(_callBack));
    }

    /// <summary>
    /// 登録したユーザーをサーバーから読んで myData に入れる（未登録なら何もせず成功）
    /// </summary>
    public void CallLogin(CallBackData _callBack)
    {
        StartCoroutine(_CallLogin(_callBack));
    }

    /// <summary>
    /// オンライン対戦の相手を探して rivalData に入れる（自分と不在対戦を受けない人は除く）
    /// </summary>
    public void CallFindRival(CallBackData _callBack)
    {
        StartCoroutine(_CallFindRival(_callBack));
    }

    /// <summary>
    /// rivalData との対戦結果を保存（双方の戦績と勝った側の今日の勝利数）。myData は更新後の値になる
    /// </summary>
    public void CallBattleResult(bool _win, CallBackData _callBack)
    {
        StartCoroutine(_CallBattleResult(_win, _callBack));
    }

    /// <summary>
    /// 今日（false なら昨日）の勝利数ランキング → dailyRanking.rankArray
    /// </summary>
    public void CallGetDailyRanking(bool _toDay, CallBackData _callBack)
    {
        StartCoroutine(_CallGetDailyRanking(_toDay, _callBack));
    }

    /// <summary>
    /// 出身地・部活・得意教科ごとの勝利数ランキング → profileRanking
    /// </summary>
    public void CallGetProfileRanking(CallBackData _callBack)
    {
        StartCoroutine(_CallGetProfileRanking(_callBack));
    }

    /// <summary>
    /// 全国遠征の対戦相手を探す：myData を読み直し、条件に合う相手を最大7人 rivalDataList に入れる
    /// </summary>
    public void CallFindRivalCompetition(COMPETITION _competition, CallBackData _callBack)
    {
        StartCoroutine(_CallFindRivalCompetition(_competition, _callBack));
    }

    private IEnumerator _CallTime(CallBackData _callBack)
    {
        accessCount++;
        // Waiting one frame first means even an immediate failure reaches the callback after the
        // caller has returned, with GetAccessFlg already true meanwhile.
        yield return null;

        ReturnData data = new ReturnData();

        // The clock is stored as soon as the time arrives. A later ServerInfo failure, stop or old
        // version still leaves GetClock on server time.
        Request time = ServerTime();
        while (!time.end) yield return null;
        if (time.error != null)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }
        clockFlg = true;
        serverClock = time.time;
        serverClockTime = Time.realtimeSinceStartup;

        NCMBQuery<NCMBObject> query = NCMBQuery<NCMBObject>.GetQuery(CLASS_SERVER);
        // Only the first ServerInfo row is read; with no rows the result stays SUCCESS with
        // default serverData.
        query.Limit = 1;
        Request info = Find(query);
        while (!info.end) yield return null;
        if (info.error != null)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }

        RESULT result = RESULT.SUCCESS;
        if (info.objects.Count > 0)
        {
            NCMBObject server = info.objects[0];
            data.serverData.message = GetString(server, "message");
            data.serverData.appNum = GetInt(server, "appNum", -1);
            data.serverData.appTextNum = GetInt(server, "appTextNum", 0);
            data.serverData.nativeNum = GetInt(server, "nativeNum", -1);
            data.serverData.showAppData = GetString(server, "showAppData");
            data.serverData.showNativeData = GetString(server, "showNativeData");

            // Stop outranks old version, which outranks a message. Example: stop 0, old version
            // and a message give OLD_VERSION, yet serverData.message is still filled.
            if (GetInt(server, "stop", 0) != 0)
            {
                result = RESULT.SERVER_STOP;
            }
            else if (IsOldVersion(GetString(server, "version")))
            {
                result = RESULT.OLD_VERSION;
            }
            else if (data.serverData.message != string.Empty)
            {
                result = RESULT.SERVER_INFO;
            }
        }

        End(_callBack, data, result);
    }

    private IEnumerator _CallSignUp(UserData _data, CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        // 登録した日から編集できる
        _data.editableTime = GetClock().Date;

        NCMBObject user = new NCMBObject(CLASS_USER);
        SetProfile(user, _data);
        // A new user starts at 0 wins and 0 losses. Its editableTime is today's date, so editing
        // is allowed at once.
        user["battleWin"] = 0;
        user["battleLose"] = 0;
        user["editableTime"] = _data.editableTime;
        Request save = Save(user);
        while (!save.end) yield return null;
        if (save.error != null)
        {
            End(_callBack, data, RESULT_TYPE.FAILED);
            yield break;
        }

        // ObjectId is known only after the save; storing it in PlayerPrefs is what lets GetUserId,
        // login and later calls find this user.
        _data.userId = user.ObjectId;
        myData = _data;
        PlayerPrefs.SetString(PREF_USER_ID, user.ObjectId);
        PlayerPrefs.SetInt(PREF_SIGN_UP, 1);
        PlayerPrefs.Save();

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallUpdateUserData(bool _iconFlg, CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        // Fails without any network use when no user is loaded into myData.
        if (string.IsNullOrEmpty(myData.userId))
        {
            End(_callBack, data, RESULT_TYPE.FAILED);
            yield break;
        }

        // The old edit date is kept unless icon fields change. myData takes the new date only
        // after the save succeeds.
        DateTime editableTime = myData.editableTime;
        NCMBObject user = new NCMBObject(CLASS_USER);
        // Setting ObjectId points the save at the existing row. Only profile fields and maybe
        // editableTime are written, so the battle record is untouched.
        user.ObjectId = myData.userId;
        SetProfile(user, myData);
        if (_iconFlg)
        {
            // Example: called at 15:00 on day D, the date becomes midnight of day D+7.
            editableTime = GetClock().Date.AddDays(EDITABLE_DAYS);
            user["editableTime"] = editableTime;
        }
        Request save = Save(user);
        while (!save.end) yield return null;
        if (save.error != null)
        {
            End(_callBack, data, RESULT_TYPE.FAILED);
            yield break;
        }

        myData.editableTime = editableTime;
        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallDeleteUserData(CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        NCMBObject user = new NCMBObject(CLASS_USER);
        // Deletes by the id stored on the device, not by myData.userId.
        user.ObjectId = GetUserId();
        Request delete = Delete(user);
        while (!delete.end) yield return null;
        if (delete.error != null)
        {
            End(_callBack, data, RESULT_TYPE.FAILED);
            yield break;
        }

        // Device data and myData are cleared only after the server delete succeeds, so a failed
        // delete leaves the login intact.
        myData = new UserData { userId = string.Empty, userName = string.Empty };
        PlayerPrefs.DeleteKey(PREF_USER_ID);
        PlayerPrefs.DeleteKey(PREF_SIGN_UP);
        PlayerPrefs.Save();

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallLogin(CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();
        string id = GetUserId();
        // With no stored id the call succeeds and leaves myData as it was.
        if (id != string.Empty)
        {
            Request fetch = FetchUser(id);
            while (!fetch.end) yield return null;
            if (fetch.error != null)
            {
                End(_callBack, data, RESULT.FAULT);
                yield break;
            }
            // FetchUser always places its object at index 0, even on error, which is why the error
            // is checked first.
            myData = ToUserData(fetch.objects[0]);
        }

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallFindRival(CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        // Counting first lets one random Skip pick a candidate without reading them all. Example:
        // count 5 gives Skip 0 to 4, since the int Range excludes its maximum.
        Request count = Count(RivalQuery());
        while (!count.end) yield return null;
        if (count.error != null || count.count == 0)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }

        NCMBQuery<NCMBObject> query = RivalQuery();
        query.Skip = UnityEngine.Random.Range(0, count.count);
        query.Limit = 1;
        Request find = Find(query);
        while (!find.end) yield return null;
        // Rows can vanish between the count and the find, so an empty page is a FAULT too.
        if (find.error != null || find.objects.Count == 0)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }

        rivalData = ToUserData(find.objects[0]);
        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallBattleResult(bool _win, CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        // Reads the server row rather than trusting myData, so the increment applies to the stored
        // value. Example: stored battleWin 12 is saved as 13.
        Request fetchMe = FetchUser(GetUserId());
        while (!fetchMe.end) yield return null;
        if (fetchMe.error != null)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }
        NCMBObject me = fetchMe.objects[0];
        me[_win ? "battleWin" : "battleLose"] = GetInt(me, _win ? "battleWin" : "battleLose", 0) + 1;
        Request saveMe = Save(me);
        while (!saveMe.end) yield return null;
        if (saveMe.error != null)
        {
            End(_callBack, data, RESULT.FAULT);
            yield break;
        }
        // myData is rebuilt from the saved object, so it holds the new record.
        myData = ToUserData(me);

        // 相手の戦績（相手が消えていれば自分の分だけ）
        string winnerId = _win ? me.ObjectId : null;
        // Failing to fetch or save the rival does not fail the call. On a loss, though, the rival
        // counts as winner only if its save succeeded.
        if (!string.IsNullOrEmpty(rivalData.userId))
        {
            Request fetchRival = FetchUser(rivalData.userId);
            while (!fetchRival.end) yield return null;
            if (fetchRival.error == null)
            {
                NCMBObject rival = fetchRival.objects[0];
                rival[_win ? "battleLose" : "battleWin"] = GetInt(rival, _win ? "battleLose" : "battleWin", 0) + 1;
                Request saveRival = Save(rival);
                while (!saveRival.end) yield return null;
                if (!_win && saveRival.error == null)
                {
                    winnerId = rival.ObjectId;
                }
            }
        }

        // 勝った側の今日の勝利数
        if (winnerId != null)
        {
            // Daily rows are keyed by user id plus the day string of GetClock, so days follow
            // server time once CallTime has run.
            NCMBQuery<NCMBObject> query = NCMBQuery<NCMBObject>.GetQuery(CLASS_DAILY);
            query.WhereEqualTo("userId", winnerId);
            query.WhereEqualTo("date", DateKey(GetClock()));
            Request find = Find(query);
            while (!find.end) yield return null;
            if (find.error != null)
            {
                End(_callBack, data, RESULT.FAULT);
                yield break;
            }
            NCMBObject daily;
            // Adds to an existing row for that user and day, or creates one at 1 win.
            if (find.objects.Count > 0)
            {
                daily = find.objects[0];
                daily["win"] = GetInt(daily, "win", 0) + 1;
            }
            else
            {
                daily = new NCMBObject(CLASS_DAILY);
                daily["userId"] = winnerId;
                daily["date"] = DateKey(GetClock());
                daily["win"] = 1;
            }
            Request save = Save(daily);
            while (!save.end) yield return null;
            if (save.error != null)
            {
                End(_callBack, data, RESULT.FAULT);
                yield break;
            }
        }

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallGetDailyRanking(bool _toDay, CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();
        data.dailyRanking = new ReturnData.DailyRanking();

        NCMBQuery<NCMBObject> query = NCMBQuery<NCMBObject>.GetQuery(CLASS_DAILY);
        // false looks one day back from GetClock, so "yesterday" follows the same clock as the key
        // written by battle results.
        query.WhereEqualTo("date", DateKey(GetClock().AddDays(_toDay ? 0 : -1)));
        query.OrderByDescending("win");
        query.Limit = DAILY_RANKING_MAX;
        Request find = Find(query);
        while (!find.end) yield return null;
        if (find.error != null)
        {
            End(_callBack, data, RESULT_VALUE.NG);
            yield break;
        }

        // ids keep the order of the win-sorted rows, which sets the final ranking order.
        List<string> ids = new List<string>();
        for (int i = 0; i < find.objects.Count; i++)
        {
            ids.Add(GetString(find.objects[i], "userId"));
        }

        // With no rows for that day, rankArray stays the empty array it was made with, and the
        // result is SUCCESS.
        if (ids.Count > 0)
        {
            NCMBQuery<NCMBObject> userQuery = NCMBQuery<NCMBObject>.GetQuery(CLASS_USER);
            // The profiles arrive in server order, so they are put into a map by ObjectId and
            // reordered by ids.
            userQuery.WhereContainedIn("objectId", ids);
            userQuery.Limit = DAILY_RANKING_MAX;
            Request users = Find(userQuery);
            while (!users.end) yield return null;
            if (users.error != null)
            {
                End(_callBack, data, RESULT_VALUE.NG);
                yield break;
            }

            // 勝利数の順に並べる（消えたユーザーは除く）
            Dictionary<string, UserData> userMap = new Dictionary<string, UserData>();
            for (int i = 0; i < users.objects.Count; i++)
            {
                userMap[users.objects[i].ObjectId] = ToUserData(users.objects[i]);
            }
            List<UserData> rank = new List<UserData>();
            // Users whose rows are gone are skipped, so rankArray can be shorter than the daily
            // rows found.
            for (int i = 0; i < ids.Count; i++)
            {
                if (userMap.ContainsKey(ids[i]))
                {
                    rank.Add(userMap[ids[i]]);
                }
            }
            data.dailyRanking.rankArray = rank.ToArray();
        }

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallGetProfileRanking(CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        // One win counter per list entry, indexed by the value stored in the user's address, club
        // or subject.
        int[] addressWin = new int[OnlineUserData.AddressList.Length];
        int[] clubWin = new int[OnlineUserData.ClubList.Length];
        int[] subjectWin = new int[OnlineUserData.SubjectList.Length];

        // 全ユーザーを読む
        int skip = 0;
        // Reads pages of FIND_LIMIT until a short page comes. Example: 2500 users load as 1000,
        // 1000 and 500. With exactly 2000, a third, empty page ends the loop.
        while (true)
        {
            NCMBQuery<NCMBObject> query = NCMBQuery<NCMBObject>.GetQuery(CLASS_USER);
            query.Skip = skip;
            query.Limit = FIND_LIMIT;
            Request find = Find(query);
            while (!find.end) yield return null;
            if (find.error != null)
            {
                End(_callBack, data, RESULT_VALUE.NG);
                yield break;
            }

            for (int i = 0; i < find.objects.Count; i++)
            {
                UserData user = ToUserData(find.objects[i]);
                // AddWin drops values outside the list, so bad profile numbers do not throw.
                AddWin(addressWin, user.address, user.battleWin);
                AddWin(clubWin, user.club, user.battleWin);
                AddWin(subjectWin, user.subject, user.battleWin);
            }

            if (find.objects.Count < FIND_LIMIT)
            {
                break;
            }
            skip += FIND_LIMIT;
        }

        // Built only after every page loads; on failure profileRanking stays null.
        data.profileRanking = new ReturnData.ProfileRanking();
        data.profileRanking.addressRankArray = CreateRank(addressWin, out data.profileRanking.addressRankAll);
        data.profileRanking.clubRankArray = CreateRank(clubWin, out data.profileRanking.clubRankAll);
        data.profileRanking.subjectRankArray = CreateRank(subjectWin, out data.profileRanking.subjectRankAll);

        End(_callBack, data, RESULT.SUCCESS);
    }

    private IEnumerator _CallFindRivalCompetition(COMPETITION _competition, CallBackData _callBack)
    {
        accessCount++;
        yield return null;

        ReturnData data = new ReturnData();

        string id = GetUserId();
        // An unregistered device fails before any network use.
        if (id == string.Empty)
        {
            End(_callBack, data, CALL_RESULT.NG);
            yield break;
        }
        Request fetch = FetchUser(id);
        while (!fetch.end) yield return null;
        if (fetch.error != null)
        {
            End(_callBack, data, CALL_RESULT.NG);
            yield break;
        }
        // myData is refreshed first so the address filter uses the stored profile.
        myData = ToUserData(fetch.objects[0]);

        NCMBQuery<NCMBObject> query = RivalQuery();
        // NATIONAL adds no address filter; all three still exclude self and noBattle users.
        if (_competition == COMPETITION.PREFECTURAL)
        {
            query.WhereEqualTo("address", myData.address);
        }
        else if (_competition == COMPETITION.REGIONAL)
        {
            query.WhereContainedIn("address", RegionalAddressList(myData.address));
        }
        // At most FIND_LIMIT candidates come back, and the random pick is made only among them.
        query.Limit = FIND_LIMIT;
        Request find = Find(query);
        while (!find.end) yield return null;
        if (find.error != null)
        {
            End(_callBack, data, CALL_RESULT.NG);
            yield break;
        }

        // ランダムに選ぶ
        List<NCMBObject> list = find.objects;
        // Fisher-Yates shuffle; Range(0, i + 1) can return i, so an item may stay in place.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            NCMBObject work = list[i];
            list[i] = list[j];
            list[j] = work;
        }
        // Example: 3 matches give 3 rivals; 0 matches give an empty array, still with SUCCESS.
        int num = Mathf.Min(list.Count, COMPETITION_RIVAL_NUM);
        rivalDataList = new UserData[num];
        for (int i = 0; i < num; i++)
        {
            rivalDataList[i] = ToUserData(list[i]);
        }

        End(_callBack, data, RESULT.SUCCESS);
    }

    /// <summary>
    /// 通信を終えて結果を返す
    /// </summary>
    private void End(CallBackData _callBack, ReturnData _data, RESULT _result)
    {
        // accessCount drops before the callback, so a callback that starts another call sees a
        // correct count.
        _data.result = _result;
        accessCount--;
        if (_callBack != null)
        {
            _callBack(_data);
        }
    }

    // 対戦相手になれるユーザー（自分と不在対戦を受けない人を除く）
    private NCMBQuery<NCMBObject> RivalQuery()
    {
        NCMBQuery<NCMBObject> query = NCMBQuery<NCMBObject>.GetQuery(CLASS_USER);
        // Filters by the device's stored id, so an unregistered device excludes no one by id.
        query.WhereNotEqualTo("objectId", GetUserId());
        query.WhereEqualTo("noBattle", 0);
        return query;
    }

    private Request ServerTime()
    {
        Request request = new Request();
        // The Request is returned before the time arrives; the coroutine polls end until the
        // callback fills it.
        NCMBServer.GetTimeAsync((DateTime _time, NCMBException _error) =>
        {
            request.time = _time;
            request.error = _error;
            request.end = true;
        });
        return request;
    }

    private Request FetchUser(string _id)
    {
        Request request = new Request();
        NCMBObject user = new NCMBObject(CLASS_USER);
        user.ObjectId = _id;
        user.FetchAsync((NCMBException _error) =>
        {
            request.error = _error;
            // The list is set on error too, so objects[0] always exists after end, though its
            // fields may not be loaded.
            request.objects = new List<NCMBObject> { user };
            request.end = true;
        });
        return request;
    }

    private Request Save(NCMBObject _obj)
    {
        Request request = new Request();
        _obj.SaveAsync((NCMBException _error) =>
        {
            request.error = _error;
            request.end = true;
        });
        return request;
    }

    private Request Delete(NCMBObject _obj)
    {
        Request request = new Request();
        _obj.DeleteAsync((NCMBException _error) =>
        {
            request.error = _error;
            request.end = true;
        });
        return request;
    }

    private Request Find(NCMBQuery<NCMBObject> _query)
    {
        Request request = new Request();
        _query.FindAsync((List<NCMBObject> _objects, NCMBException _error) =>
        {
            request.objects = _objects;
            request.error = _error;
            request.end = true;
        });
        return request;
    }

    private Request Count(NCMBQuery<NCMBObject> _query)
    {
        Request request = new Request();
        _query.CountAsync((int _count, NCMBException _error) =>
        {
            request.count = _count;
            request.error = _error;
            request.end = true;
        });
        return request;
    }

    // プロフィールの項目を書く（戦績と編集可能日は別）
    private static void SetProfile(NCMBObject _obj, UserData _data)
    {
        _obj["userName"] = _data.userName;
        _obj["kindPen"] = _data.kindPen;
        _obj["color"] = _data.color;
        _obj["gender"] = _data.gender;
        _obj["age"] = _data.age;
        _obj["subject"] = _data.subject;
        _obj["club"] = _data.club;
        _obj["address"] = _data.address;
        _obj["tactics"] = _data.tactics;
        _obj["achieve1"] = _data.achieve1;
        _obj["achieve2"] = _data.achieve2;
        _obj["achieveLink"] = _data.achieveLink;
        _obj["noBattle"] = _data.noBattle;
    }

    private static UserData ToUserData(NCMBObject _obj)
    {
        UserData data = new UserData();
        data.userId = _obj.ObjectId;
        data.userName = GetString(_obj, "userName");
        data.kindPen = GetInt(_obj, "kindPen", 0);
        data.color = GetInt(_obj, "color", 0);
        data.gender = GetInt(_obj, "gender", 0);
        data.age = GetInt(_obj, "age", 0);
        data.subject = GetInt(_obj, "subject", 0);
        data.club = GetInt(_obj, "club", 0);
        data.address = GetInt(_obj, "address", 0);
        data.tactics = GetInt(_obj, "tactics", 0);
        data.achieve1 = GetInt(_obj, "achieve1", 0);
        data.achieve2 = GetInt(_obj, "achieve2", 0);
        data.achieveLink = GetInt(_obj, "achieveLink", 0);
        data.noBattle = GetInt(_obj, "noBattle", 0);
        data.battleWin = GetInt(_obj, "battleWin", 0);
        data.battleLose = GetInt(_obj, "battleLose", 0);
        // A missing or non-DateTime value becomes DateTime.MinValue rather than throwing.
        data.editableTime = (_obj.ContainsKey("editableTime") && _obj["editableTime"] is DateTime) ? (DateTime)_obj["editableTime"] : DateTime.MinValue;
        return data;
    }

    private static int GetInt(NCMBObject _obj, string _key, int _default)
    {
        if (!_obj.ContainsKey(_key) || _obj[_key] == null)
        {
            return _default;
        }
        // Convert.ToInt32 accepts whatever numeric type the stored value has been read as.
        return Convert.ToInt32(_obj[_key]);
    }

    private static string GetString(NCMBObject _obj, string _key)
    {
        if (!_obj.ContainsKey(_key) || _obj[_key] == null)
        {
            return string.Empty;
        }
        return _obj[_key].ToString();
    }

    // 同じ地方の出身地（北海道は東北と同じ大会：OnlineUserData.REGIONAL_ADDRESS）
    private static List<int> RegionalAddressList(int _address)
    {
        List<int> list = new List<int>();
        for (int i = 0; i < OnlineUserData.AddressList.Length; i++)
        {
            // Compares region names of every address with that of _address, so each entry sharing
            // a name is included.
            if (RegionalName(i) == RegionalName(_address))
            {
                list.Add(i);
            }
        }
        return list;
    }

    private static string RegionalName(int _address)
    {
        // This one address is looked up one index higher, so it takes the region name of the next
        // entry and is grouped with it.
        if (_address == (int)OnlineUserData.REGIONAL_ADDRESS.HOKKAIDO_TOHOKU)
        {
            _address++;
        }
        return GameDataParams.GetRegionalName(_address);
    }

    // 日別ランキングの日付
    private static string DateKey(DateTime _date)
    {
        // An 8-digit year-month-day string; every daily row write and query uses this same key.
        return _date.ToString("yyyyMMdd");
    }

    private static void AddWin(int[] _list, int _index, int _win)
    {
        // Indexes outside the array are ignored rather than throwing.
        if (0 <= _index && _index < _list.Length)
        {
            _list[_index] += _win;
        }
    }

    // 勝利数の多い順（同数は番号順）
    private static ProfileData[] CreateRank(int[] _win, out int _all)
    {
        ProfileData[] rank = new ProfileData[_win.Length];
        _all = 0;
        for (int i = 0; i < _win.Length; i++)
        {
            rank[i].index = i;
            rank[i].count = _win[i];
            _all += _win[i];
        }
        // Array.Sort is not stable, so ties are broken by index. Example: wins [5, 9, 5] rank as
        // indices 1, 0, 2.
        Array.Sort(rank, (ProfileData a, ProfileData b) => a.count != b.count ? b.count.CompareTo(a.count) : a.index.CompareTo(b.index));
        return rank;
    }

    // サーバーが求めるバージョンよりアプリが古いか
    private static bool IsOldVersion(string _need)
    {
        Version need;
        Version now;
        // If either version string fails to parse, the app is not treated as old.
        if (!Version.TryParse(_need, out need) || !Version.TryParse(Application.version, out now))
        {
            return false;
        }
        // Version compares part by part as numbers. Example: 1.10 is newer than 1.2, unlike a
        // string compare.
        return now < need;
    }
}
