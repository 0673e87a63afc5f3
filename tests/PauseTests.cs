// The pause screen of the match (built in MatchScene, tests/MatchTests.cs): it stops and
// resumes the match; its buttons leave, interrupt (the suspend data that the title resumes later),
// and save the sound and supporter choices.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts a new match with MatchScene.Start. SceneTest resets the engine and seeds Random
/// with 1 before every test, and resets the engine again on dispose.
/// </summary>
public class PauseTests : SceneTest {
  static PauseManager Pause => SingletonCustom<PauseManager>.Instance;
  /// <summary>
  /// Paused reads the pause flag at the GAME level. The tests expect it set while this screen is
  /// open, and cleared after a close, a second back key or a move to the title.
  /// </summary>
  static bool Paused => StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME);

  [Fact]
  public void PauseStopsTheMatchAndAnInterruptionIsSavedAndResumedByTheTitleLater() {
    // Area 3 is chosen before the match starts, so both the suspend string and the resumed match
    // can be checked against it.
    GameSaveData.SetSelectArea(3);
    var scene = MatchScene.Start();
    var mgm = CAC.MGM;
    var player = CAC.MRM.ArrayRacket[0];
    mgm.ArrayPoint[0] = 2;
    CAC.MRM.AddSuperGauge(0, 0.5f);

    // The pause opens before any tap. The tap that follows must not toss the ball while the flag
    // is set.
    CAC.LM.ClickPause();
    Assert.True(Paused);
    MatchScene.Tap();
    Assert.False(player.IsToss);                             // the match stands still

    // The interruption is written only after its confirmation is answered. The suspend string is
    // read right after that answer, before any frame steps.
    Pause.ClickInterruptionButton();
    SingletonCustom<DM>.Instance.ClickButton(0);             // yes
    // Traced against the resume below: 3 is the area, 2 and 1 are the two points, and 0.5 is the
    // gauge added to racket 0.
    Assert.Equal("3,2,1,0.5,0,0,0", GameSaveData.GetSuspendData());
    // Leaving for the title goes through the fade, so the test waits up to 600 frames for the
    // title with the fade ended. The pause flag is clear by then.
    Assert.True(Engine.StepUntil(() => scene.CheckNowScene(SceneManager.SceneType.TITLE) && !scene.GetFadeFlg(), 600));
    Assert.False(Paused);

    scene.NextScene(SceneManager.SceneType.MAIN_GAME);       // the title's resume
    // The resumed match is compared only once its fade has ended and its wait is over.
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg() && !mgm.IsWait, 600));
    Assert.Equal(3, mgm.SingleAreaNum);
    Assert.Equal(new[] { 2, 1 }, mgm.ArrayPoint);
    Assert.Equal(0.5f, CAC.MRM.SuperGaugeList[0].GetGaugeValue());
    // Restoring the match empties the suspend string again.
    Assert.Equal("", GameSaveData.GetSuspendData());
    NoScriptErrors();
  }

  [Fact]
  public void ClosingResumesTheMatchAndAPausePressedWhileWaitingLeavesTheBackKeyToTheMatch() {
    var scene = MatchScene.Start();
    var mgm = CAC.MGM;
    mgm.IsWait = true;                                       // between points
    // While IsWait is set, the pause click leaves the flag off.
    CAC.LM.ClickPause();
    Assert.False(Paused);
    mgm.IsWait = false;
    Input.PressKey(KeyCode.Escape);                          // the back key pauses
    // A frame has to pass before the pressed key has any effect on the flag.
    Step();
    Assert.True(Paused);
    Input.PressKey(KeyCode.Escape);                          // and closes the pause again
    Step();
    Assert.False(Paused);

    CAC.LM.ClickPause();
    // Closing clears the flag, and the next tap tosses the ball as usual.
    Pause.ClickCloseButton();
    Assert.False(Paused);
    MatchScene.Tap();
    Assert.True(CAC.MRM.ArrayRacket[0].IsToss);              // the match goes on
    NoScriptErrors();
  }

  [Fact]
  public void NoInterruptionOnceTheBallIsTossed() {
    MatchScene.Start();
    // The tap tosses the ball before the pause opens. From that point the interruption no longer
    // writes suspend data, and the pause stays open.
    MatchScene.Tap();
    CAC.LM.ClickPause();
    Pause.ClickInterruptionButton();
    SingletonCustom<DM>.Instance.ClickButton(0);             // "not now": close
    Assert.Equal("", GameSaveData.GetSuspendData());
    Assert.True(Paused);
    NoScriptErrors();
  }

  [Fact]
  public void LeavingForTheTitleDropsTheVideoRetryAndATournamentMatchCountsAsLost() {
    var scene = MatchScene.Start();
    // A nonzero video retry count is set first, so that leaving can be seen to reset it to 0.
    GameSaveData.SetVideoContinue(4);
    CAC.LM.ClickPause();
    Pause.ClickTitleButton();
    SingletonCustom<DM>.Instance.ClickButton(1);             // no: stay
    Assert.Equal(SceneManager.SceneType.MAIN_GAME, scene.GetNowScene());
    // Only the second answer, button 0, leaves. The scene is still MAIN_GAME after button 1.
    Pause.ClickTitleButton();
    SingletonCustom<DM>.Instance.ClickButton(0);
    Assert.Equal(0, GameSaveData.GetVideoContinue());
    Assert.True(Engine.StepUntil(() => scene.CheckNowScene(SceneManager.SceneType.TITLE), 600));

    // Tournament mode and set setting 3 are chosen at the title. The next match is then entered
    // from there once the fade has ended.
    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
    GameSaveData.SetMainGameSetSetting(3);
    Engine.StepUntil(() => !scene.GetFadeFlg(), 600);
    scene.NextScene(SceneManager.SceneType.MAIN_GAME);
    Assert.True(Engine.StepUntil(() => !scene.GetFadeFlg() && !CAC.MGM.IsWait, 600));
    CAC.LM.ClickPause();
    Pause.ClickTitleButton();
    SingletonCustom<DM>.Instance.ClickButton(0);
    // Leaving a tournament match records a result. Read with -1, -1 and MAX, it is expected to be
    // 1, and the point read with 1, -1, -1 and MAX is expected to be 2.
    Assert.Equal(1, GameSaveData.GetTournamentBattleResult(-1, -1, GameSaveData.TournamentType.MAX));
    Assert.Equal(2, GameSaveData.GetTournamentResultPoint(1, -1, -1, GameSaveData.TournamentType.MAX));
    NoScriptErrors();
  }

  [Fact]
  public void SoundAndSupporterChoicesAreSaved() {
    MatchScene.Start();
    var audio = SingletonCustom<AudioManager>.Instance;
    // The sound button changes nothing until the pause is open, so the sound stays on here.
    Pause.ClickSoundButton();
    Assert.True(audio.IsSound());                            // the pause is not open: nothing
    CAC.LM.ClickPause();
    Pause.ClickSoundButton();
    Assert.False(audio.IsSound());
    // Each supporter button stores its choice in GameSaveData at once. The last button pressed
    // wins: BOY, then RANDOM.
    Pause.ClickSupporterMaleButton();
    Assert.Equal(GameSaveData.CharacterType.BOY, GameSaveData.GetSelectCharacter());
    Pause.ClickSupporterRandomButton();
    Assert.Equal(GameSaveData.CharacterType.RANDOM, GameSaveData.GetSelectCharacter());
    NoScriptErrors();
  }
}
