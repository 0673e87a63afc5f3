// Starts the program: builds the first scene and runs frames until the title is up, then asks for
// the racket select as the title's Single button does, printing each scene change.
using System;
using UnityEngine;

public static class Program {
  public static int Main() {
    var scene = FirstScene.Build();
    foreach (var next in new[] { SceneManager.SceneType.TITLE, SceneManager.SceneType.RACKET_SELECT }) {
      if (next != scene.GetNowScene()) scene.NextScene(next);
      Engine.StepUntil(() => !scene.GetFadeFlg() && Time.frameCount > 0, 600);
      Console.WriteLine($"frame {Time.frameCount}: scene {scene.GetNowScene()} (object {scene.transform.GetChild(scene.transform.childCount - 1).name})");
    }
    foreach (var e in Engine.Errors) Console.WriteLine("script error: " + e);
    return scene.GetNowScene() == SceneManager.SceneType.RACKET_SELECT && Engine.Errors.Count == 0 ? 0 : 1;
  }
}
