// Stand-in for the Unity engine's bridge to Android's Java objects, and the URL escaping of its old
// WWW class. No Java runs here: a Java object only keeps the fields set on it.
using System.Collections.Generic;

namespace UnityEngine {

  public class AndroidJavaObject {
    readonly Dictionary<string, object> fields = new Dictionary<string, object>();
    public AndroidJavaObject(string className, params object[] args) { }
    public T Call<T>(string methodName, params object[] args) =>
      typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(methodName) : default;
    public void Call(string methodName, params object[] args) { }
    public T Get<T>(string fieldName) => fields.TryGetValue(fieldName, out var v) ? (T)v : default;
    public void Set<T>(string fieldName, T value) => fields[fieldName] = value;
    public T GetStatic<T>(string fieldName) =>
      typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(fieldName) : default;
  }

  public class AndroidJavaClass : AndroidJavaObject {
    public AndroidJavaClass(string className) : base(className) { }
  }

  public class WWW {
    public static string EscapeURL(string s, System.Text.Encoding e) => System.Web.HttpUtility.UrlEncode(s, e);
    public static string EscapeURL(string s) => EscapeURL(s, System.Text.Encoding.UTF8);
  }
}
