/*
 * Runs an action after a delay through a coroutine owned by this component; Unity drops the
 * coroutine if the object is disabled or destroyed first.
 */
using System.Collections;
using UnityEngine;

public class MonoBehaviourExtension : MonoBehaviour {
  public void WaitAfterExec(float _wait, System.Action _act)
  {
    StartCoroutine(_WaitAfterExec(_wait, _act));
  }

  static IEnumerator _WaitAfterExec(float _wait, System.Action _act)
  {
    yield return new WaitForSeconds (_wait);
    _act ();
  }
}
