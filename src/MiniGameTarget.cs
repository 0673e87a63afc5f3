/*
 * A scoring target that stays in place until a live ball strikes it. It then becomes
 * non-kinematic, is launched along world forward, and tells the ball through PanelHit. IsHit and
 * GetPoint let the scene count it, and ResetScene makes it kinematic and still again.
 */
using UnityEngine;

public class MiniGameTarget : MonoBehaviour
{
    [HeaderAttribute("獲得ポイント")]
    [SerializeField]
    int point = 0;

    private Rigidbody rigidBody;

    public bool IsHit { get; set; }

    // Start is called before the first frame update
    void Awake()
    {
        IsHit = false;
        rigidBody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (rigidBody.IsSleeping())
        {
            // Wakes the body every frame so it is never left sleeping.
            rigidBody.WakeUp();
        }
    }

    private void OnCollisionEnter(Collision _col)
    {
        // Counts only the first contact, from the Ball layer, by a ball not marked dead.
        if (_col.gameObject.layer == LayerMask.NameToLayer("Ball") && IsHit == false && _col.gameObject.GetComponent<MiniGameBall>().isDead == false)
        {
            Hit();
            _col.gameObject.GetComponent<MiniGameBall>().PanelHit();
        }
    }

    private void Hit()
    {
        IsHit = true;
        rigidBody.isKinematic = false;
        rigidBody.velocity = Vector3.forward * 10;
    }

    public void ResetScene()
    {
        IsHit = false;

        // Skipped when Awake found no Rigidbody on this object.
        if (rigidBody != null)
        {
            rigidBody.isKinematic = true;
            rigidBody.velocity = Vector3.zero;
            rigidBody.angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// 獲得ポイント返すよ
    /// </summary>
    /// <returns></returns>
    public int GetPoint()
    {
        return point;
    }
}
