// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): banner views and interstitials.
// Nothing is shown and nothing is fetched: a load succeeds at once (OnAdLoaded is raised, as the
// callers wait for it), and each ad only keeps whether it is shown.
using System;

namespace GoogleMobileAds.Api {

  public enum AdPosition { Top, Bottom }

  public sealed class AdSize {
    AdSize() { }
    public static readonly AdSize Banner = new AdSize();
    public static readonly AdSize MediumRectangle = new AdSize();
  }

  public sealed class AdRequest {
    AdRequest() { }
    public sealed class Builder {
      public AdRequest Build() => new AdRequest();
    }
  }

  public class AdFailedToLoadEventArgs : EventArgs { }

  public class BannerView {
    public string AdUnitId { get; }
    public AdSize Size { get; }
    public AdPosition Position { get; }
    public bool IsShown { get; private set; }
    public event EventHandler<EventArgs> OnAdLoaded;
    public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

    public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
      AdUnitId = adUnitId; Size = adSize; Position = position;
    }
    bool loaded;
    // The first loaded ad appears, as in the SDK (the callers hide it if they don't want it yet);
    // a later load keeps it shown or hidden.
    public void LoadAd(AdRequest request) {
      if (!loaded) IsShown = true;
      loaded = true;
      OnAdLoaded?.Invoke(this, EventArgs.Empty);
    }
    public void Show() => IsShown = true;
    public void Hide() => IsShown = false;
    public void Destroy() => IsShown = false;
  }

  public class InterstitialAd {
    public string AdUnitId { get; }
    bool loaded;
    public bool IsShown { get; private set; }

    public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
    public void LoadAd(AdRequest request) => loaded = true;
    public bool IsLoaded() => loaded;
    // Shown and used up, as in the SDK: it must be loaded again for the next time.
    public void Show() {
      if (!loaded) return;
      loaded = false;
      IsShown = true;
    }
    public void Destroy() { loaded = false; IsShown = false; }
  }
}
