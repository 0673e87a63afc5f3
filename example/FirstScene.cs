// The engine's part of the start: the first scene's root object as the scene file holds it — the
// managers that SceneManager and the screens reach, each on its own object under the root, with
// the references a scene would set (blank objects, see stubs/UnityEngine/Scene.cs).
using UnityEngine;

public static class FirstScene {
  public static SceneManager Build() {
    var root = new GameObject("Main");
    root.SetActive(false);
    var scene = Scene.Create<SceneManager>("SceneManager", root.transform);
    scene.mLoadingManager = Scene.Create<LoadingManager>("LoadingManager", root.transform);
    Scene.Create<AudioManager>("AudioManager", root.transform);
    Scene.Create<DM>("DM", root.transform);
    Scene.Create<TouchManager>("TouchManager", root.transform);
    Scene.Create<TouchHelper>("TouchHelper", root.transform);
    Scene.Create<NiftyNetwork>("NiftyNetwork", root.transform);
    Scene.Create<AdManager>("AdManager", root.transform);
    Scene.Create<HouseAdManager>("HouseAdManager", root.transform);
    Scene.Create<CharacterManager>("CharacterManager", root.transform);
    var help = Scene.Create<Scene_Help>("Scene_Help", root.transform);
    foreach (var hidden in new[] { "mBackGround", "mSelectedIcon", "mReturnButton" }) ((GameObject)Scene.Get(help, hidden)).SetActive(false);
    ((SpriteRenderer)Scene.Get(help, "spriteRenderer")).gameObject.SetActive(false);
    Scene.Create<PointGetProduction>("PointGetProduction", root.transform);
    var points = Scene.Create<PointGetManager>("PointGetManager", root.transform);
    foreach (var hidden in new[] { "mDialogAnchor", "mTouchBlock" }) ((GameObject)Scene.Get(points, hidden)).SetActive(false);
    Scene.Create<ScreenShotManager>("ScreenShotManager", root.transform);
    Scene.Create<DebugManager>("DebugManager", root.transform);
    foreach (Transform child in root.transform) child.gameObject.SetActive(true);
    root.SetActive(true);
    return scene;
  }
}
