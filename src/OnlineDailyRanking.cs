/*
 * Opens a scrolling list of today's or yesterday's win ranking. Show(bool, array) styles the
 * dialog for the day, finds the player's rank, feeds the list, writes the date and rank text and
 * scrolls near the player's row. The dialog opens only once, Hide works only 0.2 seconds after the
 * pop-in, and HideInvoke destroys the whole object. Day switching is ignored during a short
 * cooldown or while a user's detail is open.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オンラインランキングの今日・昨日ランキングドラムロール
/// </summary>
public class OnlineDailyRanking : MonoBehaviour {

	public Color[] RankingColor;
	public Color[] DialogColor;

	public OnlineRanking onlineRanking;

	[SerializeField]
	private OnlineSetRanking onlineSetRanking = null;

	[SerializeField]
	public ScrollRect scrollRect = null;

	[SerializeField]
	private GameObject dialog = null;

	[SerializeField]
	private GameObject Frame = null;

	[SerializeField]
	public OnlineRankingUser user = null;

	private NiftyNetwork.UserData[] userList;

	[SerializeField]
	private tk2dSprite titleText = null;

	[SerializeField]
	private Text dayText = null;

	[SerializeField]
	private Text numText = null;

	private bool deleteOkFlg;

	private int myNum = -1;
	private bool showOkFlg = true;

	/// <summary>
	/// This countdown in seconds blocks the day buttons; it starts at 1, and each Show resets it to
	/// 0.8.
	/// </summary>
	float updateInterval = 1f;

	[SerializeField]
	private GameObject yesterdayBt = null;
	[SerializeField]
	private GameObject todayBt = null;

	/// <summary>
	/// This is 0 for today and 1 for yesterday, and it is the number of days subtracted from the
	/// network clock.
	/// </summary>
	private int add;

	[SerializeField]
	private Image imageDialog = null;

	// Use this for initialization
	private void Start() {
		dialog.SetActive(false);
	}

	private void Update() {
		if (updateInterval > 0) {
			updateInterval -= Time.deltaTime;
		} else {
			updateInterval = 0;
		}
	}

	public void Show(bool toDay, NiftyNetwork.UserData[] value) {
		if (toDay) {
			imageDialog.color = DialogColor[0];
			add = 0;
			titleText.SetSprite("font_today_win_num");

			yesterdayBt.SetActive(true);
			todayBt.SetActive(false);
		} else {
			imageDialog.color = DialogColor[1];
			add = 1;
			titleText.SetSprite("font_yesterday_win_num");

			yesterdayBt.SetActive(false);
			todayBt.SetActive(true);
		}

		userList = value;

		myNum = -1;
		// myNum becomes the 1-based rank of the entry whose userId matches the player's, or stays
		// -1; an empty array leaves SetData uncalled.
		for (int i = 0; i < value.Length; i++) {
			onlineSetRanking.SetData(value);

			if (value[i].userId == SingletonCustom<NiftyNetwork>.Instance.myData.userId) {
				myNum = i + 1;
			}
		}

		Show(add, 0.3f);
		onlineSetRanking.max = value.Length;
		onlineSetRanking.OnPostSetupItems();

		System.DateTime clock = SingletonCustom<NiftyNetwork>.Instance.GetClock().AddDays(-add);

		dayText.text = clock.ToString("yyyy年M月d日");

		if (myNum == -1) {
			numText.text = "あなたの順位：ランク外";
			// A player out of the ranking is scrolled to as if at rank 1.
			myNum = 1;
		} else {
			numText.text = "あなたの順位：" + myNum + "位";
		}

		// The content offset is 80 per rank; for example, rank 5 puts it at y=400.
		onlineSetRanking.transform.localPosition = new Vector3(onlineSetRanking.transform.localPosition.x, myNum * 80, onlineSetRanking.transform.localPosition.z);

		scrollRect.decelerationRate = 0.135f;

	}

	public void ShowUser(int index, int number) {
		user.Show(userList[index], number);
	}

	public void ClickToDayDaily() {
		if (updateInterval > 0f) {
			return;
		}
		if (user.showFlg) {
			return;
		}

		onlineRanking.toDayFlg = true;
		onlineRanking.GetDairyRanking();
	}

	public void ClickYesterdayDaily() {
		if (updateInterval > 0f) {
			return;
		}
		if (user.showFlg) {
			return;
		}

		onlineRanking.toDayFlg = false;
		onlineRanking.GetDairyRanking();
	}

	// パブリック
	public void Show(int _add, float time = 0) {
		// showOkFlg is cleared here and set again only in HideInvoke, just before the object is
		// destroyed, so later calls do nothing.
		if (!showOkFlg) {
			return;
		}

		Frame.SetActive(true);

		add = _add;

		deleteOkFlg = false;
		showOkFlg = false;
		updateInterval = 0.8f;

		Invoke("ShowInvoke", time);

	}

	public void ShowInvoke() {
		dialog.transform.localScale = new Vector3(0, dialog.transform.localScale.y, dialog.transform.localScale.z);
		iTween.ScaleTo(dialog, iTween.Hash("x", 1, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));

		dialog.SetActive(true);
		// Hide is ignored until the 0.2-second pop-in has finished.
		Invoke("DeleteOk", 0.2f);
	}

	private void DeleteOk() {
		deleteOkFlg = true;
	}

	// パブリック
	public void Hide() {
		if (!deleteOkFlg) {
			return;
		}

		if (user.showFlg) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		iTween.ScaleTo(dialog, iTween.Hash("x", 0, "time", 0.2f,
			"islocal", true, "easetype", iTween.EaseType.easeOutQuad));
		Frame.SetActive(false);
		user.Hide();

		Invoke("HideInvoke", 0.3f);

		scrollRect.StopMovement();
	}

	public void HideInvoke() {
		dialog.SetActive(false);

		showOkFlg = true;
		Destroy(gameObject);
	}
}
