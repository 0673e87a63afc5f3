// Stand-in for the engine's UnityEngine.EventSystems: UIBehaviour, the base of the UI components
// and of the scripts that live on UI objects.
namespace UnityEngine.EventSystems {

  public class UIBehaviour : MonoBehaviour { }
}
