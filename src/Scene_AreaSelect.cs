/*
 * Runs the area select screen. On enable it restarts menu music after the main game, registers its
 * layer-close callback, opens help on the first visit, requests ads and unblocks input. Area taps
 * go through SelectArea, which saves the choice and moves the frame only for unlocked buttons.
 * Update keeps the page label and arrows in step with ScrollManager. Every click handler first
 * checks that this screen owns the current layer and that the scene is not ending. The decision
 * button locks input and waits for the native ad to load before starting the tutorial or the main
 * game.
 */
using UnityEngine;
using TMPro;

public class Scene_AreaSelect : MonoBehaviour
{
    public const string DEFINE_FIRST_HELP_AREASELECT = "DEFINE_FIRST_HELP_AREASELECT";

    [SerializeField][Header("スクロール")]
    private ScrollManager scrollManager;

    [SerializeField][Header("タッチ無効")]
	private GameObject touchBlockObj;

	bool areaCreateFlg;
	/// <summary>
	/// Set once play is decided. While it is true, every click handler except help returns early,
	/// scrolling is disabled and the touch blocker is shown.
	/// </summary>
	bool isEndScene;

    [SerializeField][Header("ヘルプオブジェクト")]
    private GameObject helpObj;

    [SerializeField][Header("ヘルプ背景")]
	private GameObject helpBack;

	[SerializeField][Header("ヘルプページ")]
	private GameObject[] helpPage;

	[SerializeField][Header("エリアセレクトボタンリスト")]
	private AreaSelectButton[] selectBtnList;

	[SerializeField][Header("選択フレーム")]
	private Transform selectFrameAnchor;

	[SerializeField][Header("現在ページTextMeshPro")]
	private TextMeshPro nowPageText;

	[SerializeField][Header("右矢印画像")]
	private GameObject rightArrow;
	[SerializeField][Header("左矢印画像")]
	private GameObject leftArrow;

	/// <summary>
	/// Page last seen from the scroll manager; Update compares it each frame to detect a page
	/// change.
	/// </summary>
	private int nowPageNo;
	private float waitTime = WAIT_TIME;
	private static float WAIT_TIME = 0.4f;

	private void OnEnable()
	{
		// Music restarts only when returning from the main game; coming from other scenes, the
		// current BGM keeps playing.
		if(SingletonCustom<SceneManager>.Instance.CheckPrevScene(SceneManager.SceneType.MAIN_GAME))
		{
			SingletonCustom<AudioManager>.Instance.BgmStop
			(
				AudioManager.BGM_INDEX.MAX_NUM,
				true
			);

			// BGM再生
			SingletonCustom<AudioManager>.Instance.BgmPlay
			(
				AudioManager.BGM_INDEX.MENU,
				true, 	// ループするか
				0.0f,		// 邪魔が入るまで待つか
				GameDataParams.BGM_VOLUME,	// 音量
				1.0f,		// BGMのspeed
				0.0f		// フェードインにかける確認
			);
		}

        // Registers LayerEnd so IsActive can tell whether this screen owns the current layer. It
        // must run before the first-visit help below, because ClickHelpButton checks IsActive.
        OpenLayer();

        helpObj.SetActive(false);
        helpBack.SetActive(false);

        if (PlayerPrefs.GetInt("DEFINE_FIRST_HELP_AREASELECT", 0) == 0)
        {
            // The flag is saved before help is shown, so help opens on its own only on the first
            // visit.
            PlayerPrefs.SetInt("DEFINE_FIRST_HELP_AREASELECT", 1);

            ClickHelpButton();
        }

        // 全画面広告
        AdManager.Instance.ShowFullScreen(0);
        // バナー
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);

        // Clears the end state on every enable, so coming back to this screen re-enables scrolling
        // and hides the touch blocker. Scrolling stays disabled while the help background is shown.
        isEndScene = false;
        scrollManager.SetDisableFlg(isEndScene || helpBack.activeSelf);
        touchBlockObj.SetActive(isEndScene);

    }

    private void OnDisable()
    {
        // アニメーション停止
        iTween.Stop(this.helpObj);
    }

    private void LayerEnd(SceneManager.LayerCloseType _closeType)
    {
        // When the layer is closed, the scene returns to racket select only if no native ad is
        // showing.
        if (AdManager.Instance.IsShowNativeAd(0) == false)
        {
            ReturnScene();
        }
    }

    private void OpenLayer()
    {
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
    }

    private bool IsActive()
    {
        // Compares delegates: true only while LayerEnd is the current layer's close callback. When
        // any other callback is current, clicks on this screen are ignored.
        return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
    }

	// Use this for initialization
	private void Start()
	{
		CalcManager.mCalcVector3.z = 0.0f;

		// エリアの作成
		areaCreateFlg = true;
		// Restores the saved selection. SelectArea divides by 5 to pick the button, so saved area
		// 12 uses button 2.
		int select = GameSaveData.GetSelectArea();

		SelectArea(select);

		// The starting page is the saved area divided by 26 with integer division; for example,
		// area 30 gives page 1.
		nowPageNo = select / 26;
	}

	// Update is called once per frame
	private void Update()
	{
		if(waitTime > 0.0f)
		{
			waitTime -= Time.deltaTime;
		}

		// Runs only when the scroll manager reports a different page. The label shows the page
		// counting from one, so page 0 shows "1".
		if(nowPageNo != scrollManager.GetNowAnchorNo())
		{
			nowPageNo = scrollManager.GetNowAnchorNo();

			int area = nowPageNo + 1;
			string areaStr = area.ToString();
			nowPageText.text = areaStr;

			//　最初と最後の時に矢印をけす
			if(nowPageNo == 0)
			{
				// Only pages 0 and 1 are handled. On page 0 the left arrow is hidden and the right
				// one shown unless scrolling; page 1 is the mirror case.
				leftArrow.gameObject.SetActive(false);
				if(scrollManager.GetScrollFlg() == false)
				{
					rightArrow.gameObject.SetActive(true);
				}
				else
				{
					rightArrow.gameObject.SetActive(false);
				}
			}
			else if(nowPageNo == 1)
			{
				rightArrow.gameObject.SetActive(false);
				if(scrollManager.GetScrollFlg() == false)
				{
					leftArrow.gameObject.SetActive(true);
				}
				else
				{
					leftArrow.gameObject.SetActive(false);
				}
			}
		}
		// スクロール用
		else
		{
			// While scrolling, both arrows are hidden. When scrolling stops, the same page rules
			// are applied again every frame the page stays unchanged.
			if(scrollManager.GetScrollFlg())
			{
				leftArrow.gameObject.SetActive(false);
				rightArrow.gameObject.SetActive(false);
			}
			else
			{
				if(nowPageNo == 0)
				{
					leftArrow.gameObject.SetActive(false);
					if(scrollManager.GetScrollFlg() == false)
					{
						rightArrow.gameObject.SetActive(true);
					}
					else
					{
						rightArrow.gameObject.SetActive(false);
					}
				}
				else if(nowPageNo == 1)
				{
					rightArrow.gameObject.SetActive(false);
					if(scrollManager.GetScrollFlg() == false)
					{
						leftArrow.gameObject.SetActive(true);
					}
					else
					{
						leftArrow.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void ClickTitleButton()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

		SingletonCustom<SceneManager>.Instance.NextScene
		(
			SceneManager.SceneType.TITLE,
			LoadingManager.FADE_TYPE.OUT
		);

        SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
    }

    public void ClickRacketSelectButton()
    {
        if (!IsActive()) return;
        if (isEndScene)
        {
            return;
        }
        SingletonCustom<SceneManager>.Instance.NextScene
        (
            SceneManager.SceneType.RACKET_SELECT,
            LoadingManager.FADE_TYPE.OUT
        );

        SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
    }

    public void ClickAreaButton(int _area_no)
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }
        // Ignores taps that belong to a drag, whether scrolling is still in progress or the scroll
        // has moved more than 5 units.
        if(scrollManager.GetScrollFlg() || scrollManager.GetScrollLength() > 5.0f)
		{
			return;
		}

		SelectArea(_area_no);

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	private void SelectArea(int _area_no)
	{
		// Each button covers five area numbers: areas 0–4 map to button 0 and 5–9 to button 1.
		// selectBtnList must have an entry at _area_no / 5.
		int select = _area_no / 5;

		if(selectBtnList[select].IsUnlock())
		{
			GameSaveData.SetSelectArea(_area_no);
			// The frame is reparented under the button's first child and reset to zero position
			// and unit scale, so it sits on that button and scrolls with it.
			selectFrameAnchor.transform.parent = selectBtnList[select].transform.GetChild(0);
			Transform tern = selectFrameAnchor.transform;
			tern.SetLocalPosition(0.0f, 0.0f, 0.0f);
			tern.SetLocalScale(1.0f, 1.0f, 1.0f);
		}
		else
		{
			// For a locked button nothing is saved; a dialog names the requested area number
			// instead.
			SingletonCustom<DM>.Instance.OpenDialog
			(
				DM.PARAM_LIST.DIALOG_TEXT, "エリア" + _area_no + "まで到達すると" + System.Environment.NewLine + "解放されます"
			);
		}
	}

	/// <summary>
	/// 決定ボタンプッシュ.
	/// </summary>
	public void ClickDecisionButton()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

        // 最初にビデオコンテニューを初期化しておく.
        GameSaveData.SetVideoContinue(0);

        // The native ad is shown, and the scene change waits for StartCallBack, which
        // NativeLoadStart calls once the ad has loaded.
        AdManager.Instance.ShowNativeAd(0, true);

        // 読み込み完了したら画面内容に表示
        AdManager.Instance.NativeLoadStart(StartCallBack);

        // Locks the screen at once, so further taps while the ad loads do nothing.
        isEndScene = true;
        scrollManager.SetDisableFlg(isEndScene);
        touchBlockObj.SetActive(isEndScene);

        SingletonCustom<AudioManager>.Instance.SePlay
        (
            AudioManager.SE_INDEX.BUTTON_COMMON,
            false
        );
    }

    /// <summary>
    /// スタート処理.
    /// </summary>
    private void StartCallBack() {
        // The tutorial flag picks the next scene; both branches use the same out fade and extra
        // arguments.
        if( !GameSaveData.GetTutorial() )
        {
            SingletonCustom<SceneManager>.Instance.NextScene
            (
                SceneManager.SceneType.TUTORIAL,
                LoadingManager.FADE_TYPE.OUT,
                false,
                0.0f
            );
        }
        else
        {
            SingletonCustom<SceneManager>.Instance.NextScene
            (
                SceneManager.SceneType.MAIN_GAME,
                LoadingManager.FADE_TYPE.OUT,
                false,
                0.0f
            );
        }

        if (SingletonCustom<AudioManager>.Instance != null)
        {
            SingletonCustom<AudioManager>.Instance.SePlay
            (
                AudioManager.SE_INDEX.BUTTON_COMMON,
                false,
                0.0f,
                1.0f,
                1.0f,
                0.0f
            );
        }
        // Deactivating this object triggers OnDisable, which stops any help tween still running.
        gameObject.SetActive(false);
    }

    //終了ボタンでレイヤー閉じれない場合は、この関数を直接呼ぶ.
    private void ReturnScene() {
         // Sends the player to racket select, as the return button does, but without the button
         // sound or the active-layer and end-scene checks.
         SingletonCustom<SceneManager>.Instance.NextScene
        (
            SceneManager.SceneType.RACKET_SELECT,
            LoadingManager.FADE_TYPE.OUT
        );
    }

    public void ClickLockButton (int _no)
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	public void ClickStartButton ()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	public void ClickReturnButton ()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

		SingletonCustom<SceneManager>.Instance.NextScene
		(
			SceneManager.SceneType.RACKET_SELECT,
			LoadingManager.FADE_TYPE.OUT
		);

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	public void ClickRightArrow()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

        // The target page is the current one plus one and is passed to ForcingMove unclamped; the
        // left arrow does the same with minus one.
        scrollManager.ForcingMove(scrollManager.GetNowAnchorNo() + 1);

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	public void ClickLeftArrow()
	{
		if(!IsActive()) return;
        if(isEndScene)
        {
            return;
        }

        scrollManager.ForcingMove(scrollManager.GetNowAnchorNo() - 1);

		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
	}

	public void ClickHelpButton()
	{
		if(!IsActive()) return;

		// Scales the panel up to 100 with an overshoot ease, disables scrolling and always starts
		// at the first help page.
		CancelInvoke("CompleteHelpClose");
		helpObj.SetActive(true);
        iTween.ScaleTo(helpObj, iTween.Hash
		(
			   "x", 100.0f,
			   "y", 100.0f,
			   "time", 0.5f,
			   "easetype", iTween.EaseType.easeOutBack
		));
        helpBack.SetActive(true);
        scrollManager.SetDisableFlg(true);

        helpPage[0].SetActive(true);
        for(int ii = 1; ii < helpPage.Length; ii++)
        {
            helpPage[ii].SetActive(false);
        }

        SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);
    }

	public void ClickCloseHelpButton()
	{
		SingletonCustom<AudioManager>.Instance.SePlay
		(
			AudioManager.SE_INDEX.BUTTON_COMMON,
			false
		);

		// Works as a next-page button until the last page. It finds the visible page, shows the
		// one after it and returns. Only when the last page is visible does it fall through and
		// close. For example, with three pages and page 1 visible, one tap shows page 2 and the
		// next tap closes help.
		for(int ii = 0; ii < helpPage.Length-1; ii++)
		{
			if(helpPage[ii].activeSelf)
			{
				helpPage[ii].SetActive(false);
				helpPage[ii+1].SetActive(true);
				return ;
			}
		}

		helpBack.SetActive(false);
        scrollManager.SetDisableFlg(false);
        // Shrinks the panel to zero over 0.5 seconds and deactivates it after the same delay, so
        // the tween finishes before the object is hidden.
        iTween.ScaleTo(helpObj, iTween.Hash
		(
			"x", 0.0f,
			"y", 0.0f,
			"time", 0.5f
		));
        Invoke("CompleteHelpClose", 0.5f);
	}

    public void CompleteHelpClose()
    {
        helpObj.SetActive(false);
    }

	public void DebugAreaOpen()
	{
		// Sets the reached area to 100 and reloads this scene, so every button numbered up to 100
		// finds itself unlocked in OnEnable.
		GameSaveData.SetHighestReachingArea(100);
		SingletonCustom<SceneManager>.Instance.NextScene
		(
			SceneManager.SceneType.AREA_SELECT,
			LoadingManager.FADE_TYPE.OUT
		);
	}
}
