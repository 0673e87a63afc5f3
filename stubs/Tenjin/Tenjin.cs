// Stand-in for the Tenjin attribution SDK (Tenjin, BaseTenjin). No network: Connect only marks the
// instance connected; nothing else is reported.
using System.Collections.Generic;

public class BaseTenjin {
  public string ApiKey { get; }
  public bool Connected { get; private set; }

  internal BaseTenjin(string apiKey) { ApiKey = apiKey; }
  public void Connect() => Connected = true;
}

public static class Tenjin {
  static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

  // One instance per API key, as in the SDK.
  public static BaseTenjin getInstance(string apiKey) {
    if (!instances.TryGetValue(apiKey, out var instance)) {
      instance = new BaseTenjin(apiKey);
      instances[apiKey] = instance;
    }
    return instance;
  }
}
