using UnityEngine;

public class GachaTitle : MonoBehaviour {

	///<summary>
	///見た目
	///</summary>
	[SerializeField] GameObject active;

	///<summary>
	///表示
	///</summary>
	public void Show() {
		active.SetActive(true);
	}

	///<summary>
	///非表示
	///</summary>
	public void Hide() {
		active.SetActive(false);
	}
}
