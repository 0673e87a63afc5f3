// Starts the program: builds the first scene and runs frames until the title is up, then plays as a
// new player: closes what the login bonus shows with its own buttons, presses the title's Single
// button and pages through its first-time help, and waits for the racket select, printing each
// scene change and what the title shows.
using System;
using UnityEngine;

public static class Program {
  static SceneManager scene;
  static SceneManager.SceneType? shown;

  public static int Main() {
    scene = FirstScene.Build();
    Wait(() => Time.frameCount > 1 && !scene.GetFadeFlg());
    var title = scene.GetComponentInChildren<Scene_Title>();
    ShowTitle(title);

    var bonus = title.GetComponentInChildren<RoginBonus>();
    var listBack = (GameObject)Scene.Get(bonus, "dialogBack");
    var pointDialog = (GameObject)Scene.Get(bonus, "getPointDialog");
    if (listBack.activeSelf) {
      Wait(() => pointDialog.activeSelf);
      Console.WriteLine($"login bonus: {((TextMesh)Scene.Get(bonus, "getPointText")).text}");
      Engine.Step(90);
      bonus.ClickCloseGetPointDialog();
      Wait(() => !pointDialog.activeSelf);
      bonus.CloseListDialog();
      Wait(() => !listBack.activeSelf);
    }
    Engine.Step(60);
    var house = SingletonCustom<HouseAdManager>.Instance;
    if (house.IsShowNative()) house.adObj.ClickClose();
    ShowTitle(title);

    title.ClickSingleButton();
    var help = SingletonCustom<Scene_Help>.Instance;
    for (int page = 1; help.IsShowHelp(); page++) {
      Console.WriteLine($"help: page {page}");
      Engine.Step(30);
      help.ClickHelp();
    }
    Wait(() => scene.GetNowScene() == SceneManager.SceneType.RACKET_SELECT && !scene.GetFadeFlg());
    foreach (var e in Engine.Errors) Console.WriteLine("script error: " + e);
    return scene.GetNowScene() == SceneManager.SceneType.RACKET_SELECT && Engine.Errors.Count == 0 ? 0 : 1;
  }

  static void ShowTitle(Scene_Title _title) =>
    Console.WriteLine($"title: highest area {((TextMesh)Scene.Get(_title, "textHighestArea")).text}, points {((TextMesh)Scene.Get(_title, "textHavePoint")).text}");

  // Runs frames until the condition holds (at most a minute), printing each scene change.
  static void Wait(Func<bool> _until) {
    Engine.StepUntil(() => {
      if (Time.frameCount > 0 && !scene.GetFadeFlg() && shown != scene.GetNowScene()) {
        shown = scene.GetNowScene();
        Console.WriteLine($"frame {Time.frameCount}: scene {shown} (object {scene.transform.GetChild(scene.transform.childCount - 1).name})");
      }
      return _until();
    }, 3600);
  }
}
