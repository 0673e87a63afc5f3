/*
 * Holds one player's profile as indexes into shared option tables, and decides which titles the
 * local player has unlocked. The option and title tables are read from NetworkFieldList when the
 * static fields initialise; each title row carries a bracketed requirement text in its second
 * column. OpenAchieve walks every row, skips rows already marked open in PlayerPrefs, tests the
 * text in CheckRequire, and on success stores the open mark and queues the index in newAchieveList
 * until DeleteNewAchieve clears it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// オンラインモードのユーザー情報（画面で編集中の自分・対戦相手）と
/// プロフィールの選択肢（性別・教科・部活・出身地・作戦・称号・助詞）の一覧
/// </summary>
public struct OnlineUserData
{
    // 名前
    public string name;
    // ラケット（ペン）の種類と色
    public int kindPen;
    public int penColor;
    // 編集済みラケットのデータ
    public string editEraser;
    // 性別・年齢・得意教科・部活・出身地・作戦（各一覧の番号）
    public int gender;
    public int age;
    public int subject;
    public int club;
    public int address;
    public int tactics;
    // 戦績
    public int win;
    public int lose;
    public int draw;
    // 称号1 + 助詞 + 称号2
    public int achieve1;
    public int achieve2;
    public int achieveLink;
    // 不在時の対戦を受けない（0:受ける 1:受けない）
    public int noBattle;

    /// <summary>
    /// 称号一覧の列
    /// </summary>
    public enum AchiveUseType
    {
        AchiveName = 0,     // 称号
        AchiveRequire,      // 獲得条件
    }

    /// <summary>
    /// 地方大会の名前の特例（出身地の番号と比べる：北海道は「北海道東北大会」）
    /// </summary>
    public enum REGIONAL_ADDRESS
    {
        HOKKAIDO_TOHOKU = 0,
    }

    // 称号の開放を保存するキー
    private const string PREF_ACHIEVE_OPEN = "DEFINE_ACHIEVE_OPEN";

    // 称号の獲得条件の文（称号一覧の AchiveRequire 列）
    private const string REQUIRE_DEFAULT = "[最初から選択可]";
    /// <summary>
    /// Each pattern must match the whole text exactly and captures the count as decimal digits for
    /// int.Parse; text that matches none falls through to the profile-choice checks.
    /// </summary>
    private static readonly Regex REQUIRE_RACKET = new Regex(@"^\[ラケットを(\d+)種類解放\]$");
    private static readonly Regex REQUIRE_BATTLE = new Regex(@"^\[ネット対戦を(\d+)回行う\]$");
    private static readonly Regex REQUIRE_WIN = new Regex(@"^\[ネット対戦で(\d+)勝\]$");
    private static readonly Regex REQUIRE_LOSE = new Regex(@"^\[ネット対戦で(\d+)敗\]$");
    private const string REQUIRE_PREFECTURAL = "[トーナメント 都道府県大会優勝]";
    private static readonly Regex REQUIRE_NATIONAL = new Regex(@"^\[トーナメント 全国大会(\d+)回優勝\]$");
    private static readonly Regex REQUIRE_NATIONAL_CONTINUITY = new Regex(@"^\[トーナメント 全国大会(\d+)連続優勝\]$");

    // プロフィールの選択肢と称号の一覧（NetworkFieldList の表の名前の列）
    public static string[] GenderList = NetworkFieldList.GenderList;
    /// <summary>
    /// Subject, club and address tables are reduced to their name column; gender and tactics are
    /// taken as plain arrays.
    /// </summary>
    public static string[] SubjectList = NameColumn(NetworkFieldList.SubjectList);
    public static string[] ClubList = NameColumn(NetworkFieldList.ClubList);
    public static string[] AddressList = NameColumn(NetworkFieldList.AddressList);
    public static string[] TacticsList = NetworkFieldList.TacticsList;

    // 部活一覧の五十音順（選択リスト用）
    public static string[] ClubListSort = {
        "演劇部",
        "帰宅部",
        "軽音部",
        "剣道部",
        "サッカー部",
        "柔道部",
        "情報処理部",
        "書道部",
        "水泳部",
        "吹奏楽部",
        "生徒会執行部",
        "卓球部",
        "テニス部",
        "バスケ部",
        "バレー部",
        "美術部",
        "漫画アニメ部",
        "野球部",
        "陸上部"
    };

    // 称号の間に入る助詞（0:なし）
    public static string[] AchiveLinkList = NetworkFieldList.AchiveLinkList;

    // 称号の一覧 [番号, AchiveUseType]（番号はサーバーに保存される。0番は「なし」）
    public static string[,] AchiveList = NetworkFieldList.AchiveList;

    // タグごとの称号の一覧 [タグ内の番号, AchiveUseType]
    public static string[,] AchiveTag0 = NetworkFieldList.AchiveTag0;
    public static string[,] AchiveTag1 = NetworkFieldList.AchiveTag1;
    public static string[,] AchiveTag2 = NetworkFieldList.AchiveTag2;
    public static string[,] AchiveTag3 = NetworkFieldList.AchiveTag3;
    public static string[,] AchiveTag4 = NetworkFieldList.AchiveTag4;
    public static string[,] AchiveTag5 = NetworkFieldList.AchiveTag5;

    // 新しく獲得した称号の番号（称号リストを閉じるまで New を表示）
    public static List<int> newAchieveList = new List<int>();

    private static string[] NameColumn(string[,] _table)
    {
        // One entry per table row in row order, so a profile index picks the same item in the
        // table and in the result.
        string[] result = new string[_table.GetLength(0)];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = _table[i, NetworkFieldList.NAME];
        }
        return result;
    }

    /// <summary>
    /// はじめから使える称号を開放する
    /// </summary>
    public static void DefaultOpenAchieve()
    {
        // Only sets the open marks; nothing is added to newAchieveList, so default titles never
        // show as New.
        for (int i = 0; i < AchiveList.GetLength(0); i++)
        {
            if (AchiveList[i, (int)AchiveUseType.AchiveRequire] == REQUIRE_DEFAULT)
            {
                PlayerPrefs.SetInt(PREF_ACHIEVE_OPEN + i, 1);
            }
        }
    }

    /// <summary>
    /// 条件を満たした称号を開放する（新しく開放したものは New に入る）
    /// 条件：戦績・持っているラケットの種類・大会の優勝、登録済みなら選んだ出身地・教科・部活
    /// </summary>
    public static void OpenAchieve(NiftyNetwork.UserData _user)
    {
        for (int i = 0; i < AchiveList.GetLength(0); i++)
        {
            // Open rows are skipped, so each title enters newAchieveList at most once, when it is
            // first unlocked.
            if (CheckOpenAchieve(i))
            {
                continue;
            }

            if (CheckRequire(AchiveList[i, (int)AchiveUseType.AchiveRequire], _user))
            {
                PlayerPrefs.SetInt(PREF_ACHIEVE_OPEN + i, 1);
                newAchieveList.Add(i);
            }
        }
        // A single Save after the loop flushes every mark set during it.
        PlayerPrefs.Save();
    }

    // 獲得条件の文を満たしているか
    private static bool CheckRequire(string _require, NiftyNetwork.UserData _user)
    {
        if (_require == REQUIRE_DEFAULT)
        {
            return true;
        }
        if (_require == REQUIRE_PREFECTURAL)
        {
            return GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.PREFECTURAL_COMPE) >= 1;
        }

        Match match;
        if ((match = REQUIRE_RACKET.Match(_require)).Success)
        {
            // Counts rackets unlocked in their first colour; "[ラケットを3種類解放]" opens once three such
            // rackets exist.
            return GetUnlockRacketNum() >= int.Parse(match.Groups[1].Value);
        }
        if ((match = REQUIRE_BATTLE.Match(_require)).Success)
        {
            // Matches played are wins plus losses only.
            return _user.battleWin + _user.battleLose >= int.Parse(match.Groups[1].Value);
        }
        if ((match = REQUIRE_WIN.Match(_require)).Success)
        {
            return _user.battleWin >= int.Parse(match.Groups[1].Value);
        }
        if ((match = REQUIRE_LOSE.Match(_require)).Success)
        {
            return _user.battleLose >= int.Parse(match.Groups[1].Value);
        }
        if ((match = REQUIRE_NATIONAL.Match(_require)).Success)
        {
            return GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= int.Parse(match.Groups[1].Value);
        }
        if ((match = REQUIRE_NATIONAL_CONTINUITY.Match(_require)).Success)
        {
            return GameSaveData.GetTournamentContinuityVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= int.Parse(match.Groups[1].Value);
        }

        // 「[東京を選択]」「[国語を選択]」「[野球部に所属]」：登録したプロフィールで選んでいる
        if (string.IsNullOrEmpty(_user.userId))
        {
            // Profile-choice titles need a registered user; without a userId they stay locked.
            return false;
        }
        // Each index is bounds-checked before lookup. Address and subject texts must contain "[" +
        // name + "を選択", club texts only name + "に所属"; Contains allows further text after the
        // matched part.
        return (_user.address < AddressList.Length && _require.Contains("[" + AddressList[_user.address] + "を選択")) ||
               (_user.subject < SubjectList.Length && _require.Contains("[" + SubjectList[_user.subject] + "を選択")) ||
               (_user.club < ClubList.Length && _require.Contains(ClubList[_user.club] + "に所属"));
    }

    // 開放したラケットの種類
    private static int GetUnlockRacketNum()
    {
        int num = 0;
        for (int i = 0; i < GameDataParams.GetRacketNum(); i++)
        {
            if (GameSaveData.IsUnlockRacket(i, GameSaveData.RACKET_COLOR_TYPE.COLOR_0))
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 称号が開放されているか
    /// </summary>
    public static bool CheckOpenAchieve(int _index)
    {
        // Keys never written read as 0, so an index never marked counts as closed.
        return PlayerPrefs.GetInt(PREF_ACHIEVE_OPEN + _index, 0) == 1;
    }

    /// <summary>
    /// 新しく獲得した称号があるか
    /// </summary>
    public static bool CheckNewAchieve()
    {
        return newAchieveList.Count > 0;
    }

    /// <summary>
    /// New 表示を消す
    /// </summary>
    public static void DeleteNewAchieve()
    {
        newAchieveList.Clear();
    }

    /// <summary>
    /// 勝利数から決まる称号（称号が読めないユーザーの代わりの表示）
    /// 勝利数の条件を満たしていなければ「初心者」
    /// </summary>
    public static int CheckDefaultAchieveWinNum(int _win)
    {
        // Starts at row 1 and keeps the last row whose win requirement is met, so table order
        // decides, not the largest threshold. Example: rows needing 10 and then 50 wins with 30
        // wins give the 10-win row; below every threshold row 1 is returned.
        int result = 1;
        for (int i = 0; i < AchiveList.GetLength(0); i++)
        {
            Match match = REQUIRE_WIN.Match(AchiveList[i, (int)AchiveUseType.AchiveRequire]);
            if (match.Success && _win >= int.Parse(match.Groups[1].Value))
            {
                result = i;
            }
        }
        return result;
    }
}
