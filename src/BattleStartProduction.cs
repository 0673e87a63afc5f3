/*
 * Plays the pre-match sequence of a tournament screen. Play fills in the round caption and both
 * user names, then starts a coroutine. The coroutine darkens a backdrop, lets a navigator
 * character speak until the backdrop is touched, slides the name plates in, runs the VS effect and
 * fades a cover to full alpha before calling the finish callback. OnEnable records where the name
 * plates rest and calls Reset, which makes every element invisible again so the sequence can be
 * replayed. The Fade overloads share the colorTemp scratch field and return their tween length so
 * the coroutine can wait on it.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class BattleStartProduction : MonoBehaviour
{
    //---オブジェクト
    [SerializeField, Header("試合情報背景")]
    private tk2dSlicedController battleDataTextBack;

    [SerializeField, Header("試合情報文字")]
    private TextMeshPro battleDataText;


    [SerializeField, Header("背景")]
    private tk2dSpriteController back;

    [SerializeField, Header("フェード")]
    private tk2dSpriteController fade;



    //---VS

    [SerializeField, Header("VS演出")]
    private ParticleSystem vsProduction;

    [SerializeField, Header("VS文字エフェクト")]
    private ParticleController[] vsEffect;



    //---ユーザー名

    [SerializeField, Header("ユーザー名背景")]
    private tk2dSlicedController[] userNameBack;
    /// <summary>
    /// Resting local X of each name plate. Reset moves plates back here, and the slide-in starts
    /// 500 units to either side of it.
    /// </summary>
    private float[] userNameBackDefPosX;

    [SerializeField, Header("ユーザー名")]
    private TextMeshPro[] userNameText;



    //アンカー
    [SerializeField, Header("ナビゲーターアンカー")]
    private Transform navigatorAnchor;



    /// <summary>
    /// Scratch color for Reset and the Fade overloads; each use reads a color, edits alpha and
    /// writes it back within one call.
    /// </summary>
    private Color colorTemp;

    private System.Action OnFinishProduction;


    private void OnEnable()
    {
        // Filled only on the first enable, since a later enable could find the plates mid-slide.
        // Reset below reads this array, so it must be filled first.
        if (userNameBackDefPosX == null)
        {
            userNameBackDefPosX = new float[userNameBack.Length];
            for (int i = 0; i < userNameBack.Length; ++i)
            {
                userNameBackDefPosX[i] = userNameBack[i].transform.localPosition.x;
            }
        }
        Reset();
    }



    public void Play(int _battleNum, int _battleNo, string _firstUserName, string _secondUserName, int _playerBenchNo, float _delay, System.Action _OnFinishProduction)
    {
        Debug.Log(_battleNum.ToString());
        Debug.Log(_battleNo.ToString());
        Debug.Log(_firstUserName);
        Debug.Log(_secondUserName);
        // Round 3 is shown as the final. Any other value builds a round and match caption:
        // _battleNum 1 and _battleNo 2 give ConvStrEm of "1", "回戦 第", ConvStrEm of "2" and "試合".
        if (_battleNum == 3)
        {
            battleDataText.text = "決勝戦";
        }
        else
        {
            battleDataText.text = _battleNum.ToString().ConvStrEm() + "回戦 第" + _battleNo.ToString().ConvStrEm() + "試合";
        }
        OnFinishProduction = _OnFinishProduction;
        // Slot 0 takes the first name and every later slot the second. The plate whose index
        // equals _playerBenchNo gets underlay27 and the rest underlay28. With _playerBenchNo 1
        // only the second plate differs; an out-of-range number leaves all plates on underlay28.
        for (int i = 0; i < userNameText.Length; ++i)
        {
            if (i == 0)
            {
                userNameText[i].text = _firstUserName;
            }
            else
            {
                userNameText[i].text = _secondUserName;
            }
            if (i == _playerBenchNo)
            {
                userNameBack[i].TextureName = "underlay27";
            }
            else
            {
                userNameBack[i].TextureName = "underlay28";
            }
        }
        StartCoroutine(_BattleStartProduction(_delay));
    }

    /// <summary>
    /// The backdrop is activated at alpha 0 before the _time delay, so it exists for the touch
    /// check later.
    /// </summary>
    IEnumerator _BattleStartProduction(float _time)
    {
        back.ColorA = 0f;
        back.gameObject.SetActive(true);

        yield return new WaitForSeconds(_time);



        //---背景明転
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME * 0.5f);
        // Fade returns its 0.5 s tween length, so this waits exactly until the backdrop reaches
        // half alpha.
        yield return new WaitForSeconds(Fade(back, 0.5f));



        //---ナビゲーター
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1, 1f, true);

        TournamentManagerWordList.GetRandomMatchStart();

        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);

        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0f, 1f, 1f, 0.75f, false);

        // After a fixed 1.5 s, the loop checks each frame whether touch 0 hits the backdrop
        // object; the sequence does not go on without that hit.
        yield return new WaitForSeconds(1.5f);
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject, 0))
        {
            yield return null;
        }
        SingletonCustom<CharacterManager>.Instance.Hide();
        SingletonCustom<CharacterManager>.Instance.HideWord();
        yield return new WaitForSeconds(0.5f);
        // Not awaited: the backdrop deepens to alpha 0.8 while the name plates come in.
        Fade(back, 0.8f);



        //---ユーザー名とか
        for (int i = 0; i < userNameBack.Length; ++i)
        {
            Fade(userNameBack[i], 1f);
            // MoveFrom starts each plate at its resting X offset by -500 (slot 0) or +500 (others)
            // and slides it home over 1 s. For example, resting X 100 on slot 0 starts at -400.
            iTween.MoveFrom(userNameBack[i].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.X, userNameBackDefPosX[i] + ((i == 0) ? -500f : 500f), iTween.PARAM_LIST.TIME, 1f));
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.SLIDE_IN, false, 0f, 1f, 1f, 0f);
        for (int i = 0; i < userNameText.Length; ++i)
        {
            Fade(userNameText[i], 1f);
        }
        Fade(battleDataTextBack, 1f);
        Fade(battleDataText, 1f);

        yield return new WaitForSeconds(1f);



        //---VS
        vsProduction.Play();
        for (int i = 0; i < vsEffect.Length; ++i)
        {
            // Each effect's old tween is stopped and Z reset. It then spins 1080 degrees (three
            // turns) in 0.4 s, after the same delay as its particles' start delay.
            iTween.Stop(vsEffect[i].gameObject);
            vsEffect[i].transform.SetLocalPositionZ(0f);
            iTween.RotateTo(vsEffect[i].gameObject, iTween.Hash(iTween.PARAM_LIST.Z, 360f * 3f, iTween.PARAM_LIST.TIME, 0.4f, iTween.PARAM_LIST.DELAY, vsEffect[i].Main.startDelay.constant, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInQuad));
        }
        // The explosion sound is timed from the second VS effect's start delay plus 0.3 s, so
        // vsEffect needs at least two entries.
        StartCoroutine(_SePlay(AudioManager.SE_INDEX.EXPLOSION, vsEffect[1].Main.startDelay.constant + 0.3f));



        // The 0.5 s wait matches the cover's fade time, so the backdrop is hidden only once
        // covered. The cover stays opaque until Reset.
        yield return new WaitForSeconds(4f);
        Fade(fade, 1f);
        yield return new WaitForSeconds(0.5f);



        //---終わり
        back.gameObject.SetActive(false);
        if (OnFinishProduction != null) OnFinishProduction();
    }

    /// <summary>
    /// Lets a sound wait _delay seconds without holding up the main coroutine.
    /// </summary>
    public IEnumerator _SePlay(AudioManager.SE_INDEX _index, float _delay)
    {
        yield return new WaitForSeconds(_delay);
        SingletonCustom<AudioManager>.Instance.SePlay(_index, false, 0f, 1f, 1f, 0f);
    }



    /// <summary>
    /// Stops all tweens, sets alpha 0 and returns plates to their resting X. Plates and texts stay
    /// active at alpha 0 so later fades can run on them, while the backdrop is deactivated. This
    /// needs userNameBackDefPosX, which OnEnable fills first.
    /// </summary>
    public void Reset()
    {
        iTween.Stop(back.gameObject);
        back.ColorA = 0f;
        back.gameObject.SetActive(false);

        iTween.Stop(fade.gameObject);
        fade.ColorA = 0f;


        for (int i = 0; i < userNameBack.Length; ++i)
        {
            iTween.Stop(userNameBack[i].gameObject);
            userNameBack[i].ColorA = 0f;
            userNameBack[i].transform.SetLocalPositionX(userNameBackDefPosX[i]);
            userNameBack[i].gameObject.SetActive(true);
        }
        for (int i = 0; i < userNameText.Length; ++i)
        {
            iTween.Stop(userNameText[i].gameObject);
            colorTemp = userNameText[i].color;
            colorTemp.a = 0f;
            userNameText[i].color = colorTemp;
            userNameText[i].gameObject.SetActive(true);
        }


        iTween.Stop(battleDataTextBack.gameObject);
        battleDataTextBack.ColorA = 0f;
        battleDataTextBack.gameObject.SetActive(true);
        iTween.Stop(battleDataText.gameObject);
        colorTemp = battleDataText.color;
        colorTemp.a = 0f;
        battleDataText.color = colorTemp;
        battleDataText.gameObject.SetActive(true);


        vsProduction.Clear();
        vsProduction.Stop();
        for (int i = 0; i < vsEffect.Length; ++i)
        {
            vsEffect[i].Reset();
        }
    }

    /// <summary>
    /// Keeps the RGB and tweens only alpha to _alpha over a fixed 0.5 s. Stopping first keeps an
    /// earlier fade from fighting this one.
    /// </summary>
    private float Fade(tk2dSpriteController _sprite, float _alpha)
    {
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;

        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        return 0.5f;
    }

    /// <summary>
    /// Same as above, for sliced sprites.
    /// </summary>
    private float Fade(tk2dSlicedController _sprite, float _alpha)
    {
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;

        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        return 0.5f;
    }

    /// <summary>
    /// Same as above, for TextMeshPro text color.
    /// </summary>
    private float Fade(TextMeshPro _text, float _alpha)
    {
        colorTemp = _text.color;
        colorTemp.a = _alpha;

        iTween.Stop(_text.gameObject);
        iTween.ColorTo(_text.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, 0.5f));
        return 0.5f;
    }
}
