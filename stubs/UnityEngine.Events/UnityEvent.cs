// Stand-in for the engine's UnityEngine.Events: UnityAction delegates and UnityEvent (a list of
// listeners that Invoke calls in order), as the UI's Button.onClick and the scripts use them.
using System.Collections.Generic;

namespace UnityEngine.Events {

  public delegate void UnityAction();
  public delegate void UnityAction<T0>(T0 arg0);
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

  public class UnityEvent {
    readonly List<UnityAction> listeners = new List<UnityAction>();
    public void AddListener(UnityAction call) => listeners.Add(call);
    public void RemoveListener(UnityAction call) => listeners.Remove(call);
    public void RemoveAllListeners() => listeners.Clear();
    public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
  }

  public class UnityEvent<T0, T1> {
    readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();
    public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
    public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
    public void RemoveAllListeners() => listeners.Clear();
    public void Invoke(T0 arg0, T1 arg1) { foreach (var l in listeners.ToArray()) l(arg0, arg1); }
  }
}
