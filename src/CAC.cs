/*
 * Gives static shortcuts to the game's singleton managers, each read from SingletonCustom on every
 * access, so no reference is cached here.
 */
using UnityEngine;

public class CAC : MonoBehaviour {

	public static MainGameManager MGM => SingletonCustom<MainGameManager>.Instance;

	public static MainFieldManager MFM => SingletonCustom<MainFieldManager>.Instance;

	public static MainRacketManager MRM => SingletonCustom<MainRacketManager>.Instance;

	/// <summary>
	/// Reaches the ball through the racket manager's instance.
	/// </summary>
	public static Ball Ball => SingletonCustom<MainRacketManager>.Instance.Ball;

	public static StageListManager SLM => SingletonCustom<StageListManager>.Instance;

	public static LayoutManager LM => SingletonCustom<LayoutManager>.Instance;

	public static TouchManager TM => SingletonCustom<TouchManager>.Instance;
}
