/*
 * Recolours an aura, option particles and a trail for a super shot type, and shows or hides itself
 * by toggling its GameObject.
 */
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
/// <summary>
/// 必殺技演出
/// </summary>
//////////////////////////////////////////////////////////////////////////
public class SuperMoveEffect : MonoBehaviour {
	#region 外部参照
    [SerializeField]
    [Header( "メイン色" )]
    private Color[] mainColor = null;
    [SerializeField]
    [Header( "サブ色" )]
    private Color[] subColor = null;
    [SerializeField]
    [Header( "オーラ" )]
    private ParticleSystem auraEffect = null;
    [SerializeField]
    [Header( "オプション" )]
    private ParticleSystem[] optionEffect = null;
    [SerializeField]
    [Header( "軌跡エフェクト" )]
    private TrailRenderer afterLine = null;
	#endregion

    /// <summary>
    /// 色の設定
    /// </summary>
    public void ChangeColor( GameDataParams.SuperShotType _type ) {
        // The enum value indexes mainColor and subColor directly, so both arrays need an entry for
        // each type in enum order.
        var _temp = auraEffect.main;
        _temp.startColor = mainColor[(int)_type];

        // TwoColors mode picks each particle's start colour between the main and sub colours.
        ParticleSystem.MinMaxGradient _gradient = new ParticleSystem.MinMaxGradient();
        _gradient.mode = ParticleSystemGradientMode.TwoColors;
        _gradient.colorMin = mainColor[(int)_type];
        _gradient.colorMax = subColor[(int)_type];

        for( int i = 0; i < optionEffect.Length; ++i ) {
            _temp = optionEffect[i].main;
            _temp.startColor = _gradient;
        }
        // The trail fades from the main colour to white.
        afterLine.startColor = mainColor[(int)_type];
        afterLine.endColor = ColorPalet.white;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show() {
        gameObject.SetActive( true );
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public void Hide() {
        gameObject.SetActive( false );
    }

    /// <summary>
    /// 表示状態
    /// </summary>
    public bool IsShow {
        // activeSelf reflects only this object's own flag, so it can be true while an inactive
        // parent hides it.
        get { return gameObject.activeSelf; }
    }
}
