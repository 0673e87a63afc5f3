// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and Transform. Objects form a tree of transforms; components are added, found,
// copied (Instantiate) and destroyed as in the engine, and the frame loop in Engine.cs calls their
// messages. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  public enum HideFlags { None = 0, HideInHierarchy = 1, DontSave = 52, HideAndDontSave = 61 }
  public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
  public enum Space { World, Self }
  public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

  public class Object {
    static int nextId;
    readonly int id = ++nextId;
    string objectName = "";
    internal bool destroyed;
    public HideFlags hideFlags;

    public virtual string name { get => objectName; set => objectName = value; }
    public int GetInstanceID() => id;
    public override string ToString() => name;
    public override int GetHashCode() => id;
    public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;

    static bool IsNull(Object o) => o is null || o.destroyed;
    public static implicit operator bool(Object o) => !IsNull(o);
    public static bool operator ==(Object a, Object b) {
      bool an = IsNull(a), bn = IsNull(b);
      return an || bn ? an && bn : ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    // ---- Instantiate: a copy of the object tree with its components, references inside the tree
    // pointing at the copies, as the engine does with serialized fields.
    public static Object Instantiate(Object original) => Clone(original, null, false, null, null);
    public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, null, null);
    public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) =>
      Clone(original, parent, worldPositionStays, null, null);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
      Clone(original, null, false, position, rotation);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
      Clone(original, parent, false, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
      (T)Clone(original, parent, worldPositionStays, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      (T)Clone(original, null, false, position, rotation);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
      (T)Clone(original, parent, false, position, rotation);

    static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot) {
      if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
      GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
      if (srcRoot == null) {
        var copy = (Object)original.MemberwiseClone();
        copy.objectName = original.name + "(Clone)";
        return copy;
      }
      var map = new Dictionary<Object, Object>();
      GameObject root = CopyTree(srcRoot, map);
      root.name = srcRoot.name + "(Clone)";
      foreach (var pair in map) {
        if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
      }
      Transform t = root.transform;
      if (parent != null) t.SetParentRaw(parent);
      if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
      else if (parent != null && worldStays) { t.position = srcRoot.transform.position; t.rotation = srcRoot.transform.rotation; }
      if (parent == null) Engine.AddRoot(root);
      root.inScene = parent == null || parent.gameObject.inScene;
      root.MarkScene(root.inScene);
      if (root.activeInHierarchy) Engine.Activate(root);
      return original is GameObject ? root : map[original];
    }

    static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map) {
      var go = new GameObject(src.name, false);
      if (src.transform is RectTransform sr) {
        var rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = sr.sizeDelta; rt.anchorMin = sr.anchorMin; rt.anchorMax = sr.anchorMax; rt.pivot = sr.pivot;
      }
      go.tag = src.tag; go.layer = src.layer; go.SetActiveRaw(src.activeSelf);
      map[src] = go;
      Transform st = src.transform, dt = go.transform;
      dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
      map[st] = dt;
      foreach (var c in src.components) {
        if (c is Transform) continue;
        var copy = CopyComponent(c);
        copy.ResetCopy(go);
        go.components.Add(copy);
        map[c] = copy;
      }
      foreach (Transform child in st.children.ToArray()) {
        GameObject cc = CopyTree(child.gameObject, map);
        cc.transform.SetParentRaw(dt);
      }
      return go;
    }

    // The engine's own components are copied whole. A script is made new (its field initializers
    // run) and gets the values of its serialized fields only: public or [SerializeField], of a type
    // the engine stores; events, dictionaries and other run-time state start afresh.
    static Component CopyComponent(Component c) {
      Type type = c.GetType();
      if (type.Assembly == typeof(Object).Assembly) return (Component)c.MemberwiseClone();
      var copy = (Component)Activator.CreateInstance(type, true);
      if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
      for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (IsSerialized(f)) f.SetValue(copy, f.GetValue(c));
      return copy;
    }

    static bool IsSerialized(FieldInfo f) =>
      !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsStored(f.FieldType);

    static bool IsStored(Type t) {
      if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
      if (t.IsArray) return t.GetArrayRank() == 1 && IsStored(t.GetElementType());
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsStored(t.GetGenericArguments()[0]);
      if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
      if (t.Assembly == typeof(Object).Assembly) return true;
      return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
    }

    // Points the copied scripts' serialized references into the copied tree, and gives each copy its
    // own arrays, lists and serializable class values.
    static void RemapFields(Component c, Dictionary<Object, Object> map) {
      for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          if (IsSerialized(f)) f.SetValue(c, CopyValue(f.GetValue(c), map));
    }

    static object CopyValue(object v, Dictionary<Object, Object> map) {
      switch (v) {
        case null: return null;
        case Object o: return map.TryGetValue(o, out var n) ? n : o;
        case string _: return v;
        case Array a: {
          var copy = (Array)a.Clone();
          for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
          return copy;
        }
        case IList list when v.GetType().IsGenericType: {
          var copy = (IList)Activator.CreateInstance(v.GetType());
          foreach (var e in list) copy.Add(CopyValue(e, map));
          return copy;
        }
      }
      Type t = v.GetType();
      if (t.IsPrimitive || t.IsEnum || t.Assembly == typeof(Object).Assembly) return v;
      object copyObj = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
        ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
      foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        if (IsSerialized(f)) f.SetValue(copyObj, CopyValue(f.GetValue(v), map));
      return copyObj;
    }

    public static void Destroy(Object obj) => Destroy(obj, 0f);
    public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
    public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
    /// <summary>
    /// The allowDestroyingAssets flag is ignored in this stub, and the call always goes on to
    /// destroy the object; in Unity, destroying an asset is refused unless this flag is true.
    /// </summary>
    public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyImmediate(obj);
    /// <summary>
    /// The body is empty in this stub, so the call has no effect; in Unity it keeps the target
    /// object alive when a new scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }

    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) => Engine.FindObjectsOfType(type).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
    public static Object[] FindObjectsOfType(Type type) => Engine.FindObjectsOfType(type).ToArray();
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    Transform trans;
    bool isActive = true;
    internal bool inScene;
    public string tag = "Untagged";
    public int layer;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, true) { }
    public GameObject(string name, params Type[] components) : this(name, true) {
      foreach (var t in components) AddComponent(t);
    }
    internal GameObject(string name, bool inScene) {
      this.name = name;
      trans = new Transform();
      trans.Attach(this);
      components.Add(trans);
      if (inScene) { this.inScene = true; Engine.AddRoot(this); }
    }

    public GameObject gameObject => this;
    public Transform transform => trans;
    public bool activeSelf => isActive;
    public bool activeInHierarchy => inScene && !destroyed && isActive &&
      (trans.parent == null || trans.parent.gameObject.activeInHierarchy);
    [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }
    public bool isStatic { get; set; }
    public bool CompareTag(string t) => tag == t;

    internal void SetActiveRaw(bool value) => isActive = value;
    internal void MarkScene(bool value) {
      inScene = value;
      foreach (Transform c in trans.children) c.gameObject.MarkScene(value);
    }

    public void SetActive(bool value) {
      if (isActive == value || destroyed) return;
      bool was = activeInHierarchy;
      isActive = value;
      bool now = activeInHierarchy;
      if (!was && now) Engine.Activate(this);
      else if (was && !now) Engine.Deactivate(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      if (type == typeof(RectTransform) && !(trans is RectTransform)) trans = trans.BecomeRect();
      if (typeof(Transform).IsAssignableFrom(type)) return trans;
      var c = (Component)Activator.CreateInstance(type, true);
      c.Attach(this);
      components.Add(c);
      foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
        foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
          if (rt != null && GetComponent(rt) == null) AddComponent(rt);
      }
      if (activeInHierarchy) Engine.Awaken(c);
      return c;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
    public Component GetComponent(string type) => components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
    public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
    public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
    public Component[] GetComponents(Type type) => components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
    public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) =>
      Subtree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

    internal IEnumerable<GameObject> Subtree(bool includeInactive) {
      if (!includeInactive && !activeInHierarchy) yield break;
      yield return this;
      foreach (Transform c in trans.children.ToArray())
        foreach (var g in c.gameObject.Subtree(includeInactive)) yield return g;
    }
    public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
    public T GetComponentInChildren<T>(bool includeInactive) =>
      (T)(object)GetComponentInChildren(typeof(T), includeInactive);
    public Component GetComponentInChildren(Type type, bool includeInactive = false) {
      foreach (var g in Subtree(includeInactive)) { var c = g.GetComponent(type); if (c != null) return c; }
      return null;
    }
    public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
    public T[] GetComponentsInChildren<T>(bool includeInactive) =>
      Subtree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
    public T GetComponentInParent<T>() {
      for (Transform t = trans; t != null; t = t.parent) {
        if (!t.gameObject.activeInHierarchy) continue;
        var c = t.gameObject.GetComponent<T>(); if (c != null) return c;
      }
      return default;
    }
    public T[] GetComponentsInParent<T>(bool includeInactive = false) {
      var list = new List<T>();
      for (Transform t = trans; t != null; t = t.parent)
        if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
      return list.ToArray();
    }

    public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
    public void SendMessage(string methodName, object value, SendMessageOptions options) {
      bool received = false;
      foreach (var c in components.ToArray())
        if (c is MonoBehaviour mb && !c.destroyed) received |= Engine.CallMessage(mb, methodName, value);
      if (!received && options == SendMessageOptions.RequireReceiver)
        Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }
    public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
      // This stub ignores the options argument and never reports a missing receiver. Unity logs an
      // error under RequireReceiver when no object in the hierarchy handles the message.
      foreach (var g in Subtree(false)) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
    }

    public static GameObject Find(string name) {
      foreach (var root in Engine.Roots) {
        if (!root.activeInHierarchy) continue;
        if (name.Contains("/")) {
          string path = name.TrimStart('/');
          int i = path.IndexOf('/');
          if (root.name != path.Substring(0, i)) continue;
          var t = root.transform.Find(path.Substring(i + 1));
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
          continue;
        }
        foreach (var g in root.Subtree(false)) if (g.name == name) return g;
      }
      return null;
    }
    public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
      Engine.Roots.SelectMany(r => r.Subtree(false)).Where(g => g.tag == tag).ToArray();
    /// <summary>
    /// This stub adds only an empty MeshFilter and a MeshRenderer. Unity also assigns the
    /// primitive's mesh and adds a matching collider, such as a BoxCollider for a cube or a
    /// SphereCollider for a sphere. The Physics queries here therefore never hit a primitive made
    /// this way unless a collider is added to it.
    /// </summary>
    public static GameObject CreatePrimitive(PrimitiveType type) {
      var go = new GameObject(type.ToString());
      go.AddComponent<MeshFilter>(); go.AddComponent<MeshRenderer>();
      return go;
    }
  }

  public class Component : Object {
    GameObject owner;
    internal void Attach(GameObject go) => owner = go;
    internal virtual void ResetCopy(GameObject go) { owner = go; destroyed = false; }

    public GameObject gameObject => owner;
    public Transform transform => owner?.transform;
    public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
    public string tag { get => owner.tag; set => owner.tag = value; }
    public bool CompareTag(string t) => owner.tag == t;
    public T GetComponent<T>() => owner.GetComponent<T>();
    public Component GetComponent(Type type) => owner.GetComponent(type);
    public Component GetComponent(string type) => owner.GetComponent(type);
    public bool TryGetComponent<T>(out T component) => owner.TryGetComponent(out component);
    public T[] GetComponents<T>() => owner.GetComponents<T>();
    public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    public T GetComponentInChildren<T>(bool includeInactive) => owner.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    public T[] GetComponentsInParent<T>(bool includeInactive = false) => owner.GetComponentsInParent<T>(includeInactive);
    public void SendMessage(string methodName) => owner.SendMessage(methodName);
    public void SendMessage(string methodName, object value) => owner.SendMessage(methodName, value);
    public void SendMessage(string methodName, object value, SendMessageOptions options) => owner.SendMessage(methodName, value, options);
    public void SendMessage(string methodName, SendMessageOptions options) => owner.SendMessage(methodName, options);
    public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
      owner.BroadcastMessage(methodName, value, options);
  }

  public class Behaviour : Component {
    bool isEnabled = true;
    internal bool awoken, started;
    internal override void ResetCopy(GameObject go) { base.ResetCopy(go); awoken = started = false; }
    public bool enabled {
      get => isEnabled;
      set {
        if (isEnabled == value) return;
        isEnabled = value;
        if (awoken && gameObject != null && gameObject.activeInHierarchy)
          Engine.CallMessage(this, value ? "OnEnable" : "OnDisable", null);
      }
    }
    public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    public bool useGUILayout = true;
    public static void print(object message) => Debug.Log(message);

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
    public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
    public Coroutine StartCoroutine(string methodName, object value) {
      var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
      if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
      var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
      return Engine.StartCoroutine(this, routine, methodName);
    }
    public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutines(this, c => c.Routine == routine);
    public void StopCoroutine(Coroutine routine) => Engine.StopCoroutines(this, c => c == routine);
    public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.MethodName == methodName);
    public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);

    public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    public void CancelInvoke() => Engine.CancelInvoke(this, null);
    public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    public bool IsInvoking() => Engine.IsInvoking(this, null);
    public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
  }

  public class Transform : Component, IEnumerable {
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition = Vector3.zero;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    /// <summary>
    /// This is a plain field that nothing in this stub ever sets; Unity sets it to true whenever
    /// the transform's position, rotation or scale changes.
    /// </summary>
    public bool hasChanged;

    public Transform parent { get => parentTransform; set => SetParent(value, true); }
    public Transform root => parentTransform == null ? this : parentTransform.root;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    internal void SetParentRaw(Transform p) {
      if (parentTransform != null) parentTransform.children.Remove(this);
      else Engine.RemoveRoot(gameObject);
      parentTransform = p;
      if (p != null) p.children.Add(this);
      else Engine.AddRoot(gameObject);
    }
    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays) {
      if (p == parentTransform) return;
      Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
      bool was = gameObject.activeInHierarchy;
      SetParentRaw(p);
      bool scene = p == null ? gameObject.inScene : p.gameObject.inScene;
      if (scene != gameObject.inScene) gameObject.MarkScene(scene);
      if (worldPositionStays) {
        position = pos; rotation = rot;
        Vector3 ps = p == null ? Vector3.one : p.lossyScale;
        localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
      }
      bool now = gameObject.activeInHierarchy;
      if (!was && now) Engine.Activate(gameObject);
      else if (was && !now) Engine.Deactivate(gameObject);
    }
    static float Div(float a, float b) => b == 0f ? 0f : a / b;

    public Vector3 position {
      get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
      set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
      set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
    public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

    public Vector3 TransformPoint(Vector3 p) {
      Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
      return parentTransform == null ? local : parentTransform.TransformPoint(local);
    }
    public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));
    public Vector3 InverseTransformPoint(Vector3 p) {
      Vector3 local = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
      Vector3 v = Quaternion.Inverse(localRotation) * (local - localPosition);
      return new Vector3(Div(v.x, localScale.x), Div(v.y, localScale.y), Div(v.z, localScale.z));
    }
    public Vector3 TransformDirection(Vector3 d) => rotation * d;
    public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
    public Vector3 TransformVector(Vector3 v) => rotation * Vector3.Scale(lossyScale, v);

    public void Translate(Vector3 t) => Translate(t, Space.Self);
    public void Translate(Vector3 t, Space relativeTo) => position += relativeTo == Space.World ? t : TransformDirection(t);
    public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
    public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);
    public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
    public void Rotate(Vector3 euler, Space relativeTo) {
      Quaternion q = Quaternion.Euler(euler);
      if (relativeTo == Space.Self) localRotation = localRotation * q;
      else rotation = q * rotation;
    }
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
    public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);
    public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
    public void Rotate(Vector3 axis, float angle, Space relativeTo) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      if (relativeTo == Space.Self) localRotation = localRotation * q;
      else rotation = q * rotation;
    }
    public void RotateAround(Vector3 point, Vector3 axis, float angle) {
      Quaternion q = Quaternion.AngleAxis(angle, axis);
      position = point + q * (position - point);
      rotation = q * rotation;
    }
    public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
    public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
    public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
      Vector3 d = worldPosition - position;
      if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, worldUp);
    }

    public Transform Find(string n) {
      Transform cur = this;
      foreach (var part in n.Split('/')) {
        cur = cur.children.FirstOrDefault(c => c.name == part);
        if (cur == null) return null;
      }
      return cur;
    }
    public Transform FindChild(string n) => Find(n);
    public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTransform) if (t == p) return true; return false; }
    /// <summary>
    /// In this stub a root transform always reports sibling index 0, and SetSiblingIndex returns
    /// without doing anything for it. In Unity, root objects have their own order among the scene's
    /// roots, which these calls read and change.
    /// </summary>
    public int GetSiblingIndex() => parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
    public void SetSiblingIndex(int index) {
      if (parentTransform == null) return;
      parentTransform.children.Remove(this);
      parentTransform.children.Insert(Mathf.Clamp(index, 0, parentTransform.children.Count), this);
    }
    public void SetAsFirstSibling() => SetSiblingIndex(0);
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null); }
    public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }

    // A UI object's transform is a RectTransform: it takes this one's place, values and children.
    internal RectTransform BecomeRect() {
      var r = new RectTransform { localPosition = localPosition, localRotation = localRotation, localScale = localScale };
      r.Attach(gameObject);
      gameObject.components[gameObject.components.IndexOf(this)] = r;
      r.parentTransform = parentTransform;
      if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = r;
      foreach (var c in children) { c.parentTransform = r; r.children.Add(c); }
      children.Clear();
      destroyed = true;
      return r;
    }
  }
}
