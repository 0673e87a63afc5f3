// Stand-in for the Tapjoy SDK (TapjoyUnity: Tapjoy, TJPlacement, TJActionRequest). No network: it
// connects only when asked (Connect), an offer wall has content only when a caller hands it
// (ContentReady), and the currency balance is only what a caller put in (Balance).
using System;

namespace TapjoyUnity {

  public static class Tapjoy {
    // The virtual currency the offer wall would have granted; a caller sets it.
    public static int Balance { get; set; }

    public static event Action OnConnectSuccess;
    public static event Action OnConnectFailure;
    public static event Action<string, int> OnAwardCurrencyResponse;
    public static event Action<string> OnAwardCurrencyResponseFailure;
    public static event Action<string, int> OnSpendCurrencyResponse;
    public static event Action<string> OnSpendCurrencyResponseFailure;
    public static event Action<string, int> OnGetCurrencyBalanceResponse;
    public static event Action<string> OnGetCurrencyBalanceResponseFailure;
    public static event Action<string, int> OnEarnedCurrency;
    public static event Action OnVideoStart;
    public static event Action<string> OnVideoError;
    public static event Action OnVideoComplete;

    public static void Connect() => OnConnectSuccess?.Invoke();
    public static void GetCurrencyBalance() => OnGetCurrencyBalanceResponse?.Invoke(string.Empty, Balance);
    public static void SpendCurrency(int amount) {
      if (amount > Balance) {
        OnSpendCurrencyResponseFailure?.Invoke("Balance too low");
        return;
      }
      Balance -= amount;
      OnSpendCurrencyResponse?.Invoke(string.Empty, Balance);
    }
  }

  public class TJActionRequest {
    public void Completed() { }
  }

  public class TJPlacement {
    readonly string name;
    // Whether content is there to show; nothing is fetched, so only a caller sets it.
    public bool ContentReady { get; set; }

    public static event Action<TJPlacement> OnRequestSuccess;
    public static event Action<TJPlacement, string> OnRequestFailure;
    public static event Action<TJPlacement> OnContentReady;
    public static event Action<TJPlacement> OnContentShow;
    public static event Action<TJPlacement> OnContentDismiss;
    public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
    public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

    TJPlacement(string name) { this.name = name; }
    public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

    public string GetName() => name;
    public void RequestContent() { }
    public bool IsContentAvailable() => ContentReady;
    public bool IsContentReady() => ContentReady;
    // Nothing is drawn: the content is shown and closed at once, and used up.
    public void ShowContent() {
      if (!ContentReady) return;
      ContentReady = false;
      OnContentShow?.Invoke(this);
      OnContentDismiss?.Invoke(this);
    }
  }
}
