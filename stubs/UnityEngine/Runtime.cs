// Stand-in for the Unity engine's services: Time, PlayerPrefs (in memory), Application (OpenURL
// records the address), Screen, Input (keys and touches set by the example or a test),
// Resources.Load (a blank object named as asked, or an asset handed in with Resources.Add),
// Debug, Random (seedable), the yield instructions and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {

  public static class Time {
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1f;
    public static float time { get; private set; }
    public static float unscaledTime { get; private set; }
    public static float realtimeSinceStartup { get; private set; }
    /// <summary>
    /// Always equals time in this stub, unlike Unity, which counts from the last scene load.
    /// </summary>
    public static float timeSinceLevelLoad => time;
    public static int frameCount { get; private set; }
    internal static void Advance(float frame) {
      frameCount++;
      unscaledDeltaTime = frame;
      deltaTime = frame * timeScale;
      time += deltaTime;
      unscaledTime += frame;
      realtimeSinceStartup += frame;
    }
    internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
  }

  public static class PlayerPrefs {
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static void SetString(string key, string value) => values[key] = value;
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteKey(string key) => values.Remove(key);
    public static void DeleteAll() => values.Clear();
    /// <summary>
    /// Does nothing here: values live only in memory for this process, unlike Unity, which writes
    /// them to disk.
    /// </summary>
    public static void Save() { }
  }

  public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
  public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

  public static class Application {
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    public static bool isEditor { get; set; }
    /// <summary>
    /// Always true in this stub, unlike Unity, where it is false in the editor outside Play mode.
    /// </summary>
    public static bool isPlaying => true;
    public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
    public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    public static int targetFrameRate { get; set; } = -1;
    public static string version { get; set; } = "1.0";
    /// <summary>
    /// Gives the system temp folder, unlike Unity, which gives a folder of the application's own.
    /// </summary>
    public static string persistentDataPath => System.IO.Path.GetTempPath();
    public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
    // Every address the game asked to open, in order.
    public static readonly List<string> OpenedURLs = new List<string>();
    public static bool QuitRequested { get; private set; }
    public static void OpenURL(string url) => OpenedURLs.Add(url);
    /// <summary>
    /// Only sets QuitRequested here, unlike Unity, which ends the running player.
    /// </summary>
    public static void Quit() => QuitRequested = true;
    /// <summary>
    /// Both overloads do nothing here, unlike Unity, which loads the named or numbered scene.
    /// </summary>
    [Obsolete] public static void LoadLevel(int index) { }
    [Obsolete] public static void LoadLevel(string name) { }
    internal static void Reset() {
      OpenedURLs.Clear(); QuitRequested = false;
      platform = RuntimePlatform.Android; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
    }
  }

  public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23 }

  public static class Screen {
    public static int width { get; set; } = 750;
    public static int height { get; set; } = 1334;
    public static float dpi { get; set; } = 326f;
    public static bool fullScreen { get; set; } = true;
    public static int sleepTimeout { get; set; }
  }

  public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

  public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    Mouse0 = 323, Mouse1, Mouse2,
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime { get; set; }
    public int tapCount { get; set; }
    public TouchPhase phase { get; set; }
  }

  // The example or a test presses keys and puts touches here; a key press lasts one frame.
  public static class Input {
    static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
    static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
    public static Touch[] touches { get; set; } = new Touch[0];
    public static int touchCount => touches.Length;
    public static Vector3 mousePosition { get; set; }
    public static bool multiTouchEnabled { get; set; }
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    public static bool GetMouseButton(int button) => held.Contains(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
    public static bool GetMouseButtonUp(int button) => up.Contains(KeyCode.Mouse0 + button);
    public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
    public static void ReleaseKey(KeyCode key) { if (held.Remove(key)) up.Add(key); }
    internal static void EndFrame() { down.Clear(); up.Clear(); }
    internal static void Reset() { held.Clear(); down.Clear(); up.Clear(); touches = new Touch[0]; }
  }

  public static class Resources {
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
    // Hands in an asset (a prefab built in code) for Load to give under that path. A prefab lies
    // outside the scene: its scripts run only in its copies.
    public static void Add(string path, Object asset) {
      if (asset is GameObject go) { Engine.RemoveRoot(go); go.MarkScene(false); }
      assets[path] = asset;
    }
    public static Object Load(string path) => Load(path, typeof(GameObject));
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type type) {
      if (assets.TryGetValue(path, out var asset)) {
        if (type.IsInstanceOfType(asset)) return asset;
        if (asset is GameObject ag && typeof(Component).IsAssignableFrom(type)) return ag.GetComponent(type);
      }
      if (typeof(Component).IsAssignableFrom(type)) return null;
      // Unity gives null for a path with no asset. This stub instead makes a blank GameObject
      // named after the last path part, such as "Hero" for "Prefabs/Hero", and stores it so that
      // later loads of that path give the same object. Any other non-component type gets a new
      // instance on each call.
      if (type == typeof(GameObject) || type == typeof(Object)) {
        var go = new GameObject(LastPart(path), false);
        assets[path] = go;
        return go;
      }
      var o = (Object)Activator.CreateInstance(type, true);
      o.name = LastPart(path);
      return o;
    }
    static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);
    /// <summary>
    /// Always gives an empty array here, unlike Unity, which gives the assets found under the path.
    /// </summary>
    public static T[] LoadAll<T>(string path) where T : Object => new T[0];
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    internal static void Reset() => assets.Clear();
  }

  public class AsyncOperation : YieldInstruction { public bool isDone => true; public float progress => 1f; }

  public enum LogType { Error, Assert, Warning, Log, Exception }

  public class Logger {
    public bool logEnabled { get; set; } = true;
  }

  public static class Debug {
    public static Logger unityLogger { get; } = new Logger();
    [Obsolete] public static Logger logger => unityLogger;
    public static bool isDebugBuild { get; set; }
    // The log goes to standard error while the logger is enabled (SceneManager turns it off).
    internal static void WriteLine(LogType type, string text) {
      if (unityLogger.logEnabled) Console.Error.WriteLine("[" + type + "] " + text);
    }
    public static void Log(object message) => WriteLine(LogType.Log, message?.ToString() ?? "Null");
    public static void Log(object message, Object context) => Log(message);
    public static void LogFormat(string format, params object[] args) => Log(string.Format(CultureInfo.InvariantCulture, format, args));
    public static void LogWarning(object message) => WriteLine(LogType.Warning, message?.ToString());
    public static void LogWarning(object message, Object context) => LogWarning(message);
    public static void LogError(object message) { Engine.Errors.Add(message?.ToString()); WriteLine(LogType.Error, message?.ToString()); }
    public static void LogError(object message, Object context) => LogError(message);
    public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
    public static void LogException(Exception ex) => Engine.LogException(ex);
    /// <summary>
    /// Does nothing here, unlike Unity, which pauses the editor.
    /// </summary>
    public static void Break() { }
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    public static void Assert(bool condition, object message) { if (!condition) LogError(message); }
  }

  // The engine's random numbers: one seedable generator.
  public static class Random {
    static System.Random rng = new System.Random();
    public static void InitState(int seed) => rng = new System.Random(seed);
    // Integer range: min inclusive, max exclusive (min itself if they are equal).
    public static int Range(int min, int max) => max > min ? rng.Next(min, max) : max < min ? max + 1 + rng.Next(min - max) : min;
    // Float range: both ends inclusive.
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    /// <summary>
    /// Never reaches 1 here, because NextDouble excludes 1, unlike Unity, whose value includes both
    /// 0 and 1.
    /// </summary>
    public static float value => (float)rng.NextDouble();
    public static Vector3 insideUnitSphere {
      get { Vector3 v; do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
    }
    public static Vector2 insideUnitCircle {
      get { Vector2 v; do v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); while (v.sqrMagnitude > 1f); return v; }
    }
    public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
  }

  public class YieldInstruction { }
  public abstract class CustomYieldInstruction : System.Collections.IEnumerator {
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public void Reset() { }
  }
  public sealed class WaitForSeconds : YieldInstruction {
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  public sealed class WaitForSecondsRealtime : CustomYieldInstruction {
    internal readonly float waitTime;
    readonly float until;
    public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
    public override bool keepWaiting => Time.realtimeSinceStartup < until - 1e-5f;
  }
  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitUntil : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => !predicate();
  }
  public sealed class WaitWhile : CustomYieldInstruction {
    readonly Func<bool> predicate;
    public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
    public override bool keepWaiting => predicate();
  }

  // Inspector attributes: they mark what the editor shows and stores; nothing reads them here.
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
  [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
  [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute(int lines = 3) { } }
  [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height = 8) { } }
  [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
  [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
    public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
  }
}
