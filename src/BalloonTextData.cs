/// <summary>
/// Static pools of reaction lines, one per Balloon.Scene value, that Balloon.Show picks from at
/// random. Each pool must hold at least one entry, because Show indexes it with Random.Range(0,
/// Length).
/// </summary>
public class BalloonTextData {
  public static readonly string[] PointGet = new string[] { "どうだ！", "狙い通り！", "決まった！", "よし！", "計画通り…！", "本気でいく！", "ここはゆずれない！",
      "全力だっ！", "ついてこれるかな？", "いっただきィ！", "絶好調だ", "この調子！", "良いリズムだ" };

  public static readonly string[] PointLoss = new string[] { "しまった…", "油断した…", "やられた…", "なん…だと…", "み、見えなかった…",
      "なにぃ！", "良い腕だ", "くそー", "只者じゃない…", "ちくしょう", "読み違えた…！", "はやい…", "す、すごい…", "なんてパワーだ",
      "そ、そんな…", "運も実力…" };

  public static readonly string[] Win = new string[] { "勝ったぁ！", "勝利！", "よぉし！", "いえーい！", "やったーー！", "ナイス！", "いい勝負だった" };

  public static readonly string[] Lose = new string[] { "あーあ…", "まさか…", "次こそは負けない！", "うそだ…", "つ…つよい…", "まけたぁ" };

  public static readonly string[] MissReceive = new string[] { "！", "しまった！" };
}
