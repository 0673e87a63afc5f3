/*
 * Switches screens by keeping one instantiated root object per SceneType, parented under this
 * object and toggled active. Each root is loaded from Resources by the name at the same index of
 * LOAD_SCENE_NAME. NextScene records the target and starts a LoadingManager fade. DestroyScene
 * hides the current root, or destroys it for ONLINE_BATTLE, CHALLENGE and TUTORIAL. LoadScene
 * closes overlays, ads and characters, advances the scene fields and activates or instantiates the
 * target. A stack of LayerClose callbacks gives the back key to the last one added, and LoadScene
 * clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//===============シーン管理クラス=================
//	概要：画面遷移を行う
//         既存シーンのSetActiveを切り替えることで遷移を行う
//=================================================
public class SceneManager : SingletonCustom<SceneManager> {
  // レイヤー閉じるとき
  public delegate void LayerClose(LayerCloseType _closeType);
  // レイヤー閉じるとき
  public enum LayerCloseType {
    // 通常
    NORMAL,
    // シーン遷移
    CHANGE_SCENE,
    // バックキー
    BACK_KEY,
  }
  // シーンタイプ
  public enum SceneType : int {
    /// <summary>
    /// Values double as indices into mSceneObject, mSceneObjectPref and LOAD_SCENE_NAME, so a new
    /// scene needs its name at the same position. MAX (17) sizes the arrays.
    /// </summary>
    TITLE = 0,
    AREA_SELECT,
    CHALLENGE_SELECT,
    RACKET_SELECT,
    MULTI_MENU,
    DOUBLES_TYPE_SELECT,
    DESK_SELECT,
    CLUB_SELECT,
    MAIN_GAME,
    CHALLENGE,
    ONLINE_BATTLE,
    GACHA,
    TUTORIAL,
    SCHOOL_SERIES,
    EVENT_SELECT,
    TOURNAMENT,
    MINI_GAME,
    MAX,
  }

  //ロード時の音楽管理クラス
  public LoadingManager mLoadingManager;
  //前回のシーン
  SceneType mPrevScene;
  //現在のシーン
  SceneType mNowScene;
  //次のシーン
  SceneType mNextScene;
  //各シーンのゲームオブジェクト
  GameObject[] mSceneObject;
  //各シーンのプレファブ
  GameObject[] mSceneObjectPref;
  //開始シーンのenum
  [SerializeField][Header("開始シーン")]
  SceneType START_SCENE;
  //ロードシーンの名前
  string[] LOAD_SCENE_NAME = new string[17]{
     "Scene_Title",
     "Scene_AreaSelect",
     "Scene_ChallengeSelect",
     "Scene_RacketSelect",
     "Scene_MultiMenu",
     "Scene_DoublesTypeSelect",
     "Scene_DeskSelect",
     "Scene_ClubSelect",
     "Scene_MainGame",
     "Scene_Challenge",
     "Scene_OnlineBattle",
     "Scene_Gacha",
     "Scene_Tutorial",
     "Scene_SchoolSeries",
     "Scene_EventSelect",
     "Scene_Tournament",
     "Scene_MiniGame"
  };
  // 現在のシーンが持つレイヤークローズの処理リスト
  private List<LayerClose> mLayerCloseList = new List<LayerClose>();

  void Awake() {
  }

  /// <summary>
  /// The serialized START_SCENE is overwritten with TITLE, so the first NextScene targets the
  /// title. Since mSceneObject is still empty, that fade gets the 0.5 argument.
  /// </summary>
  void Start() {
    START_SCENE = SceneType.TITLE;

    mLoadingManager.gameObject.SetActive( true );

    mSceneObject = new GameObject[(int)SceneType.MAX];
    mSceneObjectPref = new GameObject[(int)SceneType.MAX];
    mPrevScene = mNowScene = mNextScene = START_SCENE;

    NextScene(mNextScene, LoadingManager.FADE_TYPE.IN_INIT);

    Application.targetFrameRate = 60;
    // Turns off Unity's default logger, so Debug.Log calls elsewhere print nothing.
    Debug.logger.logEnabled = false;
  }

  // Update is called once per frame
  void Update() {

    // キーが押されるとき
    if( Input.GetKeyDown( KeyCode.Escape ) ) {
      SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f );

      // Only the most recently added callback receives the back key. The sound plays even when no
      // layer is registered.
      if( mLayerCloseList.Count > 0 ) {
        mLayerCloseList[ mLayerCloseList.Count - 1 ](LayerCloseType.BACK_KEY);
      }
      return;
    }
  }

  //-------------------------------
  //次のシーンへ移行する関数
  //引数：_scene    移行するシーン
  //　　：_type      シーン移行タイプ
  //　　：_NonLoadingScene  ロード画面が入らないシーンがあると入れる
  public void NextScene(SceneType _scene, LoadingManager.FADE_TYPE _type = LoadingManager.FADE_TYPE.OUT, bool _NonLoadingScene = false, float _loadingDelay = 0.0f) {
    // フェイド中は関数を処理しない
    if( mLoadingManager.GetFadeFlg() ) {
      // A request made during a fade is dropped, so mNextScene keeps the earlier target.
      return;
    }
    mNextScene = _scene;
    // A root that already exists, or the caller's flag, passes 0 as the third STATE_FADE argument
    // instead of 0.5.
    if( mSceneObject[(int)_scene] || _NonLoadingScene ) {
      mLoadingManager.STATE_FADE(_type, true, 0.0f, _loadingDelay);
    }
    else {
      mLoadingManager.STATE_FADE(_type, true, 0.5f, _loadingDelay);
    }
    StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.GAME );
  }
  //-------------------------------
  //移行前にシーンを消す関数
  //引数：なし
  //戻り値：なし
  public void DestroyScene(SceneType _scene = SceneType.MAX) {

    if( mSceneObject[(int)mNowScene] != null ) {
      // These three scenes are destroyed and their assets unloaded. The others are only
      // deactivated and reused on the next visit.
      if (mNowScene == SceneType.ONLINE_BATTLE || mNowScene == SceneType.CHALLENGE || mNowScene == SceneType.TUTORIAL)
      {
        Destroy( mSceneObject[(int)mNowScene] );
        mSceneObject[(int)mNowScene] = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
      }
      else
      {
        mSceneObject[(int)mNowScene].SetActive( false );
      }
    }
  }

  //-------------------------------
  //移行だけ行う関数
  //引数：なし
  //戻り値：なし
  public void LoadScene(SceneType _scene = SceneType.MAX) {

    if (_scene == SceneType.MAX)
    {
      // MAX, the default, means the scene chosen by the last NextScene.
      _scene = mNextScene;
    }

    // ヘルプ、ダイアログ、演出を閉じる
    SingletonCustom<Scene_Help>.Instance.CloseHelp(LayerCloseType.CHANGE_SCENE);
    SingletonCustom<DM>.Instance.DialogClose( LayerCloseType.CHANGE_SCENE );
    SingletonCustom<PointGetProduction>.Instance.ResetProduction();
    // レイヤー関連のコールバックを破棄する
    mLayerCloseList.Clear();

    // ハウス広告を無くす
    AdManager.Instance.ShowBanner( AdManager.BANNER_POS.TOP, false );
    AdManager.Instance.RequestNativeAd( 0 );
    AdManager.Instance.ShowNativeAd( 0, false, true );
    AdManager.Instance.ShowNativeAd( 1, false, true );
    AdManager.Instance.ShowNativeAd( 2, false, true );

    // キャラクターを閉じる
    SingletonCustom<CharacterManager>.Instance.Hide();
    SingletonCustom<CharacterManager>.Instance.HideWord();

    // Prev and now advance to mNextScene even when an explicit _scene is passed.
    mPrevScene = mNowScene;
    mNowScene = mNextScene;

    // 重力を戻す
    Physics.gravity = GameDataParams.BASE_GRAVITY;

    SingletonCustom<AudioManager>.Instance.SeStop( AudioManager.SE_INDEX.MAX_NUM );

    // A cached root is simply reactivated. Otherwise the prefab is loaded once and instantiated
    // under this object.
    if( mSceneObject[(int)_scene] != null ) {
      mSceneObject[(int)_scene].SetActive( true );
    }
    else {
      // プレファブの保存
      if( mSceneObjectPref[(int)_scene] == null ) {
        mSceneObjectPref[(int)_scene] = (GameObject)Resources.Load( LOAD_SCENE_NAME[(int)_scene] );
      }
      // インスタンス
      mSceneObject[(int)_scene] = Instantiate( mSceneObjectPref[(int)_scene], this.transform.position, Quaternion.identity, this.transform ) as GameObject;

      // オンラインバトル以外ならメモリ解放
      if (mNowScene != SceneType.ONLINE_BATTLE &&
          mNowScene != SceneType.CHALLENGE &&
          mNowScene != SceneType.TUTORIAL &&
          mSceneObjectPref[(int)_scene] != null)
      {
        // The prefab reference is kept only when the new scene is one of the three that
        // DestroyScene destroys, so those can be instantiated again without another
        // Resources.Load.
        mSceneObjectPref[(int)_scene] = null;

        Resources.UnloadUnusedAssets();
        GC.Collect();
      }
    }
  }

  //-------------------------------
  //今、移行中かどうかを確認する関数
  //引数：なし
  //戻り値：移行中どうか  true：移行中　false：未移行
  public bool GetFadeFlg() {
    return mLoadingManager.GetFadeFlg();
  }

  //-------------------------------
  //選択したシーンが今いるシーンかどうかを確認する関数
  //引数：確認するシーン
  //戻り値：
  public bool CheckNowScene( SceneType _scene ) {
    return mNowScene == _scene;
  }

  //-------------------------------
  //選択したシーンが前回移行したシーンかどうかを確認する関数
  //引数：確認するシーン
  //戻り値：
  public bool CheckPrevScene( SceneType _scene ) {
    return mPrevScene == _scene;
  }

  //-------------------------------
  //選択したシーンが次に移行するシーンかどうかを確認する関数
  //引数：確認するシーン
  //戻り値：
  public bool CheckNextScene( SceneType _scene ) {
    return mNextScene == _scene;
  }

  //-------------------------------
  //現在のシーンを確認する関数
  //引数：なし
  //戻り値：現在のシーン
  public SceneType GetNowScene() {
    return mNowScene;
  }

  //-------------------------------
  //前回移行したシーンを確認する関数
  //引数：なし
  //戻り値：前回のシーン
  public SceneType GetPrevScene() {
    return mPrevScene;
  }

  //-------------------------------
  //次回移行するシーンを確認する関数
  //引数：なし
  //戻り値：次のシーン
  public SceneType GetNextScene() {
    return mNextScene;
  }

  // レイヤーのクローズ処理リストを削除
  public void CloseComplete() {
    // Pops the top layer callback. On an empty list, RemoveAt(-1) throws
    // ArgumentOutOfRangeException, so each call must pair with an earlier AddNowLayerCloseCallBack
    // in the same scene.
    mLayerCloseList.RemoveAt( mLayerCloseList.Count - 1 );
  }

  // 現在レイヤーが持つ処理リストに追加
  public void AddNowLayerCloseCallBack( LayerClose _callBack ) {
    mLayerCloseList.Add( _callBack );
  }

  // 現在のレイヤーのコールバック取得
  public LayerClose GetNowLayerCloseCallBack() {
    // Returns null when no layer is registered, and such callers then compare a delegate against
    // null.
    if( mLayerCloseList.Count == 0 ) {
      return null;
    }
    return mLayerCloseList[mLayerCloseList.Count - 1];
  }
}
