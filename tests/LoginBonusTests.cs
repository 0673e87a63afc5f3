// The login bonus. The title opens the bonus dialog at its start; the first start of a day
// by the server clock stamps the day and grants that day's points (the list restarts with the
// month); the video button doubles them.
using System;
using NCMB;
using UnityEngine;
using Xunit;

public class LoginBonusTests : SceneTest {
  SceneManager scene;
  int opened, ended;

  public LoginBonusTests() {
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    NCMBServer.Reset();
    scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
  }

  public override void Dispose() { NCMBServer.Reset(); base.Dispose(); }

  // The server's clock at noon of that day.
  static void ServerDay(int year, int month, int day) => NCMBServer.ClockOffset = new DateTime(year, month, day, 12, 0, 0) - DateTime.Now;

  // The title's start: the bonus dialog from the first scene's prefab, told what to do when it opens and ends.
  RoginBonus OpenBonus() {
    var title = scene.transform.Find("Scene_Title(Clone)");
    var bonus = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("RoginBonusDialog"), title.position, Quaternion.identity, title)).GetComponent<RoginBonus>();
    bonus.SetCallBackEndProcess(() => ended++);
    bonus.SetCallBackOpenDialog(() => opened++);
    int calls = opened + ended;
    Engine.StepUntil(() => opened + ended > calls, 60);
    return bonus;
  }

  [Fact]
  public void TheFirstStartOfADayGrantsItsPointsOnlyOnce() {
    ServerDay(2031, 5, 1);
    int points = GameSaveData.GetHavePoint();
    var bonus = OpenBonus();
    Assert.Equal((1, 0), (opened, ended));
    Assert.Equal(points + 500, GameSaveData.GetHavePoint());
    Assert.Equal("rogin_5", ((tk2dSprite)Get(bonus, "monthSprite")).CurrentSprite.name);

    Step(240);
    Assert.Equal("500P", ((TextMesh)Get(bonus, "getPointText")).text);
    bonus.CloseListDialog();
    Step(30);
    Assert.Equal((1, 1), (opened, ended));

    OpenBonus();
    Assert.Equal((1, 2), (opened, ended));
    Assert.Equal(points + 500, GameSaveData.GetHavePoint());
    NoScriptErrors();
  }

  // Each new day of a month grants the next cell of the list (500, 100, 100, …); a new month starts
  // the list again, and after the 25th cell of a month nothing more is granted.
  [Fact]
  public void TheListGoesOnDayByDayAndRestartsWithTheMonth() {
    int Granted(int month, int day) {
      ServerDay(2031, month, day);
      int points = GameSaveData.GetHavePoint();
      OpenBonus();
      return GameSaveData.GetHavePoint() - points;
    }
    Assert.Equal(500, Granted(1, 30));
    Assert.Equal(100, Granted(1, 31));
    Assert.Equal(500, Granted(2, 1));
    Assert.Equal(100, Granted(2, 2));
    Assert.Equal(0, Granted(2, 2));
    for (int day = 3; day <= 25; day++) Granted(2, day);
    Assert.Equal(0, Granted(2, 26));
    Assert.Equal(500, Granted(3, 1));
    NoScriptErrors();
  }

  [Fact]
  public void TheVideoDoublesTheDaysPoints() {
    ServerDay(2031, 5, 2);
    int points = GameSaveData.GetHavePoint();
    var bonus = OpenBonus();
    Step(240);
    bonus.ClickVideoAdButton();
    Step(10);
    Assert.Equal(points + 1000, GameSaveData.GetHavePoint());
    Assert.Equal("<color=#FF5050FF>1000P</color>", ((TextMesh)Get(bonus, "getPointText")).text);
    bonus.ClickCloseGetPointDialog();
    Step(30);
    Assert.Equal(1, ended);
    NoScriptErrors();
  }

  [Fact]
  public void WithoutTheNetworkThereIsNoBonusAndTheVideoTellsOfTheFailure() {
    Application.internetReachability = NetworkReachability.NotReachable;
    int points = GameSaveData.GetHavePoint();
    var bonus = OpenBonus();
    Assert.Equal((0, 1), (opened, ended));
    Assert.Equal(points, GameSaveData.GetHavePoint());

    bonus.ClickVideoAdButton();
    Assert.True(DM.Instance.IsOpen());
    Assert.Equal(points, GameSaveData.GetHavePoint());
    NoScriptErrors();
  }
}
