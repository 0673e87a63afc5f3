/*
 * Shows and hides a dialog panel with a scale animation. ShowInvoke grows the dialog entry picked
 * by dialogType from zero to full size. Hide shrinks it, turns off Frame and, 0.3 s later,
 * deactivates every panel. dialogType is cast to an index into dialog, so the array order must
 * follow DIALOG_TYPE.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRankingDialog : MonoBehaviour
{
    /// <summary>ダイアログタイプ.</summary>
    public enum DIALOG_TYPE
    {
        RANKING_OPEN,
    };

	public DIALOG_TYPE dialogType;

    /// <summary>ダイアログ.</summary>
    [SerializeField]
    GameObject[] dialog;
    /// <summary>表示メッセージ.</summary>
    [SerializeField]
    Text message;
	/// <summary>Frame.</summary>
	[SerializeField]
	GameObject Frame;

    // Use this for initialization
    void Start()
    {
    }

    public void Show( DIALOG_TYPE type)
    {
    }

    /// <summary>
    /// ダイアログ表示.
    /// </summary>
    public void ShowInvoke()
    {
        // Scale is zeroed first, keeping z, so the 0.2 s tween grows the panel from nothing.
        dialog[(int)dialogType].transform.localScale =
            new Vector3(0.0f, 0.0f, dialog[(int)dialogType].transform.localScale.z);
        iTween.ScaleTo(dialog[(int)dialogType],
            iTween.Hash("x", 1, "y", 1,
            "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog[(int)dialogType].SetActive(true);
    }

    public void ClickHide()
    {
        AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
        Hide();
    }

    public void Hide()
    {
        // ダイアログ縮小アニメーションを再生する.
        iTween.ScaleTo(dialog[(int)dialogType],
            iTween.Hash("x", 0, "y", 0,
            "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		// Frame goes off at once, while the panel itself stays active until HideInvoke.
		Frame.SetActive(false);

        //ちょっと待って非表示
        Invoke("HideInvoke", 0.3f);
    }

    public void HideInvoke()
    {
        // The 0.3 s delay outlasts the 0.2 s shrink tween. Every panel in dialog is switched off,
        // not only the current one.
        for (int i = 0; i < dialog.Length; i++)
        {
            dialog[i].SetActive(false);
        }
    }
}
