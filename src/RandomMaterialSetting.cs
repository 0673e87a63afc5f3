/*
 * Gives each listed renderer its own random pick from the candidate materials, once, in Awake; if
 * there are no candidates, every renderer keeps its current material.
 */
using UnityEngine;

public class RandomMaterialSetting : MonoBehaviour {
  [SerializeField]
  [Header("対象レンダラー")]
  private Renderer[] arrayTargetRenderer;
  [SerializeField]
  [Header("設定候補マテリアル")]
  private Material[] arraySettingMat;

  private void Awake()
  {
    for(int count = 0; count < arrayTargetRenderer.Length; ++count) {
      if(arraySettingMat.Length > 0) {
        arrayTargetRenderer[count].material = arraySettingMat[Random.Range(0, arraySettingMat.Length)];
      }
    }
  }
}
