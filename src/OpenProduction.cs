/*
 * Plays the tournament-opening banner over a dimming overlay. Awake records the banner's base
 * width and the ball's base position. Play sets the name text, widens the banner and picks its
 * texture for longer names, and scales it, then starts the coroutine. The coroutine fades
 * everything in, plays the opening effect and sound, and waits for a touch or Space. It then
 * either loads the tournament scene for a first tournament or fades everything back out and
 * resumes music. isPlay is true from Play until the coroutine ends, and callers poll it through
 * IsPlay.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 開催演出.
/// </summary>
public class OpenProduction : MonoBehaviour
{
	//--------------------------------------
	// private
	//--------------------------------------
	/// <summary>
	/// 背景.
	/// </summary>
	[SerializeField, Header("フェード")]
	private tk2dSpriteController fade = null;

	/// <summary>
	/// 開催エフェクト.
	/// </summary>
	[SerializeField, Header("開催エフェクト")]
	private ParticleController openEffect = null;

	/// <summary>
	/// 大会名背景.
	/// </summary>
	[SerializeField, Header("大会名背景")]
	private tk2dSlicedController tournamentNameBack = null;

	/// <summary>
	/// ball.
	/// </summary>
	[SerializeField, Header("ボール")]
	private tk2dSpriteController ballSprite = null;
	/// <summary>
	/// 大会名.
	/// </summary>
	[SerializeField, Header("大会名テキスト")]
	private TMPro.TextMeshPro tournamentNameText;

	/// <summary>
	/// 一時色.
	/// </summary>
	private Color colorTemp;

	/// <summary>
	/// Base banner width; each widening adds to this value, so lengths do not accumulate across
	/// plays.
	/// </summary>
	private float headLineBackWidth;

	/// <summary>
	/// headLineBack(ball)のデフォルト位置
	/// </summary>
	private Vector3 headLineBallDefPos;

	/// <summary>
	/// 再生中か
	/// </summary>
	private bool isPlay = true;

	//--------------------------------------
	// public
	//--------------------------------------

	private void Awake()
	{
		// Captured before any Play changes them; Reset does not restore width, texture or ball
		// position.
		headLineBackWidth = tournamentNameBack.DimensionsX;
		headLineBallDefPos = ballSprite.transform.localPosition;
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		// Reset sets isPlay to false, so IsPlay reports false until Play is called.
		Reset();
	}


	/// <summary>
	/// 再生.
	/// </summary>
	public void Play(float _delay, string _tournamentName, int _tournamentTypeNo, bool _firstTournament = false)
	{
		isPlay = true;
		tournamentNameText.text = _tournamentName;

		// 開催文字が長い場合背景を伸ばす
		if(tournamentNameText.text.Length >= 4)
		{
			// CalcManager.mCalcFloat is a shared static scratch value, so it is used right away in
			// the next lines.
			CalcManager.mCalcFloat = (tournamentNameText.text.Length - 4) * (tournamentNameText.fontSize * 0.1f);
			tournamentNameBack.DimensionsX = headLineBackWidth + CalcManager.mCalcFloat;

			string loc_spr = "44";
			// Types 1 and 2 choose other texture suffixes; any other value falls back to the type
			// 0 texture.
			switch(_tournamentTypeNo)
			{
				case 0:
					loc_spr = "44";
					break;
				case 1:
					loc_spr = "45";
					break;
				case 2:
					loc_spr = "46";
					break;
				default:
					loc_spr = "44";
					break;
			}
			tournamentNameBack.TextureName = "underlay" + loc_spr;
			// The ball is shifted left by half the extra width, measured from its recorded default
			// X.
			ballSprite.transform.SetLocalPositionX(headLineBallDefPos.x - CalcManager.mCalcFloat * 0.5f);
		}

		// 北海道東北の際mini.
		if(tournamentNameText.text.IndexOf("北海道東北") >= 0)
		{
			tournamentNameBack.transform.SetLocalScale(0.85f, 0.85f, 1f);
		}
		else
		{
			tournamentNameBack.transform.SetLocalScale(1f, 1f, 1f);
		}

		// A previous run of the coroutine is not stopped here.
		StartCoroutine(_TournamentVictory(_delay, _tournamentName, _firstTournament));
	}

	/// <summary>
	/// リセット.
	/// </summary>
	public void Reset()
	{
		iTween.Stop(fade.gameObject);
		fade.gameObject.SetActive(false);
		openEffect.Particle.Clear();
		openEffect.Particle.Stop();
		openEffect.Reset();
		tournamentNameBack.gameObject.SetActive(false);
		tournamentNameBack.ColorA = 0f;
		ballSprite.ColorA = 0f;
		colorTemp = tournamentNameText.color;
		colorTemp.a = 0f;
		tournamentNameText.color = colorTemp;
		iTween.Stop(tournamentNameBack.gameObject);
		iTween.Stop(ballSprite.gameObject);
		isPlay = false;
	}


	/// <summary>
	/// 大会開催演出.
	/// </summary>
	private IEnumerator _TournamentVictory(float _time, string _tournamentName, bool _firstTournament = false)
	{
		// The overlay is activated at alpha 0 before the delay, so it is active but invisible
		// while waiting.
		iTween.Stop(fade.gameObject);
		fade.ColorA = 0f;
		fade.gameObject.SetActive(true);
		yield return new WaitForSeconds(_time);

		// 画面フェードイン.
		Fade(fade, 0.8f, 0.5f);
		tournamentNameBack.gameObject.SetActive(true);

		// テキスト出現.
		Fade(tournamentNameBack, 1f, 0.5f);
		Fade(ballSprite, 1f, 0.5f);
		Fade(tournamentNameText, 1f, 0.5f);

		SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);

		yield return new WaitForSeconds(1.5f);

		openEffect.Reset();
		openEffect.IsSimulateActive = true;
		openEffect.Particle.Play();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_OPEN, false);

		yield return new WaitForSeconds(3f);

		// Waits each frame until the overlay is touched or Space is held.
		while(!SingletonCustom<TouchManager>.Instance.CheckHitObject(fade.gameObject, 0)
			&& !Input.GetKey(KeyCode.Space))
		{
			yield return null;
		}

		// A first tournament sets the static flag and loads the tournament scene without fading
		// the banner out.
		if(_firstTournament)
		{
			Scene_Tournament.startPrefecturalCompe = true;
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT);
		}
		else
		{
			// Play(false) plays only this particle system, not its children.
			openEffect.Particle.Play(false);
			// テキストフェードアウト
			Fade(tournamentNameBack, 0f, 0.5f);
			Fade(ballSprite, 0f, 0.5f);
			Fade(tournamentNameText, 0f, 0.5f);

			// 画面フェードアウト
			Fade(fade, 0f, 0.5f);

			// Tournament music resumes at half of BGM_VOLUME.
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, GameDataParams.BGM_VOLUME * 0.5f, 1f, 0f);

			yield return new WaitForSeconds(0.5f);
			fade.gameObject.SetActive(false);
		}

		// Reached on both branches, so IsPlay turns false even after the scene load is requested.
		isPlay = false;
	}

	/// <summary>
	/// 再生しているか.
	/// </summary>
	public bool IsPlay()
	{
		return isPlay;
	}


	/// <summary>
	/// フェード.
	/// </summary>
	private void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1f)
	{
		// Negative time becomes 0.5 s. Only alpha changes, and earlier tweens on the object are
		// stopped before the new ColorTo.
		if(_time < 0)
		{
			_time = 0.5f;
		}
		colorTemp = _sprite.Color;
		colorTemp.a = _alpha;
		iTween.Stop(_sprite.gameObject);
		iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
	}


	/// <summary>
	/// フェード.
	/// </summary>
	private void Fade(tk2dSlicedController _sprite, float _alpha, float _time = -1f)
	{
		if(_time < 0)
		{
			_time = 0.5f;
		}
		colorTemp = _sprite.Color;
		colorTemp.a = _alpha;
		iTween.Stop(_sprite.gameObject);
		iTween.ColorTo(_sprite.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
	}


	/// <summary>
	/// フェード.
	/// </summary>
	private void Fade(TMPro.TextMeshPro _text, float _alpha, float _time = -1f)
	{
		if(_time < 0)
		{
			_time = 0.5f;
		}
		colorTemp = _text.color;
		colorTemp.a = _alpha;
		iTween.Stop(_text.gameObject);
		iTween.ColorTo(_text.gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, colorTemp, iTween.PARAM_LIST.TIME, _time));
	}
}
