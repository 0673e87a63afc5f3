/*
 * Represents one area button on the select screen. It reads its area number from its object name
 * and shows a lock while the saved highest reached area is below that number. Unlocked areas not
 * yet recorded as played in PlayerPrefs get a pulsing "new" mark. SetData wires the click to a
 * callback that receives the stored number.
 */
using UnityEngine;

public class AreaSelectButton : MonoBehaviour
{
	public delegate void ButtonCallBack(int _no);

	[SerializeField][Header("イラスト")]
	private tk2dSprite image;

	[SerializeField][Header("フレーム")]
	private tk2dButtonController frame;

	[SerializeField][Header("鍵")]
	private GameObject lockObj;
	private int buttonNo;

    [SerializeField][Header("New")]
    private GameObject NewObj;

	private void OnEnable()
	{
		// The name must be "ButtonArea" followed by an integer; for example "ButtonArea12" gives
		// 12. Any other suffix makes int.Parse throw.
		buttonNo = int.Parse(this.gameObject.name.Substring("ButtonArea".Length));
		// 解放状態の更新
		if(lockObj != null)
		{
			lockObj.SetActive((GameSaveData.GetHighestReachingArea() < buttonNo));
		}
	}

	private ButtonCallBack buttonCallBack = null;

	public void SetData(int _no, ButtonCallBack _buttonCallBack, bool _unlock)
	{
		buttonNo = _no;
		string number = _no.ToString("00");
		// Only numbers below 14 get their own illustration; higher numbers keep the sprite already
		// on the button.
		if(_no < 14)
		{
			image.SetSprite("select_area" + number);
		}

		// The lambda reads the buttonNo field when clicked, so a later OnEnable that re-parses the
		// name changes the number passed to the callback.
		frame.AddClickEvent(() =>
		{
			_buttonCallBack(buttonNo);
		});

		// 解放状態の更新
		lockObj.SetActive(!_unlock);

        // A played flag of 0 (or none saved) marks an unlocked area as new; locked areas never
        // show the mark.
        if (_unlock)
        {
            if(PlayerPrefs.GetInt("AREA_PLAYED" + _no, 0) == 0)
            {
                // まだ遊んでいないエリアは、NEWマークを表示する
                NewObj.SetActive(true);
            }
            else
            {
                NewObj.SetActive(false);
            }
        }
        else
        {
            NewObj.SetActive(false);
        }

        // ずっと動いてるようにする処理
        iTween.ScaleTo(NewObj, iTween.Hash
        (
           "x", 0.9,
           "y", 0.9,
           "time", 0.25f,
           "islocal", true,
           "EaseType", iTween.EaseType.linear,
           "looptype", iTween.LoopType.pingPong
        ));

    }

    /// <summary>
    /// Applies the same new-mark rule as SetData, so the mark can be refreshed without setting up
    /// the click again.
    /// </summary>
    public void SetNew(int _no, bool _unlock)
    {
        if (_unlock)
        {
            if (PlayerPrefs.GetInt("AREA_PLAYED" + _no, 0) == 0)
            {
                // まだ遊んでいないエリアは、NEWマークを表示する
                NewObj.SetActive(true);
            }
            else
            {
                NewObj.SetActive(false);
            }
        }
        else
        {
            NewObj.SetActive(false);
        }
    }
    public void Unlock()
	{
		lockObj.SetActive(false);
	}

	public bool IsUnlock()
	{
		// A button with no lock object always counts as unlocked.
		return lockObj == null || !lockObj.activeSelf;
	}

	public tk2dButtonController Button()
	{
		return frame;
	}
}
