// The debug switches and texts work when debug is on, and stay out otherwise.
using UnityEngine;
using Xunit;

/// <summary>
/// Tests switch debug on and off through DebugManager and check which debug-only objects and
/// actions appear.
/// </summary>
public class DebugToolsTests : SceneTest {
  [Fact]
  public void DebugTextShowsOnlyWhileDebugIsOn() {
    var root = Make("DebugManager");
    var manager = Add<DebugManager>(root);
    var text = Make("DebugText", root.transform);
    root.SetActive(true);
    // After two frames with debug off, the DebugText child is hidden.
    Step(2);
    Assert.False(text.activeSelf);
    Assert.False(manager.IsDebug());

    // Turning debug on shows the text on the next frame, and the static Instance reports it.
    manager.SetDebug(true);
    Step();
    Assert.True(text.activeSelf);
    Assert.True(DebugManager.Instance.IsDebug());
    NoScriptErrors();
  }

  [Fact]
  public void AccessFailedSwitchTogglesItsText() {
    var go = Make("OnlineDebugAccessFailed");
    var debug = Add<OnlineDebugAccessFailed>(go);
    var text = Add<TextMesh>(Make("Text", go.transform));
    Set(debug, "text", text);
    go.SetActive(true);
    Step();
    // The switch text starts at OFF and flips to ON after one click.
    Assert.Equal("通信失敗：OFF", text.text);
    debug.ClickSwitch();
    Step();
    Assert.Equal("通信失敗：ON", text.text);
  }

  // The debug-only parts: a DebugObject stays in the scene, the points debug button pays and the
  // FPS tool shows only while debug is on.
  [Theory]
  [InlineData(false)]
  [InlineData(true)]
  public void DebugPartsStayOutWhileDebugIsOff(bool _debug) {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    // Debug is set before the debug parts are made, so each part sees the chosen state when it
    // wakes.
    DebugManager.Instance.SetDebug(_debug);
    var button = Make("DebugButton");
    Add<DebugObject>(button);
    button.SetActive(true);
    // A DebugObject keeps its object active only while debug is on.
    Assert.Equal(_debug, button.activeSelf);
    int had = GameSaveData.GetHavePoint();
    var points = Scene.Create<HavePointDisplay>("HavePoint");
    points.gameObject.SetActive(true);
    points.ClickDebug();
    // The debug points button adds 5000 points and opens a DM dialog, but only while debug is on.
    Assert.Equal(had + (_debug ? 5000 : 0), GameSaveData.GetHavePoint());
    Assert.Equal(_debug, SingletonCustom<DM>.Instance.IsOpen());
    var tool = Scene.Create<DebugTool>("DebugTool");
    // With mDebugTool matching the debug state, the tool stays active and writes "FPS : " text
    // only when debug is on.
    tool.mDebugTool = _debug;
    tool.gameObject.SetActive(true);
    Step(40);
    Assert.Equal(_debug, tool.gameObject.activeSelf);
    Assert.Equal(_debug, tool.mFPS.text.StartsWith("FPS : "));
    NoScriptErrors();
  }
}
