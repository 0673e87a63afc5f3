/*
 * Plays the defeat sequence for a tournament match. SetData fills the round and user-name labels
 * and arms the component, and Play then starts the coroutine, but only while armed. The coroutine
 * fades in the background and labels, grows the spotlights, drops and spins the particle letters,
 * then shows the navigator's regret line and its encouraging line. It waits for a touch on the
 * background three times before fading everything out and restarting the tournament music. The
 * finish callback runs last. Reset runs on every enable, clears all alphas and disarms the
 * component; the three Fade overloads share colorTemp as scratch.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 敗北演出.
/// </summary>
public class LoseProduction : MonoBehaviour
{
	//--------------------------------------
	// private
	//--------------------------------------
	/// <summary>
	/// 試合情報背景.
	/// </summary>
	[SerializeField, Header("試合情報背景")]
	private tk2dSlicedController battleDataTextBack = null;

	/// <summary>
	/// 試合情報文字.
	/// </summary>
	[SerializeField, Header("試合情報文字")]
	private TMPro.TextMeshPro battleDataText = null;

	/// <summary>
	/// 背景.
	/// </summary>
	[SerializeField, Header("背景")]
	private tk2dSpriteController back = null;

	/// <summary>
	/// キャラ背景.
	/// </summary>
	[SerializeField, Header("キャラ背景")]
	private tk2dSpriteController navigatorBack = null;

	/// <summary>
	/// 敗退演出.
	/// </summary>
	[SerializeField, Header("敗退演出")]
	private ParticleSystem vsProduction = null;

	/// <summary>
	/// 敗退文字アンカー.
	/// </summary>
	[SerializeField, Header("敗退文字アンカー")]
	private Transform[] vsTextAnchor = null;

	/// <summary>
	/// 敗退文字.
	/// </summary>
	[SerializeField, Header("敗退文字")]
	private ParticleController[] vsText = null;

	/// <summary>
	/// ユーザー名背景.
	/// </summary>
	[SerializeField, Header("ユーザー名背景")]
	private tk2dSlicedController userNameBack = null;
	/// <summary>
	/// ユーザー名.
	/// </summary>
	[SerializeField, Header("ユーザー名")]
	private TMPro.TextMeshPro userNameText;
	/// <summary>
	/// 一時色.
	/// </summary>
	private Color colorTemp;

	/// <summary>
	/// Spotlights are animated only on local X scale: 0 to 1 on entry, back to 0 on exit, and Reset
	/// sets them to 0.
	/// </summary>
	[SerializeField, Header("スポットライト表示")]
	private Transform[] spotLight;

	[SerializeField, Header("ボール")]
	private tk2dSpriteController ball = null;

	/// <summary>
	/// ナビゲーターアンカー.
	/// </summary>
	[SerializeField, Header("ナビゲーターアンカー")]
	private Transform navigatorAnchor = null;

	/// <summary>
	/// 終了処理.
	/// </summary>
	private System.Action OnFinishProduction = null;

	/// <summary>
	/// アクティブか.
	/// </summary>
	private bool isActive = false;

	//--------------------------------------
	// public
	//--------------------------------------
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	private void OnEnable()
	{
		// Because enabling resets and disarms the component, SetData must be called after the
		// object is enabled, or Play will do nothing.
		Reset();
	}

	/// <summary>
	/// 試合情報データ設定.
	/// </summary>
	/// <param name="_battleNum">戦.</param>
	/// <param name="_battleNo">試合番号.</param>
	/// <param name="_userName">ユーザー名.</param>
	public void SetData(int _battleNum, int _battleNo, string _userName)
	{
		// Round 3 is shown as a fixed label with no match number; any other value builds a
		// round/match label from both numbers passed through ConvStrEm.
		if(_battleNum == 3)
		{
			battleDataText.text = "決勝戦";
		}
		else
		{
			battleDataText.text = _battleNum.ToString().ConvStrEm(true) + "回戦 第" + _battleNo.ToString().ConvStrEm(true) + "試合";
		}
		userNameText.text = _userName;
		// This flag is the only thing that lets Play start the sequence; Reset clears it.
		isActive = true;
	}

	/// <summary>
	/// 再生
	/// </summary>
	public void Play(float _delay, System.Action _OnFinishProduction)
	{
		// The callback is stored even when the sequence will not start, and in that case it is
		// never invoked.
		OnFinishProduction = _OnFinishProduction;
		if(isActive)
		{
			StartCoroutine(_BattleStartProduction(_delay));
		}
	}

	/// <summary>
	/// 対戦開始演出.
	/// </summary>
	private IEnumerator _BattleStartProduction(float _time)
	{
		yield return new WaitForSeconds(_time);

		// 画面フェードイン.
		Fade(back, 0.8f, -1f);
		// The background is also the touch target for the three waits below, so it must stay
		// active until the very end.
		back.gameObject.SetActive(true);

		// テキスト出現.
		Fade(userNameBack, 1f, -1f);
		Fade(userNameText, 1f, -1f);
		Fade(battleDataTextBack, 1f, -1f);
		Fade(battleDataText, 1f, -1f);

		// Music is stopped here and restarted with the tournament BGM just before the sequence
		// ends.
		SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);

		yield return new WaitForSeconds(0.5f);

		// Each spotlight's tween is stopped and its scale snapped to 0 first, so the 0.2 s grow to
		// X = 1 always starts from closed.
		for(int i = 0; i < spotLight.Length; ++i)
		{
			iTween.Stop(spotLight[i].gameObject);
			spotLight[i].SetLocalScaleX(0f);
			iTween.ScaleTo(spotLight[i].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.X, 1f, iTween.PARAM_LIST.TIME, 0.2f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutExpo));
		}
		Fade(ball, 0.8f, 0.2f);

		yield return new WaitForSeconds(0.5f);
		vsProduction.Play();
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TOURNAMENT_LOSE, false);
		// vsTextAnchor is indexed by the same i as vsText, so it must have at least as many
		// entries.
		for(int i = 0; i < vsText.Length; ++i)
		{
			iTween.Stop(vsText[i].gameObject);
			vsText[i].transform.SetLocalPositionZ(0f);
			vsTextAnchor[i].transform.SetLocalPositionY(0f);
			vsText[i].Reset();
			vsText[i].IsSimulateActive = true;
			vsText[i].Particle.Play();
			// Each letter spins 1800 degrees (five turns) over 2 s while its anchor drops from
			// local Y 400 to the 0 set above with a bounce. Both tweens are delayed by the
			// particle's start delay so the motion begins when emission does.
			iTween.RotateTo(vsText[i].gameObject, iTween.Hash(iTween.PARAM_LIST.Z, 1800f, iTween.PARAM_LIST.TIME, 2f, iTween.PARAM_LIST.DELAY, vsText[i].Main.startDelay.constant, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuart));
			iTween.MoveFrom(vsTextAnchor[i].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.Y, 400f, iTween.PARAM_LIST.TIME, 2f, iTween.PARAM_LIST.DELAY, vsText[i].Main.startDelay.constant, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));
		}
		yield return new WaitForSeconds(3f);

		// GetRandomLoseRegret is called before GetWordData, and that same word data supplies both
		// the shown text and the voice.
		SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_3, 1f, true, 0.5f);
		SingletonCustom<CharacterManager>.Instance.SetEffectVisible(false);
		TournamentManagerWordList.GetRandomLoseRegret();
		SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0.75f);

		SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false, 0.0f, 1f, 1f, 0.75f);

		// キャラ背景フェードイン.
		Fade(navigatorBack, 0.5f, 0.5f);
		navigatorBack.gameObject.SetActive(true);

		yield return new WaitForSeconds(1f);

		// 背景のタッチ待ち
		while(!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject, 0))
		{
			yield return null;
		}

		SingletonCustom<CharacterManager>.Instance.Show(0, navigatorAnchor.position, CharacterManager.FaceType.SP_0, 1f, false, 0f);
		SingletonCustom<CharacterManager>.Instance.SetEffectVisible(false);
		// The voice is stopped while GetWordData still holds the regret entry; picking the
		// encouraging word first would stop the wrong voice.
		SingletonCustom<AudioManager>.Instance.VoiceStop(TournamentManagerWordList.GetWordData().voice);
		TournamentManagerWordList.GetRandomLoseEncourage();
		SingletonCustom<CharacterManager>.Instance.ShowWord(TournamentManagerWordList.GetWordData().word, 0f);
		SingletonCustom<AudioManager>.Instance.VoicePlay(TournamentManagerWordList.GetWordData().voice, false);

		yield return new WaitForSeconds(1.5f);

		// 背景のタッチ待ち
		while(!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject, 0))
		{
			yield return null;
		}

		// After the third phase's touch, the navigator and its word are hidden. Its backdrop fades
		// over 0.5 s and is deactivated only after that wait, so the fade stays visible.
		SingletonCustom<CharacterManager>.Instance.Hide(0f, true, 0.5f);
		SingletonCustom<CharacterManager>.Instance.HideWord();

		Fade(navigatorBack, 0f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		navigatorBack.gameObject.SetActive(false);

		// 背景のタッチ待ち
		while(!SingletonCustom<TouchManager>.Instance.CheckHitObject(back.gameObject, 0))
		{
			yield return null;
		}

		// The letter particles are played again as the screen clears.
		for(int i = 0; i < vsText.Length; ++i)
		{
			vsText[i].Particle.Play();
		}

		// 画面フェードアウト.
		Fade(back, 0f, -1f);
		// テキスト消去.
		Fade(userNameBack, 0f, -1f);
		Fade(userNameText, 0f, -1f);
		Fade(battleDataTextBack, 0f, -1f);
		Fade(battleDataText, 0f, -1f);

		for(int i = 0; i < spotLight.Length; ++i)
		{
			iTween.Stop(spotLight[i].gameObject);
			iTween.ScaleTo(spotLight[i].gameObject, iTween.Hash(iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.X, 0f, iTween.PARAM_LIST.TIME, 0.1f));
		}
		// A time of 0 is kept by Fade, since only negative times are replaced, so the ball is
		// hidden in a zero-length tween.
		Fade(ball, 0f, 0f);

		SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.TOURNAMENT, true, 0f, 1f, 1f, 0f);

		yield return new WaitForSeconds(0.5f);

		// The background is deactivated only after the 0.5 s fade-out, and the callback, if any,
		// fires after that.
		back.gameObject.SetActive(false);
		if(OnFinishProduction != null)
		{
			OnFinishProduction();
		}
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Reset()
	{
		// Each tween is stopped before its alpha is set, otherwise a running ColorTo would
		// overwrite the reset alpha. The background ends inactive, while the labels stay active
		// but fully transparent.
		iTween.Stop(back.gameObject);
		back.ColorA = 0f;
		back.gameObject.SetActive(false);

		iTween.Stop(userNameBack.gameObject);
		userNameBack.ColorA = 0f;
		userNameBack.gameObject.SetActive(true);
		iTween.Stop(userNameText.gameObject);
		colorTemp = userNameText.color;
		colorTemp.a = 0f;
		userNameText.color = colorTemp;
		userNameText.gameObject.SetActive(true);
		iTween.Stop(battleDataTextBack.gameObject);
		battleDataTextBack.ColorA = 0f;
		battleDataTextBack.gameObject.SetActive(true);
		iTween.Stop(battleDataText.gameObject);
		colorTemp = battleDataText.color;
		colorTemp.a = 0f;
		battleDataText.color = colorTemp;
		battleDataText.gameObject.SetActive(true);

		// The defeat particle is cleared and stopped so nothing from an earlier run is still
		// visible.
		vsProduction.Clear();
		vsProduction.Stop();
		for(int i = 0; i < vsText.Length; ++i)
		{
			vsText[i].Reset();
		}

		for(int i = 0; i < spotLight.Length; ++i)
		{
			iTween.Stop(spotLight[i].gameObject);
			spotLight[i].SetLocalScaleX(0f);
		}
		iTween.Stop(ball.gameObject);
		ball.ColorA = 0f;
		// Disarms the component, so a new SetData is required before the next Play.
		isActive = false;
	}


	/// <summary>
	/// フェード.
	/// </summary>
	private void Fade(tk2dSpriteController _sprite, float _alpha, float _time = -1f)
	{
		// A negative time (the default -1) becomes 0.5 s, and zero or positive times pass through.
		// Only alpha is changed: the current color is read, its alpha replaced, earlier tweens on
		// the object stopped, then ColorTo starts.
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
