/*
 * Moves an eraser sideways in a loop with a partner: one slides in from x=600 to the centre, and
 * once the partner coming in from the right drops below x=230, the centred one slides out left
 * past -600 and wraps back to 600.
 */
using UnityEngine;

/// <summary>
/// ロビー通信中の消しゴム
/// </summary>
public class OnlineAccessEraser : MonoBehaviour {

	// メンバー
	public enum STATE_TYPE {
		RIGHT,
		CENTER,
		LEFT,
	}
	public STATE_TYPE StateType;

	[SerializeField]
	private float num;

	[SerializeField]
	private OnlineAccessEraser oppornent;

	public Vector3 pos;

	private float speed = 5;


	// 関数
	private void Start() {
		pos = transform.localPosition;
		if (num == 0) {
			pos.x = 0;
			StateType = STATE_TYPE.CENTER;
		} else {
			pos.x = 600;
			StateType = STATE_TYPE.RIGHT;
		}
		transform.localPosition = pos;
	}

	private void FixedUpdate() {
		if (StateType == STATE_TYPE.RIGHT) {
			pos.x -= speed;
			if (pos.x < 0) {
				StateType = STATE_TYPE.CENTER;
				pos.x = 0;
			}
		}

		if (StateType == STATE_TYPE.LEFT) {
			pos.x -= speed;
			if (pos.x < -600) {
				StateType = STATE_TYPE.RIGHT;
				pos.x = 600;
			}
		} 
		// Moving from 600 at 5 per step, the partner passes 230 on step 75, at x=225.
		if (StateType == STATE_TYPE.CENTER && oppornent.pos.x < 230 && oppornent.StateType == STATE_TYPE.RIGHT) {
			StateType = STATE_TYPE.LEFT;
		}

		transform.localPosition = pos;
	}
}
