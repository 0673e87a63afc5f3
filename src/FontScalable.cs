/*
 * Each frame, sets a TextMesh's character size to 12.8 divided by its font size, times fontScale,
 * so on-screen size stays steady.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontScalable : MonoBehaviour {

	TextMesh tetxMesh;

	[Range(1.0f, 6.0f)]
	public float fontScale = 1.0f;


	void Start () {
		tetxMesh = GetComponent<TextMesh>();
	}
	
	void Update () {
		var size = 12.8f;
		// Font size is kept at 12 or more; font size 64 with fontScale 2 gives 12.8/64 × 2 = 0.4.
		var fontSize = Mathf.Max(12, tetxMesh.fontSize);
		tetxMesh.fontSize = fontSize;

		float scale = size / fontSize;

		tetxMesh.characterSize = scale * fontScale;
	}
}
