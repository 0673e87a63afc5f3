// The title menu, single play progression, racket select and the multi play setup.
using UnityEngine;
using Xunit;

// The title as the program reaches it: the first scene's root with the title's prefab and what the
// title opens (the first scene's), offline so that the login bonus closes at once.
public static class TitleScreen {
  /// <summary>
  /// Connectivity is switched off before FirstScene.Build because the title opens the login bonus
  /// as it starts, and offline that bonus ends without opening its dialog. The title component is
  /// handed back through the out parameter.
  /// </summary>
  public static SceneManager Start(out Scene_Title title) {
    Application.internetReachability = NetworkReachability.NotReachable;
    var scene = FirstScene.Build();
    var ads = SingletonCustom<HouseAdManager>.Instance;
    // Waits until the first frame is past and the opening fade is over, for at most 300 frames.
    // The result is not checked here.
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    // The live title is found by the name Unity gives an instantiated copy, the prefab's name plus
    // "(Clone)".
    title = scene.transform.Find("Scene_Title(Clone)").GetComponent<Scene_Title>();
    Engine.Step(60);
    ads.ShowRecommendNative(false);              // the player closes the start ad, if one came up
    return scene;
  }

  /// <summary>
  /// Waits up to 300 frames for the fade to finish, then compares the current scene with the one
  /// expected. Because of the short-circuit, a fade still running gives false without the scene
  /// being read. For example, after the single button, it passes once the fade into RACKET_SELECT
  /// is done.
  /// </summary>
  public static bool Reach(SceneManager _scene, SceneManager.SceneType _type) =>
    Engine.StepUntil(() => !_scene.GetFadeFlg(), 300) && _scene.GetNowScene() == _type;
}

/// <summary>
/// Each test builds the prefabs its screens need, starts at the title, and drives the screens
/// through their click handlers, checking what is saved and where the scene manager goes.
/// </summary>
public class MenuTests : SceneTest {
  /// <summary>
  /// TitleScreen.Start leaves connectivity off, and that value is global, so it is put back. A test
  /// run after this one, such as the match tests, which do not set it, does not inherit the offline
  /// setting.
  /// </summary>
  public override void Dispose() {
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    base.Dispose();
  }

  [Fact]
  public void TitleSingleAfterItsHelpGoesToRacketSelectAgainstTheCpu() {
    // Set before Start, so the title already has it when it fills in its texts.
    GameSaveData.SetHighestReachingArea(7);
    var scene = TitleScreen.Start(out var title);
    Assert.Equal("7", ((TextMesh)Get(title, "textHighestArea")).text);
    // Offline, the bonus grants nothing, so the points read after the start match what the title
    // shows, with "P" added.
    Assert.Equal(GameSaveData.GetHavePoint() + "P", ((TextMesh)Get(title, "textHavePoint")).text);

    // The title's help is not marked as seen in this test, so this first tap opens the help
    // instead of leaving the title.
    title.ClickSingleButton();
    var help = SingletonCustom<Scene_Help>.Instance;
    Assert.True(help.IsShowHelp());
    title.ClickGachaButton();                       // the help is on top: the title takes no taps
    help.ClickCloseHelp();
    Assert.Equal(GameSaveData.MainGameMode.SINGLE, GameSaveData.GetSelectMainGameMode());
    // Member, player and CPU counts: one player against one CPU.
    Assert.Equal((2, 1, 1), (GameSaveData.GetMemberNum(), GameSaveData.GetPlayerNum(false), GameSaveData.GetCpuNum()));
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.RACKET_SELECT));
    NoScriptErrors();
  }

  // Single with suspend data: yes resumes the match; no asks again, and yes there drops the data.
  [Theory]
  [InlineData(new[] { 0 }, SceneManager.SceneType.MAIN_GAME, "12,3,4,0,0")]
  [InlineData(new[] { 1, 0 }, SceneManager.SceneType.RACKET_SELECT, "")]
  [InlineData(new[] { 1, 1 }, SceneManager.SceneType.TITLE, "12,3,4,0,0")]
  public void TitleSingleWithSuspendDataAsksToResume(int[] _buttons, SceneManager.SceneType _next, string _suspend) {
    // The string is only compared as it stands at the end. It is kept after resuming or after two
    // noes, and emptied when the second question is answered yes.
    GameSaveData.SetSuspendData("12,3,4,0,0");
    // Marks the title's help as seen, so the single button goes straight to the suspend question.
    PlayerPrefs.SetInt(Scene_Help.DEFINE_FIRST_HELP_TITLE, 1);
    var scene = TitleScreen.Start(out var title);
    title.ClickSingleButton();
    var dm = SingletonCustom<DM>.Instance;
    // Every press needs an open dialog. For the data {1, 0}, the first no must therefore leave the
    // second question open.
    foreach (int button in _buttons) {
      Assert.True(dm.IsOpen());
      dm.ClickButton(button);
    }
    Assert.False(dm.IsOpen());
    Assert.True(TitleScreen.Reach(scene, _next));
    Assert.Equal(_suspend, GameSaveData.GetSuspendData());
    NoScriptErrors();
  }

  // The other title buttons, once the help has been seen: each goes straight to its screen.
  [Theory]
  [InlineData("ClickMultiButton", SceneManager.SceneType.MULTI_MENU, GameSaveData.MainGameMode.MULTI)]
  [InlineData("ClickChallengeButton", SceneManager.SceneType.CHALLENGE_SELECT, GameSaveData.MainGameMode.CHALLENGE)]
  [InlineData("ClickEventButton", SceneManager.SceneType.EVENT_SELECT, GameSaveData.MainGameMode.SINGLE)]
  [InlineData("ClickRankingBtn", SceneManager.SceneType.ONLINE_BATTLE, GameSaveData.MainGameMode.SINGLE)]
  [InlineData("ClickGachaButton", SceneManager.SceneType.GACHA, GameSaveData.MainGameMode.SINGLE)]
  [InlineData("ClickPleasureBtn", SceneManager.SceneType.MINI_GAME, GameSaveData.MainGameMode.MINI_GAME)]
  public void TitleButtonsGoToTheirScreens(string _handler, SceneManager.SceneType _next, GameSaveData.MainGameMode _mode) {
    PlayerPrefs.SetInt(Scene_Help.DEFINE_FIRST_HELP_TITLE, 1);
    var scene = TitleScreen.Start(out var title);
    // Calls the handler named in the test data on the title.
    Call(title, _handler);
    Assert.False(SingletonCustom<Scene_Help>.Instance.IsShowHelp());
    Assert.Equal(_mode, GameSaveData.GetSelectMainGameMode());
    // Only the ranking button leaves the pref at 1. The others must leave it unset, which
    // PlayerPrefs.GetInt reads as 0.
    Assert.Equal(_next == SceneManager.SceneType.ONLINE_BATTLE ? 1 : 0, PlayerPrefs.GetInt("DEFINE_OPEN_RANKING"));
    Assert.True(TitleScreen.Reach(scene, _next));
    NoScriptErrors();
  }

  [Fact]
  public void TitleSoundButtonSavesTheSetting() {
    TitleScreen.Start(out var title);
    // The first tap turns sound off, so it starts on; the second turns it back on.
    title.ClickSoundButton();
    Assert.False(SingletonCustom<AudioManager>.Instance.IsSound());
    title.ClickSoundButton();
    Assert.True(SingletonCustom<AudioManager>.Instance.IsSound());
    NoScriptErrors();
  }

  // The area select screen's prefab: one button for area 1, then one every five areas.
  static Scene_AreaSelect AreaSelect(SceneManager _scene) {
    var area = Scene.Create<Scene_AreaSelect>("Scene_AreaSelect");
    var buttons = new AreaSelectButton[4];
    for (int i = 0; i < buttons.Length; i++) {
      // The four buttons are named ButtonArea1, ButtonArea5, ButtonArea10 and ButtonArea15 (i = 0
      // gives 1, then i × 5).
      buttons[i] = Scene.Create<AreaSelectButton>("ButtonArea" + (i == 0 ? 1 : i * 5), area.transform);
      // Created parts start switched off, as the prefab builders here expect, so each button is
      // switched on.
      buttons[i].gameObject.SetActive(true);
    }
    Set(area, "selectBtnList", buttons);
    Set(area, "helpPage", new[] { Make("HelpPage", area.transform) });
    // The prefab must be registered before NextScene, which instantiates it under the scene.
    FirstScene.Prefab(area);
    _scene.NextScene(SceneManager.SceneType.AREA_SELECT);
    Assert.True(TitleScreen.Reach(_scene, SceneManager.SceneType.AREA_SELECT));
    // The live copy is searched for, not the registered prefab.
    return _scene.transform.Find("Scene_AreaSelect(Clone)").GetComponent<Scene_AreaSelect>();
  }

  [Fact]
  public void AreaSelectTakesOnlyReachedAreasAndStartsTheTutorialForANewPlayer() {
    // Area 5 is reached and area 10 is not.
    GameSaveData.SetHighestReachingArea(5);
    var scene = TitleScreen.Start(out _);
    var area = AreaSelect(scene);
    var dm = SingletonCustom<DM>.Instance;

    area.ClickAreaButton(10);                         // not reached yet: its notice, nothing saved
    Assert.True(dm.IsOpen());
    // The refused tap leaves the saved selection at 1.
    Assert.Equal(1, GameSaveData.GetSelectArea());
    dm.ClickButton(0);
    area.ClickAreaButton(5);
    Assert.False(dm.IsOpen());
    Assert.Equal(5, GameSaveData.GetSelectArea());

    // The decision opens the native ad from the first ad slot. The scene only moves on when its
    // start button is tapped.
    area.ClickDecisionButton();
    var native = AdManager.Instance.imNativeAdParam_0.adObj;
    Assert.True(native.IsShow());
    Step(330);                                        // the ad loads, then its start button
    native.ClickStart();
    // The tutorial is not marked done here. With it done, the same path reaches MAIN_GAME.
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.TUTORIAL));
    NoScriptErrors();
  }

  // An area button opens once the highest area reached (raised by a run that goes further) is
  // at its number.
  [Theory]
  [InlineData(1, new[] { true, false, false, false })]
  [InlineData(10, new[] { true, true, true, false })]
  public void AreaButtonsOpenUpToTheHighestAreaReached(int _highest, bool[] _open) {
    // With 1, only area 1 opens. With 10, areas 1, 5 and 10 open and 15 stays locked.
    GameSaveData.SetHighestReachingArea(_highest);
    var area = AreaSelect(TitleScreen.Start(out _));
    var buttons = (AreaSelectButton[])Get(area, "selectBtnList");
    // The buttons are mapped, in list order, to their unlock state.
    Assert.Equal(_open, System.Array.ConvertAll(buttons, b => b.IsUnlock()));
    NoScriptErrors();
  }

  [Fact]
  public void AreaSelectStartsTheMatchOnceTheTutorialIsDone() {
    GameSaveData.SetTutorial(true);
    var scene = TitleScreen.Start(out _);
    // The highest area is left as saved, and the selection is taken as it is.
    AreaSelect(scene).ClickDecisionButton();
    Step(330);
    AdManager.Instance.imNativeAdParam_0.adObj.ClickStart();
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MAIN_GAME));
    NoScriptErrors();
  }

  // The racket select screen's prefab: the racket models of the list, the button and coming-soon
  // prefabs it lays out, the two player buttons and marks and the three rarity stars.
  static Scene_RacketSelect RacketSelect() {
    // The button prefab is registered first because the select screen holds it as its button
    // prefab.
    var button = FirstScene.Prefab(Scene.Create<RacketSelectButton>("RacketSelectButton"));
    var select = Scene.Create<Scene_RacketSelect>("Scene_RacketSelect");
    var list = (RacketListManager)Get(select, "racketListManager");
    // Models are added to the list manager in racket order, so list index i holds racket i's
    // model, each also loadable by the name "Racket" + i.
    for (int i = 0; i < GameDataParams.GetRacketNum(); i++) {
      var model = new GameObject("Racket" + i);
      model.AddComponent<MeshFilter>();
      model.AddComponent<MeshRenderer>();
      Set(model.AddComponent<RacketScript>(), "colorMaterial", new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) });
      Resources.Add(model.name, model);
      list.objList.Add(model);
    }
    Set(select, "selectButtonPre", button);
    Set(select, "comingSoonPre", FirstScene.Prefab(Scene.Create<RacketSelectComingSoon>("RacketSelectComingSoon")));
    Set(select, "playerButton", new[] { Scene.Create<tk2dButtonController>("Player1", select.transform), Scene.Create<tk2dButtonController>("Player2", select.transform) });
    Set(select, "playerMark", new[] { Scene.Create<tk2dSpriteController>("Mark1", select.transform), Scene.Create<tk2dSpriteController>("Mark2", select.transform) });
    Set(select, "helpPage", new[] { Make("HelpPage", select.transform) });
    var manager = (RacketSelectManager)Get(select, "racketSelectManager");
    Set(manager, "rarity", new[] { Scene.Create<tk2dSprite>("Star1", manager.transform), Scene.Create<tk2dSprite>("Star2", manager.transform), Scene.Create<tk2dSprite>("Star3", manager.transform) });
    // The power and control bars take the POWER type and the charge bar takes CHARGE_GAUGE. All
    // three are 100 long at most, the scale against which the racket test reads their widths.
    foreach (var gauge in new[] { "powerGauge", "controlGauge", "chargeGauge" }) {
      var g = Scene.Create<ParamGauge>(gauge, manager.transform);
      Set(g, "gaugeMaxLength", 100f);
      Set(g, "gaugeType", gauge == "chargeGauge" ? ParamGauge.GaugeType.CHARGE_GAUGE : ParamGauge.GaugeType.POWER);
      g.gameObject.SetActive(true);
      Set(manager, gauge, g);
    }
    // Callers do not use the returned prefab. They find the live copy once Reach has passed.
    return FirstScene.Prefab(select);
  }

  [Fact]
  public void RacketSelectSavesAnOwnedRacketAndRefusesALockedOneWithItsUnlockText() {
    // Racket 3 is owned, and racket 41 is left locked.
    GameSaveData.SetUnlockRacket(3, true);
    PlayerPrefs.SetInt(Scene_Help.DEFINE_FIRST_HELP_TITLE, 1);
    // Registered before Start, so the single button's path can instantiate it.
    RacketSelect();
    var scene = TitleScreen.Start(out var title);
    title.ClickSingleButton();
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.RACKET_SELECT));
    var select = scene.transform.Find("Scene_RacketSelect(Clone)").GetComponent<Scene_RacketSelect>();
    var buttons = (RacketSelectButton[])Get(select, "selectButton");
    var manager = (RacketSelectManager)Get(select, "racketSelectManager");
    var dm = SingletonCustom<DM>.Instance;
    // The buttons are laid out in racketOrder. The position of a racket number in that array
    // therefore picks its button.
    RacketSelectButton Button(int _racketNo) => buttons[System.Array.IndexOf(Scene_RacketSelect.racketOrder, _racketNo)];
    Assert.Equal(GameDataParams.GetRacketNum(), buttons.Length);
    Assert.True(Button(3).IsUnlock());
    Assert.False(Button(41).IsUnlock());

    Button(3).Button().OnClick();
    Step(30);
    Assert.Equal(3, GameSaveData.GetSelectRacketNo());
    Assert.Equal("ラケット04", ((TextMesh)Get(manager, "racketNameText")).text);
    // Bar widths are rounded to three places, so float error does not break the comparison with
    // 55, 45 and 60.
    double Gauge(string _name) => System.Math.Round(((tk2dSlicedSprite)Get(Get(manager, _name), "gauge")).dimensions.x, 3);
    Assert.Equal((55.0, 45.0, 60.0), (Gauge("powerGauge"), Gauge("controlGauge"), Gauge("chargeGauge")));

    Button(41).Button().OnClick();                  // a first tap shows the locked racket,
    Assert.False(dm.IsOpen());
    Button(41).Button().OnClick();                  // a second one tells how to unlock it
    Assert.True(dm.IsOpen());
    // The dialog text is the racket's own entry in the unlock descriptions.
    Assert.Equal(GameDataParams.RACKET_UNLOCK_DESC[41], ((TextMesh)Get(dm, "mText")).text);
    dm.ClickButton(0);
    select.ClickAreaSelectButton();                 // and it can't be taken into a match
    Assert.True(dm.IsOpen());
    dm.ClickButton(0);
    // The refused start leaves the scene on racket select.
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.RACKET_SELECT));
    NoScriptErrors();
  }

  // A locked racket's second tap tells how it is unlocked and offers the way there.
  [Theory]
  [InlineData(41, "全国遠征で10勝すると", SceneManager.SceneType.ONLINE_BATTLE)]
  [InlineData(50, "全国大会で1回優勝すると", SceneManager.SceneType.EVENT_SELECT)]
  [InlineData(18, "ガチャで獲得することで", SceneManager.SceneType.GACHA)]
  public void LockedRacketOffersTheWayToUnlockIt(int _racketNo, string _text, SceneManager.SceneType _next) {
    PlayerPrefs.SetInt(Scene_Help.DEFINE_FIRST_HELP_TITLE, 1);
    RacketSelect();
    var scene = TitleScreen.Start(out var title);
    title.ClickSingleButton();
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.RACKET_SELECT));
    var select = scene.transform.Find("Scene_RacketSelect(Clone)").GetComponent<Scene_RacketSelect>();
    // The button index for the racket number, taken from racketOrder as the screen lays them out.
    int no = System.Array.IndexOf(Scene_RacketSelect.racketOrder, _racketNo);
    select.ClickRacketSelectButton(no, _racketNo);
    select.ClickRacketSelectButton(no, _racketNo);
    var dm = SingletonCustom<DM>.Instance;
    // Only the opening of the text is checked.
    Assert.StartsWith(_text, ((TextMesh)Get(dm, "mText")).text);
    // Button 1 takes the way offered, while button 0 only closes the dialog. For example, racket
    // 41 leads to ONLINE_BATTLE.
    dm.ClickButton(1);
    Assert.True(TitleScreen.Reach(scene, _next));
    NoScriptErrors();
  }

  // The multi play menu's prefab: the member choice and the desk choice with a button a desk,
  // six desks a page.
  static void MultiMenu() {
    var menu = Scene.Create<Scene_MultiMenu>("Scene_MultiMenu");
    var court = (CourtSelectManager)Get(menu, "courtSelectManager");
    // One table button for each desk, each with a frame child whose button controller the table
    // holds.
    var tables = new TableSelectButton[GameDataParams.DESK_NUM];
    for (int i = 0; i < tables.Length; i++) {
      tables[i] = Add<TableSelectButton>(Make("Table" + i, court.transform));
      var frame = Make("Frame", tables[i].transform);
      Set(tables[i], "frame", Add<tk2dButtonController>(frame));
      frame.SetActive(true);
      tables[i].gameObject.SetActive(true);
    }
    Set(court, "selectBtnList", tables);
    Set(court, "pageArrowBtn", new[] { Scene.Create<tk2dButtonController>("Left", court.transform), Scene.Create<tk2dButtonController>("Right", court.transform) });
    ((ScrollManager)Get(court, "scrollManager")).mAutoScrollAnchor = new Vector3[2];
    // The desk choice is built switched off. The menu switches it on only when racket select has
    // sent it to the desks.
    court.gameObject.SetActive(false);
    FirstScene.Prefab(menu);
  }

  [Fact]
  public void MultiSetupSavesTheMembersAndTheDeskThenStartsTheMatch() {
    PlayerPrefs.SetInt(Scene_Help.DEFINE_FIRST_HELP_TITLE, 1);
    // Both prefabs are registered before the title starts, since the path passes through both
    // screens.
    MultiMenu();
    RacketSelect();
    var scene = TitleScreen.Start(out var title);
    title.ClickMultiButton();
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MULTI_MENU));
    var menu = scene.transform.Find("Scene_MultiMenu(Clone)").GetComponent<Scene_MultiMenu>();
    var court = (CourtSelectManager)Get(menu, "courtSelectManager");
    Assert.False(court.gameObject.activeSelf);
    menu.ClickVsCpuButton();
    Assert.Equal((2, 1, 1), (GameSaveData.GetMemberNum(), GameSaveData.GetPlayerNum(), GameSaveData.GetCpuNum()));
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.RACKET_SELECT));

    var select = scene.transform.Find("Scene_RacketSelect(Clone)").GetComponent<Scene_RacketSelect>();
    select.ClickTableSelectButton();                 // the rackets are chosen: on to the desks
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MULTI_MENU));
    // Coming back from racket select, the menu opens on the desks.
    Assert.True(court.gameObject.activeSelf);
    Step(60);
    ((TableSelectButton[])Get(court, "selectBtnList"))[3].Button().OnClick();
    // The tapped table is the one at index 3, so desk 3 is saved.
    court.ClickDecisionBtn();
    Assert.Equal(3, GameSaveData.GetSelectDeskNo());
    // The same wait as in area select, for the ad to load before its start button.
    Step(330);
    AdManager.Instance.imNativeAdParam_0.adObj.ClickStart();
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MAIN_GAME));
    // Member 1 was taken by the CPU in the member choice.
    Assert.True(GameSaveData.IsPlayerCpu(1));
    NoScriptErrors();
  }

  // The multi menu opens on the member choice unless racket select sent it to the desks; back
  // goes to the title from the members and to racket select from the desks.
  [Theory]
  [InlineData(false, SceneManager.SceneType.TITLE)]
  [InlineData(true, SceneManager.SceneType.RACKET_SELECT)]
  public void MultiMenuBackGoesWhereItCameFrom(bool _desk, SceneManager.SceneType _back) {
    MultiMenu();
    var scene = TitleScreen.Start(out _);
    // Set before the move, because the menu reads the flag when it opens.
    Scene_MultiMenu.SetDeskSelectFlg(_desk);
    scene.NextScene(SceneManager.SceneType.MULTI_MENU);
    Assert.True(TitleScreen.Reach(scene, SceneManager.SceneType.MULTI_MENU));
    var menu = scene.transform.Find("Scene_MultiMenu(Clone)").GetComponent<Scene_MultiMenu>();
    Assert.Equal(_desk, ((CourtSelectManager)Get(menu, "courtSelectManager")).gameObject.activeSelf);
    // Exactly one of the two choices is shown.
    Assert.Equal(!_desk, ((GameObject)Get(menu, "memberSelectObj")).activeSelf);
    // Without the desk flag, back leads to TITLE. With it, back leads to RACKET_SELECT.
    menu.ClickReturnButton();
    Assert.True(TitleScreen.Reach(scene, _back));
    NoScriptErrors();
  }
}
