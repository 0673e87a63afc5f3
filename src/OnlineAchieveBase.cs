/*
 * Fills one row of the achievement picker and sends taps on it back to the owning
 * OnlineAchieveList. SetData picks the frame colour from ProfileColor and records whether the row
 * can be clicked: 0 means selected, 1 means unlocked and 2 means locked. Click passes the stored
 * global index back only when the row is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineAchieveBase : MonoBehaviour
{
    [SerializeField]
    private OnlineAchieveList onlineAchieveList;

    [SerializeField]
    private Image imageFrame;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text requireText;
    [SerializeField]
    private Text newText;

    /// <summary>
    /// Index of this entry in OnlineUserData.AchiveList, not its row in the tag list.
    /// </summary>
    private int index;
    [SerializeField]
    private bool open = true;

    public void SetData(OnlineAchieveList.ACHIEVE_TYPE type, int ind, string name,string require, bool selectFlg, bool newFlg)
    {
        // An empty name is shown as the placeholder text instead of a blank label.
        if (name == string.Empty)
        {
            name = "なし";
        }

        index = ind;
        nameText.text = name;
        requireText.text = require;
        if (newFlg)
        {
            newText.text = "New";
        }
        else
        {
            newText.text = string.Empty;
        }
        // Entry 0 is shown locked in one slot's picker while the other slot holds 0. For example,
        // opening the ACHIEVE1 picker with achieve2 == 0 greys entry 0 and blocks clicks on it.
        if (ind == 0 && type == OnlineAchieveList.ACHIEVE_TYPE.ACHIEVE1 && onlineAchieveList.onlineProfileUser.achieve2 == 0)
        {
            imageFrame.color = onlineAchieveList.ProfileColor[2];
            open = false;
        }
        else if (ind == 0 && type == OnlineAchieveList.ACHIEVE_TYPE.ACHIEVE2 && onlineAchieveList.onlineProfileUser.achieve1 == 0)
        {
            imageFrame.color = onlineAchieveList.ProfileColor[2];
            open = false;
        }
        else
        {
            if (OnlineUserData.CheckOpenAchieve(ind))
            {
                open = true;
                if (selectFlg)
                {
                    imageFrame.color = onlineAchieveList.ProfileColor[0];
                }
                else
                {
                    imageFrame.color = onlineAchieveList.ProfileColor[1];
                }
            }
            else
            {
                imageFrame.color = onlineAchieveList.ProfileColor[2];
                open = false;
            }

        }
    }

    public void Click()
    {
        if (!open)
        {
            return;
        }
        onlineAchieveList.ClickList(index); 
    }
}
