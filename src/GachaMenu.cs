/*
 * Runs the gacha menu panel. It keeps the owned-point text refreshed about once a second, animates
 * the panel in and out, and offers ways to gain points. ClickPlayMove asks through DM before
 * PlayVideoAd stops the BGM and shows an ad through AdManager. CompleteVideoAd then credits 100
 * points and restarts the gacha BGM when sound is on. PlayPointNone opens a dialog whose callback
 * is ClickPoingGet, which opens PointGetManager's dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaMenu : MonoBehaviour {

    [SerializeField]
    private Scene_Gacha sceneGacha = null;

    [SerializeField]
    private GameObject  active = null;

    [SerializeField]
    private GameObject  frame = null;

    [SerializeField]
    private GameObject  pointObj = null;

    [SerializeField]
    [Header( "所持ポイントテキスト" )]
    private TextMesh    textHavePoint;                   

    [SerializeField]
    private tk2dSprite  getPointBt;

    private float       intervalTime;


    void Start () {
        textHavePoint.text = GameSaveData.GetHavePoint() + "P";
		
        getPointBt.SetSprite( "pointget_2" );
    }

	void Update () {
        // Counting Time.deltaTime means a time scale of 0 stops the refresh. Resetting to 0 rather
        // than subtracting drops the overshoot, so each tick lands slightly past 1 s.
        intervalTime += Time.deltaTime;
        if( intervalTime >= 1f ) {
            textHavePoint.text = GameSaveData.GetHavePoint() + "P";
			
            CheckCanPlayVideoAds();
            intervalTime = 0f;
        }
    }

    private void CheckCanPlayVideoAds() {           
        
    }

    public void Show() {
        StartCoroutine( "_Show" );
    }

    private IEnumerator _Show () {
        // A second Show while the panel is already active does nothing, so the animation is not
        // replayed.
        if( active.activeSelf ) {
            yield break;
        }
		
        active.SetActive( true );
		
        // The frame is collapsed and pointObj moved to x 800 as the start pose. After 0.3 s the
        // frame opens over 0.2 s, and 0.1 s later pointObj slides to x 0.
        frame.transform.SetLocalScaleY( 0 );
        pointObj.transform.SetLocalPositionX( 800 );
		
        yield return new WaitForSeconds( 0.3f );
		
        iTween.ScaleTo( frame ,iTween.Hash( "y" ,1 ,"time" ,0.2f ,"islocal" ,true ,"easetype" ,iTween.EaseType.linear ) );
        yield return new WaitForSeconds( 0.1f );
		
        iTween.MoveTo( pointObj ,iTween.Hash( "x" ,0 ,"time" ,0.2f ,"islocal" ,true ,"easetype" ,iTween.EaseType.easeOutQuad ) );
    }

    public void Hide() {
        StartCoroutine( "_Hide" );
    }

    private IEnumerator _Hide () {
        if( !active.activeSelf ) {
            yield return null;
        }
		
        active.SetActive( false );
        yield return new WaitForSeconds( 0.1f );
    }

    public void ClickDebugPoint () {
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
        // Adds a fixed 500 points. The label catches up at the next one-second refresh.
        GameSaveData.AddHavePoint( 500 );
    }

    public void ClickPlayMove () {
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
        
        // Without an available ad, the button only plays its click sound.
        if( AdManager.Instance.IsCanPlayVideoAds() ) {
            // PlayVideoAd is passed as the first callback entry and null as the second.
            SingletonCustom<DM>.Instance.OpenDialog(
                DM.PARAM_LIST.DIALOG_TEXT , "動画を見て" + 100 + "Pを" + System.Environment.NewLine + "獲得しますか？" ,
				
                DM.PARAM_LIST.SHOW_BACK_FADE ,true ,
				
                DM.PARAM_LIST.DIALOG_SIZE_H ,380f, DM.PARAM_LIST.DIALOG_SIZE_W ,600f,
                
                DM.PARAM_LIST.CALL_BACK ,DM.List<System.Action>( PlayVideoAd ,null )
            );
        }
    }

    public void PlayPointNone () {
        // Uses the same dialog pattern, with ClickPoingGet as the first callback.
        SingletonCustom<DM>.Instance.OpenDialog(
            DM.PARAM_LIST.DIALOG_TEXT ,"ポイントが足りません" + System.Environment.NewLine + "無料でポイントを" + System.Environment.NewLine + "獲得しますか？" ,
            DM.PARAM_LIST.SHOW_BACK_FADE ,true ,
            DM.PARAM_LIST.DIALOG_SIZE_H ,420f,DM.PARAM_LIST.DIALOG_SIZE_W ,600f,
            DM.PARAM_LIST.CALL_BACK ,DM.List<System.Action>( ClickPoingGet ,null )
        );
    }

    private void OpenPointGetDialog ( bool _success ) {
        if( _success ) {
            // Unlike CompleteVideoAd, this path adds no points itself; it only starts the
            // production with GameDataParams.VIDEO_AD_POINT.
            SingletonCustom<PointGetProduction>.Instance.Start( GameDataParams.VIDEO_AD_POINT );
        }

        if( SingletonCustom<AudioManager>.Instance.IsSound() ) {
            SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.GACHA ,true ,0f ,GameDataParams.BGM_VOLUME );
        }
    }

    public void ClickPoingGet () {
        // Ignored during a scene fade or while the gacha scene reports itself inactive.
        if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
            return;
        }
        if( !sceneGacha.IsActive() ) {
            return;
        }

        SingletonCustom<PointGetManager>.Instance.OpenDialog();

        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
    }

    private void PlayVideoAd() {
        // The gacha BGM is stopped before the ad and restarted in CompleteVideoAd.
        SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM ,true );

        AdManager.Instance.PlayVideoAds(new AdManager.CompleteVideoAdCallBack( CompleteVideoAd ) ,false);
    }

    private void CompleteVideoAd( bool _success ) {
        if (_success ) {
            GameSaveData.AddHavePoint( 100 );
            
            // Refreshing here shows the new total immediately, instead of waiting up to a second
            // for Update.
            textHavePoint.text = GameSaveData.GetHavePoint() + "P";

            SingletonCustom<PointGetProduction>.Instance.Start( 100 ,false );
        }
        
        // The BGM resumes whether or not the ad succeeded, as long as sound is enabled.
        if( SingletonCustom<AudioManager>.Instance.IsSound() ) {
            SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.GACHA ,true ,0f ,GameDataParams.BGM_VOLUME );
        }
    }
}
