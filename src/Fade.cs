/*
 * Covers and uncovers the screen through the IFade beside it (FadeUI). FadeIn raises Range to 1
 * over the given time, holds it for the wait time and then calls the action, so the caller can
 * swap what is shown while covered; FadeOut lowers Range back to 0. Runs on unscaled time.
 */
using UnityEngine;
using System.Collections;

public class Fade : MonoBehaviour
{
    IFade fade;

    //現在の覆い具合
    float cutoutRange;

    IFade Target
    {
        get
        {
            if (fade == null)
            {
                fade = GetComponent<IFade>();
            }
            return fade;
        }
    }

    //画面を覆う（_time秒で覆い、_wait秒待ってから_actionを呼ぶ）
    public void FadeIn(float _time, float _wait, System.Action _action)
    {
        StopAllCoroutines();
        StartCoroutine(_FadeIn(_time, _wait, _action));
    }

    //画面を開く
    public void FadeOut(float _time)
    {
        StopAllCoroutines();
        StartCoroutine(_FadeOut(_time));
    }

    IEnumerator _FadeIn(float _time, float _wait, System.Action _action)
    {
        float time = cutoutRange * _time;
        while (time < _time)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            SetRange(time / _time);
        }
        SetRange(1.0f);

        time = 0.0f;
        while (time < _wait)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
        }

        if (_action != null)
        {
            _action();
        }
    }

    IEnumerator _FadeOut(float _time)
    {
        float time = (1.0f - cutoutRange) * _time;
        while (time < _time)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            SetRange(1.0f - time / _time);
        }
        SetRange(0.0f);
    }

    void SetRange(float _range)
    {
        cutoutRange = Mathf.Clamp01(_range);
        Target.Range = cutoutRange;
    }
}
