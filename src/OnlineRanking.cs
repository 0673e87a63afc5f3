/*
 * Drives the ranking screen. Show slides its panels in from off-screen, clears the three pie
 * charts and, after 0.5 s, fetches profile rankings into the address, club and subject charts. The
 * daily ranking is fetched on request and shown in a spawned OnlineDailyRanking. Fetches go
 * through the NiftyNetwork singleton and are skipped while it reports an access in progress or
 * while updateInterval is still above zero. Each fetch opens the access dialog, and its callback
 * hides it. Hide slides the panels back out and deactivates the frame after the given delay.
 */
using UnityEngine;

public class OnlineRanking : MonoBehaviour
{

    [SerializeField]
    private Scene_Online sceneOnline;
    [SerializeField]
    private GameObject Frame;
    [SerializeField]
    private OnlineChart addressChart;
    [SerializeField]
    private OnlineChart clubChart;
    [SerializeField]
    private OnlineChart subjectChart;
    [SerializeField]
    private GameObject textFrame;
    [SerializeField]
    private GameObject addressFrame;
    [SerializeField]
    private GameObject clubFrame;
    [SerializeField]
    private GameObject subjectFrame;
    [SerializeField]
    private GameObject buttonFrame;
    [SerializeField]
    private OnlineDailyRanking DailyRanking;
    /// <summary>
    /// The spawned daily view; DailyRanking is the prefab it is copied from.
    /// </summary>
    private OnlineDailyRanking onlineDailyRanking;

    /// <summary>
    /// Sent with the daily request to pick which day to fetch; ClickGetDairyRanking sets it back to
    /// true.
    /// </summary>
    public bool toDayFlg = true;
    private bool dailyAccess;
    [SerializeField]
    private GameObject dailyParent;
	
	[SerializeField]
	private GameObject privacyPolicyButton;

    /// <summary>
    /// Cooldown in seconds that blocks fetches; it starts at 1 and is set to 1.5 after each
    /// successful profile fetch.
    /// </summary>
    private float updateInterval = 1f;
    public Color[] RankingColor;

    // Update is called once per frame
    void Update ()
    {
        // Counts down and then pins the value at zero.
        if(0f < updateInterval)
        {
            updateInterval -= Time.deltaTime;
        } else
        {
            updateInterval = 0f;
        }
    }

    private void ClickSetRanking()
    {
    }

    private void ClickGetRanking()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);

        if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }

        // Presses during the cooldown are ignored, though the click sound has already played.
        if (0f < updateInterval)
        {
            return;
        }

        GetRanking();
    }

    public void ClickGetDairyRanking()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);
        toDayFlg = true;
        GetDairyRanking();
    }

    public void GetDairyRanking()
    {
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }

        if (0f < updateInterval)
        {
            return;
        }

        // Any earlier daily view is told to hide before the new request goes out.
        if (onlineDailyRanking != null)
        {
            onlineDailyRanking.Hide();
        }
        // The first result only serves as a success check. On success, the same request is sent
        // again, and the second result is the one displayed.
        SingletonCustom<NiftyNetwork>.Instance.CallGetDailyRanking(toDayFlg, delegate (NiftyNetwork.ReturnData _data)
        {
            if (_data.result == NiftyNetwork.RESULT_VALUE.NG)
            {
                sceneOnline.accessDialog.Hide();
                sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
                return;
            }

            SingletonCustom<NiftyNetwork>.Instance.CallGetDailyRanking(toDayFlg, delegate (NiftyNetwork.ReturnData _dailyRankData) {

                // The access dialog closes before the result is checked, so it closes on both
                // paths.
                sceneOnline.accessDialog.Hide();
                if (_dailyRankData.result == NiftyNetwork.RESULT_VALUE.NG)
                {
                    sceneOnline.accessDialog.Hide();
                    sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
                    return;
                }
                dailyAccess = true;
                onlineDailyRanking = Instantiate(DailyRanking, default(Vector3), default(Quaternion), dailyParent.transform);
                onlineDailyRanking.transform.localPosition = Vector3.zero;
                onlineDailyRanking.onlineRanking = GetComponent<OnlineRanking>();
                onlineDailyRanking.Show(toDayFlg, _dailyRankData.dailyRanking.rankArray);

            });
        });

        // Shown after the request is issued; each callback path hides it.
        sceneOnline.accessDialog.Show(false);
    }

    private void GetRanking()
    {

        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }
        
        SingletonCustom<NiftyNetwork>.Instance.CallGetProfileRanking(delegate (NiftyNetwork.ReturnData _data)
        {

            sceneOnline.accessDialog.Hide();
            if (_data.result == NiftyNetwork.RESULT_VALUE.NG)
            {
                sceneOnline.accessDialog.Hide();
                sceneOnline.accessFailedDialog.Show(OnlineAccessFailedDialog.FAILED_TYPE.NONE);
                // A failed profile fetch also leaves the ranking screen for main.
                sceneOnline.ToMain();
                return;
            }
            addressChart.Show(NiftyNetwork.RANKING_KIND.ADDRESS, _data.profileRanking);
            clubChart.Show(NiftyNetwork.RANKING_KIND.CLUB, _data.profileRanking);
            subjectChart.Show(NiftyNetwork.RANKING_KIND.SUBJECT, _data.profileRanking);
            // Blocks further fetches for 1.5 s.
            updateInterval = 1.5f;

            // The help dialog appears only the first time, and the PlayerPrefs flag records that
            // it has been shown.
            if (PlayerPrefs.GetInt("DEFINE_FIRST_HELP_RANKING", 0) == 0)
            {
                sceneOnline.helpDialog.Show(OnlineHelpDialog.DIALOG_TYPE.HELP_RANKING);
                PlayerPrefs.SetInt("DEFINE_FIRST_HELP_RANKING", 1);
            }
        });
        sceneOnline.accessDialog.Show(false);
    }

    private void ClickReturn()
    {
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON,false);

        if(SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }

        // Goes back to main unless DEFINE_OPEN_RANKING is nonzero, in which case it goes to the
        // title.
        if (PlayerPrefs.GetInt("DEFINE_OPEN_RANKING", 0) == 0)
        {
            sceneOnline.ToMain();
        } else
        {
            sceneOnline.ToTitle();
        }
    }

    public void Show()
    {
        Frame.SetActive(true);
        ShowInit();
        DeletePieChart();
        // The charts are cleared at once, while the slide-in and the fetch wait 0.5 s.
        Invoke("ShowInvoke", 0.5f);
        // The previous state is saved before switching to RANKING.
        sceneOnline.StateTypeBefore = sceneOnline.StateType;
        sceneOnline.StateType = Scene_Online.STATE_TYPE.RANKING;
    }

    private void ShowInit()
    {
        // Start positions: the top panels at y 600, the charts at -1000, the buttons at -300, and
        // the privacy button 600 above its resting y of 508.9. ShowInvoke moves them home, and
        // Hide moves them back here.
        textFrame.transform.localPosition = new Vector3(0, 600, textFrame.transform.localPosition.z);
        addressFrame.transform.localPosition = new Vector3(0, 600, addressFrame.transform.localPosition.z);

        clubFrame.transform.localPosition = new Vector3(0, -1000, clubFrame.transform.localPosition.z);
        subjectFrame.transform.localPosition = new Vector3(0, -1000, subjectFrame.transform.localPosition.z);

        buttonFrame.transform.localPosition = new Vector3(0, -300, buttonFrame.transform.localPosition.z);

        privacyPolicyButton.transform.localPosition = new Vector3(258.8f, 1108.9f, textFrame.transform.localPosition.z);
    }

    private void ShowInvoke()
    {
        iTween.MoveTo(textFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(addressFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(clubFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(subjectFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(privacyPolicyButton, iTween.Hash("x", 258.8f, "y", 508.9f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        GetRanking();
    }

    /// <summary>
    /// If time is under 0.4 s, the frame turns off before the slide-out tweens finish.
    /// </summary>
    public void Hide(float time)
    {
        iTween.MoveTo(textFrame, iTween.Hash("x", 0, "y", 600, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(addressFrame, iTween.Hash("x", 0, "y", 600, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        iTween.MoveTo(clubFrame, iTween.Hash("x", 0, "y", -1000, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(subjectFrame, iTween.Hash("x", 0, "y", -1000, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", -300, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        iTween.MoveTo(privacyPolicyButton, iTween.Hash("x", 258.8f, "y", 1108.9f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));

        Invoke("HideInvoke", time);
    }

    private void HideInvoke()
    {
        Frame.SetActive(false);
    }

    private void DeletePieChart()
    {
        addressChart.Delete();
        clubChart.Delete();
        subjectChart.Delete();
    }
	
	public void ClickPrivacyPolicy()
	{
		// Plays the click sound, then opens the agreement page unless a network access is in
		// progress.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false);

		if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
		{
			return;
		}

		Application.OpenURL("https://mb.api.cloud.nifty.com/2013-09-01/applications/YOUR_APPLICATION_ID/publicFiles/agreement_all.html");
	}

    public bool IsActive()
    {
        return Frame.activeSelf;
    }

    /// <summary>
    /// True whenever dailyParent has any child, so it counts every spawned daily view until that
    /// view is removed.
    /// </summary>
    public bool IsActiveDailyRanking()
    {
        if(dailyParent.transform.childCount == 0)
        {
            return false;
        } else
        {
            return true;
        }

    }

    public void CloseDailyRanking()
    {
        if (onlineDailyRanking != null)
        {
            onlineDailyRanking.Hide();
        }

    }


}
