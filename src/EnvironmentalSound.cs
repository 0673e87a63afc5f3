/*
 * Ties an ambient sound effect to this object's active state: the chosen effect starts when the
 * object is enabled and stops when it is disabled or destroyed.
 */
using UnityEngine;

public class EnvironmentalSound : MonoBehaviour {
  [SerializeField]
  [Header("効果音")]
  private AudioManager.SE_INDEX _seType;

  private void OnEnable()
  {
    AudioManager.SE_INDEX se_type = _seType;
    SingletonCustom<AudioManager>.Instance.SePlay(se_type, true, 0, 1, 1, 0);
  }

  private void OnDisable()
  {
    // The AudioManager instance can already be gone during teardown, hence the null check.
    if(SingletonCustom<AudioManager>.Instance != null) {
      AudioManager.SE_INDEX se_type = _seType;
      SingletonCustom<AudioManager>.Instance.SeStop(se_type);
    }
  }

  private void OnDestroy()
  {
    if(SingletonCustom<AudioManager>.Instance != null) {
      AudioManager.SE_INDEX se_type = _seType;
      SingletonCustom<AudioManager>.Instance.SeStop(se_type);
    }
  }
}
