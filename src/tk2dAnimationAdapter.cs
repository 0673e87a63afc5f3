/*
 * Pushes changes into tk2d objects that need an explicit rebuild, also in edit mode. Each
 * LateUpdate rebuilds a sprite whose color or scale differs from the last values seen. A text mesh
 * instead takes its color and scale from the public textColor and textScale fields, and is
 * committed whenever they differ.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class tk2dAnimationAdapter : MonoBehaviour {

  private tk2dBaseSprite sprite;
  private tk2dTextMesh textMesh;
  private Color color = Color.white;
  private Vector3 scale = Vector3.one;
  public Color textColor = Color.white;
  public Vector3 textScale = Vector3.one;

  // Use this for initialization
  void Start()
  {
    sprite = GetComponent<tk2dBaseSprite>();
    textMesh = GetComponent<tk2dTextMesh>();
    if (sprite != null)
    {
      color = sprite.color;
      scale = sprite.scale;
    }
    if (textMesh != null) {
      // Seeding the public fields from the text mesh stops the first LateUpdate from overwriting
      // its settings.
      textColor = textMesh.color;
      textScale = textMesh.scale;
    }
  }

  void LateUpdate()
  {
    DoUpdate();
  }

  void DoUpdate()
  {
    if (sprite != null)
    {
      if (sprite.color != color || sprite.scale != scale)
      {
        color = sprite.color;
        scale = sprite.scale;
        sprite.Build();
      }
    }

    if (textMesh != null)
    {
      if (textMesh.color != textColor || textMesh.scale != textScale)
      {
        textMesh.color = textColor;
        textMesh.scale = textScale;
        textMesh.Commit();
      }
    }
  }
}
