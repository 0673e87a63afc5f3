/*
 * Shows a tournament opponent's profile card: achievement title, name, gender, age, subject, club,
 * area, win/loss record and equipped racket. Show reads the saved values and replaces any
 * out-of-range index with a default. It then chains timed steps: ShowInvoke scales the card in,
 * and CreateSelectRacket shows the racket model and allows closing. Hide scales the card out, and
 * HideInvoke allows the next Show. The flags showOkFlg and deleteOkFlg keep these steps in order,
 * so Show cannot run twice at once and the card cannot close before its racket is shown.
 */
using UnityEngine;

public class TournamentUser : MonoBehaviour {

    [SerializeField]
	private TextMesh textAchieve;
	[SerializeField]
	private TextMesh textName;
	[SerializeField]
	private TextMesh textGender;
	[SerializeField]
	private TextMesh textAge;
	[SerializeField]
	private TextMesh textSubject;
	[SerializeField]
	private TextMesh textClub;
	[SerializeField]
	private TextMesh textAddress;
	[SerializeField]
	private TextMesh textBattle;
	int color;
	//編集ペン選択表示オブジェクト
	[SerializeField]
	Transform selectPenAnchor;
	
	[SerializeField]
	private RacketListManager racketListManager;
	/// <summary>
	/// One cached racket model per racket type, created the first time that type is shown and
	/// reused afterwards.
	/// </summary>
	private GameObject[] selectRacketObj=new GameObject[GameDataParams.GetRacketNum()];


	GameObject onlineRewardEffect;


	[SerializeField]
	GameObject dialog;
	[SerializeField]
	GameObject Frame;
	[SerializeField]
	private tk2dSprite nameFrame;

	int kindRacket;
	int penColor;


	public bool showFlg=false;
	bool deleteOkFlg=false;


	/// <summary>
	/// Cleared by Show and set again only by HideInvoke, so a new Show is ignored until the
	/// previous card has fully closed.
	/// </summary>
	bool showOkFlg=true;
	void Start () {
		dialog.SetActive (false);
		Frame.SetActive (false);

	}

	public void Show(int _userNo){
		if (!showOkFlg) {
			return;
		}

		Frame.SetActive (true);

		deleteOkFlg = false;
		showOkFlg = false;

		string name = GameSaveData.GetTournamentUserName(_userNo);
		int penNo = GameSaveData.GetTournamentUserRacketNum(_userNo);
		int penColor = GameSaveData.GetTournamentUserRacketColor (_userNo);

		int gender = GameSaveData.GetTournamentUserGender(_userNo);
		int age = GameSaveData.GetTournamentUserAge(_userNo);
		int subject = GameSaveData.GetTournamentUserSubject(_userNo);
		int club = GameSaveData.GetTournamentUserClub(_userNo);
		int area = GameSaveData.GetTournamentUserAddress(_userNo);

		int achieve1 = GameSaveData.GetTournamentUserAchieve1(_userNo);
		int achieve2 = GameSaveData.GetTournamentUserAchieve2(_userNo);
		int achieveLink = GameSaveData.GetTournamentUserAchieveLink(_userNo);
		int winNum = GameSaveData.GetTournamentUserWin(_userNo);
		int loseNum = GameSaveData.GetTournamentUserLose(_userNo);
		int drawNum = GameSaveData.GetTournamentUserDraw(_userNo);

		// If any of the three achievement indexes is outside its table, all three are replaced:
		// the title falls back to a default chosen from the win count, with no second part and no
		// link.
		if(OnlineUserData.AchiveList.GetLength(0)<=achieve1){
			achieve1 = OnlineUserData.CheckDefaultAchieveWinNum (winNum);
			achieve2 = 0;
			achieveLink = 0;
		}
		if (OnlineUserData.AchiveList.GetLength(0) <= achieve2){
			achieve1 = OnlineUserData.CheckDefaultAchieveWinNum (winNum );
			achieve2 = 0;
			achieveLink = 0;
		}
		if(OnlineUserData.AchiveLinkList.Length <= achieveLink){
			achieve1 = OnlineUserData.CheckDefaultAchieveWinNum (winNum );
			achieve2 = 0;
			achieveLink = 0;
		}

		//実績アルファベット
		textAchieve.text = OnlineUserData.AchiveList[achieve1,0] + OnlineUserData.AchiveLinkList[achieveLink]+OnlineUserData.AchiveList[achieve2,0];
		//名前
		textName.text = name;
		//性別
		if(OnlineUserData.GenderList.Length<=gender) {
			// Unknown indexes in gender, subject, club and area fall back to the first entry of
			// each list.
			gender = 0;
		}
		textGender.text = OnlineUserData.GenderList[gender];
		//年齢
		textAge.text = age + "才";
		//得意科目
		if (OnlineUserData.SubjectList.Length <= subject){
			subject = 0;
		}
		textSubject.text = OnlineUserData.SubjectList[subject];
		//部課活動
		if (OnlineUserData.ClubList.Length <= club) {
			club=0;
		}
		textClub.text = OnlineUserData.ClubList[club];
		//居住地
		if (OnlineUserData.AddressList.Length <= area) {
			area = 0;
		}
		textAddress.text = OnlineUserData.AddressList[area];
		//対戦成績
		textBattle.text = (winNum) + "勝" + (loseNum) + "敗";


		int barLength = 0;
		if (textAchieve.text.Length > name.Length) {
			barLength = textAchieve.text.Length;
		} else {
			barLength = name.Length;
		}

		kindRacket = penNo;
		// Stores the local racket colour in the field of the same name so that CreateSelectRacket
		// can use it later.
		this.penColor = penColor;

		// The card opens 0.1 seconds after Show is called.
		Invoke ("ShowInvoke", 0.1f);

	}
	public void ShowInvoke(){
		showFlg = true;
		// The card starts at zero scale and grows to 1 over 0.2 seconds; the racket appears after
		// 0.25 seconds, once this tween has finished.
		dialog.transform.localScale = new Vector3 (0.0f, 0.0f, dialog.transform.localScale.z);
		iTween.ScaleTo (dialog, iTween.Hash ("x", 1, "y", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		dialog.SetActive (true);
		HideSelectPen ();
		Invoke ("CreateSelectRacket", 0.25f);
	}

	public void ClickHide(){
		// Closing is refused until CreateSelectRacket has finished.
		if(!deleteOkFlg){
			return;
		}
		showFlg = false;
		
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		Hide ();

	}
	public void Hide(){
		Frame.SetActive (false);
		iTween.ScaleTo (dialog, iTween.Hash ("x", 0, "y", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		// Deactivates the card after 0.3 seconds, once the 0.2-second shrink has finished.
		Invoke ("HideInvoke", 0.3f);

	}

	public void HideInvoke(){
		dialog.SetActive (false);
		showOkFlg = true;
	}

    

	private void CreateSelectRacket()
	{

		int kindNumTemp = this.kindRacket;
		//存在しない道具設定なら初期ラケット道具表示へ
		if(GameDataParams.GetRacketNum()<=kindNumTemp){
			kindNumTemp = 0;
		}

		if(selectRacketObj[kindNumTemp]==null){
			selectRacketObj[kindNumTemp] = racketListManager.InstantiateObj<GameObject>(kindNumTemp, selectPenAnchor.position, Quaternion.identity, selectPenAnchor);
			selectRacketObj[kindNumTemp].transform.localScale = GameDataParams.GetRacketData(kindNumTemp).selectScale*0.5f;
			selectRacketObj[kindNumTemp].transform.eulerAngles = GameDataParams.GetRacketData(kindNumTemp).eulerAngles;
			selectRacketObj[kindNumTemp].transform.localPosition = GameDataParams.GetRacketData(kindNumTemp).buttonOffset;
			// Moves the racket to 1.6 times its button offset and sets its local z to 0 under the
			// anchor.
			selectRacketObj[kindNumTemp].transform.SetLocalPositionX (selectRacketObj[kindNumTemp].transform.localPosition.x * 1.6f);
			selectRacketObj[kindNumTemp].transform.SetLocalPositionY (selectRacketObj[kindNumTemp].transform.localPosition.y * 1.6f);
			selectRacketObj[kindNumTemp].transform.SetLocalPositionZ (0.0f);	

		}
		selectRacketObj[kindNumTemp].GetComponent<RacketScript>().ChangeColor(penColor);

		//セレクトゲームオブジェクトの表示調整
		for(int i=0;i<selectRacketObj.Length;i++){
			if(selectRacketObj[i]!=null){
				// Leaves only the current racket type visible among the cached models.
				selectRacketObj[i].SetActive(i == kindNumTemp);
			}
		}

		// The card can now be closed by ClickHide.
		deleteOkFlg = true;
    }

    /// <summary>
    /// セレクトペン非表示
    /// </summary>
    void HideSelectPen(){
		// Hides every cached racket while the card opens, so the previous user's racket does not
		// show before CreateSelectRacket runs.
		for(int i=0;i<selectRacketObj.Length;i++){
			if(selectRacketObj[i]!=null){
				selectRacketObj [i].SetActive (false);
			}
		}


    }
}
