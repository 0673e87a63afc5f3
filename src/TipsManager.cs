/*
 * Holds the fixed list of gameplay tips and shows a random one in a UI Text. A click plays the
 * common button sound and then picks a new tip, and the same tip never appears twice in a row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsManager : MonoBehaviour {

    /// <summary>
    /// Long tips are split with Environment.NewLine so they wrap onto two lines in the Text.
    /// </summary>
    public static readonly string[] Tips = {
        "画面をタッチ＆スライドで" + System.Environment.NewLine + "ラケットを自在に動かそう！",
        "ボールをタイミングよく打ち返そう！",
        "ラケットを左右に動かせば" + System.Environment.NewLine + "ボールも左右に打てるぞ！",
        "サーブのときはラケットを手前に" + System.Environment.NewLine + "引くとボールをトスできるぞ！",
        "サーブのとき、ラケットの手前を" + System.Environment.NewLine + "タッチしてもボールをトスできる！",
        "サーブは１ポイントごとに交代するぞ！",
        "レシーブ中は" + System.Environment.NewLine + "ラケットにパワーが溜まるぞ！",
        "レシーブ中にパワーが最大まで溜まると" + System.Environment.NewLine + "パワーショットを打てるぞ！",
        "ボールを引きつけるほど" + System.Environment.NewLine + "パワーショットになりやすいぞ！",
        "ラリーを続けると画面左下のゲージが" + System.Environment.NewLine + "溜まっていくぞ！",
        "ゲージがMAXになったら" + System.Environment.NewLine + "スーパーショットだ！",
        "スーパーショットは２本指で打てるぞ！",
        "MAXになったゲージをタッチしても" + System.Environment.NewLine + "スーパーショットが打てるぞ！",
        "トップスピンはスピードが速い！",
        "ロブはボールを高く打ち上げるぞ！",
        "ドロップはネット際にポトリと落ちる！",
        "スライスは横に大きく曲がるぞ！",
        "勝ち抜きは１ゲーム勝負！",
        "勝ち抜きは15-15から始まるぞ！",
        "勝ち抜きのボス戦は0-0から始まるぞ！",
        "トーナメントは２ゲーム" + System.Environment.NewLine + "先取したほうが勝ち！",
    };

    [SerializeField]
    [Header("Tipsテキスト")]
    private Text textUI = null;

    /// <summary>
    /// Index of the tip now shown. -1 matches no index, so the first pick is unrestricted.
    /// </summary>
    private int befNum = -1;

    public void ClickTips()
    {
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        ChangeTips();
    }

    public void ChangeTips()
    {
        int randNum = UnityEngine.Random.Range(0, Tips.Length);
        // When the roll repeats the last tip, it steps to the next index and wraps. With 21 tips,
        // a repeated 20 becomes 0.
        if (randNum == befNum)
        {
            randNum = (randNum + 1) % Tips.Length;
        }
        textUI.text = Tips[randNum];
        befNum = randNum;
    }
}
