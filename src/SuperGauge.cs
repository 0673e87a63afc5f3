/*
 * Shows a player's super shot charge as a bar whose width eases toward a stored fraction. Once the
 * bar is full, it switches to a pulsing max mark, looping particles and sounds. Init must run
 * first: it records the bar's full width, caches the particle main modules that SetSuperShotType
 * recolors, and calls ResetGauge. AddGauge only changes the stored fraction; Update moves the bar
 * toward it and calls ChangeGaugeMax on reaching full width. The now active max mark keeps Update
 * in its pulse branch until ResetGauge hides it.
 */
using UnityEngine;

public class SuperGauge : MonoBehaviour
{
	#region 内部変数

	[Header("メンバー番号")]
	[SerializeField] int memberNo;
	[Header("メイン色")]
	[SerializeField] Color[] mainColor;
	[Header("サブ色")]
	[SerializeField] Color[] subColor;
	[Header("最大チャージエフェクトメイン色")]
	[SerializeField] Color[] maxEffectMainColor;
	[Header("サブ色")]
	[SerializeField] Color[] maxEffectSubColor;

	[Header("ゲージ")]
	[SerializeField] tk2dSlicedController gauge;
	/// <summary>
	/// Charge as a fraction from 0 to 1; AddGauge clamps it at 1.
	/// </summary>
	float gaugeValue;
	float gaugeLength;
	[Header("MAX表記")]
	[SerializeField] tk2dSprite maxMark;
	[Header("ゲージ色")]
	[SerializeField] Color[] gaugeColor;
	float maxMarkExpandTime;
	[Header("ゲージ変動速度")]
	[SerializeField] float fluctuationSpeed = 10.0f;
	[Header("ゲージ最大エフェクト")]
	[SerializeField] ParticleSystem gaugeMaxEffect;
	[Header("最大ゲージエフェクト")]
	[SerializeField] ParticleSystem[] maxGaugeEffect;
	[Header("スーパーショット使用エフェクト")]
	[SerializeField] ParticleSystem useSuperShotEffect;
	/// <summary>
	/// Main modules of maxGaugeEffect, in the same order and length, cached by Init; writes through
	/// them change the particle systems themselves.
	/// </summary>
	ParticleSystem.MainModule[] maxGaugeEffectControl;
	GameDataParams.SuperShotType superShotType;
	bool isUseSuperShot;

	public bool IsUseSuperShot => isUseSuperShot;

	#endregion

	// ゲージの初期化
	public void Init()
	{
		// ゲージ長さ
		gaugeLength = gauge.DimensionsX;

		// パーティクル最大エフェクト初期化
        maxGaugeEffectControl = new ParticleSystem.MainModule[maxGaugeEffect.Length];
        for (int i = 0; i < maxGaugeEffectControl.Length; i++)
        {
            maxGaugeEffectControl[i] = maxGaugeEffect[i].main;
        }

        ResetGauge();
	}

	// スーパーショットタイプを設定
    public void SetSuperShotType(GameDataParams.SuperShotType _type)
    {
        superShotType = _type;

        // Index parity picks the color: with three effects, 0 and 2 get the sub color and 1 gets
        // the main color, each read at the shot type's enum value.
        for (int i = 0; i < maxGaugeEffectControl.Length; i++)
        {
            // 偶数がサブカラー
            if (i % 2 == 0) maxGaugeEffectControl[i].startColor = maxEffectSubColor[(int)superShotType];
            else maxGaugeEffectControl[i].startColor = maxEffectMainColor[(int)superShotType];
        }
    }

	void Update()
	{
		if (maxMark.gameObject.activeSelf == false)
		{
			if (gaugeValue >= 1.0f)
			{
				gauge.DimensionsX = gaugeLength;
			}
			else
			{
				// Moves a fraction of the remaining distance each frame: length 200, value 0.5,
				// deltaTime 0.016 and speed 10 take the width from 0 to 16 on its way to 100. Only
				// a full gauge reaches the width exactly, through the branch above.
				gauge.DimensionsX = Mathf.Lerp(gauge.DimensionsX, gaugeLength * gaugeValue, Time.deltaTime * fluctuationSpeed);
			}

			if (gauge.DimensionsX >= gaugeLength) ChangeGaugeMax();
		}

		else
		{
			// The scale pulses between 1.0 and 1.2 as the sine swings from -1 to 1; at 2.25
			// radians per second one pulse takes about 2.8 seconds.
			maxMark.transform.SetLocalScale(1.0f + (1.0f + Mathf.Sin(maxMarkExpandTime)) * 0.1f,
				1.0f + (1.0f + Mathf.Sin(maxMarkExpandTime)) * 0.1f, maxMark.transform.localScale.z);
			maxMarkExpandTime += Time.deltaTime * 2.25f;
		}
	}

	// 最大時の演出
	void ChangeGaugeMax(bool _setting = false)
	{
		// 色変更
		gauge.Color = gaugeColor[1];

		maxMark.gameObject.SetActive(true);
		maxMarkExpandTime = 0.0f;

		// 最大パーティクル開始
		for (int i = 0; i < maxGaugeEffectControl.Length; i++)
		{
			maxGaugeEffectControl[i].loop = true;
		}
		maxGaugeEffect[0].Play();

		// 通常時
		if (_setting == false)
		{
			gaugeMaxEffect.Play();
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_GAUGE_MAX_2);
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.MAX_GAUGE, true, 0.0f, 0.7f);
		}

		// セッティング中の場合
		else
		{
			// ゲージを最大に設定
			gauge.DimensionsX = gaugeLength;
		}
	}


	#region ゲージ操作

	// 指定量ゲージを溜める
	public void AddGauge(float _value, bool _setting = false)
	{
		gaugeValue += _value;

		// 0.8 plus 0.3 stores 1.0. With _setting, a full gauge jumps straight to the max state
		// without sounds instead of easing up in Update.
		if (gaugeValue >= 1.0f) gaugeValue = 1.0f;

		// セッティング時でゲージが最大の場合
		// 例外リセットでゲージ跳ね回避
		if (_setting == true && gaugeValue >= 1.0f) ChangeGaugeMax(_setting);
	}

	// ゲージをリセット
	public void ResetGauge()
	{
		// Hiding the max mark lets Update resume easing from zero width; looping is turned off so
		// running max particles can end.
		gauge.DimensionsX = 0.0f;
		gaugeValue = 0.0f;
		gauge.Color = gaugeColor[0];
		maxMark.gameObject.SetActive(false);

		for (int i = 0; i < maxGaugeEffectControl.Length; i++)
		{
			maxGaugeEffectControl[i].loop = false;
		}

		isUseSuperShot = false;
		maxMark.SetSprite("tex_supershot_max");
	}

	// ゲージが最大かどうか
	public bool IsGaugeMax()
	{
		return gaugeValue >= 1.0f;
	}

	// 現在のゲージの量を割合で取得
	public float GetGaugeValue()
	{
		return gaugeValue;
	}

	// スーパーショットの使用にチェンジ
	public void ClickChangeUseSuperShot()
	{
		// ポーズ中は押せない
		if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME)) return;

		// ゲージが最大でなければ処理しない
		if (IsGaugeMax() == false) return;

		// A member flagged as CPU cannot toggle the super shot here.
		if (GameSaveData.IsPlayerCpu(memberNo) == true) return;

		// フラグ反転
		isUseSuperShot = !isUseSuperShot;

		// 使用時
		if (isUseSuperShot == true)
		{
			maxMark.SetSprite("tex_supershot_shot");

			// エフェクト発動
			useSuperShotEffect.Play();

			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BALL_GAUGE_MAX);
		}

		// 未使用時
		else
		{
			maxMark.SetSprite("tex_supershot_max");
		}
	}

	#endregion

}
