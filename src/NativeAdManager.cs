/*
 * Runs a loading screen that also carries a native ad. LoadStart arms a timer with a random 3–5 s
 * duration and a random gauge curve. Update advances it in unscaled time, animating the gauge, and
 * on completion brings in a pulsing start button whose ClickStart invokes the stored callback.
 * Show resets the visuals before toggling the object. The ad image and ad button are wired either
 * to open a store URL or to a delayed click event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class NativeAdManager : MonoBehaviour
{
    /// <summary>
    /// Static flag that ClickStart clears.
    /// </summary>
    public static bool isReservation;

    [Header("タイトル")]
    public Text adTitle;
    [Header("説明")]
    public Text adDescription;
    [Header("画像")]
    public RawImage adTex;

    //表示時間
    private float LOAD_TIME;

    [SerializeField, Header("ゲージ画像")]
    public Image gaugeTex;

    private float loadTime;
    private bool isLoad = false;

    private System.Action callBack = null;

    [SerializeField]
    private List<AnimationCurve> animetionCarve = new List<AnimationCurve>();
    private int animetionCarveNo = 0;

    [Header("広告ボタン")]
    public Image adButton;

    [SerializeField, Header("スタートボタン")]
    private Image startButton;

    [SerializeField, Header("スタートボタンロード中")]
    private Image startButtonUnload;

    [SerializeField, Header("ロードテキスト(読込中)")]
    private Image loadingTextNow;

    [SerializeField, Header("ロードテキスト(読込完了)")]
    private Image loadingTextEnd;

    [SerializeField, Header("Tipsマネージャー")]
    private TipsManager tipsManager;

    void Update()
    {
        if(isLoad == true)
        {
            // Unscaled time keeps the timer running while Time.timeScale is zero.
            loadTime += Time.unscaledDeltaTime;

            if (loadTime >= LOAD_TIME)
            {
                // Clamping and clearing isLoad apply the finished state once and stop further
                // updates.
                loadTime = LOAD_TIME;
                isLoad = false;
                
                if(startButton != null)
                {
                    // The start button then pulses between full and 0.9 scale, every 0.5 s each
                    // way, until stopped.
                    startButton.gameObject.SetActive(true);
                    startButtonUnload.gameObject.SetActive(false);
                    //拡縮
                    iTween.ScaleTo(startButton.gameObject, iTween.Hash("x", 0.9, "y", 0.9, "time", 0.5f, "islocal", true, "EaseType", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong));
                }

                if(loadingTextNow != null)
                {
                    loadingTextNow.gameObject.SetActive(false);
                }

                if(loadingTextEnd != null)
                {
                    loadingTextEnd.gameObject.SetActive(true);
                }

                //ゲージ
                if (gaugeTex != null)
                {
                    gaugeTex.fillAmount = 1;
                }
            }
            else
            {
                
                // If the button is still active while loading, it is hidden, its scale tween
                // stopped and its scale restored to 1, so a later pulse starts from full size.
                if(startButton.gameObject.activeSelf == true)
                {
                    startButton.gameObject.SetActive(false);
                    startButtonUnload.gameObject.SetActive(true);
                    iTween.Stop(startButton.gameObject, "scale");
                    //念のためスケール１にする
                    startButton.transform.localScale = Vector3.one;
                }

                loadingTextEnd.gameObject.SetActive(false);
                loadingTextNow.gameObject.SetActive(true);

                //ゲージ
                if (gaugeTex != null)
                {
                    // The 0..1 progress ratio is shaped by the chosen curve; at 2 s of a 4 s load
                    // the curve is evaluated at 0.5.
                    gaugeTex.fillAmount =
                        animetionCarve[animetionCarveNo].Evaluate(loadTime / LOAD_TIME);
                }
            }
        }
    }

	public void ClickClose()
	{
        this.Show(false);
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON , false , 0f , 1f , 1f , 0f );
	}

    /// <summary>
    /// 開始（読み込み開始）
    /// </summary>
    /// <param name="_callBack"></param>
    public void LoadStart(System.Action _callBack = null)
    {
        this.callBack = _callBack;

        this.loadTime = 0f;
        isLoad = true;
        // Float Random.Range includes both ends, so the duration lies from 3 to 5 s. The int
        // overload below excludes the count, giving a valid curve index when the list is
        // non-empty.
        LOAD_TIME = Random.Range(
            3f,
            5f);

        animetionCarveNo = Random.Range(
            0,
            animetionCarve.Count);
    }

    /// <summary>
    /// ダイアログ表示
    /// </summary>
    public void Show(bool _flg = true)
    {
        if (gaugeTex != null)
        {
            gaugeTex.fillAmount = 0f;
        }

        if (startButton != null)
        {
            startButton.gameObject.SetActive(false);
        }
        if (startButtonUnload != null)
        {
            startButtonUnload.gameObject.SetActive(true);
        }

        if(loadingTextNow != null)
        {
            loadingTextNow.gameObject.SetActive(true);
        }
        if(loadingTextEnd != null)
        {
            loadingTextEnd.gameObject.SetActive(false);
        }

        if(tipsManager != null)
        {
            tipsManager.ChangeTips();
        }

        // Visuals are reset before activation, and the banner call receives the opposite of _flg.
        gameObject.SetActive(_flg);
        // nativeObj is activated on every call, including when hiding.
        SetNativeObjActive( true );
        AdManager.Instance.ShowBanner( AdManager.BANNER_POS.BOTTOM , !_flg );
    }

    [SerializeField, Header("ネイティブオブジェクト")]
    private GameObject nativeObj = null;

    public void SetNativeObjActive( bool _isActive )
    {
        if ( nativeObj != null )
        {
                nativeObj.SetActive( _isActive );
        }   
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    public void ClickStart()
    {
        // Ignored until Update finishes the load and activates the start button.
        if(startButton.gameObject.activeSelf == false) return;

        //インステVS
        AdManager.Instance.ShowNativeAd( 0 , false , true );
        NativeAdManager.isReservation = false;

        if ( callBack != null )
        {
            callBack();
        }
    }

    // タップのたびに動かないように
    public void ClickCheck() { StartCoroutine(_ClickCheck()); }
    private IEnumerator _ClickCheck()
    {
        // Each tap starts its own coroutine, which fires the stored event after 0.4 s.
        yield return new WaitForSeconds(.4f);
        if( adClickEvent != null) adClickEvent();
    }

    private System.Action adClickEvent;

    public void SetAdClickEvent( System.Action _event )
    {
        this.adClickEvent = _event;
        // Listeners are cleared first, so repeated calls leave a single handler on the button.
        if(adButton != null) adButton.GetComponent<Button>().onClick.RemoveAllListeners();
        if(adButton != null) adButton.GetComponent<Button>().onClick.AddListener( () => { ClickCheck(); } );
    }

    private string houseAdUrl;          //遷移先URL

    public void SetHouseAdClickListener( HouseAdManager.AppData _data )
    {
        // The listeners read this field at click time, so the latest URL is used. Registering them
        // replaces any handler SetAdClickEvent put on adButton.
        houseAdUrl = _data.GetUrl();
        if(adTex != null) adTex.GetComponent<Button>().onClick.RemoveAllListeners();
        if(adTex != null) adTex.GetComponent<Button>().onClick.AddListener(()=>{ Application.OpenURL(houseAdUrl); });

        if(adButton != null) adButton.GetComponent<Button>().onClick.RemoveAllListeners();
        if(adButton != null) adButton.GetComponent<Button>().onClick.AddListener(()=>{ Application.OpenURL(houseAdUrl); });
    }
}
