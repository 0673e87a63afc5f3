// Help, tips and hints; the supporter character; the review request and the quit dialog.
using UnityEngine;
using Xunit;

/// <summary>
/// Tests cover the help pages, tips, the toss hint, the supporter character, the review dialog and
/// the quit dialog, driven through their singletons and clicks.
/// </summary>
public class HelpCharacterTests : SceneTest {
  public override void Dispose() {
    // Reachability is static, so it is set back to LAN for the tests that follow.
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    base.Dispose();
  }

  [Fact]
  public void TitleHelpIsShownTheFirstTimeThenTheActionRuns() {
    var scene = TitleScreen.Start(out var title);
    var help = SingletonCustom<Scene_Help>.Instance;
    var marks = (GameObject[])Get(help, "mSelectedIconList");
    // The first gacha click shows the help instead of leaving, with the first page marker lit.
    title.ClickGachaButton();
    Assert.True(help.IsShowHelp());
    Assert.True(marks[0].activeSelf);
    help.ClickHelp();                                 // next page
    Assert.Equal((false, true), (marks[0].activeSelf, marks[1].activeSelf));
    Assert.False(scene.GetFadeFlg());
    help.ClickHelp();                                 // past the last page: closed, then the action
    Assert.False(help.IsShowHelp());
    // Once the last page closes, the scene moves to the gacha.
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.GACHA));

    scene.NextScene(SceneManager.SceneType.TITLE);
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.TITLE));
    title.ClickHelpButton();                          // the help button always shows it
    Assert.True(help.IsShowHelp());
    help.ClickCloseHelp();
    Assert.False(scene.GetFadeFlg());
    title.ClickPleasureBtn();                         // seen once: the action runs at once
    Assert.False(help.IsShowHelp());
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MINI_GAME));
    NoScriptErrors();
  }

  [Fact]
  public void TipsChangeOnEveryTapAndNeverRepeatAtOnce() {
    var tips = Scene.Create<TipsManager>("Tips");
    Scene.Create<AudioManager>("AudioManager").gameObject.SetActive(true);
    tips.gameObject.SetActive(true);
    var text = (UnityEngine.UI.Text)Get(tips, "textUI");
    string before = null;
    // Each of 200 taps shows an entry of TipsManager.Tips that differs from the one before.
    for (int i = 0; i < 200; i++) {
      tips.ClickTips();
      Assert.Contains(text.text, TipsManager.Tips);
      Assert.NotEqual(before, text.text);
      before = text.text;
    }
  }

  // The toss hint: the finger fades in, moves from the first anchor to the second, fades out and
  // starts again; stopped, it fades out and stays out.
  [Fact]
  public void TossHintRunsItsLoopAndFadesOutWhenStopped() {
    var hint = Scene.Create<ControlHintManager>("ControlHint");
    var anchors = new[] { Make("From", hint.transform).transform, Make("To", hint.transform).transform };
    // The second anchor sits 100 above the first.
    anchors[1].localPosition = new Vector3(0, 100, 0);
    Set(hint, "tossHintMoveAnchors", anchors);
    var finger = (tk2dSpriteController)Get(hint, "singleFinger");
    hint.gameObject.SetActive(true);
    hint.ShowTossHint();
    // After 31 frames the finger has fully faded in.
    Step(31);
    Assert.Equal(1f, finger.ColorA);
    // After 103 more frames it has reached the second anchor.
    Step(12 + 91);
    Assert.Equal(anchors[1].localPosition, finger.transform.localPosition);
    // After 43 more frames it has faded out and is back at zero.
    Step(12 + 31);
    Assert.Equal((0f, Vector3.zero), (finger.ColorA, finger.transform.localPosition));
    // After 70 more frames it is fading in again, so the loop restarts.
    Step(60 + 10);
    Assert.True(finger.ColorA > 0f);
    // Once stopped, it fades out within 40 frames and stays out.
    hint.StopTossHint();
    Step(40);
    Assert.Equal(0f, finger.ColorA);
    Step(120);
    Assert.Equal(0f, finger.ColorA);
  }

  [Fact]
  public void ChosenSupporterIsShownMovedAndSpeaks() {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    GameSaveData.SetSelectCharacter(GameSaveData.CharacterType.BOY, true);
    var chara = SingletonCustom<CharacterManager>.Instance;
    var body = (tk2dSprite)Get(chara, "caddieSprite");
    var word = (tk2dSlicedSprite)Get(chara, "wordObj");

    chara.Show((int)GameSaveData.GetSelectCharacter(), new Vector3(10, 20, 0), CharacterManager.FaceType.NORMAL, 0.9f, true, 0.5f);
    Assert.True(body.gameObject.activeSelf);
    // The boy body is "cady01_body", placed at the given position with scale 0.9, and the boy's
    // hand sprite is shown.
    Assert.Equal(("cady01_body", new Vector3(10, 20, 0), 0.9f), (body.CurrentSprite.name, body.transform.position, body.transform.localScale.x));
    Assert.True(((tk2dSprite)Get(chara, "boyHandSprite")).gameObject.activeSelf);
    Step(31);
    Assert.Equal(1f, body.color.a);

    chara.MoveTo(new Vector3(50, 60, 0), 0.5f);
    chara.ShowWord("ナイス！", 0.5f);
    // The word bubble is not shown at once. It is active after the 0.5 move and the 31 frames that
    // follow.
    Assert.False(word.gameObject.activeSelf);
    Step(31);
    Assert.Equal(new Vector3(50, 60, 0), body.transform.position);
    Assert.True(word.gameObject.activeSelf);
    Assert.Equal("ナイス！", ((TMPro.TextMeshPro)Get(chara, "wordText")).text);

    // After hiding, both the body and the word bubble are inactive.
    chara.Hide(0f, true, 0.5f);
    Step(31);
    Assert.False(body.gameObject.activeSelf);
    Assert.False(word.gameObject.activeSelf);
    NoScriptErrors();
  }

  // The review request: on the third result and every tenth, not while another dialog is up, and
  // never again once the player has gone to rate.
  [Fact]
  public void ReviewIsAskedOnTheThirdAndEveryTenthResultUntilRated() {
    var scene = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    var dm = SingletonCustom<DM>.Instance;
    var asked = new System.Collections.Generic.List<int>();
    // Thirty results. Result 3 is blocked by another dialog and is not counted, so counted results
    // three and ten fall on calls 4 and 11.
    for (int result = 1; result <= 30; result++) {
      if (result == 3) dm.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "other");   // not counted
      ReviewDialog.Show();
      if (result == 3) { Assert.False(ReviewDialog.IsOpen()); dm.ClickButton(0); continue; }
      if (!dm.IsOpen()) continue;
      asked.Add(result);
      Assert.True(ReviewDialog.IsOpen());
      // On call 4 "later" is chosen, on call 11 "rate now". Nothing is asked after the rating.
      dm.ClickButton(result == 4 ? 1 : 0);            // later; then rate now
      Assert.False(ReviewDialog.IsOpen());
    }
    Assert.Equal(new[] { 4, 11 }, asked);
    // Rating opens the Android store page, and it is the only URL opened.
    Assert.Equal(new[] { Define.URL_ANDROID_STORE }, Application.OpenedURLs);
    NoScriptErrors();
  }

  [Fact]
  public void BackKeyOnTheTitleOpensTheQuitDialog() {
    TitleScreen.Start(out var title);
    var quit = AdManager.Instance.appQuitDialog;
    var dialog = (GameObject)Get(quit, "dialogAnchor");
    // The quit dialog starts hidden.
    dialog.SetActive(false);

    // Escape opens the quit dialog, not a DM dialog, and cancel closes it.
    Input.PressKey(KeyCode.Escape);
    Step(10);
    Assert.True(dialog.activeSelf);
    Assert.False(SingletonCustom<DM>.Instance.IsOpen());
    quit.ClickCancelBtn();
    Assert.False(dialog.activeSelf);
    Step(10);

    Input.PressKey(KeyCode.Escape);
    Step(10);
    // A second Escape closes the dialog without asking to quit.
    Input.PressKey(KeyCode.Escape);                   // back again closes it
    Step(10);
    Assert.False(dialog.activeSelf);
    Assert.False(Application.QuitRequested);

    Input.PressKey(KeyCode.Escape);
    Step(10);
    // The quit button sets Application.QuitRequested.
    quit.ClickAppQuitBtn();
    Assert.True(Application.QuitRequested);
    NoScriptErrors();
  }
}
