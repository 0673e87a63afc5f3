// The start. The first scene's root (as the example builds it) fades into the title; a scene
// change fades out, puts the old scene away and loads the next; the back key closes the top layer.
using UnityEngine;
using Xunit;

public class StartTests : SceneTest {
  [Fact]
  public void StartsIntoTitleThenChangesSceneThroughTheFade() {
    var scene = FirstScene.Build();
    Assert.True(Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300));
    Assert.Equal(SceneManager.SceneType.TITLE, scene.GetNowScene());
    var title = scene.transform.Find("Scene_Title(Clone)");
    Assert.NotNull(title);
    Assert.True(title.gameObject.activeSelf);

    scene.NextScene(SceneManager.SceneType.GACHA);
    Assert.True(scene.GetFadeFlg());
    Step();
    Assert.Equal(SceneManager.SceneType.TITLE, scene.GetNowScene());
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg(), 300));
    Assert.Equal(SceneManager.SceneType.GACHA, scene.GetNowScene());
    Assert.True(scene.CheckPrevScene(SceneManager.SceneType.TITLE));
    Assert.False(title.gameObject.activeSelf);
    Assert.True(scene.transform.Find("Scene_Gacha(Clone)").gameObject.activeSelf);
    Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE));
    NoScriptErrors();
  }

  [Fact]
  public void BackKeyCallsTheTopLayersCloseCallback() {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    var closed = new System.Collections.Generic.List<string>();
    scene.AddNowLayerCloseCallBack(t => closed.Add("screen " + t));
    scene.AddNowLayerCloseCallBack(t => closed.Add("dialog " + t));
    Input.PressKey(KeyCode.Escape);
    Step();
    Assert.Equal(new[] { "dialog BACK_KEY" }, closed);
    NoScriptErrors();
  }
}
