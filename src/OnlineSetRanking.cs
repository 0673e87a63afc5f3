/*
 * Fills the rows of an infinite-scroll ranking list from a user array supplied through SetData.
 * Once the scroll has set up its items, OnPostSetupItems hooks OnUpdateItem and sizes the content
 * to hold max rows. Each row update then shows the name at that index, its rank, and whether it
 * belongs to the local user.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class OnlineSetRanking : UIBehaviour, IInfiniteScrollSetup
{
	private NiftyNetwork.UserData[] dailyUser;

	[SerializeField]
	private ScrollRect scrollRect;

	[SerializeField]
	[Range(1, 999)]
	public int max = 30;

	public void OnPostSetupItems()
	{
		InfiniteScroll infScroll = GetComponent<InfiniteScroll>();
		infScroll.onUpdateItem.AddListener(OnUpdateItem);    // delegate登録
		scrollRect.movementType = ScrollRect.MovementType.Clamped;  // 無限スクロールは必ずClampedにする

		RectTransform myTransform = GetComponent<RectTransform>();
		Vector2 content_sizeDelta = myTransform.sizeDelta;    // 普通にサイズ変えると常にScrollRect設定したAnchorの中心にサイズが変わってしまう
		// Content height is row height times max; for example, 30 rows of 100 units gives 3000.
		content_sizeDelta.y = infScroll.ItemScale * max;
		myTransform.sizeDelta = content_sizeDelta;
	}

	// delegate先のメソッド
	public void OnUpdateItem(int rankCount, GameObject obj)
	{
		// Indices outside 0..max-1 hide the row, and indices inside that range must also be valid
		// for the array given to SetData.
		if (rankCount < 0 || rankCount >= max)
		{
			obj.SetActive(false);
			return;
		}
		else
		{
			obj.SetActive(true);

			OnlineRankBase cell = obj.GetComponentInChildren<OnlineRankBase>();

			bool otherFlg = false;
			string uuid = SingletonCustom<NiftyNetwork>.Instance.GetUserId();
			// The flag is true when this row's user id matches the local user's id.
			if (dailyUser[rankCount].userId == uuid)
			{
				otherFlg = true;
			}

			// The displayed rank is one-based, so index 0 shows as rank 1.
			cell.SetData(rankCount, rankCount + 1, dailyUser[rankCount].userName, otherFlg);
		}
	}

	public void SetData(NiftyNetwork.UserData[] value)
	{
		dailyUser = value;
	}
}
