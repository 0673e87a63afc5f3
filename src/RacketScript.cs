/*
 * Applies a color material by index, using index 0 for any index past the array's end.
 */
using UnityEngine;

public class RacketScript : MonoBehaviour {

	[SerializeField]
	private Material[] colorMaterial;

	public void ChangeColor(int _color){
		if(_color > colorMaterial.Length-1){
			_color = 0;
		}
		GetComponent<MeshRenderer>().material = colorMaterial[_color];
	}
}
