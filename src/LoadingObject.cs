/*
 * Picks one of five loading illustrations at random each time the object is enabled, weighting the
 * roll through cumulative thresholds.
 */
using UnityEngine;

public class LoadingObject : MonoBehaviour {

    [SerializeField] private tk2dSpriteController mSprite = null;

    private int mCreateRand = 0;

    private readonly int[] CREATE_PERCENT = new int[] { 70, 80, 85, 88, 100 };

    void Start () {
	}

    void OnEnable()
    {
        // Int Range excludes the upper bound, so the roll is 0 to 99, and the last threshold of
        // 100 always matches.
        mCreateRand = UnityEngine.Random.Range(0,100);
        Debug.Log("mCreateRand = " + mCreateRand);
        // The first threshold at or above the roll wins. For example, 83 passes 70 and 80 and
        // stops at 85, so "loading_obj_2" is chosen.
        for (int i = 0; i < CREATE_PERCENT.Length; i++)
        {
            if (mCreateRand <= CREATE_PERCENT[i])
            {
                Debug.Log("Create No = " + i);
                mSprite.TextureName = "loading_obj_" + i;
                break;
            }
        }
    }
}
