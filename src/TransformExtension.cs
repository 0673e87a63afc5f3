/*
 * Extension methods that change one part of a Transform's position, scale or rotation. Each
 * single-axis method reads the vector, changes one component and writes it back. This is needed
 * because the properties return Vector3 values, which are structs, so changing a component of the
 * returned copy alone would not reach the Transform.
 */
using UnityEngine;

/// <summary>
/// Transform の座標・回転・拡縮を要素ごとに書き換える拡張メソッド
/// (指定しない要素は今の値のまま)
/// </summary>
public static class TransformExtension {

	//==============================
	// ローカル座標
	//==============================

	public static void SetLocalPosition(this Transform _transform, float _x, float _y, float _z) {
		_transform.localPosition = new Vector3(_x, _y, _z);
	}

	public static void SetLocalPositionX(this Transform _transform, float _x) {
		Vector3 pos = _transform.localPosition;
		pos.x = _x;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionY(this Transform _transform, float _y) {
		Vector3 pos = _transform.localPosition;
		pos.y = _y;
		_transform.localPosition = pos;
	}

	public static void SetLocalPositionZ(this Transform _transform, float _z) {
		Vector3 pos = _transform.localPosition;
		pos.z = _z;
		_transform.localPosition = pos;
	}

	public static void AddLocalPosition(this Transform _transform, float _x, float _y, float _z) {
		// Adds the offset to the current local position: starting from (1, 2, 0), adding (0.5, 0,
		// 0) gives (1.5, 2, 0).
		_transform.localPosition += new Vector3(_x, _y, _z);
	}

	public static void AddLocalPositionX(this Transform _transform, float _x) {
		Vector3 pos = _transform.localPosition;
		pos.x += _x;
		_transform.localPosition = pos;
	}

	public static void AddLocalPositionY(this Transform _transform, float _y) {
		Vector3 pos = _transform.localPosition;
		pos.y += _y;
		_transform.localPosition = pos;
	}

	public static void AddLocalPositionZ(this Transform _transform, float _z) {
		Vector3 pos = _transform.localPosition;
		pos.z += _z;
		_transform.localPosition = pos;
	}

	//==============================
	// ワールド座標
	//==============================

	public static void SetPosition(this Transform _transform, float _x, float _y, float _z) {
		// Sets world space, and Unity derives the local position from the parents: under a parent
		// at (10, 0, 0) with no rotation or scale, SetPosition(0, 0, 0) leaves a local position of
		// (-10, 0, 0).
		_transform.position = new Vector3(_x, _y, _z);
	}

	public static void SetPositionX(this Transform _transform, float _x) {
		Vector3 pos = _transform.position;
		pos.x = _x;
		_transform.position = pos;
	}

	public static void SetPositionY(this Transform _transform, float _y) {
		Vector3 pos = _transform.position;
		pos.y = _y;
		_transform.position = pos;
	}

	public static void SetPositionZ(this Transform _transform, float _z) {
		Vector3 pos = _transform.position;
		pos.z = _z;
		_transform.position = pos;
	}

	//==============================
	// ローカル拡縮
	//==============================

	public static void SetLocalScale(this Transform _transform, float _x, float _y, float _z) {
		_transform.localScale = new Vector3(_x, _y, _z);
	}

	/// <summary>
	/// X と Y だけ設定(Z は今の値のまま)
	/// </summary>
	public static void SetLocalScale(this Transform _transform, float _x, float _y) {
		// Keeps the current z: starting from (2, 2, 1), SetLocalScale(3, 4) gives (3, 4, 1).
		_transform.localScale = new Vector3(_x, _y, _transform.localScale.z);
	}

	public static void SetLocalScaleX(this Transform _transform, float _x) {
		// Only x changes: starting from (2, 3, 1), SetLocalScaleX(-2) gives (-2, 3, 1), which
		// mirrors the object along x.
		Vector3 scale = _transform.localScale;
		scale.x = _x;
		_transform.localScale = scale;
	}

	public static void SetLocalScaleY(this Transform _transform, float _y) {
		Vector3 scale = _transform.localScale;
		scale.y = _y;
		_transform.localScale = scale;
	}

	//==============================
	// ローカル回転
	//==============================

	public static void SetLocalEulerAngles(this Transform _transform, float _x, float _y, float _z) {
		_transform.localEulerAngles = new Vector3(_x, _y, _z);
	}

	public static void SetLocalEulerAnglesX(this Transform _transform, float _x) {
		// The angles read back are worked out from the stored rotation, not from the numbers last
		// written, so they come in 0 to 360: after x is set to -30, it reads back as 330. With x
		// at 90, the y and z that read back can differ from those written, so writing one axis can
		// also change how the others read.
		Vector3 angles = _transform.localEulerAngles;
		angles.x = _x;
		_transform.localEulerAngles = angles;
	}

	public static void SetLocalEulerAnglesY(this Transform _transform, float _y) {
		Vector3 angles = _transform.localEulerAngles;
		angles.y = _y;
		_transform.localEulerAngles = angles;
	}

	public static void SetLocalEulerAnglesZ(this Transform _transform, float _z) {
		Vector3 angles = _transform.localEulerAngles;
		angles.z = _z;
		_transform.localEulerAngles = angles;
	}

	//==============================
	// ワールド回転
	//==============================

	public static void SetEulerAngles(this Transform _transform, float _x, float _y, float _z) {
		_transform.eulerAngles = new Vector3(_x, _y, _z);
	}

	public static void SetEulerAnglesX(this Transform _transform, float _x) {
		// The same read-back behaviour as the local versions applies here, on world angles, which
		// also include the parents' rotation.
		Vector3 angles = _transform.eulerAngles;
		angles.x = _x;
		_transform.eulerAngles = angles;
	}

	public static void SetEulerAnglesY(this Transform _transform, float _y) {
		Vector3 angles = _transform.eulerAngles;
		angles.y = _y;
		_transform.eulerAngles = angles;
	}

	public static void SetEulerAnglesZ(this Transform _transform, float _z) {
		Vector3 angles = _transform.eulerAngles;
		angles.z = _z;
		_transform.eulerAngles = angles;
	}
}
