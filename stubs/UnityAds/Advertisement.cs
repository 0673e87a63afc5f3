// Stand-in for the Unity Ads SDK (UnityEngine.Advertisements): no video is played; once
// initialized a placement is ready, and showing it reports a finished view, so the reward code runs.
using System;

namespace UnityEngine.Advertisements {

  public enum ShowResult { Failed, Skipped, Finished }

  public class ShowOptions {
    public Action<ShowResult> resultCallback { get; set; }
  }

  public static class Advertisement {
    public static bool isSupported { get; set; } = true;
    static bool isInitialized;

    public static void Initialize(string gameId) => isInitialized = true;
    public static bool IsReady(string placementId) => isInitialized;
    public static void Show(string placementId, ShowOptions showOptions) {
      if (!isInitialized) {
        showOptions?.resultCallback?.Invoke(ShowResult.Failed);
        return;
      }
      showOptions?.resultCallback?.Invoke(ShowResult.Finished);
    }
  }
}
