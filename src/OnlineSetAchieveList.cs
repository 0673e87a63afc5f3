/*
 * Supplies rows for one tag of the achievement picker to an InfiniteScroll. SetListType, called by
 * OnlineAchieveList.ChangeTag, picks the tag table, the slot's selected achievement and the row
 * count. OnUpdateItem then maps each visible row to its global achievement index and fills an
 * OnlineAchieveBase with it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class OnlineSetAchieveList : UIBehaviour, IInfiniteScrollSetup
{
    /// <summary>
    /// Tag table of [rows, 2]: column 0 is the name and column 1 is the requirement text shown with
    /// it.
    /// </summary>
    private string[,] profName;

    [SerializeField]
    private ScrollRect scrollRect;

    public OnlineAchieveList.ACHIEVE_TYPE StateType;

    private int selectIndex;

    [SerializeField, Range(1, 999)]
    public int max = 30;

    public void OnPostSetupItems()
    {
        InfiniteScroll infiniteScroll = GetComponent<InfiniteScroll>();
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

        // Content height is ItemScale times max at the moment this runs; a later SetListType
        // changes max without resizing here.
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 delta = rectTransform.sizeDelta;
        delta.y = infiniteScroll.ItemScale * max;
        rectTransform.sizeDelta = delta;
    }

    public void OnUpdateItem(int rankCount, GameObject obj)
    {
        // Slots outside 0 to max - 1 are hidden rather than filled.
        if (rankCount < 0 || rankCount >= max)
        {
            obj.SetActive(false);
        }
        else
        {
            obj.SetActive(true);

            OnlineAchieveBase item = obj.GetComponentInChildren<OnlineAchieveBase>();

            bool selectFlg = false;
            // Selection is decided by name, by comparing against the name of the slot's chosen
            // global achievement.
            if (profName[rankCount, 0] == OnlineUserData.AchiveList[selectIndex, 0])
            {
                selectFlg = true;
            }

            //全体のリストでの番号を検索
            int achieveIndex = 0;
            // Linear search of the global list by name; if no name matches, achieveIndex stays 0.
            for (int i = 0; i < OnlineUserData.AchiveList.GetLength(0); i++)
            {
                if (profName[rankCount, 0] == OnlineUserData.AchiveList[i, 0])
                {
                    achieveIndex = i;
                    break;
                }
            }

            bool newFlg = false;
            if (OnlineUserData.CheckNewAchieve())
            {
                for (int i = 0; i < OnlineUserData.newAchieveList.Count; i++)
                {
                    if (OnlineUserData.newAchieveList[i] == achieveIndex)
                    {
                        newFlg = true;
                        break;
                    }
                }
            }

            item.SetData(StateType, achieveIndex, profName[rankCount, 0], profName[rankCount, 1], selectFlg, newFlg);
        }
    }

    /// <summary>
    /// profName, selectIndex and max are set only here, so rows drawn before the first call have no
    /// table to read.
    /// </summary>
    public void SetListType(OnlineAchieveList.ACHIEVE_TYPE type, OnlineAchieveList.TAG_TYPE tag, OnlineProfileUser onlineProfileUser)
    {
        StateType = type;
        profName = null;

        if (tag == OnlineAchieveList.TAG_TYPE.TAG0)
        {
            profName = OnlineUserData.AchiveTag0;
        }
        if (tag == OnlineAchieveList.TAG_TYPE.TAG1)
        {
            profName = OnlineUserData.AchiveTag1;
        }
        if (tag == OnlineAchieveList.TAG_TYPE.TAG2)
        {
            profName = OnlineUserData.AchiveTag2;
        }
        if (tag == OnlineAchieveList.TAG_TYPE.TAG3)
        {
            profName = OnlineUserData.AchiveTag3;
        }
        if (tag == OnlineAchieveList.TAG_TYPE.TAG4)
        {
            profName = OnlineUserData.AchiveTag4;
        }
        if (tag == OnlineAchieveList.TAG_TYPE.TAG5)
        {
            profName = OnlineUserData.AchiveTag5;
        }

        if (type == OnlineAchieveList.ACHIEVE_TYPE.ACHIEVE1)
        {
            selectIndex = onlineProfileUser.achieve1;
        }
        if (type == OnlineAchieveList.ACHIEVE_TYPE.ACHIEVE2)
        {
            selectIndex = onlineProfileUser.achieve2;
        }

        // Length / 2 gives the row count; for example, a 20-row table has Length 40.
        max = profName.Length / 2;
    }
}
