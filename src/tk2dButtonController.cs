/*
 * A tk2d sprite that acts as a button. Besides the sprite wrapper's colour and name, it keeps the
 * click events that the scripts hook up with AddClickEvent; a tap on the button (OnClick) calls
 * them in the order they were added. RemoveClickEvent(null) clears them all, so a script that
 * sets up the same button again does not call its old handlers.
 */
using System;
using UnityEngine;

public class tk2dButtonController : tk2dSpriteController {

  private Action clickEvent;

  public void AddClickEvent(Action _event)
  {
    clickEvent += _event;
  }

  public void RemoveClickEvent(Action _event)
  {
    if (_event == null)
    {
      clickEvent = null;
    }
    else
    {
      clickEvent -= _event;
    }
  }

  // ボタンが押された時の処理（非表示のボタンは押せない）
  public void OnClick()
  {
    if (!isActiveAndEnabled)
    {
      return;
    }
    if (clickEvent != null)
    {
      clickEvent();
    }
  }
}
