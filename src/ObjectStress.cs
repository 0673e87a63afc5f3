/*
 * Draws attention to a button: while enabled, its scale swells and shrinks around the scale it had
 * when this woke. ResetScale puts that scale back (done before turning this off).
 */
using UnityEngine;

public class ObjectStress : MonoBehaviour
{
    [SerializeField]
    [Header("拡縮の幅（元の大きさに対する割合）")]
    float stressRange = 0.1f;

    [SerializeField]
    [Header("1回の拡縮の秒数")]
    float stressTime = 1.0f;

    //元の大きさ
    Vector3 baseScale = Vector3.one;

    float time;

    void Awake()
    {
        baseScale = transform.localScale;
    }

    void OnEnable()
    {
        time = 0f;
    }

    void Update()
    {
        time += Time.deltaTime;
        float scale = 1f + stressRange * Mathf.Sin(time / stressTime * Mathf.PI * 2f);
        transform.localScale = baseScale * scale;
    }

    //元の大きさに戻す
    public void ResetScale()
    {
        time = 0f;
        transform.localScale = baseScale;
    }
}
