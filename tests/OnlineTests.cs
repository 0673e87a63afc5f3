// Online. The online scene (as its scene file holds it) is loaded by SceneManager from the
// title; sign-up and profile, rankings, achievements and rewards, a battle against a rival's saved
// data and its result, and the dialogs when the server cannot be reached.
using System;
using System.Linq;
using NCMB;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for every test, so the constructor and Dispose run around each one:
/// the server's saved objects are cleared before and after, and the title scene is built fresh.
/// </summary>
public class OnlineTests : SceneTest {
  /// <summary>
  /// The scene manager built from the title; every test loads the online scene through it, and Find
  /// searches only under it.
  /// </summary>
  SceneManager scene;

  public OnlineTests() {
    // Set back to reachable at the start of each test, because the failure test switches it to
    // NotReachable and the value would otherwise carry into the next test.
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    // Clears saved users, daily rankings and ServerInfo, so no other test's rows show up in
    // rankings, rival picks or the start checks.
    NCMBServer.Reset();
    // The new-title marks are cleared, since the away-wins test asserts that a title is in
    // newAchieveList.
    OnlineUserData.DeleteNewAchieve();
    scene = FirstScene.Build();
    // Waits for at least two frames and the end of the title's fade, giving up after 300 steps;
    // NextScene is only called after this.
    Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300);
    // Registers the built root under "Scene_OnlineBattle", the name the online scene is taken from
    // when the title opens it.
    Resources.Add("Scene_OnlineBattle", BuildOnlineScene());
  }

  public override void Dispose() { NCMBServer.Reset(); base.Dispose(); }

  // ---- the scene file: the screens, dialogs and lists of the online scene with what they hold
  static GameObject BuildOnlineScene() {
    var root = Make("Scene_OnlineBattle");
    // Part adds a component on a new child, named after the type unless a name is given, under the
    // root unless a parent is given; Part<OnlineMain>() makes a child "OnlineMain" under the root.
    T Part<T>(string name = null, Transform parent = null) where T : Component => Add<T>(Make(name ?? typeof(T).Name, parent ?? root.transform));
    Part<Scene_Online>();
    Part<OnlineProfile>(); Part<OnlineMain>(); Part<OnlineUser>(); Part<OnlineSelect>();
    var profileUser = Part<OnlineProfileUser>();
    // One scrolling list, "List", with OnlineSetProfileList on it and OnlineProfileBase cells.
    var profileList = Prefab<OnlineProfileList>(("List", typeof(OnlineSetProfileList), typeof(OnlineProfileBase)));
    profileList.ProfileColor = new Color[2];
    // The true lets the search reach inactive objects, so the setup script is found whatever the
    // prefab's state.
    Set(profileList, "profileList", profileList.GetComponentInChildren<OnlineSetProfileList>(true));
    Set(profileUser, "onlineProfileList", profileList);
    // Six title tags, "Tag0" to "Tag5", each its own scrolling list of OnlineAchieveBase cells.
    var tags = Enumerable.Range(0, 6).Select(i => ("Tag" + i, typeof(OnlineSetAchieveList), typeof(OnlineAchieveBase))).ToArray();
    var achieveList = Prefab<OnlineAchieveList>(tags);
    achieveList.ProfileColor = new Color[3];
    Set(achieveList, "achieveList", achieveList.GetComponentsInChildren<OnlineSetAchieveList>(true));
    // Each field gets an empty six-slot array of the field's own element type;
    // Array.CreateInstance makes, for example, a real Text[], which the away-wins test later casts
    // tagNewList to.
    foreach (var (field, type) in new[] { ("scroll", typeof(ScrollRect)), ("tagList", typeof(GameObject)), ("tagObject", typeof(GameObject)), ("tagNewList", typeof(Text)) })
      Set(achieveList, field, Array.CreateInstance(type, 6));
    Scene.Wire(achieveList);
    Set(profileUser, "onlineAchieveList", achieveList);
    var ranking = Part<OnlineRanking>();
    // One chart per ranking kind, named "ADDRESSChart", "CLUBChart" and "SUBJECTChart", each with
    // three rows and a pie.
    foreach (var kind in new[] { OnlineChart.CHART_TYPE.ADDRESS, OnlineChart.CHART_TYPE.CLUB, OnlineChart.CHART_TYPE.SUBJECT }) {
      var chart = Part<OnlineChart>(kind + "Chart");
      chart.ChartType = kind;
      var rows = new OnlineRankingData[3];
      for (int i = 0; i < rows.Length; i++) {
        rows[i] = Part<OnlineRankingData>("Rank" + i, chart.transform);
        // Each row is given its chart's kind as well as the chart itself.
        Set(rows[i], "ChartType", kind);
        Scene.Wire(rows[i]);
      }
      Set(chart, "rankList", rows);
      var pie = Part<OnlinePieChart>("Pie", chart.transform);
      pie.plate = new GameObject("Plate");
      Add<Image>(pie.plate);
      Resources.Add("Plate", pie.plate);
      Set(chart, "pieChart", pie);
    }
    // GetComponentsInChildren walks the hierarchy in order, so indexes 0, 1 and 2 are the charts
    // in the loop's order: address, club, subject.
    Set(ranking, "addressChart", root.GetComponentsInChildren<OnlineChart>(true)[0]);
    Set(ranking, "clubChart", root.GetComponentsInChildren<OnlineChart>(true)[1]);
    Set(ranking, "subjectChart", root.GetComponentsInChildren<OnlineChart>(true)[2]);
    ranking.RankingColor = new Color[6];
    Set(ranking, "DailyRanking", BuildDailyRanking());
    Part<OnlineAccessDialog>(); Part<OnlineAccessFailedDialog>(); Part<OnlinePointDialog>(); Part<OnlineRankingDialog>();
    // Each dialog script gets an array sized for its dialogs: battle four, editable five, help and
    // server three; the server-settings test indexes the server's array by its DIALOG_TYPE value.
    Set(Part<OnlineBattleDialog>(), "dialog", new GameObject[4]);
    Set(Part<OnlineEditableDialog>(), "dialog", new GameObject[5]);
    Set(Part<OnlineHelpDialog>(), "dialog", new GameObject[3]);
    Set(Part<OnlineServerDialog>(), "dialog", new GameObject[3]);
    Part<OnlineRewardManager>(); Part<OnlineRewardListManager>(); Part<OnlineDebugAccessFailed>();
    Part<RacketListManager>().objList = Rackets();
    // Every script, inactive ones included, is wired before the hiding below reads their fields.
    foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true)) Scene.Wire(c);
    // Dialogs and lists start hidden, as in the scene.
    foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true))
      foreach (var hidden in new[] { "Frame", "frame", "dialog", "findDialog", "mRewardDialog", "mBackBlock" }) {
        // Looks for a field by each name, public or not; the lookup is case-sensitive, hence both
        // "Frame" and "frame"; a script without the field gets null and the ?. skips it.
        var f = c.GetType().GetField(hidden, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        if (f?.GetValue(c) is GameObject go) go.SetActive(false);
        // A field holding an array hides every object in it.
        if (f?.GetValue(c) is GameObject[] gos) foreach (var g in gos) g.SetActive(false);
      }
    // Only the root's direct children are switched on, and only after the hiding.
    foreach (Transform child in root.transform) child.gameObject.SetActive(true);
    root.SetActive(true);
    return root;
  }

  // The rackets' prefabs, one for each racket.
  static System.Collections.Generic.List<GameObject> Rackets() {
    // A single racket object; every entry of the returned list is this same object, one per racket
    // count, and it has three colour materials.
    var racket = new GameObject("Racket");
    Add<MeshRenderer>(racket);
    Set(Add<RacketScript>(racket), "colorMaterial", new[] { new Material((Shader)null), new Material((Shader)null), new Material((Shader)null) });
    Resources.Add("Racket", racket);
    return Enumerable.Repeat(racket, GameDataParams.GetRacketNum()).ToList();
  }

  // A prefab (not in the scene): the script on its root, its scrolling lists of cells.
  static T Prefab<T>(params (string list, Type setup, Type cell)[] lists) where T : MonoBehaviour {
    // The prefab's root is named after its type and has no parent.
    var go = Make(typeof(T).Name);
    var root = Add<T>(go);
    var frame = Make("Frame", go.transform);  // shown by the script's Show
    // The "Frame" child is stored in the script's Frame field; the lists hang under it.
    Set(root, "Frame", frame);
    foreach (var (name, setup, cell) in lists) {
      var list = Make(name, frame.transform);
      Add<RectTransform>(list);
      // Each list gets a RectTransform, an InfiniteScroll and the setup script passed for it.
      var scroll = Add<InfiniteScroll>(list);
      list.AddComponent(setup);
      var item = Make("Item", list.transform);
      // One "Item" cell of 600 by 80 carries the cell script.
      var itemRect = Add<RectTransform>(item);
      itemRect.sizeDelta = new Vector2(600, 80);
      var script = item.AddComponent(cell);
      // A UI image lies on a RectTransform.
      foreach (var f in cell.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Image))) {
        var ui = Make(f.Name, item.transform);
        Add<RectTransform>(ui);
        f.SetValue(script, Add<Image>(ui));
        ui.SetActive(true);
      }
      // The scroll's itemBase is the cell's RectTransform.
      Set(scroll, "itemBase", itemRect);
      item.SetActive(true); list.SetActive(true);
    }
    foreach (var c in go.GetComponentsInChildren<MonoBehaviour>(true)) Scene.Wire(c);
    go.SetActive(true);
    // Registered under the type's name, for example "OnlineProfileList".
    Resources.Add(typeof(T).Name, go);
    return root;
  }

  static OnlineDailyRanking BuildDailyRanking() {
    var daily = Prefab<OnlineDailyRanking>(("List", typeof(OnlineSetRanking), typeof(OnlineRankBase)));
    daily.DialogColor = new Color[2];
    ((RacketListManager)Get(daily.user, "racketListManager")).objList = Rackets();
    Set(daily, "onlineSetRanking", daily.GetComponentInChildren<OnlineSetRanking>(true));
    return daily;
  }

  // ---- the loaded scene
  T Find<T>() where T : Component => scene.GetComponentsInChildren<T>(true).First();

  void OpenOnline() {
    // Opens the online scene, then waits up to 600 steps until the fade is over and no network
    // access is pending, then 40 steps more.
    scene.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg() && !NiftyNetwork.Instance.GetAccessFlg(), 600));
    Step(40);
  }

  // A user saved on the server as another player's sign-up leaves it.
  static string SaveUser(string name, int address, int win, int lose = 0, int achieve1 = 1) {
    // Saves a player with every UserData field set; win and lose go to battleWin and battleLose,
    // and achieve1 defaults to 1.
    var user = new NCMBObject("UserData");
    foreach (var (k, v) in new (string, object)[] { ("userName", name), ("kindPen", 0), ("color", 0), ("gender", 0), ("age", 14),
      ("subject", 0), ("club", 0), ("address", address), ("tactics", 1), ("achieve1", achieve1), ("achieve2", 0), ("achieveLink", 0),
      ("noBattle", 0), ("battleWin", win), ("battleLose", lose), ("editableTime", DateTime.Today) }) user[k] = v;
    user.SaveAsync(null);
    // The id is read straight after SaveAsync, so the save must be complete by then.
    return user.ObjectId;
  }

  // What a sign-up leaves on the device.
  static void SignedUpAs(string id) {
    PlayerPrefs.SetString("DEFINE_USER_ID", id);
    // The user id plus the sign-up flag set to 1 are all a test needs to stand as signed up.
    PlayerPrefs.SetInt("DEFINE_SIGN_UP", 1);
  }

  // The signed-up player's own profile, opened from the online main (the help closed on both).
  Scene_Online OpenOwnProfile(string id) {
    SignedUpAs(id);
    OpenOnline();
    var online = Find<Scene_Online>();
    // The help is closed once on the main screen and again once the profile is shown after 60
    // steps.
    online.helpDialog.ClickHide();
    Call(Find<OnlineMain>(), "ClickProfile");
    Step(60);
    online.helpDialog.ClickHide();
    return online;
  }

  static NCMBObject Fetch(string className, string id) {
    var o = new NCMBObject(className) { ObjectId = id };
    // The fields are read right after FetchAsync, so the fetch must be complete when it returns.
    o.FetchAsync(null);
    return o;
  }

  [Fact]
  public void SignsUpAndSavesTheProfileButRefusesAnEmptyName() {
    OpenOnline();
    Assert.Equal(SceneManager.SceneType.ONLINE_BATTLE, scene.GetNowScene());
    var online = Find<Scene_Online>();
    var profile = Find<OnlineProfile>();
    var user = Find<OnlineProfileUser>();
    Assert.True(profile.IsActive());
    Assert.Equal(Scene_Online.STATE_TYPE.PROFILE, online.StateType);
    online.helpDialog.ClickHide();

    var name = (InputField)Get(user, "textName");
    name.text = "";
    // An empty name, checked and then entered, only brings up the EDITABLE_TEXT dialog; no network
    // access starts.
    user.NameCheck();
    Call(profile, "ClickEntry");
    Step(10);
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_TEXT, online.editableDialog.dialogType);
    Assert.False(NiftyNetwork.Instance.GetAccessFlg());
    online.editableDialog.ClickHide();

    name.text = "たろう";
    user.NameCheck();
    // The age field left empty saves as 0.
    ((InputField)Get(user, "textAge")).text = "";
    Call(profile, "ClickEntry");
    Step(10);
    // With a valid name the first sign-up asks EDITABLE_EDIT_FIRST_CHECK, and Yes saves after 60
    // steps.
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_FIRST_CHECK, online.editableDialog.dialogType);
    online.editableDialog.ClickYes();
    Step(60);

    string id = NiftyNetwork.Instance.GetUserId();
    Assert.NotEqual("", id);
    Assert.Equal(1, PlayerPrefs.GetInt("DEFINE_SIGN_UP"));
    Assert.Equal("たろう", Fetch("UserData", id)["userName"]);
    Assert.Equal(0, Fetch("UserData", id)["age"]);
    Assert.True(Find<OnlineMain>().IsActive());
    Assert.Equal(Scene_Online.STATE_TYPE.MAIN, online.StateType);
    NoScriptErrors();
  }

  [Fact]
  public void BattleAgainstARivalsSavedDataAndItsResultIsSaved() {
    // Two players only, so the rival the battle picks can only be the second one; its tactics 1
    // comes from SaveUser.
    string me = SaveUser("わたし", 12, 9);
    string rival = SaveUser("ライバル", 26, 3);
    SignedUpAs(me);
    OpenOnline();
    var online = Find<Scene_Online>();
    var main = Find<OnlineMain>();
    Assert.True(main.IsActive());
    online.helpDialog.ClickHide();

    Call(main, "ClickBattle");
    Assert.True(Engine.StepUntil(() => scene.CheckNextScene(SceneManager.SceneType.MAIN_GAME), 300));
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg(), 300));
    Assert.Equal(SceneManager.SceneType.MAIN_GAME, scene.GetNowScene());
    Assert.True(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK));
    Assert.Equal("ライバル", NiftyNetwork.Instance.rivalData.userName);
    Assert.Equal(1, NiftyNetwork.Instance.rivalData.tactics);
    Assert.Equal("ライバル", PlayerPrefs.GetString("PREF_RIVAL_NAME"));

    // The match's result screen wins, then its close button goes back to the online scene.
    int points = GameSaveData.GetHavePoint();
    // Result 0 stands for a win here: the dialog checked after returning is BATTLE_WIN.
    PlayerPrefs.SetInt("DEFINE_BATTLE_RESULT", 0);
    scene.NextScene(SceneManager.SceneType.ONLINE_BATTLE);
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg() && !NiftyNetwork.Instance.GetAccessFlg(), 600));
    Step(40);
    online = Find<Scene_Online>();
    Assert.True(online.battleDialog.IsShowDialog());
    Assert.Equal(OnlineBattleDialog.DIALOG_TYPE.BATTLE_WIN, online.battleDialog.dialogType);
    // The win pays 150 points, the player's battleWin goes from 9 to 10 and the rival's battleLose
    // from 0 to 1.
    Assert.Equal(points + 150, GameSaveData.GetHavePoint());
    Assert.Equal(10, Fetch("UserData", me)["battleWin"]);
    Assert.Equal(1, Fetch("UserData", rival)["battleLose"]);
    var daily = NCMBQuery<NCMBObject>.GetQuery("DailyRanking").WhereEqualTo("userId", me);
    // No daily row existed, so the player's row for the day holds a single win.
    daily.FindAsync((found, e) => Assert.Equal(1, found.Single()["win"]));
    Assert.Equal(0, PlayerPrefs.GetInt("DEFINE_BATTLE"));
    NoScriptErrors();
  }

  static void SaveDaily(string id, DateTime day, int win) {
    var daily = new NCMBObject("DailyRanking");
    // The date is stored as year, month and day digits with no separators.
    daily["userId"] = id; daily["date"] = day.ToString("yyyyMMdd"); daily["win"] = win;
    daily.SaveAsync(null);
  }

  // The rows shown, top down. The list was scrolled to the player's row; a short list is held at
  // its top by its scroll view (Clamped), which the engine would do.
  static string[] Names(Component daily) {
    // The list is put back at zero and stepped once before its rows are read.
    var list = daily.GetComponentInChildren<OnlineSetRanking>();
    list.transform.localPosition = Vector3.zero;
    Step();
    // Rows are sorted by descending local y, so the top row comes first; each entry joins rank and
    // name, "1位" + "ゆうき".
    return list.GetComponentsInChildren<OnlineRankBase>().OrderBy(r => -r.transform.localPosition.y)
      .Select(r => ((Text)Get(r, "numText")).text + ((Text)Get(r, "nameText")).text).ToArray();
  }

  [Fact]
  public void RankingsCountWinsByProfileKindAndListTodaysAndYesterdaysWinnersInOrder() {
    string a = SaveUser("あきら", 12, 3);
    // 5 wins against 3 on the server; today's daily rows hold 4 against 2, so ゆうき ranks first and
    // the signed-up あきら second.
    string b = SaveUser("ゆうき", 26, 5, 0, 300);  // a title this version does not know
    SaveDaily(a, DateTime.Now, 2);
    SaveDaily(b, DateTime.Now, 4);
    SaveDaily(a, DateTime.Now.AddDays(-1), 1);
    SignedUpAs(a);
    PlayerPrefs.SetInt("DEFINE_OPEN_RANKING", 1);
    OpenOnline();
    var ranking = Find<OnlineRanking>();
    Assert.True(ranking.IsActive());
    var address = ((OnlineRankingData[])Get(Get(ranking, "addressChart"), "rankList")).Select(r => ((Text)Get(r, "itemText")).text);
    Assert.Equal(new[] { "大阪", "東京", "北海道" }, address);

    Step(90);
    ranking.ClickGetDairyRanking();
    Step(30);
    var today = Find<OnlineDailyRanking>();
    Assert.Equal(new[] { "1位ゆうき", "2位あきら" }, Names(today));
    Assert.Equal("あなたの順位：2位", ((Text)Get(today, "numText")).text);
    today.GetComponentInChildren<OnlineRankBase>().Click();
    Step(30);
    Assert.Equal("ゆうき", today.user.GetComponentsInChildren<TextMesh>(true).First(t => t.name == "textName").text);
    // ゆうき's achieve1 is 300, and the title shown for it is 初心者.
    Assert.Equal("初心者", today.user.GetComponentsInChildren<TextMesh>(true).First(t => t.name == "textAchieve").text);
    today.user.ClickHide();

    Step(60);
    today.ClickYesterdayDaily();
    Step(60);
    // Yesterday only あきら has a row, with one win.
    Assert.Equal(new[] { "1位あきら" }, Names(Find<OnlineDailyRanking>()));
    NoScriptErrors();
  }

  [Fact]
  public void WinsWhileAwayPayPointsAndOpenTheirTitlesAndTheRewardRacket() {
    SignedUpAs(SaveUser("わたし", 12, 10, 2));
    PlayerPrefs.SetInt("DEFINE_BEFORE_WIN", 8);
    PlayerPrefs.SetInt("DEFINE_BEFORE_LOSE", 2);
    int points = GameSaveData.GetHavePoint();
    OpenOnline();
    var online = Find<Scene_Online>();
    Assert.Equal(OnlineBattleDialog.DIALOG_TYPE.BATTLE_LEFT, online.battleDialog.dialogType);
    Assert.True(online.battleDialog.IsShowDialog());
    // The server holds 10 wins and 2 losses against the 8 and 2 saved before, so two new wins are
    // paid at 50 points each: 100.
    Assert.Equal(points + 2 * 50, GameSaveData.GetHavePoint());

    // Returns the first row whose name column matches; First throws when the name is missing.
    int Title(string name) => Enumerable.Range(0, OnlineUserData.AchiveList.GetLength(0)).First(i => OnlineUserData.AchiveList[i, 0] == name);
    Assert.True(OnlineUserData.CheckOpenAchieve(Title("努力")));      // 10 wins
    Assert.True(OnlineUserData.CheckOpenAchieve(Title("東京")));      // the chosen prefecture
    // 10 wins plus 2 losses make 12 battles, past 10 but short of the 30 wins 常連 needs.
    Assert.True(OnlineUserData.CheckOpenAchieve(Title("見習い")));    // 10 battles
    Assert.False(OnlineUserData.CheckOpenAchieve(Title("常連")));     // 30 wins
    Assert.False(OnlineUserData.CheckOpenAchieve(Title("大阪")));
    Assert.Contains(Title("努力"), OnlineUserData.newAchieveList);

    online.helpDialog.ClickHide();
    online.battleDialog.ClickHide();
    Step(30);
    // The reward racket 41 opens in its first colour, and 42 stays locked.
    Assert.True(GameSaveData.IsUnlockRacket(41, GameSaveData.RACKET_COLOR_TYPE.COLOR_0));
    Assert.False(GameSaveData.IsUnlockRacket(42, GameSaveData.RACKET_COLOR_TYPE.COLOR_0));
    Assert.True(((GameObject)Get(Find<OnlineRewardManager>(), "mRewardDialog")).activeSelf);

    // The profile's title list marks the tags of the new titles (battles, wins; prefecture; subject, club).
    Call(Find<OnlineMain>(), "ClickProfile");
    Step(60);
    online.helpDialog.ClickHide();
    Find<OnlineProfileUser>().ShowAchieveList(0);
    var tags = ((Text[])Get(Find<OnlineAchieveList>(), "tagNewList")).Select(t => t.text);
    Assert.Equal(new[] { "New", "New", "", "New", "", "New" }, tags);
    NoScriptErrors();
  }

  [Fact]
  public void AnEditedProfileIsSavedOpensItsTitleAndLocksItsIconFieldsForAWeek() {
    string me = SaveUser("わたし", 12, 0);
    var online = OpenOwnProfile(me);
    var profile = Find<OnlineProfile>();
    var user = Find<OnlineProfileUser>();
    Assert.True(profile.GetEditOkFlg());

    user.ShowList((int)OnlineProfileList.LIST_TYPE.CLUB);
    // Row 3 of the club list is picked, and the server later holds club 3.
    Find<OnlineProfileList>().ClickList(3);
    Step(30);
    Call(profile, "ClickEntry");
    Step(10);
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_CHECK, online.editableDialog.dialogType);
    online.editableDialog.ClickYes();
    Step(60);
    Assert.Equal(3, Fetch("UserData", me)["club"]);
    Assert.True(Find<OnlineMain>().IsActive());
    // Searches only the first 300 title rows, stopping at the first match.
    Assert.True(OnlineUserData.CheckOpenAchieve(Enumerable.Range(0, 300).First(i => OnlineUserData.AchiveList[i, 0] == "卓球")));

    Call(Find<OnlineMain>(), "ClickProfile");
    Step(60);
    // Right after an edit the profile is locked: opening the address list brings up
    // EDITABLE_EDIT_NO instead.
    Assert.False(profile.GetEditOkFlg());
    user.ShowList((int)OnlineProfileList.LIST_TYPE.ADDRESS);
    Step(10);
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_NO, online.editableDialog.dialogType);
    Assert.True(((GameObject)Get(online.editableDialog, "Frame")).activeSelf);

    // A week later by the server clock the profile can be edited again.
    NCMBServer.ClockOffset = TimeSpan.FromDays(7);
    scene.NextScene(SceneManager.SceneType.TITLE);
    Engine.StepUntil(() => !scene.GetFadeFlg(), 300);
    OpenOnline();
    Call(Find<OnlineMain>(), "ClickProfile");
    Step(60);
    Assert.True(Find<OnlineProfile>().GetEditOkFlg());
    NoScriptErrors();
  }

  [Fact]
  public void DeletingTheProfileRemovesThePlayerFromTheServerAndStartsOverAsANewPlayer() {
    string other = SaveUser("ほか", 26, 3);
    string me = SaveUser("わたし", 12, 9);
    var online = OpenOwnProfile(me);
    var profile = Find<OnlineProfile>();
    Call(profile, "ClickDelete");
    Step(10);
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_DELETE, online.editableDialog.dialogType);
    online.editableDialog.ClickYes();
    Step(60);

    NCMBException gone = null;
    // The fetch of the deleted id reports an error, while the other player's row is still there.
    new NCMBObject("UserData") { ObjectId = me }.FetchAsync(e => gone = e);
    Assert.NotNull(gone);
    Assert.Equal("ほか", Fetch("UserData", other)["userName"]);
    // The user id, the sign-up flag and the saved before-win count are all reset on the device.
    Assert.Equal(("", 0, 0), (NiftyNetwork.Instance.GetUserId(), PlayerPrefs.GetInt("DEFINE_SIGN_UP"), PlayerPrefs.GetInt("DEFINE_BEFORE_WIN")));
    Assert.True(profile.IsActive());
    Assert.Equal(Scene_Online.STATE_TYPE.PROFILE, online.StateType);
    Assert.False(((GameObject)Get(profile, "deleteBt")).activeSelf);
    Call(profile, "ClickEntry");
    Step(10);
    // Entering again asks the first sign-up check, as for a new player.
    Assert.Equal(OnlineEditableDialog.DIALOG_TYPE.EDITABLE_EDIT_FIRST_CHECK, online.editableDialog.dialogType);
    NoScriptErrors();
  }

  [Fact]
  public void WithoutTheServerTheFailureDialogShowsAndLeadsBackToTheTitle() {
    Application.internetReachability = NetworkReachability.NotReachable;
    OpenOnline();
    var online = Find<Scene_Online>();
    // Unreachable at the start: the failure dialog of TITLE type shows, and closing it returns to
    // the title.
    Assert.True(((GameObject)Get(online.accessFailedDialog, "dialog")).activeSelf);
    Assert.Equal(OnlineAccessFailedDialog.FAILED_TYPE.TITLE, online.accessFailedDialog.FailedType);
    online.accessFailedDialog.ClickHide();
    Assert.True(Engine.StepUntil(() => scene.CheckNowScene(SceneManager.SceneType.TITLE) && !scene.GetFadeFlg(), 300));

    // Lost while signing up: the failure dialog, and the profile stays to try again.
    Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    OpenOnline();
    online = Find<Scene_Online>();
    // Cut off only after the scene is open, so Entry fails with type NONE, no id is stored, and
    // the profile stays.
    Application.internetReachability = NetworkReachability.NotReachable;
    Find<OnlineProfile>().Entry();
    Step(10);
    Assert.Equal(OnlineAccessFailedDialog.FAILED_TYPE.NONE, online.accessFailedDialog.FailedType);
    Assert.True(((GameObject)Get(online.accessFailedDialog, "dialog")).activeSelf);
    Assert.Equal("", NiftyNetwork.Instance.GetUserId());
    Assert.True(Find<OnlineProfile>().IsActive());
    NoScriptErrors();
  }

  // The server's settings at the start: stopped (-1: the failure dialog, back to the title), a newer
  // version needed, or a notice.
  [Theory]
  [InlineData("stop", 1, -1)]
  [InlineData("version", "99.0", (int)OnlineServerDialog.DIALOG_TYPE.SERVER_VERSION)]
  [InlineData("message", "メンテナンスのお知らせ", (int)OnlineServerDialog.DIALOG_TYPE.SERVER_MESSAGE)]
  public void TheServersSettingsHoldTheStart(string key, object value, int dialog) {
    var info = new NCMBObject("ServerInfo");
    info[key] = value;
    info.SaveAsync(null);
    OpenOnline();
    var online = Find<Scene_Online>();
    Assert.False(Find<OnlineProfile>().IsActive());
    // Only the stop setting, given as -1, shows the failure dialog; the others show the server
    // dialog whose DIALOG_TYPE value is also its index in the dialog array.
    Assert.Equal(dialog < 0, ((GameObject)Get(online.accessFailedDialog, "dialog")).activeSelf);
    if (dialog >= 0) {
      Assert.Equal((OnlineServerDialog.DIALOG_TYPE)dialog, online.serverDialog.dialogType);
      Assert.True(((GameObject[])Get(online.serverDialog, "dialog"))[dialog].activeSelf);
    }
    // value is boxed, so Equal compares it as an object with the shown text.
    if (key == "message") Assert.Equal(value, ((Text)Get(online.serverDialog, "message")).text);
    NoScriptErrors();
  }

  [Fact]
  public void AfterTheDaysFreeBattlesABattleCostsPoints() {
    SignedUpAs(SaveUser("わたし", 12, 0));
    SaveUser("ライバル", 26, 0);
    OpenOnline();
    var online = Find<Scene_Online>();
    var main = Find<OnlineMain>();
    online.helpDialog.ClickHide();
    // Ten calls use up the day's free battles, so the next battle goes to the POINT state.
    for (int i = 0; i < 10; i++) Call(main, "AddDayBattleNum");

    Call(main, "ClickBattle");
    Step(10);
    Assert.Equal(OnlineMain.STATE_TYPE.POINT, main.StateType);
    Assert.True(((GameObject)Get(online.pointDialog, "dialog")).activeSelf);
    GameSaveData.ReduceHavePoint(GameSaveData.GetHavePoint());
    // With exactly 90 points ClickPoint opens the DM dialog and starts no access; 90 is not
    // enough.
    GameSaveData.AddHavePoint(90);
    Call(online.pointDialog, "ClickPoint");
    Assert.True(DM.Instance.IsOpen());
    Assert.False(NiftyNetwork.Instance.GetAccessFlg());

    DM.Instance.ClickButton(1);
    // With 100 points the battle is paid, leaving 0, and the main game is loaded, so a battle here
    // costs 100.
    GameSaveData.AddHavePoint(10);
    Call(main, "ClickBattle");
    Step(10);
    Call(online.pointDialog, "ClickPoint");
    Assert.Equal(0, GameSaveData.GetHavePoint());
    Assert.True(Engine.StepUntil(() => scene.CheckNextScene(SceneManager.SceneType.MAIN_GAME), 300));
    NoScriptErrors();
  }
}
