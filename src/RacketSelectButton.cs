/*
 * Controls one racket button in the selection grid. SetData stores the mesh, material and both
 * indices, wires the click to report those numbers back, and sets the lock and alternate-color
 * marks. Update then draws the racket mesh over the button every frame without a GameObject of its
 * own. Lock state lives only in whether the lock background is active, which Unlock, SetUnlockData
 * and IsUnlock read or write.
 */
using UnityEngine;

public class RacketSelectButton : MonoBehaviour {

	public delegate void ButtonCallBack(int _no, int _racketNo);

	/// <summary>
	/// Scales the per-racket button offset and size to 90% when drawing.
	/// </summary>
	private const float RACKET_SIZE = 0.9f;

	/// <summary> ラケットメッシュ </summary>
	private Mesh racketMesh;

	/// <summary> ラケットマテリアル </summary>
	private Material racketMaterial;

	/// <summary> フレームボタン </summary>
	[SerializeField][Header("フレーム")]
	private tk2dButtonController frame;

	/// <summary> ロックオブジェクトの背景 </summary>
	[SerializeField][Header("鍵背景")]
	private GameObject lockObjBack;

	/// <summary> ロックオブジェクト </summary>
	[SerializeField][Header("鍵")]
	private tk2dSprite lockObj;

    [SerializeField]
    [Header("色違いマーク")]
    private GameObject objOtherColorMark;

    /// <summary> ボタンのナンバー </summary>
    private int buttonNo;

	/// <summary> ラケットのナンバー </summary>
	private int racketNo;

    /// <summary> 色が別パターンあるか </summary>
    private bool isOtherColor;

    /// <summary> ボタンが押されたときのコールバック </summary>
    private ButtonCallBack buttonCallBack;

	/// <summary>
	/// ボタンの情報設定
	/// </summary>
	/// <param name="_no">ボタンのナンバー</param>
	/// <param name="_racketNo">ラケットのナンバー</param>
	/// <param name="_mesh">ラケットメッシュ</param>
	/// <param name="_mat">ラケットマテリアル</param>
    /// <param name="_buttonCallBack">ボタンが押されたときのコールバック</param>
	/// <param name="_unlock">解禁しているか</param>
    /// <param name="_unlock_other_color_num">色違いパターンがあるか</param>
	public void SetData(int _no, int _racketNo, Mesh _mesh, Material _mat, ButtonCallBack _buttonCallBack, bool _unlock, int _unlock_other_color_num){
		racketMesh = _mesh;
		racketMaterial = _mat;
		buttonNo = _no;
		racketNo = _racketNo;
        // Any count of 1 or more shows the mark. Counts of 1 and 2 pick distinct sprites, and
        // other positive counts keep whatever sprite is already set.
        isOtherColor = (_unlock_other_color_num >= 1)? true : false;

        if (_unlock_other_color_num == 1)
        {
            objOtherColorMark.GetComponent<tk2dSprite>().SetSprite("other_color_mark");
        }
        else if (_unlock_other_color_num == 2)
        {
            objOtherColorMark.GetComponent<tk2dSprite>().SetSprite("other_color_mark_2");
        }
        objOtherColorMark.SetActive(isOtherColor);

		// The lambda reads buttonNo and racketNo when the button is clicked, not when the listener
		// is added.
		frame.AddClickEvent( () => { _buttonCallBack(buttonNo, racketNo); } );

		lockObjBack.gameObject.SetActive(!_unlock);
		// A racket listed in either unlock description table gets a yellow-tinted lock icon.
		if(GameDataParams.RACKET_UNLOCK_DESC.ContainsKey(racketNo) || GameDataParams.RACKET_TOURNAMENT_UNLOCK_DESC.ContainsKey(racketNo)){
			lockObj.color = new Color(0.96f,1f,0.34f);
		}
	}

    /// <summary>
    /// アンロックデータのセット
    /// </summary>
    /// <param name="_unlock">解禁してるか</param>
    /// <param name="_unlock_other_color_num">色違いパターンがあるか</param>
    public void SetUnlockData(bool _unlock, int _unlock_other_color_num)
    {
        // Uses the same mark logic as SetData, refreshing lock and color state without rebinding
        // the mesh, material or click handler.
        isOtherColor = (_unlock_other_color_num >= 1) ? true : false;

        if (_unlock_other_color_num == 1)
        {
            objOtherColorMark.GetComponent<tk2dSprite>().SetSprite("other_color_mark");
        }
        else if (_unlock_other_color_num == 2)
        {
            objOtherColorMark.GetComponent<tk2dSprite>().SetSprite("other_color_mark_2");
        }
        objOtherColorMark.SetActive(isOtherColor);

        lockObjBack.gameObject.SetActive(!_unlock);
    }

    void Update(){
		if(racketMesh != null && racketMaterial != null){
			// Position is the button's world position plus the racket's button offset times 0.9,
			// rotation comes from its Euler angles, and scale is its button size times 0.9; it is
			// drawn on layer 0. Nothing draws until SetData has supplied both a mesh and a
			// material.
			Graphics.DrawMesh(racketMesh, Matrix4x4.TRS(transform.position+GameDataParams.GetRacketData(racketNo).buttonOffset*RACKET_SIZE, Quaternion.Euler(GameDataParams.GetRacketData(racketNo).eulerAngles), GameDataParams.GetRacketData(racketNo).buttonSize*RACKET_SIZE), racketMaterial, 0);
		}
	}

	public void Unlock(){
		lockObjBack.gameObject.SetActive(false);
	}

	public bool IsUnlock(){
		return !lockObjBack.gameObject.activeSelf;
	}

    public bool IsUnlockOtherColor()
    {
        return isOtherColor;
    }

    public tk2dButtonController Button(){
		return frame;
	}
}
