/*
 * Tosses the ball toward a target again and again. TossStart runs a loop that waits 1.5 s and
 * then, every 4 s, turns the trail off, waits 0.7 s and calls Toss. Toss reactivates the ball
 * here, re-enables its hits and launches the assigned rigidbody at Target. TossEnd stops the loop
 * and needs TossStart to have run first.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// ミニゲームボールトス
/// </summary>
public class MiniGameBallToss : MonoBehaviour {
    /// <summary>ボール</summary>
    [SerializeField, Header("ボール")] private MiniGameBall ball = null;

    /// <summary>リジッドボディ</summary>
    [SerializeField, Header("リジッドボディ")] private Rigidbody rigid = null;

    /// <summary>ターゲット</summary>
    [SerializeField, Header("ターゲット")] private GameObject Target = null;

    /// <summary>
    /// コルーチン.
    /// </summary>
    private Coroutine loopCoroutine;

    public Rigidbody Rigid {
        get { return rigid; }

        set { rigid = value; }
    }

    void Start() {
        ball.gameObject.SetActive(false);
    }

    public void TossStart() {
        // The coroutine is started by its name string, so the method must stay named "TossLoop".
        loopCoroutine = StartCoroutine("TossLoop");
    }
    public void TossEnd() {
        StopCoroutine(loopCoroutine);
    }

    /// <summary>
    /// トス.
    /// </summary>
    void Toss() {
        ball.gameObject.SetActive(true);
        ball.transform.position = transform.position;
        ball.hitEnable = true;
        Rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        var forece = (Target.transform.position - transform.position);
        // The velocity change is 4 times the offset to Target, so a target 2 units away gives 8
        // units/s.
        Rigid.AddForce(forece * 4, ForceMode.VelocityChange);
        ball.SetSmashEffect(false);
        ball.SetTrailEffect(true);
    }

    private IEnumerator TossLoop() {
        // 最初に少し留まる
        yield return new WaitForSeconds(1.5f);
        while (true) {
            ball.SetTrailEffect(false);
            yield return new WaitForSeconds(0.7f);
            Toss();
            yield return new WaitForSeconds(3.3f);
        }
    }
}
