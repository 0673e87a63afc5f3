/*
 * Drives a cutout fade. Setting Range writes the value into the material, redraws the line-art
 * texture through it into the render texture, then turns the Mask off and on so it rebuilds with
 * the new image.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(Mask))]
public class FadeUI : MonoBehaviour, IFade
{
    [SerializeField, Range(0.0f, 1.0f)]
    float cutoutRange;
    [SerializeField]
    Material mat;       //FadeUI用のマテリアル
    [SerializeField]
    RenderTexture rt;
    [SerializeField]
    Texture texture;    //背景色を透明にした線画テクスチャ

    public float Range
    {
        get { return cutoutRange; }
        // Only the setter redraws; reading Range just returns the stored value.
        set { cutoutRange = value; UpdateMaskCutout(cutoutRange); }
    }

    //マスクの更新
    void UpdateMaskCutout(float range)
    {
        mat.SetFloat("_Range", range);

        Graphics.Blit(texture, rt, mat);

        Mask mask = GetComponent<Mask>();
        mask.enabled = false;
        mask.enabled = true;
    }
}
