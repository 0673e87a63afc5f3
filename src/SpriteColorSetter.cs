/*
 * Fades the alpha of a tk2d sprite on the same object, found in Awake as either a plain or a
 * sliced sprite. FadeIn and FadeOut set a start alpha and a signed per-second rate. Update then
 * steps alpha by rate times deltaTime, clamped to 0..1, until it reaches either end. SetAlpha sets
 * a value directly, but a running fade overwrites it on the next frame.
 */
using UnityEngine;

public class SpriteColorSetter : MonoBehaviour {
  private tk2dSprite targetSprite;
  private tk2dSlicedSprite targetSpriteSliced;
  private float alpha;
  private float speed;
  private bool isFading = false;

  public void SetAlpha(float _alpha)
  {
    _alpha = Mathf.Clamp (_alpha, 0.0f, 1.0f);
    if (targetSprite != null) {
      targetSprite.color = new Color (targetSprite.color.r, targetSprite.color.g, targetSprite.color.b, _alpha);
    }
    if (targetSpriteSliced != null) {
      targetSpriteSliced.color = new Color (targetSpriteSliced.color.r, targetSpriteSliced.color.g, targetSpriteSliced.color.b, _alpha);
    }

  }

  /// <summary>
  /// The default rate of -2 takes alpha from 1 to 0 in half a second; a positive rate would clamp
  /// at 1 on the first frame and end the fade at once.
  /// </summary>
  public void FadeOut(float _speed = -2f) {
    if (targetSprite == null && targetSpriteSliced == null) {
      return;
    }
    alpha = 1.0f;
    speed = _speed;
    isFading = true;
    if (targetSprite != null) {
      targetSprite.color = new Color (targetSprite.color.r, targetSprite.color.g, targetSprite.color.b, alpha);
    }
    if (targetSpriteSliced != null) {
      targetSpriteSliced.color = new Color (targetSpriteSliced.color.r, targetSpriteSliced.color.g, targetSpriteSliced.color.b, alpha);
    }
  }

  public void FadeIn(float _speed = 2f) {
    if (targetSprite == null && targetSpriteSliced == null) {
      return;
    }
    alpha = 0f;
    speed = _speed;
    isFading = true;
    if (targetSprite != null) {
      targetSprite.color = new Color (targetSprite.color.r, targetSprite.color.g, targetSprite.color.b, alpha);
    }
    if (targetSpriteSliced != null) {
      targetSpriteSliced.color = new Color (targetSpriteSliced.color.r, targetSpriteSliced.color.g, targetSpriteSliced.color.b, alpha);
    }
  }

  private void Update() {
    if (isFading) {
      alpha = Mathf.Clamp(alpha + (speed * Time.deltaTime), 0, 1f);
      if (targetSprite != null) {
        targetSprite.color = new Color (targetSprite.color.r, targetSprite.color.g, targetSprite.color.b, alpha);
      }
      if (targetSpriteSliced != null) {
        targetSpriteSliced.color = new Color (targetSpriteSliced.color.r, targetSpriteSliced.color.g, targetSpriteSliced.color.b, alpha);
      }
      // Clamp returns the bound itself, so these exact comparisons do catch the end of a fade.
      if (alpha==0 || alpha==1) {
        isFading = false;
      }
    }
  }

  void Awake() {
    targetSprite = GetComponent<tk2dSprite> ();
    // Looks for a sliced sprite only when there is no plain one, so at most one of the two fields
    // is set.
    if (targetSprite == null) {
      targetSpriteSliced = GetComponent<tk2dSlicedSprite> ();
    }
  }
}
