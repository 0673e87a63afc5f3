/*
 * Drives the racket charge particles. Init copies each system's main module once, and because a
 * main module writes through to its particle system, later edits to these copies take effect. Call
 * Init before the other methods. StartCharge then loops the particles, UpdateColorChargeEffect
 * tints them as the charge grows, and a separate max-charge set can be looped on top.
 */
using UnityEngine;

public class ChargeEffect : MonoBehaviour {

    [SerializeField]
    [Header("チャージエフェクト")]
    protected ParticleSystem[] chargeEffect = null;
    [SerializeField]
    [Header("チャージエフェクト色")]
    protected Color[] chargeEffectColor = null;
    /// <summary>
    /// Has one entry per chargeEffect, filled by Init, and is indexed in step with chargeEffect and
    /// chargeEffectColor.
    /// </summary>
    protected ParticleSystem.MainModule[] chargeEffectControl = null;

    [SerializeField]
    [Header("最大チャージエフェクト")]
    protected ParticleSystem[] maxChargeEffect = null;
    protected ParticleSystem.MainModule[] maxChargeEffectControl = null;

    public void Init()
    {
        chargeEffectControl = new ParticleSystem.MainModule[chargeEffect.Length];
        for (int i = 0; i < chargeEffectControl.Length; i++)
        {
            chargeEffectControl[i] = chargeEffect[i].main;
        }
        maxChargeEffectControl = new ParticleSystem.MainModule[maxChargeEffect.Length];
        for (int i = 0; i < maxChargeEffectControl.Length; i++)
        {
            maxChargeEffectControl[i] = maxChargeEffect[i].main;
        }
    }
    
    public void StartCharge()
    {
        for(int i = 0; i < chargeEffectControl.Length; i++)
        {
            chargeEffectControl[i].loop = true;
            chargeEffectControl[i].startColor = ColorPalet.white;
            chargeEffect[i].Play();
        }
    }

    public void StopCharge()
    {
        for (int i = 0; i < chargeEffectControl.Length; i++)
        {
            // Turning loop off lets the current emission cycle finish instead of cutting the
            // particles off at once.
            chargeEffectControl[i].loop = false;
            chargeEffectControl[i].startColor = ColorPalet.white;
        }
    }

    public void UpdateColorChargeEffect(float _chargeValue)
    {
        for (int i = 0; i < chargeEffectControl.Length; i++)
        {
            // Color.Lerp clamps the value to 0..1, so 0 keeps white and 0.5 gives halfway to the
            // colour set for that index. chargeEffectColor needs at least as many entries as
            // chargeEffect.
            chargeEffectControl[i].startColor = Color.Lerp(Color.white, chargeEffectColor[i], _chargeValue);
        }
    }

    public void PlayMaxChargeEffect(bool _isPlaySe = true)
    {
        for (int i = 0; i < maxChargeEffect.Length; i++)
        {
            maxChargeEffectControl[i].loop = true;
            maxChargeEffect[i].Play();
        }

        if (_isPlaySe)
        {
        }
    }

    public void StopMaxChargeEffect()
    {
        for (int i = 0; i < maxChargeEffect.Length; i++)
        {
            // Max-charge particles also just stop looping, so they run out on their own.
            maxChargeEffectControl[i].loop = false;
        }
    }
}
