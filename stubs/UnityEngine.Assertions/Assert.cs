// Stand-in for the engine's UnityEngine.Assertions namespace: a script imports it and calls
// nothing from it, so the namespace holds only an empty Assert.
namespace UnityEngine.Assertions {

  public static class Assert { }
}
