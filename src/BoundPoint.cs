/*
 * Marks a ball bounce by snapping the marker back to its starting scale and opaque white, then
 * fading its alpha to zero over 0.5 s.
 */
using UnityEngine;

public class BoundPoint : MonoBehaviourExtension {
    private Vector3 defScale;
    private Material mat;

    public void SetWave()
    {
        // Stopping running tweens first lets a new bounce restart the fade cleanly mid-animation.
        iTween.Stop(gameObject);
        transform.localScale = defScale;
        mat.SetColor("_Color",Color.white);
        iTween.ColorTo(gameObject,new Color(1,1,1,0),0.5f);
    }
    void Start () {
        defScale = transform.localScale;
        mat = GetComponent<MeshRenderer>().material;
	}
}
