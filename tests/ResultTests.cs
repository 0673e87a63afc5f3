// The result of a single-play run and the points. A lost area ends the run: the points of
// the areas played go into the saved points, the area record is kept, and the point-get dialog
// (in the first scene) pays its video bonus. The match scene is built in tests/MatchTests.cs.
using UnityEngine;
using Xunit;

public class ResultTests : SceneTest {
  static DM Dialog => SingletonCustom<DM>.Instance;

  // The CPU takes the area's last point.
  static void LoseTheArea() {
    CAC.MGM.ArrayPoint = new[] { 1, 3 };
    CAC.LM.AddPoint(1);
  }

  [Fact]
  public void ALostRunAddsItsPointsKeepsTheAreaRecordAndThePointDialogPaysTheVideoBonus() {
    MatchScene.Start();
    int had = GameSaveData.GetHavePoint();
    var mgm = CAC.MGM;
    mgm.ArrayPoint = new[] { 3, 1 };
    CAC.LM.AddPoint(0);                                      // area 1 cleared
    Assert.True(Engine.StepUntil(() => mgm.SingleAreaNum == 2 && !mgm.IsWait, 600));
    LoseTheArea();
    Assert.True(Engine.StepUntil(() => Dialog.IsOpen(), 600));   // retry with a video?
    Dialog.ClickButton(1);                                   // no
    Assert.True(CAC.LM.IsShowResult());
    Assert.Equal(had + 60, GameSaveData.GetHavePoint());
    Assert.Equal(0, GameSaveData.GetSingleAreaPoint());
    Assert.Equal(2, GameSaveData.GetHighestReachingArea());

    var points = SingletonCustom<PointGetManager>.Instance;
    var result = Object.FindObjectOfType<Result>();
    result.ClickPoingGet();
    Assert.True(points.IsOpenDialog());
    Assert.Equal($"{had + 60}P", ((TextMesh)Get(points, "mHavePointText")).text);
    points.ClickMovieAdButton();
    Assert.True(Engine.StepUntil(() => GameSaveData.GetHavePoint() == had + 160, 300));
    Assert.Equal($"{had + 160}P", ((TextMesh)Get(points, "mHavePointText")).text);
    points.ClickMovieAdButton();                             // the next video only after a while
    Step(60);
    Assert.Equal(had + 160, GameSaveData.GetHavePoint());
    points.DialogContract();
    Assert.True(Engine.StepUntil(() => !points.IsOpenDialog(), 120));
    NoScriptErrors();
  }

  [Fact]
  public void AVideoRetryReplaysTheLostAreaOnceKeepingItsPointsAndALowerAreaKeepsTheRecord() {
    GameSaveData.SetHighestReachingArea(5);
    GameSaveData.SetSelectArea(2);
    var scene = MatchScene.Start();
    int had = GameSaveData.GetHavePoint();
    var mgm = CAC.MGM;
    LoseTheArea();
    Assert.True(Engine.StepUntil(() => Dialog.IsOpen(), 600));
    Dialog.ClickButton(0);                                   // yes: a video, then the area again
    Assert.True(Engine.StepUntil(() => scene.GetFadeFlg(), 300));
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg() && !mgm.IsWait, 600));
    Assert.Equal(2, mgm.SingleAreaNum);
    Assert.Equal(new[] { 1, 1 }, mgm.ArrayPoint);
    Assert.Equal(30, GameSaveData.GetSingleAreaPoint());

    LoseTheArea();
    Assert.True(Engine.StepUntil(() => CAC.LM.IsShowResult(), 600));
    Assert.False(Dialog.IsOpen());                           // one retry only
    Assert.Equal(had + 30, GameSaveData.GetHavePoint());
    Assert.Equal(5, GameSaveData.GetHighestReachingArea());
    Assert.Equal(0, GameSaveData.GetVideoContinue());
    NoScriptErrors();
  }
}
