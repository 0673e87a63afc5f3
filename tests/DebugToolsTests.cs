// Job 20: the debug switches and texts work when debug is on, and stay out otherwise.
using UnityEngine;
using Xunit;

public class DebugToolsTests : SceneTest {
  [Fact]
  public void DebugTextShowsOnlyWhileDebugIsOn() {
    var root = Make("DebugManager");
    var manager = Add<DebugManager>(root);
    var text = Make("DebugText", root.transform);
    root.SetActive(true);
    Step(2);
    Assert.False(text.activeSelf);
    Assert.False(manager.IsDebug());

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
    Assert.Equal("通信失敗：OFF", text.text);
    debug.ClickSwitch();
    Step();
    Assert.Equal("通信失敗：ON", text.text);
  }
}
