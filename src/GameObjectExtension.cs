/*
 * Extension that returns every descendant GameObject at any depth, leaving out the object itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GameObject の拡張メソッド
/// </summary>
public static class GameObjectExtension {

	/// <summary>
	/// 子孫のゲームオブジェクトをすべて取得(自分は含まない)
	/// </summary>
	/// <param name="_includeInactive">非アクティブなものも含めるか</param>
	public static GameObject[] GetChildren(this GameObject _obj, bool _includeInactive = false) {
		List<GameObject> children = new List<GameObject>();
		// The result includes the object's own Transform, which is filtered out below, and each
		// GameObject has exactly one Transform, so each descendant appears once.
		foreach (Transform child in _obj.GetComponentsInChildren<Transform>(_includeInactive)) {
			if (child != _obj.transform) {
				children.Add(child.gameObject);
			}
		}
		return children.ToArray();
	}
}
