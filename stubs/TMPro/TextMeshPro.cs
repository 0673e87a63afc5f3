// Stand-in for TextMeshPro (namespace TMPro): TMP_Text and the world-space TextMeshPro component.
// Nothing is drawn: text, colour (from Graphic), size and material keep the values set on them;
// preferredWidth is the width of the text on one line.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro {

  public class TMP_Text : MaskableGraphic {
    public string text { get; set; } = "";
    public float fontSize { get; set; } = 36f;
    public Material fontMaterial { get; set; }
    public float preferredWidth => TextWidth(text, fontSize);
  }

  public class TextMeshPro : TMP_Text { }
}
