// The match. The first scene runs into the title, SceneManager loads the match scene (built
// here as its prefab would hold it), and the test does the engine's part: touches, the ball's flight
// (where the physics would put it) and the collision messages the physics would send.
using System.Linq;
using UnityEngine;
using Xunit;

// The match scene's prefab and the prefabs its managers load by name, as the scene files would hold
// them: references wired by Scene.Create, the sizes and places the scripts read set here. The table
// top is at y = 7 around the origin, the net along z = 0; the player stands at -z facing +z, the
// CPU's racket sits under an anchor turned round, so that each racket's local frame is its own view.
internal static class MatchScene {
  public static readonly Vector3 COURT = new Vector3(2.4f, 0f, 2.7f), SERVICE = new Vector3(2.4f, 0f, 1.35f);

  internal static T Part<T>(string name, Transform parent) where T : Component => UnityEngine.Scene.Create<T>(name, parent);
  internal static void Set(object o, string f, object v) => UnityEngine.Scene.Set(o, f, v);
  internal static object Get(object o, string f) => UnityEngine.Scene.Get(o, f);

  // Hands a prefab in under its path; its parts, built switched off, are switched on as saved.
  internal static void Prefab(string path, GameObject go) {
    Resources.Add(path, go);
    foreach (var c in go.GetComponentsInChildren<Transform>(true)) c.gameObject.SetActive(true);
  }
  internal static T Effect<T>(string path) where T : Component {
    var c = Part<T>(path, null);
    Prefab(path, c.gameObject);
    return c;
  }
  internal static BoxCollider Box(Transform parent, string name, float z, Vector3 size, string tag = "Untagged") {
    var go = new GameObject(name) { tag = tag };
    go.transform.SetParent(parent, false);
    go.transform.localPosition = new Vector3(0, 0, z);
    var b = go.AddComponent<BoxCollider>();
    b.size = size;
    return b;
  }
  internal static void Sized(Component c, string field, System.Array a) { Set(c, field, a); UnityEngine.Scene.Wire(c); }

  // A super gauge's colours, effect and bar as the scene sizes them.
  internal static void GaugeParts(SuperGauge g) {
    Set(g, "gaugeColor", new Color[2]);
    Set(g, "maxEffectMainColor", new Color[5]);
    Set(g, "maxEffectSubColor", new Color[5]);
    Sized(g, "maxGaugeEffect", new ParticleSystem[1]);
    ((tk2dSlicedController)Get(g, "gauge")).DimensionsX = 200;
  }

  // The ball (the match's or the tutorial's): its renderer, layer, place, collider and effect colours.
  internal static void BallParts(Component ball, int ballLayer) {
    ball.gameObject.AddComponent<MeshRenderer>();
    ball.gameObject.layer = ballLayer;
    ball.transform.localPosition = new Vector3(0, 8f, -3f);
    var sphere = ball.gameObject.AddComponent<SphereCollider>();
    sphere.radius = 0.05f;
    Set(ball, "collider", sphere);
    var superEffect = (SuperMoveEffect)Get(ball, "superEffect");
    Set(superEffect, "mainColor", new Color[5]);
    Set(superEffect, "subColor", new Color[5]);
  }

  public static void Add() {
    var root = new GameObject("Scene_MainGame");
    root.SetActive(false);
    var t = root.transform;
    Part<MainGameManager>("MainGameManager", t);
    Part<StageListManager>("StageListManager", t).resourcesNameList = new System.Collections.Generic.List<string> { "Stage0" };

    // field: table, courts (front, back), service courts (their boxes centred on the net line,
    // from where the serve's aim is measured)
    var mfm = Part<MainFieldManager>("MainFieldManager", t);
    ((Transform)Get(mfm, "deskSurfaceAnchor")).localPosition = new Vector3(0, 7f, 0);
    ((Transform)Get(mfm, "smashHeightBorder")).localPosition = new Vector3(0, 8.2f, 0);
    var desk = (DeskScript)Get(mfm, "deskScript");
    desk.transform.localPosition = new Vector3(0, 7f, 0);
    Set(desk, "deskColList", new[] { Box(desk.transform, "DeskFront", -1.35f, new Vector3(2.4f, 0.1f, 2.7f), "Desk"), Box(desk.transform, "DeskBack", 1.35f, new Vector3(2.4f, 0.1f, 2.7f), "Desk") });
    Set(desk, "courtSize", new[] { Box(desk.transform, "CourtFront", -1.35f, COURT), Box(desk.transform, "CourtBack", 1.35f, COURT) });
    Set(desk, "serviceCourtSize", new[] { Box(desk.transform, "ServiceFront", 0, SERVICE), Box(desk.transform, "ServiceBack", 0, SERVICE) });
    Box(t, "Floor", 0, new Vector3(30, 1, 30), "Floor").isTrigger = true;

    // rackets (each under its anchor), their serve points, ball and gauges
    var mrm = Part<MainRacketManager>("MainRacketManager", t);
    var anchors = new Transform[2];
    var rackets = new MainRacket[2];
    var servePos = new Transform[2];
    var gauges = new SuperGauge[2];
    int ballLayer = LayerMask.NameToLayer("Ball");
    for (int i = 0; i < 2; i++) {
      anchors[i] = new GameObject("RacketAnchor" + i).transform;
      anchors[i].SetParent(mrm.transform, false);
      anchors[i].localRotation = Quaternion.Euler(0, 180f * i, 0);
      servePos[i] = new GameObject("ServePos" + i).transform;
      servePos[i].SetParent(anchors[i], false);
      servePos[i].localPosition = new Vector3(0, Racket.POS_DEF_Y, -3f);
      rackets[i] = Part<MainRacket>("Racket" + i, anchors[i]);
      Set(rackets[i], "racketNo", i);
      Set(rackets[i], "servePoint", null);
      Set(rackets[i], "checkLayer", (LayerMask)(1 << ballLayer));
      Set(rackets[i], "cpuAi", Part<CpuArtificialIntelligence>("CpuAi", rackets[i].transform));
      gauges[i] = Part<SuperGauge>("SuperGauge" + i, mrm.transform);
      Set(gauges[i], "memberNo", i);
      GaugeParts(gauges[i]);
    }
    Set(mfm, "servePos", servePos);
    Set(mrm, "racketCreateAnchor", anchors);
    Set(mrm, "arrayRacket", rackets);
    Set(mrm, "superGauge", gauges);
    var ball = (Ball)Get(mrm, "ball");
    BallParts(ball, ballLayer);

    // layout
    var lm = Part<LayoutManager>("LayoutManager", t);
    Sized(lm, "arrayLayoutRoot", new GameObject[5]);
    Sized(lm, "multiLayoutAnchor", new GameObject[2]);
    Sized((ControlHintManager)Get(lm, "controlHintManager"), "tossHintMoveAnchors", new Transform[2]);
    var balloon = (Balloon)Get(lm, "balloon");
    Set(balloon, "arrayRootBalloon", new Transform[3]);
    Set(balloon, "arraySpBalloon", new tk2dSlicedSprite[3]);
    Sized(balloon, "arrayText", new TextMesh[3]);
    var display = (ScoreDisplay)Get(lm, "scoreDisplay");
    Set(display, "arraySinglePoint", new ScoreSprite[2]);
    Sized(display, "arrayRoot", new GameObject[2]);
    Sized(((ScoreSprite[])Get(display, "arraySinglePoint"))[0], "arraySpNum", new tk2dSprite[2]);
    var board = (ScoreBoard)Get(lm, "scoreBoard");
    Set(board, "arraySinglePointText", new TMPro.TextMeshPro[2]);
    Set(board, "arraySingleDeuce", new GameObject[2]);
    Sized(board, "arraySingleAdvantage", new GameObject[2]);
    var sets = (GameSetBoard)Get(lm, "gameSetBoardSingle");
    foreach (var f in new[] { "gameNum", "gameNumMax", "playerNo" }) Set(sets, f, new tk2dSprite[2]);
    foreach (var f in new[] { "setMarkSingle", "setMarkMulti" }) Set(sets, f, new tk2dSprite[5]);
    Sized(sets, "userName", new TMPro.TextMeshPro[2]);
    var result = (Result)Get(lm, "result");
    Set(result, "arrayRoot", new GameObject[5]);
    foreach (var f in new[] { "arraySingleCurrentSpAreaNum", "arraySingleRecordSpAreaNum" }) Set(result, f, new tk2dSprite[3]);
    foreach (var f in new[] { "arrayPlayerResultSp", "arrayNetworkResultSp", "arrayTounamentResultSp" }) Set(result, f, new tk2dSprite[2]);
    foreach (var f in new[] { "arrayAnimButton", "arrayAnimButtonMulti" }) Set(result, f, new GameObject[2]);
    UnityEngine.Scene.Wire(result);
    ((GameObject)Get(result, "captionCurrentArea")).AddComponent<SpriteColorSetter>();
    Set(Part<TransFade>("TransFade", t), "matTransition", new Material[1]);
    var pause = Part<PauseManager>("PauseManager", t);
    // last, so that the other parts are awake when it starts the match (the scene's script order)
    Part<Scene_MainGame>("Scene_MainGame", t);
    Prefab("Scene_MainGame", root);
    ((GameObject)Get(pause, "rootPause")).SetActive(false);

    // prefabs loaded by name
    Effect<StageScript>("Stage/Stage0");
    var model = new GameObject("Racket", typeof(MeshRenderer), typeof(BoxCollider), typeof(RacketScript));
    Sized(model.GetComponent<RacketScript>(), "colorMaterial", new Material[3]);
    Resources.Add("Racket", model);
    Effect<RacketListManager>(ResourceName.RACKET_LIST_MANAGER).objList = Enumerable.Repeat(model, GameDataParams.GetRacketNum()).ToList();
    for (int i = 0; i < 8; i++) Resources.Add("Trail/Trail_" + i, new GameObject("Trail", typeof(TrailRenderer)));
    for (int i = 0; i < 2; i++) Resources.Add(ResourceName.NET + i, new GameObject("Net", typeof(BoxCollider)) { tag = "Net" });
    Resources.Add("PointEffect", new GameObject("PointEffect", typeof(ParticleSystem)));
    Effect<EffectAreaNum>("EffectAreaNum");
    Effect<EffectBossWarning>("EffectBossWarning");
    var rule = Effect<EffectRuleText>("EffectRuleText");
    Sized(rule, "arrayAnim", new Animation[8]);
    Sized(rule, "arrayObjSprite", new GameObject[8]);
    foreach (var a in (Animation[])Get(rule, "arrayAnim")) a.clip = new AnimationClip();
  }

  // The program from its start to the match: the title, then the match scene as its buttons load it
  // (the mode and members saved before, as the menus would).
  public static SceneManager Start() {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    Add();
    scene.NextScene(SceneManager.SceneType.MAIN_GAME);
    Engine.StepUntil(() => !scene.GetFadeFlg() && !CAC.MGM.IsWait, 600);
    return scene;
  }

  // ---- the engine's part
  public static void Touch(TouchPhase phase) =>
    Input.touches = new[] { new Touch { phase = phase, position = new Vector2(Screen.width / 2f, Screen.height / 4f) } };
  public static void Tap() { Touch(TouchPhase.Began); Engine.Step(); Touch(TouchPhase.Ended); Engine.Step(); Input.touches = new Touch[0]; Engine.Step(); }

  // The player's serve: a tap tosses, the ball comes down, a touch swings the racket through it.
  public static void Serve() {
    Tap();
    CAC.Ball.Rigid.velocity = Vector3.down;
    Touch(TouchPhase.Began); Engine.Step();
    Touch(TouchPhase.Stationary); Engine.Step();
    Input.touches = new Touch[0];
  }

  // The ball comes to a racket; it hits it back (the racket's own check finds it there).
  public static void Return(int racketNo) {
    var racket = CAC.MRM.ArrayRacket[racketNo];
    Assert.True(Engine.StepUntil(() => { CAC.Ball.transform.position = racket.transform.position; return CAC.Ball.LastTouchRacketNo == racketNo && !racket.IsReceiveEnable; }, 30));
  }

  // The ball reaches a place and touches what is there (a collider with that tag).
  public static void Hit(Vector3 pos, string tag) {
    var ball = CAC.Ball;
    ball.transform.position = pos;
    var col = Object.FindObjectsOfType<Collider>().First(c => c.gameObject.tag == tag && c.gameObject != ball.gameObject);
    ball.gameObject.SendMessage(col.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter", col.isTrigger ? (object)col : new Collision(col));
  }
}


public class MatchTests : SceneTest {
  static void Multi(int games, int sets) {
    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
    GameSaveData.SetMemberNum(2);
    GameSaveData.SetPlayerNum(1);
    GameSaveData.SetMainGameGameSetting(games);
    GameSaveData.SetMainGameSetSetting(sets);
  }
  // A point as the ball's messages bring it, then the score display until the next serve.
  static void Point(int racketNo) {
    CAC.LM.AddPoint(racketNo);
    Assert.True(Engine.StepUntil(() => !CAC.MGM.IsPointCnt, 600));
  }

  [Fact]
  public void PlayerServesInTheCpuMissesThePointIsScoredAndTheServeChanges() {
    MatchScene.Start();
    var mgm = CAC.MGM;
    var player = CAC.MRM.ArrayRacket[0];
    Assert.Equal(new[] { 1, 1 }, mgm.ArrayPoint);          // area 1: both start on 15
    Assert.True(player.IsServe);

    MatchScene.Tap();
    Assert.True(player.IsToss);
    CAC.Ball.Rigid.velocity = Vector3.down;                  // past the top of the toss
    MatchScene.Touch(TouchPhase.Began); Step();              // the player swings
    MatchScene.Touch(TouchPhase.Stationary); Step();
    Input.touches = new Touch[0];
    Assert.False(player.IsServe);
    Assert.True(CAC.MRM.ArrayRacket[1].IsReceiveEnable);

    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");        // lands where it was aimed
    Assert.False(CAC.Ball.IsCheckServe);                     // a good serve
    MatchScene.Hit(new Vector3(0, 0, 6), "Floor");           // the CPU does not get to it
    Assert.Equal(new[] { 2, 1 }, mgm.ArrayPoint);

    Assert.True(Engine.StepUntil(() => !mgm.IsPointCnt, 600));
    Assert.Equal(1, CAC.MRM.ServeRacketNo);
    Assert.True(CAC.MRM.ArrayRacket[1].IsServe);
    NoScriptErrors();
  }

  [Fact]
  public void DeuceGamesAndSetsFollowTheSavedSettingsUpToTheResult() {
    Multi(2, 3);
    MatchScene.Start();
    var mgm = CAC.MGM;
    mgm.ArrayPoint = new[] { 3, 2 };
    Point(1);
    Assert.Equal(MainGameManager.DeuceData.DEUCE, mgm.GetDeuceData());
    Point(0);
    Assert.Equal(MainGameManager.DeuceData.AD_1, mgm.GetDeuceData());
    Assert.Equal(new[] { 0, 0 }, mgm.ArrayGame);
    int server = CAC.MRM.ServeRacketNo;
    Point(1);
    Assert.Equal(MainGameManager.DeuceData.DEUCE, mgm.GetDeuceData());
    Assert.Equal(server, 1 - CAC.MRM.ServeRacketNo);         // each point hands the serve over
    Point(0);
    Point(0);
    Assert.Equal(new[] { 1, 0 }, mgm.ArrayGame);             // two clear points win the game
    Assert.Equal(new[] { 0, 0 }, mgm.ArrayPoint);

    mgm.ArrayPoint = new[] { 3, 0 };
    Point(0);                                                // second game: the set
    Assert.Equal(new[] { 1, 0 }, mgm.ArraySet);
    Assert.Equal(new[] { 0, 0 }, mgm.ArrayGame);
    Assert.False(CAC.LM.IsShowResult());

    mgm.ArrayGame = new[] { 1, 0 };
    mgm.ArrayPoint = new[] { 3, 0 };
    CAC.LM.AddPoint(0);                                      // two sets of three: the match
    Assert.True(Engine.StepUntil(() => CAC.LM.IsShowResult(), 600));
    Assert.Equal(new[] { 2, 0 }, mgm.ArraySet);
    Assert.True(mgm.IsWait);
    NoScriptErrors();
  }

  [Fact]
  public void WithoutDeuceFortyAllIsDecidedByTheNextPointAndTheAreaIsCleared() {
    MatchScene.Start();
    var mgm = CAC.MGM;
    mgm.ArrayPoint = new[] { 3, 2 };
    Point(1);
    Assert.Equal(MainGameManager.DeuceData.NONE, mgm.GetDeuceData());
    CAC.LM.AddPoint(0);
    Assert.True(Engine.StepUntil(() => mgm.SingleAreaNum == 2, 600));
    Assert.Equal(new[] { 1, 1 }, mgm.ArrayPoint);
    Assert.Equal(60, GameSaveData.GetSingleAreaPoint());
    NoScriptErrors();
  }

  [Fact]
  public void AServeIntoTheWrongBoxIsAFaultTwiceADoubleFaultAndANetServeThatLandsInIsALet() {
    MatchScene.Start();
    var mgm = CAC.MGM;
    var player = CAC.MRM.ArrayRacket[0];
    var wrongBox = new Vector3(0.6f, 7f, 0.6f);              // served from the right: the box across is on the left

    MatchScene.Serve();
    MatchScene.Hit(new Vector3(0, 7.2f, 0), "Net");
    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");
    Assert.True(Engine.StepUntil(() => player.IsServe, 300));
    Assert.True(CAC.Ball.IsFirstServe);                      // a let: the first serve again

    MatchScene.Serve();
    MatchScene.Hit(wrongBox, "Desk");
    Assert.True(Engine.StepUntil(() => player.IsServe, 300));
    Assert.False(CAC.Ball.IsFirstServe);                     // a fault: the second serve
    Assert.Equal(new[] { 1, 1 }, mgm.ArrayPoint);

    MatchScene.Serve();
    MatchScene.Hit(wrongBox, "Desk");
    Assert.True(Engine.StepUntil(() => mgm.ArrayPoint[1] == 2, 300));   // double fault: the receiver's point
    Assert.Equal(1, mgm.ArrayPoint[0]);
    NoScriptErrors();
  }

  [Fact]
  public void ShotsFillTheGaugeAndATapOnTheFullGaugeMakesTheNextReturnASuperShot() {
    MatchScene.Start();
    var gauge = CAC.MRM.SuperGaugeList[0];
    MatchScene.Serve();
    Assert.Equal(0.15f * CAC.MRM.ArrayRacket[0].GetSuperShotChargeMag(), gauge.GetGaugeValue(), 4);
    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");
    Step(10);
    MatchScene.Return(1);
    Assert.True(CAC.MRM.SuperGaugeList[1].GetGaugeValue() > 0f);
    Assert.False(CAC.Ball.IsSuper);

    gauge.ClickChangeUseSuperShot();
    Assert.False(gauge.IsUseSuperShot);                      // not full yet: the tap does nothing
    CAC.MRM.AddSuperGauge(0, 1f);
    gauge.ClickChangeUseSuperShot();
    Assert.True(gauge.IsUseSuperShot);
    MatchScene.Hit(new Vector3(0.3f, 7f, -1.5f), "Desk");
    Step(10);
    MatchScene.Return(0);
    Assert.True(CAC.Ball.IsSuper);
    Assert.Equal(0f, gauge.GetGaugeValue());
    NoScriptErrors();
  }

  [Fact]
  public void TheCpuPlaysNormalShotsUntilItsGaugeIsFullThenPicksItsSuperShot() {
    Multi(1, 1);
    GameSaveData.SetCpuStrength(GameSaveData.CpuStrength.VERY_STRONG);
    MatchScene.Start();
    var cpuGauge = CAC.MRM.SuperGaugeList[1];
    MatchScene.Serve();
    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");
    int returns = 0;
    while (!CAC.Ball.IsSuper && returns < 20) {
      if (returns == 2) CAC.MRM.AddSuperGauge(1, 1f);
      Step(10);
      MatchScene.Return(1);
      returns++;
      if (CAC.Ball.IsSuper) break;
      Assert.Equal(returns > 2, cpuGauge.IsGaugeMax());
      MatchScene.Hit(new Vector3(0.3f, 7f, -1.5f), "Desk");
      Step(10);
      MatchScene.Return(0);
      MatchScene.Hit(new Vector3(-0.3f, 7f, 1.5f), "Desk");
    }
    Assert.True(CAC.Ball.IsSuper);
    Assert.True(returns > 2);
    Assert.Equal(0f, cpuGauge.GetGaugeValue());
    NoScriptErrors();
  }

  [Fact]
  public void ATournamentMatchSavesTheSetsWonForTheBracket() {
    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
    GameSaveData.SetMainGameGameSetting(1);
    GameSaveData.SetMainGameSetSetting(3);
    MatchScene.Start();
    var mgm = CAC.MGM;
    mgm.ArrayPoint = new[] { 3, 0 };
    Point(0);
    mgm.ArrayPoint = new[] { 0, 3 };
    Point(1);
    mgm.ArrayPoint = new[] { 3, 0 };
    CAC.LM.AddPoint(0);
    Assert.True(Engine.StepUntil(() => CAC.LM.IsShowResult(), 600));
    Assert.Equal(0, GameSaveData.GetTournamentBattleResult(-1, -1, GameSaveData.TournamentType.MAX));
    Assert.Equal(2, GameSaveData.GetTournamentResultPoint(0, -1, -1, GameSaveData.TournamentType.MAX));
    Assert.Equal(1, GameSaveData.GetTournamentResultPoint(1, -1, -1, GameSaveData.TournamentType.MAX));
    NoScriptErrors();
  }

  [Fact]
  public void InTheRallyABallOffTheLinesOrBackFromTheNetIsTheOthersPointAndTheCpuServesInTurn() {
    MatchScene.Start();
    var mgm = CAC.MGM;
    var cpu = CAC.MRM.ArrayRacket[1];
    MatchScene.Serve();
    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");
    Step(10);
    MatchScene.Return(1);
    MatchScene.Hit(new Vector3(0.3f, 7f, -1.5f), "Desk");
    Step(10);
    MatchScene.Return(0);
    MatchScene.Hit(new Vector3(1.5f, 7f, 1f), "Desk");      // on the table, off the lines: out
    Assert.True(Engine.StepUntil(() => mgm.ArrayPoint[1] == 2, 300));

    Assert.True(Engine.StepUntil(() => cpu.IsToss, 600));    // the CPU's serve
    CAC.Ball.Rigid.velocity = Vector3.down;
    Assert.True(Engine.StepUntil(() => !cpu.IsServe, 300));
    MatchScene.Hit(CAC.Ball.ForecastDropPos, "Desk");
    Assert.False(CAC.Ball.IsCheckServe);
    Step(10);
    MatchScene.Return(0);
    MatchScene.Hit(new Vector3(0, 7.2f, 0), "Net");
    MatchScene.Hit(new Vector3(0.3f, 7f, -0.5f), "Desk");   // back on the player's side
    Assert.Equal(new[] { 1, 3 }, mgm.ArrayPoint);
    NoScriptErrors();
  }
}
