/*
 * Groups a button with its sprite, sliced sprite and text parts. Setting Color or Alpha applies
 * the same value to all of them, while the getters and TextureName read or write only the button.
 * All three part arrays must be assigned, even if empty, because the setters loop over each.
 */
using UnityEngine;

// 以下は昔のもので、今は「押された時に反応するスクリプト」という意味で使用している
public class ButtonScript : MonoBehaviour
{
	[SerializeField][Header("ボタン")]
	private tk2dButtonController button = null;

	[SerializeField][Header("パーツ(sprite)")]
	private tk2dSpriteController[] spriteParts = null;
	[SerializeField][Header("パーツ(sliced)")]
	private tk2dSlicedController[] slicedParts = null;
	[SerializeField][Header("テキスト")]
	private TextMesh[] textParts = null;

	// テキストカラー切り替え用
	private Color colorTemp;

	public Color Color
	{
		get
		{
			return button.Color;
		}
		set
		{
			button.Color = value;

			for(int ii = 0; ii < spriteParts.Length; ii ++)
			{
				spriteParts[ii].Color = value;
			}
			for(int ii = 0; ii < slicedParts.Length; ii ++)
			{
				slicedParts[ii].Color = value;
			}
			for(int ii = 0; ii < textParts.Length; ii ++)
			{
				// Text parts take the full colour, including alpha, the same as the sprites.
				textParts[ii].color = value;
			}
		}
	}

	public float Alpha
	{
		get
		{
			return button.ColorA;
		}
		set
		{
			button.ColorA = value;

			for(int ii = 0; ii < spriteParts.Length; ii ++)
			{
				spriteParts[ii].ColorA = value;
			}
			for(int ii = 0; ii < slicedParts.Length; ii ++)
			{
				slicedParts[ii].ColorA = value;
			}
			for(int ii = 0; ii < textParts.Length; ii ++)
			{
				// A TextMesh colour is a struct, so it is copied, its alpha changed and the copy
				// written back; this changes alpha alone and keeps the text's own RGB.
				colorTemp = textParts[ii].color;
				colorTemp.a = value;
				textParts[ii].color = colorTemp;
			}
		}
	}

	// ボタンクラスの参照
	public tk2dButtonController Button
	{
		get
		{
			return button;
		}
	}

	public string TextureName
	{
		get
		{
			return button.TextureName;
		}
		set
		{
			button.TextureName = value;
		}
	}
}
