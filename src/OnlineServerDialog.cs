/*
 * Shows one of three server notice panels over a backdrop frame with a delayed pop-in, and hides
 * it again with a matching shrink. Show records the panel type and fills the message or error
 * text, and ShowInvoke then runs 0.3 s later. Hide shrinks the panel recorded by the last Show,
 * and HideInvoke deactivates every panel 0.3 s after that. The button handlers play the common
 * click sound and then either hand off to Scene_Online or open a store page.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineServerDialog : MonoBehaviour
{

	/// <summary>
	/// These values are used directly as indices into the dialog array, so the panels must be
	/// assigned in this same order.
	/// </summary>
	public enum DIALOG_TYPE
	{
		SERVER_VERSION,
		SERVER_MESSAGE,
		SERVER_ERROR
	}

	public DIALOG_TYPE dialogType;
	[SerializeField]
	private Scene_Online sceneOnline;
	[SerializeField]
	private GameObject[] dialog;
	[SerializeField]
	private Text message;
	[SerializeField]
	private Text error;

	[SerializeField]
	private GameObject Frame;

	// Use this for initialization
	void Start()
	{

	}

	/// <summary>
	/// Only SERVER_MESSAGE and SERVER_ERROR use the text argument; SERVER_VERSION ignores it.
	/// </summary>
	public void Show(DIALOG_TYPE type, string text = "")
	{
		dialogType = type;

		if (dialogType == DIALOG_TYPE.SERVER_MESSAGE)
		{
			message.text = text;
		}
		if (dialogType == DIALOG_TYPE.SERVER_ERROR)
		{
			error.text = text;
		}

		Frame.SetActive(true);
		// The frame appears at once, and the panel itself pops in 0.3 s later.
		Invoke("ShowInvoke", 0.3f);
	}

	public void ShowInvoke()
	{
		// Collapses x and y to zero but keeps z, so the tween below grows the panel from nothing
		// to full size over 0.2 s.
		dialog[(int)dialogType].transform.localScale = new Vector3(0.0f, 0.0f, dialog[(int)dialogType].transform.localScale.z);

		iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 1, "y", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		dialog[(int)dialogType].SetActive(true);
	}

	public void ClickHide()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0);
		Hide();
	}

	public void Hide()
	{
		// Shrinks whichever panel the last Show selected, and drops the frame immediately.
		iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 0, "y", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		Frame.SetActive(false);
		Invoke("HideInvoke", 0.3f);
	}

	public void HideInvoke()
	{
		// Deactivates all panels, not just the current one, once the shrink has had time to
		// finish.
		for (int i = 0; i < dialog.Length; i++)
		{
			dialog[i].SetActive(false);
		}
	}

	public void ToStart()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0);
		sceneOnline.ToStart();
		Hide();
	}
	public void ToTitle()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0);
		sceneOnline.ToTitle();
		Hide();
	}
	public void ToMarket()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0);

		// アプリストアへ
		Debug.Log("マーケットへ");

		// Any platform other than the iPhone player, including the editor, gets the Android store
		// URL.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			Application.OpenURL(Define.URL_IOS_STORE);
		}
		else
		{
			Application.OpenURL(Define.URL_ANDROID_STORE);
		}
	}
}
