// Stand-in for the NCMB cloud server behind the SDK: an in-memory store of objects by class and
// the server clock (the machine's time). No network, no address: while
// Application.internetReachability is NotReachable every call fails with an NCMBException, as
// the SDK does without a connection. Callbacks are called at once (the game's client waits for
// them in its own coroutines).
using System;
using System.Collections.Generic;

namespace NCMB {

  public delegate void NCMBTimeCallback(DateTime time, NCMBException error);

  public static class NCMBServer {
    // Shifts the server clock from the machine's time (a test moves the date with it).
    public static TimeSpan ClockOffset = TimeSpan.Zero;
    public static DateTime Now => DateTime.Now + ClockOffset;

    // Objects by class name, then by objectId: the saved fields of each.
    static readonly Dictionary<string, Dictionary<string, Dictionary<string, object>>> classes =
      new Dictionary<string, Dictionary<string, Dictionary<string, object>>>();
    static readonly Random idSource = new Random();

    // The server's current time.
    public static void GetTimeAsync(NCMBTimeCallback callback) {
      NCMBException error = CheckConnection();
      callback?.Invoke(error == null ? Now : default(DateTime), error);
    }

    // Empties the store and sets the clock back to the machine's time.
    public static void Reset() {
      classes.Clear();
      ClockOffset = TimeSpan.Zero;
    }

    internal static NCMBException CheckConnection() {
      if (UnityEngine.Application.internetReachability == UnityEngine.NetworkReachability.NotReachable)
        return new NCMBException("E100001", "Network is not reachable.");
      return null;
    }

    internal static Dictionary<string, Dictionary<string, object>> Class(string className) {
      if (!classes.TryGetValue(className, out var objects)) {
        objects = new Dictionary<string, Dictionary<string, object>>();
        classes[className] = objects;
      }
      return objects;
    }

    internal static string NewObjectId(string className) {
      const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
      var objects = Class(className);
      string id;
      do {
        var c = new char[16];
        for (int i = 0; i < c.Length; i++) c[i] = chars[idSource.Next(chars.Length)];
        id = new string(c);
      } while (objects.ContainsKey(id));
      return id;
    }
  }
}
