/*
 * Sways the object forever along local x, between its start position and 0.15 further along, with
 * each leg taking time seconds and sine easing.
 */
using UnityEngine;

public class SeaWaveSwingAnim : MonoBehaviour {
  [SerializeField]
  [Header("揺れ時間")]
  private float time;

  // Use this for initialization
  void Start () {
    iTween.MoveTo(this.gameObject, iTween.Hash("x", this.transform.localPosition.x + 0.15f, "time", time, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));
  }
}
