using UnityEngine;

/// <summary>
/// 計算処理まとめ
/// (放物線・角度・距離などの計算と、使い回し用の計算領域)
/// </summary>
public class CalcManager {

	/// <summary>
	/// 軸
	/// </summary>
	public enum AXIS {
		X,
		Y,
		Z
	}

	/// <summary>計算用(int)</summary>
	public static int mCalcInt;

	/// <summary>計算用(float)</summary>
	public static float mCalcFloat;

	/// <summary>計算用(Vector3)</summary>
	public static Vector3 mCalcVector3;

	/// <summary>ゼロベクトル</summary>
	public static readonly Vector3 mVector3Zero = Vector3.zero;

	/// <summary>
	/// 範囲内かどうか
	/// </summary>
	/// <param name="_value">調べる値</param>
	/// <param name="_min">最小</param>
	/// <param name="_max">最大</param>
	/// <param name="_isEqual">最小・最大と同じ値も範囲内とするか</param>
	public static bool CheckRange(float _value, float _min, float _max, bool _isEqual = true) {
		if (_isEqual) {
			return _min <= _value && _value <= _max;
		}
		return _min < _value && _value < _max;
	}

	/// <summary>
	/// 50%の確率でtrue
	/// </summary>
	public static bool GetHalfProbability() {
		return Random.Range(0, 2) == 0;
	}

	/// <summary>
	/// 2点間の距離
	/// </summary>
	public static float Length(Vector3 _pos1, Vector3 _pos2) {
		return (_pos1 - _pos2).magnitude;
	}

	/// <summary>
	/// ベクトルの指定軸まわりの角度
	/// (Y軸ならZ+方向が0度、X+方向が90度。回転の向きは Quaternion.Euler と同じ)
	/// </summary>
	/// <param name="_vec">方向ベクトル</param>
	/// <param name="_axis">軸</param>
	/// <param name="_isDegree">true:度 false:ラジアン</param>
	public static float Rot(Vector3 _vec, AXIS _axis, bool _isDegree = true) {
		float rad;
		switch (_axis) {
			case AXIS.X: rad = Mathf.Atan2(-_vec.y, _vec.z); break;
			case AXIS.Z: rad = Mathf.Atan2(_vec.y, _vec.x); break;
			default: rad = Mathf.Atan2(_vec.x, _vec.z); break;
		}
		return _isDegree ? rad * Mathf.Rad2Deg : rad;
	}

	/// <summary>
	/// 中心点のまわりに指定軸で座標を回転させる
	/// (回転の向きは Quaternion.Euler と同じ)
	/// </summary>
	/// <param name="_pos">回転させる座標</param>
	/// <param name="_center">回転の中心</param>
	/// <param name="_angle">回転角度(度)</param>
	/// <param name="_axis">軸</param>
	public static Vector3 PosRotation2D(Vector3 _pos, Vector3 _center, float _angle, AXIS _axis = AXIS.Y) {
		Vector3 vec = _pos - _center;
		float rad = _angle * Mathf.Deg2Rad;
		float sin = Mathf.Sin(rad);
		float cos = Mathf.Cos(rad);
		Vector3 rtn = vec;
		switch (_axis) {
			case AXIS.X:
				rtn.y = vec.y * cos - vec.z * sin;
				rtn.z = vec.y * sin + vec.z * cos;
				break;
			case AXIS.Z:
				rtn.x = vec.x * cos - vec.y * sin;
				rtn.y = vec.x * sin + vec.y * cos;
				break;
			default:
				rtn.x = vec.x * cos + vec.z * sin;
				rtn.z = -vec.x * sin + vec.z * cos;
				break;
		}
		return rtn + _center;
	}

	/// <summary>
	/// 指定時間で目標地点に届く初速(重力のみ)
	/// </summary>
	/// <param name="_startPos">開始地点</param>
	/// <param name="_targetPos">目標地点</param>
	/// <param name="_time">到達時間</param>
	/// <param name="_gravity">重力(Y)</param>
	public static Vector3 GetVelocityPositionVec(Vector3 _startPos, Vector3 _targetPos, float _time, float _gravity) {
		if (_time <= 0f) {
			return Vector3.zero;
		}
		Vector3 diff = _targetPos - _startPos;
		return new Vector3(diff.x / _time, diff.y / _time - 0.5f * _gravity * _time, diff.z / _time);
	}

	/// <summary>
	/// 落下しながら指定の高さに着くまでの時間
	/// (届かない場合は頂点に達する時間)
	/// </summary>
	/// <param name="_velocity">速度</param>
	/// <param name="_pos">現在地</param>
	/// <param name="_groundY">着地する高さ</param>
	/// <param name="_gravity">重力(Y)</param>
	/// <param name="_isFuture">現在より先の時間に限る(既に通り過ぎていたら0)</param>
	public static float GetVelocityFallGroundTime(Vector3 _velocity, Vector3 _pos, float _groundY, float _gravity, bool _isFuture = false) {
		if (_gravity == 0f) {
			if (_velocity.y == 0f) {
				return 0f;
			}
			float linear = (_groundY - _pos.y) / _velocity.y;
			return (_isFuture && linear < 0f) ? 0f : linear;
		}
		// _pos.y + vy * t + g * t^2 / 2 = _groundY の遅い方の解
		float d = _velocity.y * _velocity.y - 2f * _gravity * (_pos.y - _groundY);
		if (d < 0f) {
			d = 0f;
		}
		float t = (-_velocity.y - Mathf.Sqrt(d)) / _gravity;
		if (_gravity > 0f) {
			t = (-_velocity.y + Mathf.Sqrt(d)) / _gravity;
		}
		return (_isFuture && t < 0f) ? 0f : t;
	}

	/// <summary>
	/// 落下しながら指定の高さに着く地点
	/// </summary>
	/// <param name="_velocity">速度</param>
	/// <param name="_pos">現在地</param>
	/// <param name="_groundY">着地する高さ</param>
	/// <param name="_gravity">重力(Y)</param>
	/// <param name="_isFuture">現在より先の地点に限る(既に通り過ぎていたら現在地の真下)</param>
	public static Vector3 GetVelocityFallPositionY(Vector3 _velocity, Vector3 _pos, float _groundY, float _gravity, bool _isFuture = false) {
		float t = GetVelocityFallGroundTime(_velocity, _pos, _groundY, _gravity, _isFuture);
		return new Vector3(_pos.x + _velocity.x * t, _groundY, _pos.z + _velocity.z * t);
	}

	/// <summary>
	/// 放物線の頂点の高さ
	/// </summary>
	/// <param name="_velocityY">速度(Y)</param>
	/// <param name="_posY">現在の高さ</param>
	/// <param name="_gravity">重力(Y)</param>
	/// <param name="_isFuture">現在より先の頂点に限る(既に下降中なら現在の高さ)</param>
	public static float GetVelocityTopPos(float _velocityY, float _posY, float _gravity, bool _isFuture = false) {
		if (_gravity == 0f) {
			return _posY;
		}
		if (_isFuture && _velocityY * _gravity >= 0f) {
			return _posY;
		}
		return _posY - _velocityY * _velocityY / (2f * _gravity);
	}
}
