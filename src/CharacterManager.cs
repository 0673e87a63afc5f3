/*
 * Runs one on-screen character: a body sprite, a face sprite, hand sprites and optional effects
 * and a word balloon. Show picks the character and face, positions and scales it, and either fades
 * it in or shows it at once. Fades are iTween value tweens that call SetFadeAlpha, CompleteFadeIn,
 * FadeOutStart and CompleteFadeOut on this object by name, so those method names must not change.
 * A coroutine started by name animates random blinks, but only on the NORMAL face. The
 * isPlayEffect flag decides whether ShowEffect may turn effects on. The effect, blink and word
 * parts all take their sprite names from charaType.
 */
using UnityEngine;
using TMPro;
using System.Collections;

public class CharacterManager : SingletonCustom<CharacterManager>
{
    /// <summary>
    /// The SP_ values double as sprite numbers: Show pads (int)faceType to two digits, so SP_2
    /// selects the "_face_sp_02" face.
    /// </summary>
    public enum FaceType
    {
        SP_0 = 0,
        SP_1,
        SP_2,
        SP_3,
        NORMAL, //通常
        MAX
    }

    //目の開閉
    private enum Status
    {
        Close = 0,  //閉じる
        HalfClose,  //半分開ける
        Open,       //開く
    }

    [SerializeField]
    private tk2dSprite caddieSprite;
    [SerializeField]
    private tk2dSprite faceSprite;
    [SerializeField]
    private tk2dSprite[] girlHandSprite;
    [SerializeField]
    private tk2dSprite boyHandSprite;
    [SerializeField]
    private GameObject shineEffect;
    [SerializeField]
    private GameObject exclamationEffect;
    [SerializeField]
    private GameObject[] exclamationSprite;
    [SerializeField]
    private GameObject foggyEffect;
    [SerializeField]
    private tk2dSlicedSprite wordObj;
    [SerializeField]
    private TextMeshPro wordText;

    //キャラタイプ
    private int charaType;
    //演出タイプ
    private FaceType faceType = FaceType.NORMAL;
    //感嘆符の数
    private int exclamationNum = 1;
    //大きさ
    private float scale = 1.0f;
    //ランダムまばたき用
    private int randomChara;
    //まばたき用各変数
    private float timeBlink = 0.15f; //目を完全に開けて閉じるまでの時間
    /// <summary>
    /// A blink lasts timeBlink + fluctTime seconds. This share of it is spent half-closed and the
    /// rest fully closed.
    /// </summary>
    private float halfOpenRate = 0.05f; //時間に対して開いてる状態の割合
    private float fluctuation = 0.05f; //timeBlink用の誤差
    /// <summary>
    /// A blink starts when a random value in 0..1 exceeds this, so about 70% of tries at 0.3.
    /// </summary>
    private float threshold = 0.3f; //まばたきする確率
    private float interval = 2.0f; //試行間隔
    private Status eyeStatus = Status.Open; //開、半開、閉目
    /// <summary>
    /// Gates ShowEffect. Show and SetEffectVisible(true) set it; HideEffect clears it.
    /// </summary>
    private bool isPlayEffect;
    private bool isBlink;
    /// <summary>
    /// Random offset in [-fluctuation, fluctuation], drawn once per blink so each blink's length
    /// varies.
    /// </summary>
    private float fluctTime;

    private void Start()
    {
        // The character stays hidden until Show or SetVisible turns it on.
        caddieSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the character and face first, because the sprite names, face position, hand choice and
    /// blink all read charaType.
    /// </summary>
    public void Show(int _charaType, Vector3 _pos, FaceType _faceType = FaceType.NORMAL, float _scale = 1.0f, bool _isFade = false, float _fadeTime = 0.5f)
    {
        this.faceType = _faceType;
        this.scale = _scale;
        this.charaType = _charaType;
        // Type 2 means random and takes the value last stored by SetRandomChara, which is 0 or 1.
        if (charaType == 2)
        {
            charaType = randomChara;
        }

        isPlayEffect = true;

        //ふわっと表示させる場合は、リセットする
        if (_isFade == true)
        {
            // Alpha starts at 0 so the first frame of the fade does not flash at full opacity.
            caddieSprite.color = new Color(1, 1, 1, 0);
            faceSprite.color = new Color(1, 1, 1, 0);
            for (int i = 0; i < girlHandSprite.Length; i++)
            {
                girlHandSprite[i].color = new Color(1, 1, 1, 0);
            }
            boyHandSprite.color = new Color(1, 1, 1, 0);

            // Stops any running fade-out on this object so it cannot fight the new fade-in.
            // Effects wait for CompleteFadeIn.
            iTween.Stop(gameObject);
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 0f,
                "to", 1.0f,
                "time", _fadeTime,
                "easetype", iTween.EaseType.linear,
                "onupdate", "SetFadeAlpha",
                "oncomplete", "CompleteFadeIn"));
        }
        else
        {
            caddieSprite.color = new Color(1, 1, 1, 1);
            faceSprite.color = new Color(1, 1, 1, 1);
            for (int i = 0; i < girlHandSprite.Length; i++)
            {
                girlHandSprite[i].color = new Color(1, 1, 1, 1);
            }
            boyHandSprite.color = new Color(1, 1, 1, 1);
            ShowEffect(_faceType);
        }

        // Example: charaType 1 gives "cady01_body".
        caddieSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_body");
        caddieSprite.transform.position = _pos;

        // Only types 0 and 1 have a face offset. Any other value keeps the previous local
        // position.
        if (charaType == 0) faceSprite.transform.SetLocalPosition(-27.2f, 16.5f, -0.1f);
        else if (charaType == 1) faceSprite.transform.SetLocalPosition(-22.2f, 4.0f, -0.1f);

        //通常演出中は、まばたきさせる
        if (_faceType == FaceType.NORMAL)
        {
            StartBlink();
        }
        else
        {
            //演出中は、まばたき途中で止まるかもなので、まばたきは止める
            StopCoroutine("RandomChangeBlink");

            // An SP face freezes the expression, so the blink coroutine is stopped first and
            // cannot overwrite the sprite.
            faceSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_face_sp_" + ((int)(_faceType)).ToString().PadLeft(2, '0'));
        }

        SetHand(charaType, _faceType);

        //スケールを設定する
        caddieSprite.transform.SetLocalScaleX(_scale);
        caddieSprite.transform.SetLocalScaleY(_scale);

        // Turned on last, after sprites, position and scale are set.
        caddieSprite.gameObject.SetActive(true);
    }
    /// <summary>
    /// With a fade, the character stays visible until CompleteFadeOut. Without one, everything
    /// resets at once and colors return to full alpha, ready for the next Show.
    /// </summary>
    public void Hide(float _delay = 0.0f, bool _isFade = false, float _fadeTime = 0.5f)
    {
        StopCoroutine("RandomChangeBlink");
        if (_isFade == true)
        {
            // The delay applies before the fade. FadeOutStart runs once it begins, restoring full
            // alpha and clearing effects.
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", 1f,
                "to", 0.0f,
                "time", _fadeTime,
                "delay", _delay,
                "easetype", iTween.EaseType.linear,
                "onstart", "FadeOutStart",
                "onupdate", "SetFadeAlpha",
                "oncomplete", "CompleteFadeOut"));
        }
        else
        {
            // Stops tweens on both objects: fades run on this object, moves on the body sprite.
            iTween.Stop(gameObject);
            iTween.Stop(caddieSprite.gameObject);
            caddieSprite.gameObject.SetActive(false);
            caddieSprite.color = new Color(1, 1, 1, 1);
            faceSprite.color = new Color(1, 1, 1, 1);
            for (int i = 0; i < girlHandSprite.Length; i++)
            {
                girlHandSprite[i].color = new Color(1, 1, 1, 1);
            }
            boyHandSprite.color = new Color(1, 1, 1, 1);
            HideEffect();
            exclamationNum = 1;
        }
    }
    /// <summary>
    /// The move and the optional fade share _delay. The fade has no completion callback, so effects
    /// are not touched.
    /// </summary>
    public void MoveTo(Vector3 _pos, float _time, float _delay = 0.0f, iTween.EaseType _easeType = iTween.EaseType.linear,
        bool _isFade = false, float _fadeFrom = 0.0f, float _fadeTo = 1.0f, float _fadeTime = 0.5f)
    {
        iTween.MoveTo(caddieSprite.gameObject, iTween.Hash(
            "position", _pos,
            "time", _time,
            "delay", _delay,
            "easetype", _easeType));

        if (_isFade == true)
        {
            iTween.ValueTo(gameObject, iTween.Hash(
                "from", _fadeFrom,
                "to", _fadeTo,
                "time", _fadeTime,
                "delay", _delay,
                "onupdate", "SetFadeAlpha"));
        }
    }

    //指定した位置に、キャラを移動する
    public void SetPosition(Vector3 _pos)
    {
        caddieSprite.transform.position = _pos;
    }

    //感嘆符の数を設定する
    //1 ～ 3まで設定可能
    //それ以外はデフォルトの値を入れる
    public void SetExclamationNum(int _num)
    {
        // Out-of-range values such as 0 or 4 fall back to 1.
        if (_num >= 1 && _num <= 3)
        {
            exclamationNum = _num;
        }
        else
        {
            exclamationNum = 1;
        }
    }

    //ランダムでキャラクターを設定
    public void SetRandomChara()
    {
        // The int overload excludes its upper bound, so the result is 0 or 1.
        randomChara = Random.Range(0, 2);
    }

    /// <summary>
    /// Resets to open eyes before restarting, so a blink cut off earlier does not leave the eyes
    /// shut.
    /// </summary>
    private void StartBlink()
    {
        ResetBlink();
        // Stopping by name works only because the coroutine is also started by name. A second
        // instance would double the blink rate.
        StopCoroutine("RandomChangeBlink");
        StartCoroutine("RandomChangeBlink");
    }
    private void ResetBlink()
    {
        SetOpenEyes();
        isBlink = false;
        faceSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_face_00");
    }
    private void SetCloseEyes()
    {
        eyeStatus = Status.Close;
        faceSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_face_02");
    }
    private void SetHalfCloseEyes()
    {
        eyeStatus = Status.HalfClose;
        faceSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_face_01");
    }
    private void SetOpenEyes()
    {
        eyeStatus = Status.Open;
        faceSprite.SetSprite("cady" + charaType.ToString().PadLeft(2, '0') + "_face_00");
    }
    /// <summary>
    /// Each frame of the loop either advances a started blink one state (Open, then Close, then
    /// HalfClose, then Open) or rolls for a new blink every interval seconds. Because the roll
    /// yields interval before the next pass, a blink begins about 2 s after it is chosen.
    /// </summary>
    private IEnumerator RandomChangeBlink()
    {
        while (true)
        {
            if (true == isBlink) //もしまばたきしていたら
            {
                //まばたきの状態によって開閉処理を分岐
                switch (eyeStatus)
                {
                    case Status.Open:
                        {
                            SetCloseEyes();
                            // Example with fluctTime 0: the eyes stay closed 0.15 × 0.95 = 0.1425
                            // s.
                            yield return new WaitForSeconds((timeBlink + fluctTime) * (1 - halfOpenRate));
                            break;
                        }
                    case Status.Close:
                        {
                            SetHalfCloseEyes();
                            // With fluctTime 0, the eyes stay half-closed 0.15 × 0.05 = 0.0075 s.
                            yield return new WaitForSeconds((timeBlink + fluctTime) * halfOpenRate);
                            break;
                        }
                    case Status.HalfClose:
                        {
                            SetOpenEyes();
                            isBlink = false;
                            // Waits one frame before the next loop pass rolls again.
                            yield return null;
                            break;
                        }
                    default:
                        break;
                }
            }
            else//まばたきしないなら
            {
                //確率処理
                if (Random.Range(0f, 1f) > threshold)
                {
                    isBlink = true;
                    fluctTime = Random.Range(-fluctuation, fluctuation);
                }
                yield return new WaitForSeconds(interval);
            }
        }
    }

    /// <summary>
    /// Called each frame by the fade tweens with the current alpha. Every part fades together.
    /// </summary>
    private void SetFadeAlpha(float _value)
    {
        caddieSprite.color = new Color(1, 1, 1, _value);
        faceSprite.color = new Color(1, 1, 1, _value);
        for (int i = 0; i < girlHandSprite.Length; i++)
        {
            girlHandSprite[i].color = new Color(1, 1, 1, _value);
        }
        boyHandSprite.color = new Color(1, 1, 1, _value);
    }
    /// <summary>
    /// Effects appear only after the fade-in ends.
    /// </summary>
    private void CompleteFadeIn()
    {
        ShowEffect(faceType);
    }

    /// <summary>
    /// Runs when a delayed fade-out begins, so the character is visible and opaque at alpha 1 even
    /// if it was hidden during the delay.
    /// </summary>
    private void FadeOutStart()
    {
        caddieSprite.gameObject.SetActive(true);
        caddieSprite.color = new Color(1, 1, 1, 1);
        faceSprite.color = new Color(1, 1, 1, 1);
        for (int i = 0; i < girlHandSprite.Length; i++)
        {
            girlHandSprite[i].color = new Color(1, 1, 1, 1);
        }
        boyHandSprite.color = new Color(1, 1, 1, 1);
        HideEffect();
        exclamationNum = 1;
    }
    /// <summary>
    /// Clears the word balloon as well, since it does not fade with the character.
    /// </summary>
    private void CompleteFadeOut()
    {
        HideWord();
        //演出を停止させて、非表示にする
        caddieSprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns early when the flag is false. HideEffect clears it, so it is set again right after.
    /// </summary>
    private void ShowEffect(FaceType _faceType)
    {
        //演出再生フラグが false だったら演出を再生しないようにする（Hideメソッドで使用）
        if (!isPlayEffect)
        {
            return;
        }

        //念のために出た演出を停止させる
        HideEffect();

        isPlayEffect = true;   //演出を再生する

        //霧のみSP_3のエフェクト
        if (_faceType == FaceType.SP_3)
        {
            // The fog child's particle size is set to 90, then the character's scale is passed on
            // to the ParticleScaler.
            foggyEffect.transform.Find("Foggy").GetComponent<ParticleSystem>().startSize = 90.0f;
            foggyEffect.transform.Find("Foggy").GetComponent<ParticleScaler>().SetStartSize(scale);
            foggyEffect.SetActive(true);  //SP_3用演出用スプライトの描画
        }
        // Also resets exclamationNum to 1.
        exclamationNum = 1;
    }
    private void HideEffect()
    {
        isPlayEffect = false;

        shineEffect.SetActive(false);
        exclamationEffect.SetActive(false);
        foggyEffect.SetActive(false);
    }

    /// <summary>
    /// Type 0 uses the girl hand sprites and type 1 the boy hand sprite. The other set is hidden.
    /// Hands are hidden for SP_2 and SP_3 only. Other types change nothing.
    /// </summary>
    private void SetHand(int _charaNo, FaceType _faceType)
    {
        if (_charaNo == 0)
        {
            bool active = false;
            switch (_faceType)
            {
                case FaceType.NORMAL: active = true; break;
                case FaceType.SP_0: active = true; break;
                case FaceType.SP_1: active = true; break;
                case FaceType.SP_2: active = false; break;
                case FaceType.SP_3: active = false; break;
                default: active = true; break;
            }
            for (int i = 0; i < girlHandSprite.Length; i++)
            {
                girlHandSprite[i].gameObject.SetActive(active);
            }
            boyHandSprite.gameObject.SetActive(false);
        }
        else if (_charaNo == 1)
        {
            bool active = false;
            switch (_faceType)
            {
                case FaceType.NORMAL: active = true; break;
                case FaceType.SP_0: active = true; break;
                case FaceType.SP_1: active = true; break;
                case FaceType.SP_2: active = false; break;
                case FaceType.SP_3: active = false; break;
                default: active = true; break;
            }
            boyHandSprite.gameObject.SetActive(active);
            for (int i = 0; i < girlHandSprite.Length; i++)
            {
                girlHandSprite[i].gameObject.SetActive(false);
            }
        }
    }

    //見出し(ワード)を表示する
    public void ShowWord(string _wordText, float _delay = 0.0f)
    {
        //念のため処理を止めておく
        CancelInvoke();
        // CancelInvoke drops a pending AnimationWord from an earlier call, and any other Invoke on
        // this component.
        iTween.Stop(wordObj.gameObject);
        wordObj.gameObject.SetActive(false);

        wordText.text = _wordText;

        // The balloon size comes from the line count and the rendered text width.
        string[] text = wordText.text.Split('\n');
        wordObj.transform.SetLocalScale(1.0f, 0.0f, 1.0f);
        // Example: 2 lines and a preferred width of 200 give (2*40+35, 200+60) = (115, 260). The
        // caps are 236.51 and 360.01.
        wordObj.dimensions = new Vector2(text.Length * 40 + 35 > 236.51f ? 236.51f : text.Length * 40 + 35, wordText.preferredWidth + 60 > 360.01f ? 360.01f : wordText.preferredWidth + 60);
        // For a width of 200, y = 200 - 114 = 86. Widths above 300 count as 300.
        wordText.transform.SetLocalPosition(wordObj.dimensions.x / 2, (wordText.preferredWidth > 300 ? 300 : wordText.preferredWidth) - 120 + 6, -0.1f);

        // Y scale stays 0 until AnimationWord runs, so the balloon is invisible during the delay.
        Invoke("AnimationWord", _delay);
    }
    /// <summary>
    /// Places the balloon left of the body, then grows it along x from 0 to 1 in 0.3 s.
    /// </summary>
    private void AnimationWord()
    {
        // For type 1 the Y position is a fixed local value, not one taken from the body.
        if (charaType == 1)
        {
            wordObj.transform.SetPositionX(caddieSprite.transform.position.x - 160.0f);
            wordObj.transform.SetLocalPositionY(-105.0f);
        }
        else
        {
            wordObj.transform.SetPositionX(caddieSprite.transform.position.x - 160.0f);
            wordObj.transform.SetPositionY(caddieSprite.transform.position.y - 120.0f);
        }

        wordObj.gameObject.SetActive(true);
        wordObj.transform.SetLocalScale(0.0f, 1.0f, 1.0f);

        iTween.ScaleTo(wordObj.gameObject, iTween.Hash(
            "x", 1.0f,
            "time", 0.3f,
            "easetype", iTween.EaseType.easeOutQuad));
    }

    //見出しを非表示にする
    public void HideWord()
    {
        wordObj.gameObject.SetActive(false);

        // Also stops a grow animation or pending AnimationWord, so the balloon cannot reappear
        // after being hidden.
        CancelInvoke();
        iTween.Stop(wordObj.gameObject);
    }

    //表示/非表示設定
    public void SetVisible(bool _isVisible, bool _isFade = false, float _fadeTime = 0.5f)
    {
        // Works like Show and Hide but keeps the current character and face.
        if (_isVisible == true)
        {
            //通常演出中は、まばたきさせる
            if (faceType == FaceType.NORMAL)
            {
                StartBlink();
            }
            if (_isFade == true)
            {
                caddieSprite.gameObject.SetActive(true);
                caddieSprite.color = new Color(1, 1, 1, 0);
                faceSprite.color = new Color(1, 1, 1, 0);
                for (int i = 0; i < girlHandSprite.Length; i++)
                {
                    girlHandSprite[i].color = new Color(1, 1, 1, 0);
                }
                boyHandSprite.color = new Color(1, 1, 1, 0);

                iTween.Stop(gameObject);
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 0f,
                    "to", 1f,
                    "time", _fadeTime,
                    "easetype", iTween.EaseType.linear,
                    "onupdate", "SetFadeAlpha",
                    "oncomplete", "CompleteFadeIn"));
            }
            else
            {
                caddieSprite.color = new Color(1, 1, 1, 1);
                faceSprite.color = new Color(1, 1, 1, 1);
                for (int i = 0; i < girlHandSprite.Length; i++)
                {
                    girlHandSprite[i].color = new Color(1, 1, 1, 1);
                }
                boyHandSprite.color = new Color(1, 1, 1, 1);
                // Effects return only if they were not cleared while hidden.
                if (isPlayEffect)
                {
                    ShowEffect(faceType);
                }
                HideWord();
                caddieSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            // Unlike Hide, it takes no delay, and the instant branch does not reset
            // exclamationNum.
            StopCoroutine("RandomChangeBlink");
            if (_isFade == true)
            {
                iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 1f,
                    "to", 0f,
                    "time", _fadeTime,
                    "easetype", iTween.EaseType.linear,
                    "onstart", "FadeOutStart",
                    "onupdate", "SetFadeAlpha",
                    "oncomplete", "CompleteFadeOut"));
            }
            else
            {
                iTween.Stop(gameObject);
                iTween.Stop(caddieSprite.gameObject);
                caddieSprite.gameObject.SetActive(false);
                caddieSprite.color = new Color(1, 1, 1, 1);
                faceSprite.color = new Color(1, 1, 1, 1);
                for (int i = 0; i < girlHandSprite.Length; i++)
                {
                    girlHandSprite[i].color = new Color(1, 1, 1, 1);
                }
                boyHandSprite.color = new Color(1, 1, 1, 1);
                HideEffect();
            }
        }
    }

    //演出表示/演出非表示設定
    //表示状態（非表示状態）で、演出表示（非表示）にさせる　は、今のところ無し
    public void SetEffectVisible(bool _value)
    {
        //表示にする
        if (_value == true)
        {
            // The flag must be set first, or ShowEffect returns at once.
            isPlayEffect = true;        //エフェクトの描画を許可する

            //エフェクト書く
            ShowEffect(faceType);
        }
        //非表示にする
        else
        {
            isPlayEffect = false;       //エフェクトの描画を拒否する

            //演出を非表示にする
            HideEffect();
        }
    }
}
