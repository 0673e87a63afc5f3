// The engine's part for the tests: a new player for each test, objects built as a scene would
// hold them (inactive while their [SerializeField] fields are set, then switched on), and frames.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable {
  protected SceneTest() { Engine.Reset(); UnityEngine.Random.InitState(1); }
  public virtual void Dispose() => Engine.Reset();

  // A new object in the scene, switched off so that its scripts wait for Activate.
  protected static GameObject Make(string name, Transform parent = null) {
    var go = new GameObject(name);
    go.SetActive(false);
    if (parent != null) go.transform.SetParent(parent, false);
    return go;
  }

  protected static T Add<T>(GameObject go) where T : Component => go.AddComponent<T>();

  protected static void Set(object target, string field, object value) => UnityEngine.Scene.Set(target, field, value);
  protected static object Get(object target, string field) => UnityEngine.Scene.Get(target, field);

  // Calls a method as a tap or the engine would, private or not.
  protected static object Call(object target, string method, params object[] args) {
    for (Type t = target.GetType(); t != null; t = t.BaseType) {
      foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        if (m.Name == method && m.GetParameters().Length == args.Length) return m.Invoke(target, args);
    }
    throw new MissingMethodException(target.GetType().Name, method);
  }

  protected static void Step(int frames = 1) => Engine.Step(frames);
  protected static void NoScriptErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
}
