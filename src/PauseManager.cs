/*
 * Runs the pause screen. OpenPause fills in a single-player layout (scores and a centred area
 * count) or a versus/tournament layout (scores plus a game/set board), depending on the selected
 * mode. It then registers LayerEnd as the current layer's close callback, sets the game pause
 * flag, shows a bottom ad rectangle and turns on the root object. ClosePause undoes all of that
 * and is reached from LayerEnd, the close button, and every path that leaves the screen. IsActive
 * checks the registered callback so that buttons do nothing unless this pause is the top layer.
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using TMPro;

/// <summary>
/// ポーズ画面を制御するクラス
/// </summary>
public class PauseManager : SingletonCustom<PauseManager> {
	[Header("サウンドマネージャー")]
	[SerializeField]
	SoundManager	soundManager;

	[Header("一人用ポーズレイアウト")]
	[SerializeField]
	GameObject		singleAnchor;

	[Header("エリア情報アンカー")]
	[SerializeField]
	Transform		areaDataAnchor;

	[Header("エリア文字")]
	[SerializeField]
	TextMeshPro		areaText;

	/// <summary>
	/// Fixed widths of the area label and of the gap after it; they are not measured at runtime.
	/// Only the number's width is measured, in OpenPause.
	/// </summary>
	float			areaTextWidth		= 109.91f;
	float			areaTextSpaceWidth	= 8.2709f;

	[Header("エリア数テキスト")]
	[SerializeField]
	TextMeshPro		areaNumText;

	[Header("対戦用ポーズレイアウト")]
	[SerializeField]
	GameObject		multiAnchor;

	[Header("ポーズ表示ルート")]
	[SerializeField]
	GameObject		rootPause;

	[Header("中断ボタン")]
	[SerializeField]
	public tk2dSlicedSprite	suspendButton;
	[Header("中断ボタンテキスト画像")]
	[SerializeField]
	public TextMeshPro		suspendFont;

	[Header("一人用スコア表示")]
	[SerializeField]
	public ScoreSprite[]	arraySinglePoint;

	[Header("対戦用スコア表示")]
	[SerializeField]
	public ScoreSprite[]	arrayMultiPoint;

	[Header("ゲーム、セット表示")]
	[SerializeField]
	GameSetBoard			gameSetBoard;


	/// <summary>
	/// レイヤー監視によるクローズが行われた
	/// </summary>
	/// <param name="_closeType">クローズの種別</param>
	void LayerEnd( SceneManager.LayerCloseType _closeType ) {
		// Sends a close started by the layer manager through the same teardown as the close
		// button.
		ClosePause();
	}

	/// <summary>
	/// ポーズを開いた際の共通処理
	/// </summary>
	void OpenLayer() {
		// レイヤー管理に登録
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack( this.LayerEnd );
	}

	/// <summary>
	/// レイヤー管理によって、ポーズが開いているかどうかを判定
	/// </summary>
	/// <returns>ポーズが開いていたらtrue</returns>
	bool IsActive() {
		// Delegates compare equal when both target and method match, so a new LayerEnd delegate
		// equals the stored one only while this instance's callback belongs to the current layer.
		// A layer opened on top makes this false.
		return (System.Delegate)SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == (System.Delegate)new SceneManager.LayerClose( this.LayerEnd );
	}

	/// <summary>
	/// ポーズを開く
	/// </summary>
	public void OpenPause() {
		// Hidden first so a board left over from an earlier versus pause does not show in single
		// mode; the versus branch shows it again.
		gameSetBoard.Show( false );

		SceneManager.SceneType	eNowScene	= SingletonCustom<SceneManager>.Instance.GetNowScene();
		if( eNowScene == SceneManager.SceneType.MAIN_GAME ) {
			// Returning here also skips OpenLayer, the pause flag and the ad, so nothing is left
			// to close.
			if( SingletonCustom<MainGameManager>.Instance.IsWait ) {
				// ウエイト中なら開かない
				return;
			}
			MainGameManager.DeuceData	cDeuceData		= CAC.MGM.GetDeuceData();

			// Any other mode leaves both anchors as they were.
			switch( GameSaveData.GetSelectMainGameMode() ) {
			case GameSaveData.MainGameMode.SINGLE:
				// Only greys the button out; ClickInterruptionButton checks the timing again
				// because the button stays clickable.
				suspendButton.color		= SingletonCustom<MainGameManager>.Instance.IsSuspendTiming() ? Color.white : Color.gray;
				suspendFont.color		= SingletonCustom<MainGameManager>.Instance.IsSuspendTiming() ? Color.white : Color.gray;
				singleAnchor.SetActive( true );
				multiAnchor.SetActive( false );
				// ArrayPoint is indexed by the sprite count, so it must have at least as many
				// entries as arraySinglePoint.
				for( int i=0; i<arraySinglePoint.Length; i++ ) {
					arraySinglePoint[i].Set( i, CAC.MGM.ArrayPoint[i], cDeuceData );
				}
				areaNumText.text	= CAC.MGM.SingleAreaNum.ToString();

				// 中央に表示させるための処理
				areaDataAnchor.SetPositionX( areaText.transform.position.x - areaTextWidth * 0.5f );
				areaText.	transform.parent	= areaDataAnchor;
				areaNumText.transform.parent	= areaDataAnchor;
				areaDataAnchor.SetLocalPositionX( -(areaTextWidth + areaTextSpaceWidth + areaNumText.preferredWidth) * 0.5f );
				areaText.	transform.parent	= areaDataAnchor.parent;
				areaNumText.transform.parent	= areaDataAnchor.parent;
				break;
			case GameSaveData.MainGameMode.MULTI:
			case GameSaveData.MainGameMode.TOURNAMENT:
				singleAnchor.SetActive( false );
				multiAnchor.SetActive( true );
				for( int i=0; i<arrayMultiPoint.Length; i++ ) {
					arrayMultiPoint[i].Set( i, CAC.MGM.ArrayPoint[i], cDeuceData );
				}

				gameSetBoard.		Reset();
				gameSetBoard.		SettingGameAndSetData();
				gameSetBoard.		Show( true );
				break;
			}
		}

		// レイヤー管理に登録
		OpenLayer();
		// Set only after the layer is registered, so a pause that opens always has a close path
		// that clears the flag.
		StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.GAME );

		// AdMob表示
		AdManager.Instance.ShowAdMobRectangle( AdPosition.Bottom );

		// The root is activated last, after the layouts and the board are ready.
		rootPause.SetActive( true );
	}

	/// <summary>
	/// サウンド設定ボタンが押された
	/// </summary>
	public void ClickSoundButton() {
		// Ignores presses that come while the pause is not the top layer.
		if( IsActive() == false ) {
			// ポーズが開いていない（おそらく、演出中などにボタンが押された）
			return;
		}
		// サウンド設定を開く
		soundManager.ClickConfigBtn();

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ヘルプボタン
	/// </summary>
	public void ClickHelpButton() {
		// The ad is hidden before the help opens; the pause itself stays open.
		AdManager.Instance.HideAdMobRectangle( AdPosition.Bottom, true );
		// Help表示
		SingletonCustom<Scene_Help>.Instance.ShowHelp();

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// 閉じるボタンが押された
	/// </summary>
	public void ClickCloseButton() {
		ClosePause();

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// Shared teardown. CloseComplete removes the layer that OpenLayer registered, and the pause
	/// flag goes back to NONE.
	/// </summary>
	public void ClosePause() {
		// AdMob終了
		AdManager.Instance.HideAdMobRectangle( AdPosition.Bottom, false );

		rootPause.SetActive( false );

		// レイヤー管理から取り除く
		SingletonCustom<SceneManager>.Instance.CloseComplete();

		StateBaseClass.SetPauseFlg( StateBaseClass.PAUSE_LEVEL.NONE );
	}

	/// <summary>
	/// タイトルボタンが押された
	/// </summary>
	public void ClickTitleButton() {
		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );

		// The tournament text warns that returning counts as retiring from the match.
		string		_strDialoge	= "現在のゲームを終了して" + System.Environment.NewLine + "タイトルに戻ります";
		if( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT ) ) {
			_strDialoge	= "このままタイトルへ戻ると" + System.Environment.NewLine + "試合を棄権することになり" + System.Environment.NewLine + "ます。よろしいでしょうか?";
		}
		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT,		_strDialoge,
			DM.PARAM_LIST.SHOW_BACK_FADE,	true,
			DM.PARAM_LIST.DIALOG_SIZE_H,	380f,
			DM.PARAM_LIST.DIALOG_SIZE_W,	630f,
			DM.PARAM_LIST.POS_Y_L,			215f,

			DM.PARAM_LIST.CALL_BACK,
				DM.List(
					new System.Action(() => {
						// The first action belongs to the first button label, "はい". The second,
						// empty action belongs to "いいえ" and only closes the dialog.
						ClosePause();
						//試合を棄権した場合は棄権試合記録関数をコールする
						if(GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT)==true)
						{
							// A tournament is recorded as retired; any other mode resets the video
							// continue value to 0.
							GameSaveData.TournamentRetire(-1,-1,GameSaveData.TournamentType.MAX,true,true);
						}
						else
						{
							GameSaveData.SetVideoContinue( 0 );
						}
						SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT );
					}),
					new System.Action(() => {
					})
				),
			DM.PARAM_LIST.BUTTON_TEXT,
				DM.List(
					"はい",
					"いいえ"
				)
		);
	}

	/// <summary>
	/// 中断ボタンが押された
	/// </summary>
	public void ClickInterruptionButton() {
		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );


		// Rechecked here because the greyed button still takes clicks.
		if(SingletonCustom<MainGameManager>.Instance.IsSuspendTiming()==true){

		string		_strDialoge	= "ゲームを中断して" + System.Environment.NewLine + "タイトルに戻ります";


		SingletonCustom<DM>.Instance.OpenDialog(
			DM.PARAM_LIST.DIALOG_TEXT,		_strDialoge,
			DM.PARAM_LIST.SHOW_BACK_FADE,	true,
			DM.PARAM_LIST.DIALOG_SIZE_H,	380f,
			DM.PARAM_LIST.DIALOG_SIZE_W,	600f,
			DM.PARAM_LIST.POS_Y_L,			215f,

			DM.PARAM_LIST.CALL_BACK,
				DM.List(
					new System.Action(() => {
						//サスペンドは中断時に
						SingletonCustom<MainGameManager>.Instance.CreateSuspendData();
						// Suspend data is created before the pause closes and the scene changes.
						ClosePause();
						SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT );
					}),
					new System.Action(() => {
					})
				),
			DM.PARAM_LIST.BUTTON_TEXT,
				DM.List(
					"はい",
					"いいえ"
				)
		);
		}else{
			// When suspending is not possible, a dialog with one button that does nothing opens
			// instead.
			string		_strDialoge	= "今は中断できません";
			SingletonCustom<DM>.Instance.OpenDialog(
				DM.PARAM_LIST.DIALOG_TEXT,		_strDialoge,
				DM.PARAM_LIST.SHOW_BACK_FADE,	true,
				DM.PARAM_LIST.DIALOG_SIZE_H,	300f,
				DM.PARAM_LIST.DIALOG_SIZE_W,	600f,
				DM.PARAM_LIST.POS_Y_L,			215f,

				DM.PARAM_LIST.CALL_BACK,
				DM.List(
					new System.Action(() => {
					})
				),
				DM.PARAM_LIST.BUTTON_TEXT,
				DM.List(
					"とじる"
				)
			);
		}
				
	}

	/// <summary>
	/// リトライボタンが押された
	/// </summary>
	public void ClickRetryButton() {
		// The pause is closed before the scene change so that the flag and the layer are cleared.
		ClosePause();

		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.CHALLENGE, LoadingManager.FADE_TYPE.OUT );

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}


	/// <summary>
	/// チャレンジ一覧を開く
	/// </summary>
	public void ClickChallengeButton () {
		ClosePause();

		SingletonCustom<SceneManager>.Instance.NextScene( SceneManager.SceneType.CHALLENGE_SELECT, LoadingManager.FADE_TYPE.OUT );

		// SE再生
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// ポーズ画面で応援キャラを男の子に
	/// </summary>
	public void ClickSupporterMaleButton () {
		// Changes the selected character directly, with no check that the pause is open.
		GameSaveData.SetSelectCharacter( GameSaveData.CharacterType.BOY, true );
	}

	/// <summary>
	/// ポーズ画面で応援キャラを女の子に
	/// </summary>
	public void ClickSupporterFemaleButton () {
		GameSaveData.SetSelectCharacter( GameSaveData.CharacterType.GIRL, true );
	}

	/// <summary>
	///ポーズ画面で応援キャラをランダムに
	/// </summary>
	public void ClickSupporterRandomButton () {
		GameSaveData.SetSelectCharacter( GameSaveData.CharacterType.RANDOM, true );
	}
}
