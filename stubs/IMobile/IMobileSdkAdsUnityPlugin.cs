// Stand-in for the i-mobile ad SDK (IMobileSdkAdsUnityPlugin, IMobileNativeAdObject). Nothing is
// fetched or shown: banners keep only whether they are visible, and a native ad request is kept
// until a caller hands its content in (DeliverNativeAd); otherwise it delivers nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin {
  public enum AdType { BANNER }
  public enum AdAlignPosition { LEFT, CENTER, RIGHT }
  public enum AdValignPosition { TOP, BOTTOM }

  static int lastViewId;
  // Whether each banner view (by the id show gave) is visible.
  public static readonly Dictionary<int, bool> Visibility = new Dictionary<int, bool>();
  // The native ad requests waiting for content, by spot id.
  static readonly Dictionary<string, Action<IMobileNativeAdObject[]>> nativeRequests = new Dictionary<string, Action<IMobileNativeAdObject[]>>();

  public static void register(string publisherId, string mediaId, string spotId) { }
  public static void registerInline(string publisherId, string mediaId, string spotId) { }
  public static void registerFullScreen(string publisherId, string mediaId, string spotId) { }
  public static void addObserver(string gameObjectName) { }
  public static void start(string spotId) { }

  // A full screen or pop-up ad: nothing is shown.
  public static void show(string spotId) { }

  // A banner view: it is visible from now on; its id is returned.
  public static int show(string spotId, AdType adType, AdAlignPosition alignPosition, AdValignPosition valignPosition, bool iconNl) {
    int id = ++lastViewId;
    Visibility[id] = true;
    return id;
  }

  public static void setVisibility(int adViewId, bool visible) => Visibility[adViewId] = visible;

  public static void getNativeAdData(string spotId, Action<IMobileNativeAdObject[]> onCompleted, bool isAsync) {
    if (spotId != null) nativeRequests[spotId] = onCompleted;
  }

  // Hands the content of a native ad to the request waiting on the spot; false if none waits.
  public static bool DeliverNativeAd(string spotId, params IMobileNativeAdObject[] ads) {
    if (spotId == null || !nativeRequests.TryGetValue(spotId, out var onCompleted)) return false;
    nativeRequests.Remove(spotId);
    onCompleted?.Invoke(ads);
    return true;
  }
}

public class IMobileNativeAdObject {
  public string AdTitle { get; set; } = string.Empty;
  public string AdDescription { get; set; } = string.Empty;
  public Texture2D AdImage { get; set; }
  // The objects whose tap would open the ad.
  public readonly List<GameObject> ClickListeners = new List<GameObject>();

  public void setClickListener(GameObject target) => ClickListeners.Add(target);
}
