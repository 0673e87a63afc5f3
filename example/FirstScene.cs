// The engine's part of the start: the first scene's root object as the scene file holds it — the
// managers that SceneManager and the screens reach, each on its own object under the root, with
// the references a scene would set (blank objects, see stubs/UnityEngine/Scene.cs) — and the
// prefabs that the first screen loads by name.
using UnityEngine;

public static class FirstScene {
  public static SceneManager Build() {
    TitlePrefabs();
    var root = new GameObject("Main");
    root.SetActive(false);
    var scene = Scene.Create<SceneManager>("SceneManager", root.transform);
    scene.mLoadingManager = Scene.Create<LoadingManager>("LoadingManager", root.transform);
    Scene.Create<AudioManager>("AudioManager", root.transform);
    Scene.Create<DM>("DM", root.transform);
    Scene.Create<TouchManager>("TouchManager", root.transform);
    Scene.Create<TouchHelper>("TouchHelper", root.transform);
    Scene.Create<NiftyNetwork>("NiftyNetwork", root.transform);
    var ads = Scene.Create<AdManager>("AdManager", root.transform);
    ((GameObject)Scene.Get(ads.appQuitDialog, "dialogAnchor")).SetActive(false);
    ads.imNativeAdParam_0.adObj = NativeAd("NativeAd0", ads.transform);
    ads.imNativeAdParam_1.adObj = NativeAd("NativeAd1", ads.transform);
    ads.imNativeAdParam_2.adObj = NativeAd("NativeAd2", ads.transform);
    var house = Scene.Create<HouseAdManager>("HouseAdManager", root.transform);
    house.adObj = NativeAd("HouseNativeAd", house.transform);
    // The house apps the scene lists, one for each HouseAdType (placeholders: the apps' names,
    // store ids and art are the scene's and are not here).
    house.appDataList = new HouseAdManager.AppData[(int)HouseAdManager.HouseAdType.MAX];
    for (int i = 0; i < house.appDataList.Length; i++)
      house.appDataList[i] = new HouseAdManager.AppData("app" + i, "", "app" + i, "", new Texture2D(1, 1) { name = "icon" + i }, new Texture2D(1, 1), "", true);
    var character = Scene.Create<CharacterManager>("CharacterManager", root.transform);
    // the supporter's fog for its worried face, a child found by its name
    new GameObject("Foggy", typeof(ParticleSystem), typeof(ParticleScaler)).transform.SetParent(((GameObject)Scene.Get(character, "foggyEffect")).transform, false);
    var help = Scene.Create<Scene_Help>("Scene_Help", root.transform);
    foreach (var hidden in new[] { "mBackGround", "mSelectedIcon", "mReturnButton" }) ((GameObject)Scene.Get(help, hidden)).SetActive(false);
    ((SpriteRenderer)Scene.Get(help, "spriteRenderer")).gameObject.SetActive(false);
    HelpPages(help, 2);
    Scene.Create<PointGetProduction>("PointGetProduction", root.transform);
    var points = Scene.Create<PointGetManager>("PointGetManager", root.transform);
    foreach (var hidden in new[] { "mDialogAnchor", "mTouchBlock" }) ((GameObject)Scene.Get(points, hidden)).SetActive(false);
    Scene.Create<TenjinManager>("TenjinManager", root.transform);
    Scene.Create<ScreenShotManager>("ScreenShotManager", root.transform);
    Scene.Create<DebugManager>("DebugManager", root.transform);
    foreach (Transform child in root.transform) child.gameObject.SetActive(true);
    root.SetActive(true);
    return scene;
  }

  // The title screen's prefab, loaded by SceneManager under its name, and the login bonus dialog
  // that the title opens, with the frame of its point dialog and the cells and marks it loads.
  static void TitlePrefabs() {
    Prefab(Scene.Create<Scene_Title>("Scene_Title"));
    var bonus = Scene.Create<RoginBonus>("RoginBonusDialog");
    new GameObject("Frame", typeof(tk2dSlicedSprite), typeof(BoxCollider)).transform.SetParent(((GameObject)Scene.Get(bonus, "getPointDialog")).transform, false);
    Prefab(bonus);
    Prefab(new GameObject("RoginBonusPointText").AddComponent<TextMesh>());
    Prefab(new GameObject("RoginBonusCheckMark").AddComponent<tk2dSprite>());
  }

  // A prefab handed to Resources under its name, switched on as its copies start.
  public static T Prefab<T>(T _script) where T : Component {
    Resources.Add(_script.name, _script.gameObject);
    _script.gameObject.SetActive(true);
    return _script;
  }

  // Scene_Help's pages as its scene holds them (pictures, blank here, and the page marks under them).
  static void HelpPages(Scene_Help _help, int _num) {
    var marks = new GameObject[_num];
    for (int i = 0; i < _num; i++) {
      marks[i] = new GameObject("Page" + i);
      marks[i].SetActive(false);
      marks[i].transform.SetParent(_help.transform, false);
    }
    Scene.Set(_help, "helpSpriteJp", new Sprite[_num]);
    Scene.Set(_help, "helpSpriteEn", new Sprite[_num]);
    Scene.Set(_help, "mSelectedIconList", marks);
  }

  // A native ad frame as the scene holds it: its picture and button tappable, its load gauge curve.
  static NativeAdManager NativeAd(string name, Transform parent) {
    var ad = Scene.Create<NativeAdManager>(name, parent);
    ad.adTex.gameObject.AddComponent<UnityEngine.UI.Button>();
    ad.adButton.gameObject.AddComponent<UnityEngine.UI.Button>();
    ((System.Collections.Generic.List<AnimationCurve>)Scene.Get(ad, "animetionCarve")).Add(AnimationCurve.Linear(0, 0, 1, 1));
    return ad;
  }
}
