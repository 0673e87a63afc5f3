// Stand-in for the engine's UnityEngine.SceneManagement.SceneManager. No scene files exist here:
// LoadScene records the scene asked for and loads nothing.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {

  public static class SceneManager {
    // Every scene name the game asked to load, in order.
    public static readonly List<string> LoadedScenes = new List<string>();
    public static void LoadScene(string sceneName) => LoadedScenes.Add(sceneName);
  }
}
