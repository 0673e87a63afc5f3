/*
 * Runs the achievement picker dialog for one of two profile slots. Show opens it, finds which of
 * six tag lists holds the slot's current achievement, marks tags that contain new achievements,
 * switches to that tag and scrolls to the entry. ChangeTag activates one tag's list and hands it
 * the slot and tag through OnlineSetAchieveList.SetListType. Rows call back into ClickList, which
 * stores the choice on onlineProfileUser and closes the dialog. Hide shrinks the dialog, then
 * after a delay re-enables the profile panel and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnlineAchieveList : MonoBehaviour
{
    /// <summary>
    /// Slot being edited. Show casts its index argument to this type, so 0 and 1 are the only valid
    /// indices.
    /// </summary>
    public enum ACHIEVE_TYPE
    {
        ACHIEVE1 = 0,
        ACHIEVE2
    }

    public enum TAG_TYPE
    {
        TAG0 = 0,
        TAG1,
        TAG2,
        TAG3,
        TAG4,
        TAG5

    }

    public ACHIEVE_TYPE StateType;
    public TAG_TYPE TagType;

    /// <summary>
    /// Row frame colours read by OnlineAchieveBase: 0 is selected, 1 is unlocked and 2 is locked.
    /// </summary>
    public Color[] ProfileColor;
    
    [SerializeField]
    public Scene_Online sceneOnline;
    public OnlineProfile onlineProfile;
    public OnlineProfileUser onlineProfileUser;

    [SerializeField]
    private GameObject dialog;
    [SerializeField]
    private GameObject Frame;


    [SerializeField]
    private OnlineSetAchieveList[] achieveList;
    [SerializeField]
    private ScrollRect[] scroll;

    [SerializeField]
    private GameObject[] tagList;
    [SerializeField]
    private GameObject[] tagObject;
    [SerializeField]
    private Text[] tagNewList;

    [SerializeField]
    private Text titleText;

    /// <summary>
    /// Titles indexed by the Show argument; both slots use the same text.
    /// </summary>
    private string[] titleList = {"称号を選んでください","称号を選んでください" };

    // Use this for initialization
    void Start()
    {

    }

    public void Show(int index)
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        onlineProfile.Interactable(false);
        Frame.SetActive(true);
        titleText.text = titleList[index];
        StateType = (ACHIEVE_TYPE)index;
        dialog.SetActive(true);
        // The width is collapsed to 0 before the tween grows it to 0.5 over 0.2 seconds, so the
        // dialog opens horizontally.
        dialog.transform.localScale = new Vector3(0f, dialog.transform.localScale.y, dialog.transform.localScale.z);
        iTween.ScaleTo(dialog, iTween.Hash("x", 0.5f, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        //選んでいる称号を検索、位置調整用にindex代入
        int indexPosition = 0;
        // indexProfile is the tag that holds the current achievement and indexPosition is its row;
        // both stay 0 if no tag matches. n2 is that tag's element count, which is rows times two.
        int indexProfile = 0;
		int n = 0;
		int n2 = 0;

        if (StateType == ACHIEVE_TYPE.ACHIEVE1) 
		{
			n = onlineProfileUser.achieve1;
		}
		if (StateType == ACHIEVE_TYPE.ACHIEVE2) 
		{
			n = onlineProfileUser.achieve2;
		}
		bool find = false;

        // Tag tables are [rows, 2] string arrays, so Length / 2 is the row count. Rows are matched
        // by the name in column 0 against column 0 of global entry n. Tags are tried in order 0 to
        // 5 and the first hit is kept.
        for (int i = 0; i < OnlineUserData.AchiveTag0.Length/2; i++)
        {
			if (OnlineUserData.AchiveTag0 [i, 0] == OnlineUserData.AchiveList [n, 0]) 
			{
				indexProfile = 0;
				indexPosition = i;

				find = true;
				n2 = OnlineUserData.AchiveTag0.Length;
				break;
			}

        }

		if(!find){
	        for (int i = 0; i < OnlineUserData.AchiveTag1.Length/2; i++)
	        {
				if(OnlineUserData.AchiveTag1 [i, 0] == OnlineUserData.AchiveList [n, 0]){
					indexProfile = 1;
					indexPosition = i;

					find = true;
					n2 = OnlineUserData.AchiveTag1.Length;
					break;
				}

	        }
		}

		if(!find){
            for (int i = 0; i < OnlineUserData.AchiveTag2.Length / 2; i++)
	        {
				if(OnlineUserData.AchiveTag2  [i, 0] == OnlineUserData.AchiveList [n, 0]){
					indexProfile = 2;
					indexPosition = i;

					find = true;
					n2 = OnlineUserData.AchiveTag2.Length;
					break;
				}
	        }
		}

		if(!find){
            for (int i = 0; i < OnlineUserData.AchiveTag3.Length / 2; i++)
	        {
				if(OnlineUserData.AchiveTag3 [i, 0] == OnlineUserData.AchiveList [n, 0]){
					indexProfile = 3;
					indexPosition = i;

					find = true;
					n2 = OnlineUserData.AchiveTag3.Length;

					break;
				}
	        }
		}
		if(!find){
            for (int i = 0; i < OnlineUserData.AchiveTag4.Length / 2; i++)
	        {
				if(OnlineUserData.AchiveTag4 [i, 0] == OnlineUserData.AchiveList [n, 0]){
					indexProfile = 4;
					indexPosition = i;

					find = true;
					n2 = OnlineUserData.AchiveTag4.Length;
					break;
				}
	        }
		}
		if(!find){
            for (int i = 0; i < OnlineUserData.AchiveTag5.Length / 2; i++)
	        {
				if(OnlineUserData.AchiveTag5 [i, 0] == OnlineUserData.AchiveList [n, 0]){
					indexProfile = 5;
					indexPosition = i;

					find = true;
					n2 = OnlineUserData.AchiveTag5.Length;

					break;
				}
	        }
		}

        // One flag per tag, set when any newly earned achievement's name appears in that tag. Each
        // new entry stops at the first tag it is found in.
        bool[] find2 = new bool[6];
        find2[0] = false;
        find2[1] = false;
        find2[2] = false;
        find2[3] = false;
        find2[4] = false;
        find2[5] = false;

        if (OnlineUserData.CheckNewAchieve())
        {

            for (int i = 0; i < OnlineUserData.newAchieveList.Count; i++)
            {
                bool find3 = false;
                for (int j = 0; j < OnlineUserData.AchiveTag0.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag0[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[0] = true;
                        find3 = true;
                        break;
                    }

                }
                if (find3)
                {
                    continue;
                }

                for (int j = 0; j < OnlineUserData.AchiveTag1.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag1[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[1] = true;
                        find3 = true;
                        break;
                    }

                }
                if (find3)
                {
                    continue;
                }

                for (int j = 0; j < OnlineUserData.AchiveTag2.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag2[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[2] = true;
                        find3 = true;
                        break;
                    }
                }
                if (find3)
                {
                    continue;
                }

                for (int j = 0; j < OnlineUserData.AchiveTag3.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag3[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[3] = true;
                        find3 = true;
                        break;
                    }
                }
                if (find3)
                {
                    continue;
                }

                for (int j = 0; j < OnlineUserData.AchiveTag4.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag4[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[4] = true;
                        find3 = true;
                        break;
                    }
                }
                if (find3)
                {
                    continue;
                }

                for (int j = 0; j < OnlineUserData.AchiveTag5.Length / 2; j++)
                {
                    if (OnlineUserData.AchiveTag5[j, 0] == OnlineUserData.AchiveList[OnlineUserData.newAchieveList[i], 0])
                    {
                        find2[5] = true;
                        find3 = true;
                        break;
                    }
                }
            }

        }

        for (int i = 0; i < tagNewList.Length; i++)
        {
            Debug.Log("tagList:" + tagList[i]);
            if (find2[i])
            {
                tagNewList[i].text = "New";
            }
            else
            {
                tagNewList[i].text = string.Empty;
            }
        }

        //選んでいる称号のタグのリストを表示
        ChangeTag(indexProfile);

        // Rows are 95 units tall. The offset is one row past the selected row, clamped to the row
        // count times 95 minus 400, then shifted by 75. Example: row 3 of a 20-row tag gives 380,
        // which is under the limit of 1500, so the result is 455. Row 18 gives 1805, which is
        // clamped to 1500, so the result is 1575. With no match n2 is 0 and the limit is -400,
        // which gives -325.
        float pos = indexPosition * 95f + 95f;

        float limit = 95f * (n2 / 2) - 400f;

        if (pos > limit)
        {
            pos = limit;
            Debug.Log("RIMIT");
        }

        pos += 325f;
        pos -= 250f;

        achieveList[indexProfile].transform.localPosition = new Vector3(achieveList[indexProfile].transform.localPosition.x, pos, achieveList[indexProfile].transform.localPosition.z);


    }


    private void ShowInvoke()
    {
        dialog.transform.localScale = new Vector3(0f, dialog.transform.localScale.y, dialog.transform.localScale.z);
        iTween.ScaleTo(dialog, iTween.Hash("x", 1, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        dialog.SetActive(true);

    }

    /// <summary>
    /// Closes the dialog. The button sound is throttled through onlineProfileUser.seInterval, which
    /// is reset to 0.2 after the sound plays. The tween then shrinks the width back to 0 over 0.2
    /// seconds.
    /// </summary>
    public void Hide()
    {
        if (onlineProfileUser.seInterval <= 0f)
        {
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
            onlineProfileUser.seInterval = 0.2f;
        }
        iTween.ScaleTo(dialog, iTween.Hash("x", 0, "time", 0.2f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        Frame.SetActive(false);

        // DeleteNewAchieve runs on every close, after Show has drawn the New markers for this
        // opening.
        OnlineUserData.DeleteNewAchieve();
        // Invoke looks up HideInvoke by name, so renaming that method silently stops the close.
        // The 0.3 second delay outlasts the 0.2 second shrink tween.
        Invoke("HideInvoke", 0.3f);
    }

    /// <summary>
    /// Finishes a close: it hides the dialog, re-enables the profile panel and destroys this whole
    /// picker object.
    /// </summary>
    public void HideInvoke()
    {

        dialog.SetActive(false);
        onlineProfile.Interactable(true);
        Destroy(this.gameObject);

    }

    /// <summary>
    /// Receives the global achievement index from a row, stores it in the slot given by StateType
    /// and closes the dialog.
    /// </summary>
    public void ClickList(int index){

        if (StateType == ACHIEVE_TYPE.ACHIEVE1)
        {
            onlineProfileUser.SetAchieve1(index);
        }
        if (StateType == ACHIEVE_TYPE.ACHIEVE2)
        {
            onlineProfileUser.SetAchieve2(index);
        }
        Hide();
    }


    /// <summary>
    /// Shows only the tag list at index and stops inertial scrolling on every list. It raises the
    /// selected tab to y 10 and lowers the others to 0. tagList, scroll and tagObject are walked
    /// with the same index, so they need equal lengths. The chosen list is then filled for the
    /// current slot and tag.
    /// </summary>
    public void ChangeTag(int index)
    {

        for (int i = 0; i < tagList.Length; i++)
        {
            scroll[i].StopMovement();
            if (i == index)
            {
                tagList[i].SetActive(true);
                tagObject[i].transform.localPosition = new Vector3(tagObject[i].transform.localPosition.x, 10f, tagObject[i].transform.localPosition.z);
            }
            else
            {
                tagList[i].SetActive(false);
                tagObject[i].transform.localPosition = new Vector3(tagObject[i].transform.localPosition.x, 0f, tagObject[i].transform.localPosition.z);
            }

        }

        TagType = (TAG_TYPE)index;
        achieveList[index].SetListType(StateType,TagType, onlineProfileUser);
        
    }

}
