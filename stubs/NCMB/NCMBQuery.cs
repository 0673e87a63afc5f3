// Stand-in for the NCMB SDK's query on one class of the in-memory store: the conditions,
// ordering and paging that the game's client uses, then find or count. As in the SDK, a find
// returns at most Limit objects (100 unless set, up to 1000).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NCMB {

  public class NCMBQuery<T> where T : NCMBObject {
    readonly string className;
    readonly List<Func<string, Dictionary<string, object>, bool>> conditions =
      new List<Func<string, Dictionary<string, object>, bool>>();
    string orderKey;
    int limit = 100;

    NCMBQuery(string className) { this.className = className; }

    public static NCMBQuery<T> GetQuery(string className) => new NCMBQuery<T>(className);

    public int Limit {
      get => limit;
      set {
        if (value < 1 || value > 1000) throw new NCMBException("E400001", "limit must be 1 to 1000.");
        limit = value;
      }
    }

    public int Skip { get; set; }

    public NCMBQuery<T> WhereEqualTo(string key, object value) {
      conditions.Add((id, saved) => Same(NCMBObject.Value(id, saved, key), value));
      return this;
    }

    public NCMBQuery<T> WhereNotEqualTo(string key, object value) {
      conditions.Add((id, saved) => !Same(NCMBObject.Value(id, saved, key), value));
      return this;
    }

    public NCMBQuery<T> WhereContainedIn(string key, IEnumerable values) {
      var list = values.Cast<object>().ToList();
      conditions.Add((id, saved) => list.Any(v => Same(NCMBObject.Value(id, saved, key), v)));
      return this;
    }

    public NCMBQuery<T> OrderByDescending(string key) {
      orderKey = key;
      return this;
    }

    /// <summary>
    /// The callback here runs before FindAsync returns, with the objects from the in-memory store;
    /// in the NCMB SDK it runs later, once the server answers the request.
    /// </summary>
    public void FindAsync(NCMBQueryCallback<T> callback) {
      NCMBException error = NCMBServer.CheckConnection();
      List<T> found = null;
      if (error == null) {
        found = Match().Skip(Skip).Take(limit)
          .Select(o => (T)new NCMBObject(className, o.Key, o.Value)).ToList();
      }
      callback?.Invoke(found, error);
    }

    public void CountAsync(NCMBCountCallback callback) {
      NCMBException error = NCMBServer.CheckConnection();
      callback?.Invoke(error == null ? Match().Count() : 0, error);
    }

    IEnumerable<KeyValuePair<string, Dictionary<string, object>>> Match() {
      var list = NCMBServer.Class(className).Where(o => conditions.All(c => c(o.Key, o.Value)));
      if (orderKey != null)
        list = list.OrderByDescending(o => NCMBObject.Value(o.Key, o.Value, orderKey), Comparer<object>.Create(Compare));
      return list.ToList();
    }

    static bool IsNumber(object v) => v is int || v is long || v is float || v is double || v is short || v is byte;

    static bool Same(object a, object b) {
      if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a) == Convert.ToDouble(b);
      return Equals(a, b);
    }

    // Missing values sort below every value.
    static int Compare(object a, object b) {
      if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
      if (IsNumber(a) && IsNumber(b)) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
      if (a is IComparable ca && a.GetType() == b.GetType()) return ca.CompareTo(b);
      return string.CompareOrdinal(a.ToString(), b.ToString());
    }
  }
}
