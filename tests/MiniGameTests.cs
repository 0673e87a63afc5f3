// The mini game. The ball is tossed until the player hits it, the targets it hits count,
// and the result adds their points (at least the minimum) to the saved points.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests : SceneTest {
  // The mini game screen as its scene holds it: three targets worth 50, 100 and 150 points, the
  // table frame, the racket models and the ball on the layer the racket checks; opened from the
  // title with the given points.
  static Scene_MiniGame Open(int points = 0) {
    var root = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !root.GetFadeFlg(), 300);
    GameSaveData.AddHavePoint(points - GameSaveData.GetHavePoint());

    var model = new GameObject("RacketModel");
    model.AddComponent<MeshRenderer>();
    model.AddComponent<BoxCollider>();
    Set(model.AddComponent<RacketScript>(), "colorMaterial", new[] { new Material((Shader)null) });
    var list = new GameObject("RacketListManager");
    model.transform.SetParent(list.transform);
    list.AddComponent<RacketListManager>().objList = Enumerable.Repeat(model, GameDataParams.GetRacketNum()).ToList();
    Resources.Add("RacketListManager", list);

    var game = Scene.Create<Scene_MiniGame>("Scene_MiniGame", root.transform);
    // The gacha parts the screen's script names are not used by the mini game.
    foreach (var part in new[] { "title", "result", "menu" }) {
      UnityEngine.Object.DestroyImmediate(((Component)Get(game, part)).gameObject);
      Set(game, part, null);
    }
    var targets = new MiniGameTarget[3];
    for (int i = 0; i < targets.Length; i++) {
      var t = Make("Target" + i, game.transform);
      t.AddComponent<Rigidbody>();
      targets[i] = t.AddComponent<MiniGameTarget>();
      Set(targets[i], "point", 50 * (i + 1));
      t.transform.localPosition = new Vector3(i - 1, 7f, 3f);
      t.SetActive(true);
    }
    Set(game, "targetObj", targets);
    var frame = Make("Frame", game.transform);
    frame.AddComponent<MiniGameFrame>();
    Set(game, "frameColliders", new Collider[] { frame.AddComponent<BoxCollider>() });
    frame.SetActive(true);

    var camera = (Camera)Get(game, "mainCamera");
    camera.transform.SetParent(Make("CameraAnchor", game.transform).transform, false);
    camera.transform.parent.gameObject.SetActive(true);
    var ball = (MiniGameBall)Get(game, "ball");
    ball.Rigid = ball.gameObject.AddComponent<Rigidbody>();
    ((MiniGameBallToss)Get(game, "ballToss")).Rigid = ball.Rigid;
    ball.gameObject.AddComponent<MeshRenderer>();
    ball.gameObject.AddComponent<SphereCollider>().radius = 0.01f;
    ball.gameObject.layer = LayerMask.NameToLayer("Ball");
    var smash = (GameObject)Get(ball, "smashEffect");
    for (int i = 0; i < 3; i++) Make("Smash" + i, smash.transform).SetActive(true);
    Set(Get(game, "racket"), "checkLayer", (LayerMask)LayerMask.GetMask("Ball"));
    ((MiniGameBallToss)Get(game, "ballToss")).transform.position = new Vector3(0f, 7.5f, 3f);

    game.gameObject.SetActive(true);
    Step(2);
    return game;
  }

  // The tossed ball flies to the racket (the test moves it: no physics here) while the player
  // swings forward; it then flies on and hits what the test names, in order.
  static void HitTheToss(Scene_MiniGame game, params Component[] hits) {
    var racket = (Racket)Get(game, "racket");
    var ball = (MiniGameBall)Get(game, "ball");
    var toss = (MiniGameBallToss)Get(game, "ballToss");
    Assert.True(Engine.StepUntil(() => ball.gameObject.activeSelf && ball.transform.position == toss.transform.position, 400));
    for (int i = 0; i < 4; i++) {
      racket.transform.position += new Vector3(0f, 0f, 0.2f);
      if (i == 3) ball.transform.position = racket.transform.position + new Vector3(0f, 0f, 0.1f);
      Step();
    }
    foreach (var hit in hits) {
      Step(10);
      Call(hit, "OnCollisionEnter", new Collision(ball.GetComponent<Collider>()));
    }
  }

  static MiniGameTarget[] Targets(Scene_MiniGame game) => (MiniGameTarget[])Get(game, "targetObj");
  static GameObject ResultShown(Scene_MiniGame game) => (GameObject)Get(Get(game, "miniGameResult"), "resultObj");

  [Fact]
  public void ATargetHitAfterTheTossAddsItsPoints() {
    var game = Open(1000);
    game.ClickStartButton();
    // The first toss flies past the racket; the next one comes and is hit.
    var ball = (MiniGameBall)Get(game, "ball");
    Assert.True(Engine.StepUntil(() => ball.gameObject.activeSelf, 400));
    ball.transform.position = new Vector3(0f, 5f, -6f);
    var target = Targets(game).First(t => t.GetPoint() == 150);
    HitTheToss(game, target);
    Assert.True(Engine.StepUntil(() => ResultShown(game).activeSelf, 400));

    Assert.True(target.IsHit);
    Assert.Equal(1150, GameSaveData.GetHavePoint());
    Assert.Equal("1150 P", ((TextMesh)Get(Get(game, "miniGameResult"), "pointText")).text);
    Assert.True(game.isCanReturn);
    NoScriptErrors();
  }

  // What the shot hits, in order: "frame" is the table's frame, "0".."2" the targets worth 50,
  // 100 and 150; a ball that hit the frame first is dead, and no hit at all still pays 50.
  [Theory]
  [InlineData(50)]
  [InlineData(50, "frame", "2")]
  [InlineData(150, "0", "1")]
  public void TheResultPaysTheTargetsTheBallHit(int points, params string[] hits) {
    var game = Open();
    game.ClickStartButton();
    var frame = ((Collider[])Get(game, "frameColliders"))[0].GetComponent<MiniGameFrame>();
    HitTheToss(game, hits.Select(h => h == "frame" ? (Component)frame : Targets(game)[int.Parse(h)]).ToArray());
    Assert.True(Engine.StepUntil(() => ResultShown(game).activeSelf, 400));
    Assert.Equal(points, game.GetTotalPoint());
    Assert.Equal(points, GameSaveData.GetHavePoint());
    NoScriptErrors();
  }

  [Fact]
  public void AfterAPlayTheGameWaitsFiveHours() {
    var game = Open();
    var wait = (GameObject)Get(game, "timeCheckDialog");
    Assert.False(wait.activeSelf);
    game.ClickStartButton();

    game.gameObject.SetActive(false);
    game.gameObject.SetActive(true);
    Step(70);
    Assert.True(wait.activeSelf);
    Assert.StartsWith("遊べるまであと04:59:", ((TMPro.TextMeshPro)Get(game, "timeText")).text);

    PlayerPrefs.SetString(Scene_MiniGame.PREF_MINIGAME_SAVE_TIME, DateTime.Now.AddSeconds(-Scene_MiniGame.PREF_MINIGAME_TIME_SPAN).ToBinary().ToString());
    Step(70);
    Assert.False(wait.activeSelf);
    NoScriptErrors();
  }
}
