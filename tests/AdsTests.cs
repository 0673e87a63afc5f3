// Ads and rewards. The first scene's AdManager starts the ad SDKs; a rewarded video pays
// its points, the bottom banner follows the screen, every eighth screen shows an interstitial, the
// native ad before a match stands in for the banner, the house ads and the recommend-app button
// open their store pages, and Tapjoy currency is added to the points.
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using Xunit;

/// <summary>
/// Each test builds the first scene through StartGame or FirstScene.Build and then drives the
/// AdManager, PointGetManager or HouseAdManager singletons directly. The constructor and Dispose
/// reset the static values that a test in this class changes.
/// </summary>
public class AdsTests : SceneTest {
  /// <summary>
  /// Resets the Tapjoy balance to 0. Without this, a balance left by an earlier test would count as
  /// currency in TapjoyCurrencyIsAddedAfterTheFirstBalanceIsForgotten.
  /// </summary>
  public AdsTests() { TapjoyUnity.Tapjoy.Balance = 0; }
  public override void Dispose() {
    // Application.internetReachability is static, and WithoutNetworkNoAdIsShownAndNoVideoPays sets
    // it to NotReachable. If it were not restored here, later tests would start offline.
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    base.Dispose();
  }

  /// <summary>
  /// The house-ad list is filled before any frame is stepped. The loop then waits until frame 1 has
  /// passed and the fade has ended, and fails after 300 frames.
  /// </summary>
  static SceneManager StartGame(bool _houseAds = false) {
    var scene = FirstScene.Build();
    if (_houseAds) HouseAds();
    Assert.True(Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300));
    return scene;
  }

  /// <summary>
  /// Reads a private view field by name. A null field makes IsShown throw, so the view must already
  /// exist when this is called.
  /// </summary>
  static bool Shown(AdManager ads, string view) => ((BannerView)Get(ads, view)).IsShown;

  // The house apps as the scene lists them (one entry per HouseAdType; the game's own type is
  // skipped). App 0 has an icon and a native banner, app 9 only a released native banner.
  static HouseAdManager HouseAds() {
    var house = SingletonCustom<HouseAdManager>.Instance;
    house.myType = (HouseAdManager.HouseAdType)4;          // this game's own entry, as the scene sets it
    // Makes one entry for each HouseAdType value below MAX. Entry i gets name "app"+i, package
    // "pkg.app"+i and id "10"+i, so entry 3 gets id "103".
    var apps = new HouseAdManager.AppData[(int)HouseAdManager.HouseAdType.MAX];
    for (int i = 0; i < apps.Length; i++) apps[i] = new HouseAdManager.AppData("app" + i, "desc" + i, "pkg.app" + i, "10" + i);
    // App 0 is rebuilt with an icon named "icon_app0" and a native banner texture. It is the app
    // the recommend button is expected to pick.
    apps[0] = new HouseAdManager.AppData("app0", "desc0", "pkg.app0", "100",
      new Texture2D(2, 2) { name = "icon_app0" }, new Texture2D(2, 2));
    // Apps 0 and 9 are the two entries with native banners. ",0,9," is the list that
    // ServerListChoosesTheHouseAppsAndUnknownListsFallBack expects when a server list is not
    // accepted.
    apps[9] = new HouseAdManager.AppData("app9", "desc9", "pkg.app9", "109", null, new Texture2D(2, 2), "", true);
    house.appDataList = apps;
    return house;
  }

  [Fact]
  public void VideoFromThePointGetDialogPaysItsPoints() {
    var scene = StartGame();
    var points = SingletonCustom<PointGetManager>.Instance;
    int before = GameSaveData.GetHavePoint();

    points.OpenDialog();
    // The dialog gets 40 frames after opening before the video button is clicked.
    Step(40);
    points.ClickMovieAdButton();
    // The reward is 100 points, added at once. The dialog's text shows the new total followed by
    // "P", so 250 points become "350P".
    Assert.Equal(before + 100, GameSaveData.GetHavePoint());
    Assert.Equal(before + 100 + "P", ((TextMesh)Get(points, "mHavePointText")).text);

    Step(61);
    // After 61 more frames the video button is dimmed to alpha 0.6, compared to three decimal
    // places.
    Assert.Equal(0.6f, ((tk2dSprite)Get(points, "videoAdButton")).color.a, 3);
    NoScriptErrors();
  }

  [Fact]
  public void OneVideoAMinuteUnlessLimitless() {
    StartGame();
    var ads = AdManager.Instance;
    var results = new System.Collections.Generic.List<bool>();
    Assert.True(ads.IsCanPlayVideoAds());
    // The first play calls back with true and then blocks further plays.
    ads.PlayVideoAds(results.Add);
    Assert.False(ads.IsCanPlayVideoAds());

    // A play while blocked never calls back, so the list still holds only the first result.
    ads.PlayVideoAds(results.Add);
    Assert.Equal(new[] { true }, results);
    // Passing true skips the limit, and that play pays again.
    Assert.True(ads.IsCanPlayVideoAds(true));
    ads.PlayVideoAds(results.Add, true);
    Assert.Equal(new[] { true, true }, results);

    // The last play time is stored as a DateTime.ToBinary string under MOVIE_AD_SAVE_TIME. Moving
    // it 61 seconds back makes the video playable again.
    PlayerPrefs.SetString("MOVIE_AD_SAVE_TIME", DateTime.Now.AddSeconds(-61).ToBinary().ToString());
    Assert.True(ads.IsCanPlayVideoAds());
    NoScriptErrors();
  }

  [Fact]
  public void WithoutNetworkNoAdIsShownAndNoVideoPays() {
    // Set before the scene is built, so the AdManager starts without network.
    Application.internetReachability = NetworkReachability.NotReachable;
    var scene = StartGame();
    var ads = AdManager.Instance;
    var points = SingletonCustom<PointGetManager>.Instance;
    int had = GameSaveData.GetHavePoint();

    Assert.False(ads.IsAdActive());
    // No banner object is made, and the native ad for slot 0 is never requested.
    Assert.Null(Get(ads, "adMobBannerView"));
    Assert.False(ads.imNativeAdParam_0.isAdRequest);
    points.OpenDialog();
    Step(40);
    points.ClickMovieAdButton();
    // The video click pays nothing.
    Assert.Equal(had, GameSaveData.GetHavePoint());
    // Asking for a banner or a full-screen ad while offline creates no interstitial and logs no
    // script error.
    ads.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    ads.ShowFullScreen(0);
    Assert.Null(Get(ads, "adMobInterstitialAd"));
    NoScriptErrors();
  }

  [Fact]
  public void BannerFollowsTheScreenAndGivesWayToTheRectangle() {
    // A Scene_DoublesTypeSelect prefab is registered in Resources under its scene name, so the
    // scene change has a scene to load.
    var prefab = Make("Scene_DoublesTypeSelect");
    Add<Scene_DoublesTypeSelect>(prefab);
    Resources.Add("Scene_DoublesTypeSelect", prefab);
    prefab.SetActive(true);
    var scene = StartGame();
    var ads = AdManager.Instance;
    Assert.True(Shown(ads, "adMobBannerView"));
    ads.ShowBanner(AdManager.BANNER_POS.BOTTOM, false);

    scene.NextScene(SceneManager.SceneType.DOUBLES_TYPE_SELECT);
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg(), 300));
    // The bottom banner shown on the first scene is still shown after the next scene has faded in.
    Assert.True(Shown(ads, "adMobBannerView"));

    // The bottom rectangle hides the banner. HideAdMobRectangle with false leaves the banner
    // hidden, and with true shows it again.
    ads.ShowAdMobRectangle(AdPosition.Bottom);
    Assert.True(Shown(ads, "adMobRectangleViewBottom"));
    Assert.False(Shown(ads, "adMobBannerView"));
    ads.HideAdMobRectangle(AdPosition.Bottom, false);
    Assert.False(Shown(ads, "adMobRectangleViewBottom"));
    Assert.False(Shown(ads, "adMobBannerView"));
    ads.ShowAdMobRectangle(AdPosition.Bottom);
    ads.HideAdMobRectangle(AdPosition.Bottom, true);
    Assert.False(Shown(ads, "adMobRectangleViewBottom"));
    Assert.True(Shown(ads, "adMobBannerView"));
    NoScriptErrors();
  }

  [Fact]
  public void EveryEighthFullScreenCallShowsAnInterstitial() {
    StartGame();
    var ads = AdManager.Instance;
    var interstitial = (InterstitialAd)Get(ads, "adMobInterstitialAd");
    // Calls 1 to 7 show nothing, and the eighth call shows the interstitial.
    for (int i = 0; i < 7; i++) ads.ShowFullScreen(0);
    Assert.False(interstitial.IsShown);
    ads.ShowFullScreen(0);
    Assert.True(interstitial.IsShown);

    // The ninth call replaces the shown interstitial with a new one that is already loaded, and
    // stores 1 under DEFINE_SKIP_AD.
    ads.ShowFullScreen(0);
    var next = (InterstitialAd)Get(ads, "adMobInterstitialAd");
    Assert.NotSame(interstitial, next);
    Assert.True(next.IsLoaded());
    Assert.Equal(1, PlayerPrefs.GetInt("DEFINE_SKIP_AD"));
  }

  [Fact]
  public void NativeAdBeforeAMatchStandsInForTheBannerUntilStart() {
    StartGame();
    var ads = AdManager.Instance;
    var dialog = ads.imNativeAdParam_0.adObj;
    var start = (Image)Get(dialog, "startButton");
    // The banner is shown first so the test can see it give way to the native ad.
    ads.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
    bool started = false;

    ads.ShowNativeAd(0, true);
    ads.NativeLoadStart(() => started = true);
    Step();
    Assert.True(ads.IsShowNativeAd(0));
    Assert.True(Shown(ads, "adMobRectangleViewTop"));
    Assert.False(Shown(ads, "adMobBannerView"));
    // The start button is hidden at first, and ClickStart before it appears does not run the start
    // callback.
    Assert.False(start.gameObject.activeSelf);
    dialog.ClickStart();
    Assert.False(started);

    // After 300 more frames the start button is active.
    Step(5 * 60);
    Assert.True(start.gameObject.activeSelf);
    // Start runs the callback, closes native slot 0, hides the top rectangle and brings back the
    // banner.
    dialog.ClickStart();
    Assert.True(started);
    Assert.False(ads.IsShowNativeAd(0));
    Assert.False(Shown(ads, "adMobRectangleViewTop"));
    Assert.True(Shown(ads, "adMobBannerView"));
    NoScriptErrors();
  }

  [Fact]
  public void DeliveredNativeAdFillsTheSlotItWasRequestedFor() {
    // Built without StartGame so that the slot-0 native id can be set before any frame runs.
    var scene = FirstScene.Build();
    var ads = AdManager.Instance;
    Set(ads, "IM_NATIVE_ID_0", "native-0");
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    var image = new Texture2D(2, 2);

    // DeliverNativeAd returns true when an ad arrives for an id that a slot was requested with.
    Assert.True(IMobileSdkAdsUnityPlugin.DeliverNativeAd("native-0",
      new IMobileNativeAdObject { AdTitle = "ABCDEFGHIJKLMNOPQRST", AdDescription = "遊んでね", AdImage = image }));
    var slot = ads.imNativeAdParam_0.adObj;
    Assert.True(ads.IsLoadNativeAd(0));
    // The 20-letter title is cut to its first 15 letters followed by " …". The description is kept
    // whole.
    Assert.Equal("ABCDEFGHIJKLMNO …", slot.adTitle.text);
    Assert.Equal("遊んでね", slot.adDescription.text);
    Assert.Same(image, slot.adTex.texture);
    // The image object is registered as the ad's click target.
    Assert.Contains(slot.adTex.gameObject, ads.imNativeAdParam_0.adData.ClickListeners);
    // Slot 1 was requested with a different id, so it stays unloaded.
    Assert.False(ads.IsLoadNativeAd(1));
    NoScriptErrors();
  }

  [Fact]
  public void RecommendButtonAndHouseAdOpenTheirStorePages() {
    var scene = StartGame(true);
    var house = HouseAdManager.Instance;
    var title = scene.GetComponentInChildren<Scene_Title>();

    Call(title, "UpdateRecommendApp");
    // UpdateRecommendApp picks app 0, the only entry given an icon.
    Assert.Equal(0, house.showRecommendAppNo);
    title.ClickRecommendAppButton();
    Assert.Equal(new[] { "market://details?id=pkg.app0" }, Application.OpenedURLs);

    house.ShowRecommendNative(true);
    Assert.True(house.IsShowNative());
    // The native recommendation shows the chosen app's name. Tapping its image opens that app's
    // store page as the second URL.
    var app = house.appDataList[house.showRecommendNativeNo];
    Assert.Equal(app.appName, house.adObj.adTitle.text);
    house.adObj.adTex.GetComponent<Button>().onClick.Invoke();
    Assert.Equal("market://details?id=" + app.packageId, Application.OpenedURLs[1]);
    NoScriptErrors();
  }

  [Fact]
  public void ServerListChoosesTheHouseAppsAndUnknownListsFallBack() {
    StartGame(true);
    var house = HouseAdManager.Instance;
    // A list of accepted entries is kept as given.
    house.ShowAppData = ",0,5,";
    Assert.Equal(",0,5,", house.ShowAppData);
    // ",4," names this game's own entry, and the native list ",3," is also not accepted. Both read
    // back as ",0,9,", the two apps that have native banners.
    house.ShowAppData = ",4,";
    Assert.Equal(",0,9,", house.ShowAppData);
    house.ShowNativeData = ",3,";
    Assert.Equal(",0,9,", house.ShowNativeData);

    // On iPhone the URL is built from the app id. DROP_ERASER gives id100, the id given to app 0.
    // The platform is static, so the finally block puts Android back for later tests.
    Application.platform = RuntimePlatform.IPhonePlayer;
    try { Assert.Equal("https://itunes.apple.com/jp/app/id100", house.GetAppUrl(HouseAdManager.HouseAdType.DROP_ERASER)); }
    finally { Application.platform = RuntimePlatform.Android; }
  }

  [Fact]
  public void TapjoyCurrencyIsAddedAfterTheFirstBalanceIsForgotten() {
    var scene = StartGame();
    int points = GameSaveData.GetHavePoint();

    // The first balance seen, 500, is not paid; it is only cleared to 0.
    TapjoyUnity.Tapjoy.Balance = 500;
    Step(70);
    Assert.Equal(points, GameSaveData.GetHavePoint());
    Assert.Equal(0, TapjoyUnity.Tapjoy.Balance);

    // A balance that appears after the first one is added to the points and then cleared.
    TapjoyUnity.Tapjoy.Balance = 300;
    Step(70);
    Assert.Equal(points + 300, GameSaveData.GetHavePoint());
    Assert.Equal(0, TapjoyUnity.Tapjoy.Balance);
    NoScriptErrors();
  }

  [Fact]
  public void TenjinConnectsAtStart() {
    FirstScene.Build();
    Step();
    var tenjin = SingletonCustom<TenjinManager>.Instance;
    // One frame after the scene is built, the Tenjin instance for the key in APK_KEY is connected.
    Assert.True(Tenjin.getInstance((string)Get(tenjin, "APK_KEY")).Connected);
  }

  [Fact]
  public void LongNativeAdTitleScrollsAfterItsDelayAndRestartsWhenChanged() {
    var go = Make("Title");
    var rect = go.AddComponent<RectTransform>();
    // The text is much wider than the 100-unit rect, so it needs to scroll.
    rect.sizeDelta = new Vector2(100, 20);
    var text = Add<Text>(go);
    text.text = "とても長いタイトルの広告です";
    var scroll = Add<NativeAdTextScroll>(go);
    Set(scroll, "mText", text);
    // Scroll speed 60 and a start delay of 1.
    Set(scroll, "SCROLL_SPEED", 60f);
    Set(scroll, "START_INTERVAL", 1f);
    go.SetActive(true);

    // After 30 frames the text is still inside the start delay and has not moved.
    Step(30);
    Assert.Equal(0f, rect.localPosition.x);
    // 60 frames later it has moved more than 20 to the left.
    Step(60);
    Assert.True(rect.localPosition.x < -20f);
    // After a long run the text is still between its own width to the left and the rect's width to
    // the right, so it comes back in and has not run off.
    Step(300);
    Assert.True(rect.localPosition.x > -text.preferredWidth && rect.localPosition.x <= 100f);

    // A short text that fits the rect snaps back to 0 and stays there.
    text.text = "短い";
    Step();
    Assert.Equal(0f, rect.localPosition.x);
    Step(120);
    Assert.Equal(0f, rect.localPosition.x);
  }
}
