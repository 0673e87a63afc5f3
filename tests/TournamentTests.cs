// Event select and the tournament. Rivals come from the server, the bracket is seeded once
// a stage and saved, the other matches are simulated, wins and losses get their rewards, and the
// server clock moves the tournament to its next day and stage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NCMB;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// Start builds the world. Helpers then drive the scenes by SceneManager, taps, keys and direct
/// calls, and the assertions read the tournament back from GameSaveData and the screens' fields.
/// </summary>
public class TournamentTests : SceneTest {
  /// <summary>
  /// The player and the seven rivals of Start all use this address. Other tests add rivals with
  /// other addresses.
  /// </summary>
  const int ADDRESS = 12;   // 東京都

  static NiftyNetwork Nifty => SingletonCustom<NiftyNetwork>.Instance;
  static SceneManager Scenes => SingletonCustom<SceneManager>.Instance;

  // The first scene at noon of the server's day, a signed-up player and seven rivals from the
  // same prefecture on the server; the event and tournament screens as their scenes hold them.
  SceneManager Start() {
    // The offset makes the server clock read noon of today. At 09:30 the offset is +2:30. NextDay
    // later adds whole days to it.
    NCMBServer.Reset();
    NCMBServer.ClockOffset = DateTime.Today.AddHours(12) - DateTime.Now;
    var root = FirstScene.Build();
    Engine.StepUntil(() => Time.frameCount > 1 && !root.GetFadeFlg(), 300);
    // The server time is fetched before the sign-up and the rivals are saved.
    Nifty.CallTime(null);
    Nifty.CallSignUp("わたし", 0, 0, 0, 15, 0, 0, ADDRESS, 0, 0, 0, 0, 0, null);
    Step(3);
    // Rival i gets i + 1 wins and 7 − i losses. Rival 0 has 1 and 7, and rival 6 has 7 and 1.
    for (int i = 0; i < 7; i++) Rival("ライバル" + i, ADDRESS, i + 1, 7 - i);
    foreach (var prefab in new[] { EventSelectPrefab(), TournamentPrefab() }) {
      // Both screens are registered in Resources under their object names and switched on, for the
      // scene changes below.
      Resources.Add(prefab.name, prefab);
      prefab.SetActive(true);
    }
    return root;
  }

  static void Rival(string name, int address, int win, int lose) {
    var user = new NCMBObject("UserData");
    user["userName"] = name; user["address"] = address; user["noBattle"] = 0;
    user["battleWin"] = win; user["battleLose"] = lose; user["tactics"] = 1;
    // The save passes no callback. The UserData row holds noBattle 0, which DeclineRivalsOf later
    // sets to 1.
    user.SaveAsync(null);
  }

  // Moves the server's day on (the title's login bonus reads the clock anew).
  static void NextDay(int days = 1) {
    // The offset grows by whole days. The time is fetched again, and two frames let that answer
    // arrive.
    NCMBServer.ClockOffset += TimeSpan.FromDays(days);
    Nifty.CallTime(null);
    Step(2);
  }

  static GameObject EventSelectPrefab() {
    var go = Make("Scene_EventSelect");
    var screen = go.AddComponent<Scene_EventSelect>();
    // Both arrays are sized to two empty slots before Scene.Wire runs on the screen.
    Set(screen, "tournamentDataObj", new GameObject[2]);
    Set(screen, "jointText", new TextMeshPro[2]);
    Scene.Wire(screen);
    return go;
  }

  static GameObject TournamentPrefab() {
    var go = Make("Scene_Tournament");
    var screen = go.AddComponent<Scene_Tournament>();
    // There is one plate per entrant, and each plate's name text array holds two.
    var plates = new TournamentUserData[8];
    for (int i = 0; i < plates.Length; i++) {
      plates[i] = Part<TournamentUserData>(go, "User" + i, p => Set(p, "userNameText", new TextMeshPro[2]));
    }
    Set(screen, "userData", plates);
    var rounds = new List<Scene_Tournament.TournamentLineList>();
    // Eight entrants halve each round, so the three rounds hold 4, 2 and 1 matches, seven lines in
    // all.
    foreach (int matches in new[] { 4, 2, 1 }) {
      var lines = new TournamentLine[matches];
      for (int i = 0; i < matches; i++) {
        // rounds.Count is still the current round's index here, so the names run from Line0_0 to
        // Line2_0.
        lines[i] = Part<TournamentLine>(go, "Line" + rounds.Count + "_" + i, l => {
          Set(l, "firstLine", new tk2dSlicedController[2]);
          Set(l, "secondLine", new tk2dSlicedController[2]);
          Set(l, "animationLine", new tk2dSlicedController[3]);
          Set(l, "pointText", new TextMeshPro[2]);
        });
      }
      rounds.Add(new Scene_Tournament.TournamentLineList { line = lines });
    }
    Set(screen, "tournamentLineList", rounds);
    Set(screen, "tournamentRewardDialog", Part<TournamentRewardDialog>(go, "Reward", d => {
      Set(d, "dialogList", new GameObject[4]);
      Set(d, "pageObjList", new[] { new TournamentRewardDialog.PageObj { page = new GameObject[2] }, new TournamentRewardDialog.PageObj { page = new GameObject[2] } });
    }));
    Set(screen, "battleStartProduction", Part<BattleStartProduction>(go, "BattleStart", b => {
      Set(b, "vsEffect", new ParticleController[2]);
      Set(b, "userNameBack", new tk2dSlicedController[2]);
      Set(b, "userNameText", new TextMeshPro[2]);
    }));
    // The screen's own part fields are filled before Scene.Wire, for the same reason as in Part.
    OwnParts(screen);
    Scene.Wire(screen);
    // Inactive children are searched too. Every ParticleController without a ParticleSystem on its
    // object gets one.
    foreach (var pc in go.GetComponentsInChildren<ParticleController>(true))
      if (pc.GetComponent<ParticleSystem>() == null) pc.gameObject.AddComponent<ParticleSystem>();
    return go;
  }

  // A part of the screen on its own object: its arrays sized as the scene holds them, then every
  // part it names made its own (the wiring alone would hand all fields of a type the same one).
  static T Part<T>(GameObject parent, string name, Action<T> size = null) where T : MonoBehaviour {
    // The object stays inactive until its arrays are sized, its parts are owned and it is wired.
    // Only then is it switched on.
    var go = Make(name, parent.transform);
    var part = go.AddComponent<T>();
    size?.Invoke(part);
    OwnParts(part);
    Scene.Wire(part);
    go.SetActive(true);
    return part;
  }

  /// <summary>
  /// Only MonoBehaviours from the game's own assembly count as parts. TextMeshPro and other library
  /// components are left to Scene.Wire.
  /// </summary>
  static bool IsPart(Type t) => t.Assembly == typeof(Scene_Tournament).Assembly && typeof(MonoBehaviour).IsAssignableFrom(t);

  static void OwnParts(Component c) {
    // The walk goes up the base types and stops at the first type outside the game's assembly,
    // such as MonoBehaviour.
    for (Type t = c.GetType(); t != null && t.Assembly == typeof(Scene_Tournament).Assembly; t = t.BaseType) {
      foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
        // Read-only fields are skipped, and so are private fields without [SerializeField], which
        // Unity does not serialize either.
        if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
        // A null part field gets a new part named after the field. In an array, each null slot
        // gets one named after the field and its index: field x gets x0, x1 and so on.
        if (IsPart(f.FieldType) && (UnityEngine.Object)f.GetValue(c) == null)
          f.SetValue(c, NewPart(f.FieldType, c, f.Name));
        else if (f.FieldType.IsArray && IsPart(f.FieldType.GetElementType()) && f.GetValue(c) is Array a)
          for (int i = 0; i < a.Length; i++) if ((UnityEngine.Object)a.GetValue(i) == null) a.SetValue(NewPart(f.FieldType.GetElementType(), c, f.Name + i), i);
      }
    }
  }

  /// <summary>
  /// Each new part is owned and wired in turn. Parts of parts therefore get their own objects as
  /// well, down to parts with no empty part fields.
  /// </summary>
  static Component NewPart(Type t, Component owner, string name) {
    var go = Make(name, owner.transform);
    var part = go.AddComponent(t);
    OwnParts(part);
    Scene.Wire(part);
    go.SetActive(true);
    return part;
  }

  // A tap on an object: the 2D camera looks at it and the touch goes down on it for a frame.
  static void Tap(GameObject target) {
    var touch = TouchManager.Instance;
    // The camera is set 5 units back along its forward axis. That puts the target at the centre of
    // the view, where the touch lands.
    var camera = touch.mTk2dCamera.GetComponent<Camera>() ?? touch.mTk2dCamera.gameObject.AddComponent<Camera>();
    camera.orthographic = true;
    camera.transform.position = target.transform.position - camera.transform.forward * 5f;
    // A collider is added if missing, so the touch has something to hit.
    if (target.GetComponent<Collider>() == null) target.AddComponent<BoxCollider>();
    // The touch begins at the screen centre for one frame and is cleared afterwards, so it is
    // never read as held.
    Input.touches = new[] { new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) } };
    Step();
    Input.touches = new Touch[0];
  }

  /// <summary>
  /// Returns the first active child of SceneManager that has T. First throws if no such child
  /// exists.
  /// </summary>
  static T Screen<T>() where T : Component => Scenes.transform.Cast<Transform>().Select(t => t.GetComponent<T>()).First(s => s != null && s.gameObject.activeSelf);

  static void Go(SceneManager.SceneType type) {
    // Asserts that the scene is reached and its fade has ended within 600 frames.
    Assert.True(Engine.StepUntil(() => Scenes.CheckNowScene(type) && !Scenes.GetFadeFlg(), 600));
  }

  static void PressSpace() {
    // The key is down for one frame, then released.
    Input.PressKey(KeyCode.Space);
    Step();
    Input.ReleaseKey(KeyCode.Space);
  }

  // Event select → the tournament screen, once the server has answered.
  static Scene_Tournament OpenFromEventSelect() {
    Scenes.NextScene(SceneManager.SceneType.EVENT_SELECT);
    Go(SceneManager.SceneType.EVENT_SELECT);
    Screen<Scene_EventSelect>().ClickEventBtn(1);
    Go(SceneManager.SceneType.TOURNAMENT);
    // Five more frames let the server's answer reach the screen before it is returned.
    Step(5);
    return Screen<Scene_Tournament>();
  }

  // A new tournament opens with its production; the tap on it enters the player, and the screen
  // comes again to seed the bracket (its navigator is tapped away too).
  static Scene_Tournament Entry() {
    // Space is pressed each frame, up to 600 times, until a fade starts. That fade is the screen
    // coming again.
    for (int i = 0; i < 600 && !Scenes.GetFadeFlg(); i++) PressSpace();
    Go(SceneManager.SceneType.TOURNAMENT);
    Step(60);
    PressSpace();
    // The 600 frames give the seeding and its animation time to finish.
    Step(600);
    return Screen<Scene_Tournament>();
  }

  /// <summary>
  /// Reads the names saved for slots 0 to 7.
  /// </summary>
  static string[] Entrants() => Enumerable.Range(0, 8).Select(GameSaveData.GetTournamentUserName).ToArray();
  static int PlayerSlot() => GameSaveData.GetTournamentPtNo(GameSaveData.TournamentType.MAX);
  static string StartButton(Scene_Tournament t) => ((TextMeshPro)Get(t, "startBtnText")).text;

  // The match as the match screen ends it: the result saved for the player's current match, then
  // back to the tournament.
  static Scene_Tournament PlayMatch(int player, int opponent) {
    Scenes.NextScene(SceneManager.SceneType.MAIN_GAME);
    Go(SceneManager.SceneType.MAIN_GAME);
    // The result is saved while the match scene is current, using the values the test passes,
    // before the test returns to the tournament.
    GameSaveData.SetTournamentBattleResult(player, opponent, -1, -1, GameSaveData.TournamentType.MAX, true, true);
    Scenes.NextScene(SceneManager.SceneType.TOURNAMENT);
    Go(SceneManager.SceneType.TOURNAMENT);
    Step(5);
    return Screen<Scene_Tournament>();
  }

  [Fact]
  public void RivalsFromTheServerAreSeededAndTheFirstWinIsApplied() {
    Start();
    var tournament = OpenFromEventSelect();
    Assert.Equal(GameSaveData.MainGameMode.TOURNAMENT, GameSaveData.GetSelectMainGameMode());
    var fetched = Entrants();
    Assert.Equal("わたし", fetched[0]);
    // The rivals arrive from the server in no fixed order, so the names are compared sorted.
    Assert.Equal(Enumerable.Range(0, 7).Select(i => "ライバル" + i).OrderBy(n => n), fetched.Skip(1).OrderBy(n => n));
    Assert.False(GameSaveData.IsTournamentPt());

    tournament = Entry();
    Assert.True(GameSaveData.IsTournamentPt());
    Assert.True(GameSaveData.IsLoadTournamentOpponent(GameSaveData.TournamentType.PREFECTURAL_COMPE));
    // Seeding keeps the same eight names and only changes their order. The player's name sits at
    // its slot.
    Assert.Equal(fetched.OrderBy(n => n), Entrants().OrderBy(n => n));
    Assert.Equal("わたし", Entrants()[PlayerSlot()]);
    Assert.Equal("はじめる", StartButton(tournament));

    tournament.ClickStartBtn();
    // The first-round opponent is the slot paired with the player's: 4 gives 5, and 5 gives 4.
    int opponent = PlayerSlot() ^ 1;
    Assert.Equal(opponent, PlayerPrefs.GetInt("DEFINE_TOURNAMENT_NEXT_CPU_NO"));
    Assert.Equal(Entrants()[opponent], GameSaveData.GetTournamentBattleMemberData(1).userName);
    Assert.Equal(GameSaveData.MainGameMode.TOURNAMENT, GameSaveData.GetSelectMainGameMode());
    var production = (BattleStartProduction)Get(tournament, "battleStartProduction");
    // The production runs for 150 frames before its back object is tapped.
    Step(150);
    Tap(((Component)Get(production, "back")).gameObject);
    // After the production the native ad frame loads; its start button leads into the match.
    var frame = AdManager.Instance.imNativeAdParam_0.adObj;
    Assert.True(Engine.StepUntil(() => ((UnityEngine.UI.Image)Get(frame, "startButton")).gameObject.activeSelf, 900));
    frame.ClickStart();
    Go(SceneManager.SceneType.MAIN_GAME);

    tournament = PlayMatch(2, 0);
    // After one match every first-round match counts as played with a result of 0 or 1. The other
    // three were simulated.
    Assert.Equal(1, GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX));
    for (int match = 0; match < 4; match++) {
      Assert.True(GameSaveData.IsTournamentBattled(0, match, GameSaveData.TournamentType.MAX));
      Assert.InRange(GameSaveData.GetTournamentBattleResult(0, match, GameSaveData.TournamentType.MAX), 0, 1);
    }
    Assert.Equal("はじめる", StartButton(tournament));
    Assert.False(GameSaveData.IsTournamentLose());
    NoScriptErrors();
  }

  [Fact]
  public void TheBracketIsSeededOnceAStage() {
    Start();
    OpenFromEventSelect();
    var tournament = Entry();
    var seeded = Entrants();
    int slot = PlayerSlot();
    // The new rivals have 50 wins. They are saved after seeding and still must not change the
    // bracket when it is opened again.
    for (int i = 0; i < 7; i++) Rival("新人" + i, ADDRESS, 50, 0);

    tournament.ClickReturnBtn();
    OpenFromEventSelect();
    Step(60);
    Assert.Equal(seeded, Entrants());
    Assert.Equal(slot, PlayerSlot());
    NoScriptErrors();
  }

  static string EventSelectText(int i) => ((TextMeshPro[])Get(Screen<Scene_EventSelect>(), "jointText"))[i].text;

  [Fact]
  public void ALossEndsTheEntryUntilTheNextTournamentOpensThreeDaysLater() {
    Start();
    OpenFromEventSelect();
    var tournament = Entry();
    tournament.ClickStartBtn();
    // Calling StartCallBack directly skips the production and the ad before the match.
    Call(tournament, "StartCallBack");
    tournament = PlayMatch(0, 2);
    Assert.True(GameSaveData.IsTournamentLose());
    Assert.False(GameSaveData.IsTournamentPt());
    // The lost match is stored under round 2, match 0 of the prefectural stage, as the values
    // passed to PlayMatch.
    Assert.True(GameSaveData.IsTournamentBattled(2, 0, GameSaveData.TournamentType.PREFECTURAL_COMPE));
    Assert.Equal("お知らせ", StartButton(tournament));
    tournament.ClickStartBtn();
    Assert.True(DM.Instance.IsOpen());
    DM.Instance.ClickButton(0);

    tournament.ClickReturnBtn();
    Go(SceneManager.SceneType.EVENT_SELECT);
    // Slot 1 of the event select counts three days down to the next opening. After three server
    // days and a visit to the title, slot 0 reads as open.
    Assert.Equal("開催まであと 3 日", EventSelectText(1));
    NextDay(3);
    Scenes.NextScene(SceneManager.SceneType.TITLE);
    Go(SceneManager.SceneType.TITLE);
    Scenes.NextScene(SceneManager.SceneType.EVENT_SELECT);
    Go(SceneManager.SceneType.EVENT_SELECT);
    Assert.Equal("開催中", EventSelectText(0));

    tournament = OpenFromEventSelect();
    Assert.False(GameSaveData.IsTournamentLose());
    // The server clock started at today's noon and moved three days, so the open day is today plus
    // three.
    Assert.Equal(DateTime.Today.AddDays(3), GameSaveData.GetTournamentOpenDay().Date);
    Assert.True(((OpenProduction)Get(tournament, "openProduction")).IsPlay());
    Entry();
    Assert.True(GameSaveData.IsTournamentPt());
    Assert.Equal("わたし", Entrants()[PlayerSlot()]);
    NoScriptErrors();
  }

  // The start button's match (its production and native ad skipped: the ad's start calls back).
  static Scene_Tournament Play(Scene_Tournament tournament, int player, int opponent) {
    tournament.ClickStartBtn();
    Call(tournament, "StartCallBack");
    return PlayMatch(player, opponent);
  }

  // Back to the title and into the tournament on the next day of the server.
  static Scene_Tournament NextDayVisit() {
    Scenes.NextScene(SceneManager.SceneType.TITLE);
    Go(SceneManager.SceneType.TITLE);
    NextDay();
    var tournament = OpenFromEventSelect();
    for (int i = 0; i < 10; i++) { Step(60); PressSpace(); }
    return tournament;
  }

  // The rivals of the same prefecture stop taking matches (不在時の対戦を受けない).
  static void DeclineRivalsOf(int address) {
    NCMBQuery<NCMBObject>.GetQuery("UserData").WhereEqualTo("address", address).WhereNotEqualTo("objectId", Nifty.GetUserId())
      .FindAsync((users, error) => users.ForEach(u => { u["noBattle"] = 1; u.SaveAsync(null); }));
  }

  [Fact]
  public void EachTitlePaysItsRewardAndTheNextDayOpensTheNextStage() {
    Start();
    // Seven rivals in nearby prefectures, with address 7 used twice, and seven from other regions.
    // The regional stage must draw only the first group.
    foreach (int address in new[] { 7, 8, 9, 10, 11, 13, 7 }) Rival("関東" + address, address, 3, 3);       // 関東
    foreach (int address in new[] { 0, 2, 14, 25, 33, 37, 39 }) Rival("全国" + address, address, 3, 3);    // other regions
    OpenFromEventSelect();
    var tournament = Entry();
    int points = GameSaveData.GetHavePoint();
    for (var stage = GameSaveData.TournamentType.PREFECTURAL_COMPE; stage <= GameSaveData.TournamentType.NATIONAL_COMPE; stage++) {
      if (stage > GameSaveData.TournamentType.PREFECTURAL_COMPE) {
        // The home prefecture's rivals decline, so the next stage's bracket is filled from the
        // other rivals.
        DeclineRivalsOf(ADDRESS);
        tournament = NextDayVisit();
        Assert.Equal(stage, GameSaveData.GetNowTournamentType());
        if (stage == GameSaveData.TournamentType.REGIONAL_COMPE) Assert.All(Entrants().Where(n => n != "わたし"), n => Assert.StartsWith("関東", n));
        Assert.True(GameSaveData.IsLoadTournamentOpponent(stage));
        Assert.Equal("わたし", Entrants()[PlayerSlot()]);
      }
      // Three wins take an eight-entrant bracket.
      for (int round = 0; round < 3; round++) tournament = Play(tournament, 2, 1);
      // REWARD_POINT is indexed by the stage, so each title adds that stage's entry to the points.
      points += TournamentRewardDialog.REWARD_POINT[(int)stage];
      Assert.Equal(points, GameSaveData.GetHavePoint());
      Assert.Equal(1, GameSaveData.GetTournamentVictoryNum(stage));
      Assert.Equal("お知らせ", StartButton(tournament));
    }
    // After the national title, racket 50 in COLOR_0 is unlocked.
    Assert.True(GameSaveData.IsUnlockRacket(50, GameSaveData.RACKET_COLOR_TYPE.COLOR_0));
    NoScriptErrors();
  }

  [Fact]
  public void TheRegionalBracketPlacesAllEightWhenTheRivalsShareOnePrefecture() {
    Start();
    // All seven rivals share address 7, so the regional bracket has to hold all of them together
    // with the player.
    for (int i = 0; i < 7; i++) Rival("茨城" + i, 7, 3, 3);
    OpenFromEventSelect();
    var tournament = Entry();
    for (int round = 0; round < 3; round++) tournament = Play(tournament, 2, 1);
    DeclineRivalsOf(ADDRESS);
    NextDayVisit();
    Assert.Equal(GameSaveData.TournamentType.REGIONAL_COMPE, GameSaveData.GetNowTournamentType());
    Assert.Equal(new[] { "わたし" }.Concat(Enumerable.Range(0, 7).Select(i => "茨城" + i)).OrderBy(n => n), Entrants().OrderBy(n => n));
    Assert.Equal("わたし", Entrants()[PlayerSlot()]);
    NoScriptErrors();
  }

  static string DialogText() => (string)Get(DM.Instance, "mDialogText");

  [Fact]
  public void ADayPassingBeforeTheNextMatchForfeitsIt() {
    Start();
    OpenFromEventSelect();
    var tournament = Play(Entry(), 2, 0);
    Assert.Equal(1, GameSaveData.GetTournamentBattleNum(GameSaveData.TournamentType.MAX));

    // The server day moves on before the second-round match is played, and the visit finds it
    // forfeited.
    tournament = NextDayVisit();
    Assert.True(GameSaveData.IsTournamentLose());
    Assert.False(GameSaveData.IsTournamentPt());
    Assert.Equal(GameSaveData.TournamentType.PREFECTURAL_COMPE, GameSaveData.GetNowTournamentType());
    int match = GameSaveData.ConvertPtNoToBattleNo(PlayerSlot(), 1, GameSaveData.TournamentType.MAX);
    // The round-1 result is expected to be the opposite of the player's bench. Bench 0 gives 1,
    // and bench 1 gives 0.
    Assert.Equal(1 - GameSaveData.ConvertPtNoToBenchNo(PlayerSlot(), 1, GameSaveData.TournamentType.MAX),
      GameSaveData.GetTournamentBattleResult(1, match, GameSaveData.TournamentType.MAX));
    Assert.Equal("お知らせ", StartButton(tournament));
    tournament.ClickStartBtn();
    // The notice mentions the opening two days later.
    Assert.Contains("2日後", DialogText());
    NoScriptErrors();
  }

  [Fact]
  public void WithoutAProfileOrTheNetworkNoTournamentOpens() {
    Start();
    // With the sign-up flag at 0, the event button opens a dialog about the profile instead of the
    // tournament.
    PlayerPrefs.SetInt("DEFINE_SIGN_UP", 0);
    Scenes.NextScene(SceneManager.SceneType.EVENT_SELECT);
    Go(SceneManager.SceneType.EVENT_SELECT);
    Screen<Scene_EventSelect>().ClickEventBtn(1);
    Assert.True(DM.Instance.IsOpen());
    Assert.Contains("プロフィール", DialogText());
    DM.Instance.ClickButton(0);
    Step(60);
    Assert.True(Scenes.CheckNowScene(SceneManager.SceneType.EVENT_SELECT));

    PlayerPrefs.SetInt("DEFINE_SIGN_UP", 1);
    // Without a network the tournament screen still opens, but it shows the failure dialog and
    // leaves slot 1's name empty.
    Application.internetReachability = NetworkReachability.NotReachable;
    Screen<Scene_EventSelect>().ClickEventBtn(1);
    Go(SceneManager.SceneType.TOURNAMENT);
    Step(5);
    Assert.True(DM.Instance.IsOpen());
    Assert.Contains("通信に失敗しました", DialogText());
    Assert.Equal("", GameSaveData.GetTournamentUserName(1));

    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    // Button 1 retries once the network is back. All eight entrants are then named, and the open
    // production plays.
    DM.Instance.ClickButton(1);   // リトライ
    Step(5);
    Assert.Equal(8, Entrants().Count(n => n != ""));
    Assert.True(((OpenProduction)Get(Screen<Scene_Tournament>(), "openProduction")).IsPlay());
    NoScriptErrors();
  }
}
