// The gacha. A draw costs points (too few: the dialog offering points), a racket comes out
// by the rarity table and is owned and saved; retry; screenshot and share of the result.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test opens the gacha with a set number of points and plays a draw. The ball and racket are
/// moved by hand, and the tests check the points, the owned rackets and the result screen.
/// </summary>
public class GachaTests : SceneTest {
  // The gacha screen as its scene holds it (racket models, capsule prefab, the fade), opened from
  // the title with the given points.
  static Scene_Gacha Open(int points) {
    var root = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !root.GetFadeFlg(), 300);
    // Adds the difference to reach the requested points. For example, with 250 held and 600 asked,
    // 350 is added; if fewer are asked, a negative amount is added.
    GameSaveData.AddHavePoint(points - GameSaveData.GetHavePoint());

    var model = new GameObject("RacketModel");
    model.AddComponent<MeshRenderer>();
    model.AddComponent<BoxCollider>();
    // Three colour materials, one for each colour index the racket model can take.
    Set(model.AddComponent<RacketScript>(), "colorMaterial", new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) });
    var list = new GameObject("RacketListManager");
    model.transform.SetParent(list.transform);
    // The same model is repeated once for every racket number, so any racket drawn has a model.
    list.AddComponent<RacketListManager>().objList = Enumerable.Repeat(model, GameDataParams.GetRacketNum()).ToList();
    Resources.Add("RacketListManager", list);

    var capsule = new GameObject("Capsule");
    capsule.AddComponent<Rigidbody>();
    new GameObject("Upper").AddComponent<MeshRenderer>().transform.SetParent(capsule.transform);
    new GameObject("Lower").AddComponent<MeshRenderer>().transform.SetParent(capsule.transform);
    // The capsule has Upper and Lower renderers and is registered in Resources, then added as the
    // gacha's capsule prefab.
    Scene.Wire(capsule.AddComponent<GachaCapsule>());
    Resources.Add("Capsule", capsule);

    var fade = Make("Fade", root.transform);
    var cover = fade.AddComponent<FadeUI>();
    Scene.Wire(cover);
    fade.AddComponent<Fade>();
    fade.SetActive(true);

    var gacha = Scene.Create<Scene_Gacha>("Scene_Gacha", root.transform);
    gacha.capsulePrefab.Add(capsule.GetComponent<GachaCapsule>());
    // The capsules are made during the draw: the scene's slots are empty.
    foreach (var c in gacha.capsules.Concat(gacha.capsuleList.capsule)) Object.DestroyImmediate(c.gameObject);
    // Empty slots: 5 capsules and 6 in the capsule list, filled as draws make them.
    gacha.capsules = new GachaCapsule[5];
    gacha.capsuleList.capsule = new GachaCapsule[6];
    var result = (GachaResult)Get(gacha, "result");
    Set(result, "racketListManager", list.GetComponent<RacketListManager>());
    // Three stars under the result, for the rarities.
    Set(result, "rareStar", new[] { Make("Star1", result.transform), Make("Star2", result.transform), Make("Star3", result.transform) });
    // The ball is on the layer the racket checks; it is tossed from across the table.
    var ball = (GachaBall)Get(gacha, "ball");
    // The ball and the toss share one Rigidbody, so the toss moves the same ball the racket
    // checks.
    ball.Rigid = ball.gameObject.AddComponent<Rigidbody>();
    ((GachaBallToss)Get(gacha, "ballToss")).Rigid = ball.Rigid;
    ball.gameObject.AddComponent<MeshRenderer>();
    ball.gameObject.AddComponent<SphereCollider>().radius = 0.01f;
    ball.gameObject.layer = LayerMask.NameToLayer("Ball");
    Set(Get(gacha, "racket"), "checkLayer", (LayerMask)LayerMask.GetMask("Ball"));
    ((GachaBallToss)Get(gacha, "ballToss")).transform.position = new Vector3(0f, 7.5f, 3f);

    gacha.gameObject.SetActive(true);
    Step(2);
    return gacha;
  }

  // The ball is tossed and flies to the racket (no physics here: the test moves it) while the
  // player swings the racket forward; then the capsule and the result come out.
  static void PlayToResult(Scene_Gacha gacha) {
    var racket = (Racket)Get(gacha, "racket");
    var ball = (GachaBall)Get(gacha, "ball");
    var toss = (GachaBallToss)Get(gacha, "ballToss");
    // Waits, for up to 400 frames, until the ball is active, sits at the toss point and can be
    // missed.
    Assert.True(Engine.StepUntil(() => ball.gameObject.activeSelf && ball.transform.position == toss.transform.position && ball.missEnable, 400));
    // The racket moves 0.2 forward on each of four frames. On the last frame the ball is placed
    // 0.1 in front of it (ball radius 0.01), so the swing meets the ball.
    for (int i = 0; i < 4; i++) {
      racket.transform.position += new Vector3(0f, 0f, 0.2f);
      if (i == 3) ball.transform.position = racket.transform.position + new Vector3(0f, 0f, 0.1f);
      Step();
    }
    // Up to 1200 frames for the capsule and result to finish, shown by isCanReturn.
    Assert.True(Engine.StepUntil(() => gacha.isCanReturn, 1200));
  }

  static GachaTitle Title(Scene_Gacha gacha) => (GachaTitle)Get(gacha, "title");
  static GachaResult Result(Scene_Gacha gacha) => (GachaResult)Get(gacha, "result");

  [Fact]
  public void DrawCostsPointsGivesAnOwnedSavedRacketAndSharesIt() {
    var gacha = Open(600);
    Title(gacha).ClickGacha();
    // 600 before and 100 after, so one draw costs 500 here.
    Assert.Equal(100, GameSaveData.GetHavePoint());
    PlayToResult(gacha);

    int no = gacha.GetRacketDataNum;
    string name = GameDataParams.GetRacketData(no).name;
    // The racket is unlocked in the drawn colour, and its name appears on the result.
    Assert.True(GameSaveData.IsUnlockRacket(no, gacha.GetRacketDataColor));
    Assert.True(((GameObject)Get(Result(gacha), "active")).activeSelf);
    Assert.Equal(name, ((TextMesh)Get(Result(gacha), "racketNameText")).text);

    // The shared text contains the racket name.
    Result(gacha).ClickTwitter();
    Assert.Contains(name, Twitter.LastText);
    // Two frames after the camera button, the screenshot dialog is open and everything is paused.
    // Closing it lifts the pause.
    Result(gacha).ClickCamera();
    Step(2);
    Assert.True(ScreenShotManager.Instance.IsDialogFlg());
    Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.ALL));
    ScreenShotManager.Instance.ClickClose();
    Assert.True(StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.NONE));
    NoScriptErrors();
  }

  [Theory]
  [InlineData(false, Scene_Gacha.PLAY_POINT - 1)]
  [InlineData(true, Scene_Gacha.PLAY_POINT_FIVE - 1)]
  public void TooFewPointsOpenTheDialogOfferingPoints(bool five, int points) {
    var gacha = Open(points);
    if (five) Title(gacha).Click5Gacha(); else Title(gacha).ClickGacha();
    Step(60);
    // No points are taken, the screen still takes clicks, and the dialog's first button opens the
    // points dialog.
    Assert.Equal(points, GameSaveData.GetHavePoint());
    Assert.True(gacha.IsCanClick());
    Assert.True(DM.Instance.IsOpen());
    DM.Instance.ClickButton(0);
    Assert.True(PointGetManager.Instance.IsOpenDialog());
    NoScriptErrors();
  }

  [Fact]
  public void FiveDrawsGiveFiveDifferentRacketsAndTheResultRetries() {
    // Enough points for a five-draw plus one retry.
    var gacha = Open(Scene_Gacha.PLAY_POINT_FIVE + Scene_Gacha.PLAY_POINT);
    Title(gacha).Click5Gacha();
    Assert.Equal(Scene_Gacha.PLAY_POINT, GameSaveData.GetHavePoint());
    PlayToResult(gacha);
    var five = gacha.GetRacketDataNumFive.ToArray();
    // The five rackets are all different, each is owned in colour 0, and each of the five result
    // slots holds one model.
    Assert.Equal(5, five.Distinct().Count());
    Assert.All(five, no => Assert.True(GameSaveData.IsUnlockRacket(no, GameSaveData.RACKET_COLOR_TYPE.COLOR_0)));
    Assert.All((Transform[])Get(Result(gacha), "fiveRacketParents"), t => Assert.Equal(1, t.childCount));

    // Retry is a single draw and spends the remaining PLAY_POINT, leaving 0.
    Result(gacha).ClickRetry();
    Assert.Equal(0, GameSaveData.GetHavePoint());
    Assert.False(gacha.isFive);
    // Escape during the retry does not start a scene fade.
    Input.PressKey(KeyCode.Escape);
    Step();
    Assert.False(SingletonCustom<SceneManager>.Instance.GetFadeFlg());
    PlayToResult(gacha);
    // The retry gives a racket that is not one of the five.
    Assert.DoesNotContain(gacha.GetRacketDataNum, five);
    Assert.True(GameSaveData.IsUnlockRacket(gacha.GetRacketDataNum, GameSaveData.RACKET_COLOR_TYPE.COLOR_0));
    NoScriptErrors();
  }

  [Fact]
  public void RarityTableDrawsOnlyGachaRacketsWithoutRepeatsUntilTenAreOwned() {
    var gacha = Open(0);
    // Rackets that unlock by count or by tournament are never drawn.
    var locked = GameDataParams.RACKET_UNLOCK_NEED_NUM.Keys.Concat(GameDataParams.RACKET_TOURNAMENT_UNLOCK_NEED_NUM.Keys).ToList();
    var drawn = new List<int>();
    var byBall = new Dictionary<GachaBall.ColorType, HashSet<GameDataParams.Rarity>> {
      { GachaBall.ColorType.Normal, new HashSet<GameDataParams.Rarity>() }, { GachaBall.ColorType.Boss, new HashSet<GameDataParams.Rarity>() } };
    // 300 draws through SelectGetRacketData alone, so no points are needed. Each draw records the
    // ball colour and the rarity drawn.
    for (int i = 0; i < 300; i++) {
      gacha.SelectGetRacketData();
      drawn.Add(gacha.GetRacketDataNum);
      byBall[gacha.rareBall].Add(GameDataParams.GetRacketData(gacha.GetRacketDataNum).rarity);
    }
    // The first ten draws are all different, and later draws repeat some of them.
    Assert.Equal(10, drawn.Take(10).Distinct().Count());
    Assert.Contains(drawn.Skip(10), no => drawn.Take(10).Contains(no));
    Assert.DoesNotContain(drawn, no => locked.Contains(no));
    // The normal ball gives three rarities over the run. The boss ball gives at least one rarity,
    // and never NORMAL.
    Assert.Equal(3, byBall[GachaBall.ColorType.Normal].Count);
    Assert.DoesNotContain(GameDataParams.Rarity.NORMAL, byBall[GachaBall.ColorType.Boss]);
    Assert.NotEmpty(byBall[GachaBall.ColorType.Boss]);
    NoScriptErrors();
  }
}
