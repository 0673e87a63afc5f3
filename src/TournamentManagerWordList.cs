/*
 * Stores fixed lines of companion dialogue for tournament events: start, match start, first-round
 * win, the two kinds of loss, and victory. Each text table has a voice table with matching
 * indexes. Each GetRandom method picks one random index, stores the text and voice at that index
 * together in a shared static WordData, and returns the text. GetWordData then hands back that
 * stored pair, so callers fetch the text first and the matching voice afterwards. Because the
 * store is shared, GetWordData always reflects whichever GetRandom method ran last, across all
 * categories.
 */
using UnityEngine;


public class TournamentManagerWordList
{
    /// <summary>
    /// 大会開始時
    /// </summary>
    static readonly string[] TOURNAMENT_START = 
    {
        "大会が始まったよ！" +System.Environment.NewLine+ "絶対優勝しようね！",
        "大会が始まるよ！" +System.Environment.NewLine+ "ファイト、オー！",
        "大会開始！" +System.Environment.NewLine+ "優勝目指して頑張ろう！",
        "大会開始！" +System.Environment.NewLine+ "ベストを尽くそう！",
        "自分を信じて" +System.Environment.NewLine+ "頑張っていこう！"
    };
    /// <summary>
    /// Voice clips for TOURNAMENT_START, matched by index: the text at index i plays the voice at
    /// index i. Both arrays must have the same length, since the index is drawn from the text
    /// array's length.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] TOURNAMENT_START_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_2,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_3,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_OPEN_4
    };

    //***************************************************************************

    /// <summary>
    /// 試合開始時
    /// </summary>
    static readonly string[] MATCH_START = 
    {
        "強そうだけど" +System.Environment.NewLine+ "油断しないでね！",
        "最後まで" +System.Environment.NewLine+ "集中していこうね！",
        "いつも通りで大丈夫！"+System.Environment.NewLine+"頑張って！"
    };
    /// <summary>
    /// Voices for MATCH_START, one per text line at the same index.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] MATCH_START_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_MATCH_2
    };


    //***************************************************************************

    /// <summary>
    /// 1回戦勝利時
    /// </summary>
    static readonly string[] WIN =
    {
        "なんとか勝てたね！" +System.Environment.NewLine+ "次も頑張ろう！",
        "絶好調だね！" +System.Environment.NewLine+ "このまま目指せ優勝！",
        "この調子で頑張ろう！"
    };
    /// <summary>
    /// Voices for WIN, one per text line at the same index.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] WIN_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_WIN_2
    };
    

    //***************************************************************************

    /// <summary>
    /// 敗北（敗退）時
    /// </summary>
    static readonly string[] LOSE_REGRET =
    {
        "負けちゃったね・・・",
        "残念だったね・・・",
        "やられちゃった・・・",
        "うぅ、悔しい！",
        "あと少しだったね・・・"
    };
    /// <summary>
    /// Voices for LOSE_REGRET, one per text line at the same index.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_REGRET_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_2,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_3,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_REGRET_4

    };



    //***************************************************************************

    /// <summary>
    /// 敗北（敗退）時
    /// </summary>
    static readonly string[] LOSE_ENCOURAGE =
    {
        "また頑張ろう！",
        "次はきっと勝てるよ！",
        "もっと練習して" + System.Environment.NewLine + "強くなっていこう！",
        "次は絶対優勝しようね！",
        "お疲れ様！" + System.Environment.NewLine + "今日はゆっくり休んでね！"
    };
    /// <summary>
    /// Voices for LOSE_ENCOURAGE, one per text line at the same index.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] LOSE_ENCOURAGE_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_2,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_3,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_LOSE_ENCOURAGE_4
    };

    //***************************************************************************

    /// <summary>
    /// 優勝
    /// </summary>
    static readonly string[] VICTORY =
    {
        "優勝おめでとう！" +System.Environment.NewLine+ "この調子で目指せ全国優勝！",
        "優勝だよ！やったね！",
    };

    /// <summary>
    /// Voices for VICTORY: text 0 plays TOURNAMENT_VICTORY_0 and text 1 plays TOURNAMENT_VICTORY_2.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_0,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2
    };

    /// <summary>
    /// 優勝
    /// </summary>
    static readonly string[] VICTORY_NATIONAL_COMPE =
    {
        "全国大会優勝"+System.Environment.NewLine+ "おめでとう！",
        "優勝だよ！やったね！"
    };

    /// <summary>
    /// Voices for VICTORY_NATIONAL_COMPE: text 0 plays TOURNAMENT_VICTORY_1, and text 1 plays
    /// TOURNAMENT_VICTORY_2, the same clip as the second regular victory line.
    /// </summary>
    static readonly AudioManager.VOICE_GIRL_INDEX[] VICTORY_NATIONAL_COMPE_VOICE =
    {
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_1,
        AudioManager.VOICE_GIRL_INDEX.TOURNAMENT_VICTORY_2
    };

    //***************************************************************************

    public struct WordData
    {
        /// <summary>
        /// Line of dialogue, which may contain a newline from Environment.NewLine.
        /// </summary>
        public string word;
        /// <summary>
        /// Voice clip paired with word.
        /// </summary>
        public AudioManager.VOICE_GIRL_INDEX voice;

        /// <summary>
        /// 単語と音声をまとめた構造体
        /// </summary>
        /// <param name="_word">単語</param>
        /// <param name="_voice">音声</param>
        public WordData(string _word, AudioManager.VOICE_GIRL_INDEX _voice)
        {
            word = _word;
            voice = _voice;
        }
    };

    /// <summary>
    /// Last chosen text and voice pair, overwritten by every GetRandom call. Before any call it
    /// holds the struct's default value: a null word and the enum's zero value.
    /// </summary>
    static WordData wordData;

    /// <summary>
    /// Index of the last pick, shared by every category.
    /// </summary>
    static int wordIndex;

    /// <summary>
    /// ランダムで大会開始時の単語
    /// </summary>
    public static string GetRandomTournamentStart(){
        // Random.Range with ints excludes the upper bound, so with 5 entries the index is 0 to 4
        // and always valid for both arrays.
        wordIndex = Random.Range(0, TOURNAMENT_START.Length);
        wordData = new WordData(TOURNAMENT_START[wordIndex], TOURNAMENT_START_VOICE[wordIndex]);
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// ランダムで試合開始時の単語
    /// </summary>
    public static string GetRandomMatchStart(){
        // Same pattern for match-start lines: with 3 entries the index is 0, 1 or 2.
        wordIndex = Random.Range(0, MATCH_START.Length);
        wordData = new WordData(MATCH_START[wordIndex], MATCH_START_VOICE[wordIndex]);
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// ランダムで1回戦勝利時の単語
    /// </summary>
    public static string GetRandomWin(){
        // Same pattern for first-round win lines.
        wordIndex = Random.Range(0, WIN.Length);
        wordData = new WordData(WIN[wordIndex], WIN_VOICE[wordIndex]);
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// ランダムで敗北（後悔）の単語
    /// </summary>
    public static string GetRandomLoseRegret(){
        // Picks a regret line; a caller may pair it with GetRandomLoseEncourage, but each call
        // overwrites the stored voice.
        wordIndex = Random.Range(0, LOSE_REGRET.Length);
        wordData = new WordData(LOSE_REGRET[wordIndex], LOSE_REGRET_VOICE[wordIndex]);
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// ランダムで敗北（励まし）の単語
    /// </summary>
    public static string GetRandomLoseEncourage(){
        // Picks an encouragement line, replacing whatever GetWordData would have returned before.
        wordIndex = Random.Range(0, LOSE_ENCOURAGE.Length);
        wordData = new WordData(LOSE_ENCOURAGE[wordIndex], LOSE_ENCOURAGE_VOICE[wordIndex]);
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// ランダムで優勝の単語
    /// </summary>
    public static string GetRandomVictory(bool _nationalCompe){
        // National-tournament wins use their own table; any other victory uses VICTORY. Both
        // tables have two entries, so the index is 0 or 1.
        if(_nationalCompe){
            wordIndex = Random.Range(0, VICTORY_NATIONAL_COMPE.Length);
            wordData = new WordData(VICTORY_NATIONAL_COMPE[wordIndex], VICTORY_NATIONAL_COMPE_VOICE[wordIndex]);
        }else{
            wordIndex = Random.Range(0, VICTORY.Length);
            wordData = new WordData(VICTORY[wordIndex], VICTORY_VOICE[wordIndex]);
        }
        return wordData.word;
    }
    //***************************************************************************

    /// <summary>
    /// 取得した単語と音声の構造体を取得
    /// </summary>
    public static WordData GetWordData(){
        // Returns the pair stored by the most recent GetRandom call, so the voice matches the last
        // text shown.
        return wordData;
    }

}
