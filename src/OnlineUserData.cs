using System.Collections.Generic;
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

    /// <summary>
    /// 称号の獲得条件の種類
    /// </summary>
    private enum ACHIEVE_CONDITION
    {
        NONE,       // はじめから
        WIN,        // 勝利数
        BATTLE,     // 対戦数
        RACKET,     // 持っているラケットの数
    }

    // 称号の開放を保存するキー
    private const string PREF_ACHIEVE_OPEN = "DEFINE_ACHIEVE_OPEN";

    public static string[] GenderList = {
        "男子",
        "女子"
    };

    public static string[] SubjectList = {
        "国語",
        "算数",
        "数学",
        "英語",
        "理科",
        "社会",
        "体育",
        "音楽",
        "図工",
        "美術",
        "技術",
        "家庭科"
    };

    public static string[] ClubList = {
        "卓球部",
        "野球部",
        "サッカー部",
        "バスケットボール部",
        "バレーボール部",
        "テニス部",
        "ソフトテニス部",
        "バドミントン部",
        "陸上部",
        "水泳部",
        "剣道部",
        "柔道部",
        "吹奏楽部",
        "美術部",
        "合唱部",
        "科学部",
        "家庭科部",
        "写真部",
        "放送部",
        "帰宅部"
    };

    // 部活一覧の五十音順（選択リスト用）
    public static string[] ClubListSort = {
        "科学部",
        "合唱部",
        "家庭科部",
        "帰宅部",
        "剣道部",
        "サッカー部",
        "写真部",
        "柔道部",
        "水泳部",
        "吹奏楽部",
        "ソフトテニス部",
        "卓球部",
        "テニス部",
        "バスケットボール部",
        "バドミントン部",
        "バレーボール部",
        "美術部",
        "放送部",
        "野球部",
        "陸上部"
    };

    public static string[] AddressList = {
        "北海道",
        "青森", "岩手", "宮城", "秋田", "山形", "福島",
        "茨城", "栃木", "群馬", "埼玉", "千葉", "東京", "神奈川",
        "新潟", "富山", "石川", "福井", "山梨", "長野", "岐阜", "静岡", "愛知",
        "三重", "滋賀", "京都", "大阪", "兵庫", "奈良", "和歌山",
        "鳥取", "島根", "岡山", "広島", "山口",
        "徳島", "香川", "愛媛", "高知",
        "福岡", "佐賀", "長崎", "熊本", "大分", "宮崎", "鹿児島", "沖縄"
    };

    // CpuArtificialIntelligence.AiTacticsType の順
    public static string[] TacticsList = {
        "バランス型",
        "オフェンス型",
        "ディフェンス型",
        "テクニック型",
        "ラリー型"
    };

    // 称号の間に入る助詞（0:なし）
    public static string[] AchiveLinkList = {
        "",
        "の",
        "な",
        "と",
        "で",
        "が",
        "は",
        "も",
        "を",
        "に",
        "や",
        "へ"
    };

    /// <summary>
    /// 称号1つ分：名前・条件の文・条件・タグ
    /// </summary>
    private struct AchieveData
    {
        public string name;
        public string require;
        public ACHIEVE_CONDITION condition;
        public int num;
        public int tag;

        public AchieveData(string _name, string _require, ACHIEVE_CONDITION _condition, int _num, int _tag)
        {
            name = _name;
            require = _require;
            condition = _condition;
            num = _num;
            tag = _tag;
        }
    }

    // 称号の表（番号はサーバーに保存されるので並びを変えないこと。0番は「なし」）
    private static AchieveData[] achieveTable = {
        new AchieveData("",             "称号をつけない",         ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("初心者",       "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("期待の",       "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("新人",         "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("熱血",         "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("元気",         "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("クール",       "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("のんびり",     "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("卓球少年",     "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("卓球少女",     "はじめから",             ACHIEVE_CONDITION.NONE,   0,    0),
        new AchieveData("初勝利",       "1勝する",                ACHIEVE_CONDITION.WIN,    1,    1),
        new AchieveData("ルーキー",     "5勝する",                ACHIEVE_CONDITION.WIN,    5,    1),
        new AchieveData("実力者",       "10勝する",               ACHIEVE_CONDITION.WIN,    10,   1),
        new AchieveData("エース",       "20勝する",               ACHIEVE_CONDITION.WIN,    20,   1),
        new AchieveData("キャプテン",   "30勝する",               ACHIEVE_CONDITION.WIN,    30,   1),
        new AchieveData("ベテラン",     "50勝する",               ACHIEVE_CONDITION.WIN,    50,   1),
        new AchieveData("達人",         "100勝する",              ACHIEVE_CONDITION.WIN,    100,  2),
        new AchieveData("名人",         "200勝する",              ACHIEVE_CONDITION.WIN,    200,  2),
        new AchieveData("鉄人",         "300勝する",              ACHIEVE_CONDITION.WIN,    300,  2),
        new AchieveData("王者",         "500勝する",              ACHIEVE_CONDITION.WIN,    500,  2),
        new AchieveData("伝説",         "1000勝する",             ACHIEVE_CONDITION.WIN,    1000, 2),
        new AchieveData("挑戦者",       "1回対戦する",            ACHIEVE_CONDITION.BATTLE, 1,    3),
        new AchieveData("卓球好き",     "10回対戦する",           ACHIEVE_CONDITION.BATTLE, 10,   3),
        new AchieveData("常連",         "30回対戦する",           ACHIEVE_CONDITION.BATTLE, 30,   3),
        new AchieveData("練習の虫",     "50回対戦する",           ACHIEVE_CONDITION.BATTLE, 50,   3),
        new AchieveData("努力家",       "100回対戦する",          ACHIEVE_CONDITION.BATTLE, 100,  3),
        new AchieveData("百戦錬磨",     "200回対戦する",          ACHIEVE_CONDITION.BATTLE, 200,  4),
        new AchieveData("不屈",         "300回対戦する",          ACHIEVE_CONDITION.BATTLE, 300,  4),
        new AchieveData("歴戦",         "500回対戦する",          ACHIEVE_CONDITION.BATTLE, 500,  4),
        new AchieveData("生涯現役",     "1000回対戦する",         ACHIEVE_CONDITION.BATTLE, 1000, 4),
        new AchieveData("コレクター",   "ラケットを3本集める",    ACHIEVE_CONDITION.RACKET, 3,    5),
        new AchieveData("目利き",       "ラケットを10本集める",   ACHIEVE_CONDITION.RACKET, 10,   5),
        new AchieveData("ラケット博士", "ラケットを20本集める",   ACHIEVE_CONDITION.RACKET, 20,   5),
    };

    // 称号の一覧 [番号, AchiveUseType]
    public static string[,] AchiveList = CreateAchiveList(-1);

    // タグごとの称号の一覧 [タグ内の番号, AchiveUseType]
    public static string[,] AchiveTag0 = CreateAchiveList(0);
    public static string[,] AchiveTag1 = CreateAchiveList(1);
    public static string[,] AchiveTag2 = CreateAchiveList(2);
    public static string[,] AchiveTag3 = CreateAchiveList(3);
    public static string[,] AchiveTag4 = CreateAchiveList(4);
    public static string[,] AchiveTag5 = CreateAchiveList(5);

    // 新しく獲得した称号の番号（称号リストを閉じるまで New を表示）
    public static List<int> newAchieveList = new List<int>();

    /// <summary>
    /// 称号の一覧を作る（_tag が負なら全部）
    /// </summary>
    private static string[,] CreateAchiveList(int _tag)
    {
        List<AchieveData> list = new List<AchieveData>();
        for (int i = 0; i < achieveTable.Length; i++)
        {
            if (_tag < 0 || achieveTable[i].tag == _tag)
            {
                list.Add(achieveTable[i]);
            }
        }

        string[,] result = new string[list.Count, 2];
        for (int i = 0; i < list.Count; i++)
        {
            result[i, (int)AchiveUseType.AchiveName] = list[i].name;
            result[i, (int)AchiveUseType.AchiveRequire] = list[i].require;
        }
        return result;
    }

    /// <summary>
    /// はじめから使える称号を開放する
    /// </summary>
    public static void DefaultOpenAchieve()
    {
        for (int i = 0; i < achieveTable.Length; i++)
        {
            if (achieveTable[i].condition == ACHIEVE_CONDITION.NONE)
            {
                PlayerPrefs.SetInt(PREF_ACHIEVE_OPEN + i, 1);
            }
        }
    }

    /// <summary>
    /// 戦績と持っているラケットで条件を満たした称号を開放する（新しく開放したものは New に入る）
    /// </summary>
    public static void OpenAchieve(int _win, int _battle)
    {
        int racketNum = 0;
        for (int i = 0; i < GameDataParams.GetRacketNum(); i++)
        {
            if (GameSaveData.IsUnlockRacket(i, GameSaveData.RACKET_COLOR_TYPE.COLOR_0))
            {
                racketNum++;
            }
        }

        for (int i = 0; i < achieveTable.Length; i++)
        {
            if (CheckOpenAchieve(i))
            {
                continue;
            }

            int value = 0;
            switch (achieveTable[i].condition)
            {
                case ACHIEVE_CONDITION.WIN:
                    value = _win;
                    break;
                case ACHIEVE_CONDITION.BATTLE:
                    value = _battle;
                    break;
                case ACHIEVE_CONDITION.RACKET:
                    value = racketNum;
                    break;
                default:
                    value = 0;
                    break;
            }

            if (achieveTable[i].condition != ACHIEVE_CONDITION.NONE && value >= achieveTable[i].num)
            {
                PlayerPrefs.SetInt(PREF_ACHIEVE_OPEN + i, 1);
                newAchieveList.Add(i);
            }
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 称号が開放されているか
    /// </summary>
    public static bool CheckOpenAchieve(int _index)
    {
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
    /// </summary>
    public static int CheckDefaultAchieveWinNum(int _win)
    {
        // 勝利数の条件を満たさなければ「初心者」
        int result = 1;
        for (int i = 0; i < achieveTable.Length; i++)
        {
            if (achieveTable[i].condition == ACHIEVE_CONDITION.WIN && _win >= achieveTable[i].num)
            {
                result = i;
            }
        }
        return result;
    }
}
