/*
 * Runs the point-earning dialog and polls ad rewards about once a second. OpenDialog scales the
 * dialog in and sets mDialogShowFlg after 0.5 s. DialogContract clears the flag and deactivates
 * the dialog after 0.5 s. UpdatePoint is the reward callback and saves the points. While the flag
 * is set, the shown total refreshes too.
 */
using UnityEngine;

using System.Collections;

public class PointGetManager : SingletonCustom<PointGetManager> {
	[SerializeField]	private GameObject		mDialogAnchor;
	[SerializeField]	private TextMesh		mHavePointText;
	[SerializeField]	private GameObject		mTouchBlock;

	private bool	mDialogShowFlg;

	[SerializeField]	private GameObject	offerWallButton;
	[SerializeField]	private tk2dSprite	videoAdButton;

	private float mPointCheckInterval;

	/// <summary>
	/// Always saves the points. The dialog text refreshes only while the dialog is fully open.
	/// </summary>
	public void UpdatePoint(int _value)
	{
		GameSaveData.AddHavePoint(_value, true);

		if (mDialogShowFlg)
		{
			mHavePointText.text = GameSaveData.GetHavePoint() + "P";
		}
	}

	void Update()
	{
		// The interval starts at 0, so the first frame already checks.
		mPointCheckInterval -= Time.deltaTime;

		if (mPointCheckInterval <= 0.0f)
		{
			if (mDialogShowFlg)
			{
				//もしオファーウォールが表示されていたら、ここでポイント回収
				AdManager.Instance.GetRewardPoint(UpdatePoint);
				mHavePointText.text = GameSaveData.GetHavePoint() + "P";

				// An unavailable video ad dims the button to alpha 0.6 instead of disabling it.
				if (AdManager.Instance.IsCanPlayVideoAds())
				{
					videoAdButton.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				}
				else
				{
					videoAdButton.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
				}
			}
			

			// With the dialog closed, rewards are still collected, but only in the listed scenes.
			if (!mDialogAnchor.activeSelf)
			{
				//シーン確認
				if (
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.TITLE) ||
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.MAIN_GAME) ||
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.AREA_SELECT) ||
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.CLUB_SELECT) ||
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.MULTI_MENU) ||
					SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.GACHA)
					)
				{

					AdManager.Instance.GetRewardPoint(UpdatePoint);
				}
			}

			mPointCheckInterval = 1.0f;
		}
	}

	public bool IsOpenDialog()
	{
		return mDialogAnchor.activeSelf;
	}

	public void OpenDialog()
	{
		mTouchBlock.SetActive(true);

		mDialogAnchor.SetActive(true);

		// CalcManager.mCalcVector3 is a shared scratch vector, set to (1,1,1) here.
		CalcManager.mCalcVector3.x = CalcManager.mCalcVector3.y = CalcManager.mCalcVector3.z = 1f;
		mDialogAnchor.transform.localScale	= CalcManager.mCalcVector3;

		mHavePointText.text = GameSaveData.GetHavePoint() + "P";

		//動画広告ボタンの動作反映
		CalcManager.mCalcVector3 = CalcManager.mVector3Zero;
		// Reused as (0,0,1): the dialog starts collapsed before growing.
		CalcManager.mCalcVector3.z = 1f;
		if (AdManager.Instance.IsCanPlayVideoAds())
		{
			videoAdButton.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		}
		else
		{
			videoAdButton.color = new Color(1.0f, 1.0f, 1.0f, 0.6f);
		}


		mDialogAnchor.transform.localScale	= CalcManager.mCalcVector3;
		// An instant tween to zero, then a 0.5 s easeOutBack to full size.
		iTween.ScaleTo(mDialogAnchor, iTween.Hash(iTween.PARAM_LIST.X, 0f, iTween.PARAM_LIST.Y, 0f, iTween.PARAM_LIST.TIME, 0.0f));
		iTween.ScaleTo(mDialogAnchor, iTween.Hash(iTween.PARAM_LIST.X, 1f, iTween.PARAM_LIST.Y, 1f, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack));

		// Started by name so DialogContract can stop it by name.
		StartCoroutine("_OpenDialogFinish");
	}

	public IEnumerator _OpenDialogFinish()
	{
		yield return new WaitForSeconds(0.5f);
		mDialogShowFlg	= true;
	}

	public void DialogContract()
	{

		iTween.ScaleTo(mDialogAnchor, iTween.Hash(iTween.PARAM_LIST.X, 0f, iTween.PARAM_LIST.Y, 0f, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack));
		// Closing during the open animation cancels the pending flag set.
		StopCoroutine("_OpenDialogFinish");
		mDialogShowFlg	= false;
		StartCoroutine(DialogClose());

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public IEnumerator DialogClose()
	{
		yield return new WaitForSeconds(0.5f);
		Debug.Log("DialogClose");
		mDialogAnchor.SetActive(false);


		mTouchBlock.SetActive(false);

	}


	public void ClickRewardButton()
	{
		AdManager.Instance.ShowTapjoyOfferWall();

		Debug.Log("ClickRewardButton");

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	public void ClickMovieAdButton()
	{
		if (AdManager.Instance.IsCanPlayVideoAds())
		{
			//画面が呼ばれた場合には、BGMを止める
			if (SingletonCustom<AudioManager>.Instance != null)
			{
				SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
			}

			AdManager.Instance.PlayVideoAds(CompleteVideoAd);
			Debug.Log("ClickMovieAdButton");

			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	/// <summary>
	/// On success, adds 100 points and plays the gain animation. Either way, menu music resumes if
	/// sound is on, since ClickMovieAdButton stopped it.
	/// </summary>
	private void CompleteVideoAd(bool _success)
	{
		if (_success)
		{
            GameSaveData.AddHavePoint(100, true);
            mHavePointText.text = GameSaveData.GetHavePoint() + "P";

            SingletonCustom<PointGetProduction>.Instance.Start(100);
        }


		if (SingletonCustom<AudioManager>.Instance != null)
		{
			if(SingletonCustom<AudioManager>.Instance.IsSound())
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true);
		}
	}
}
