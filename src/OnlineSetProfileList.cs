/*
 * Supplies rows of one profile field (address, club, subject, tactics or achievement link) to an
 * InfiniteScroll. SetListType picks a display list and an original list. Each row shows the
 * display-order name but reports its index in the original list, so the stored profile value stays
 * in original order.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class OnlineSetProfileList : UIBehaviour, IInfiniteScrollSetup
{
    private string[] profName;
    /// <summary>
    /// Display order; only CLUB uses a different array from profName.
    /// </summary>
    private string[] profNameSort;

    [SerializeField]
    private ScrollRect scrollRect;

    public OnlineProfileList.LIST_TYPE StateType;

    /// <summary>
    /// Position of the current choice in display order, compared with the row number.
    /// </summary>
    private int selectIndex;

    [SerializeField, Range(1, 999)]
    public int max = 30;

    public void OnPostSetupItems()
    {
        InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
        // Elastic lets the list overshoot and spring back at its ends.
        scrollRect.movementType = ScrollRect.MovementType.Elastic;

        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 delta = rectTransform.sizeDelta;
        delta.y = infiniteScroll.ItemScale * max;
        rectTransform.sizeDelta = delta;
    }

    public void OnUpdateItem(int rankCount, GameObject obj)
    {
        if (rankCount < 0 || rankCount >= max)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);

            OnlineProfileBase item = obj.GetComponentInChildren<OnlineProfileBase>();

            bool selectFlg = false;
            if (rankCount == selectIndex)
            {
                selectFlg = true;
            }

            // Array.IndexOf returns the first match, so duplicate names would report the earlier
            // index.
            item.SetData(Array.IndexOf(profName, profNameSort[rankCount]), profNameSort[rankCount], selectFlg);
        }
    }

    public void SetListType(OnlineProfileList.LIST_TYPE type, OnlineProfileUser onlineProfileUser)
    {
        if (type == OnlineProfileList.LIST_TYPE.ADDRESS)
        {
            profName = OnlineUserData.AddressList;
            profNameSort = OnlineUserData.AddressList;
            selectIndex = onlineProfileUser.address;
        }
        // For clubs, the stored value indexes ClubList but the rows follow ClubListSort, so the
        // value is converted. Example: ClubList {A, B, C} sorted as {B, C, A} with club 0 selected
        // gives selectIndex 2. Row 2 then shows A and reports IndexOf(ClubList, A) = 0.
        if (type == OnlineProfileList.LIST_TYPE.CLUB)
        {
            profName = OnlineUserData.ClubList;
            profNameSort = OnlineUserData.ClubListSort;
            selectIndex = onlineProfileUser.club;
            //並び替えたリストでの位置に変換
            selectIndex = Array.IndexOf(OnlineUserData.ClubListSort, OnlineUserData.ClubList[selectIndex]);
        }
        if (type == OnlineProfileList.LIST_TYPE.SUBJECT)
        {
            profName = OnlineUserData.SubjectList;
            profNameSort = OnlineUserData.SubjectList;
            selectIndex = onlineProfileUser.subject;
        }
        if (type == OnlineProfileList.LIST_TYPE.TACTICS)
        {
            profName = OnlineUserData.TacticsList;
            profNameSort = OnlineUserData.TacticsList;
            selectIndex = onlineProfileUser.tactics;
        }
        if (type == OnlineProfileList.LIST_TYPE.ACHIEVELINK)
        {
            profName = OnlineUserData.AchiveLinkList;
            profNameSort = OnlineUserData.AchiveLinkList;
            selectIndex = onlineProfileUser.achievelink;
        }

        max = profName.Length;
    }
}
