/*
 * Throws the ball again and again from this object's position toward a target. A coroutine drives
 * the throws; TossStart begins it and TossEnd stops it. Each throw reactivates the ball, allows
 * hitting again and sets the serialized rigid body moving toward the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaBallToss : UnityEngine.MonoBehaviour {

    [SerializeField, Header("ボール")]
    private GachaBall ball = null;

    [SerializeField, Header("リジッドボディ")]
    private Rigidbody rigid;
    // リジッドボディ操作用
    public Rigidbody Rigid { get { return this.rigid; } set { this.rigid = value; } }


    [SerializeField, Header("ターゲット")]
    private GameObject Target = null;

    private Coroutine loopCoroutine;

    private void Start()
    {
        this.ball.gameObject.SetActive(false);
    }

    public void TossStart()
    {
        loopCoroutine = StartCoroutine("TossLoop");
    }

    public void TossEnd()
    {
        // Uses the handle stored by TossStart.
        StopCoroutine(loopCoroutine);
    }

    void Toss()
    {
        ball.gameObject.SetActive(true);

        // トスの玉を打ちだされた位置へ戻す
        ball.transform.position = this.transform.position;
        ball.hitEnable = true;
        ball.missEnable = true;
        Rigid.velocity = Vector3.zero;
        rigid.angularVelocity = Vector3.zero;
        Vector3 dir = Target.transform.position - transform.position;

        // VelocityChange ignores mass, so the speed is 4 times the distance to the target: a
        // target 2 units away gives 8 units per second.
        Rigid.AddForce(dir * 4.0f, ForceMode.VelocityChange);

        ball.SetSmashEffect(false);
        ball.SetTrailEffect(true);
    }

    System.Collections.IEnumerator TossLoop()
    {
        // 初回は待機
        yield return new WaitForSeconds(1.5f);
        // The first throw comes 2.2 seconds after start (1.5 + 0.7), then one follows every 4.0
        // seconds (3.3 + 0.7).
        while (true)
        {
            ball.SetTrailEffect(false);
            // 少し待ってからトスする
            yield return new WaitForSeconds(0.7f);

            // トス実行
            this.Toss();

            // 次に打たれるまで待機
            yield return new WaitForSeconds(1.5f * 2.2f);
        }
    }
}
