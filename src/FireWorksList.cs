/*
 * Holds the firework effect templates that FireWorksManager clones. It scales them once at start
 * and lets callers look one up by index or object, or recolor one. Start multiplies each system's
 * transform scale and gravity multiplier by effectScale, so 2 doubles both.
 */
using UnityEngine;

public class FireWorksList : MonoBehaviour
{
    [SerializeField, Header("花火エフェクトリスト")]
    private FireWorksEffect[] fireWorksList;            //すべての花火のパーティクルを格納するリスト

    [SerializeField, Header("花火の大きさ")]
    public float effectScale = 1;
    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < fireWorksList.Length; i++)
        {
            // Init runs first so GetData returns this effect's modules before they are edited.
            fireWorksList[i].Init();

            for (int j = 0; j < fireWorksList[i].GetParticleNum(); j++)
            {
                fireWorksList[i].GetParticle()[j].transform.localScale *= effectScale;
                fireWorksList[i].GetData()[j].gravityModifierMultiplier *= effectScale;
            }
        }
    }

    /// <summary>
    /// 花火リストの色を4つ目の要素から決める
    /// </summary>
    /// <param name="no">どの花火か</param>
    /// <param name="startColor">色の指定</param>
    public void FireWorksChange(int no,Vector4 startColor)
    {
        //パーティクルにすべて色を変える
        for (int j = 0; j < fireWorksList[no].GetParticleNum(); j++)
        {
            // Maps x, y, z, w to red, green, blue and alpha; every system of effect no gets the
            // same start color.
            fireWorksList[no].GetData()[j].startColor = new Color(startColor.x,startColor.y,startColor.z,startColor.w);
        }
    }

    /// <summary>
    /// 花火ギミックの種類
    /// </summary>
    public int FireworksTypeNum
    {
        get
        {
            return fireWorksList.Length;
        }
    }

    /// <summary>
    /// 指定したインデックスの花火情報を取得
    /// </summary>
    /// <param name="_index">情報が欲しい花火のインデックス</param>
    public FireWorksEffect GetFireworks(int _index)
    {
        return fireWorksList[_index];
    }

    /// <summary>
    /// 指定したゲームオブジェクトの花火情報を取得
    /// </summary>
    /// <param name="_obj">情報が欲しい花火のゲームオブジェクト</param>
    public FireWorksEffect GetFireworks(GameObject _obj)
    {
        for (int i = 0; i < fireWorksList.Length; i++)
        {
            // Only the first particle system's object of each effect is compared. When nothing
            // matches, the first effect is returned rather than null.
            if (fireWorksList[i].GetParticle()[0].gameObject == _obj)
            {
                return fireWorksList[i];
            }
        }
        return fireWorksList[0];
    }
}
