// Stand-in for the Unity engine's player loop: it calls the scripts' messages (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), runs coroutines and Invoke, and
// destroys objects at the end of a frame. Engine.Step(n) runs n frames of a fixed Time.deltaTime;
// the example and the tests call it where the engine would run on its own. An exception in a
// script is logged (Engine.Errors) and the frame goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour Owner;
    internal IEnumerator Routine;
    internal string MethodName;
    internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
    internal object Waiting;
    internal float WaitUntilTime;
    internal bool Done;
    internal int LastFrame;
  }

  public static class Engine {
    // One frame's length; Time.deltaTime is this times Time.timeScale.
    public static float FrameTime = 1f / 60f;
    // Every exception a script threw, and every Debug.LogError, in order.
    public static readonly List<string> Errors = new List<string>();

    internal static readonly List<GameObject> Roots = new List<GameObject>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
    sealed class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }
    static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

    // Empties the scene, the clock, the saved preferences and the logs: a new start of the player.
    public static void Reset() {
      foreach (var r in Roots.ToArray()) DestroyNow(r);
      Roots.Clear(); coroutines.Clear(); pendingDestroy.Clear(); invokes.Clear(); Errors.Clear();
      Time.Reset();
      PlayerPrefs.DeleteAll();
      Input.Reset();
      Resources.Reset();
      Application.Reset();
      Physics.gravity = new Vector3(0, -9.81f, 0);
    }

    internal static void AddRoot(GameObject go) { if (!Roots.Contains(go)) Roots.Add(go); }
    internal static void RemoveRoot(GameObject go) => Roots.Remove(go);

    internal static IEnumerable<GameObject> AllActive() => Roots.ToArray().SelectMany(r => r.Subtree(false));
    internal static IEnumerable<Object> FindObjectsOfType(Type type) {
      foreach (var go in AllActive()) {
        if (type == typeof(GameObject)) { yield return go; continue; }
        foreach (var c in go.components.ToArray())
          if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) yield return c;
      }
    }

    // ---- messages
    internal static MethodInfo FindMethod(Type type, string name, int args) {
      var key = (type, name, args);
      if (methods.TryGetValue(key, out var m)) return m;
      for (Type t = type; t != null && m == null; t = t.BaseType) {
        m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
             .FirstOrDefault(x => x.Name == name && (x.GetParameters().Length == args ||
               (args == 1 && x.GetParameters().Length == 0)));
        if (m == null && args == 0)
          m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
               .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].IsOptional);
      }
      methods[key] = m;
      return m;
    }

    // Calls a message by name if the script has it; true if it had it. A coroutine message
    // (IEnumerator Start) runs as a coroutine.
    internal static bool CallMessage(Behaviour b, string name, object arg) {
      var m = FindMethod(b.GetType(), name, arg == null ? 0 : 1);
      if (m == null) return false;
      try {
        var ps = m.GetParameters();
        object[] a = ps.Length == 0 ? null : new[] { arg ?? (ps[0].IsOptional ? ps[0].DefaultValue : null) };
        object r = m.Invoke(b, a);
        if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e, null);
      }
      catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
      return true;
    }

    internal static void LogException(Exception ex) {
      Errors.Add(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
      Debug.WriteLine(LogType.Exception, ex.ToString());
    }

    internal static void Awaken(Component c) {
      if (c is Behaviour b && !b.awoken) {
        b.awoken = true;
        CallMessage(b, "Awake", null);
        if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) CallMessage(b, "OnEnable", null);
      }
    }

    internal static void Activate(GameObject go) {
      foreach (var g in go.Subtree(false).ToArray()) {
        foreach (var c in g.components.ToArray()) {
          if (c.destroyed || !g.activeInHierarchy) continue;
          if (c is Behaviour b) {
            if (!b.awoken) Awaken(b);
            else if (b.enabled) CallMessage(b, "OnEnable", null);
          }
        }
      }
    }

    internal static void Deactivate(GameObject go) {
      foreach (var g in go.Subtree(true).ToArray()) {
        if (g != go && !g.activeSelf) continue;
        foreach (var c in g.components.ToArray()) {
          if (c is Behaviour b && b.awoken && b.enabled && !c.destroyed) CallMessage(b, "OnDisable", null);
          if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
        }
      }
    }

    // ---- destroy
    internal static void ScheduleDestroy(Object obj, float delay) {
      // Outside a frame, a zero delay destroys the object at once, unlike Unity, which always
      // waits until the end of the current frame; inside a frame the object is queued and
      // destroyed once the frame's steps are done.
      if (delay <= 0f && !stepping) { DestroyNow(obj); return; }
      pendingDestroy.Add((obj, Time.time + delay));
    }

    internal static void DestroyNow(Object obj) {
      if (obj.destroyed) return;
      if (obj is GameObject go) {
        bool wasActive = go.activeInHierarchy;
        foreach (var g in go.Subtree(true).ToArray()) {
          foreach (var c in g.components.ToArray()) {
            if (c is Behaviour b && b.awoken) {
              if (wasActive && g.activeInHierarchy && b.enabled) CallMessage(b, "OnDisable", null);
              CallMessage(b, "OnDestroy", null);
            }
            c.destroyed = true;
            if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
          }
        }
        foreach (var g in go.Subtree(true).ToArray()) g.destroyed = true;
        var t = go.transform;
        if (t.parent != null) t.parent.children.Remove(t);
        Roots.Remove(go);
      }
      else if (obj is Component c && !(c is Transform)) {
        if (c is Behaviour b && b.awoken) {
          if (b.enabled && c.gameObject.activeInHierarchy) CallMessage(b, "OnDisable", null);
          CallMessage(b, "OnDestroy", null);
        }
        c.destroyed = true;
        c.gameObject?.components.Remove(c);
        if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); CancelInvoke(mb, null); }
      }
      else obj.destroyed = true;
    }

    // ---- coroutines
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName) {
      if (routine == null) return null;
      var co = new Coroutine { Owner = owner, Routine = routine, MethodName = methodName };
      co.Stack.Push(routine);
      coroutines.Add(co);
      Advance(co);
      return co;
    }

    internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which) {
      foreach (var co in coroutines.ToArray())
        if (co.Owner == (object)owner && which(co)) { co.Done = true; coroutines.Remove(co); }
    }

    // Runs the coroutine until it waits for something that isn't ready yet, or ends.
    static void Advance(Coroutine co) {
      while (!co.Done) {
        if (co.Owner.destroyed) { Finish(co); return; }
        IEnumerator top = co.Stack.Peek();
        bool more;
        try { more = top.MoveNext(); }
        catch (Exception ex) { LogException(ex); Finish(co); return; }
        if (!more) {
          co.Stack.Pop();
          if (co.Stack.Count == 0) { Finish(co); return; }
          continue;
        }
        object y = top.Current;
        if (y is IEnumerator nested) { co.Stack.Push(nested); continue; }
        co.Waiting = y;
        co.LastFrame = Time.frameCount;
        if (y is WaitForSeconds w) co.WaitUntilTime = Time.time + w.seconds;
        else if (y is WaitForSecondsRealtime wr) co.WaitUntilTime = Time.realtimeSinceStartup + wr.waitTime;
        if (y is Coroutine inner && inner.Done) continue;
        if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
        return;
      }
    }
    static void Finish(Coroutine co) { co.Done = true; coroutines.Remove(co); }

    static bool Ready(Coroutine co, bool endOfFrame) {
      object y = co.Waiting;
      if (y is WaitForEndOfFrame) return endOfFrame;
      if (endOfFrame) return false;
      switch (y) {
        case WaitForSeconds _: return Time.time >= co.WaitUntilTime - 1e-5f;
        case WaitForSecondsRealtime _: return Time.realtimeSinceStartup >= co.WaitUntilTime - 1e-5f;
        case Coroutine inner: return inner.Done;
        case CustomYieldInstruction cy: return !cy.keepWaiting;
        default: return true;
      }
    }

    static void RunCoroutines(bool endOfFrame) {
      foreach (var co in coroutines.ToArray()) {
        if (co.Done || !coroutines.Contains(co)) continue;
        if (co.Owner.destroyed || !co.Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
        if (!endOfFrame && co.LastFrame == Time.frameCount) continue;
        if (Ready(co, endOfFrame)) Advance(co);
      }
    }

    // ---- Invoke
    internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) =>
      invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat });
    internal static void CancelInvoke(MonoBehaviour owner, string method) =>
      invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
    internal static bool IsInvoking(MonoBehaviour owner, string method) =>
      invokes.Any(i => i.Owner == (object)owner && (method == null || i.Method == method));

    static void RunInvokes() {
      foreach (var inv in invokes.ToArray()) {
        if (!invokes.Contains(inv)) continue;
        if (inv.Owner.destroyed) { invokes.Remove(inv); continue; }
        if (Time.time < inv.Time - 1e-5f) continue;
        if (inv.Repeat > 0f) inv.Time += inv.Repeat; else invokes.Remove(inv);
        if (inv.Owner.gameObject.activeInHierarchy || inv.Repeat <= 0f)
          if (!CallMessage(inv.Owner, inv.Method, null))
            Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Method + " couldn't be called.");
      }
    }

    // ---- the frame
    static bool stepping;

    public static void Step(int frames = 1) {
      for (int i = 0; i < frames; i++) Frame();
    }

    // Runs frames until the condition holds or the frame limit is reached; true if it held.
    public static bool StepUntil(Func<bool> condition, int maxFrames = 3600) {
      for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Frame(); }
      return condition();
    }

    static List<MonoBehaviour> Live() =>
      AllActive().SelectMany(g => g.components).OfType<MonoBehaviour>()
        .Where(b => !b.destroyed && b.enabled && b.awoken).ToList();

    static void Frame() {
      stepping = true;
      try {
        Time.Advance(FrameTime);
        foreach (var b in Live()) {
          if (b.started || b.destroyed || !b.isActiveAndEnabled) continue;
          b.started = true;
          CallMessage(b, "Start", null);
        }
        // FixedUpdate runs exactly once per frame here, unlike Unity, which runs it as many times
        // as fixed time steps fit into the frame's time, possibly none.
        Phase("FixedUpdate");
        Phase("Update");
        RunInvokes();
        RunCoroutines(false);
        Phase("LateUpdate");
        RunCoroutines(true);
        Input.EndFrame();
      }
      finally { stepping = false; }
      foreach (var p in pendingDestroy.ToArray()) {
        if (Time.time + 1e-5f < p.time) continue;
        pendingDestroy.Remove(p);
        DestroyNow(p.obj);
      }
    }

    static void Phase(string message) {
      foreach (var b in Live())
        if (b.started && !b.destroyed && b.isActiveAndEnabled) CallMessage(b, message, null);
    }
  }
}
