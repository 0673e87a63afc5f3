// Stand-in for the maio video ad SDK (Maio). No video is played: once started an ad can be shown,
// and showing it reports a view watched to the end (start, finished not skipped, closed), so the
// reward code runs.
using System;

public static class Maio {
  public enum FailReason { Unknown }

  static string mediaId;
  static bool started;

  public static event Action OnInitialized;
  public static event Action<string, bool> OnChangedCanShow;
  public static event Action<string> OnStartAd;
  public static event Action<string, int, bool, string> OnFinishedAd;
  public static event Action<string> OnClickedAd;
  public static event Action<string> OnClosedAd;
  public static event Action<string, FailReason> OnFailed;

  public static void Start(string id) {
    mediaId = id;
    started = true;
    OnInitialized?.Invoke();
  }

  public static bool CanShow() => started;

  public static void Show() {
    if (!started) return;
    OnStartAd?.Invoke(mediaId);
    OnFinishedAd?.Invoke(mediaId, 0, false, string.Empty);
    OnClosedAd?.Invoke(mediaId);
  }
}
