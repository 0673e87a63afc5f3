// Stand-in for what the engine reads from a scene file: the references between a scene's objects.
// Scenes and prefabs are not here, so Wire gives each serialized reference of a script that is
// still empty a blank object of its type: a script of that type already in the scene, else a new
// child object holding that component (its own references wired in turn), or a blank asset
// (sprite, material, texture, clip). Values (numbers, texts) keep the scripts' own defaults.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

  public static class Scene {
    // Builds a switched-off object holding the script, wires it, and returns the script; switch the
    // object on (SetActive) when the scene is complete, as the engine does after loading.
    public static T Create<T>(string name, Transform parent = null) where T : Component {
      var go = new GameObject(name);
      go.SetActive(false);
      if (parent != null) go.transform.SetParent(parent, false);
      var c = go.AddComponent<T>();
      Wire(c);
      return c;
    }

    // Sets or reads a field as the scene file holds it, private or inherited (an object's state,
    // such as a number or whether a child starts switched off, is scene data too).
    public static void Set(object target, string field, object value) => FieldOf(target, field).SetValue(target, value);
    public static object Get(object target, string field) => FieldOf(target, field).GetValue(target);
    static FieldInfo FieldOf(object target, string field) {
      for (Type t = target.GetType(); t != null; t = t.BaseType) {
        var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        if (f != null) return f;
      }
      throw new MissingFieldException(target.GetType().Name, field);
    }

    public static void Wire(Component c, int depth = 2) => WireFields(c, c, depth);

    // Also goes into the script's serializable structs and classes (a struct of ad settings, …).
    static void WireFields(object target, Component owner, int depth) {
      for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
          if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
          Type ft = f.FieldType;
          object v = f.GetValue(target);
          // The engine never leaves a stored array, list or string null: an empty one at least.
          if (v == null && (ft.IsArray || ft == typeof(string) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>))) {
            v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : ft == typeof(string) ? "" : Activator.CreateInstance(ft);
            f.SetValue(target, v);
          }
          if (typeof(Object).IsAssignableFrom(ft)) {
            if ((Object)v == null) f.SetValue(target, Blank(ft, owner, f.Name, depth));
          }
          else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()) && v is Array a) {
            for (int i = 0; i < a.Length; i++)
              if ((Object)a.GetValue(i) == null) a.SetValue(Blank(ft.GetElementType(), owner, f.Name + i, depth), i);
          }
          else if (v != null && ft.Assembly == target.GetType().Assembly && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsEnum) {
            WireFields(v, owner, depth);
            if (ft.IsValueType) f.SetValue(target, v);
          }
        }
      }
    }

    static Object Blank(Type t, Component owner, string name, int depth) {
      if (t.IsAbstract || t == typeof(Object) || t == typeof(Component)) return null;
      if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
        return (Object)Activator.CreateInstance(t, true);
      bool script = t.Assembly != typeof(Object).Assembly && typeof(MonoBehaviour).IsAssignableFrom(t);
      if (script) {
        var found = owner.transform.root.gameObject.GetComponentsInChildren(t, true).FirstOrDefault()
          ?? Engine.Roots.Select(r => r.GetComponentsInChildren(t, true).FirstOrDefault()).FirstOrDefault(x => x != null);
        if (found != null) return found;
        if (depth <= 0) return null;
      }
      var go = new GameObject(name);
      go.SetActive(false);
      go.transform.SetParent(owner.transform, false);
      Object result = go;
      if (t == typeof(RectTransform)) result = go.AddComponent<RectTransform>();
      else if (t == typeof(Transform)) result = go.transform;
      else if (t != typeof(GameObject)) {
        var c = go.AddComponent(t);
        if (script) Wire(c, depth - 1);
        result = c;
      }
      go.SetActive(true);
      return result;
    }
  }
}
