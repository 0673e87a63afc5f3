/*
 * Shows a ranked user's profile in a popup. Show brings the user's indices into range, fills the
 * text meshes and schedules ShowInvoke, which grows the dialog and, 0.25 s later, builds or reuses
 * the racket model for that user. Three flags keep the sequence in order: showOkFlg blocks a new
 * Show until HideInvoke has run, deleteOkFlg blocks closing until the racket is placed, and the
 * public showFlg reports that the dialog is open. Racket models are cached in selectRacketObj, one
 * slot per racket kind, and only the current kind is left active.
 */
using UnityEngine;

/// <summary>
/// オンラインランキングのユーザ情報.
/// </summary>
public class OnlineRankingUser : MonoBehaviour
{
	/// <summary>称号.</summary>
	[SerializeField]
	private TextMesh textAchieve;
	/// <summary>名前.</summary>
	[SerializeField]
	private TextMesh textName;
	/// <summary>性別.</summary>
	[SerializeField]
	private TextMesh textGender;
	/// <summary>年齢.</summary>
	[SerializeField]
	private TextMesh textAge;
	/// <summary>得意科目.</summary>
	[SerializeField]
	private TextMesh textSubject;
	/// <summary>所属部活.</summary>
	[SerializeField]
	private TextMesh textClub;
	/// <summary>所属地域.</summary>
	[SerializeField]
	private TextMesh textAddress;
	/// <summary>対戦戦績.</summary>
	[SerializeField]
	private TextMesh textBattle;
	/// <summary>順位.</summary>
	[SerializeField]
	private TextMesh textNum;
	/// <summary>カラー.</summary>
	private int color;

	/// <summary>表示ラケット.</summary>
	private GameObject[] selectRacketObj = new GameObject[GameDataParams.GetRacketNum()];
	/// <summary>ラケット表示位置.</summary>
	[SerializeField]
	private Transform selectPenAnchor;

	/// <summary>ラケットリスト管理.</summary>
	[SerializeField]
	private RacketListManager racketListManager;

	[SerializeField]
	private Scene_Online sceneOnline;

	///<summary>報酬獲得エフェクト</summary>
	private GameObject onlineRewardEffect;

	/// <summary>ダイアログ.</summary>
	[SerializeField]
	private GameObject dialog;
	[SerializeField]
	private GameObject Frame;

	/// <summary>
	/// Copied from the user in Show and read later by CreateSelectRacket, which runs through Invoke
	/// and so takes no arguments.
	/// </summary>
	private int kindRacket;
	private int penColor;

	/// <summary>名前フレーム.</summary>
	[SerializeField]
	private tk2dSprite nameFrame;

	/// <summary>ダイアログ表示フラグ.</summary>
	public bool showFlg = false;
	/// <summary>閉じるフラグ.</summary>
	private bool deleteOkFlg = false;
	/// <summary>Showフラグ.</summary>
	private bool showOkFlg = true;

	// Use this for initialization
	void Start ()
	{
		dialog.SetActive(false);
		Frame.SetActive(false);
	}
	

	/// <summary>
	/// ユーザ情報表示.
	/// </summary>
	/// <param name="user">User.</param>
	public void Show(NiftyNetwork.UserData user, int index)
	{
		// A request is ignored while a dialog is showing or closing; the flag is set back only in
		// HideInvoke.
		if(!showOkFlg)
		{
			return;
		}

		Frame.SetActive(true);

		deleteOkFlg = false;

		showOkFlg = false;

		// If either title index or the link index is out of range, all three are reset together.
		// achieve1 becomes the default title for the win count from CheckDefaultAchieveWinNum, and
		// achieve2 and achieveLink become 0.
		if(OnlineUserData.AchiveList.GetLength(0) <= user.achieve1)
		{
			user.achieve1 = OnlineUserData.CheckDefaultAchieveWinNum( user.battleWin);
			user.achieve2 = 0;
			user.achieveLink = 0;
		}
		if(OnlineUserData.AchiveList.GetLength(0) <= user.achieve2)
		{
			user.achieve1 = OnlineUserData.CheckDefaultAchieveWinNum( user.battleWin);
			user.achieve2 = 0;
			user.achieveLink = 0;
		}
		if(OnlineUserData.AchiveLinkList.Length <= user.achieveLink)
		{
			user.achieve1 = OnlineUserData.CheckDefaultAchieveWinNum( user.battleWin);
			user.achieve2 = 0;
			user.achieveLink = 0;
		}
		// The title reads as first title, then link word, then second title, each looked up by
		// index.
		textAchieve.text = OnlineUserData.AchiveList[user.achieve1 , 0] + OnlineUserData.AchiveLinkList[user.achieveLink] + OnlineUserData.AchiveList[user.achieve2 , 0];
		textName.text = user.userName;
		// Each remaining index falls back to entry 0 when it is past the end of its list.
		if(OnlineUserData.GenderList.Length <= user.gender)
		{
			user.gender = 0;
		}
		textGender.text = OnlineUserData.GenderList[user.gender];
		textAge.text = user.age + "才";
		if(OnlineUserData.SubjectList.Length <= user.subject)
		{
			user.subject = 0;
		}
		textSubject.text = OnlineUserData.SubjectList[user.subject];
		if(OnlineUserData.ClubList.Length <= user.club)
		{
			user.club = 0;
		}
		textClub.text = OnlineUserData.ClubList[user.club];
		if(OnlineUserData.AddressList.Length <= user.address)
		{
			user.address = 0;
		}
		textAddress.text = OnlineUserData.AddressList[user.address];
		textBattle.text = user.battleWin + "勝" + user.battleLose + "敗";

		// index is 0-based, so index 4 is shown as 5位.
		textNum.text = (index + 1) + "位";

		int maxSprintCount = 0;
		if (textAchieve.text.Length > user.userName.Length)
		{
			maxSprintCount = textAchieve.text.Length;
		}
		else
		{
			maxSprintCount = user.userName.Length;
		}

		kindRacket = user.kindPen;
		penColor = user.color;

		// The dialog opens 0.1 s later, after all texts have been set.
		Invoke("ShowInvoke" ,0.1f );
	}

	public void ShowInvoke()
	{
		showFlg = true;

		// Starting from zero scale, with z kept, lets the tween grow the dialog to full size in
		// 0.2 s.
		dialog.transform.localScale = new Vector3 (0.0f, 0.0f, dialog.transform.localScale.z);
		iTween.ScaleTo(dialog,
			iTween.Hash("x", 1, "y", 1,
				"time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		dialog.SetActive (true);

		HideSelectPen ();
		// Any model left visible from an earlier user is hidden at once. The new one appears 0.25
		// s later, just after the 0.2 s open tween.
		Invoke ("CreateSelectRacket", 0.25f);
	}

	/// <summary>
	/// ダイアログ閉じる.
	/// </summary>
	public void ClickHide()
	{
		// Closing is refused until CreateSelectRacket has set deleteOkFlg.
		if(!deleteOkFlg)
		{
			return;
		}

		showFlg = false;

		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
		Hide();
	}
	public void Hide()
	{
		Frame.SetActive(false);

		// ダイアログ縮小アニメーションを再生する.
		iTween.ScaleTo(dialog,
			iTween.Hash("x", 0, "y", 0,
				"time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		//ちょっと待って非表示
		Invoke("HideInvoke", 0.3f);
	}

	public void HideInvoke()
	{
		// This runs 0.3 s after Hide, once the 0.2 s shrink has finished, and only here is Show
		// allowed again.
		dialog.SetActive(false);
		showOkFlg = true;
	}

	/// <summary>
	/// ペンを生成する.
	/// </summary>
	private void CreateSelectRacket()
	{
		int createNo = kindRacket;
		// An unknown racket kind falls back to kind 0.
		if (GameDataParams.GetRacketNum() <= createNo)
		{
			createNo = 0;
		}

		// A model is created once per kind and reused on later openings; only the color is applied
		// again each time.
		if (selectRacketObj[createNo] == null)
		{
			selectRacketObj[createNo] = racketListManager.InstantiateObj<GameObject>(createNo,
				selectPenAnchor.position, Quaternion.identity, selectPenAnchor);

			// The model gets half the racket's select scale. Its button offset is scaled by 1.6 on
			// x and y, with z set to 0, so an offset of (10, 5, 3) ends at (16, 8, 0).
			selectRacketObj[createNo].transform.localScale = GameDataParams.GetRacketData(createNo).selectScale * 0.5f;
			selectRacketObj[createNo].transform.eulerAngles = GameDataParams.GetRacketData(createNo).eulerAngles;
			selectRacketObj[createNo].transform.localPosition = GameDataParams.GetRacketData(createNo).buttonOffset;
			selectRacketObj[createNo].transform.SetLocalPositionX(selectRacketObj[createNo].transform.localPosition.x * 1.6f);
			selectRacketObj[createNo].transform.SetLocalPositionY(selectRacketObj[createNo].transform.localPosition.y * 1.6f);
			selectRacketObj[createNo].transform.SetLocalPositionZ(0.0f);
		}

		//色替え.
		selectRacketObj[createNo].GetComponent<RacketScript>().ChangeColor(penColor);

		// Among the cached models, only the chosen kind stays active.
		for (int i = 0; i < selectRacketObj.Length; i++)
		{
			if (selectRacketObj[i] != null)
			{
				selectRacketObj[i].SetActive(i == createNo);
			}
		}

		// Closing becomes possible only now that the racket is shown.
		deleteOkFlg = true;
	}

	/// <summary>
	/// ペンの情報隠す.
	/// </summary>
	private void HideSelectPen()
	{
		for (int i = 0; i < selectRacketObj.Length; i++)
		{
			if (selectRacketObj[i] != null)
			{
				selectRacketObj[i].SetActive(false);
			}
		}
	}
}
