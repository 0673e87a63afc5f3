using UnityEngine;

public class ControlHintManager : MonoBehaviour
{
    #region [Editor]
    [SerializeField]
    [Header("一本指")]
    private tk2dSpriteController singleFinger = null;

    [SerializeField]
    [Header("トスヒント移動アンカー")]
    private Transform[] tossHintMoveAnchors;
    #endregion

    /// <summary>
    /// トスヒントステート
    /// </summary>
    public enum TossHintState
    {
        NONE,
        FADE_IN,
        MOVE,
        FADE_OUT,
        STOP,
    }
    /// <summary>
    /// While the hint is shown it loops FADE_IN, MOVE, FADE_OUT, then back to FADE_IN. STOP plays
    /// one fade-out and then ends in NONE.
    /// </summary>
    private TossHintState tossHintState = TossHintState.NONE;

    private float tossHintTime = 0f;
    /// <summary>
    /// A pause in seconds that counts down every frame. While it is positive, the animation is
    /// frozen and tossHintTime does not advance.
    /// </summary>
    private float tossHintDelayTime = 0f;
    private float tossHintExpandChangeScale = 0.25f;
    private float tossHintFadeTime = 0.5f;
    private float tossHintMoveTime = 1.5f;

    private Vector3 singleFingerLocalPosDef = Vector3.zero;
    private float timePer = 0f;

    // Update is called once per frame
    void Update()
    {
        TossHintAnimation();
    }

    /// <summary>
    /// 操作説明 トスアニメーション
    /// </summary>
    private void TossHintAnimation()
    {
        // This countdown runs in every state, including NONE. It is a pending pause, so it also
        // holds back a STOP that begins during that pause.
        tossHintDelayTime -= Time.deltaTime;
        if (tossHintDelayTime > 0f)
        {
            return;
        }

        tossHintTime += Time.deltaTime;
        switch (tossHintState)
        {
            case TossHintState.NONE:
                break;
            case TossHintState.FADE_IN:
                // The finger fades in while shrinking from 1.25 to 1. Example: 0.25s into a 0.5s
                // fade gives timePer 0.5, alpha 0.5 and a scale of 1.125.
                timePer = Mathf.Min(tossHintTime / tossHintFadeTime, 1f);
                singleFinger.ColorA = timePer;
                singleFinger.transform.SetLocalScale(1f + tossHintExpandChangeScale * (1f - timePer), 1f + tossHintExpandChangeScale * (1f - timePer), singleFinger.transform.localScale.z);
                if (tossHintTime >= tossHintFadeTime)
                {
                    tossHintTime = 0f;
                    tossHintState = TossHintState.MOVE;
                    tossHintDelayTime = 0.2f;
                }
                break;
            case TossHintState.MOVE:
                timePer = Mathf.Min(tossHintTime / tossHintMoveTime, 1f);
                // Example: at 0.75s of the 1.5s move, the finger sits halfway between the two
                // anchors.
                singleFinger.transform.localPosition = Vector3.Lerp(tossHintMoveAnchors[0].localPosition, tossHintMoveAnchors[1].localPosition, timePer);
                if (tossHintTime >= tossHintMoveTime)
                {
                    tossHintTime = 0f;
                    tossHintDelayTime = 0.2f;
                    tossHintState = TossHintState.FADE_OUT;
                }
                break;
            case TossHintState.FADE_OUT:
                timePer = Mathf.Min(tossHintTime / tossHintFadeTime, 1f);
                singleFinger.ColorA = 1f - timePer;
                // Mirrors the fade-in: alpha falls from 1 to 0 while the scale grows from 1 to
                // 1.25.
                singleFinger.transform.SetLocalScale(1f + tossHintExpandChangeScale * timePer, 1f + tossHintExpandChangeScale * timePer, singleFinger.transform.localScale.z);
                if (tossHintTime >= tossHintFadeTime)
                {
                    tossHintTime = 0f;
                    // The finger jumps back to the start anchor while it is invisible. A 1s pause
                    // then follows before the next loop.
                    singleFinger.transform.localPosition = tossHintMoveAnchors[0].localPosition;
                    tossHintState = TossHintState.FADE_IN;
                    tossHintDelayTime = 1f;
                }
                break;
            case TossHintState.STOP:
                // Uses the same fade-out curve as FADE_OUT, but finishes in NONE without resetting
                // the position, so the loop does not restart.
                timePer = Mathf.Min(tossHintTime / tossHintFadeTime, 1f);
                singleFinger.ColorA = 1f - timePer;
                singleFinger.transform.SetLocalScale(1f + tossHintExpandChangeScale * timePer, 1f + tossHintExpandChangeScale * timePer, singleFinger.transform.localScale.z);
                if (tossHintTime >= tossHintFadeTime)
                {
                    tossHintTime = 0f;
                    tossHintState = TossHintState.NONE;
                }
                break;
        }
    }

    /// <summary>
    /// トスヒントの表示
    /// </summary>
    public void ShowTossHint()
    {
        tossHintTime = 0f;
        tossHintDelayTime = 0f;
        // Restarts the loop from the start anchor in any state and clears any pending pause.
        singleFinger.transform.localPosition = tossHintMoveAnchors[0].localPosition;
        singleFinger.ColorA = 0f;
        tossHintState = TossHintState.FADE_IN;
    }

    /// <summary>
    /// トスヒントの表示停止
    /// </summary>
    public void StopTossHint()
    {
        if (tossHintState == TossHintState.NONE || tossHintState == TossHintState.STOP)
        {
            return;
        }

        switch (tossHintState)
        {
            case TossHintState.FADE_IN:
                // During FADE_IN the alpha equals timePer. Setting the time to (1 - alpha) × fade
                // time makes STOP continue from the current alpha and scale. Example: alpha 0.3
                // gives a time of 0.35s, a STOP timePer of 0.7 and an alpha still at 0.3.
                tossHintTime = (1f - singleFinger.ColorA) * tossHintFadeTime;
                break;
            case TossHintState.MOVE:
                // During MOVE the alpha is 1, so the fade starts from its beginning.
                tossHintTime = 0f;
                break;
            case TossHintState.FADE_OUT:
                // During FADE_OUT this recomputes the current elapsed time, so the fade carries on
                // without a jump.
                tossHintTime = (1f - singleFinger.ColorA) * tossHintFadeTime;
                break;
        }
        tossHintState = TossHintState.STOP;
    }

    /// <summary>
    /// トスヒントの非表示
    /// </summary>
    public void HideTossHint()
    {
        // Hides the finger at once with no fade. Its scale and position are left as they were.
        singleFinger.ColorA = 0f;
        tossHintState = TossHintState.NONE;
    }
}
