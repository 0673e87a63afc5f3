/*
 * Draws an inspector-assigned racket mesh over a placeholder slot each frame. It uses racket 0's
 * button offset, angles and size at full scale, without the 0.9 shrink the regular buttons apply.
 */
using UnityEngine;

public class RacketSelectComingSoon : MonoBehaviour {

	/// <summary> ラケットメッシュ </summary>
	[SerializeField][Header("ラケットのメッシュ")]
	private Mesh racketMesh;

	/// <summary> ラケットマテリアル </summary>
	[SerializeField][Header("ラケットのマテリアル")]
	private Material racketMaterial;

	void Update(){
		if(racketMesh != null && racketMaterial != null){
			Graphics.DrawMesh(racketMesh, Matrix4x4.TRS(transform.position+GameDataParams.GetRacketData(0).buttonOffset, Quaternion.Euler(GameDataParams.GetRacketData(0).eulerAngles), GameDataParams.GetRacketData(0).buttonSize), racketMaterial, 0);
		}
	}
}
