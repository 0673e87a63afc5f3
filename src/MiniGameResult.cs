/*
 * Shows the end-of-game result. ShowResult takes the total from Scene_MiniGame, prints it, adds it
 * to the saved points and shows the new balance. It then picks the character's face, line and
 * voice by score band, plays the win effect only above 300, places the character at charaAnchor
 * and finally activates the panel. Start and OnEnable hide the panel, OnDisable hides the
 * character's line, and ClickTitleButton leaves for the title scene unless a fade is running.
 */
using UnityEngine;

public class MiniGameResult : MonoBehaviour
{
    [HeaderAttribute("リザルトオブジェクト")]
    [SerializeField]
    private GameObject resultObj;

    [HeaderAttribute("スコアテキスト")]
    [SerializeField]
    private TextMesh scoreText;

    [HeaderAttribute("キャラアンカー")]
    [SerializeField]
    private Transform charaAnchor;

    [HeaderAttribute("所持ポイントテキスト")]
    [SerializeField]
    private TextMesh pointText;

    [HeaderAttribute("Scene_MiniGame")]
    [SerializeField]
    private Scene_MiniGame scene_MiniGame;

    [HeaderAttribute("紙吹雪エフェクト")]
    [SerializeField]
    private ParticleSystem confettiEffect;

    [HeaderAttribute("クラッカーエフェクト")]
    [SerializeField]
    private ParticleSystem crackerEffect;

    /// <summary>
    /// Lines for good scores. Index n is paired with voice GOOD_n in ShowResult.
    /// </summary>
    private string[] wordList_0 = { "カンペキだ！", "狙い通り！", "やったぜ！", "よっしゃあ！", "いいね！", "ナイス！", "ラッキー！", "いただき！" };
    /// <summary>
    /// Lines for poor scores. Index n is paired with voice BAD_n.
    /// </summary>
    private string[] wordList_1 = { "ドンマイ！", "残念…！", "次こそは…！", "そんな…！", "ありえない…！" };

    // Start is called before the first frame update
    void Start()
    {
        HideResult();
    }

    private void OnEnable()
    {
        // Reusing Start means every re-enable hides the panel again, not only the first one.
        Start();
    }

    private void OnDisable()
    {
        SingletonCustom<CharacterManager>.Instance.HideWord();
    }

    public void ShowResult()
    {
        // Set before anything else, so returning is allowed as soon as the result is shown.
        scene_MiniGame.isCanReturn = true;
        //文字列でタグを使っているためフォントサイズはサイズとタグで揃える
        string s = "";
        // Rich-text colour and size tags wrap the point value and its unit, so sizes are set by
        // tag.
        s += "<color=#FFFF00>" + scene_MiniGame.GetTotalPoint().ToString()  + "<size=400>P</size></color>";
        s += "<size=350> 獲得</size>";

        scoreText.text = s;

        //獲得ポイント加算
        GameSaveData.AddHavePoint(scene_MiniGame.GetTotalPoint(), true);

        //All獲得ポイント
        pointText.text = GameSaveData.GetHavePoint() + " P";

        int randomIndex = 0;
        CharacterManager.FaceType faceType = CharacterManager.FaceType.NORMAL;
        // Bands: ≤99, 100–199, 200–299, exactly 300, 301–499 and ≥500. Any negative total also
        // lands here.
        if (scene_MiniGame.GetTotalPoint() <= 99)
        {
            faceType = CharacterManager.FaceType.SP_3;

            // Random.Range with ints excludes the upper bound, so this picks 1–4 and never
            // wordList_1[0]. The voice case matches the chosen index.
            randomIndex = UnityEngine.Random.Range(1, wordList_1.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[randomIndex]);

            switch (randomIndex)
            {
                case 1:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_1);
                    break;
                case 2:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_2);
                    break;
                case 3:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_3);
                    break;
                case 4:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_4);
                    break;
                default:
                    break;
            }

        }
        else if (scene_MiniGame.GetTotalPoint() > 99 && scene_MiniGame.GetTotalPoint() <= 199)
        {
            faceType = CharacterManager.FaceType.SP_2;
            // Here all five poor lines, 0–4, can be picked.
            randomIndex = UnityEngine.Random.Range(0, wordList_1.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_1[randomIndex]);

            switch (randomIndex)
            {
                case 0:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_0);
                    break;
                case 1:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_1);
                    break;
                case 2:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_2);
                    break;
                case 3:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_3);
                    break;
                case 4:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.BAD_4);
                    break;
                default:
                    break;
            }
        }
        else if (scene_MiniGame.GetTotalPoint() > 199 && scene_MiniGame.GetTotalPoint() < 300)
        {
            // The 200–299 band always uses the same line and voice.
            faceType = CharacterManager.FaceType.NORMAL;
            SingletonCustom<CharacterManager>.Instance.ShowWord("まぁまぁだな");
            SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.NORMAL_0);
        }
        else if (scene_MiniGame.GetTotalPoint() == 300)
        {
            faceType = CharacterManager.FaceType.SP_0;
            // Picks wordList_0 index 2–7, matched by voices GOOD_2 to GOOD_7. Exactly 300 plays no
            // win effect.
            randomIndex = UnityEngine.Random.Range(2, wordList_0.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[randomIndex]);

            switch (randomIndex)
            {
                //声は古い仕様に合わせている
                case 2:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_2);
                    break;
                case 3:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_3);
                    break;
                case 4:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_4);
                    break;
                case 5:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_5);
                    break;
                case 6:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_6);
                    break;
                case 7:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_7);
                    break;
                default:
                    break;
            }
        }
        else if (scene_MiniGame.GetTotalPoint() > 300 && scene_MiniGame.GetTotalPoint() <= 499)
        {
            faceType = CharacterManager.FaceType.SP_1;
            // Same line choice as exactly 300, but this band also fires the win effect.
            randomIndex = UnityEngine.Random.Range(2, wordList_0.Length);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[randomIndex]);

            switch (randomIndex)
            {
                //声は古い仕様に合わせている
                case 2:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_2);
                    break;
                case 3:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_3);
                    break;
                case 4:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_4);
                    break;
                case 5:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_5);
                    break;
                case 6:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_6);
                    break;
                case 7:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_7);
                    break;
                default:
                    break;
            }
            PlayWinEffect();
        }
        else
        {
            faceType = CharacterManager.FaceType.SP_1;
            // Scores of 500 or more use only the first two good lines, 0 or 1.
            randomIndex = UnityEngine.Random.Range(0, 2);
            SingletonCustom<CharacterManager>.Instance.ShowWord(wordList_0[randomIndex]);
            switch (randomIndex)
            {
                //声は古い仕様に合わせている
                case 0:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_0);
                    break;
                case 1:
                    SingletonCustom<AudioManager>.Instance.VoicePlay(AudioManager.VOICE_BOY_INDEX.GOOD_1);
                    break;
                default:
                    break;
            }
            PlayWinEffect();
        }

        // The character appears after the line and voice are set, with the face chosen above.
        SingletonCustom<CharacterManager>.Instance.Show(1, charaAnchor.position, faceType);

        // The panel is activated last, after all of its texts are filled.
        resultObj.SetActive(true);
    }

    public void PlayWinEffect()
    {
        confettiEffect.Play();
        crackerEffect.Play();

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER);
        // The cracker sound is played twice. The second call passes extra arguments, including
        // 0.425f.
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CRACKER,false,0,1,1,0.425f);
    }

    public void StopWinEffect()
    {
        // Stops both particle systems started by PlayWinEffect.
        confettiEffect.Stop();
        crackerEffect.Stop();
    }

    public void HideResult()
    {
        resultObj.SetActive(false);
    }

    public void ClickTitleButton()
    {
        //ボタン処理
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) return;

        SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT, false);

        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
}
