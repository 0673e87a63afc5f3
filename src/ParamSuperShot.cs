/*
 * Shows exactly one of four label objects for a super shot type. SetType hides all four and then
 * reactivates the one that matches the type, so the previous selection never stays visible.
 */
using UnityEngine;

public class ParamSuperShot : MonoBehaviour {

	/// <summary>スマッシュオブジェクト</summary>
	[SerializeField] private GameObject topspinObj;
	/// <summary>ロブオブジェクト</summary>
	[SerializeField] private GameObject robObj;
	/// <summary>ドロップオブジェクト</summary>
	[SerializeField] private GameObject dropObj;
	/// <summary>スライスオブジェクト</summary>
	[SerializeField] private GameObject sliceObj;

	/// <summary>
	/// スーパーショットのタイプ
	/// </summary>
	/// <param name="_type">ステータスタイプ</param>
	public void SetType(GameDataParams.SuperShotType _type) {
		// Clearing every object first means a type with no matching case, including an unknown
		// value, leaves all four hidden.
		topspinObj.SetActive(false);
		robObj.SetActive(false);
		dropObj.SetActive(false);
		sliceObj.SetActive(false);

		switch(_type) {
			case GameDataParams.SuperShotType.SMASH: topspinObj.SetActive(true); break;
			case GameDataParams.SuperShotType.ROB	: robObj.SetActive(true); break;
			case GameDataParams.SuperShotType.DROP : dropObj.SetActive(true); break;
			case GameDataParams.SuperShotType.SLICE: sliceObj.SetActive(true); break;
			default: break;
		}
	}
}
