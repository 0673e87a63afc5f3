/*
 * Wraps the tk2d sprite on the same object for the scripts that change its look: Color and ColorA
 * set the whole colour or only its alpha, TextureName reads or switches the sprite by name, and
 * Sprite hands out the wrapped sprite itself.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class tk2dSpriteController : MonoBehaviour {

  private tk2dSprite sprite;

  // 対象のスプライト
  public tk2dSprite Sprite
  {
    get
    {
      if (sprite == null)
      {
        sprite = GetComponent<tk2dSprite>();
      }
      return sprite;
    }
  }

  public Color Color
  {
    get { return Sprite.color; }
    set { Sprite.color = value; }
  }

  // The sprite's own colour, read before a colour tween builds its target from it.
  public Color SpriteColor
  {
    get { return Sprite.color; }
  }

  // アルファ値のみ変更（RGBはそのまま）
  public float ColorA
  {
    get { return Sprite.color.a; }
    set
    {
      Color color = Sprite.color;
      color.a = value;
      Sprite.color = color;
    }
  }

  // 表示中のスプライト名
  public string TextureName
  {
    get { return Sprite.CurrentSprite.name; }
    set { Sprite.SetSprite(value); }
  }
}
