// Share. The title's Twitter and LINE buttons post the game's share text with its store
// URL (a result's line goes before the URL); the thumbnail shot captures the game view with the
// listed objects hidden for the shot, named after the area or desk being played.
using System;
using System.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the scene objects it needs directly, then checks what a share or a shot left
/// behind in Twitter, Application.OpenedURLs or the shot texture.
/// </summary>
public class ShareTests : SceneTest {
  static Scene_Title Title() {
    var scene = FirstScene.Build();
    // The title is made only after the first frame has passed and the root's fade has ended, so
    // its buttons act on a settled scene.
    Assert.True(Engine.StepUntil(() => Time.frameCount > 1 && !scene.GetFadeFlg(), 300));
    return Scene.Create<Scene_Title>("Scene_Title", scene.transform);
  }

  [Fact]
  public void TitleTwitterButtonPostsTheShareTextWithTheStoreUrl() {
    var title = Title();
    // The count is taken before the click, so the assertion counts only this click's post.
    int posts = Twitter.PostCount;
    title.ClickTwitter();
    Assert.Equal(posts + 1, Twitter.PostCount);
    Assert.Equal(Define.SHARE_TEXT + Define.URL_ANDROID_STORE, Twitter.LastText);
    NoScriptErrors();
  }

  [Fact]
  public void LineShareOpensTheLineUrlWithTheTextAndAnAddedLineBeforeTheUrl() {
    var title = Title();
    const string line = "http://line.naver.jp/R/msg/text/?";
    title.ClickLINE();
    PostShare.ToLINE("新ラケット「A」をゲット！");
    // Two URLs are opened, one from the title button and one from ToLINE. Each one starts with the
    // LINE prefix.
    Assert.All(Application.OpenedURLs, url => Assert.StartsWith(line, url));
    Assert.Equal(Define.SHARE_TEXT + Define.URL_ANDROID_STORE, HttpUtility.UrlDecode(Application.OpenedURLs[0].Substring(line.Length)));
    // ToLINE puts its line after the share text and before the store URL, joined by
    // Environment.NewLine.
    Assert.Equal(Define.SHARE_TEXT + "新ラケット「A」をゲット！" + Environment.NewLine + Define.URL_ANDROID_STORE,
      HttpUtility.UrlDecode(Application.OpenedURLs[1].Substring(line.Length)));
    NoScriptErrors();
  }

  /// <summary>
  /// Watch counts OnDisable calls. The count shows whether the listed object was switched off for
  /// the shot.
  /// </summary>
  class Watch : MonoBehaviour {
    public int disabled;
    void OnDisable() => disabled++;
  }

  [Fact]
  public void ThumbnailShotHidesTheListedObjectsAndIsNamedAfterTheDesk() {
    GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.MULTI);
    GameSaveData.SetSelectDeskNo(3);
    var shots = Scene.Create<ScreenShotManager>("ScreenShotManager");
    var thumbnail = Scene.Create<ThumbnailScreenShot>("ThumbnailScreenShot");
    // The object is made under the thumbnail and is active before the managers are switched on, so
    // hideObj lists an object that is visible.
    var hidden = Make("Hud", thumbnail.transform);
    var watch = Add<Watch>(hidden);
    hidden.SetActive(true);
    Set(thumbnail, "hideObj", new[] { hidden });
    shots.gameObject.SetActive(true);
    thumbnail.gameObject.SetActive(true);
    Step();

    Input.PressKey(KeyCode.K);
    // After two frames the object has been disabled exactly once and is active again.
    Step(2);
    Assert.Equal(1, watch.disabled);
    Assert.True(hidden.activeSelf);
    var shot = (Texture2D)Get(shots, "mTexture");
    // The name is built from the MULTI mode and desk 3.
    Assert.Equal("multi_desk_3", shot.name);
    // The shot's width is 95% of the screen width, cut to an int. A 1000-pixel screen gives 950.
    Assert.Equal((int)(Screen.width * 0.95f), shot.width);
    NoScriptErrors();
  }
}
