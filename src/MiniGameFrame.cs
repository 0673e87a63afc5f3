/*
 * Calls FrameHit on a colliding object on the "Ball" layer, which marks that ball dead.
 */
using UnityEngine;

/// <summary>
/// ミニゲームフレーム
/// </summary>
public class MiniGameFrame : MonoBehaviour {
    void OnCollisionEnter(Collision _col) {
        if (_col.gameObject.layer == LayerMask.NameToLayer("Ball")) {
            var ball = _col.gameObject.GetComponent<MiniGameBall>();
            ball.FrameHit();
        }
    }
}
