/*
 * Localisation of the tk2d sprites. isDebug is the debug switch that shows the English art while
 * the saved language is Japanese (Scene_Help picks its English help pages when it is on).
 */
using UnityEngine;

public class tk2dLocalizer : MonoBehaviour {

  // デバッグ用：英語表示に切り替える
  public static bool isDebug = false;
}
