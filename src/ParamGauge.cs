/*
 * Sizes a sliced-sprite gauge to a parameter value. The width is the value's share of
 * GameDataParams.MAX_PARAM_VALUE times gaugeMaxLength, clamped between 10 and gaugeMaxLength. The
 * charge gauge doubles the value first, so a charge at half the maximum already fills the whole
 * bar.
 */
using UnityEngine;

public class ParamGauge : MonoBehaviour
{

    public enum GaugeType
    {
        POWER = 0, //！＜パワー
        CONTROL,  //！＜操作
        CHARGE_GAUGE,//！＜溜めゲージ
    }

    [SerializeField]
    [Header("ゲージの最大の長さ")]
    private float gaugeMaxLength;

    [SerializeField]
    [Header("ゲージ")]
    private tk2dSlicedSprite gauge;

    //! ゲージの最小の長さ
    private const float MIN_GAUGE_SIZE = 10.0f;

    [SerializeField]
    [Header("ゲージの種類")]
    private GaugeType gaugeType;       //！＜ゲージの種類

    public void SetData(float _param)
    {
        if (gaugeType == GaugeType.CHARGE_GAUGE)
        {
            _param *= 2.0f;
        }

        gauge.dimensions = new Vector2(_param * (gaugeMaxLength / GameDataParams.MAX_PARAM_VALUE), gauge.dimensions.y);

        if (gauge.dimensions.x < MIN_GAUGE_SIZE)
        {
            gauge.dimensions = new Vector2(MIN_GAUGE_SIZE, gauge.dimensions.y);
        }

        if (gauge.dimensions.x > gaugeMaxLength)
        {
            gauge.dimensions = new Vector2(gaugeMaxLength, gauge.dimensions.y);
        }
    }


}
