/*
 * Keeps a vertical list scrolling without end by reusing a fixed pool of item copies. Start clones
 * the hidden template instantiateItemCount times and places them one ItemScale apart downward. It
 * then has every IInfiniteScrollSetup on the object fill each copy and finish setup. Update
 * compares the content's anchored y with diffPreFramePositionY. For each full ItemScale scrolled
 * down, the top copy moves to the bottom with the next number; scrolling back moves the bottom
 * copy to the top. itemList order, currentItemNo and diffPreFramePositionY change together, so the
 * list stays numbered top to bottom from currentItemNo.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 無限スクロール（縦）：項目の見本を instantiateItemCount 個複製して並べ、
/// スクロールで見えなくなった項目を反対側へ回して使い回す。
/// 項目の中身は同じオブジェクトの IInfiniteScrollSetup と onUpdateItem に任せる
/// </summary>
public class InfiniteScroll : UIBehaviour
{
    [System.Serializable]
    public class OnItemDelegate : UnityEvent<int, GameObject> { }

    // 項目の見本
    [SerializeField]
    private RectTransform itemBase;

    // 複製する項目の数
    [SerializeField, Range(0, 30)]
    private int instantiateItemCount = 9;

    // 項目の番号が変わったとき（番号, 項目）
    public OnItemDelegate onUpdateItem = new OnItemDelegate();

    // 上から順の項目
    private LinkedList<RectTransform> itemList = new LinkedList<RectTransform>();

    // 先頭の項目の番号
    private int currentItemNo = 0;

    // 先頭の項目の位置まで進んだスクロール量
    private float diffPreFramePositionY = 0;

    /// <summary>
    /// 項目1つ分の高さ
    /// </summary>
    public float ItemScale
    {
        // The row height is the template's height, so copies must share it. While it is zero or
        // below, Update does nothing, so its loops cannot run forever.
        get { return itemBase.sizeDelta.y; }
    }

    private RectTransform content
    {
        get { return GetComponent<RectTransform>(); }
    }

    private void Start()
    {
        IInfiniteScrollSetup[] controllers = GetComponents<IInfiniteScrollSetup>();

        // Only the template is hidden; each clone is switched on by itself once it is placed.
        itemBase.gameObject.SetActive(false);

        for (int i = 0; i < instantiateItemCount; i++)
        {
            RectTransform item = Instantiate(itemBase, transform, false);
            item.name = itemBase.name + i;
            // Example: with ItemScale 100, copy 3 sits at y -300.
            item.anchoredPosition = new Vector2(0, -ItemScale * i);
            itemList.AddLast(item);

            item.gameObject.SetActive(true);

            foreach (IInfiniteScrollSetup controller in controllers)
            {
                controller.OnUpdateItem(i, item.gameObject);
            }
        }

        foreach (IInfiniteScrollSetup controller in controllers)
        {
            controller.OnPostSetupItems();
        }
    }

    private void Update()
    {
        if (itemList.Count == 0 || ItemScale <= 0)
        {
            return;
        }

        // A larger y means the list has moved further down its items.
        float position = content.anchoredPosition.y;

        // 下へ進んだ：先頭の項目を末尾へ
        while (position - diffPreFramePositionY >= ItemScale)
        {
            // Example: ItemScale 100, diff 0, position 250. The first pass moves diff to 100 and
            // the second to 200; then 250 - 200 = 50 ends the loop after two copies have moved.
            diffPreFramePositionY += ItemScale;

            RectTransform item = itemList.First.Value;
            itemList.RemoveFirst();
            itemList.AddLast(item);

            // The old top was number currentItemNo, so the copy now at the end gets the number
            // after the last one. Example: 9 copies, currentItemNo 0 gives 9.
            int no = currentItemNo + itemList.Count;
            item.anchoredPosition = new Vector2(0, -ItemScale * no);
            onUpdateItem.Invoke(no, item.gameObject);

            currentItemNo++;
        }

        // 上へ戻った：末尾の項目を先頭へ
        while (position - diffPreFramePositionY < 0)
        {
            diffPreFramePositionY -= ItemScale;

            RectTransform item = itemList.Last.Value;
            itemList.RemoveLast();
            itemList.AddFirst(item);

            currentItemNo--;
            // The number drops before the copy is placed because the copy takes the slot above the
            // old top; numbers can go below zero. Example: position -30 moves diff to -100 and
            // puts copy -1 at y 100.
            item.anchoredPosition = new Vector2(0, -ItemScale * currentItemNo);
            onUpdateItem.Invoke(currentItemNo, item.gameObject);
        }
    }
}
