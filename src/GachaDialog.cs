/*
 * Shows the result dialog for a drawn item. Open spins and scales the back frame in, and PopPen
 * spawns a copy of the item under PenPos with its name and comment. Close slides the frame back up
 * to y 1200, where Init parks it. While a spawned copy exists, Update lets a touch that starts on
 * hitCheck drag-rotate PenPos. CalcManager.mCalcVector3 is a shared static vector that Init and
 * PopPen preset to 40, 240, 20 and Update overwrites with drag deltas.
 */
using UnityEngine;

public class GachaDialog : MonoBehaviour
{
    public Scene_Gacha sceneGacha;

    public GameObject DialogPos;

    public GameObject PenPos;

    private GameObject createEraser = null;

    public TextMesh comment = null;
    public TextMesh name = null;
    private bool mTouchFlg = false;
    public GameObject hitCheck = null;
    public GameObject colorMark = null;

    public GameObject PopEffect;

    public GameObject backFrame;

    public GameObject retryButton;

    public GameObject titleFrame;

    void Start() {
        Init();
        // The retry button pulses between its own scale and 0.9 indefinitely through ping-pong
        // looping.
        iTween.ScaleTo( retryButton ,iTween.Hash( "x" ,0.9 ,"y" ,0.9 ,"time" ,0.5f ,"islocal" ,true ,"EaseType" ,iTween.EaseType.linear ,"looptype" ,iTween.LoopType.pingPong ) );
    }

    public void Init()
    {
        backFrame.transform.localPosition = new Vector3( 0 ,1200 ,0 );

        CalcManager.mCalcVector3.x = 40f;
        CalcManager.mCalcVector3.y = 240f;
        CalcManager.mCalcVector3.z = 20f;

        HideEffect();
    }

    void Update() {
        // With no spawned item there is nothing to rotate, so touch input is ignored.
        if( createEraser == null ) {
            return;
        }

        if( SingletonCustom<TouchManager>.Instance.TouchFlg( 0 ) == true ) {

            // A drag only starts on hitCheck, but it then continues while the touch is held, even
            // off the object. Releasing the touch clears it.
            if( SingletonCustom<TouchManager>.Instance.CheckHitObject( hitCheck ,0 ) ) {
                mTouchFlg = true;
            }
        }
        else {
            mTouchFlg = false;
        }

        if( mTouchFlg ) {
            // A vertical drag turns the pen about world X, and a horizontal drag turns it about
            // world Y. The horizontal delta is negated so the model follows the finger sideways.
            CalcManager.mCalcVector3.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
            CalcManager.mCalcVector3.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
            CalcManager.mCalcVector3.z = 0;

            PenPos.transform.Rotate( CalcManager.mCalcVector3 ,Space.World );
        }
    }

    public void Open()
    {
        backFrame.transform.localPosition = new Vector3( 0 ,0 ,0 );
        backFrame.transform.localScale = new Vector3( 0 ,0 ,1 );
        // Scaling and a 720° turn both take 0.3 s, so the frame spins twice while growing. The
        // sound is delayed by the same 0.3 s so it lands when the animation finishes.
        iTween.ScaleTo( backFrame ,iTween.Hash( "x" ,1 ,"y" ,1 ,"islocal" ,true ,"time" ,0.3f ,"easetype" ,iTween.EaseType.linear ) );
        iTween.RotateAdd( backFrame ,iTween.Hash( "z" ,720 ,"islocal" ,true ,"time" ,0.3f ,"easetype" ,iTween.EaseType.linear ) );

        Invoke( "DelaySePlay" ,0.3f );
    }

    private void DelaySePlay () {
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_RESULT ,false );
    }

    public void Close()
    {
        iTween.MoveTo( backFrame ,iTween.Hash( "y" ,1200 ,"time" ,1 ,"islocal" ,true ,"easetype" ,iTween.EaseType.linear ) );
    }

    public void PopPen(GameObject obj ,int _index ,GameSaveData.RACKET_COLOR_TYPE _color ) {
        // The color mark is hidden only for the enum's default value.
        if( _color == default( GameSaveData.RACKET_COLOR_TYPE ) ) {
            colorMark.SetActive( false );
        }
        else {
            colorMark.SetActive( true );
        }
        PenPos.transform.localRotation = default( Quaternion );

        CalcManager.mCalcVector3.x = 40f;
        CalcManager.mCalcVector3.y = 240f;
        CalcManager.mCalcVector3.z = 20f;

        createEraser = Instantiate( obj ,PenPos.transform.position ,default( Quaternion ) ,PenPos.transform );
        // Removing the Rigidbody keeps the display copy from falling under physics.
        Destroy( createEraser.GetComponent<Rigidbody>() );
        createEraser.transform.localPosition = Vector3.zero;
        createEraser.transform.eulerAngles = new Vector3( -20 ,-150 ,40 );
        createEraser.transform.localScale = Vector3.one * 350;
        // Layer 13 is set on the root and on each child returned by GetChildren.
        createEraser.gameObject.layer = 13;
        foreach( GameObject n in createEraser.GetChildren( false ) ) {
            n.gameObject.layer = 13;
        }

        // Name and comment come from GachaSetting.EraserTable at _index, which must be a valid
        // index into that table.
        comment.text = GachaSetting.EraserTable[_index].comment;
        name.text = GachaSetting.EraserTable[_index].name;
    }

    /// <summary>
    /// Clearing the field also stops Update from rotating the pen.
    /// </summary>
    public void DeleteEraser() {
        Destroy( createEraser );
        createEraser = null;
    }

    public void ShowEffect () {
        PopEffect.SetActive( true );
    }

    public void HideEffect () {
        PopEffect.SetActive( false );
    }
}
