/*
 * Makes a sliced wave sprite swell and sink forever: iTween eases a value from 168 to 110 and
 * back, and OnUpdateAnim, called by name on each step, sets it as the sprite height with the width
 * fixed at 1024.
 */
using UnityEngine;

public class SeaWaveAnimation : MonoBehaviour {
  [SerializeField]
  [Header("波スプライト")]
  private tk2dSlicedSprite waveSprite;
  [SerializeField]
  [Header("アニメーション時間")]
  private float animTime;

  void Start()
  {
    iTween.ValueTo(this.gameObject, iTween.Hash("from", 168f, "to", 110f,
                   "time", animTime, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine,
                   "onupdate", "OnUpdateAnim", "onupdatetarget", this.gameObject));
  }

  void OnUpdateAnim(float _value)
  {
    waveSprite.dimensions = new Vector2(1024, _value);
  }
}
