/*
 * Shows one player's online profile card: title, name, gender, age, subject, club, address,
 * win-loss record, optional tactics and a 3D racket model. Each Set method stores a value and
 * writes its text at once. List-based fields fall back to index 0 when the index is past the end
 * of the list. Commit swaps in the racket for the stored pen and then, 0.1 s later, rewrites every
 * text from the stored fields.
 */
using UnityEngine;

public class OnlineUser : MonoBehaviour
{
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
	[SerializeField]
	private TextMesh textTactics;

	private string achieve;
	private string name;

	private int pen;
	private int penColor;

	private int gender;
	private int age;
	private int subject;
	private int club;
	private int address;
	private int win;
	private int lose;
	private int draw;
	private int tactics;

	[SerializeField]
	private bool myFlg = true;

	/// <summary>
	/// Holds at most one cached model per racket type, and the array is sized from GameDataParams
	/// when the component is created.
	/// </summary>
	private GameObject[] selectRacketObj = new GameObject[GameDataParams.GetRacketNum()];

	private GameObject eraserObject;

	[SerializeField]
	private Scene_Online sceneOnline;

	[SerializeField]
	private Transform selectPenAnchor;

	[SerializeField]
	private RacketListManager racketListManager;

	public GameObject frame;
	public GameObject lobbyFrame;

	private GameObject onlineRewardEffect;

	// Use this for initialization
	void Start()
	{
		Init();
	}

	private void Init()
	{
		textAchieve.text = string.Empty;
		textName.text = string.Empty;
		textGender.text = string.Empty;
		textAge.text = string.Empty;
		textSubject.text = string.Empty;
		textClub.text = string.Empty;
		textAddress.text = string.Empty;
		textBattle.text = string.Empty;
		// textTactics is optional on this card, so every write to it is guarded.
		if (textTactics != null)
		{
			textTactics.text = string.Empty;
		}
	}

	public void Commit()
	{
		CreateSelectRacket(pen);
		Invoke("CommitInvoke", 0.1f);
	}
	void CommitInvoke()
	{
		// Expects SetAchieve and SetName to have run beforehand, since the stored strings are
		// written and their lengths read here.
		textAchieve.text = achieve;
		textName.text = name;
		// Age and the record are not range-checked, while the other fields index lists with values
		// their setters already clamped.
		textGender.text = OnlineUserData.GenderList[gender];
		textAge.text = age + "才";
		textSubject.text = OnlineUserData.SubjectList[subject];
		textClub.text = OnlineUserData.ClubList[club];
		textAddress.text = OnlineUserData.AddressList[address];
		textBattle.text = win + "勝" + lose + "敗";
		if (textTactics != null)
		{
			textTactics.text = OnlineUserData.TacticsList[tactics];
		}

		int fontSize = 0;
		if (achieve.Length > name.Length)
		{
			fontSize = achieve.Length;
		}
		else
		{
			fontSize = name.Length;
		}
	}

	public void SetAchieve(int _achieve1, int _achieve2, int _achieveLink)
	{
		// If any index is past its list, or both title parts are zero, all three are replaced with
		// a default title chosen from the win count. SetBattle should therefore run first so the
		// default matches the record.
		if (OnlineUserData.AchiveList.GetLength(0) <= _achieve1)
		{
			_achieve1 = OnlineUserData.CheckDefaultAchieveWinNum(win);
			_achieve2 = 0;
			_achieveLink = 0;
		}
		if (OnlineUserData.AchiveList.GetLength(0) <= _achieve2)
		{
			_achieve1 = OnlineUserData.CheckDefaultAchieveWinNum(win);
			_achieve2 = 0;
			_achieveLink = 0;
		}
		if (OnlineUserData.AchiveLinkList.Length <= _achieveLink)
		{
			_achieve1 = OnlineUserData.CheckDefaultAchieveWinNum(win);
			_achieve2 = 0;
			_achieveLink = 0;
		}
		if (_achieve1 == 0 && _achieve2 == 0)
		{
			_achieve1 = OnlineUserData.CheckDefaultAchieveWinNum(win);
			_achieve2 = 0;
			_achieveLink = 0;
		}

		// The title is built from the first entry's column 0, then the link word, then the second
		// entry's column 0.
		achieve = OnlineUserData.AchiveList[_achieve1, 0] + OnlineUserData.AchiveLinkList[_achieveLink] + OnlineUserData.AchiveList[_achieve2, 0];
		textAchieve.text = achieve;
	}

	public void SetName(string _name)
	{
		name = _name;
		textName.text = name;
	}

	public void SetClubPen(int _pen, int _color)
	{
		pen = _pen;
		penColor = _color;
	}

	public void SetGender(int _gender)
	{
		gender = _gender;
		// もしデフォルト値がセットされていなかったら、0番目をセット
		if (OnlineUserData.GenderList.Length <= gender)
		{
			gender = 0;
		}
		textGender.text = OnlineUserData.GenderList[gender];
	}

	public void SetAge(int _age)
	{
		age = _age;
		textAge.text = age + "才";
	}

	public void SetSubject(int _subject)
	{
		subject = _subject;
		// もしデフォルト値がセットされていなかったら、0番目をセット
		if (OnlineUserData.SubjectList.Length <= subject)
		{
			subject = 0;
		}
		textSubject.text = OnlineUserData.SubjectList[subject];
	}

	public void SetClub(int _club)
	{
		club = _club;
		// もしデフォルト値がセットされていなかったら、0番目をセット
		if (OnlineUserData.ClubList.Length <= club)
		{
			club = 0;
		}
		textClub.text = OnlineUserData.ClubList[club];
	}

	public void SetAddrress(int _address)
	{
		address = _address;
		// もしデフォルト値がセットされていなかったら、0番目をセット
		if (OnlineUserData.AddressList.Length <= address)
		{
			address = 0;
		}
		textAddress.text = OnlineUserData.AddressList[address];
	}

	public void SetBattle(int _win, int _lose, int _draw)
	{
		win = _win;
		lose = _lose;
		draw = _draw;
		// Shows wins and losses only; draws are stored but not displayed.
		textBattle.text = win + "勝" + lose + "敗";
	}

	public void SetTactics(int _tactics)
	{
		tactics = _tactics;
		// もしデフォルト値がセットされていなかったら、0番目をセット
		if (OnlineUserData.TacticsList.Length <= tactics)
		{
			tactics = 0;
		}
		if (textTactics != null)
		{
			textTactics.text = OnlineUserData.TacticsList[tactics];
		}
	}

	private void CreateSelectRacket(int _no)
	{
		// Each racket type is instantiated once under selectPenAnchor and reused on later calls.
		if (selectRacketObj[_no] == null)
		{
			selectRacketObj[_no] = racketListManager.InstantiateObj<GameObject>(_no, selectPenAnchor.position, Quaternion.identity, selectPenAnchor);
			// Uses half the select-screen scale and pushes the button offset outward by 1.6 on x
			// and y, with z set to 0 so the model sits on the anchor plane.
			selectRacketObj[_no].transform.localScale = GameDataParams.GetRacketData(_no).selectScale * 0.5f;
			selectRacketObj[_no].transform.eulerAngles = GameDataParams.GetRacketData(_no).eulerAngles;
			selectRacketObj[_no].transform.localPosition = GameDataParams.GetRacketData(_no).buttonOffset;
			selectRacketObj[_no].transform.SetLocalPositionX(selectRacketObj[_no].transform.localPosition.x * 1.6f);
			selectRacketObj[_no].transform.SetLocalPositionY(selectRacketObj[_no].transform.localPosition.y * 1.6f);
			selectRacketObj[_no].transform.SetLocalPositionZ(0.0f);
		}

		// Recolours the chosen racket with the stored pen colour, then shows only that racket
		// among those already created.
		selectRacketObj[_no].GetComponent<RacketScript>().ChangeColor(penColor);
		for (int i = 0; i < selectRacketObj.Length; i++)
		{
			if (selectRacketObj[i] != null)
			{
				selectRacketObj[i].SetActive(i == _no);
			}
		}
	}
}
