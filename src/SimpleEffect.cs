/*
 * Destroys its own object lifeTime seconds after Start, for one-shot effects.
 */
using UnityEngine;

public class SimpleEffect : MonoBehaviourExtension {

    [SerializeField]
    [Header("削除までの時間")]
    private float lifeTime = 0;

	void Start () {
        WaitAfterExec(lifeTime, () =>
        {
            Destroy(gameObject);
        });
	}
}
