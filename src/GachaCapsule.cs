/*
 * One capsule in the gacha draw. After Init it grows into view with physics on. The first
 * collision with the object named "PIngPong_Ball" reports its slot and kind to the owning
 * GachaCapsuleList, pushes it forward and spawns a short-lived hit effect. The list then calls
 * Freeze on the other capsules, which makes them kinematic so their later collisions are ignored.
 * Open or OpenFive shakes the capsule and flings its two lids apart, Jump hops it straight up, and
 * the outline methods edit the materials cached in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaCapsule : MonoBehaviour {

    [SerializeField]
    public int num = 0;

    [SerializeField]
    private Rigidbody Rigid = null;

    [SerializeField]
    private GameObject upperLid = null;

    [SerializeField]
    private GameObject lowerLid = null;

    private GachaCapsuleList capsuleList = null;

    private int kindCapsule = 0;
    private GameObject effect = null;
    private bool jumpWaitFlg = false;

    /// <summary>
    /// Cached in Awake from the renderers of the first and second child. Renderer.material yields a
    /// per-object instance, so outline edits touch only this capsule.
    /// </summary>
    private Material mat1 = null;
    private Material mat2 = null;

    void Awake () {
        if( mat1 == null ) {
            mat1 = transform.GetChild( 0 ).GetComponent<Renderer>().material;
        }

        if( mat2 == null ) {
            mat2 = transform.GetChild( 1 ).GetComponent<Renderer>().material;
        }
    }

    /// <summary>
    /// Enabling physics here is what lets OnCollisionEnter run, and that handler relies on
    /// capsuleList being set in the same call.
    /// </summary>
    public void Init (GachaCapsuleList _capsuleList ,int _num ,int _kind) {
        num = _num;
        capsuleList = _capsuleList;
        kindCapsule = _kind;
        Rigid.isKinematic = false;
        StartCoroutine( "_Init" );
    }

    private IEnumerator _Init() {
        // The current x scale is the target size. GachaCapsuleList sets 0.7 before calling Init,
        // so the capsule grows from 0 to 0.7 over 0.5 s after a 0.1 s pause.
        float scale = transform.localScale.x;
        transform.localScale = Vector3.zero;
        yield return new WaitForSeconds( 0.1f );
        iTween.ScaleTo( gameObject ,iTween.Hash( "scale" ,new Vector3( scale ,scale ,scale ) ,"islocal" ,true ,"time" ,0.5f ,"easetype" ,iTween.EaseType.linear ) );
        yield return new WaitForSeconds( 0.7f );
    }

    void OnCollisionEnter (Collision collision) {
        // A kinematic body here means Freeze has run or Init has not, so only live capsules react
        // to the ball.
        if( Rigid.isKinematic ) {
            return;
        }
        if( collision.gameObject.name != "PIngPong_Ball") {
			return;
		}
        
        Debug.Log( "ボールに当たった" );
        capsuleList.HitCheck( num ,kindCapsule );
        Rigid.AddForce( Vector3.forward * 2f ,ForceMode.VelocityChange );

        // The effect is parented to the capsule so it follows the pushed body, and it is placed
        // one unit above and 0.6 behind the first contact point.
        effect = Instantiate( capsuleList.hitEffectPrefab );
        effect.transform.parent = transform;
        Vector3 pos = collision.contacts[0].point;
        pos.y++;
        pos.z -= 0.6f;
        effect.transform.position = pos;
        StartCoroutine( "_Effect" );
    }

    private IEnumerator _Effect() {
        // Copying the field lets each effect be destroyed 0.5 s later even if a newer hit has
        // overwritten effect in the meantime.
        GameObject target = effect;
        yield return new WaitForSeconds( 0.5f );
        Destroy( target );
    }

    public void Freeze () {
        Rigid.isKinematic = true;
    }

    public void Open () {
        StartCoroutine( "_Open" );
    }

    private IEnumerator _Open() {
        // Open and OpenFive differ only in the shake length, 0.6 s here versus 0.3 s, before the
        // lids start their 2.5 s elastic move to local y 5 and -5.
        iTween.ShakePosition( gameObject ,iTween.Hash( "x" ,-0.3f ,"time" ,0.6f ) );
        yield return new WaitForSeconds( 0.6f );
        iTween.MoveTo( upperLid ,iTween.Hash( "position" ,new Vector3( 0.1f ,5f ,0f ) ,"islocal" ,true ,"time" ,2.5f ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.RotateTo( upperLid ,iTween.Hash( "rotation" ,new Vector3( 12f ,359f ,0f ) ,"islocal" ,true ,"time" ,0.05f ,"onComplete" ,"ballrot" ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.MoveTo( lowerLid ,iTween.Hash( "position" ,new Vector3( 0f ,-5f ,-0.1f ) ,"islocal" ,true ,"time" ,2.5f ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.RotateTo( lowerLid ,iTween.Hash( "rotation" ,new Vector3( 324f ,330f ,10f ) ,"islocal" ,true ,"time" ,0.05f ,"onComplete" ,"ballrot" ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        yield return new WaitForSeconds( 1f );
    }

    public void OpenFive () {
        StartCoroutine( "_OpenFive" );
    }

    private IEnumerator _OpenFive() {
        iTween.ShakePosition( gameObject ,iTween.Hash( "x" ,-0.3f ,"time" ,0.3f ) );
        yield return new WaitForSeconds( 0.3f );
        iTween.MoveTo( upperLid ,iTween.Hash( "position" ,new Vector3( 0.1f ,5f ,0f ) ,"islocal" ,true ,"time" ,2.5f ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.RotateTo( upperLid ,iTween.Hash( "rotation" ,new Vector3( 12f ,359f ,0f ) ,"islocal" ,true ,"time" ,0.05f ,"onComplete" ,"ballrot" ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.MoveTo( lowerLid ,iTween.Hash( "position" ,new Vector3( 0f ,-5f ,-0.1f ) ,"islocal" ,true ,"time" ,2.5f ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        iTween.RotateTo( lowerLid ,iTween.Hash( "rotation" ,new Vector3( 324f ,330f ,10f ) ,"islocal" ,true ,"time" ,0.05f ,"onComplete" ,"ballrot" ,"easetype" ,iTween.EaseType.easeOutElastic ) );
        yield return new WaitForSeconds( 1f );
    }

    public void Jump () {
        // The flag is set in the coroutine's first step, which runs inside StartCoroutine, so a
        // second call in the same frame is already rejected.
        if( jumpWaitFlg ) {
            return;
        }
        StartCoroutine( "_Jump" );
    }

    private IEnumerator _Jump() {
        // For the 0.3 s window, X/Z position and rotation are locked so the upward impulse lifts
        // the capsule straight up. All constraints are cleared afterwards.
        Rigid.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        jumpWaitFlg = true;
        Rigid.AddForce( Vector3.up * 2f ,ForceMode.Impulse );
        Rigid.AddRelativeTorque( Random.Range( -0.05f ,0.05f ) ,Random.Range( -0.05f ,0.05f ) ,Random.Range( -0.05f ,0.05f ) ,ForceMode.Impulse );
        yield return new WaitForSeconds( 0.3f );
        jumpWaitFlg = false;
        Rigid.constraints = RigidbodyConstraints.None;
    }

    public void OutlineWorldSetting () {
        mat1.SetFloat( "_Outline" ,0.002f );
        mat2.SetFloat( "_Outline" ,0.002f );
    }

    /// <summary>
    /// The UI outline width is ten times the world value (0.02 against 0.002).
    /// </summary>
    public void OutlineUISetting () {
        mat1.SetFloat( "_Outline" ,0.02f );
        mat2.SetFloat( "_Outline" ,0.02f );
    }
}
