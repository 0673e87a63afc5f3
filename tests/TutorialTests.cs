// The tutorial. Its scene (built here as its prefab would hold it, beside the match scene of
// tests/MatchTests.cs that it hands on to) talks the player through moving, serving, the power
// shot and the super shot; each practice goes on only when it succeeds, and the end is saved.
using System.Linq;
using UnityEngine;
using Xunit;
using static MatchScene;

internal static class TutorialScene {
  public static void Add() {
    var root = new GameObject("Scene_Tutorial");
    root.SetActive(false);
    var t = root.transform;
    Part<MainRacketManager>("MainRacketManager", t);         // the racket list the rackets load from
    var tm = Part<TutorialManager>("TutorialManager", t);
    ((Transform)Get(tm, "surfaceAnchor")).localPosition = new Vector3(0, 7f, 0);
    var camera = (Camera)Get(tm, "stageCamera");
    camera.transform.localPosition = new Vector3(0, 16f, -6f);
    camera.transform.localRotation = Quaternion.Euler(60f, 0, 0);
    Set(tm, "deskColList", new[] { Box(t, "DeskFront", -1.35f, COURT, "Desk"), Box(t, "DeskBack", 1.35f, COURT, "Desk") });
    Set(tm, "courtSize", new[] { Box(t, "CourtFront", -1.35f, COURT), Box(t, "CourtBack", 1.35f, COURT) });
    Set(tm, "serviceCourtSize", new[] { Box(t, "ServiceFront", 0, SERVICE), Box(t, "ServiceBack", 0, SERVICE) });
    foreach (var b in ((BoxCollider[])Get(tm, "deskColList")).Concat((BoxCollider[])Get(tm, "courtSize")).Concat((BoxCollider[])Get(tm, "serviceCourtSize")))
      b.transform.SetLocalPositionY(7f);
    Box(t, "Net", 0, new Vector3(2.4f, 0.2f, 0.05f), "Net").transform.SetLocalPositionY(7.1f);
    Box(t, "Floor", 0, new Vector3(30, 1, 30), "Floor").isTrigger = true;
    var touchPlane = Box(t, "TouchPlane", 0, new Vector3(6, 0.01f, 8));
    touchPlane.transform.SetLocalPositionY(Racket.POS_DEF_Y);
    touchPlane.gameObject.layer = LayerMask.NameToLayer("CheckTouchPos");

    int ballLayer = LayerMask.NameToLayer("Ball");
    var rackets = new TutorialRacket[2];
    for (int i = 0; i < 2; i++) {
      var anchor = new GameObject("RacketAnchor" + i).transform;
      anchor.SetParent(t, false);
      anchor.localRotation = Quaternion.Euler(0, 180f * i, 0);
      var servePoint = new GameObject("ServePoint" + i).transform;
      servePoint.SetParent(anchor, false);
      servePoint.localPosition = new Vector3(0, Racket.POS_DEF_Y, -3f);
      rackets[i] = Part<TutorialRacket>("Racket" + i, anchor);
      Set(rackets[i], "racketNo", i);
      Set(rackets[i], "servePoint", servePoint);
      Set(rackets[i], "playType", (Racket.PlayType)i);
      Set(rackets[i], "checkLayer", (LayerMask)(1 << ballLayer));
    }
    Set(tm, "arrayRacket", rackets);
    var gauges = new[] { Part<SuperGauge>("SuperGauge0", t), Part<SuperGauge>("SuperGauge1", t) };
    foreach (var g in gauges) MatchScene.GaugeParts(g);
    Set(tm, "superGauge", gauges);
    var ball = (TutorialBall)Get(tm, "ball");
    MatchScene.BallParts(ball, ballLayer);
    Part<Scene_Tutorial>("Scene_Tutorial", t);
    Prefab("Scene_Tutorial", root);
    ((GameObject)Get(tm, "tutorialFade")).SetActive(false);
  }

  public static TutorialManager TM => SingletonCustom<TutorialManager>.Instance;
  public static TutorialBall Ball => (TutorialBall)Get(TM, "ball");
  public static TutorialRacket Player => ((TutorialRacket[])Get(TM, "arrayRacket"))[0];
  public static int Step => (int)Get(TM, "tutorialIdx");

  // ---- the engine's part
  // A finger on the screen over a place on the table (the stage camera's view).
  public static void Touch(TouchPhase phase, params Vector3[] at) {
    var camera = (Camera)Get(TM, "stageCamera");
    Input.touches = at.Select(p => new Touch { phase = phase, position = (Vector2)camera.WorldToScreenPoint(p) }).ToArray();
  }
  public static void Release() => Input.touches = new Touch[0];

  // The player's serve: a tap tosses, the ball comes down, a touch swings the racket through it.
  public static void Serve() {
    var at = new Vector3(0.6f, Racket.POS_DEF_Y, -3f);       // over the racket on the right
    Touch(TouchPhase.Began, at); Engine.Step();
    Touch(TouchPhase.Ended, at); Engine.Step();
    Release(); Engine.Step();
    Ball.Rigid.velocity = Vector3.down;
    Touch(TouchPhase.Began, at); Engine.Step();
    Touch(TouchPhase.Stationary, at); Engine.Step();
    Release();
  }

  // The ball comes to the player's racket while the finger(s) slide it sideways.
  public static void SwingThrough(int fingers) {
    var racket = Player;
    Vector3 at = racket.transform.position;
    for (int i = 0; i < 30 && Ball.LastTouchRacketNo != 0; i++) {
      at.x = -0.6f + 0.06f * i;
      Touch(i == 0 ? TouchPhase.Began : TouchPhase.Moved, Enumerable.Repeat(at, fingers).ToArray());
      Engine.Step();
      if (i >= 4) Ball.transform.position = racket.transform.position;
    }
    Release();
  }

  // The ball flies a little, lands and touches what is there (a collider with that tag).
  public static void Hit(Vector3 pos, string tag) {
    Engine.Step(10);
    Ball.transform.position = pos;
    var col = Object.FindObjectsOfType<Collider>().First(c => c.gameObject.tag == tag && c.gameObject != Ball.gameObject);
    Ball.gameObject.SendMessage(col.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", col.isTrigger ? (object)col : new Collision(col));
  }
}

public class TutorialTests : SceneTest {
  static SceneManager StartTutorial() {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    MatchScene.Add();
    TutorialScene.Add();
    scene.NextScene(SceneManager.SceneType.TUTORIAL);
    Engine.StepUntil(() => !scene.GetFadeFlg() && TutorialScene.TM != null && TutorialScene.TM.IsTutorialTalk, 600);
    return scene;
  }
  static void TalkTo(int step) {
    while (TutorialScene.Step < step) TutorialScene.TM.ClickTutorial();
  }

  [Fact]
  public void TheStepsGoInOrderAndTheEndIsSaved() {
    var scene = StartTutorial();
    var tm = TutorialScene.TM;
    Assert.Equal(0, TutorialScene.Step);

    TalkTo(5);                                               // moving the racket
    Assert.True(tm.IsWaitBasicMove);
    Assert.False(tm.IsTutorialTalk);
    for (int i = 0; i < 80 && tm.IsWaitBasicMove; i++) {
      TutorialScene.Touch(i == 0 ? TouchPhase.Began : TouchPhase.Moved, new Vector3(Mathf.Sin(i * 0.3f), 7.3f, -2.5f));
      Step();
    }
    TutorialScene.Release();
    Assert.Equal(6, TutorialScene.Step);

    TalkTo(16);                                              // the serve
    Assert.True(tm.IsWaitServe);
    TutorialScene.Serve();
    TutorialScene.Hit(TutorialScene.Ball.ForecastDropPos, "Desk");
    TutorialScene.Hit(new Vector3(0, 0, 6), "Floor");
    Assert.Equal(17, TutorialScene.Step);

    TalkTo(22);                                              // the power shot: a full charge and a swing
    Assert.True(tm.IsWaitSmash);
    TutorialScene.Hit(TutorialScene.Ball.ForecastDropPos, "Desk");
    Step(70);
    TutorialScene.SwingThrough(1);
    Assert.True(TutorialScene.Ball.IsSmash);
    TutorialScene.Hit(new Vector3(0, 7f, 1.5f), "Desk");
    TutorialScene.Hit(new Vector3(0, 0, 6), "Floor");
    Assert.Equal(23, TutorialScene.Step);

    TalkTo(29);                                              // the super shot: two fingers on a full gauge
    Assert.True(tm.IsWaitSuper);
    Assert.True(tm.SuperGaugeList[0].IsGaugeMax());
    TutorialScene.Hit(TutorialScene.Ball.ForecastDropPos, "Desk");
    TutorialScene.SwingThrough(2);
    Assert.True(TutorialScene.Ball.IsSuper);
    TutorialScene.Hit(new Vector3(0, 7f, 1.5f), "Desk");
    TutorialScene.Hit(new Vector3(0, 0, 6), "Floor");
    Assert.Equal(30, TutorialScene.Step);

    Assert.False(GameSaveData.GetTutorial());
    TalkTo(TutorialTextData.arrayText.Length);
    Assert.True(GameSaveData.GetTutorial());
    Assert.True(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE));
    Assert.True(scene.GetFadeFlg());                         // on to the match
    Assert.True(scene.CheckNextScene(SceneManager.SceneType.MAIN_GAME));
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg(), 300));
    Assert.Equal(SceneManager.SceneType.MAIN_GAME, scene.GetNowScene());
    NoScriptErrors();
  }

  [Fact]
  public void AFailedPracticeIsSetUpAgainAndItsStepWaits() {
    StartTutorial();
    var tm = TutorialScene.TM;
    var ball = TutorialScene.Ball;
    TalkTo(16);
    TutorialScene.Serve();
    Assert.False(TutorialScene.Player.IsServe);
    TutorialScene.Hit(new Vector3(0.6f, 7f, 0.6f), "Desk");   // served from the right into the right: out
    Assert.True(TutorialScene.Player.IsServe);               // serve again
    Assert.True(tm.IsWaitServe);
    Assert.Equal(16, TutorialScene.Step);

    tm.IsWaitServe = false;
    TalkTo(22);
    TutorialScene.Hit(ball.ForecastDropPos, "Desk");
    Assert.True(Engine.StepUntil(() => { ball.transform.position = TutorialScene.Player.transform.position; return ball.LastTouchRacketNo == 0; }, 30));
    Assert.False(ball.IsSmash);                              // a plain return, not a power shot
    TutorialScene.Hit(new Vector3(0, 7f, 1.5f), "Desk");
    TutorialScene.Hit(new Vector3(0, 0, 6), "Floor");
    Assert.Equal(1, ball.LastTouchRacketNo);                 // the CPU tosses again
    Assert.True(tm.IsWaitSmash);
    Assert.Equal(22, TutorialScene.Step);
    NoScriptErrors();
  }
}
