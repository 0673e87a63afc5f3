/*
 * Wraps the tk2d clipped sprite on the same object: TextureName reads or switches the sprite by
 * name.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dClippedSprite))]
public class tk2dClippedController : MonoBehaviour {

  private tk2dClippedSprite sprite;

  // 表示中のスプライト名
  public string TextureName
  {
    get
    {
      if (sprite == null)
      {
        sprite = GetComponent<tk2dClippedSprite>();
      }
      return sprite.CurrentSprite.name;
    }
    set
    {
      if (sprite == null)
      {
        sprite = GetComponent<tk2dClippedSprite>();
      }
      sprite.SetSprite(value);
    }
  }
}
