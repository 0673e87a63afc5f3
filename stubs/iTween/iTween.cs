// Stand-in for the iTween tweening library as this project uses it (with its PARAM_LIST keys) and
// for iTweenPath. Nothing is animated: a tween puts its end value on the object at once, then a
// hidden iTween component on that object counts the tween's delay + time on the engine clock and
// sends "onstart", "onupdate" (a value tween hands its end value) and "oncomplete" as asked, by
// SendMessage to the given target (default: the tweened object) or by calling a delegate.
// iTween.Stop removes the components and so cancels their callbacks. A looping tween never
// completes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour {

  // This project's keys for Hash; each stands for iTween's string key of the same meaning.
  public enum PARAM_LIST {
    X, Y, Z, TIME, DELAY, EASE_TYPE, LOOP_TYPE, IS_LOCAL, COLOR, FROM, TO,
    CALL_UPDATE_METHOD, CALL_END_METHOD, CALL_END_METHOD_TARGET, IGNORE_TIME_SCLAE
  }
  static readonly Dictionary<PARAM_LIST, string> paramKeys = new Dictionary<PARAM_LIST, string> {
    { PARAM_LIST.X, "x" }, { PARAM_LIST.Y, "y" }, { PARAM_LIST.Z, "z" },
    { PARAM_LIST.TIME, "time" }, { PARAM_LIST.DELAY, "delay" },
    { PARAM_LIST.EASE_TYPE, "easetype" }, { PARAM_LIST.LOOP_TYPE, "looptype" },
    { PARAM_LIST.IS_LOCAL, "islocal" }, { PARAM_LIST.COLOR, "color" },
    { PARAM_LIST.FROM, "from" }, { PARAM_LIST.TO, "to" },
    { PARAM_LIST.CALL_UPDATE_METHOD, "onupdate" }, { PARAM_LIST.CALL_END_METHOD, "oncomplete" },
    { PARAM_LIST.CALL_END_METHOD_TARGET, "oncompletetarget" },
    { PARAM_LIST.IGNORE_TIME_SCLAE, "ignoretimescale" },
  };

  public enum EaseType {
    easeInQuad, easeOutQuad, easeInOutQuad, easeOutCubic, easeInQuart, easeOutQuart,
    easeInOutSine, easeOutExpo, easeInCirc, easeOutCirc, linear, easeOutBounce,
    easeInBack, easeOutBack, easeOutElastic
  }

  public enum LoopType { none, loop, pingPong }

  // Keys are taken without regard to case ("onComplete" is "oncomplete").
  public static Hashtable Hash(params object[] args) {
    var table = new Hashtable();
    for (int i = 0; i + 1 < args.Length; i += 2) {
      string key = args[i] is PARAM_LIST p ? paramKeys[p] : args[i].ToString().ToLowerInvariant();
      table[key] = args[i + 1];
    }
    return table;
  }

  // ---- the tweens: each puts its end value on the target now

  public static void MoveTo(GameObject target, Hashtable args) {
    Transform t = target.transform;
    bool local = IsLocal(args);
    Vector3 end;
    if (args["path"] is Vector3[] path) end = path[path.Length - 1];
    else if (args["position"] is Vector3 pv) end = pv;
    else end = Axes(args, local ? t.localPosition : t.position);
    if (local) t.localPosition = end; else t.position = end;
    Launch(target, args, "move", "to");
  }

  // The target starts at the given values and tweens back to where it is: it ends unmoved.
  public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, "move", "from");

  public static void MoveAdd(GameObject target, Hashtable args) {
    target.transform.Translate(Amount(args), Space.Self);
    Launch(target, args, "move", "add");
  }

  public static void ScaleTo(GameObject target, Hashtable args) {
    Transform t = target.transform;
    if (args["scale"] is Vector3 sv) t.localScale = sv;
    else t.localScale = Axes(args, t.localScale);
    Launch(target, args, "scale", "to");
  }

  public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, "scale", "from");

  public static void RotateTo(GameObject target, Hashtable args) {
    Transform t = target.transform;
    bool local = IsLocal(args);
    Vector3 end;
    if (args["rotation"] is Vector3 rv) end = rv;
    else end = Axes(args, local ? t.localEulerAngles : t.eulerAngles);
    if (local) t.localEulerAngles = end; else t.eulerAngles = end;
    Launch(target, args, "rotate", "to");
  }

  public static void RotateAdd(GameObject target, Hashtable args) {
    target.transform.Rotate(Amount(args), Space.Self);
    Launch(target, args, "rotate", "add");
  }

  // A shake ends where it started.
  public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, args, "shake", "position");
  public static void ShakeRotation(GameObject target, Hashtable args) => Launch(target, args, "shake", "rotation");

  // Colours the object and its children: the colour of a 2D Toolkit sprite or text, a TextMesh,
  // a SpriteRenderer or a UI graphic, else the material colour of its renderer.
  public static void ColorTo(GameObject target, Hashtable args) {
    if (args["color"] is Color c) foreach (var go in Subtree(target)) SetColor(go, c);
    Launch(target, args, "color", "to");
  }

  public static void ColorTo(GameObject target, Color color, float time) => ColorTo(target, Hash("color", color, "time", time));

  // Changes nothing: "onupdate" receives the end value ("to"; a number as a float).
  public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, "value", "to");

  // ---- stopping

  public static void Stop() {
    foreach (var tween in FindObjectsOfType<iTween>()) tween.Cancel();
  }

  public static void Stop(GameObject target) {
    if (target == null) return;
    foreach (var tween in target.GetComponents<iTween>()) tween.Cancel();
  }

  // type: "move", "scale", "rotate", "color", "value", "shake" or a longer prefix of type+method
  // ("moveto", "scaleadd").
  public static void Stop(GameObject target, string type) {
    if (target == null) return;
    foreach (var tween in target.GetComponents<iTween>())
      if ((tween.type + tween.method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) tween.Cancel();
  }

  // ---- the hidden component that waits for the tween's end

  string type, method;
  Hashtable args;
  float delay, time, elapsed;
  bool realTime, looping, startSent, endReached, done;

  static void Launch(GameObject target, Hashtable args, string type, string method) {
    var tween = target.AddComponent<iTween>();
    tween.type = type;
    tween.method = method;
    tween.args = args;
    tween.delay = Number(args["delay"], 0f);
    tween.time = Number(args["time"], 1f);
    tween.realTime = args["ignoretimescale"] is bool r && r;
    tween.looping = args["looptype"] is LoopType l && l != LoopType.none;
  }

  void Update() {
    if (done) return;
    elapsed += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
    if (!startSent && elapsed >= delay - 1e-5f) {
      startSent = true;
      Send("onstart", null);
    }
    if (endReached || elapsed < delay + time - 1e-5f) return;
    endReached = true;
    if (!looping) { done = true; Destroy(this); }
    Send("onupdate", type == "value" ? EndValue(args["to"]) : null);
    if (!looping) Send("oncomplete", args["oncompleteparams"]);
  }

  void Cancel() {
    done = true;
    DestroyImmediate(this);
  }

  void Send(string callback, object value) {
    object call = args[callback];
    if (call is string methodName) {
      GameObject to = args[callback + "target"] as GameObject ?? gameObject;
      if (to != null) to.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
    }
    else if (call is Action action) action();
    else if (call is Action<object> valueAction) valueAction(value);
  }

  // ---- helpers

  static object EndValue(object to) =>
    to is int || to is double || to is long || to is float ? Convert.ToSingle(to) : to;

  static float Number(object value, float fallback) => value == null ? fallback : Convert.ToSingle(value);

  static bool IsLocal(Hashtable args) => args["islocal"] is bool b && b;

  // The given axes over the current value.
  static Vector3 Axes(Hashtable args, Vector3 current) => new Vector3(
    Number(args["x"], current.x), Number(args["y"], current.y), Number(args["z"], current.z));

  static Vector3 Amount(Hashtable args) => Axes(args, Vector3.zero);

  static IEnumerable<GameObject> Subtree(GameObject go) {
    yield return go;
    foreach (Transform child in go.transform)
      foreach (var g in Subtree(child.gameObject)) yield return g;
  }

  static void SetColor(GameObject go, Color c) {
    bool set = false;
    foreach (var s in go.GetComponents<tk2dBaseSprite>()) { s.color = c; set = true; }
    foreach (var s in go.GetComponents<tk2dTextMesh>()) { s.color = c; set = true; }
    foreach (var s in go.GetComponents<TextMesh>()) { s.color = c; set = true; }
    foreach (var s in go.GetComponents<SpriteRenderer>()) { s.color = c; set = true; }
    foreach (var s in go.GetComponents<Graphic>()) { s.color = c; set = true; }
    if (!set) foreach (var r in go.GetComponents<Renderer>()) if (r.material != null) r.material.color = c;
  }
}

// A path of nodes drawn in the editor, found by its name. GetPath gives the nodes moved by the
// given offset (the position of the path's object).
public class iTweenPath : MonoBehaviour {
  public string pathName = "";
  public List<Vector3> nodes = new List<Vector3>();
  static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

  void OnEnable() { paths[pathName.ToLowerInvariant()] = this; }
  void OnDisable() { if (paths.TryGetValue(pathName.ToLowerInvariant(), out var p) && p == this) paths.Remove(pathName.ToLowerInvariant()); }

  public static Vector3[] GetPath(string requestedName, Vector3 offset) {
    if (!paths.TryGetValue(requestedName.ToLowerInvariant(), out var path)) {
      Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
      return null;
    }
    var result = new Vector3[path.nodes.Count];
    for (int i = 0; i < result.Length; i++) result[i] = path.nodes[i] + offset;
    return result;
  }
}
