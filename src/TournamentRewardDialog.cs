/*
 * Shows the reward dialog after a tournament, or a help version of it, for the prefectural,
 * regional or national tournament type. Open picks one of four dialog objects by type and help
 * flag, fills in the point reward and the national victory count, and turns on a light that
 * CloseComp turns off again. For national wins it can also offer extra pages about racket unlocks.
 * A PlayerPrefs flag per racket number makes sure each unlock page is offered only once.
 * ClickPageChange steps through these pages with pageNo.
 */
using UnityEngine;
using System;
using TMPro;

public class TournamentRewardDialog : SimpleDialogBase {
	/// <summary>
	/// Points rewarded per tournament type, indexed by the enum's integer value in Open; a type
	/// value of 2 shows "3000P".
	/// </summary>
	public static readonly int[] REWARD_POINT=
	{
		1000,
		1500,
		3000
	};

	/// <summary>
	/// A group of pages: index 0 holds the help pages and index 1 holds the racket-unlock pages.
	/// </summary>
	[System.Serializable]
	public struct PageObj{
		public GameObject[] page;
	}
	[SerializeField]
	[Header("ページオブジェクト")]
	PageObj[] pageObjList;
	[SerializeField]
	[Header("ダイアログリスト")]
	GameObject[] dialogList;
	[SerializeField]
	[Header("light")]
	Light light;
	[SerializeField]
	[Header("ページ切り替えタッチ")]
	GameObject pageChange;
	/// <summary>
	/// In help mode, the next help page to show; in result mode, 0 or 1 selects which unlock page
	/// comes next.
	/// </summary>
	int pageNo=0;

	[SerializeField]
	[Header("ポイントテキスト")]
	TextMeshPro[] pointText;
	[SerializeField]
	[Header("全国大会優勝回数")]
	TextMeshPro[] tournamentVictoryNumText;

	bool isHelp=false;

	string PREF_RACKET_GET_DIALOG = "PREF_RACKET_GET_DIALOG";

	/// <summary>
	/// Marks the unlock dialog for a racket as seen under a key such as PREF_RACKET_GET_DIALOG_50.
	/// </summary>
	void SetRacketGetDialog(int _racketNo){
		PlayerPrefs.SetInt(PREF_RACKET_GET_DIALOG+"_"+_racketNo,1);
	}
	/// <summary>
	/// True only once SetRacketGetDialog has stored 1 for that racket; unset keys read as 0.
	/// </summary>
	bool IsRacketGetDialog(int _racketNo){
		return PlayerPrefs.GetInt(PREF_RACKET_GET_DIALOG+"_"+_racketNo, 0)==1;
	}


	void Awake() {
		// Registers CloseComp to run when the base dialog finishes closing.
		OnCloseComplete = CloseComp;
	}

	/// <summary>
	/// Prefectural and regional share dialog 0 (help) and dialog 2 (result); national uses dialogs
	/// 1 and 3.
	/// </summary>
	public void Open(GameSaveData.TournamentType _type ,bool _help){
		isHelp = _help;
		pageNo = 0;
		switch (_type){
			case GameSaveData.TournamentType.PREFECTURAL_COMPE:
				if(isHelp){
					SetDialog(dialogList[0]);
				}else{
					SetDialog(dialogList[2]);
				}
				break;
			case GameSaveData.TournamentType.REGIONAL_COMPE:
				if (isHelp){
					SetDialog(dialogList[0]);
				}else{
					SetDialog(dialogList[2]);
				}
				break;
			case GameSaveData.TournamentType.NATIONAL_COMPE:
				if(isHelp){
					SetDialog(dialogList[1]);
					pageChange.SetActive(true);
				}
				else{
					SetDialog(dialogList[3]);
					// Offers only one unlock at a time: racket 50 if its win count is reached and
					// not yet shown, otherwise racket 51. Racket 51's flag is set here, or in
					// ClickPageChange after moving on from racket 50's page.
					if( (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE)>=GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM[50])
						&&(!IsRacketGetDialog(50) )){
						SetRacketGetDialog(50);
						pageNo = 0;
						pageChange.SetActive(true);
					}else if( (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE)>=GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM[51])
						&&(!IsRacketGetDialog(51) )){
						pageNo = 1;
						SetRacketGetDialog(51);
						pageChange.SetActive(true);
					}
				}
				break;
		}

		for(int i=0;i<pointText.Length;i++){
			pointText[i].text = REWARD_POINT[(int)_type]+"P";
		}
	
		light.gameObject.SetActive(true);

		for (int i = 0; i < tournamentVictoryNumText.Length; i++){
			tournamentVictoryNumText[i].text = GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) + "回";
		}
		

		// Base dialog open, after all text and objects are prepared.
		Open();
	}


	public void CloseComp() {
		light.gameObject.SetActive(false);
        pageChange.SetActive(false);
	}

	public void ClickPageChange() {
		// Ignores taps while the dialog is opening or closing.
		if (IsDialogAnimation) {
			return;
		}

		// Help mode shows the help pages in order and hides the page button after the last one.
		if (isHelp) {
            GetDialog().SetActive(false);
            SetDialog(pageObjList[0].page[pageNo]);

            pageObjList[0].page[pageNo].transform.SetLocalScale(1,1,1);
			GetDialog().SetActive(true);
			pageNo++;
			if(pageNo>=pageObjList[0].page.Length){
				pageChange.SetActive(false);				
			}
		}else{
			
			if(pageChange.activeSelf){
				if (pageNo == 0) {
					GetDialog().SetActive(false);
					SetDialog(pageObjList[1].page[0]);
					
					pageObjList[1].page[0].transform.SetLocalScale(1, 1, 1);
					GetDialog().SetActive(true);

					// If racket 51's threshold is also met, the next tap shows its page; otherwise
					// paging ends here.
					if (GameSaveData.GetTournamentVictoryNum(GameSaveData.TournamentType.NATIONAL_COMPE) >= GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM[51]){
						pageNo++;
					}else{
						pageChange.SetActive(false);
					}
				} else{
					GetDialog().SetActive(false);
					SetDialog(pageObjList[1].page[1]);

					pageObjList[1].page[1].transform.SetLocalScale(1, 1, 1);
					SetRacketGetDialog(51);
					GetDialog().SetActive(true);
					pageChange.SetActive(false);
				}
			}

		}
	}
}
