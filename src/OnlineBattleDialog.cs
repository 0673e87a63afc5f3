/*
 * Shows the online match result. Show picks a setup method by result kind, and each one awards
 * points and writes the record and reward texts; for a played match it also shows the character
 * and plays a voice. The matching panel then pops in after 0.3 seconds, but only if points were
 * granted. BATTLE_LEFT scores the matches counted since the stored totals, using the ABSENCE
 * rates. Closing shrinks the panel, turns off all panels 0.3 seconds later and opens the reward
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オンライン対戦結果ダイアログ
/// </summary>
public class OnlineBattleDialog : MonoBehaviour {
	/// <summary>
	/// These values index the dialog array, so its panels must be in this order: win, lose, draw,
	/// left.
	/// </summary>
	public enum DIALOG_TYPE {
		BATTLE_WIN,
		BATTLE_LOSE,
		BATTLE_DRAW,
		BATTLE_LEFT,
	}
	public DIALOG_TYPE dialogType = DIALOG_TYPE.BATTLE_LEFT;


	[SerializeField]
	private Scene_Online sceneOnline = null;

	[SerializeField]
	private GameObject[] dialog = null;

	[SerializeField]
	private Text battleLeftNum = null;
	[SerializeField]
	private Text battleLeftResult = null;
	[SerializeField]
	private Text battleLeftReward = null;

	[SerializeField]
	private Text battleWinResult = null;
	[SerializeField]
	private Text battleWinReward = null;
	[SerializeField]
	private Text battleLoseResult = null;
	[SerializeField]
	private Text battleLoseReward = null;
	[SerializeField]
	private Text battleDrawResult = null;
	[SerializeField]
	private Text battleDrawReward = null;

	[SerializeField]
	private GameObject Frame = null;

	[SerializeField]
	private OnlineRewardManager mRewardManager = null;

	[SerializeField]
	private Transform charaAnchor = null;



	/// <summary>
	/// These are points for a match played now; the ABSENCE values are per match counted in
	/// InitBattleLeft.
	/// </summary>
	private const int WIN_POINT_NUM = 150;
	private const int LOSE_POINT_NUM = 50;
	private const int DRAW_POINT_NUM = 70;
	private const int ABSENCE_WIN_POINT = 50;
	private const int ABSENCE_LOSE_POINT = 10;
	private const int ABSENCE_DRAW_POINT = 20;

	private void Start() {

	}

	public void Show(DIALOG_TYPE type) {
		bool pointOk = true;

		dialogType = type;

		if (dialogType == DIALOG_TYPE.BATTLE_LEFT) {
			pointOk = InitBattleLeft();
		}
		if (dialogType == DIALOG_TYPE.BATTLE_WIN) {
			pointOk = InitBattleWin();
		}
		if (dialogType == DIALOG_TYPE.BATTLE_LOSE) {
			pointOk = InitBattleLose();
		}
		if (dialogType == DIALOG_TYPE.BATTLE_DRAW) {
			pointOk = InitBattleDraw();
		}

		// With no points nothing is shown, even though the texts have already been written.
		if (pointOk) {
			Frame.SetActive(true);
			Invoke("ShowInvoke", 0.3f);
		}

	}

	public void ShowFrame() {
		Frame.SetActive(true);
	}

	public bool IsShowDialog() {
		return Frame.activeSelf;
	}

	public void ShowInvoke() {
		// The panel starts at zero width and height and grows to full size in 0.2 seconds.
		dialog[(int)dialogType].transform.localScale = new Vector3(0, 0, dialog[(int)dialogType].transform.localScale.z);
		iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 1, "y", 1, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		dialog[(int)dialogType].SetActive(true);
	}

	public void ClickHide() {
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		// キャラクター非表示
		SingletonCustom<CharacterManager>.Instance.Hide();
		Hide();

		// The review prompt appears only while this saved value is still 0 or unset.
		if (PlayerPrefs.GetInt("DEFINE_BATTLE_RESULT", 0) == 0) {
			ReviewDialog.Show();
			Debug.Log("review");
		}
	}

	public void Hide() {
		iTween.ScaleTo(dialog[(int)dialogType], iTween.Hash("x", 0, "y", 0, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		// Frame goes off at once, while the panels wait for HideInvoke so the shrink can play.
		Frame.SetActive(false);

		Invoke("HideInvoke", 0.3f);
	}

	public void HideInvoke() {
		for (int i = 0; i < dialog.Length; i++) {
			dialog[i].SetActive(false);
		}

		// The reward dialog opens only after the result panels are off.
		mRewardManager.ShowRewardDialog();
	}

	public bool InitBattleLeft() {
		bool pointOk = true;
		int beforeGetWin = PlayerPrefs.GetInt("DEFINE_BEFORE_WIN", 0);
		int beforeGetLose = PlayerPrefs.GetInt("DEFINE_BEFORE_LOSE", 0);
		int beforeGetDraw = PlayerPrefs.GetInt("DEFINE_BEFORE_DRAW", 0);

		int afterGetWin = sceneOnline.myData.win;
		int afterGetLose = sceneOnline.myData.lose;
		int afterGetDraw = sceneOnline.myData.draw;

		// These are the matches since the stored totals. For example, 2 more wins and 1 more loss
		// give battleNum 3 and getNum 2*50 + 1*10 = 110.
		int winNum = afterGetWin - beforeGetWin;
		int loseNum = afterGetLose - beforeGetLose;
		int drawNum = afterGetDraw - beforeGetDraw;
		int battleNum = winNum + loseNum + drawNum;

		int getNum = winNum * ABSENCE_WIN_POINT + loseNum * ABSENCE_LOSE_POINT + drawNum * ABSENCE_DRAW_POINT;

		// A total of zero or less grants nothing and makes Show skip the dialog.
		if (getNum <= 0) {
			pointOk = false;
		} else {
			GameSaveData.AddHavePoint(getNum);
			Debug.Log("いないとき獲得ポイント " + getNum);

		}

		string tempText = "<color=#FF8282FF>" + battleNum + "人</color>と対戦して\n";
		// The record line shows wins and losses only; draws count toward battleNum and points but
		// are not listed.
		string tempText2 = winNum + "勝" + loseNum + "敗";
		string tempText3 = "<color=#FF8282FF>" + getNum + "Point</color><size=39><color=#FFFFFFFF>を</color></size>";

		battleLeftNum.text = tempText;
		battleLeftResult.text = tempText2;
		battleLeftReward.text = tempText3;

		AchieveEraser(winNum);

		return pointOk;
	}

	public bool InitBattleWin() {
		bool pointOk = true;

		int afterGetWin = sceneOnline.myData.win;
		int afterGetLose = sceneOnline.myData.lose;
		int afterGetDraw = sceneOnline.myData.draw;

		// This is a fixed positive constant, so this branch always grants the points and returns
		// true.
		int getNum = WIN_POINT_NUM;
		if (getNum <= 0) {
			pointOk = false;
		} else {
			GameSaveData.AddHavePoint(getNum);
			Debug.Log("勝利獲得ポイント " + getNum);

		}

		// The record shows the current win and loss totals from sceneOnline.myData.
		string tempText = "戦績 " + afterGetWin + "勝" + afterGetLose + "敗";
		string tempText2 = "<color=#FF8282FF>" + getNum + "Point</color><size=39><color=#FFFFFFFF>を</color></size>";

		battleWinResult.text = tempText;
		battleWinReward.text = tempText2;


		AchieveEraser(1);

		SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.position, CharacterManager.FaceType.SP_1);

		// Random.Range(0, 3) with ints gives 0 to 2, so one of three voices starting at
		// GACHA_RESULT_WIN plays; the enum must keep three win voices in a row.
		int SeNum = (int)AudioManager.VOICE_GIRL_INDEX.GACHA_RESULT_WIN + Random.Range(0, 3);
		SingletonCustom<AudioManager>.Instance.VoicePlay((AudioManager.VOICE_GIRL_INDEX)SeNum);
		return pointOk;
	}

	/// <summary>
	/// Follows the same steps as InitBattleWin, using LOSE_POINT_NUM, the lose texts, face SP_3 and
	/// the three voices from GACHA_RESULT_LOSE, with no AchieveEraser call.
	/// </summary>
	public bool InitBattleLose() {
		bool pointOk = true;

		int afterGetWin = sceneOnline.myData.win;
		int afterGetLose = sceneOnline.myData.lose;
		int afterGetDraw = sceneOnline.myData.draw;

		int getNum = LOSE_POINT_NUM;
		if (getNum <= 0) {
			pointOk = false;
		} else {
			GameSaveData.AddHavePoint(getNum);
			Debug.Log("負け獲得ポイント " + getNum);
		}

		string tempText = "戦績 " + afterGetWin + "勝" + afterGetLose + "敗";
		string tempText2 = "<color=#FF8282FF>" + getNum + "Point</color><size=39><color=#FFFFFFFF>を</color></size>";

		battleLoseResult.text = tempText;
		battleLoseReward.text = tempText2;

		SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.position, CharacterManager.FaceType.SP_3);

		int SeNum = (int)AudioManager.VOICE_GIRL_INDEX.GACHA_RESULT_LOSE + Random.Range(0, 3);
		SingletonCustom<AudioManager>.Instance.VoicePlay((AudioManager.VOICE_GIRL_INDEX)SeNum);
		return pointOk;
	}

	/// <summary>
	/// Follows the same steps as InitBattleLose, using DRAW_POINT_NUM, the draw texts, face SP_2
	/// and the voices from GACHA_RESULT_COMMON.
	/// </summary>
	public bool InitBattleDraw() {
		bool pointOk = true;

		int afterGetWin = sceneOnline.myData.win;
		int afterGetLose = sceneOnline.myData.lose;
		int afterGetDraw = sceneOnline.myData.draw;

		int getNum = DRAW_POINT_NUM;
		if (getNum <= 0) {
			pointOk = false;
		} else {
			GameSaveData.AddHavePoint(getNum);
			Debug.Log("引き分け獲得ポイント " + getNum);

		}

		string tempText = "戦績 " + afterGetWin + "勝" + afterGetLose + "敗";
		string tempText2 = "<color=#FF8282FF>" + getNum + "Point</color><size=39><color=#FFFFFFFF>を</color></size>";

		battleDrawResult.text = tempText;
		battleDrawReward.text = tempText2;

		SingletonCustom<CharacterManager>.Instance.Show(0, charaAnchor.position, CharacterManager.FaceType.SP_2);

		int SeNum = (int)AudioManager.VOICE_GIRL_INDEX.GACHA_RESULT_COMMON + Random.Range(0, 3);
		SingletonCustom<AudioManager>.Instance.VoicePlay((AudioManager.VOICE_GIRL_INDEX)SeNum);
		return pointOk;
	}

	private void AchieveEraser(int win) {
	}

}
