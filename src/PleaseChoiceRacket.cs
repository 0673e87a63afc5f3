using UnityEngine;

public class PleaseChoiceRacket : MonoBehaviour {

	/// <summary>テキスト</summary>
	[SerializeField][Header("テキスト")]
	private TextMesh pleaseText;

	/// <summary>背景 </summary>
	[SerializeField][Header("背景")]
	private tk2dSlicedController back;
	/// <summary>背景の初期値名</summary>
	private string backBaseName;

	/// <summary>背景カバー </summary>
	[SerializeField][Header("背景カバー")]
	private tk2dSpriteController backCover;

	/// <summary>プレイヤー色 </summary>
	[SerializeField][Header("プレイヤー色")]
	public Color[] PLAYER_COLOR = new Color[4];

	// Use this for initialization
	void Start () {
		backBaseName = back.TextureName;
	}

	/// <summary>
	/// プレイヤー数変更
	/// </summary>
	/// <param name="_no">プレイヤー数</param>
	public void SetPlayer(int _no){
		if(backBaseName != null){
			pleaseText.text = (_no+1) + "Pのラケットを選択してください";
			back.TextureName = backBaseName.Replace("1",(_no+1)+"");
			backCover.Color = PLAYER_COLOR[_no];
		}
	}
}
