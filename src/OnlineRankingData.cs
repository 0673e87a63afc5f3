/*
 * Fills one row of an online ranking list with a 1-based rank label, an item name and a trend
 * icon. The item name is looked up in one of OnlineUserData's lists, and the serialized chart type
 * decides which list. Start clears both texts, so a row shows nothing until SetData is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRankingData : MonoBehaviour
{
	/// <summary>チャートタイプ.</summary>
	[SerializeField]
	private OnlineChart.CHART_TYPE ChartType;

	/// <summary>ランキングテキスト.</summary>
	[SerializeField]
	Text rankText;
	/// <summary>アイテムテキスト.</summary>
	[SerializeField]
	Text itemText;
	/// <summary>ランキング画像.</summary>
	[SerializeField]
	Image rankImage;
	/// <summary>背景画像.</summary>
	[SerializeField]
	Image backImage;
	/// <summary>上昇</summary>
	[SerializeField]
	private Sprite upSprite;
	/// <summary>下落.</summary>
	[SerializeField]
	private Sprite downSprite;
	/// <summary>変化なし.</summary>
	[SerializeField]
	private Sprite equalSprite;

	/// <summary>ランキングタイプ.</summary>
    public enum RANK_TYPE
    {
        UP,//上昇
        DOWN,//下降
        EQUAL,//変化なし
    };

	// Use this for initialization
	void Start ()
	{
		rankText.text = string.Empty;
		itemText.text = string.Empty;
	}

	/// <summary>
	/// データの設定.
	/// </summary>
	/// <param name="rank">ランク.</param>
	/// <param name="item">アイテム.</param>
	public void SetData(int rank, int item, Color color, RANK_TYPE type)
	{
		// rank is 0-based, so rank 0 is shown as 1位.
		int menuNo = rank + 1;

		rankText.text = menuNo + "位";
		if(ChartType == OnlineChart.CHART_TYPE.ADDRESS)
		{
			// An index past the end of the list falls back to entry 0 instead of throwing; for
			// example, item 12 in a 10-entry list shows entry 0. Each chart type has the same
			// guard, and a chart type matching none of the three branches leaves itemText
			// unchanged.
			if(OnlineUserData.AddressList.Length <= item)
			{
				item = 0;
			}
			itemText.text = OnlineUserData.AddressList[item];
		}
		if(ChartType == OnlineChart.CHART_TYPE.CLUB)
		{
			if(OnlineUserData.ClubList.Length <= item)
			{
				item = 0;
			}
			itemText.text = OnlineUserData.ClubList[item];
		}
		if(ChartType == OnlineChart.CHART_TYPE.SUBJECT)
		{
			if(OnlineUserData.SubjectList.Length <= item)
			{
				item = 0;
			}
			itemText.text = OnlineUserData.SubjectList[item];
		}

		// The icon tint is reset to opaque white before the sprite is chosen.
		rankImage.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		if (type == RANK_TYPE.UP)
		{
			rankImage.sprite = upSprite;
		}
		else if (type == RANK_TYPE.DOWN)
		{
			rankImage.sprite = downSprite;
		}
		else
		{
			// Any value other than UP or DOWN, EQUAL included, shows the no-change icon.
			rankImage.sprite = equalSprite;
		}
	}
}
