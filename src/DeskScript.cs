/*
 * Manages a desk in a Unity scene. It loads a numbered desk prefab and a graffiti overlay from
 * Resources, and each load replaces any earlier instance. It also exposes the front and back desk
 * colliders and the court sizes. It scatters the front and back objects to random spots inside the
 * given drop colliders. GetFallObjectIdx reports which area objects have fallen to a height of 670
 * or lower, and the caller passes those indices to SetSuspendResume to destroy them.
 */
using System.Collections.Generic;
using UnityEngine;

/*------------------------------------------------------------------

机のコントロールクラス

 -----------------------------------------------------------------*/

public class DeskScript : MonoBehaviour
{
	[SerializeField][Header("エリア配置オブジェクト配列")] private GameObject[]	arrayAreaObj;
	[SerializeField][Header("手前サイド配置オブジェクト")] private GameObject[]	arrayObjFront;
	[SerializeField][Header("奥サイド配置オブジェクト")] private GameObject[]	arrayObjBack;

	[SerializeField][Header("机の当たり判定(手前、奥)")]		private BoxCollider[]	deskColList;
	[SerializeField][Header("コートのサイズ(手前、奥)")]		private BoxCollider[]	courtSize;
	[SerializeField][Header("サービスコートのサイズ(手前、奥)")]		private BoxCollider[]	serviceCourtSize;
	/// <summary>
	/// Arrays are indexed by the DESKSIDE enum cast to int, so each serialized array must hold the
	/// front and back entries at those positions.
	/// </summary>
	public BoxCollider DeskColFront{ get { return deskColList[(int)EnumList.DESKSIDE.FRONT]; } }
	public BoxCollider DeskColBack{ get { return deskColList[(int)EnumList.DESKSIDE.BACK]; } }
	public BoxCollider[] DeskColList{ get { return deskColList; } }
	public BoxCollider[] CourtSize{ get { return courtSize; } }
	public BoxCollider[] ServiceCourtSize{ 	get { return serviceCourtSize; } }

	private GameObject				deskObj;

	private DeskGraffiti			deskGraffiti;

	public void CreateGraffiti(int _no, Transform _createAnchor)
	{
		if (deskGraffiti != null) { Destroy(deskGraffiti.gameObject); }
		// The graffiti is parented to the anchor at its position, then colored by _no and laid out
		// from the court colliders.
		deskGraffiti = (Instantiate(Resources.Load(ResourceName.DESK_GRAFFITI), _createAnchor.position, Quaternion.identity, _createAnchor) as GameObject).GetComponent<DeskGraffiti>();
		deskGraffiti.SetColor(_no);
		deskGraffiti.UpdateGraffiti(CourtSize);
	}

	public void DestroyGraffiti()
	{
		if (deskGraffiti != null) { Destroy(deskGraffiti.gameObject); }
	}

	/// <summary>
	/// 落ちたオブジェクトのインデックスリストを返す
	/// </summary>
	public List<int> GetFallObjectIdx()
	{
		List<int> resultList = new List<int>();

		for (int idx = 0; idx < arrayAreaObj.Length; ++idx)
		{
			// オブジェクトが取得されていない場合はスキップ
			if (arrayAreaObj[idx] == null)
			{ continue; }


			// The Rigidbody is looked up on the object first, then on its children, so a piece
			// whose body sits on a child is still checked.
			var rb = arrayAreaObj[idx].GetComponent<Rigidbody>();
			if (rb == null)
			{
				rb = arrayAreaObj[idx].GetComponentInChildren<Rigidbody>();
			}
			// 机の残骸の高さが規定位置より低くなっていたら
			if (rb != null)
			{
				// World-space height: a piece at y 669.5 or exactly 670 counts as fallen and its
				// index is added.
				if (rb.transform.position.y <= 670)
				{
					// 机の破片の削除フラグを立てる。
					resultList.Add(idx);
				}
			}
		}
		return resultList;
	}

	/// <summary>
	/// Destroyed entries compare equal to null under Unity's overloaded check, so later scans in
	/// GetFallObjectIdx skip them.
	/// </summary>
	public void SetSuspendResume(int _idx)
	{
		// 落下した破片を削除
		if (arrayAreaObj[_idx] != null)
		{
			Destroy(arrayAreaObj[_idx]);
		}
	}

	public void SetDrop(BoxCollider[] _array_drop_col)
	{
		// 集積物を散ばらす
		for (int setIdx = 0; setIdx < arrayObjFront.Length; ++setIdx)
		{
			// X and z are drawn within plus or minus size/2.5 of the front drop collider's local
			// position, so a size.x of 10 gives offsets from -4 to 4; y is kept.
			arrayObjFront[setIdx].transform.localPosition	= new Vector3(_array_drop_col[(int)EnumList.DESKSIDE.FRONT].transform.localPosition.x + Random.Range(-_array_drop_col[(int)EnumList.DESKSIDE.FRONT].size.x / 2.5f, _array_drop_col[(int)EnumList.DESKSIDE.FRONT].size.x / 2.5f),
																						arrayObjFront[setIdx].transform.localPosition.y													,
																		 				_array_drop_col[(int)EnumList.DESKSIDE.FRONT].transform.localPosition.z + Random.Range(-_array_drop_col[(int)EnumList.DESKSIDE.FRONT].size.z / 2.5f, _array_drop_col[(int)EnumList.DESKSIDE.FRONT].size.z / 2.5f));
		}

		// 集積物を散ばらす
		for (int setIdx = 0; setIdx < arrayObjBack.Length; ++setIdx)
		{
			// The back side uses a narrower plus or minus size/3 spread, so a size.z of 9 gives
			// offsets from -3 to 3.
			arrayObjBack[setIdx].transform.localPosition	= new Vector3(_array_drop_col[(int)EnumList.DESKSIDE.BACK].transform.localPosition.x + Random.Range(	-_array_drop_col[(int)EnumList.DESKSIDE.BACK].size.x / 3.0f,
																														_array_drop_col[(int)EnumList.DESKSIDE.BACK].size.x / 3.0f),
																						arrayObjBack[setIdx].transform.localPosition.y													,
																		 				_array_drop_col[(int)EnumList.DESKSIDE.BACK].transform.localPosition.z + Random.Range(	-_array_drop_col[(int)EnumList.DESKSIDE.BACK].size.z / 3.0f,
																														_array_drop_col[(int)EnumList.DESKSIDE.BACK].size.z / 3.0f));
		}
	}

	public void CreateDesk(int _no)
	{
		if (deskObj != null) { Destroy(deskObj.gameObject); }
		// The prefab name is DESK with _no appended, and the desk is parented to this object at
		// its position with no rotation.
		deskObj = Instantiate(Resources.Load(ResourceName.DESK + _no), transform.position, Quaternion.identity, transform) as GameObject;
	}
}
