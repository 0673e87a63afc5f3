/*
 * Keeps this object active only when GetPlayerNum(false) reports one player, checked once in
 * Awake.
 */
using UnityEngine;

public class SingleOnlyStageObject : MonoBehaviour {

  void Awake()
  {
    this.gameObject.SetActive(GameSaveData.GetPlayerNum(false)==1);
  }
}
