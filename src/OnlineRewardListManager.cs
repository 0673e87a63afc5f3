/*
 * Opens and closes the reward list dialog, which shows one racket model per reward anchor.
 * ClickRewardList marks the rewards already obtained and grows the dialog open. It builds the
 * racket models on first use and reveals them halfway through the open tween. CloseDialog shrinks
 * the dialog and, once the tween ends, deactivates it through a coroutine. That coroutine is kept
 * so that reopening during a close can cancel it before it hides the new dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OnlineRewardListManager : MonoBehaviour
{
	/// <summary>シーンオンライン.</summary>
	[SerializeField]
	private Scene_Online sceneOnline;
	/// <summary>報酬リストダイアログ.</summary>
	[SerializeField]
	private GameObject mRewardDialog;
	/// <summary>報酬リストブロック.</summary>
	[SerializeField]
	private GameObject mBackBlock;
	[SerializeField]
	private RacketListManager racketListManager;
	[SerializeField]
	private Transform[] penCreateAnchor;
	[SerializeField]
	private GameObject[] mSettledMark;

	private bool isCreateRacket;
	private GameObject[] racketObjs;
	private Coroutine closeCoroutine;

	//ダイアログアニメーション時間
	private float DIALOG_SCALE_TIME = 0.2f;

	/// <summary>
	/// 報酬リスト
	/// </summary>
	public void ClickRewardList()
	{
		// Does nothing while sceneOnline's help dialog is open.
		if (sceneOnline.helpDialog.showFlg)
		{
			return;
		}

		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// Reward i's mark is mSettledMark[i], so mSettledMark needs at least as many entries as
		// RACKET_UNLOCK_NEED_NUM.
		for (int i = 0; i < GameDataParams.RACKET_UNLOCK_NEED_NUM.Count; ++i) {
			mSettledMark [i].SetActive (OnlineRewardManager.IsAlreadyGetReward (i));
		}


		// Stops a pending close so it cannot deactivate the dialog that is being reopened here.
		if (closeCoroutine != null) {
			StopCoroutine (closeCoroutine);
			closeCoroutine = null;
		}

		mRewardDialog.SetActive(true);
		// The shared CalcManager vector is used as scratch to set a scale of (0.01, 0.01, 1). A
		// zero-time tween then sets x and y to 0 before the 0.2 s grow to full size.
		CalcManager.mCalcVector3.x = CalcManager.mCalcVector3.y = 0.01f;
		CalcManager.mCalcVector3.z = 1.0f;
		mRewardDialog.transform.localScale = CalcManager.mCalcVector3;
		iTween.ScaleTo(
			mRewardDialog,
			iTween.Hash(iTween.PARAM_LIST.X, 0.0f, iTween.PARAM_LIST.Y, 0.0f, iTween.PARAM_LIST.TIME, 0.0f));
		iTween.ScaleTo(mRewardDialog, iTween.Hash(
			iTween.PARAM_LIST.X, 1.0f,
			iTween.PARAM_LIST.Y, 1.0f,
			iTween.PARAM_LIST.TIME, DIALOG_SCALE_TIME,
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuad
		));

		mBackBlock.SetActive(true);

		// Models are built once, and later openings reuse racketObjs.
		if (isCreateRacket == false) {
			CreateSelectRacket ();
		}

		StartCoroutine (_RacketView ());
	}

	private IEnumerator _RacketView()
	{
		for (int i = 0; i < racketObjs.Length; i++)
		{
			racketObjs[i].SetActive(false);
		}

		// Models stay hidden for half the open time (0.1 s), so they appear once the dialog is
		// half open.
		yield return new WaitForSeconds(DIALOG_SCALE_TIME/2);

		for (int i = 0; i < racketObjs.Length; i++)
		{
			racketObjs[i].SetActive(true);
		}

	}

	/// <summary>
	/// 報酬リストを閉じる.
	/// </summary>
	public void CloseDialog()
	{
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		iTween.ScaleTo(mRewardDialog, iTween.Hash(
			iTween.PARAM_LIST.X, 0.0f,
			iTween.PARAM_LIST.Y, 0.0f,
			iTween.PARAM_LIST.TIME, DIALOG_SCALE_TIME,
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuad
		));

		mBackBlock.SetActive(false);

		closeCoroutine = StartCoroutine (_CloseDialog ());
	}

	public IEnumerator _CloseDialog()
	{
		// Waits out the full 0.2 s shrink before deactivating.
		yield return new WaitForSeconds (DIALOG_SCALE_TIME);

		mRewardDialog.SetActive (false);

	}

	private void OnDestroy()
	{
		// On destroy, the dialog is left inactive at a scale of (0.01, 0.01, 1).
		CalcManager.mCalcVector3.x = CalcManager.mCalcVector3.y = 0.01f;
		CalcManager.mCalcVector3.z = 1.0f;
		mRewardDialog.transform.localScale = CalcManager.mCalcVector3;
		mRewardDialog.SetActive(false);
	}

	private void CreateSelectRacket()
	{
		// Anchor i receives the racket whose number is keys[i], in the order of the Keys
		// collection, so penCreateAnchor must not be longer than RACKET_UNLOCK_NEED_NUM.
		var keys = new int[GameDataParams.RACKET_UNLOCK_NEED_NUM.Count];
		GameDataParams.RACKET_UNLOCK_NEED_NUM.Keys.CopyTo(keys, 0);

		GameObject [] objs = new GameObject[penCreateAnchor.Length];

		for (int i = 0; i < objs.Length; ++i) {
			if (objs [i] == null) {
				objs[i] = racketListManager.InstantiateObj<GameObject>(keys[i],
					penCreateAnchor[i].position, Quaternion.identity, penCreateAnchor[i]);

				// Each model gets 0.3 of its select scale and its button offset scaled by 1.6 on x
				// and y. z is set to -100, and color 0 is applied.
				objs[i].transform.localScale = GameDataParams.GetRacketData(keys[i]).selectScale * 0.3f;
				objs[i].transform.eulerAngles = GameDataParams.GetRacketData(keys[i]).eulerAngles;
				objs[i].transform.localPosition = GameDataParams.GetRacketData(keys[i]).buttonOffset;
				objs[i].transform.SetLocalPositionX(objs[i].transform.localPosition.x * 1.6f);
				objs[i].transform.SetLocalPositionY(objs[i].transform.localPosition.y * 1.6f);
				objs[i].transform.SetLocalPositionZ(-100.0f);

				//色替え.
				objs[i].GetComponent<RacketScript>().ChangeColor( 0 );
			}
		}
			
		// These are the objects _RacketView hides and shows on each opening.
		racketObjs = objs;

		isCreateRacket = true;
	}
}
