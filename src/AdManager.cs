/*
 * Coordinates several ad SDKs from one scene-persistent singleton. Awake copies the per-platform
 * IDs, samples network reachability once and makes any second instance destroy its GameObject.
 * Start registers i-mobile spots, hooks maio and Tapjoy events, initializes AppLovin, AdMob and
 * Unity Ads, and sets isAdInit; IsAdActive combines that flag with reachability to gate most
 * public calls. PlayVideoAds tries rewarded-video providers in a fixed order. Results from maio,
 * AppLovin and Unity Ads flow into CompleteVideoAd, which starts the replay cooldown on success
 * and fires the caller's callback once. Native slots fall back between i-mobile data, AdMob
 * rectangles and house ads, and Tapjoy balances are paid to a delegate and then spent.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using TapjoyUnity;
using System;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using System.Collections.Generic;

public class AdManager : MonoBehaviour
{

    /// <summary>
    /// Set to true only at the end of Start, and only when Awake found the network reachable. It is
    /// one half of IsAdActive, so when it stays false nearly every show, play and availability call
    /// below returns immediately.
    /// </summary>
    private bool isAdInit             = false; // 広告表示アプリか

    #region InviteMedia 

    //--- ここから要設定 --------------------------------
    // iPhone用のmediaidを設定
    private string IM_MEDIA_ID = "";
    /// <summary>
    /// The private i-mobile ID fields start with initializer values and are overwritten in Awake by
    /// SetID from the _ANDROID or _iOS inspector fields. Start reads them afterwards, so change the
    /// public per-platform fields rather than these initializers.
    /// </summary>
    private string IM_INTERSTITIAL_ID_0 = "";
    /// <summary>
    /// Public and shared by both platforms; it is passed as the first argument to every i-mobile
    /// register call in Start.
    /// </summary>
    public string IM_PUBLISHER_ID = "YOUR_PUBLISHER_ID";
    /// <summary>
    /// Holds the view ID returned by the first banner show call in ShowImBanner. After
    /// isBannerTopInit is set, later calls pass this ID to setVisibility instead of creating
    /// another banner, so the initial value is only a placeholder until then.
    /// </summary>
    private int imBannerViewIdTop = 1;
    private int imBannerViewIdBottom = 1;

    /// <summary>
    /// 広告表示位置［横］.
    /// アライメント指定は[IPHONE]のみ有効です。
    /// </summary>
    private IMobileSdkAdsUnityPlugin.AdAlignPosition[] IM_VIEW_POS_H =
        { 
            IMobileSdkAdsUnityPlugin.AdAlignPosition.LEFT,
            IMobileSdkAdsUnityPlugin.AdAlignPosition.CENTER,
            IMobileSdkAdsUnityPlugin.AdAlignPosition.RIGHT
        };

    /// <summary>
    /// フルスクリーン広告のみ有効な遷移後の広告IDを設定してください.
    /// </summary>
    private string IM_INTERSTITIAL_ID_1 = null;
    private string IM_FULLSCREEN_ID_0    = "";  // フルスクリーン広告を使う場合のID1
    private string IM_FULLSCREEN_ID_1    = ""; // フルスクリーンを使う場合のID2　※通常は使わない

    // バナー広告を使う場合のID
    private string IM_BANNER_TOP_ID         = "";
    private string IM_BANNER_BOTTOM_ID      = "";
    /// <summary>
    /// Index into IM_VIEW_POS_H, where 0 is LEFT, 1 is CENTER and 2 is RIGHT. It must stay within 0
    /// to 2, because ShowImBanner uses it directly as an array index and any other value throws.
    /// </summary>
    private int IM_BANNER_POS_H_TOP         = 0;
    private int IM_BANNER_POS_H_BOTTOM      = 0;

    // テキストポップアップ広告を使う場合のID
    private string IM_TEXTPOPUP_ID = null;

    // ネイティブ広告を使う場合のID
    private string IM_NATIVE_ID_0 = "";
    private string IM_NATIVE_ID_1 = "";
    private string IM_NATIVE_ID_2 = "";

    //ビデオ広告を使うかのフラグ
    private string VIDEO_AD_FLG = "MOVIE_AD_FLG";
    /// <summary>
    /// PlayerPrefs keys. VIDEO_AD_FLG holds 1 after a successful rewarded video, and
    /// VIDEO_AD_SAVE_TIME holds that moment as DateTime.ToBinary text. CompleteVideoAd writes both
    /// together, and IsCanPlayElapsedTime reads both.
    /// </summary>
    private string VIDEO_AD_SAVE_TIME = "MOVIE_AD_SAVE_TIME";
    /// <summary>
    /// Cooldown in seconds after a successful rewarded video. Example: a success stored 45 seconds
    /// ago gives 45 &lt; 60, so a non-limitless play is refused; after 60 seconds or more the flag
    /// is cleared and playback is allowed again.
    /// </summary>
    private double VIDEO_TIME_SPAN = 60;

    /// <summary>
    /// Inspector-set IDs. SetID copies this _ANDROID set into the private fields only when running
    /// on Android; on every other platform, including the editor, it copies the _iOS set below.
    /// </summary>
    public string IM_MEDIA_ID_ANDROID;
    public string IM_INTERSTITIAL_ID_0_ANDROID;
    public string IM_INTERSTITIAL_ID_1_ANDROID;
    public string IM_FULLSCREEN_ID_0_ANDROID;
    public string IM_FULLSCREEN_ID_1_ANDROID;
    public string IM_BANNER_TOP_ID_ANDROID;
    public string IM_BANNER_BOTTOM_ID_ANDROID;
    public int IM_BANNER_POS_H_TOP_ANDROID;
    public int IM_BANNER_POS_H_BOTTOM_ANDROID;
    public string IM_TEXTPOPUP_ID_ANDROID;
    public string IM_NATIVE_ID_0_ANDROID;
    public string IM_NATIVE_ID_1_ANDROID;
    public string IM_NATIVE_ID_2_ANDROID;

    public string IM_MEDIA_ID_iOS;
    public string IM_INTERSTITIAL_ID_0_iOS;
    public string IM_INTERSTITIAL_ID_1_iOS;
    public string IM_FULLSCREEN_ID_0_iOS;
    public string IM_FULLSCREEN_ID_1_iOS;
    public string IM_BANNER_TOP_ID_iOS;
    public string IM_BANNER_BOTTOM_ID_iOS;
    public int IM_BANNER_POS_H_TOP_iOS;
    public int IM_BANNER_POS_H_BOTTOM_iOS;
    public string IM_TEXTPOPUP_ID_iOS;
    public string IM_NATIVE_ID_0_iOS;
    public string IM_NATIVE_ID_1_iOS;
    public string IM_NATIVE_ID_2_iOS;
    /// <summary>
    /// Becomes true on the first show request to ShowImBanner, which then re-runs itself after one
    /// second. From then on, requests go straight to the per-position create-or-toggle logic.
    /// </summary>
    private bool imShowBanner = false; // バナーを表示しているか
    private bool isShowTextPopUp = false; // ポッポアップを表示しているか

    /// <summary>
    /// Inspector-wired state for native slots 0, 1 and 2. The slot number passed to ShowNativeAd,
    /// RequestNativeAd, IsShowNativeAd and IsLoadNativeAd selects one of these fields. Those
    /// methods dereference adObj without a null check, so it has to be assigned.
    /// </summary>
    public NATIVE_AD_PARAM imNativeAdParam_0;
    public NATIVE_AD_PARAM imNativeAdParam_1;
    public NATIVE_AD_PARAM imNativeAdParam_2;

    /// <summary>
    /// Set after the first real show of each i-mobile banner position. Afterwards ShowImBanner only
    /// toggles visibility on the stored view ID for that position.
    /// </summary>
    private bool isBannerTopInit = false;
    private bool isBannerBottomInit = false;

    #endregion InviteMedia

    #region 動画報酬設定

    public const int POINT_VIDEO_AD = 100;

    //報酬完了判定
    public delegate void CompleteVideoAdCallBack( bool _success );
    /// <summary>
    /// Only one callback is pending at a time. PlayVideoAds and SetCompleteVideoAdCallBack replace
    /// it, and CompleteVideoAd invokes it once and then clears it. A later result that arrives
    /// without a new request therefore calls nothing.
    /// </summary>
    private CompleteVideoAdCallBack completeVideoAdCallBack = null;

    /// <summary>
    /// maio関連のID管理
    /// </summary>
    private string MAIO_ID = "";
    /// <summary>
    /// Copied into MAIO_ID by SetID for the running platform; that value is passed to Maio.Start in
    /// Start.
    /// </summary>
    public string MAIO_ID_ANDROID;
    public string MAIO_ID_iOS;
    public bool MAIO_TEST_MODE;

    /// <summary>
    /// UnityAdsのIDはUnityAdsのAdmin　サイトから
    /// </summary>
    public string UNITYADS_ID_ANDROID;
    public string UNITYADS_ID_IOS;

    /// <summary>
    /// Tapjoyの接続完了フラグ
    /// </summary>
    private bool tapjoyConnected = false;

    /// <summary>
    /// 【Tapjoy】 TapjoyUnityのスクリプトで帰ってくる情報の場所
    /// </summary>
    private TJPlacement tapjoyOfferWall;

    //ポイント付与メソッドのdelegate
    public delegate void TapjoyCallMethod( int _point );

    //オファーウォール用のメソッド
    private string TAPJOY_OFFERWALL_PLACEMENT_NAME = "OfferWall";

    //Tapjoyのメソッド使用用フラグ
    private TapjoyCallMethod tapjoyCallMethod = null;

    //Tapjoyのポイント獲得レスポンスが帰って来るまで待つフラグ
    private bool taojoyRewardPointRequestWait = false;

    // ネットワークが可能かの判定
    private bool IsCanNetwork = true;

    #region Unity ADS
    public string UNITY_ADS_ID;
    public bool UNITY_ADS_TEST;
    #endregion

    #endregion

    #region

    /// <summary>
    /// Filled with a random house ad and shown by ShowAppQuitDialog, which calls it without a null
    /// check, so it must be assigned in the inspector.
    /// </summary>
    public AppQuitDialog appQuitDialog;
    /// <summary>
    /// AppLovinのメソッド設定
    /// </summary>
    private AppLovin myApplovin;
    /// <summary>
    /// Returns the instance kept by Awake. It is null until the first AdManager's Awake runs, and a
    /// duplicate never replaces it.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    #region "AdMob"
    /// <summary>
    /// AdMobのメソッド設定
    /// </summary>
    private BannerView adMobBannerView;
    /// <summary>
    /// Unit ID read by AdMobRequestBanner each time it rebuilds the bottom banner.
    /// </summary>
    public string FDP_UNIT_ID_ANDROID;
    public string FDP_UNIT_ID_IOS;

    /// <summary>
    /// Recreated and reloaded by ShowAdMobInterstitial whenever it is not loaded, so a failed load
    /// is retried on the next call to that method.
    /// </summary>
    private InterstitialAd adMobInterstitialAd;
    public string DFP_UNIT_INST_ID_ANDROID;
    public string DFP_UNIT_INST_ID_IOS;

    /// <summary>
    /// Medium rectangle shown at the top of the screen. The loaded flag becomes true in its
    /// OnAdLoaded handler, and the show flag records what ShowAdMobRectangle and HideAdMobRectangle
    /// last did; both methods check these flags to skip repeated calls.
    /// </summary>
    private BannerView adMobRectangleViewTop;
    private bool isLoadedAdMobRectangleViewTop;
    private bool isShowAdMobRectangleViewTop;

    public string DFP_UNIT_REC_TOP_ID_ANDROID;
    public string DFP_UNIT_REC_TOP_ID_IOS;

    /// <summary>
    /// Bottom counterpart of the top rectangle, with the same loaded and shown flags and the same
    /// rules.
    /// </summary>
    private BannerView adMobRectangleViewBottom;
    private bool isLoadedAdMobRectangleViewBottom;
    private bool isShowAdMobRectangleViewBottom;

    public string DFP_UNIT_REC_BOTTOM_ID_ANDROID;
    public string DFP_UNIT_REC_BOTTOM_ID_IOS;

    private BannerView adMobRectangleViewLoad;
    public string DFP_UNIT_REC_LOAD_ID_ANDROID;
    public string DFP_UNIT_REC_LOAD_ID_IOS;
    #endregion

    #region "共通"
    /// <summary>
    /// True from the moment PlayVideoAds hands off to a provider until CompleteVideoAd runs.
    /// _CheckCompVIdeoAd treats it being still true one second after the app resumes as an
    /// interrupted view.
    /// </summary>
    private bool isPlayVideoAds = false;
    /// <summary>
    /// Holds maio's skipped flag from the finished event. It is reset when an ad starts and read
    /// when the ad closes to decide the reported result.
    /// </summary>
    private bool isSkip = false;

    static AdManager instance = null;
    #endregion

    /// <summary>
    /// ShowBanner sends BOTTOM to the AdMob banner and every other value to ShowImBanner. That
    /// method only acts on TOP and BOTTOM, so MIDDLE changes nothing there except triggering the
    /// first-call delay.
    /// </summary>
    public enum BANNER_POS
    {
        BOTTOM,
        MIDDLE,
        TOP,
    };

    /// <summary>
    /// Per-slot native ad state, serializable so adObj can be wired in the inspector. Because it is
    /// a struct stored in fields, updates must go through the field itself, as the request
    /// callbacks do with imNativeAdParam_n.
    /// </summary>
    [System.Serializable]
    public struct NATIVE_AD_PARAM
    {
        public NativeAdManager adObj; // 親Object
        public bool isAdInit; // 広告が初期化できたか
        public IMobileNativeAdObject adData; // 広告データ
        public System.Action<IMobileNativeAdObject[]> imAdCallBack; // 初期化完了通知
        public bool isAdRequest; // 広告をリクエストしたか
    }

    /// <summary>
    /// SetID runs first so the private IDs are filled before Start reads them. Reachability is
    /// checked only here, so a connection that appears later does not enable ads for this instance.
    /// </summary>
    void Awake()
    {
        SetID();

        switch (Application.internetReachability)
        {
            case NetworkReachability.NotReachable:
                // ネットワークに到達不可
                Debug.Log("ネットワークには到達不可");

                // Only NotReachable switches networking off. Carrier data and LAN both leave
                // IsCanNetwork true and only log.
                IsCanNetwork = false;

                break;

            case NetworkReachability.ReachableViaCarrierDataNetwork:
                // モバイルネットワーク経由で到達可能（自動）
                Debug.Log("キャリアデータネットワーク経由で到達可能");

                break;

            case NetworkReachability.ReachableViaLocalAreaNetwork:
                // LAN（有線LAN、Wi-Fi）経由で到達可能
                Debug.Log("Wifiまたはケーブル経由で到達可能");

                break;
        }


        // Singleton guard. The first instance survives scene loads, and a later copy, such as one
        // created by reloading the scene that contains it, destroys its own GameObject so that
        // only one copy remains.
        if (null == instance)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }



    /// <summary>
    /// Chooses the ID set by Application.platform: Android uses the _ANDROID fields, and iOS, the
    /// editor and any other platform use the _iOS fields. Only the i-mobile and maio IDs are
    /// switched here.
    /// </summary>
    void SetID()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            IM_MEDIA_ID = IM_MEDIA_ID_ANDROID;
            IM_INTERSTITIAL_ID_0 = IM_INTERSTITIAL_ID_0_ANDROID;
            IM_INTERSTITIAL_ID_1 = IM_INTERSTITIAL_ID_1_ANDROID;
            IM_FULLSCREEN_ID_0 = IM_FULLSCREEN_ID_0_ANDROID;
            IM_FULLSCREEN_ID_1 = IM_FULLSCREEN_ID_1_ANDROID;
            IM_BANNER_TOP_ID = IM_BANNER_TOP_ID_ANDROID;
            IM_BANNER_BOTTOM_ID = IM_BANNER_BOTTOM_ID_ANDROID;
            IM_BANNER_POS_H_TOP = IM_BANNER_POS_H_TOP_ANDROID;
            IM_BANNER_POS_H_BOTTOM = IM_BANNER_POS_H_BOTTOM_ANDROID;
            IM_TEXTPOPUP_ID = IM_TEXTPOPUP_ID_ANDROID;
            IM_NATIVE_ID_0 = IM_NATIVE_ID_0_ANDROID;
            IM_NATIVE_ID_1 = IM_NATIVE_ID_1_ANDROID;
            IM_NATIVE_ID_2 = IM_NATIVE_ID_2_ANDROID;

            MAIO_ID = MAIO_ID_ANDROID;
        }
        else
        {
            IM_MEDIA_ID = IM_MEDIA_ID_iOS;
            IM_INTERSTITIAL_ID_0 = IM_INTERSTITIAL_ID_0_iOS;
            IM_INTERSTITIAL_ID_1 = IM_INTERSTITIAL_ID_1_iOS;
            IM_FULLSCREEN_ID_0 = IM_FULLSCREEN_ID_0_iOS;
            IM_FULLSCREEN_ID_1 = IM_FULLSCREEN_ID_1_iOS;
            IM_BANNER_TOP_ID = IM_BANNER_TOP_ID_iOS;
            IM_BANNER_BOTTOM_ID = IM_BANNER_BOTTOM_ID_iOS;
            IM_BANNER_POS_H_TOP = IM_BANNER_POS_H_TOP_iOS;
            IM_BANNER_POS_H_BOTTOM = IM_BANNER_POS_H_BOTTOM_iOS;
            IM_TEXTPOPUP_ID = IM_TEXTPOPUP_ID_iOS;
            IM_NATIVE_ID_0 = IM_NATIVE_ID_0_iOS;
            IM_NATIVE_ID_1 = IM_NATIVE_ID_1_iOS;
            IM_NATIVE_ID_2 = IM_NATIVE_ID_2_iOS;

            MAIO_ID = MAIO_ID_iOS;
        }
    }

    void Start()
    {
        // The whole setup is skipped when Awake found no network. isAdInit then stays false and
        // IsAdActive stays false for the lifetime of this object.
        if (IsCanNetwork)
        {
            #region InviteMedia

            // プラグイン初期設定
            IMobileSdkAdsUnityPlugin.register(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_INTERSTITIAL_ID_0);
            // Every spot ID is registered before the observer is added and before start is called
            // on it. The text popup spot is registered as a full-screen spot.
            IMobileSdkAdsUnityPlugin.register(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_INTERSTITIAL_ID_1);
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_BANNER_TOP_ID);
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_BANNER_BOTTOM_ID);
            IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_FULLSCREEN_ID_0);
            IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_FULLSCREEN_ID_1);
            IMobileSdkAdsUnityPlugin.registerFullScreen(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_TEXTPOPUP_ID); // テキストポップアップの広告IDの設定
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_NATIVE_ID_0); // Unityでネイティブ広告を利用する際はこのメソッドを実行してください
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_NATIVE_ID_1); // Unityでネイティブ広告を利用する際はこのメソッドを実行してください
            IMobileSdkAdsUnityPlugin.registerInline(IM_PUBLISHER_ID, IM_MEDIA_ID, IM_NATIVE_ID_2); // Unityでネイティブ広告を利用する際はこのメソッドを実行してください

            // delegateを受け取るGameObject名の指定
            IMobileSdkAdsUnityPlugin.addObserver(this.gameObject.name);

            // 広告枠の開始（広告をロードする）
            IMobileSdkAdsUnityPlugin.start(IM_INTERSTITIAL_ID_0);
            // The two full-screen spots are registered above but are not started here.
            IMobileSdkAdsUnityPlugin.start(IM_INTERSTITIAL_ID_1);
            IMobileSdkAdsUnityPlugin.start(IM_BANNER_TOP_ID);
            IMobileSdkAdsUnityPlugin.start(IM_BANNER_BOTTOM_ID);
            IMobileSdkAdsUnityPlugin.start(IM_TEXTPOPUP_ID); // テキストポップアップの広告のロード
            IMobileSdkAdsUnityPlugin.start(IM_NATIVE_ID_0); // ネイティブ広告のロード
            IMobileSdkAdsUnityPlugin.start(IM_NATIVE_ID_1); // ネイティブ広告のロード
            IMobileSdkAdsUnityPlugin.start(IM_NATIVE_ID_2); // ネイティブ広告のロード



            #endregion

            #region maio

            // maioフレームワークのイベントハンドラを設定
            Maio.OnInitialized += OnMaioInitialized;
            // maio reports through static events. Of the handlers below, only close and failure
            // pass results to CompleteVideoAd; the others only log or track the skip flag.
            Maio.OnChangedCanShow += OnMaioChangedCanShow;
            Maio.OnStartAd += OnMaioStartAd;
            Maio.OnFinishedAd += OnMaioFinishedAd;
            Maio.OnClickedAd += OnMaioClickedAd;
            Maio.OnClosedAd += OnMaioClosedAd;
            Maio.OnFailed += OnMaioFailedAd;

            /// maioを初期化
            Maio.Start(MAIO_ID);

            #endregion

            #region Tapjoy

            // Handlers are attached before Connect so that the connect result is not missed. The
            // failure handler calls Connect again, so attempts repeat until one succeeds.
            TapjoyUnity.Tapjoy.OnConnectSuccess += HandleConnectSuccess; // Tapjoyの初期設定が終わったら実行
            TapjoyUnity.Tapjoy.OnConnectFailure += HandleConnectFailure; // Tapjoyの初期設定失敗

            // Placment
            TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
            TJPlacement.OnContentReady += HandlePlacementContentReady;
            TJPlacement.OnContentShow += HandlePlacementContentShow;
            TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest += HandleOnRewardRequest;

            // Currency (Points)
            Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency += HandleEarnedCurrency; //showOffersを使ったうえでポイント獲得をコールバックで貰うためのコード

            // Video
            Tapjoy.OnVideoStart += HandleVideoStart;
            Tapjoy.OnVideoError += HandleVideoError;
            Tapjoy.OnVideoComplete += HandleVideoComplete;

            TapjoyUnity.Tapjoy.Connect(); // 接続開始（失敗時はHandleConnectFailureで再接続）

            #endregion

            #region AppLovin
            // initializes the sdk
            AppLovin.InitializeSdk();
            //loads the classes into your game
            AppLovin.SetUnityAdListener(this.gameObject.name);
            //Loads the Incentiviced ADS
            AppLovin.LoadRewardedInterstitial();
            #endregion

            #region AdMob
            // The banner is hidden right after its load request, and both rectangles stay hidden
            // after their first load until ShowAdMobRectangle shows them.
            AdMobRequestBanner();
            AdMobRequestInterstitial();
            AdMobRequestRectangle(AdPosition.Top);
            AdMobRequestRectangle(AdPosition.Bottom);
            #endregion

            #region Unity Ads

            // Unity Ads is initialized only where Advertisement.isSupported is true.
            if (Advertisement.isSupported)
            {
                Advertisement.Initialize(UNITYADS_ID_ANDROID);
            }

            #endregion

            // Set last, so IsAdActive turns true only after every setup call above has returned
            // without throwing.
            isAdInit = true;
        }
    }

    private void OnDestroy()
    {
        // Cleanup runs only for the singleton that completed ad setup. It removes the Tapjoy
        // handlers from the static events and destroys every AdMob view that was created.
        if (instance == this && isAdInit)
        {
            #region Tapjoy
            Tapjoy.OnConnectSuccess -= HandleConnectSuccess;
            Tapjoy.OnConnectFailure -= HandleConnectFailure;
            TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
            TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
            TJPlacement.OnContentReady -= HandlePlacementContentReady;
            TJPlacement.OnContentShow -= HandlePlacementContentShow;
            TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
            TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
            TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
            Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
            Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
            Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
            Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
            Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
            Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
            Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
            Tapjoy.OnVideoStart -= HandleVideoStart;
            Tapjoy.OnVideoError -= HandleVideoError;
            Tapjoy.OnVideoComplete -= HandleVideoComplete;
            #endregion

            #region AdMob
            // Each AdMob view is null-checked because any of them may not have been created.
            if (adMobBannerView != null) adMobBannerView.Destroy();
            if (adMobInterstitialAd != null) adMobInterstitialAd.Destroy();
            if (adMobRectangleViewTop != null) adMobRectangleViewTop.Destroy();
            if (adMobRectangleViewBottom != null) adMobRectangleViewBottom.Destroy();
            if (adMobRectangleViewLoad != null) adMobRectangleViewLoad.Destroy();
            #endregion
        }
    }

    #region 広告の表示

    /// <summary>
    /// バナー広告の表示非表示
    /// </summary>
    /// <param name="_pos"></param>
    /// <param name="_show"></param>
    public void ShowBanner( BANNER_POS _pos, bool _show = true )
    {
        // BOTTOM is served by the AdMob banner, and every other position is passed to the i-mobile
        // banner logic along with the show flag.
        if ( !IsAdActive() ) { return; }

        if ( _pos == BANNER_POS.BOTTOM )
        {
            if ( _show )
            {
                ShowAdMobBanner();
            }
            else
            {
                HideAdMobBanner();
            }
        }
        else
        {
            ShowImBanner( _pos, _show );
        }
    }

    /// <summary>
    /// インタースティシャル広告の表示
    /// </summary>
    /// <param name="_no"></param>
    public void ShowInterstitial(int _no)
    {
        // Goes straight to i-mobile; _no 1 picks the second interstitial and any other value picks
        // the first.
        if ( !IsAdActive() ) { return; }

        ShowImInterstitial( _no );
    }

    /// <summary>
    /// フルスクリーン広告の表示
    /// </summary>
    /// <param name="_no"></param>
    public void ShowFullScreen( int _no )
    {
        if ( !IsAdActive() ) { return; }

        // _no is not used; the call goes to the AdMob interstitial, including its reload check and
        // skip counter.
        ShowAdMobInterstitial();
    }
    #endregion

    #region InviteMedia
    /// <summary>
    /// インタースティシャル広告の表示
    /// </summary>
    /// <param name="_no">広告ID参照番号</param>
    public void ShowImInterstitial(int _no = 0)
    {
        if ( !IsAdActive() ) { return; }

        // Numbers other than 0 and 1 fall back to the first interstitial spot.
        switch (_no)
        {
            case 0: IMobileSdkAdsUnityPlugin.show(IM_INTERSTITIAL_ID_0); break;
            case 1: IMobileSdkAdsUnityPlugin.show(IM_INTERSTITIAL_ID_1); break;
            default: IMobileSdkAdsUnityPlugin.show(IM_INTERSTITIAL_ID_0); break;
        }
    }

    /// <summary>
    /// フルスクリーン広告の表示
    /// </summary>
    /// <param name="_no">広告ID参照番号</param>
    public void ShowImFullScreen(int _no = 0)
    {
        if ( !IsAdActive() ) { return; }

        // As with interstitials, any number other than 1 shows the first full-screen spot.
        switch (_no)
        {
            case 0: IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_0); break;
            case 1: IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_1); break;
            default: IMobileSdkAdsUnityPlugin.show(IM_FULLSCREEN_ID_0); break;
        }
    }

    /// <summary>
    /// バナー広告の表示
    /// </summary>
    /// <param name="_show"></param>
    public void ShowImBanner(BANNER_POS _pos, bool _show = true)
    {
        // 広告が利用できない場合は
        if ( !IsAdActive() ) { return; }

        // バナーを表示していない場合
        if ( !imShowBanner )
        {
            // On the first request, the method only sets imShowBanner and reschedules itself one
            // second later through _ShowImBanner; a hide request before any show is ignored.
            // Example: ShowImBanner(TOP) sets the flag, the coroutine waits 1 s, and the second
            // call reaches the TOP branch and creates the banner.
            if ( _show )
            {
                imShowBanner = true;

                StartCoroutine(_ShowImBanner(_pos, _show));
            }
            return;
        }

        // For each position, the first show creates the banner and stores its view ID. Later
        // calls, whether show or hide, only change visibility, and a hide before the first show
        // does nothing.
        if ( _pos == BANNER_POS.TOP )
        {
            if ( !isBannerTopInit )
            {
                if ( _show )
                {
                    // The last argument is IsVerticallyLongAspectRatio(5, 8). It is true when the
                    // screen is as narrow as 5:8 or narrower. Example: a 360x640 screen gives
                    // 0.5625 / 0.625 = 0.9, which is ≤ 1, so the result is true.
                    imBannerViewIdTop =
                        IMobileSdkAdsUnityPlugin.show( IM_BANNER_TOP_ID
                        , IMobileSdkAdsUnityPlugin.AdType.BANNER // 横長なバナー
														//広告の表示のされ方、左右の位置（位置を指定したいのであればここの指定なし）
                        , IM_VIEW_POS_H[IM_BANNER_POS_H_TOP]
                        , IMobileSdkAdsUnityPlugin.AdValignPosition.TOP
                        , IsVerticallyLongAspectRatio(5f, 8f) // スマート判定
                        );
                    // From here on, calls for TOP use setVisibility on imBannerViewIdTop.
                    isBannerTopInit = true;

                }
            }
            else
            {
                // 広告の表示非表示
                IMobileSdkAdsUnityPlugin.setVisibility( imBannerViewIdTop, _show );
            }
        }
        else if ( _pos == BANNER_POS.BOTTOM )
        {
            if ( !isBannerBottomInit )
            {
                if ( _show )
                {
                    imBannerViewIdBottom =
                        IMobileSdkAdsUnityPlugin.show( IM_BANNER_BOTTOM_ID
                        , IMobileSdkAdsUnityPlugin.AdType.BANNER // 横長なバナー
														//広告の表示のされ方、左右の位置（位置を指定したいのであればここの指定なし）
                        , IM_VIEW_POS_H[IM_BANNER_POS_H_BOTTOM]
                        , IMobileSdkAdsUnityPlugin.AdValignPosition.BOTTOM
                        , IsVerticallyLongAspectRatio(5f, 8f) // スマート判定
                        );

                    // From here on, calls for BOTTOM use setVisibility on imBannerViewIdBottom.
                    isBannerBottomInit = true;
                }
            }
            else
            {
                IMobileSdkAdsUnityPlugin.setVisibility( imBannerViewIdBottom, _show );
            }
        }
    }
    /// <summary>
    /// Performs the delayed first call. By the time it calls ShowImBanner again, imShowBanner is
    /// already true, so that call goes past the delay branch instead of rescheduling.
    /// </summary>
    public IEnumerator _ShowImBanner(BANNER_POS _pos, bool _show = true)
    {
        yield return new WaitForSeconds(1.0f);
        ShowImBanner(_pos, _show);
    }

    /// <summary>
    /// テキストポップアップ広告の表示
    /// </summary>
    public void ShowiMobileTextPopUp()
    {
        if (!IsAdActive()) return;

        // Shows the text popup spot that Start registered and started, then records that a popup
        // was requested.
        IMobileSdkAdsUnityPlugin.show(IM_TEXTPOPUP_ID);
        isShowTextPopUp = true;
    }

    /// <summary>
    /// ネイティブ広告の表示
    /// </summary>
    /// <param name="_no">広告ID参照番号</param>
    /// <param name="_show">表示有無</param>
    /// <param name="_showBanner">バナーの表示非表示をするか</param>
    public void ShowNativeAd(int _no, bool _show = true, bool _showBanner = true)
    {
        // Each slot picks its source in order: the NativeAdManager's IsShow check, then a loaded
        // AdMob rectangle, then the same native fill as the first branch. IsAdActive is not
        // checked here, so without network isAdInit stays false and house ads fill the slots.
        switch (_no)
        {
            case 0: //1つ目のネイティブ広告
                // Slot 0 is shown or hidden before any branch runs, and which branch it takes
                // depends on slot 1's IsShow, not its own.
                imNativeAdParam_0.adObj.Show(_show);
                //2つ目のネイティブ広告の判定
                if (imNativeAdParam_1.adObj.IsShow())
                {
                    //１つ目のネイティブ広告
                    if (imNativeAdParam_0.isAdInit)
                    {
                        imNativeAdParam_0.adObj.Show(_show);
                    }
                    else
                    {
                        if (_show)
                        {
                            // A house ad is picked at random and written into the slot only when
                            // showing. The texture, title and description targets are optional and
                            // skipped when null, but the click listener is always replaced.
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if ( imNativeAdParam_0.adObj.adTex != null) imNativeAdParam_0.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_0.adObj.SetHouseAdClickListener(HouseAdManager.Instance.GetNativeHouseAdData());
																//１つ目のネイティブ広告にタイトルを記載
                            if (imNativeAdParam_0.adObj.adTitle != null) imNativeAdParam_0.adObj.adTitle.text = HouseAdManager.Instance.GetNativeHouseAdData().appName;
																//１つ目のネイティブ広告に広告の紹介文を記載
                            if (imNativeAdParam_0.adObj.adDescription != null) imNativeAdParam_0.adObj.adDescription.text = HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_0.adObj.Show(_show);
                    }
                }
                else if (IsLoadedAdMobRectangle(AdPosition.Top))
                {
                    // When a top rectangle is loaded, it takes slot 0's place: showing it
                    // deactivates the native object. Hiding passes _showBanner on, so the bottom
                    // banner can reappear.
                    if (_show)
                    {
                        ShowAdMobRectangle(AdPosition.Top);
                        imNativeAdParam_0.adObj.SetNativeObjActive(false);
                    }
                    else
                    {
                        HideAdMobRectangle(AdPosition.Top, _showBanner);
                    }
                }
                else
                {
                    if (imNativeAdParam_0.isAdInit)
                    {
                        imNativeAdParam_0.adObj.Show(_show);
                    }
                    else
                    {
                        if (_show)
                        {
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if (imNativeAdParam_0.adObj.adTex != null) imNativeAdParam_0.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_0.adObj.SetHouseAdClickListener(HouseAdManager.Instance.GetNativeHouseAdData());
                            if (imNativeAdParam_0.adObj.adTitle != null) imNativeAdParam_0.adObj.adTitle.text = HouseAdManager.Instance.GetNativeHouseAdData().appName;
                            if (imNativeAdParam_0.adObj.adDescription != null) imNativeAdParam_0.adObj.adDescription.text = HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_0.adObj.Show(_show);
                    }
                }
                break;
            case 1: //2つ目のネイティブ広告
                // Slot 1 uses its own IsShow check. Its rectangle branch shows the top rectangle
                // without deactivating the native object.
                if (imNativeAdParam_1.adObj.IsShow())
                {
                    if ( imNativeAdParam_1.isAdInit )
                    {
                        imNativeAdParam_1.adObj.Show(_show);
                    }
                    else
                    {
                        if (_show)
                        {
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if (imNativeAdParam_1.adObj.adTex != null) imNativeAdParam_1.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_1.adObj.SetHouseAdClickListener(HouseAdManager.Instance.GetNativeHouseAdData());
                            if (imNativeAdParam_1.adObj.adTitle != null) imNativeAdParam_1.adObj.adTitle.text = HouseAdManager.Instance.GetNativeHouseAdData().appName;
                            if (imNativeAdParam_1.adObj.adDescription != null) imNativeAdParam_1.adObj.adDescription.text = HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_1.adObj.Show(_show);
                    }
                }
                else if (IsLoadedAdMobRectangle(AdPosition.Top))
                {
                    if (_show)
                    {
                        ShowAdMobRectangle(AdPosition.Top);
                    }
                    else
                    {
                        HideAdMobRectangle(AdPosition.Top, _showBanner);
                    }
                }
                else
                {
                    if ( imNativeAdParam_1.isAdInit )
                    {
                        imNativeAdParam_1.adObj.Show( _show );
                    }
                    else
                    {
                        if ( _show )
                        {
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if (imNativeAdParam_1.adObj.adTex != null) imNativeAdParam_1.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_1.adObj.SetHouseAdClickListener(HouseAdManager.Instance.GetNativeHouseAdData());
                            if ( imNativeAdParam_1.adObj.adTitle != null ) imNativeAdParam_1.adObj.adTitle.text = HouseAdManager.Instance.GetNativeHouseAdData().appName;
                            if ( imNativeAdParam_1.adObj.adDescription != null ) imNativeAdParam_1.adObj.adDescription.text = HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_1.adObj.Show( _show );
                    }
                }
                break;
            case 2: //3つ目のネイティブ広告
                // Slot 2 falls back to the bottom rectangle. Its house ad leaves the title empty
                // and puts the app name in 【】 before the description, so name A and text B give
                // 【A】B.
                if (imNativeAdParam_2.adObj.IsShow())
                {
                    if ( imNativeAdParam_2.isAdInit )
                    {
                        imNativeAdParam_2.adObj.Show(_show);
                    }
                    else
                    {
                        if (_show)
                        {
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if (imNativeAdParam_2.adObj.adTex != null) imNativeAdParam_2.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_2.adObj.SetHouseAdClickListener(HouseAdManager.Instance.GetNativeHouseAdData());
                            if (imNativeAdParam_2.adObj.adTitle != null) imNativeAdParam_2.adObj.adTitle.text = string.Empty;
                            if (imNativeAdParam_2.adObj.adDescription != null) imNativeAdParam_2.adObj.adDescription.text = "【" + HouseAdManager.Instance.GetNativeHouseAdData().appName + "】" + HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_2.adObj.Show(_show);
                    }
                }
                else if (IsLoadedAdMobRectangle(AdPosition.Bottom))
                {
                    if (_show)
                    {
                        ShowAdMobRectangle(AdPosition.Bottom);
                    }
                    else
                    {
                        HideAdMobRectangle(AdPosition.Bottom, _showBanner);
                    }
                }
                else
                {
                    if ( imNativeAdParam_2.isAdInit )
                    {
                        imNativeAdParam_2.adObj.Show( _show );
                    }
                    else
                    {
                        if ( _show )
                        {
                            HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
                            if (imNativeAdParam_2.adObj.adTex != null) imNativeAdParam_2.adObj.adTex.texture = HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex;
                            imNativeAdParam_2.adObj.SetHouseAdClickListener( HouseAdManager.Instance.GetNativeHouseAdData() );
                            if (imNativeAdParam_2.adObj.adTitle != null) imNativeAdParam_2.adObj.adTitle.text = string.Empty;
                            if (imNativeAdParam_2.adObj.adDescription != null) imNativeAdParam_2.adObj.adDescription.text = "【" + HouseAdManager.Instance.GetNativeHouseAdData().appName + "】" + HouseAdManager.Instance.GetNativeHouseAdData().appDesc;
                        }
                        imNativeAdParam_2.adObj.Show( _show );
                    }
                }
                break;
        }
    }

    /// <summary>
    /// ネイティブ広告情報のリクエストを行う
    /// </summary>
    /// <param name="_no">広告ID参照番号</param>
    public void RequestNativeAd(int _no)
    {
        // Each slot is requested at most once per instance. isAdRequest is set right after
        // getNativeAdData and is not cleared in this class, so later calls for that slot do
        // nothing; retries after a failure go through imobileSdkAdsSpotDidFail.
        if (!IsAdActive()) return;

        switch (_no)
        {
            case 0:
                if (!imNativeAdParam_0.isAdRequest)
                {
                    // The callback stores the first array element. If it is not null, the callback
                    // fills whichever UI targets exist, attaches click targets and marks the slot
                    // loaded; if it is null, isAdInit stays false.
                    imNativeAdParam_0.imAdCallBack =
                        (IMobileNativeAdObject[] adArray) =>
                        {
                            imNativeAdParam_0.adData = adArray[0];
                            if (adArray[0] != null)
                            {
                                if (imNativeAdParam_0.adObj.adTitle != null)
                                {
                                    // Titles longer than 18 characters keep their first 15
                                    // characters followed by " …", so a 20-character title shows
                                    // 15 characters and the marker. Titles of 18 characters or
                                    // fewer are shown unchanged.
                                    imNativeAdParam_0.adObj.adTitle.text = imNativeAdParam_0.adData.AdTitle.Length > 18 ? imNativeAdParam_0.adData.AdTitle.Remove(15, imNativeAdParam_0.adData.AdTitle.Length - 15) + " …" : imNativeAdParam_0.adData.AdTitle;
                                }
                                if (imNativeAdParam_0.adObj.adDescription != null)
                                {
                                    imNativeAdParam_0.adObj.adDescription.text = imNativeAdParam_0.adData.AdDescription;
                                }
                                if (imNativeAdParam_0.adObj.adTex != null)
                                {
                                    imNativeAdParam_0.adObj.adTex.texture = imNativeAdParam_0.adData.AdImage;
                                }

                                // Slot 0 registers both adButton and adTex as click targets, so
                                // both must be assigned; slots 1 and 2 register only adTex.
                                imNativeAdParam_0.adData.setClickListener(imNativeAdParam_0.adObj.adButton.gameObject);
                                imNativeAdParam_0.adData.setClickListener(imNativeAdParam_0.adObj.adTex.gameObject);

                                imNativeAdParam_0.isAdInit = true;
                            }
                        };
                    // The same stored callback is reused by imobileSdkAdsSpotDidFail when it
                    // re-requests this slot.
                    IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_0, imNativeAdParam_0.imAdCallBack, false);
                    imNativeAdParam_0.isAdRequest = true;
                }
                break;
            case 1:
                if (!imNativeAdParam_1.isAdRequest)
                {
                    imNativeAdParam_1.imAdCallBack =
                        (IMobileNativeAdObject[] adArray) =>
                        {
                            imNativeAdParam_1.adData = adArray[0];
                            if (adArray[0] != null)
                            {
                                if (imNativeAdParam_1.adObj.adTitle != null)
                                {
                                    imNativeAdParam_1.adObj.adTitle.text = imNativeAdParam_1.adData.AdTitle.Length > 18 ? imNativeAdParam_1.adData.AdTitle.Remove(15, imNativeAdParam_1.adData.AdTitle.Length - 15) + " …" : imNativeAdParam_1.adData.AdTitle;
                                }
                                if (imNativeAdParam_1.adObj.adDescription != null)
                                {
                                    imNativeAdParam_1.adObj.adDescription.text = imNativeAdParam_1.adData.AdDescription;
                                }
                                if (imNativeAdParam_1.adObj.adTex != null)
                                {
                                    imNativeAdParam_1.adObj.adTex.texture = imNativeAdParam_1.adData.AdImage;
                                }

                                imNativeAdParam_1.adData.setClickListener(imNativeAdParam_1.adObj.adTex.gameObject);

                                imNativeAdParam_1.isAdInit = true;
                            }
                        };
                    IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_1, imNativeAdParam_1.imAdCallBack, false);
                    imNativeAdParam_1.isAdRequest = true;
                }
                break;
            case 2:
                if (!imNativeAdParam_2.isAdRequest)
                {
                    imNativeAdParam_2.imAdCallBack =
                        (IMobileNativeAdObject[] adArray) =>
                        {
                            imNativeAdParam_2.adData = adArray[0];
                            if (adArray[0] != null)
                            {
                                if (imNativeAdParam_2.adObj.adTitle != null)
                                {
                                    // Slot 2 truncates more tightly: titles over 10 characters
                                    // keep their first 7 characters plus " ・・・", so a 12-character
                                    // title becomes 7 characters and the marker.
                                    imNativeAdParam_2.adObj.adTitle.text = imNativeAdParam_2.adData.AdTitle.Length > 10 ? imNativeAdParam_2.adData.AdTitle.Remove(7, imNativeAdParam_2.adData.AdTitle.Length - 7) + " ・・・" : imNativeAdParam_2.adData.AdTitle;
                                }
                                if (imNativeAdParam_2.adObj.adDescription != null)
                                {
                                    imNativeAdParam_2.adObj.adDescription.text = imNativeAdParam_2.adData.AdDescription;
                                }
                                if (imNativeAdParam_2.adObj.adTex != null)
                                {
                                    imNativeAdParam_2.adObj.adTex.texture = imNativeAdParam_2.adData.AdImage;
                                }

                                imNativeAdParam_2.adData.setClickListener(imNativeAdParam_2.adObj.adTex.gameObject);

                                imNativeAdParam_2.isAdInit = true;
                            }
                        };
                    IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_2, imNativeAdParam_2.imAdCallBack, false);
                    imNativeAdParam_2.isAdRequest = true;
                }
                break;
        }
    }

    /// <summary>
    /// ネイティブ広告表示情報の取得
    /// </summary>
    /// <param name="_no">広告ID参照番号</param>
    /// <returns>true 表示 / false 非表示</returns>
    public bool IsShowNativeAd(int _no)
    {
        switch (_no)
        {
            // Uses activeSelf, the GameObject's own flag, so a slot under an inactive parent still
            // reads as shown. Slot numbers outside 0 to 2 return false.
            case 0: return imNativeAdParam_0.adObj.gameObject.activeSelf;
            case 1: return imNativeAdParam_1.adObj.gameObject.activeSelf;
            case 2: return imNativeAdParam_2.adObj.gameObject.activeSelf;
        }
        return false;
    }
    /// <summary>
    /// ネイティブ広告が読み込んだかの確認用フラグ
    /// </summary>
    /// <param name="_no"></param>
    /// <returns></returns>
    public bool IsLoadNativeAd( int _no )
    {
        switch ( _no )
        {
            // True only after the slot's request callback has received a non-null ad. A house ad
            // shown in the slot does not set it.
            case 0: return imNativeAdParam_0.isAdInit;
            case 1: return imNativeAdParam_1.isAdInit;
            case 2: return imNativeAdParam_2.isAdInit;
        }
        return false;
    }

    public void NativeLoadStart( System.Action _callBack )
    {
        // Passes the caller's callback to slot 0's NativeAdManager.LoadStart; NativeLoadStart2 and
        // NativeLoadStart3 do the same for slots 1 and 2.
        imNativeAdParam_0.adObj.LoadStart( _callBack );
    }

    public void NativeLoadStart2( System.Action _callBack )
    {
        imNativeAdParam_1.adObj.LoadStart( _callBack );
    }

    public void NativeLoadStart3( System.Action _callBack )
    {
        imNativeAdParam_2.adObj.LoadStart( _callBack );
    }

    #region API JSON

    // スポットのロードに成功
    private void imobileSdkAdsSpotDidReady(string value)
    {
    }
    // スポットのロードに失敗
    private void imobileSdkAdsSpotDidFail(string value)
    {
        // Called by the plugin through the observer GameObject name set in Start. The failure text
        // is matched by substring against the native spot IDs in slot order, and only the first
        // matching slot that has not loaded is requested again with its stored callback.
        if (
            imNativeAdParam_0.isAdInit == false &&
            value.IndexOf(IM_NATIVE_ID_0) >= 0
          )
        {
            IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_0, imNativeAdParam_0.imAdCallBack, false);
        }
        else if (
            imNativeAdParam_1.isAdInit == false &&
            value.IndexOf(IM_NATIVE_ID_1) >= 0
          )
        {
            IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_1, imNativeAdParam_1.imAdCallBack, false);
        }
        else if (
            imNativeAdParam_2.isAdInit == false &&
            value.IndexOf(IM_NATIVE_ID_2) >= 0
          )
        {
            IMobileSdkAdsUnityPlugin.getNativeAdData(IM_NATIVE_ID_2, imNativeAdParam_2.imAdCallBack, false);
        }

    }

    // スポットを表示
	//広告の表示状態
    private void imobileSdkAdsSpotDidShow(string value)
    {
    }

    // スポットをクリック
    //広告がクリックされたさいの情報
    private void imobileSdkAdsSpotDidClick(string value)
    {
    }

    // スポットを閉じる
	//広告が閉じられた場合
    private void imobileSdkAdsSpotDidClose(string value)
    {
    }
    #endregion

    #endregion

    #region 動画広告

    #region 経過時間判定
    /// <summary>
    /// 経過時間判定
    /// </summary>
    /// <returns></returns>
    bool IsCanPlayElapsedTime()
    {
        // Cooldown check. With no stored success flag, playback is allowed; with the flag, it is
        // refused until VIDEO_TIME_SPAN seconds have passed since the saved time, after which the
        // flag is cleared and saved. Example: 30 s ago gives false, and 75 s ago resets the flag
        // and gives true.
        if ( !IsAdActive() ) return false;

        if ( PlayerPrefs.GetInt( VIDEO_AD_FLG, 0 ) == 1 )
        {
            // The saved value is parsed as a long; CompleteVideoAd writes it in the same step that
            // sets the flag to 1.
            DateTime oldDate = DateTime.FromBinary( System.Convert.ToInt64( PlayerPrefs.GetString( VIDEO_AD_SAVE_TIME ) ) );
            if ( ( DateTime.Now - oldDate ).TotalSeconds < VIDEO_TIME_SPAN )
            {
                return false;
            }

            PlayerPrefs.SetInt( VIDEO_AD_FLG, 0 );
            PlayerPrefs.Save();
        }

        return true;
    }
    #endregion

    #region アド取得の確認用メソッド

    /// <summary>
    /// 再生できるビデオ広告が存在するか確認
    /// </summary>
    /// <returns>true 再生可能 / false 再生不可</returns>
    public bool IsCanPlayVideoAds(bool _limitless = false)
    {
        if ( !IsAdActive() ) { return false; }

        // _limitless skips only the cooldown, not the provider checks. IsCanPlayElapsedTime is
        // evaluated first and may clear the stored flag as a side effect.
        return ( IsCanPlayElapsedTime() || _limitless ) && 
            ( IsCanPlayMaioVideoAd() ||
            IsCanPlayAppLovinVideoAd() ||
            IsCanPlayTapjoyVideoAd() ||
            IsCanPlayUnityAdsVideoAd()
            );
    }
    #endregion

    #region アド再生の統合判定用メソッド
    /// <summary>
    /// ビデオ広告再生を行う
    /// </summary>
    /// <param name="_callBack"></param>
    /// <param name="_limitless"></param>
    public void PlayVideoAds( CompleteVideoAdCallBack _callBack, bool _limitless = false )
    {
        if ( !IsAdActive() ) { return; }

        // The callback is stored even when no provider is ready, so it waits for whatever
        // CompleteVideoAd call comes next.
        completeVideoAdCallBack = _callBack;
        // 再生できると判定した
        if ( IsCanPlayElapsedTime() || _limitless )
        {
            // Maio
            if ( IsCanPlayMaioVideoAd() )
            {
                // The else-if chain starts at most one provider, in the order maio, AppLovin,
                // Tapjoy, Unity Ads. isPlayVideoAds is set before the provider call so that a
                // pause during the ad is caught by the resume check.
                isPlayVideoAds = true;
                PlayMaioVideoAd();
            }
            else
            
            // AppLovin
            if ( IsCanPlayAppLovinVideoAd() )
            {
                isPlayVideoAds = true;
                PlayAppLovinVideoAd();
            }
            else

            // Tapjoy
            if ( IsCanPlayTapjoyVideoAd() )
            {
                isPlayVideoAds = true;
                PlayTapjoyVideoAd();
            }
            else

            // UnityAds
            if ( IsCanPlayUnityAdsVideoAd() )
            {
                isPlayVideoAds = true;
                PlayUnityAdsVideoAd();
            }
            else
            {
                // When nothing is ready, isPlayVideoAds stays false and no result is reported, so
                // the stored callback is not called at this point.
                Debug.Log( "視聴できる動画がない" );
            }
        }
    }
    #endregion

    /// <summary>
    /// Every provider result ends here. The method clears isPlayVideoAds, saves the flag and time
    /// on success (which starts the cooldown), then calls and clears the pending callback, so a
    /// second result for the same view finds no callback.
    /// </summary>
    void CompleteVideoAd(bool _success)
    {
        Debug.Log( "動画視聴 : " + _success );

        isPlayVideoAds = false;

        if ( _success )
        {
            PlayerPrefs.SetInt( VIDEO_AD_FLG, 1 );
            DateTime nowDate = DateTime.Now;
            // ToBinary keeps the DateTime kind, so FromBinary in IsCanPlayElapsedTime restores a
            // local time that can be compared with DateTime.Now.
            PlayerPrefs.SetString( VIDEO_AD_SAVE_TIME, nowDate.ToBinary().ToString() );

            PlayerPrefs.Save();
        }
        else
        {

        }

        if ( completeVideoAdCallBack != null )
        {
            completeVideoAdCallBack( _success );
            completeVideoAdCallBack = null;
        }
    }
    

    private void OnApplicationPause(bool pauseStatus)
    {
        // Going to the background does nothing; each return to the foreground starts the
        // one-second completion check.
        if ( pauseStatus )
        {

        }
        else
        {
            StartCoroutine( _CheckCompVIdeoAd() );
        }
    }

    IEnumerator _CheckCompVIdeoAd()
    {
        // The one-second wait gives a provider's own close or finish event time to arrive first.
        yield return new WaitForSeconds(1.0f);
        
        /* 再生終了チェック
         * 動画再生終了前に アプリの動作がとまる処理（強制終了, Home画面へ戻る,電話がくるなど）
         * が走った場合をが対象
         */
        if ( isPlayVideoAds )
        {
            // If no result arrived within a second of resuming, the view counts as failed and the
            // callback gets false. A success that arrives later finds no callback, but it still
            // saves the cooldown.
            CompleteVideoAd(false);
        }
    }

    public void SetCompleteVideoAdCallBack(CompleteVideoAdCallBack _callBack)
    {
        // Replaces the pending callback without starting a video; CompleteVideoAd calls it once
        // and then clears it.
        completeVideoAdCallBack = _callBack;
    }
#endregion

#region maio

    #region 判定用メソッド
    /// <summary>
    /// maio動画広告の再生ができるかの確認用
    /// </summary>
    /// <returns></returns>
    public bool IsCanPlayMaioVideoAd()
    {
        if ( !IsAdActive() ) return false;
        // Asks maio whether an ad can be shown right now; the result depends on the SDK's state
        // after Maio.Start.
        return Maio.CanShow();
    }

    /// <summary>
    /// maio動画広告の再生を行う
    /// </summary>
    public void PlayMaioVideoAd()
    {
        if ( !IsAdActive() ) return;
        if ( IsCanPlayMaioVideoAd() )
        {
            // Show runs only when maio reports it can. When it cannot, no maio event follows, so
            // no result is reported for the request.
            Maio.Show();
        }
    }
    #endregion

    #region maio勝手に実行されるメソッド
    /// <summary>
    /// maio初期化完了時のイベントハンドラ
    /// </summary>
    public void OnMaioInitialized()
    {
        Debug.LogFormat("Maio : OnInitialized");
    }

    /// <summary>
    /// maio広告の配信可否状態が変化された時のイベントハンドラ
    /// </summary>
    public void OnMaioChangedCanShow(String _zoneId, Boolean _newValue)
    {
        Debug.LogFormat(String.Format("Maio : OnChangedCanShow('{0}', {1})", _zoneId, _newValue));
    }

    /// <summary>
    /// maio動画広告の再生が開始された時のイベントハンドラ
    /// </summary>
    /// <param name="_zoneId"></param>
    public void OnMaioStartAd(String _zoneId)
    {
        Debug.LogFormat(String.Format("Maio : OnStartAd('{0}')", _zoneId));
        // Reset at each start so that a skip from an earlier ad does not affect this one.
        isSkip = false;
    }

    /// <summary>
    /// maio動画広告の再生が終了した時のイベントハンドラ
    /// </summary>
    public void OnMaioFinishedAd(String _zoneId, int _playtime, bool _skipped, string _rewardParam)
    {
        Debug.LogFormat(String.Format("Maio : OnFinishedAd('{0}', {1}, {2}, '{3}')", _zoneId, _playtime, _skipped, _rewardParam));
        // Only recorded here; the result is delivered when the ad is closed.
        isSkip = _skipped;
    }

    /// <summary>
    /// maio クライエンティング広告のクリック時のイベントハンドラ
    /// </summary>
    public void OnMaioClickedAd(String _zoneId)
    {
        Debug.LogFormat(String.Format("Maio : OnClickedAd('{0}')", _zoneId));
    }

    /// <summary>
    /// maio広告が閉じられた時のイベントハンドラ
    /// </summary>
    public void OnMaioClosedAd(String _zoneId)
    {
        Debug.LogFormat(String.Format("Maio : OnClosedAd('{0}')", _zoneId));
        // A close reports success unless the finished event said the ad was skipped.
        CompleteVideoAd(!isSkip);
    }

    /// <summary>
    /// maio 動画広告の失敗
    /// </summary>
    /// <param name="_zoneId"></param>
    public void OnMaioFailedAd(String _zoneId, Maio.FailReason _reason)
    {
        Debug.LogFormat(String.Format("Maio : OnFailed('{0}', {1}", _zoneId, _reason));
        // Any maio failure is reported as an unsuccessful view.
        CompleteVideoAd(false);
    }
    #endregion
    #endregion

#region Tapjoy
    #region 判定用メソッド
    public bool IsCanPlayTapjoyVideoAd()
    {
        if ( !IsAdActive() ) return false;
        return false;
    }
    #endregion

    #region 実行用メソッド
    /// <summary>
    /// Tapjoyの動画の再生を行う
    /// </summary>
    public void PlayTapjoyVideoAd()
    {
    }
    #endregion
    /// <summary>
    /// オファーウォールを呼び出し
    /// </summary>
    public void ShowTapjoyOfferWall(){

        // 標準動画広告が再生可能な状態かどうかをIsContentReadyメソッドを用いて判定。 
        if (tapjoyOfferWall != null && tapjoyOfferWall.IsContentReady()){ 
 
           // Reached only when the placement created in HandleConnectSuccess exists and reports
           // content ready. After it is dismissed, HandlePlacementContentDismiss requests new
           // content for the next call.
           Debug.Log("offerwall_redy");

            // 標準動画広告が再生可能な場合、ShowContentメソッドで再生を行う。
            tapjoyOfferWall.ShowContent(); 
        } else{ 
            Debug.Log("offerwall_not_redy");
        }
    }

    public void GetRewardPoint( TapjoyCallMethod _method )
    {
        // Before Tapjoy connects, this does nothing, and the delegate is not stored.
        if ( !tapjoyConnected ) return;

        // 二重実行防止
        if ( !taojoyRewardPointRequestWait )
        {
            // While the wait flag is clear, a second call before the balance arrives replaces the
            // delegate, so only the most recent one receives points. While a spend is pending,
            // calls are ignored.
            tapjoyCallMethod = _method;
            TapjoyUnity.Tapjoy.GetCurrencyBalance();
        }
    }

    #region delegateメソッド
    /// <summary>
    /// Tapjoyの準備ができたあと呼ばれる
    /// </summary>
    public void HandleConnectSuccess()
    {
        Debug.Log("C#: Handle Connect Success");

        // This flag gates GetRewardPoint and the balance handler. The offer-wall placement is
        // created once, on the first successful connect, and its content is requested immediately.
        tapjoyConnected = true;


        // オファーウォール
        if ( tapjoyOfferWall == null ) {
            tapjoyOfferWall = TJPlacement.CreatePlacement(TAPJOY_OFFERWALL_PLACEMENT_NAME);
            if ( tapjoyOfferWall != null )
            {
                tapjoyOfferWall.RequestContent(); // コンテンツの取得のリクエスト
            }
        }

   }

    public void HandleConnectFailure()
    {
        Debug.Log("C#: Handle Connect Failure");

        // 接続にもう一回トライ
        TapjoyUnity.Tapjoy.Connect();
    }

    /// <summary>
    /// 広告が開かれるとき.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewWillOpen(int viewType)
    {
        Debug.Log("C#: HandleViewWillOpen, viewType: " + viewType);
    }

    /// <summary>
    /// 広告が開かれたとき.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewDidOpen(int viewType)
    {
        Debug.Log("C#: HandleViewDidOpen, viewType: " + viewType);
    }

    /// <summary>
    /// 広告が閉じられるとき.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewWillClose(int viewType)
    {

    }

    /// <summary>
    /// 広告が閉じられたとき.
    /// </summary>
    /// <param name="viewType">View type.</param>
    public void HandleViewDidClose(int viewType)
    {
        Debug.Log("C#: HandleViewDidClose, viewType: " + viewType);
    }

    /// <summary>
    /// 広告のリクエスト送信成功後.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
    }

    /// <summary>
    /// 広告のリクエスト送信失敗後.
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="error">Error.</param>
    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        // 広告がまだ表示されていないとき.
        if (!placement.IsContentAvailable() && placement.GetName() == TAPJOY_OFFERWALL_PLACEMENT_NAME)
        {
            // Requests offer-wall content again whenever a request for that placement fails while
            // no content is available.
            tapjoyOfferWall.RequestContent();
        }
    }

    /// <summary>
    /// 広告の新コンテンツが取得後.
    /// 広告表示可能でのオファーウォールと動画.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentReady(TJPlacement placement)
    {
    }

    /// <summary>
    /// 広告の表示.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentShow(TJPlacement placement)
    {
        Debug.Log("C#: HandlePlacementContentShow");
    }

    /// <summary>
    /// 広告の表示.
    /// </summary>
    /// <param name="placement">Placement.</param>
    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        if (placement.GetName() == TAPJOY_OFFERWALL_PLACEMENT_NAME)
        {
            // Requests new content after the offer wall is dismissed so that a later
            // ShowTapjoyOfferWall can find it ready.
            tapjoyOfferWall.RequestContent();
        }
    }

    /// <summary>
    /// 広告のリクエスト
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="request">Request.</param>
    /// <param name="productId">Product identifier.</param>
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        Debug.Log("C#: HandleOnPurchaseRequest");
        // Completes the action request immediately; nothing else is done with it here.
        request.Completed();
    }

    /// <summary>
    /// 広告のリクエスト
    /// </summary>
    /// <param name="placement">Placement.</param>
    /// <param name="request">Request.</param>
    /// <param name="itemId">Item identifier.</param>
    /// <param name="quantity">Quantity.</param>
    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        Debug.Log("C#: HandleOnRewardRequest");
        // Completes the reward request immediately; points reach the game only through the
        // currency balance flow.
        request.Completed();
    }

    /// <summary>
    /// 獲得ポイント数が帰ってくる
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
        // Flow: a positive balance with a pending delegate sets the wait flag, pays out, clears
        // the delegate and spends the whole balance. On the very first payout the points are not
        // given, and only the PREF_TAPJOY_POINT_IGNORE flag is set. Example: balance 300 with the
        // flag already 1 means the delegate gets 300, then 300 is spent.
        if ( !tapjoyConnected) return;

        // 正常に接続できていて、獲得ポイントが0より大きい場合
        if (balance > 0 && tapjoyCallMethod != null)
        {
            taojoyRewardPointRequestWait = true;

            if ( PlayerPrefs.GetInt( "PREF_TAPJOY_POINT_IGNORE", 0 ) == 1 )
            {
                // The same amount is then passed to PointGetProduction.Instance.Start after the
                // delegate has run.
                tapjoyCallMethod( balance ); // ポイント付与

                Debug.Log("balance = " + balance + ", HavePoint = " + GameSaveData.GetHavePoint());
                PointGetProduction.Instance.Start( balance );
            }
            else
            {
                PlayerPrefs.SetInt( "PREF_TAPJOY_POINT_IGNORE", 1 ); // 初回はxx買うと無料で遊べるポイントを捨てに行くので、忘れる
            }

            // 同じmethodが複数しようされないようにnull で上書き
            tapjoyCallMethod = null;

            // ポイント消費（全額）
            TapjoyUnity.Tapjoy.SpendCurrency(balance);

        }
    }

    /// <summary>
    /// 獲得ポイントが取得できなかったときのresponse.
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
        Debug.Log("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
    }

    /// <summary>
    /// ポイント消費
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        Debug.Log("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
        // The wait flag set in the balance handler is cleared only here, when a spend succeeds.
        taojoyRewardPointRequestWait = false;
    }

    /// <summary>
    /// ポイントが消費出来なかったときのレスポンス
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleSpendCurrencyResponseFailure(string error)
    {
        Debug.Log("C#: HandleSpendCurrencyResponseFailure: " + error);
    }

    /// <summary>
    /// ポイント獲得response正常時
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="balance">Balance.</param>
    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
    }

    /// <summary>
    /// ポイント獲得response異常時
    /// </summary>
    /// <param name="error">Error.</param>
    public void HandleAwardCurrencyResponseFailure(string error)
    {
    }

    /// <summary>
    /// 【Tapjoy】 広告から獲得したポイントを受け取るコールバック。
    /// </summary>
    /// <param name="currencyName">Currency name.</param>
    /// <param name="amount">Amount.</param>
    public void HandleEarnedCurrency(string currencyName, int amount)
    {

    }

    /// <summary>
    /// 【Tapjoy】 動画の開始 
    /// </summary>
    public void HandleVideoStart()
    {
        Debug.Log("C#: HandleVideoStarted");
    }

    /// <summary>
    /// 【Tapjoy】 動画のエラー　（状態を文字列で返してくる）
    /// </summary>
    /// <param name="status">Status.</param>
    public void HandleVideoError(string status)
    {
        Debug.Log("C#: HandleVideoError, status: " + status);
    }

    public void HandleVideoComplete() //this function is being deprecated
    {
        // [deprecated] switch to OnEarnedCurrency callback. For more details, please refer to http://dev.tapjoy.com/mobile-game-developers/apis/unity-api/#earned_currency_callback

    }
    #endregion
    #endregion

#region Unity Ads
    public bool IsCanPlayUnityAdsVideoAd()
    {
        if ( !IsAdActive() ) return false;
        // Uses the placement ID "rewardedVideo", the same one PlayUnityAdsVideoAd passes to Show.
        return Advertisement.IsReady("rewardedVideo");
    }
    public void PlayUnityAdsVideoAd()
    {
        if ( !IsAdActive() ) return;
        if (IsCanPlayUnityAdsVideoAd())
        {
            ShowOptions _option = new ShowOptions();
            // Results go to HandleShowResult, where only Finished counts as success; Skipped and
            // Failed both report false.
            _option.resultCallback = HandleShowResult;
            Advertisement.Show("rewardedVideo", _option);
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                CompleteVideoAd(true);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                CompleteVideoAd(false);
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                CompleteVideoAd(false);
                break;
        }
    }
#endregion

#region AppLovin
    public bool IsCanPlayAppLovinVideoAd()
    {
        if ( !IsAdActive() ) return false;

        // The view counts as ready when either the incentivized interstitial or a preloaded video
        // is ready.
        if ( AppLovin.IsIncentInterstitialReady() || AppLovin.IsPreloadedInterstitialVideo() )
        {
            return true;
        }

        return false;
    }

    public void PlayAppLovinVideoAd()
    {
        if ( !IsAdActive() ) return;

        // Uses the same readiness test as IsCanPlayAppLovinVideoAd, and in either case shows the
        // rewarded interstitial.
        if ( AppLovin.IsIncentInterstitialReady() || AppLovin.IsPreloadedInterstitialVideo() )
        {
            AppLovin.ShowRewardedInterstitial();
        }
    }

    /// <summary>
    /// AppLovinのコールバックメソッド
    /// </summary>
    /// <param name="ev">Ev.</param>
    private void onAppLovinEventReceived(string ev)
    {
        // Called by the plugin through the listener GameObject name set in Start. Keys are matched
        // by substring in this order, so the first matching branch wins. Hiding the rewarded ad
        // counts as success and starts the next load; early close, rejection and timeout count as
        // failure.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            Debug.Log("AppLovin REWARDAPPROVEDINFO");
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            Debug.Log("AppLovin LOADEDREWARDED");
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            Debug.Log("AppLovin LOADREWARDEDFAILED");
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            //Rewarded video ad was hidden by the user.
            Debug.Log("AppLovin HIDDENREWARDED");
            AppLovin.LoadRewardedInterstitial();
            CompleteVideoAd(true);
        }
        else if (ev.Contains("USERCLOSEDEARLY"))
        {
            Debug.Log("AppLovin USERCLOSEDEARLY");
            CompleteVideoAd(false);
        }
        else if (ev.Contains("REWARDREJECTED"))
        {
            Debug.Log("AppLovin REWARDREJECTED");
            CompleteVideoAd(false);
        }
        else if (ev.Contains("REWARDTIMEOUT"))
        {
            Debug.Log("AppLovin REWARDTIMEOUT");
            CompleteVideoAd(false);
        }
    }
#endregion

    #region アプリ終了時のダイアログ
    /// <summary>
    /// Picks a random house ad, passes its texture and URL to the dialog and shows it. It returns
    /// true on every path.
    /// </summary>
    public bool ShowAppQuitDialog()
    {
        HouseAdManager.Instance.RandomSelectNativeHouseAdNo();
        appQuitDialog.SetHouseAdData(HouseAdManager.Instance.GetNativeHouseAdData().nativeAdTex, HouseAdManager.Instance.GetNativeHouseAdData().GetUrl());
        appQuitDialog.Show(true);
        return true;
    }
    #endregion

    #region "AdMob"
    void AdMobRequestBanner()
    {
        
            // Creates a new bottom banner on each call and destroys the previous one.
            // ShowAdMobRectangle calls this, so showing a rectangle also discards the old banner
            // and leaves a new hidden one.
            string _id = FDP_UNIT_ID_ANDROID;
        

        if ( adMobBannerView != null ) adMobBannerView.Destroy();
        adMobBannerView = new BannerView(_id, AdSize.Banner, AdPosition.Bottom);
        AdRequest _request = new AdRequest.Builder().Build();
        adMobBannerView.LoadAd(_request);
        //初期は表示が非表示ができるので、AdMob側から表示させないようにしている
        HideAdMobBanner();
    }
    /// <summary>
    /// Does nothing before AdMobRequestBanner has created the view.
    /// </summary>
    public void ShowAdMobBanner()
    {
        if ( adMobBannerView != null )
        {
            adMobBannerView.Show();
        }
    }
    public void HideAdMobBanner()
    {
        if ( adMobBannerView != null )
        {
            adMobBannerView.Hide();
        }
    }
    
    void AdMobRequestInterstitial()
    {
        
            // Builds the interstitial and starts its load. Showing happens later, in
            // ShowAdMobInterstitial, once the ad reports loaded.
            string _id = DFP_UNIT_INST_ID_ANDROID;
        

        adMobInterstitialAd = new InterstitialAd(_id);
        AdRequest _request = new AdRequest.Builder().Build();
        adMobInterstitialAd.LoadAd(_request);
    }
    public void ShowAdMobInterstitial()
    {
        if ( adMobInterstitialAd != null )
        {
            // A new interstitial created here is not loaded yet, so it can be shown only on a
            // later call.
            if ( !adMobInterstitialAd.IsLoaded() )
            {
                adMobInterstitialAd.Destroy();
                string _id = DFP_UNIT_INST_ID_ANDROID;
               
                adMobInterstitialAd = new InterstitialAd(_id);
                AdRequest _request = new AdRequest.Builder().Build();
                adMobInterstitialAd.LoadAd(_request);
            }
        }

        int _skipCount = 7; // 1 = 常時
        string _save = "DEFINE_SKIP_AD";
        int _num = PlayerPrefs.GetInt( _save, 0 );
        // Counter rule: calls below 7 only increment the counter; at 7 or more the ad is shown if
        // loaded and the counter resets to 0. Example: from 0, seven calls raise it to 7 and the
        // eighth shows an ad. If the ad is not loaded then, the counter stays at 7 and the next
        // call tries again.
        if ( _num >= _skipCount )
        {
            if ( adMobInterstitialAd != null )
            {
                if ( adMobInterstitialAd.IsLoaded() )
                {
                    adMobInterstitialAd.Show();
                    _num = 0;
                    PlayerPrefs.SetInt( _save, _num );
                }
            }
        }
        else
        {
            _num ++;
            PlayerPrefs.SetInt( _save, _num );
        }
    }
    
    void AdMobRequestRectangle(AdPosition _pos)
    {
        switch ( _pos )
        {
            case AdPosition.Top:
               
                    string _id = DFP_UNIT_REC_TOP_ID_ANDROID;
                
                // Each rectangle view and its handlers are created once, but every call issues a
                // new LoadAd on the existing view.
                if ( adMobRectangleViewTop == null )
                {
                    adMobRectangleViewTop = new BannerView(_id,
                        AdSize.MediumRectangle, //265 x 250
                        AdPosition.Top);

                    isLoadedAdMobRectangleViewTop = false;
                    isShowAdMobRectangleViewTop = false;

                    adMobRectangleViewTop.OnAdLoaded += ( object sender, EventArgs args ) =>
                    {
                        // The first successful load hides the view, so it does not appear on its
                        // own; later loads keep whatever visibility ShowAdMobRectangle or
                        // HideAdMobRectangle set.
                        if ( !isLoadedAdMobRectangleViewTop )
                        {
                            adMobRectangleViewTop.Hide();
                        }

                        isLoadedAdMobRectangleViewTop = true;

                        Debug.Log( "isLoadedAdMobRectangleViewTop = " + isLoadedAdMobRectangleViewTop );
                    };
                    adMobRectangleViewTop.OnAdFailedToLoad += ( object sender, AdFailedToLoadEventArgs args ) =>
                    {
                        Debug.Log( "adMobRectangleViewTop.OnAdFailedToLoad" );
                    };
                }

                adMobRectangleViewTop.LoadAd( new AdRequest.Builder().Build() );
                break;
            case AdPosition.Bottom:
                if ( adMobRectangleViewBottom == null )
                {
                    
                        // _id is the variable declared in the Top case. Switch sections share one
                        // scope, so it is assigned here before use.
                        _id = DFP_UNIT_REC_BOTTOM_ID_ANDROID;
                    

                    adMobRectangleViewBottom = new BannerView(_id,
                        AdSize.MediumRectangle, //265 x 250
                        AdPosition.Bottom);

                    isLoadedAdMobRectangleViewBottom = false;
                    isShowAdMobRectangleViewBottom = false;

                    adMobRectangleViewBottom.OnAdLoaded += ( object sender, EventArgs args ) =>
                    {
                        if ( !isLoadedAdMobRectangleViewBottom )
                        {
                            adMobRectangleViewBottom.Hide();
                        }

                        isLoadedAdMobRectangleViewBottom = true;

                        Debug.Log( "isLoadedAdMobRectangleViewBottom = " + isLoadedAdMobRectangleViewBottom );
                    };
                    adMobRectangleViewBottom.OnAdFailedToLoad += ( object sender, AdFailedToLoadEventArgs args ) =>
                    {
                        Debug.Log( "adMobRectangleViewBottom.OnAdFailedToLoad" );
                    };
                }

                adMobRectangleViewBottom.LoadAd( new AdRequest.Builder().Build() );
                break;
        }
    }
    public void ShowAdMobRectangle(AdPosition _pos)
    {
        // Does nothing unless the rectangle is loaded and not already shown.
        if ( !IsAdActive() ) return;

        if ( !IsLoadedAdMobRectangle(_pos) )
        {
            return;
        }

        if ( IsShowAdMobRectangle(_pos) ) return;

        switch ( _pos )
        {
            case AdPosition.Top:
                if ( adMobRectangleViewTop != null )
                {
                    isShowAdMobRectangleViewTop = true;
                    adMobRectangleViewTop.Show();
                    // Showing either rectangle hides the AdMob bottom banner, and
                    // AdMobRequestBanner then rebuilds that banner hidden.
                    ShowBanner(BANNER_POS.BOTTOM, false);
                }
                break;
            case AdPosition.Bottom:
                if ( adMobRectangleViewBottom != null )
                {
                    isShowAdMobRectangleViewBottom = true;
                    adMobRectangleViewBottom.Show();
                    ShowBanner(BANNER_POS.BOTTOM, false);
                }
                break;
        }

        AdMobRequestBanner();
    }
    public void HideAdMobRectangle(AdPosition _pos, bool _ShowImBanner = true)
    {
        // Does nothing unless the rectangle is loaded and currently shown.
        if ( !IsAdActive() ) return;

        if ( !IsLoadedAdMobRectangle(_pos) )
        {
            return;
        }

        if ( !IsShowAdMobRectangle(_pos) ) return;

        switch ( _pos )
        {
            case AdPosition.Top:
                if ( adMobRectangleViewTop != null )
                {
                    isShowAdMobRectangleViewTop = false;
                    adMobRectangleViewTop.Hide();
                    // The bottom banner returns only when the caller asks for it; ShowNativeAd
                    // passes its _showBanner argument here.
                    if ( _ShowImBanner )
                    {
                        ShowBanner(BANNER_POS.BOTTOM, true);
                    }
                }
                break;
            case AdPosition.Bottom:
                if ( adMobRectangleViewBottom != null )
                {
                    isShowAdMobRectangleViewBottom = false;
                    adMobRectangleViewBottom.Hide();
                    if ( _ShowImBanner )
                    {
                        ShowBanner(BANNER_POS.BOTTOM, true);
                    }
                }
                break;
        }

        // Both rectangles are asked to load new ads after any hide. The views already exist, so
        // this does not reset their flags.
        AdMobRequestRectangle(AdPosition.Top);
        AdMobRequestRectangle(AdPosition.Bottom);
    }
    public bool IsLoadedAdMobRectangle(AdPosition _pos)
    {
        switch ( _pos )
        {
            // Positions other than Top and Bottom return false, so the rectangle show and hide
            // methods ignore them.
            case AdPosition.Top: return isLoadedAdMobRectangleViewTop;
            case AdPosition.Bottom: return isLoadedAdMobRectangleViewBottom;
        }
        return false;
    }
    public bool IsShowAdMobRectangle(AdPosition _pos)
    {
        switch ( _pos )
        {
            case AdPosition.Top: return isShowAdMobRectangleViewTop;
            case AdPosition.Bottom: return isShowAdMobRectangleViewBottom;
        }
        return false;
    }
#endregion
    #region "共通"
    /// <summary>
    /// Compares the screen's width-to-height ratio with width / height; the default is 4:3 and
    /// ShowImBanner passes 5:8. Example: 1080x1920 gives 0.5625 / 0.625 = 0.9, which is ≤ 1, so
    /// true; 1200x1600 gives 0.75 / 0.625 = 1.2, so false.
    /// </summary>
    private bool IsVerticallyLongAspectRatio(float width = 4f, float height = 3f)
    {
        //画面の横幅の取得
        float screenWidth = 0;
        //画面の高さの取得
        float screenHeight = 0;

        // On Android both sides go through getDensitySize. Because both are divided by the same
        // density, only rounding can change the ratio.
        screenWidth = getDensitySize(Screen.width);
        screenHeight = getDensitySize(Screen.height);

        //アスペクト比計算　横を高さで割って小数にさせて縦とどのぐらい違いがあるか判定させている
        float baseShapeAspectRatio = width / height;
        float resAspectRatio = screenWidth * 1f / screenHeight;
        float diffAspectRatio = resAspectRatio / baseShapeAspectRatio;

        //画面比率小数が１以下なら、横に長いスマホ
        if (diffAspectRatio <= 1)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns size unchanged on non-Android platforms. On Android it reads DisplayMetrics.density
    /// from the current activity's default display and rounds size / density to the nearest
    /// integer: 1080 at density 3.0 gives 360.5, which becomes 360.
    /// </summary>
    private static int getDensitySize(int size)
    {
        if (Application.platform != RuntimePlatform.Android) return size;
        AndroidJavaObject metrics = new AndroidJavaObject("android.util.DisplayMetrics");
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject manager = activity.Call<AndroidJavaObject>("getWindowManager");
        AndroidJavaObject display = manager.Call<AndroidJavaObject>("getDefaultDisplay");
        display.Call("getMetrics", metrics);
        float density = metrics.Get<float>("density");
        return (int)((float)size / density + 0.5f);
    }

    public bool IsAdActive()
    {
        // Both parts are fixed once setup is done: reachability is sampled only in Awake, and
        // isAdInit is set only in Start.
        return isAdInit && IsCanNetwork;
    }

    public bool IsEnglishLanguage()
    {
        return false;
    }
#endregion
}
