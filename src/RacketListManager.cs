/*
 * Looks up racket prefabs by index from an inspector-filled list. It either clones a prefab into
 * the scene or reads the mesh renderer or mesh filter straight off the prefab itself. Each lookup
 * logs an error for an index at or past the list count and uses index 0 instead, so callers get
 * the first racket rather than an exception.
 */
using UnityEngine;
using System.Collections.Generic;

public class RacketListManager : MonoBehaviour {

	/// <summary>ラケットリスト</summary>
	[SerializeField][Header("ラケットリスト")]
	public List<GameObject> objList;

	/// <summary>
	/// ラケットの生成
	/// </summary>
	/// <param name="_no">ラケットNo</param>
	/// <param name="_pos">生成位置</param>
	/// <param name="_rot">生成回転</param>
	/// <param name="_parent">生成親</param>
	public T InstantiateObj<T>(int _no, Vector3 _pos, Quaternion _rot, Transform _parent){
		if(_no >= objList.Count){
			Debug.LogError("存在しないラケット" + _no + " : " + objList.Count);
			_no = 0;
		}
		Object obj = Instantiate(objList[_no], _pos, _rot, _parent);
		// Only a GameObject type argument returns the clone; any other T still creates the
		// instance in the scene but returns default(T).
		if (typeof(T) == typeof(GameObject))
			return (T)System.Convert.ChangeType(obj, typeof(T));
		return default(T);
	}

	/// <summary>
	/// ラケットメッシュレンダラー取得
	/// </summary>
	/// <param name="_no">ラケットNo</param>
	/// <returns>ラケットのメッシュレンダラー</returns> 
	public MeshRenderer GetMeshRenderer(int _no){
		if(_no >= objList.Count){
			Debug.LogError("存在しないラケット" + _no + " : " + objList.Count);
			_no = 0;
		}
		GameObject obj = objList[_no];
		return obj.GetComponent<MeshRenderer>();
	}

	/// <summary>
	/// ラケットメッシュフィルター取得
	/// </summary>
	/// <param name="_no">ラケットNo</param>
	/// <returns>ラケットのメッシュフィルター</returns> 
	public MeshFilter GetMeshFilter(int _no){
		if(_no >= objList.Count){
			Debug.LogError("存在しないラケット" + _no + " : " + objList.Count);
			_no = 0;
		}
		GameObject obj = objList[_no];
		return obj.GetComponent<MeshFilter>();
	}

	/// <summary>
	/// ラケットの数
	/// </summary>
	/// <returns>ラケットの数</returns> 
	public int GetRacketNum(){
		return objList.Count;
	}
	
}
