/*
 * Holds shared named colors, mostly Unity built-ins plus custom mixes; fields are static and not
 * readonly, so code can reassign them for every user.
 */
using UnityEngine;

public class ColorPalet {

	/// <summary>
	/// Custom colors take RGBA parts from 0 to 1, all fully opaque here.
	/// </summary>
	public static Color purple = new Color(0.7f, 0, 1, 1);
	public static Color red = Color.red;
	public static Color blue = Color.blue;
	public static Color white = Color.white;

	public static Color green = Color.green;
	public static Color lightgreen = new Color(0.6f, 1, 0, 1);
	public static Color yellow = Color.yellow;

	public static Color gray = Color.gray;
	public static Color cyan = Color.cyan;
	public static Color magenta = Color.magenta;

	public static Color orange = new Color(1, 0.6f, 0.35f, 1);

	public static Color lightblue = new Color(0.3f, 0.9f, 1f, 1f);


	public static Color black = Color.black;

}
