/*
 * Fills one row of the profile item picker with a name and a selected or unselected frame colour,
 * and passes its stored index to OnlineProfileList when tapped. An empty name shows the
 * placeholder text.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineProfileBase : MonoBehaviour
{

    [SerializeField]
    private OnlineProfileList onlineProfileList;

    [SerializeField]
    private Image imageFrame;
    [SerializeField]
    private Text nameText;

    private int index;

    public void SetData(int ind, string name, bool selectFlg)
    {

        if (name == string.Empty)
        {
            name = "なし";
        }

        index = ind;
        nameText.text = name;
        if (selectFlg)
        {
            imageFrame.color = onlineProfileList.ProfileColor[0];
        }
        else
        {
            imageFrame.color = onlineProfileList.ProfileColor[1];
        }
    }

    public void Click()
    {

        onlineProfileList.ClickList(index);
    }
}
