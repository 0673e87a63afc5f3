// Stand-in for the engine's UnityEngine.UI: the uGUI components the scripts touch (Graphic, Text,
// Image, RawImage, Button, Toggle, InputField, ScrollRect, Mask, CanvasScaler). Nothing is drawn
// or laid out: each member keeps the value set on it; Button.onClick calls its listeners when
// invoked (a tap in the engine, a test here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {

  [RequireComponent(typeof(RectTransform))]
  public class Graphic : UIBehaviour {
    public virtual Color color { get; set; } = Color.white;
    public virtual Material material { get; set; }
    // The RectTransform of the object, or null while the object carries a plain Transform.
    public RectTransform rectTransform => transform as RectTransform;

    // Width of a text laid out on one line: half an em for each one-byte character, a full em
    // for others (kana, kanji).
    internal static float TextWidth(string text, float fontSize) {
      float w = 0f;
      if (text != null) foreach (char c in text) w += c < 0x100 ? 0.5f : 1f;
      return w * fontSize;
    }
  }

  public class MaskableGraphic : Graphic { }

  public class Text : MaskableGraphic {
    public string text { get; set; } = "";
    public int fontSize { get; set; } = 14;
    public float preferredWidth => TextWidth(text, fontSize);
  }

  public class Image : MaskableGraphic {
    public enum Type { Simple, Sliced, Tiled, Filled }
    public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public Sprite sprite { get; set; }
    public Type type { get; set; }
    public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
    public float fillAmount { get; set; } = 1f;
    public bool preserveAspect { get; set; }
  }

  public class RawImage : MaskableGraphic {
    public Texture texture { get; set; }
  }

  public class Selectable : UIBehaviour {
    public bool interactable { get; set; } = true;
  }

  public class Button : Selectable {
    public class ButtonClickedEvent : UnityEvent { }
    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    // A copy made by Instantiate starts without the listeners added at run time, as in the engine.
    internal override void ResetCopy(GameObject go) { base.ResetCopy(go); onClick = new ButtonClickedEvent(); }
  }

  public class Toggle : Selectable {
    public bool isOn { get; set; } = true;
  }

  public class InputField : Selectable {
    public string text { get; set; } = "";
  }

  public class ScrollRect : UIBehaviour {
    public enum MovementType { Unrestricted, Elastic, Clamped }
    public MovementType movementType { get; set; } = MovementType.Elastic;
    public float decelerationRate { get; set; } = 0.135f;
    public void StopMovement() { }
  }

  public class Mask : UIBehaviour { }

  public class CanvasScaler : UIBehaviour {
    public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
    public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
    public ScaleMode uiScaleMode { get; set; }
    public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);
    public ScreenMatchMode screenMatchMode { get; set; }
    public float referencePixelsPerUnit { get; set; } = 100f;
  }
}
