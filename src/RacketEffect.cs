/*
 * Scales the trail's particle gravity by a base object's X scale, so a base at 0.5 scale halves
 * the gravity.
 */
using UnityEngine;

public class RacketEffect : MonoBehaviour {

    [SerializeField]
    [Header("スケールのベースにするオブジェクト")]
    private Transform baseScaleObj = null;

	void Start () {
		if(baseScaleObj != null)
        {
            GetComponent<ParticleSystem>().gravityModifier *= baseScaleObj.localScale.x;
        }
	}
}
