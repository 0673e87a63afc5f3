/*
 * One row of the daily ranking. SetData shows a place and name, swaps the number for a medal
 * sprite for places 1 to 3, and tints the frame differently for the player's own row. Click asks
 * the owning OnlineDailyRanking to show that user.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineRankBase : MonoBehaviour
{
	[SerializeField]
	private Image imageFrame;
	[SerializeField]
	private Text numText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image numImage;
	[SerializeField]
	private Sprite gold;
	[SerializeField]
	private Sprite silver;
	[SerializeField]
	private Sprite bronze;

	private int number;
	private int index;
	[SerializeField]
	private OnlineDailyRanking onlineDailyRanking;

	public void SetData(int ind,int num, string name, bool myFlg)
	{
		index = ind;
		numText.text = num + "位";
		nameText.text = name;

		// number is the zero-based place: num 1 to 3 give 0 to 2 and pick gold, silver and bronze,
		// while num 0 gives -1 and shows text.
		number = num - 1;
		if (number == 0 || number == 1 || number == 2)
		{
			numText.gameObject.SetActive(false);
			numImage.gameObject.SetActive(true);

			if (number == 0)
			{
				numImage.sprite = gold;
				numImage.rectTransform.localScale = Vector3.one;
			}
			if (number == 1)
			{
				numImage.sprite = silver;
				numImage.rectTransform.localScale = Vector3.one;
			}
			if (number == 2)
			{
				numImage.sprite = bronze;
				numImage.rectTransform.localScale = Vector3.one;
			}
		}
		else
		{
			numText.gameObject.SetActive(true);
			numImage.gameObject.SetActive(false);
		}

		if (myFlg)
		{
			imageFrame.color = new Color(1.0000f, 0.6235f, 0.0000f);
		}
		else
		{
			imageFrame.color = new Color(0.1961f, 0.7294f, 0.6196f);
		}
	}

	public void Click()
	{
		// While a user is already shown, the click does nothing, not even the sound.
		if (onlineDailyRanking.user.showFlg)
		{
			return;
		}
		
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);
		onlineDailyRanking.ShowUser(index, number);
	}

}
