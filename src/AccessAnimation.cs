/*
 * Plays a looping ball-toss animation while a connection is pending. Init puts the ball back at
 * its base with no motion, StartAnimation arms a FixedUpdate timer that fires PlayAnimation almost
 * at once and then every five seconds, and EndAnimation stops the timer and cancels the pending
 * rebound. Gravity comes from localGravity and is added on every physics step, whether or not the
 * animation is running.
 */
using UnityEngine;

/// <summary>
/// 通信中のアニメーション
/// </summary>
public class AccessAnimation : MonoBehaviour {
	private const float INTERVAL_TIME = 5f;

	public Vector3 localGravity;

	[SerializeField]
	private Rigidbody ball = null;

	[SerializeField]
	private GameObject ballBese = null;

	private bool startFlg = false;

	private Vector3 velocity = Vector3.zero;

	private float intervalTime = INTERVAL_TIME;

	[SerializeField]
	private GameObject racketRotObj = null;

	[SerializeField]
	private Vector3 pos;

	private float randX;

	private void Start() {
		velocity = Vector3.zero;
		ball.transform.localPosition = ballBese.transform.localPosition;
	}

	private void FixedUpdate() {
		// 重力の与え方はAddForceを使用
		ball.AddForce(localGravity, ForceMode.Acceleration);

		if (startFlg) {
			if (intervalTime > 0) {
				intervalTime -= Time.deltaTime;
			} else {
				PlayAnimation();
			}

		}
	}

	public void Init() {
		if (startFlg) {
			return;
		}
		intervalTime = INTERVAL_TIME;
		ball.transform.localPosition = ballBese.transform.localPosition;
		ball.velocity = Vector3.zero;
		ball.angularVelocity = Vector3.zero;
	}

	public void StartAnimation() {
		if (startFlg) {
			return;
		}
		// The timer is set to 0.1 rather than INTERVAL_TIME, so the first throw comes about a
		// tenth of a second after start.
		intervalTime = 0.1f;
		startFlg = true;
	}

	private void PlayAnimation() {
		intervalTime = INTERVAL_TIME;
		ball.transform.localPosition = ballBese.transform.localPosition;
		ball.velocity = Vector3.zero;
		ball.angularVelocity = Vector3.zero;
		ball.AddForce(new Vector3(Random.Range(-300.0f, -260.0f), Random.Range(980.0f, 1020.0f), 0), ForceMode.VelocityChange);
		// The spin is kept in randX because ReboundBall reuses it, negated, as the sideways speed.
		randX = Random.Range(-500.0f, 500.0f);
		ball.angularVelocity = new Vector3(0, 0, randX);

		ball.transform.SetLocalScale(4, 4, 1);
		iTween.ScaleTo(ball.gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "time", 1.0f, "easetype", iTween.EaseType.linear));

		// The scale shrinks from 4 to 1 during this second; then ReboundBall kicks the ball again
		// and grows it to 3.
		Invoke("ReboundBall", 1.0f);
	}

	private void ReboundBall() {
		ball.velocity = Vector3.zero;
		float y = Random.Range(100.0f, 600.0f);
		ball.AddForce(new Vector3(randX * -1.0f, y, 0), ForceMode.VelocityChange);
		iTween.ScaleTo(ball.gameObject, iTween.Hash("x", 3.0f, "y", 3.0f, "time", 2.0f, "easetype", iTween.EaseType.linear));


	}

	public void EndAnimation() {
		startFlg = false;
		CancelInvoke("ReboundBall");
	}

	private void OnDisable() {
		CancelInvoke();
	}

}
