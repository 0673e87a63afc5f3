/*
 * Receives infinite-scroll callbacks: after setup the parent ScrollRect is switched to
 * unrestricted movement, and item refreshes reach the child Item only while setup has not yet
 * completed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// クラブランキングUIのデリゲート受け（ドラムロール上）
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup {
	private bool isSetuped = false;

	public void OnPostSetupItems() {
		GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;

		isSetuped = true;
	}

	public void OnUpdateItem(int itemCount, GameObject obj) {
		if (isSetuped) {
			return;
		}

		Item item = obj.GetComponentInChildren<Item>();
		item.UpdateItem(itemCount);
	}
}
