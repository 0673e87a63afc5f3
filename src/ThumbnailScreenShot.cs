/*
 * Pressing K captures the game view with the listed objects hidden during the shot, and saves it
 * as a JPEG named after the current single-player area or multiplayer desk. The name is chosen
 * each time the component is enabled; in any other mode the default name is kept.
 */
using UnityEngine;

public class ThumbnailScreenShot : MonoBehaviour {
  [SerializeField]
  [Header("スクショ時に非表示にするオブジェクト")]
  private GameObject[] hideObj;

  private string texName = "img_TTOD";

  private void OnEnable()
  {
    if(GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.SINGLE)) {
      texName = "single_area_" + SingletonCustom<MainGameManager>.Instance.SingleAreaNum;
    }
    else if(GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI)) {
      texName = "multi_desk_" + GameSaveData.GetSelectDeskNo();
    }
  }

  private void Update()
  {
    if(Input.GetKeyDown(KeyCode.K)) {
      // The capture rectangle is 95 percent of each side: on 1920x1080 it is x 48, y 54, w 1824, h
      // 1026, so x splits the width margin evenly while y uses the full height margin.
      SingletonCustom<ScreenShotManager>.Instance.ScreenShot(ScreenShotBeforeAfter, null,
              (int)((Screen.width - Screen.width * 0.95f) * 0.5f),
              (int)(Screen.height - (Screen.height * 0.95f)),
              (int)(Screen.width * 0.95f),
              (int)(Screen.height * 0.95f),//撮影範囲( xywh )
              texName,
              ScreenShotManager.IMAGE_FORMAT_TYPE.JPEG
              );
    }
  }

  /// <summary>
  /// Called with true before the capture and with false after it, so the hidden objects are always
  /// restored.
  /// </summary>
  private void ScreenShotBeforeAfter(bool _before)
  {
    if(_before) {
      Debug.Log("撮影前");
      for(int i = 0; i < hideObj.Length; ++i) {
        if (hideObj[i] != null) {
          hideObj[i].SetActive(false);
        }
      }
    }
    else {
      Debug.Log("撮影後");
      for (int i = 0; i < hideObj.Length; ++i) {
        if (hideObj[i] != null) {
          hideObj[i].SetActive(true);
        }
      }
    }
  }
}
