/*
 * Wraps the tk2d sliced sprite on the same object: Color and ColorA set the whole colour or only
 * its alpha, Dimensions (or one of its axes) sizes the sprite, and TextureName reads or switches
 * the sprite by name.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSlicedSprite))]
public class tk2dSlicedController : MonoBehaviour {

  private tk2dSlicedSprite sprite;

  private tk2dSlicedSprite Sprite
  {
    get
    {
      if (sprite == null)
      {
        sprite = GetComponent<tk2dSlicedSprite>();
      }
      return sprite;
    }
  }

  public Color Color
  {
    get { return Sprite.color; }
    set { Sprite.color = value; }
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

  public Vector2 Dimensions
  {
    get { return Sprite.dimensions; }
    set { Sprite.dimensions = value; }
  }

  // 幅のみ変更
  public float DimensionsX
  {
    get { return Sprite.dimensions.x; }
    set { Sprite.dimensions = new Vector2(value, Sprite.dimensions.y); }
  }

  // 高さのみ変更
  public float DimensionsY
  {
    get { return Sprite.dimensions.y; }
    set { Sprite.dimensions = new Vector2(Sprite.dimensions.x, value); }
  }

  // 表示中のスプライト名
  public string TextureName
  {
    get { return Sprite.CurrentSprite.name; }
    set { Sprite.SetSprite(value); }
  }
}
