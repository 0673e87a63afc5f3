/*
 * Plays the area-number banner on a fixed timeline and then removes itself. At 0 s the background
 * unfolds vertically over 0.5 s while the title and number roots jump 40 units up and their texts
 * grow from nothing over 0.25 s. At 0.15 s both roots bounce back down. At 1.5 s the whole banner
 * fades out over 0.5 s. At 2.0 s the callback runs and the object is destroyed, just as the fade
 * completes.
 */
using UnityEngine;

public class EffectAreaNum : MonoBehaviourExtension {

    [SerializeField]
    [Header("背景")]
    private Transform background = null;
    [SerializeField]
    [Header("エリアタイトル　ルート")]
    private GameObject objRootAreaTitle = null;
    [SerializeField]
    [Header("エリア数　ルート")]
    private GameObject objRootAreaNum = null;
    [SerializeField]
    [Header("エリアタイトル テキスト")]
    private TextMesh textAreaTitle = null;
    [SerializeField]
    [Header("エリア数　テキスト")]
    private TextMesh textAreaNum = null;


    private CloseMethod closeMethod = null;
    public delegate void CloseMethod();

    public void Show(CloseMethod _close_method = null)
    {
        closeMethod = _close_method;
        textAreaNum.text = MainGameManager.Instance.SingleAreaNum.ToString();

        // The background starts flat in Y so that scaling Y back to 1 makes it open out
        // vertically.
        background.localScale = new Vector3(1, 0, 1);
        iTween.ScaleTo(background.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.IS_LOCAL, true,
        	iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic));

        // The resting height is read before any tween moves the root. Both roots are sent up from
        // and back to the title root's height.
        float text_y = objRootAreaTitle.transform.localPosition.y;
        iTween.MoveTo(objRootAreaTitle, iTween.Hash(iTween.PARAM_LIST.Y, text_y + 40, iTween.PARAM_LIST.TIME, 0.1f, iTween.PARAM_LIST.IS_LOCAL, true, 
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear));
        iTween.MoveTo(objRootAreaNum, iTween.Hash(iTween.PARAM_LIST.Y, text_y + 40, iTween.PARAM_LIST.TIME, 0.1f, iTween.PARAM_LIST.IS_LOCAL, true, 
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear));

        WaitAfterExec(0.15f, () =>
        {
            // The 0.05 s delay lands the title just after the number, so the two bounces are
            // slightly staggered.
            iTween.MoveTo(objRootAreaTitle, iTween.Hash(iTween.PARAM_LIST.Y, text_y, iTween.PARAM_LIST.DELAY, 0.05f, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));
            iTween.MoveTo(objRootAreaNum, iTween.Hash(iTween.PARAM_LIST.Y, text_y, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.IS_LOCAL, true,
                iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce));
        });

        // The texts start at zero width and height, with Z kept at 1, so the scale tweens grow
        // them from a point.
        textAreaTitle.transform.localScale = new Vector3(0, 0, 1);
        textAreaNum.transform.localScale = new Vector3(0, 0, 1);
        iTween.ScaleTo(textAreaTitle.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 1.0f, iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.25f, iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear));
        iTween.ScaleTo(textAreaNum.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 1.0f, iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.25f, iTween.PARAM_LIST.IS_LOCAL, true,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear));

        WaitAfterExec(1.5f, () =>
        {
            iTween.ColorTo(gameObject, iTween.Hash(iTween.PARAM_LIST.COLOR, new Color(1, 1, 1, 0), iTween.PARAM_LIST.TIME, 0.5f));
        });
        WaitAfterExec(2.0f, () =>
        {
            if (closeMethod != null)
            {
                closeMethod.Invoke();
            }
            Destroy(gameObject);
        });
    }
}
