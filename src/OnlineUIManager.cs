/*
 * Drives the in-match overlays for an online game: the turn cut-in, two player name plates, one
 * speech bubble per player and the round banner. Start looks up child sprites by name, so it must
 * run before the other methods; Update then fades any bubble that is showing. The name plates read
 * both players' names and titles from PlayerPrefs and slide toward an x position derived from text
 * length. The round banner advances an internal counter on each call, switching from a round
 * number to a final-round look.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnlineUIManager : MonoBehaviour
{

	[SerializeField]
	private GameObject turnCutInObj;

	[SerializeField]
	private GameObject enemyNameObj;

	[SerializeField]
	private GameObject myNameObj;

	[SerializeField]
	private GameObject wordObj;

	[SerializeField]
	private GameObject roundCutInObj;

	[SerializeField]
	private GameObject finalRoundObj;

	private tk2dSpriteController turnCutInSprite;
	/// <summary>
	/// Greeting pool for the speech bubbles; each entry pairs a Japanese phrase with the text shown
	/// when English is the active language.
	/// </summary>
	public static WORD_DATA[] WordData = new WORD_DATA[]
	{
		new WORD_DATA("よろしく！","Hi"),
		new WORD_DATA("勝負！","Hi"),
		new WORD_DATA("ハロー！","Hi"),
		new WORD_DATA("わくわく","Hi"),
		new WORD_DATA("おはよう！","Hi"),
		new WORD_DATA("勝負だぁ！","Hi"),
		new WORD_DATA("おはー！","Hi"),
		new WORD_DATA("(^v^)/","Hi"),
		new WORD_DATA("こんにちは！","Hello!"),
		new WORD_DATA("負けないぞ！","Hello!"),
		new WORD_DATA("お手柔らかに！","Hello!"),
		new WORD_DATA("勝てるかな？","Hello!"),
		new WORD_DATA("絶対勝つ！","Hello!"),
		new WORD_DATA("連戦連勝中！","Hello!"),
	};

	/// <summary>
	/// Per-player bubble state, indexed 0 and 1: whether the bubble is active, seconds left at full
	/// opacity, and its current alpha.
	/// </summary>
	private GameObject[] wordSprite;
	private bool[] wordFlg;
	private float[] wordIntervalTime;
	private const float WORD_INTERVAL_TIME = 1.0f;
	private float[] wordAlpha;
	private const float WORD_ALPHA_SPEED = 5.0f;

	private tk2dSpriteController roundFrameSprite;
	private tk2dSpriteController roundValueSprite;
	private tk2dSpriteController roundTextSprite;
	private tk2dSpriteController roundFinalSprite;

	private TextMesh enemyNameText;
	private TextMesh enemyAchieveNameText;
	private TextMesh myNameText;
	private TextMesh myAchieveNameText;

	/// <summary>
	/// Counts calls to ShowRoundCutIn; it starts at 1 and stops increasing at 3.
	/// </summary>
	private int roundCount = 1;

	// Use this for initialization
	void Start()
	{
		turnCutInSprite = turnCutInObj.transform.Find("CutIn").GetComponent<tk2dSpriteController>();

		// Exactly two bubbles are used, found as the children WordBubble_0 and WordBubble_1.
		wordSprite = new GameObject[2];
		wordFlg = new bool[wordSprite.Length];
		wordIntervalTime = new float[wordSprite.Length];
		wordAlpha = new float[wordSprite.Length];
		for (int i = 0; i < 2; i++)
		{
			wordSprite[i] = wordObj.transform.Find("WordBubble_" + i).gameObject;
		}

		roundFrameSprite = roundCutInObj.transform.Find("RoundFrame").GetComponent<tk2dSpriteController>();
		roundValueSprite = roundFrameSprite.transform.Find("RoundValue").GetComponent<tk2dSpriteController>();
		roundTextSprite = roundFrameSprite.transform.Find("RoundText").GetComponent<tk2dSpriteController>();
		roundFinalSprite = roundFrameSprite.transform.Find("RoundFinal").GetComponent<tk2dSpriteController>();
	}

	// Update is called once per frame
	void Update()
	{
		for (int i = 0; i < wordSprite.Length; i++)
		{
			if (wordFlg[i])
			{
				wordIntervalTime[i] -= Time.deltaTime;

				// A bubble stays opaque for WORD_INTERVAL_TIME and then loses 5 alpha per second,
				// so it fades out in about 0.2 s and is deactivated once alpha drops below zero.
				if (wordIntervalTime[i] < 0)
				{
					wordAlpha[i] -= Time.deltaTime * WORD_ALPHA_SPEED;
					if (wordAlpha[i] < 0.0f)
					{
						wordFlg[i] = false;
						wordSprite[i].SetActive(false);
					}
				}
				// The bubble sprite is tinted white and each child's TextMesh is tinted black,
				// both with the same alpha; every child is expected to carry a TextMesh.
				wordSprite[i].GetComponent<tk2dSprite>().color = new Color(1.0f, 1.0f, 1.0f, wordAlpha[i]);
				foreach (Transform child in wordSprite[i].transform)
				{
					child.gameObject.GetComponent<TextMesh>().color = new Color(0.0f, 0.0f, 0.0f, wordAlpha[i]);
				}
			}
		}
	}

	public void SetActiveTurnCutIn(bool _value, int _playerNo = 0)
	{
		if (_value)
		{
			// The texture is chosen by player number; for example, player 1 uses turn_cutin_1.
			turnCutInSprite.TextureName = "turn_cutin_" + _playerNo;
			turnCutInObj.SetActive(true);
		}
		else
		{
			turnCutInObj.SetActive(false);
		}
	}

	public void SetTurnCutInAlpha(float _alpha)
	{
		turnCutInSprite.ColorA = _alpha;
	}

	public void SetActivePlayerName(bool _value)
	{
		if (_value)
		{
			enemyNameText = enemyNameObj.transform.Find("RivalName").GetComponent<TextMesh>();
			enemyAchieveNameText = enemyNameObj.transform.Find("Achieve").GetComponent<TextMesh>();
			myNameText = myNameObj.transform.Find("MyName").GetComponent<TextMesh>();
			myAchieveNameText = myNameObj.transform.Find("Achieve").GetComponent<TextMesh>();

			string rivalName = PlayerPrefs.GetString("PREF_RIVAL_NAME");
			string rivalAchieve = PlayerPrefs.GetString("PREF_RIVAL_ACHIEVE");

			string myName = PlayerPrefs.GetString("PREF_MY_NAME");
			string myAchieve = PlayerPrefs.GetString("PREF_MY_ACHIEVE");

			enemyNameText.text = rivalName;
			enemyAchieveNameText.text = rivalAchieve;
			enemyNameObj.SetActive(true);

			myNameText.text = myName;
			myAchieveNameText.text = myAchieve;
			myNameObj.SetActive(true);

			// 文字数によって切替
			//相手（260：固定文字数 260÷文字数）
			int fixedCharaNum = 7;
			// The rival target x starts at 260 and moves left by 260/7 per character of the name;
			// a 4-letter name gives 260 - 4 * 37.14 = 111.4. Names shorter than two characters
			// stay at 260. The result is parked in CalcManager.mCalcFloat because RefX is reused
			// for the title.
			float RefX = 260f / fixedCharaNum;
			if (rivalName.Length >= 2)
			{
				RefX = 260 - (rivalName.Length) * RefX;
			}
			else
			{
				RefX = 260;
			}
			CalcManager.mCalcFloat = RefX;

			//実績
			fixedCharaNum = 12;
			// The title follows the same rule with 12 as the divisor, so a 12-character title
			// reaches 0.
			RefX = 260f / fixedCharaNum;
			if (rivalAchieve.Length >= 2)
			{
				RefX = 260 - (rivalAchieve.Length) * RefX;
			}
			else
			{
				RefX = 260;
			}

			//大きい方
			if (GetTextMeshWidth(enemyNameText) > GetTextMeshWidth(enemyAchieveNameText))
			{
				RefX = CalcManager.mCalcFloat;
				enemyAchieveNameText.anchor = TextAnchor.MiddleCenter;
				enemyAchieveNameText.transform.SetPositionX(enemyNameText.GetComponent<Renderer>().bounds.center.x);
			}
			else
			{
				enemyNameText.anchor = TextAnchor.MiddleCenter;
				enemyNameText.transform.SetPositionX(enemyAchieveNameText.GetComponent<Renderer>().bounds.center.x);
			}

			//自分（260：固定文字数 260÷文字数）			
			fixedCharaNum = 7;
			// The player's own plate mirrors the rival's, starting from -250 and adding 250/7 per
			// name character; 4 characters gives -250 + 142.9 = -107.1.
			float RefMyX = -250f / fixedCharaNum;
			if (myName.Length >= 2)
			{
				RefMyX = -250 - (myName.Length) * RefMyX;
			}
			else
			{
				RefMyX = -250;
			}
			CalcManager.mCalcFloat = RefMyX;

			//実績			
			fixedCharaNum = 12;
			RefMyX = -250f / fixedCharaNum;
			if (myAchieve.Length >= 2)
			{
				RefMyX = -250 - (myAchieve.Length) * RefMyX;
			}
			else
			{
				RefMyX = -250;
			}

			//大きい方
			if (GetTextMeshWidth(myNameText) > GetTextMeshWidth(myAchieveNameText))
			{
				RefMyX = CalcManager.mCalcFloat;
				myAchieveNameText.anchor = TextAnchor.MiddleCenter;
				myAchieveNameText.transform.SetPositionX(myNameText.GetComponent<Renderer>().bounds.center.x);
			}
			else
			{
				myNameText.anchor = TextAnchor.MiddleCenter;
				myNameText.transform.SetPositionX(myAchieveNameText.GetComponent<Renderer>().bounds.center.x);
			}

			// 最大値・最小値を丸める
			RefX = ((RefX > 260) ? 260 : RefX);
			RefX = ((RefX < 0) ? 0 : RefX);
			iTween.MoveTo(enemyNameObj, iTween.Hash(iTween.PARAM_LIST.X, RefX, iTween.PARAM_LIST.TIME, 1.5f, iTween.PARAM_LIST.IS_LOCAL, true));

			// 最大値・最小値を丸める
			RefMyX = ((RefMyX < -250) ? -250 : RefMyX);
			RefMyX = ((RefMyX > -20) ? -20 : RefMyX);
			iTween.MoveTo(myNameObj, iTween.Hash(iTween.PARAM_LIST.X, RefMyX, iTween.PARAM_LIST.TIME, 1.5f, iTween.PARAM_LIST.IS_LOCAL, true));
		}
		else
		{
			enemyNameObj.SetActive(false);
			myNameObj.SetActive(false);
		}
	}

	public static float GetTextMeshWidth(TextMesh mesh)
	{
		float width = 0.0f;
		foreach (char c in mesh.text)
		{
			CharacterInfo info;
			if (mesh.font.GetCharacterInfo(c, out info))
			{
				width += info.width;
			}
		}
		// Sums the glyph widths of characters the font knows, skipping any it lacks, then scales
		// by character size, a 0.1 factor and the world x scale, so the two texts on one plate
		// compare on the same basis.
		return width * mesh.characterSize * 0.1f * mesh.transform.lossyScale.x;
	}

	public void ShowWord(int _playerNo)
	{
		// Restarts the bubble for _playerNo (0 or 1) fully opaque with a fresh one-second hold,
		// even if it is already showing.
		wordFlg[_playerNo] = true;
		wordIntervalTime[_playerNo] = WORD_INTERVAL_TIME;
		wordSprite[_playerNo].SetActive(true);
		wordAlpha[_playerNo] = 1.0f;

		foreach (Transform child in wordSprite[_playerNo].transform)
		{
			// Each child text gets its own random pick from all 14 entries, because the upper
			// bound of the integer Random.Range is exclusive.
			CalcManager.mCalcInt = Random.Range(0, WordData.Length);
			if (!Define.IsEnglishLanguage())
			{
				child.GetComponent<TextMesh>().text = WordData[CalcManager.mCalcInt].word_jp;
			}
			else
			{
				child.GetComponent<TextMesh>().text = WordData[CalcManager.mCalcInt].word_en;
			}
		}

		// The bubble starts flattened on y and springs to full height over 0.5 s.
		wordSprite[_playerNo].transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
		iTween.ScaleTo
		(
			wordSprite[_playerNo].gameObject,
			iTween.Hash("y", 1, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack)
		);
	}

	public void HideWord()
	{
		for (int i = 0; i < wordSprite.Length; i++)
		{
			wordFlg[i] = false;
			wordSprite[i].SetActive(false);
		}
	}

	public void ShowRoundCutIn(bool _startFlg)
	{
		// The first call shows nothing and only advances the counter, so round 2 appears on the
		// second call and the final banner from the third call on.
		if (roundCount != 1)
		{
			if (roundCount == 2)
			{
				roundValueSprite.TextureName = "round_2";
				roundValueSprite.gameObject.SetActive(true);
				roundFinalSprite.gameObject.SetActive(false);
				roundTextSprite.gameObject.SetActive(true);

				finalRoundObj.SetActive(false);
			}
			else if (roundCount == 3)
			{
				roundValueSprite.gameObject.SetActive(false);
				roundFinalSprite.gameObject.SetActive(true);
				roundTextSprite.gameObject.SetActive(false);

				finalRoundObj.SetActive(true);
			}

			if (_startFlg)
			{
				roundFrameSprite.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				// The banner pops in at once and starts shrinking after 1 s, with each step taking
				// 0.3 s.
				StartCoroutine(ShowStartCutIn(0.0f));
				StartCoroutine(HideStartCutIn(1.0f));
			}
			else
			{
				roundFrameSprite.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

				StartCoroutine(ShowStartCutIn(0.0f));
				StartCoroutine(HideStartCutIn(1.0f));
			}
		}

		if (roundCount < 3)
		{
			roundCount++;
		}
	}

	private IEnumerator MoveRoundCutIn0(float _waitTime)
	{
		yield return new WaitForSeconds(_waitTime);

		// Restores full height instantly and slides the banner to x = 1000 over 1.5 s at constant
		// speed.
		iTween.ScaleTo(roundFrameSprite.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.0f, iTween.PARAM_LIST.IS_LOCAL, true));
		iTween.MoveTo(roundFrameSprite.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 1000.0f, iTween.PARAM_LIST.TIME, 1.5f, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.linear, iTween.PARAM_LIST.IS_LOCAL, true));
	}

	private IEnumerator ShowStartCutIn(float _waitTime)
	{
		yield return new WaitForSeconds(_waitTime);

		// Snaps the height to zero before growing it back, so the pop-in always starts from a
		// collapsed state.
		iTween.ScaleTo(roundFrameSprite.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 0.0f, iTween.PARAM_LIST.TIME, 0.0f, iTween.PARAM_LIST.IS_LOCAL, true));
		iTween.ScaleTo(roundFrameSprite.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 1.0f, iTween.PARAM_LIST.TIME, 0.3f, iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack));
	}

	private IEnumerator HideStartCutIn(float _waitTime)
	{
		yield return new WaitForSeconds(_waitTime);

		iTween.ScaleTo(roundFrameSprite.gameObject, iTween.Hash(iTween.PARAM_LIST.Y, 0.0f, iTween.PARAM_LIST.TIME, 0.3f, iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack));
	}

	public struct WORD_DATA
	{
		public string word_jp;
		public string word_en;

		public WORD_DATA(string _wordJP, string _wordEN)
		{
			word_jp = _wordJP;
			word_en = _wordEN;
		}
	}
}
