// Stand-in for the AppLovin SDK (AppLovin). No video is played: a loaded rewarded ad, once shown,
// tells the listener object by message (as the SDK does) that it was watched and closed, so the
// reward code runs.
using UnityEngine;

public class AppLovin {
  static string listenerName;
  static bool rewardedLoaded;

  public static void InitializeSdk() { }
  public static void SetUnityAdListener(string gameObjectName) => listenerName = gameObjectName;
  public static void LoadRewardedInterstitial() => rewardedLoaded = true;
  public static bool IsIncentInterstitialReady() => rewardedLoaded;
  public static bool IsPreloadedInterstitialVideo() => false;

  public static void ShowRewardedInterstitial() {
    if (!rewardedLoaded) return;
    rewardedLoaded = false;
    GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
    if (listener != null) listener.SendMessage("onAppLovinEventReceived", "HIDDENREWARDED", SendMessageOptions.DontRequireReceiver);
  }
}
