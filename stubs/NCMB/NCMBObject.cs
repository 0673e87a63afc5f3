// Stand-in for the NCMB SDK's data-store object: a class name, an objectId and key/value fields,
// saved to and fetched from the in-memory store of NCMBServer.
using System.Collections.Generic;

namespace NCMB {

  public class NCMBObject {
    readonly Dictionary<string, object> fields = new Dictionary<string, object>();

    readonly string className;
    public string ObjectId { get; set; }

    public NCMBObject(string className) { this.className = className; }

    internal NCMBObject(string className, string objectId, Dictionary<string, object> saved) : this(className) {
      ObjectId = objectId;
      foreach (var f in saved) fields[f.Key] = f.Value;
    }

    public object this[string key] {
      get => fields[key];
      set => fields[key] = value;
    }

    public bool ContainsKey(string key) => fields.ContainsKey(key);

    // A new object gets its objectId; a saved one has the fields set on it written over.
    public void SaveAsync(NCMBCallback callback) {
      NCMBException error = NCMBServer.CheckConnection();
      if (error == null) {
        var objects = NCMBServer.Class(className);
        if (ObjectId == null) {
          ObjectId = NCMBServer.NewObjectId(className);
          objects[ObjectId] = new Dictionary<string, object>();
        }
        if (objects.TryGetValue(ObjectId, out var saved)) {
          foreach (var f in fields) saved[f.Key] = f.Value;
        } else {
          error = new NCMBException("E404001", "No data available.");
        }
      }
      callback?.Invoke(error);
    }

    // Reads the saved fields of this objectId.
    public void FetchAsync(NCMBCallback callback) {
      NCMBException error = NCMBServer.CheckConnection();
      if (error == null) {
        if (ObjectId != null && NCMBServer.Class(className).TryGetValue(ObjectId, out var saved)) {
          fields.Clear();
          foreach (var f in saved) fields[f.Key] = f.Value;
        } else {
          error = new NCMBException("E404001", "No data available.");
        }
      }
      callback?.Invoke(error);
    }

    // Removes the object of this objectId from the store.
    public void DeleteAsync(NCMBCallback callback) {
      NCMBException error = NCMBServer.CheckConnection();
      if (error == null && (ObjectId == null || !NCMBServer.Class(className).Remove(ObjectId)))
        error = new NCMBException("E404001", "No data available.");
      callback?.Invoke(error);
    }

    // The value of a key for queries: objectId is the object's id.
    internal static object Value(string objectId, Dictionary<string, object> saved, string key) {
      if (key == "objectId") return objectId;
      return saved.TryGetValue(key, out var v) ? v : null;
    }
  }
}
