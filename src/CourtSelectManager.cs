/*
 * Lets the player pick a court from a paged grid of buttons. Start wires each button to
 * ClickAreaBtn, Init restores the saved court and scrolls to its page, and SelectArea moves a
 * highlight frame onto the chosen button. Update polls the ScrollManager every frame so the page
 * number text and the two arrow buttons follow the scrolling, while the arrow handlers ask it to
 * move. The chosen area is held in befAreaNo and handed to Scene_MultiMenu by ClickDecisionBtn.
 */
using UnityEngine;
using TMPro;

public class CourtSelectManager : MonoBehaviour {

    //シーンオブジェクト
    [Header("シーンオブジェクト"), SerializeField]
    private Scene_MultiMenu sceneMultiMenu;
    //コートセレクトボタンリスト
    [Header("コートセレクトボタンリスト"), SerializeField]
    private TableSelectButton[] selectBtnList = null;
    //選択フレーム
    [Header("選択フレーム"), SerializeField]
    private Transform selectFrameAnchor;
    //現在ページTextMeshPro
    [Header("現在ページTextMeshPro"), SerializeField]
    private TextMeshPro nowPageText;
    //ページ矢印ボタン
    [Header("ページ矢印ボタン"), SerializeField]
    private tk2dButtonController[] pageArrowBtn;

    //スクロールマネージャー
    [Header("スクロールマネージャー"), SerializeField]
    private ScrollManager scrollManager;

    private int nowPageNo = 0;
    /// <summary>
    /// Last selected area; -1 means nothing is chosen yet, so only the first Init reads the saved
    /// setting and later calls keep the choice made in this session.
    /// </summary>
    private int befAreaNo = -1;

    /// <summary>
    /// このシーンが有効かチェック
    /// </summary>
    /// <returns></returns>
    private bool IsActive()
    {
        return sceneMultiMenu.IsActive();
    }

    private void Start()
    {
        //初期化
        for (int i = 0; i < selectBtnList.Length; i++)
        {
            // Each button is given its list index as its area number, so the button order in the
            // inspector must match the area numbering.
            selectBtnList[i].SetData(i, ClickAreaBtn, true);
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update()
    {
        // The page is polled every frame rather than reported by the scroll; nowPageNo starts at
        // 0, so the page text is refreshed here only when the anchor differs from it.
        if(nowPageNo != scrollManager.GetNowAnchorNo())
        {
            nowPageNo = scrollManager.GetNowAnchorNo();
            string pageStr = (nowPageNo + 1).ToString();
            nowPageText.text = pageStr;

            // Only pages 0 and 1 have arrow rules: element 0 is hidden on page 0 and element 1 on
            // page 1, and the other one is shown only while no scroll is running; any other page
            // leaves both arrows as they were.
            if(nowPageNo == 0)
            {
                pageArrowBtn[0].gameObject.SetActive(false);
                if(!scrollManager.GetScrollFlg())
                {
                    pageArrowBtn[1].gameObject.SetActive(true);
                }else
                {
                    pageArrowBtn[1].gameObject.SetActive(false);
                }
            }else if(nowPageNo == 1)
            {
                pageArrowBtn[1].gameObject.SetActive(false);
                if(!scrollManager.GetScrollFlg())
                {
                    pageArrowBtn[0].gameObject.SetActive(true);
                }else
                {
                    pageArrowBtn[0].gameObject.SetActive(false);
                }
            }
        }
        //ページ変更なし時の矢印更新
        else
        {
            // While a scroll is running both arrows are hidden, so neither can be pressed in the
            // middle of a scroll.
            if(scrollManager.GetScrollFlg())
            {
                pageArrowBtn[0].gameObject.SetActive(false);
                pageArrowBtn[1].gameObject.SetActive(false);
            }else
            {
                if (nowPageNo == 0)
                {
                    pageArrowBtn[0].gameObject.SetActive(false);
                    if (!scrollManager.GetScrollFlg())
                    {
                        pageArrowBtn[1].gameObject.SetActive(true);
                    }
                    else
                    {
                        pageArrowBtn[1].gameObject.SetActive(false);
                    }
                }
                else if (nowPageNo == 1)
                {
                    pageArrowBtn[1].gameObject.SetActive(false);
                    if (!scrollManager.GetScrollFlg())
                    {
                        pageArrowBtn[0].gameObject.SetActive(true);
                    }
                    else
                    {
                        pageArrowBtn[0].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Init()
    {
        if(befAreaNo < 0)
        {
            //保存されているコート設定を取得
            befAreaNo = PlayerPrefs.GetInt(Scene_MultiMenu.PREF_SETTING_COURT,0);
        }

        //エリアを仮選択する
        SelectArea(befAreaNo);

        //ページ初期化処理
        nowPageNo = GetPageNoOfArea(befAreaNo);
        // Jumps the scroll straight to the page holding the selected area; for example area 7
        // gives page 1, and the text then shows 2.
        scrollManager.ForcingMove(nowPageNo);
        string pageStr = (nowPageNo + 1).ToString();
        nowPageText.text = pageStr;
    }

    /// <summary>
    /// エリア番号からページ番号を取得する
    /// </summary>
    /// <param name="_areaNo"></param>
    /// <returns></returns>
    private int GetPageNoOfArea(int _areaNo)
    {
        // Six areas per page, so integer division maps areas 0 to 5 to page 0 and areas 6 to 11 to
        // page 1.
        int pageNum = 6;
        return (_areaNo / pageNum);
    }

    /// <summary>
    /// コートセレクトボタンを押した時
    /// </summary>
    /// <param name="_areaNo"></param>
    public void ClickAreaBtn(int _areaNo)
    {
        if (!IsActive()) return;

        if (sceneMultiMenu.isEndScene) return;

        //スクロールがあるならば処理終了
        if (scrollManager.GetScrollFlg() ||
        scrollManager.GetScrollLength() > 5)
        {
            return;
        }

        SelectArea(_areaNo);
		//SEを再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }
    private void SelectArea(int _areaNo)
    {
        befAreaNo = _areaNo;

        //選択フレームを移動
        selectFrameAnchor.transform.parent = selectBtnList[befAreaNo].Button().transform;
        selectFrameAnchor.transform.SetLocalPosition(0, 0, 0);
        selectFrameAnchor.transform.SetLocalScale(1, 1, 1);
    }

    public void ClickLockBtn(int _no)
    {
        // Only plays the button sound while the scene is active; the selection is not changed.
        if (!IsActive()) return;

        if (sceneMultiMenu.isEndScene) return;
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	public void ClickLeftArrowBtn()
	{
        if (!IsActive()) return;

        if (sceneMultiMenu.isEndScene) return;

        //スクロールがあるならば処理終了
        if (scrollManager.GetScrollFlg() ||
        scrollManager.IsDidScrool())
        {
            return;
        }

        //スクロールを動かす
        if (nowPageNo == 1)
        {
            scrollManager.ForcingMove(0);
        }
        else
        {
            scrollManager.ForcingMove(1);
        }

        //SEを再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

	public void ClickRightArrowBtn()
	{
        if (!IsActive()) return;

        if (sceneMultiMenu.isEndScene) return;

        //スクロールがあるならば処理終了
        if (scrollManager.GetScrollFlg() ||
        scrollManager.IsDidScrool())
        {
            return;
        }

        //スクロールを動かす
        if (nowPageNo == 0)
        {
            scrollManager.ForcingMove(1);
        }
        else
        {
            scrollManager.ForcingMove(2);
        }

        //SEを再生
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }
	public void ClickDecisionBtn()
	{
        // Passes the current selection, which is still the restored one if the player pressed no
        // court button.
        sceneMultiMenu.ClickTableSelectButton(befAreaNo);
    }
}
