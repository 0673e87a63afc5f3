/*
 * Plays the tournament victory sequence as one coroutine started by Play. The backdrop and winner
 * name fade in, fireworks and a particle effect run, and the navigator speaks a line. The
 * coroutine then waits for a tap on the backdrop, shows the reward dialog, the point gain and
 * possibly a review dialog, waits for a second tap, fades everything out and calls the finish
 * callback. The fireworks mix depends on the current tournament type. colorTemp is scratch space
 * shared by the coroutine and every Fade overload, so each use writes it and hands it off
 * immediately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VictoryProduction : MonoBehaviour
{
    /// <summary>
    /// 花火マネージャー
    /// </summary>
    [SerializeField, Header("花火")]
    FireWorksManager fireWorksManager;

    /// <summary>
    /// 花火フェードイン
    /// </summary>
    [SerializeField, Header("花火フェード")]
    tk2dSpriteController fireWorksManagerFade;

    /// <summary>
    /// 優勝エフェクト
    /// </summary>
    [SerializeField, Header("優勝エフェクト")]
    ParticleController victoryEffect;

    /// <summary>
    /// 優勝
    /// </summary>
    [SerializeField, Header("優勝ユーザー名背景")]
    tk2dSlicedController victoryUserNameBack;
    [SerializeField, Header("優勝ユーザー名")]
    TMPro.TextMeshPro victoryUserName;

    /// <summary>
    /// キャラクターアンカー
    /// </summary>
    [SerializeField, Header("ナビゲーターアンカー")]
    Transform navigatorAnchor;

    /// <summary>
    /// キャラクター背景
    /// </summary>
    [SerializeField, Header("キャラ背景")]
    tk2dSpriteController navigatorBack;

    /// <summary>
    /// 大会報酬ダイアログ
    /// </summary>
    [SerializeField, Header("報酬ダイアログ")]
    private TournamentRewardDialog tournamentRewardDialog;

    Color colorTemp;

    Action OnFinishProduction;

    //演出用
    public void Play(float _delay, string _tournamentName, Action _OnFinishProduction)
    {
        // Only one callback is kept, so a second Play replaces it, while each call starts its own
        // coroutine.
        OnFinishProduction = _OnFinishProduction;
        StartCoroutine(_TournamentVictory(_delay, _tournamentName));
    }

    /// <summary>
    /// 演出
    /// </summary>
    IEnumerator _TournamentVictory(float _time, string _tournamentName)
    {
        // Each element is made active but fully transparent and its tweens are stopped, so the
        // later fades always start from alpha 0.
        iTween.Stop(fireWorksManagerFade.gameObject);
        fireWorksManagerFade.ColorA = 0F;
        fireWorksManagerFade.gameObject.SetActive(true);
        iTween.Stop(navigatorBack.gameObject);
        navigatorBack.ColorA = 0F;
        navigatorBack.gameObject.SetActive(true);
        iTween.Stop(victoryUserNameBack.gameObject);
        victoryUserNameBack.ColorA = 0F;
        victoryUserNameBack.gameObject.SetActive(true);
        iTween.Stop(victoryUserName.gameObject);
        colorTemp = victoryUserName.color;
        colorTemp.a = 0F;
        victoryUserName.color = colorTemp;
        victoryUserName.gameObject.SetActive(true);
        victoryUserName.text = GameSaveData.GetTournamentUserName(GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX));
        yield return new WaitForSeconds(_time);

        // The backdrop fades only to half opacity, while the name and its background fade to full,
        // each over the default 0.5 seconds.
        this.Fade(fireWorksManagerFade, 0.5F);
        this.Fade(victoryUserNameBack, 1F);
        this.Fade(victoryUserName, 1F);

        // The BGM is halved under the fireworks and restored to GameDataParams.BGM_VOLUME during
        // the fade-out.
        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME * 0.5F);

        // The fireworks are cleared and their types configured before IsPlay switches them on.
        fireWorksManager.Clear();

        SettingCreateFireworksType();

        fireWorksManager.IsPlay = true;

        yield return new WaitForSeconds(1.5F);

        victoryEffect.Reset();
        victoryEffect.IsSimulateActive = true;
        victoryEffect.Particle.Play();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_VICTORY);
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.CHEER_JOY);

        yield return new WaitForSeconds(3F);

        //ナビゲーター表示
        SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_1);
        // GetRandomVictory is told whether this is the national tournament; GetWordData is then
        // read for both the shown text and the voice clip.
        TournamentManagerWordList.GetRandomVictory(GameSaveData.CheckNowTournamentType(GameSaveData.TournamentType.NATIONAL_COMPE));
        SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 1F);
        SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0F, 1F, 1F, 1F, false);
        this.Fade(navigatorBack, 0.5F);

        yield return new WaitForSeconds(2.5F);

        // Polled every frame until the backdrop object is touched, with no timeout.
        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(fireWorksManagerFade.gameObject))
        {
            yield return null;
        }

        SingletonCustom<CharacterManager>.Instance.Hide();
        SingletonCustom<CharacterManager>.Instance.HideWord();
        // The 0.5 second wait matches the default fade time, so the navigator background is turned
        // off only once it is transparent.
        this.Fade(navigatorBack, 0F);

        yield return new WaitForSeconds(0.5F);

        navigatorBack.gameObject.SetActive(false);

        // Points are granted only after the reward dialog closes; REWARD_POINT is indexed by the
        // tournament type's enum value.
        tournamentRewardDialog.Open(GameSaveData.GetNowTournamentType(), false);
        while (tournamentRewardDialog.IsOpen())
        {
            yield return null;
        }

        SingletonCustom<PointGetProduction>.Instance.Start(TournamentRewardDialog.REWARD_POINT[(int)GameSaveData.GetNowTournamentType()], false, null, -100F, true);
        yield return new WaitForSeconds(1F);

        // The review dialog may not open, so the loop waits only when it did.
        ReviewDialog.Show();

        if (ReviewDialog.IsOpen())
        {
            while (ReviewDialog.IsOpen())
            {
                yield return null;
            }
        }

        while (!SingletonCustom<TouchManager>.Instance.CheckHitObject(fireWorksManagerFade.gameObject))
        {
            yield return null;
        }

        // Fireworks stop spawning and fade over 5 seconds while the three overlays tween to alpha
        // 0 in 0.5 seconds; only the backdrop is deactivated afterwards.
        fireWorksManager.IsPlay = false;
        fireWorksManager.FadeOut(5F);
        victoryEffect.Particle.Play(false);

        colorTemp = fireWorksManagerFade.Color;
        colorTemp.a = 0F;
        iTween.Stop(fireWorksManagerFade.gameObject);
        iTween.ColorTo(
            fireWorksManagerFade.gameObject,
            iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                        iTween.PARAM_LIST.TIME, 0.5F));
        colorTemp = victoryUserNameBack.Color;
        colorTemp.a = 0F;
        iTween.Stop(victoryUserNameBack.gameObject);
        iTween.ColorTo(
            victoryUserNameBack.gameObject,
            iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                        iTween.PARAM_LIST.TIME, 0.5F));
        colorTemp = victoryUserName.color;
        colorTemp.a = 0F;
        iTween.Stop(victoryUserName.gameObject);
        iTween.ColorTo(
            victoryUserName.gameObject,
            iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                        iTween.PARAM_LIST.TIME, 0.5F));

        SingletonCustom<AudioManager>.Instance.BgmVolumeChange(GameDataParams.BGM_VOLUME);

        yield return new WaitForSeconds(0.5F);

        fireWorksManagerFade.gameObject.SetActive(false);

        // The finish callback is optional and runs last.
        if (OnFinishProduction != null)
        {
            OnFinishProduction();
        }
    }

    //開催状況に応じて花火の種類を変える
    void SettingCreateFireworksType()
    {
        // Prefectural enables only fireworks type 0 at rate 5, regional types 0 to 2 at rate 10
        // and national every type at rate 10; any other type leaves the settings as they were.
        switch (GameSaveData.GetNowTournamentType())
        {
            case GameSaveData.TournamentType.PREFECTURAL_COMPE:
                for (int _i = 0; _i < fireWorksManager.FireworksTypeNum; ++_i)
                {
                    fireWorksManager.SetIsCreateEffective(_i == 0, _i);
                }
                fireWorksManager.createRate = 5F;
                break;

            case GameSaveData.TournamentType.REGIONAL_COMPE:
                for (int _i = 0; _i < fireWorksManager.FireworksTypeNum; ++_i)
                {
                    fireWorksManager.SetIsCreateEffective(_i <= 2, _i);
                }
                fireWorksManager.createRate = 10F;
                break;

            case GameSaveData.TournamentType.NATIONAL_COMPE:
                for (int _i = 0; _i < fireWorksManager.FireworksTypeNum; ++_i)
                {
                    fireWorksManager.SetIsCreateEffective(true, _i);
                }
                fireWorksManager.createRate = 10F;
                break;
        }
    }

    /// <summary>
    /// A negative _time selects the 0.5 second default; the object's running tween is stopped first
    /// so two alpha tweens never compete.
    /// </summary>
    void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1F)
    {
        if (_time < 0F)
        {
            _time = 0.5F;
        }
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(
          _sprite.gameObject,
          iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                      iTween.PARAM_LIST.TIME, _time));
    }

    /// <summary>
    /// Same as the sprite overload, for sliced sprites.
    /// </summary>
    void Fade(tk2dSlicedController _sprite, float _alpha, float _time = -1F)
    {
        if (_time < 0F)
        {
            _time = 0.5F;
        }
        colorTemp = _sprite.Color;
        colorTemp.a = _alpha;
        iTween.Stop(_sprite.gameObject);
        iTween.ColorTo(
          _sprite.gameObject,
          iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                      iTween.PARAM_LIST.TIME, _time));
    }

    /// <summary>
    /// Same again, for TextMeshPro text, which exposes its color as color instead of Color.
    /// </summary>
    void Fade(TMPro.TextMeshPro _text, float _alpha, float _time = -1F)
    {
        if (_time < 0F)
        {
            _time = 0.5F;
        }
        colorTemp = _text.color;
        colorTemp.a = _alpha;
        iTween.Stop(_text.gameObject);
        iTween.ColorTo(
            _text.gameObject,
            iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp,
                        iTween.PARAM_LIST.TIME, _time));
    }
}
