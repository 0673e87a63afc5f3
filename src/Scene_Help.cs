/*
 * Shows a paged help overlay built from sprite sets in English or Japanese, and closes it through
 * the scene manager's layer system. ShowHelp registers CloseHelp as the current layer's close
 * callback, stores the caller's callback and shows page 0; ClickHelp advances one page and closes
 * the help after the last one. CloseHelp hides the overlay, runs the stored callback once and
 * reports completion to the scene manager unless a scene change caused the close.
 */
using UnityEngine;

public class Scene_Help : SingletonCustom<Scene_Help>
{
    public const string DEFINE_FIRST_HELP_TITLE = "DEFINE_FIRST_HELP_TITLE";

    [SerializeField] private Sprite[] helpSpriteJp;
    [SerializeField] private Sprite[] helpSpriteEn;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject mSelectedIcon; //下矢印の親オブジェクト
    [SerializeField] private GameObject[] mSelectedIconList; //下矢印
    [SerializeField] private GameObject mReturnButton;
    [SerializeField] public GameObject mBackGround;

    private int mHelpNo;

    //ヘルプが閉じられた際に呼ばれるコールバック
    private System.Action closeCallBack;

    public void ShowHelp(System.Action _closeCallBack = null, bool _firstPlay = false)
    {
        // With _firstPlay, the help is skipped once the flag is 1 and the callback still runs
        // immediately; the flag is set on every display, so any earlier showing counts.
        if (_firstPlay && PlayerPrefs.GetInt(DEFINE_FIRST_HELP_TITLE, 0) == 1)
        {
            Debug.Log("初回ヘルプ表示ずみ");
            if (_closeCallBack != null) _closeCallBack();
            return;
        }

        PlayerPrefs.SetInt(DEFINE_FIRST_HELP_TITLE, 1);

        //レイヤー登録
        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(CloseHelp);
        closeCallBack = _closeCallBack;

        mHelpNo = 0;

        mReturnButton.SetActive(true);
        mBackGround.SetActive(true);
        mSelectedIcon.SetActive(true);
        spriteRenderer.gameObject.SetActive(true);

        //ヘルプ表示
        if (Define.IsEnglishLanguage() || tk2dLocalizer.isDebug)
        {
            // English sprites are also used when the localizer's debug flag is on; the arrow icon
            // for page 0 is turned on.
            spriteRenderer.sprite = helpSpriteEn[mHelpNo];
            mSelectedIconList[mHelpNo].SetActive(true);
        }
        else
        {
            spriteRenderer.sprite = helpSpriteJp[mHelpNo];
            mSelectedIconList[mHelpNo].SetActive(true);
        }
        AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    }

    public void ClickCloseHelp()
    {
        CloseHelp();
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);
    }
    public void ClickHelp()
    {
        // Icons in mSelectedIconList are indexed like pages, so the list needs at least as many
        // entries as the longer sprite array.
        mSelectedIconList[mHelpNo].SetActive(false);
        mHelpNo++;

        //ヘルプ表示
        if (Define.IsEnglishLanguage() || tk2dLocalizer.isDebug)
        {
            if (mHelpNo <= helpSpriteEn.Length - 1)
            {
                spriteRenderer.sprite = helpSpriteEn[mHelpNo];
                mSelectedIconList[mHelpNo].SetActive(true);
            }
            else
            {
                // Advancing past the last page closes the help; mHelpNo is then one past the end,
                // and CloseHelp clamps it.
                CloseHelp();
            }
        }
        else
        {
            if (mHelpNo <= helpSpriteJp.Length - 1)
            {
                spriteRenderer.sprite = helpSpriteJp[mHelpNo];
                mSelectedIconList[mHelpNo].SetActive(true);
            }
            else
            {
                CloseHelp();
            }
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON, false, 0, 1, 1, 0);
    }

    //ヘルプは表示されるか？
    public bool IsShowHelp()
    {
        return mBackGround.activeSelf;
    }

    public void CloseHelp(SceneManager.LayerCloseType _closeType = SceneManager.LayerCloseType.NORMAL)
    {
        // This guard makes repeated closes do nothing, skipping the callback and CloseComplete,
        // for example when the layer is closed after ClickHelp has already closed the help.
        if (!spriteRenderer.gameObject.activeSelf)
            return;

        spriteRenderer.gameObject.SetActive(false);
        // With 3 pages, mHelpNo can be 3 after the last click; Min clamps it to 2 so the index
        // stays valid.
        mSelectedIconList[Mathf.Min(mHelpNo, mSelectedIconList.Length - 1)].SetActive(false);
        mReturnButton.SetActive(false);
        mBackGround.SetActive(false);
        mSelectedIcon.SetActive(false);

        //動作終了時に呼ばれるコールバック
        if (closeCallBack != null)
        {
            closeCallBack();
            // Cleared after the call so the callback runs once per ShowHelp.
            closeCallBack = null;
        }

        // 広告をゲーム画面の仕様に戻す
        if (SingletonCustom<SceneManager>.Instance.CheckNowScene(SceneManager.SceneType.MAIN_GAME))
        {
            // When the main game scene is current, its rectangle ad and banner are shown again.
            AdManager.Instance.ShowAdMobRectangle(GoogleMobileAds.Api.AdPosition.Bottom);
            AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);
        }

        //シーンを切り替えるタイプの場合は、シーンVの完全チェックを自分で行う
        if (_closeType != SceneManager.LayerCloseType.CHANGE_SCENE)
        {
            // A close caused by a scene change skips CloseComplete here.
            SingletonCustom<SceneManager>.Instance.CloseComplete();
        }

    }
}
