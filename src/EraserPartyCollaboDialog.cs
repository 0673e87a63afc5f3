/*
 * Shows a modal dialog that scales in over a background fading to FADE_ALPHA as soon as the object
 * starts, and scales out again on the return button or the back key. Open pushes LayerEnd onto
 * SceneManager's layer-close stack and CloseComplete pops it. Every button handler first checks
 * that this callback is on top, so clicks are ignored while another layer covers the dialog.
 * isDialogAnimation is cleared by the tween end callbacks, and it keeps a close from starting
 * mid-tween.
 */
using UnityEngine;

public class EraserPartyCollaboDialog : MonoBehaviour {
  [SerializeField]
  [Header("ヘルプ開閉時間")]
  private float OPEN_TIME = 0.5f;
  [SerializeField]
  [Header("背景フェードAlpha値")]
  private float  FADE_ALPHA = 0.5f;
  [SerializeField]
  [Header("背景")]
  private tk2dSpriteController backGround;
  [SerializeField]
  [Header("ダイアログ")]
  private GameObject dialog;
  private Color colorTemp;
  private bool isDialogAnimation;

  [SerializeField]
  [Header("ライト")]
  private GameObject directionalLight;

  // Use this for initialization
  void Start () {
    Open();
  }

  void LayerEnd( SceneManager.LayerCloseType _closeType ) {
    ClickReturnButton();
  }

  void OpenLayer() {
    // レイヤーが閉じるときに呼ばれる関数に登録
    SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( LayerEnd );
  }

  /// <summary>
  /// Delegate equality compares target and method, so only this instance's own LayerEnd matches. An
  /// empty stack gives null and thus false.
  /// </summary>
  bool IsActive() {
    // レイヤーが閉じるときに呼ばれる関数が自身の関数か
    return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == new SceneManager.LayerClose( LayerEnd );
  }

  public void Open() {
    // Leaving early when already open keeps a second LayerEnd from being pushed onto the stack.
    if( IsOpen() ) {
      return;
    }
    OpenLayer();
    isDialogAnimation = true;
    iTween.Stop( backGround.gameObject );
    colorTemp = backGround.SpriteColor;
    colorTemp.a = FADE_ALPHA;
    backGround.gameObject.SetActive( true );
    // With the default OPEN_TIME of 0.5, the fade takes 0.25 s while the scale tween below takes
    // the full 0.5 s.
    iTween.ColorTo( backGround.gameObject, iTween.Hash(
      iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
      iTween.PARAM_LIST.COLOR, colorTemp,
      iTween.PARAM_LIST.TIME, OPEN_TIME * 0.5f
    ) );
    iTween.Stop( dialog );
    dialog.transform.SetLocalScale( 0, 0, 1 );
    dialog.SetActive(true);
    // iTween calls OpenComplete by name when scaling ends, so renaming that method leaves
    // isDialogAnimation stuck at true.
    iTween.ScaleTo( dialog, iTween.Hash(
      iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
      iTween.PARAM_LIST.X, 1f,
      iTween.PARAM_LIST.Y, 1f,
      iTween.PARAM_LIST.TIME, OPEN_TIME,
      iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack,
      iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
      iTween.PARAM_LIST.CALL_END_METHOD, "OpenComplete"
    ) );
    if( directionalLight != null ) {
      directionalLight.SetActive( true );
    }
  }

  public void OpenComplete() {
    isDialogAnimation = false;
    Debug.Log( "OpenComplete" );
  }

  public void ClickReturnButton() {
    if( !IsActive() ) {
      return;
    }
    if( !IsOpen() || isDialogAnimation ) {
      return;
    }

    Close();
  }

  public void Close() {
    isDialogAnimation = true;
    iTween.Stop( backGround.gameObject );
    colorTemp = backGround.SpriteColor;
    colorTemp.a = 0;
    iTween.ColorTo( backGround.gameObject, iTween.Hash(
      iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
      iTween.PARAM_LIST.COLOR, colorTemp,
      iTween.PARAM_LIST.TIME, OPEN_TIME
    ) );
    iTween.Stop( dialog );
    dialog.transform.SetLocalScale( 1, 1, 1 );
    iTween.ScaleTo( dialog, iTween.Hash(
      iTween.PARAM_LIST.IGNORE_TIME_SCLAE, true,
      iTween.PARAM_LIST.X, 0f,
      iTween.PARAM_LIST.Y, 0f,
      iTween.PARAM_LIST.TIME, OPEN_TIME,
      iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInBack,
      iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject,
      iTween.PARAM_LIST.CALL_END_METHOD, "CloseComplete"
    ) );
  }

  /// <summary>
  /// Reached by name from the close tween. IsOpen stays true until the background is deactivated
  /// here. The SceneManager call removes the top layer entry, which is expected to be this dialog's
  /// LayerEnd.
  /// </summary>
  void CloseComplete() {
    backGround.gameObject.SetActive( false );
    isDialogAnimation = false;
    if( directionalLight != null ) {
      directionalLight.SetActive( false );
    }
    // レイヤー閉じるコールバック削除
    SingletonCustom<SceneManager>.Instance.CloseComplete();
  }

  /// <summary>
  /// The open state lives only in the background's active flag.
  /// </summary>
  public bool IsOpen() {
    return backGround.gameObject.activeSelf;
  }

  public void ClickDLEraserParty() {
    if( !IsActive() ) {
      return;
    }
    if( Define.IsEnglishLanguage() ) {
      Application.OpenURL("market://details?id=com.example.eraserparty&hl=en");
    } else {
      Application.OpenURL("market://details?id=com.example.eraserparty&hl=jp");
    }
  }

  public void ClickDLDodgeBall() {
    if( !IsActive() ) {
      return;
    }
    Application.OpenURL(SingletonCustom<HouseAdManager>.Instance.GetAppUrl( HouseAdManager.HouseAdType.DODGEBALL_ON_DESK));
  }
}
