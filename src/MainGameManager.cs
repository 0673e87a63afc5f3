/*
 * Runs a two-sided rally match: it sets up the court for the selected mode, keeps point, game and
 * set counters per racket, decides when a game, set and match end, and shows the rule effects for
 * net, fault, let, out and serve miss. StartSettings runs at match start; in single play it may
 * restore state from a comma-separated suspend string written by CreateSuspendData, or from an
 * area stored after a video retry. It then picks a desk, builds field and rackets, and hands off
 * to one of the mode-specific area setters, which release IsWait after a delay. Rule handlers show
 * an effect and, in its callback, either reschedule the serve or award a point through
 * LayoutManager.AddPoint. OnEndScoreDisplay rolls points into games and sets, then serves again,
 * moves single play to the next area, or ends the match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every two-entry counter array is indexed by racket number; CheckGameSettlement's results 0 and 1
/// are used directly as indexes into arrayGame and arraySet.
/// </summary>
public class MainGameManager : SingletonCustom<MainGameManager> {
	/// <summary> 卓の配色となる卓番号までの個数 </summary>
	private static readonly int DESK_SUBSET_MAX = 5;
	/// <summary> ボス出現のエリア間隔 </summary>
	public static readonly int AREA_BOSS_SEPARATION = 5;
	/// <summary> エリアクリア時に加算される累積ポイント </summary>
	private static readonly int AREA_POINT = 30;

	/// <summary>
	/// Raw points won in the current game, one entry per racket. CheckGameSettlement compares them
	/// with GameDataParams.SCORE_TABLE.Length, and OnEndScoreDisplay sets them back to 0 when a
	/// game ends.
	/// </summary>
	private int[] arrayPoint = new int[2];	// ゲームポイント(0秒、1カウント、2フォーティ、3ゲームポイント)
	/// <summary>
	/// Games won in the current set. OnEndScoreDisplay sets both entries back to 0 when a set ends.
	/// </summary>
	private int[] arrayGame = new int[2];	// セットポイント
	/// <summary>
	/// Sets won so far. Match end is reached when one entry reaches GameDataParams.GetSetWinGetNum
	/// of the saved set setting.
	/// </summary>
	private int[] arraySet = new int[2];	// マッチポイント
	/// <summary>
	/// Winner's racket number for each finished set, in order, written at index setNo. There are
	/// five slots.
	/// </summary>
	private int[] arraySetGetMemberNo = new int[5];
	/// <summary>
	/// Number of finished sets, and therefore the next free slot in arraySetGetMemberNo. ResetScore
	/// sets it back to 0.
	/// </summary>
	private int setNo;

	/// <summary>
	/// Set per mode in StartSettings: false for single play, true for multi, network and
	/// tournament. When true, a game at or past the last score-table step needs a two-point lead.
	/// </summary>
	private bool isEnableDeuce;

	/// <summary>
	/// Boss effect attached to the CPU racket model. Every area setter destroys the old instance
	/// first, so at most one exists.
	/// </summary>
	private GameObject instanceBossEffect;
	private GameObject instanceEffectYourServe;
	private bool isRetry;

	public Vector2 TouchScale { get; set; }
	/// <summary>
	/// While true, a serve is held back. It is passed to SetServeSetting, set during rule effects
	/// and match end, and cleared by delayed callbacks.
	/// </summary>
	public bool IsWait { get; set; }
	/// <summary>
	/// Current single-play area. It comes from the saved selection, from the suspend string, or
	/// from the stored video-continue area, and NextArea increments it.
	/// </summary>
	public int SingleAreaNum { get; set; }

	//==============================
	// PROPERTY
	//==============================

	public int[] ArrayPoint { get { return this.arrayPoint; } set { this.arrayPoint = value; } }
	/// <summary>
	/// These accessors hand out the live arrays, so callers that write into them change this
	/// manager's score directly.
	/// </summary>
	public int[] ArrayGame { get { return this.arrayGame; } set { this.arrayGame = value; } }
	public int[] ArraySet { get { return this.arraySet; } set { this.arraySet = value; } }
	public int SetNo { get { return this.setNo; } set { this.setNo = value; } }
	public int[] ArraySetGetMemberNo { get { return this.arraySetGetMemberNo; } set { this.arraySetGetMemberNo = value; } }

	/// <summary> マルチゲームでCPUと対戦するか </summary>
	public bool IsMultiCpuBattle { get { return GameSaveData.CheckSelectGameMode( GameSaveData.MainGameMode.MULTI ) && ( GameSaveData.GetPlayerNum() != GameSaveData.GetMemberNum() ); } }

	public bool IsEnableDeuce {  get { return this.isEnableDeuce; } }

	/// <summary> 合計ポイント数 </summary>
	private int TotalPoint { get { return this.arrayPoint[ 0 ] + this.arrayPoint[ 1 ]; } }

	/// <summary> ポイント演出中か </summary>
	private bool isPointCnt;
	/// <summary>
	/// True from OnPointEnter until OnEndScoreDisplay or StartSettings clears it.
	/// </summary>
	public bool IsPointCnt {  get { return this.isPointCnt; } }

	//==============================
	// PUBLIC
	//==============================

	/// <summary> 開始時の初期化 </summary>
	public void Init() {
		// ラケットの初期化
		for ( int i = 0; i < CAC.MRM.ArrayRacket.Length; i++ ) {
			// Each racket is initialized here, separately from the setup that StartSettings
			// performs later.
			CAC.MRM.ArrayRacket[ i ].Init();
		}
	}

	/// <summary> コート生成して試合開始設定 </summary>
	public void StartSettings() {
		// 基本情報取得
		this.SingleAreaNum = GameSaveData.GetSelectArea();

		// 各種コンポーネント生成
		CAC.MRM.StartSettings();
		LayoutManager.Instance.SetLayout();
		CAC.MRM.ResetSuperGauge( -1 );
		// Only single play reads saved suspend data. In every other mode dataStr stays empty, so
		// isSuspend is false and the split result is never indexed.
		string dataStr = string.Empty;
		switch ( GameSaveData.GetSelectMainGameMode() ) {
		case GameSaveData.MainGameMode.SINGLE:
			// シングルプレイの続きから再開する
			dataStr = GameSaveData.GetSuspendData();
			break;
		}
		string[] resumeGameData = dataStr.Split( ',' );
		// Any non-empty suspend string counts as a resume, and that decides the score, area-object
		// and intro-effect handling later in this method.
		bool isSuspend = ( string.IsNullOrEmpty( dataStr ) == false );
		bool isSingleplay = GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE );
		if ( isSuspend == true ) {
			// 続きから再開する場合は記録した状態から復旧
			this.SingleAreaNum = int.Parse( resumeGameData[ 0 ] );
			this.arrayPoint[ CAC.MRM.MAIN_PLAYER_RACKET_NO ] = int.Parse( resumeGameData[ 1 ] );
			this.arrayPoint[ CAC.MRM.CPU_RACKET_NO ] = int.Parse( resumeGameData[ 2 ] );
			// Gauges are parsed with the invariant culture, the same culture CreateSuspendData
			// writes them with, so the decimal separator round-trips on any device locale.
			CAC.MRM.AddSuperGauge( CAC.MRM.MAIN_PLAYER_RACKET_NO, float.Parse( resumeGameData[ 3 ], System.Globalization.CultureInfo.InvariantCulture ), true );
			CAC.MRM.AddSuperGauge( CAC.MRM.CPU_RACKET_NO, float.Parse( resumeGameData[ 4 ], System.Globalization.CultureInfo.InvariantCulture ), true );
			// A string with only five fields leaves the racket selection as it is. Fields 5 and 6
			// are read only when present.
			if ( resumeGameData.Length > 5 ) {
				GameSaveData.SetSelectRacketNo( int.Parse( resumeGameData[ 5 ] ), ( GameSaveData.RACKET_COLOR_TYPE )int.Parse( resumeGameData[ 6 ] ), -1, true );
			}

			// Clearing isSingleplay keeps a resumed run from resetting the accumulated area point
			// to AREA_POINT. The suspend string is then emptied, so a later start begins fresh.
			isSingleplay = false;
			GameSaveData.SetSuspendData( string.Empty );

		// リトライ継続？
		} else if( GameSaveData.GetVideoContinue() != 0 ) {
			// A nonzero value is the area number stored by CompleteVideoAd after a watched ad. The
			// run restarts in that area, and the area point is kept.
			this.SingleAreaNum = GameSaveData.GetVideoContinue();
			isSingleplay = false;
		} else {
			GameSaveData.SetVideoContinue( 0 );
		}

		// エリアに応じた卓番号取得
		int deskNo = 0;
		// For example, area 10 gives 10 % 5 == 0, so it is a boss area; area 7 is not.
		bool isBoss = ( this.SingleAreaNum % AREA_BOSS_SEPARATION == 0 );
		// The toss hint is shown whenever the player count is anything other than 2.
		if ( GameSaveData.GetPlayerNum() != 2 ) {
			CAC.LM.ShowTossHint();
		}
		switch ( GameSaveData.GetSelectMainGameMode() ) {
		case GameSaveData.MainGameMode.SINGLE:
			// シングルプレイ系
			this.isEnableDeuce = false;

			if ( isBoss == true ) {
				// Only boss areas cycle through desks. For example, area 10 with 3 stages gives
				// (10 / 5) % 3 = 2. Normal areas always use desk 0.
				deskNo = ( this.SingleAreaNum / 5 ) % CAC.SLM.GetStageNum();
			} else {
				deskNo = 0;
			}

			// CPU設定
			CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SetPlayType( Racket.PlayType.Cpu );
			break;

		case GameSaveData.MainGameMode.TUTORIAL:
			// チュートリアル
			deskNo = 0;
			// The saved mode becomes SINGLE here. Later mode checks in this method, such as the
			// score preset and the area setter switch, therefore take the single-play path.
			GameSaveData.SetSelectMainGameMode( GameSaveData.MainGameMode.SINGLE );

			// CPU設定
			CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SetPlayType( Racket.PlayType.Cpu );
			break;

		case GameSaveData.MainGameMode.MULTI:
			// マルチプレイ系
			this.isEnableDeuce = true;

			// The saved desk is clamped into 0..DESK_NUM-1, so an out-of-range value selects the
			// nearest valid desk.
			deskNo = Mathf.Clamp( GameSaveData.GetSelectDeskNo(), 0, GameDataParams.DESK_NUM - 1 );

			// The CPU-side racket gets play type value 1 when IsMultiCpuBattle is true, which
			// happens when fewer players than members are set, and value 0 otherwise.
			CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SetPlayType( ( Racket.PlayType )( this.IsMultiCpuBattle ? 1 : 0 ) );
			for ( int i = 0; i < CAC.MRM.ArrayRacket.Length; i++ ) {
				CAC.MRM.ArrayRacket[ i ].InitGrip();
			}
			break;

		case GameSaveData.MainGameMode.NETWORK:
			// ネットワーク
			this.isEnableDeuce = true;

			// 卓をランダムにする
			deskNo = Random.Range( 0, GameDataParams.DESK_NUM );

			// Network play sets the remote side to the Cpu play type and picks a random desk in
			// 0..DESK_NUM-1.
			CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SetPlayType( Racket.PlayType.Cpu );
			break;

		case GameSaveData.MainGameMode.TOURNAMENT:
			// トーナメント
			this.isEnableDeuce = true;

			deskNo = Mathf.Clamp( GameSaveData.GetSelectDeskNo(), 0, GameDataParams.DESK_NUM - 1 );

			CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SetPlayType( Racket.PlayType.Cpu );
			break;
		}
		// 卓生成
		CAC.MFM.CreateField( deskNo );

		// 中断して再開の場合
		if ( isSuspend == true ) {
			// This runs after CreateField so that Desk refers to the new desk. The stored value is
			// a slash-joined index list, and each index is handed to SetSuspendResume.
			string suspendAreaObjData = GameSaveData.GetSuspendAreaObj();
			if ( string.IsNullOrEmpty( suspendAreaObjData ) == false ) {
				string[] suspendAreaObj = suspendAreaObjData.Split( '/' );
				for ( int i = 0; i < suspendAreaObj.Length; i++ ) {
					CAC.MFM.Desk.SetSuspendResume( int.Parse( suspendAreaObj[ i ] ) );
				}
			}
			// The area-object string is cleared even when it was empty, so it is never applied
			// twice.
			GameSaveData.SetSuspendAreaObj( string.Empty );
		}
		// シングルプレイモードのプレイヤーの場合はエリアによってもらえるポイントが未解放のためここで制御
		if ( isSingleplay == true ) {
			// Only a fresh single start, not a resume or video retry, sets the area point back to
			// the base AREA_POINT.
			GameSaveData.SetSingleAreaPoint( AREA_POINT );
		}

		// ラケット生成
		for ( int i = 0; i < CAC.MRM.ArrayRacket.Length; i++ ) {
			CAC.MRM.ArrayRacket[ i ].CreateRacket();
		}

		// ボールのカラー設定
		CAC.MRM.Ball.SetColor( Ball.ColorType.Normal );
		// Each side's trail color is that racket's BaseData.ballTrailColor entry at its ColorNo.
		CAC.MRM.Ball.SetTrailColor( CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].BaseData.ballTrailColor[ CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].ColorNo ], CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].BaseData.ballTrailColor[ CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].ColorNo ] );

		// ボス設定
		CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].IsBoss = isBoss;

		// スコア設定
		if ( isSuspend == false ) {
			// Scores are reset only on a fresh start. On a resume, the points parsed from the
			// suspend string are kept.
			this.ResetScore();
			// シングルプレイモード、エリア1以外はポイントを最初から1p持ちで設定
			if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.SINGLE ) == true && CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].IsBoss == false ) {
				// In non-boss single-play areas both sides start on 1 point instead of 0, so each
				// needs one point fewer to finish a game.
				for ( int i = 0; i < this.arrayPoint.Length; i++ ) {
					this.arrayPoint[ i ] = 1;
				}
			}
		}
		// The score display is refreshed once all presets and restored values are in place.
		LayoutManager.Instance.RefreshScore();

		// 入力受付を行わず、即サーブ
		this.IsWait = true;
		// テキスト用
		this.isPointCnt = false;

		// フィールドや背景の設定
		switch ( GameSaveData.GetSelectMainGameMode() ) {
		case GameSaveData.MainGameMode.SINGLE: 
			// シングルプレイ系
			if ( this.SingleAreaNum % AREA_BOSS_SEPARATION == 0 ) {
				// isSuspend is passed on so that a resumed match skips the area-number or
				// boss-warning intro effect.
				this.SetBossArea( isSuspend );
			} else {
				this.SetNormalArea( isSuspend );
			}
			break;

		case GameSaveData.MainGameMode.MULTI:
			// マルチプレイ系
			this.SetMulitArea();
			break;

		case GameSaveData.MainGameMode.NETWORK:
			// ネットワーク
			this.SetNetwokArea();
			break;

		case GameSaveData.MainGameMode.TOURNAMENT:
			// トーナメント
			this.SetTounamentArea();
			break;
		}

	}

	/// <summary> 次ステージ設定 </summary>
	private void NextArea() {
		// エリアによってもらえるポイントが未解放のためここで制御
		GameSaveData.SetSingleAreaPoint( GameSaveData.GetSingleAreaPoint() + AREA_POINT );

		// This is called from OnEndScoreDisplay when the player wins a single-play match. Before
		// setting up the new area, it raises the accumulated area point by AREA_POINT.
		CAC.MRM.StartSettings();
		// The area number is incremented before the boss check and score reset, so the new area's
		// number decides the desk and presets.
		this.SingleAreaNum++;
		this.ResetScore();
		CAC.MRM.ResetSuperGauge( 1 );
		CAC.MFM.SetDropDeskObj();

		// 次のステージ情報措定
		int deskNo = 0;
		// For example, going from area 4 to 5 makes isBoss true, and going from 5 to 6 makes it
		// false again.
		bool isBoss = ( this.SingleAreaNum % AREA_BOSS_SEPARATION == 0 );
		CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].IsBoss = isBoss;
		if ( isBoss == true ) {
			deskNo = ( this.SingleAreaNum / 5 ) % CAC.SLM.GetStageNum();
		} else {
			deskNo = 0;
		}
		// シングルプレイモード、エリア1以外はポイントを最初から1p持ちで設定
		if ( CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].IsBoss == false ) {
			for ( int i = 0; i < this.arrayPoint.Length; i++ ) {
				this.arrayPoint[ i ] = 1;
			}
		}

		// スコア更新
		LayoutManager.Instance.RefreshScore();
		// ラケット生成
		CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].CreateRacket();
		// ボール色のみ再度更新
		CAC.MRM.Ball.SetTrailColor( CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].BaseData.ballTrailColor[ CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].ColorNo ], CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].BaseData.ballTrailColor[ CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].ColorNo ] );
		// 卓生成
		CAC.MFM.CreateField( deskNo );
		// Unlike StartSettings, the toss hint here is shown without checking the player count.
		CAC.LM.ShowTossHint();
		CAC.MFM.ResetCameraPos();

		// フィールドや背景の設定
		if ( this.SingleAreaNum % AREA_BOSS_SEPARATION == 0 ) {
			// SetBossArea is called without the suspend flag, so the boss warning always plays
			// when a boss area is reached.
			this.SetBossArea();
		} else {
			// _nextArea is true here, so SetNormalArea restarts the main BGM only when the
			// previous area was a boss area.
			this.SetNormalArea( false, true );
		}

	}

	/// <summary> ポイントカメラに切り替わったタイミング </summary>
	public void OnPointEnter() {
		// This flag stays set through the point display; OnEndScoreDisplay clears it.
		this.isPointCnt = true;

		// 入力受付無効、パワーゲージの充填中止
		for ( int i = 0; i < CAC.MRM.ArrayRacket.Length; i++ ) {
			CAC.MRM.ArrayRacket[ i ].IsReceiveEnable = false;
			CAC.MRM.ArrayRacket[ i ].StopCharge();
		}
	}

	/// <summary> スコア表示終了 </summary>
	public void OnEndScoreDisplay() {
		// フラグ初期化
		bool isEndGame = false;
		// The point display is over, so the flag is cleared before scoring is settled.
		this.isPointCnt = false;

		// ゲーム終了かどうか
		int showResult = 0;
		// A result of -1 means the game continues, and 0 or 1 names the game winner's racket. The
		// winner's game count goes up, and both point counters go back to 0.
		int rtnEndGame = this.CheckGameSettlement();
		if ( rtnEndGame != -1 ) {
			this.arrayGame[ rtnEndGame ]++;
			showResult = 1;

			// ポイントを初期化
			for ( int i = 0; i < this.arrayPoint.Length; i++ ) {
				this.arrayPoint[ i ] = 0;
			}

			// ゲーム終了であれば、セット終了かどうかチェック
			if ( this.arrayGame[ rtnEndGame ] >= GameSaveData.GetMainGameGameSetting() ) {

				// A set ends when the winner's games reach the saved game setting. Single and
				// network play force that setting to 1, so a single game wins the set there.
				this.arraySet[ rtnEndGame ]++;

				// トーナメントはプレイヤーの勝利回数を記録
				if ( GameSaveData.CheckSelectMainGameMode( GameSaveData.MainGameMode.TOURNAMENT ) == true ) {
					// In tournament mode, the current set counts of both sides are recorded after
					// every finished set.
					GameSaveData.SetTournamentBattleResult( CAC.MGM.ArraySet[ 0 ], CAC.MGM.ArraySet[ 1 ], -1, -1, GameSaveData.TournamentType.MAX, true, true );
				}
				
				// The set winner is stored at the current setNo, which then advances. Game counts
				// are cleared for the next set.
				this.arraySetGetMemberNo[ this.setNo ] = rtnEndGame;
				this.setNo++;
				for ( int i = 0; i < this.arrayGame.Length; i++ ) {
					this.arrayGame[ i ] = 0;
				}
				showResult = 2;

				// セット終了だった場合はマッチ終了かどうかチェック
				if ( this.arraySet[ rtnEndGame ] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) ) {
					isEndGame = true;
					// IsWait is set here so that nothing serves while the match-end effects run.
					this.IsWait = true;

					switch ( GameSaveData.GetSelectMainGameMode() ) {
					// シングルプレイの場合はエンディング
					case GameSaveData.MainGameMode.SINGLE:
						if ( rtnEndGame == CAC.MRM.MAIN_PLAYER_RACKET_NO ) {
							// ボス攻略後はエンディング
							if ( this.SingleAreaNum % AREA_BOSS_SEPARATION == 0 ) {
								CAC.LM.ShowCharacter( true );
								WaitAfterExec( 2.5f, () => {
									this.NextArea();
								} );
							} else {
								this.NextArea();
							}

						} else {
							// When the player loses single play, the lose display is shown first,
							// and the coroutine then offers the retry dialog or the result.
							CAC.LM.ShowLoseSingleMode();
							StartCoroutine( this._ShowSingleResult() );
						}
						break;

					case GameSaveData.MainGameMode.MULTI:
					case GameSaveData.MainGameMode.NETWORK:
					case GameSaveData.MainGameMode.TOURNAMENT:
						// In the other modes the result screen opens 1 s after the match ends.
						WaitAfterExec( 1.0f, () => {
							LayoutManager.Instance.ShowResult();
						} );
						break;
					}
				}
			}
		}
		// Only when the match goes on is the next server chosen and the score refreshed. The serve
		// is then set with TotalPoint, for example 3 after a 2-1 score.
		if ( isEndGame == false ) {
			// 次サーブ
			CAC.MRM.NextServePlayer();
			LayoutManager.Instance.RefreshScore();
			CAC.MRM.SetServeSetting( this.TotalPoint, this.IsWait );
		}
	}

	/// <summary>
	/// After a 3 s wait, this coroutine shows a retry dialog. The dialog appears only when a video
	/// ad can play and no continue area is stored; otherwise the result screen opens.
	/// </summary>
	private System.Collections.IEnumerator _ShowSingleResult() {
		// 表情を見せるために待つ
		yield return new WaitForSeconds( 3.0f );

		// 動画を見る場合のダイアログ
		if ( AdManager.Instance.IsCanPlayVideoAds() == true && GameSaveData.GetVideoContinue() == 0 ) {
			// The first callback, for the first button, stops all BGM and SE and starts the ad
			// with CompleteVideoAd as its handler. The second callback opens the result screen.
			DM.Instance.OpenDialog(
				new object[] { DM.PARAM_LIST.DIALOG_TEXT,	"動画を視聴して"   + System.Environment.NewLine + "現在のエリアから" + System.Environment.NewLine + "リトライしますか？",
					 DM.PARAM_LIST.SHOW_BACK_FADE,		true,
					 DM.PARAM_LIST.DIALOG_SIZE_H,		380.0f,
					 DM.PARAM_LIST.DIALOG_SIZE_W,		600.0f,
					 DM.PARAM_LIST.CALL_BACK, DM.List( new System.Action[] {	() => {
						this.isRetry = true;
						SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
						SingletonCustom<AudioManager>.Instance.SeStop( AudioManager.SE_INDEX.MAX_NUM );
						AdManager.Instance.PlayVideoAds( CompleteVideoAd, false );
					  }, () => {
						LayoutManager.Instance.ShowResult();
					  } } ),
					  DM.PARAM_LIST.BUTTON_TEXT,		DM.List( "はい", "いいえ" )
			 } );

		// 広告が見れない場合
		} else {
			LayoutManager.Instance.ShowResult();
		}
	}

	/// <summary>
	/// On success, the current area is stored as the video continue, and the main game scene is
	/// loaded again. StartSettings then restarts that area with scores reset.
	/// </summary>
	private void CompleteVideoAd( bool _success ) {
		if ( _success == true ) {
			GameSaveData.SetVideoContinue( this.SingleAreaNum );
			SceneManager.Instance.NextScene( SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT );
		} else {
			LayoutManager.Instance.ShowResult();
		}
		// isRetry is cleared whether the ad succeeded or failed.
		this.isRetry = false;
	}

	/// <summary> 現在が中断中断可能かどうか </summary>
	public bool IsSuspendTiming() {

		// A suspend point is only allowed when the player is the server, has not tossed yet, and
		// the manager is not waiting.
		if ( CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].IsServe == true &&
			 CAC.MRM.ArrayRacket[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].IsToss == false &&
			 this.IsWait == false ) {
			return true;
		}

		return false;
	}

	/// <summary> 中断データの生成 </summary>
	public void CreateSuspendData() {
		// エリア、スコア、スーパーゲージ、プレイヤーラケットの情報を記録して、マスターデータに保存
		GameSaveData.SetSuspendData(
			this.SingleAreaNum													+ "," +
			this.arrayPoint[ CAC.MRM.MAIN_PLAYER_RACKET_NO ]					+ "," + 
			this.arrayPoint[ CAC.MRM.CPU_RACKET_NO ]							+ "," + 
			CAC.MRM.SuperGaugeList[ CAC.MRM.MAIN_PLAYER_RACKET_NO ].GetGaugeValue().ToString( System.Globalization.CultureInfo.InvariantCulture )	+ "," +
			CAC.MRM.SuperGaugeList[ CAC.MRM.CPU_RACKET_NO ].GetGaugeValue().ToString( System.Globalization.CultureInfo.InvariantCulture )		+ "," +
			GameSaveData.GetSelectRacketNo()									+ "," +
			( int )GameSaveData.GetSelectRacketColor()
			);
		// Fallen desk objects are saved as indexes joined with "/". For example, [3, 7] becomes
		// "3/7", and an empty list gives an empty string, which StartSettings skips.
		string suspendAreaObj = string.Empty;
		List<int> recordAreaObj = CAC.MFM.Desk.GetFallObjectIdx();
		for ( int i = 0; i < recordAreaObj.Count; i++ ) {
			if ( i == 0 ) {
				suspendAreaObj += recordAreaObj[ i ];
			} else {
				suspendAreaObj += "/" + recordAreaObj[ i ];
			}
		}
		GameSaveData.SetSuspendAreaObj( suspendAreaObj );
	}

	/// <summary> 通常エリアの設定 </summary>
	private void SetNormalArea( bool _is_suspend = false, bool _nextArea = false ) {

		// ゲーム数、セット数を1にする
		GameSaveData.SetMainGameGameSetting( 1 );
		// One game and one set are forced for every normal area, so a single game decides the
		// area.
		GameSaveData.SetMainGameSetSetting( 1 );

		// 中断再開でない場合、ステージタイトル表示演出を出す
		if ( _is_suspend == false ) {
			// The area-number effect appears only on a fresh start or area change, never on a
			// resume.
			GameObject instace = Instantiate( Resources.Load( "EffectAreaNum" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
			EffectAreaNum areaNum = instace.GetComponent<EffectAreaNum>();
			areaNum.Show();
		}
		// ボス演出
		if ( this.instanceBossEffect != null ) {
			// A boss effect left from a previous boss area is destroyed before the normal area is
			// set up.
			DestroyImmediate( this.instanceBossEffect );
			this.instanceBossEffect = null;
		}

		// ネット生成
		CAC.MFM.CreateNet( 0 );
		// Normal areas use net 0 and the single-play camera standby.
		CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.SINGLE );

		CAC.MRM.Ball.SetColor( Ball.ColorType.Normal );
		if ( _nextArea == true ) {
			// When moving on from a boss area, for example area 6 with (6 - 1) % 5 == 0, the boss
			// BGM is replaced by the main BGM. Otherwise the main BGM already playing continues.
			if ( ( this.SingleAreaNum - 1 ) % AREA_BOSS_SEPARATION == 0 ) {
				SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
				SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );
			}
		} else {
			// When this is called from StartSettings rather than NextArea, the main BGM is always
			// restarted.
			SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
			SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );
		}

		Debug.Log( "通常エリア設定" );

		// サーブ設定
		CAC.MRM.SetServeSetting( this.TotalPoint, this.IsWait );

		// Serving is held for 1.5 s so the intro effect can play.
		WaitAfterExec( 1.5f, () => {
			this.IsWait = false;
		} );
	}

	/// <summary> ボスエリアの設定 </summary>
	private void SetBossArea( bool _is_suspend = false ) {

		// ゲーム数、セット数を1にする
		GameSaveData.SetMainGameGameSetting( 1 );
		// Boss areas are also decided by one game and one set.
		GameSaveData.SetMainGameSetSetting( 1 );

		// 中断再開でない場合、ボス出現演出を出す
		if ( _is_suspend == false ) {
			// The boss warning appears only when the match is not a resume.
			GameObject instace = Instantiate( Resources.Load( "EffectBossWarning" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
			EffectBossWarning boss = instace.GetComponent<EffectBossWarning>();
			boss.Show();
		}
		// An existing boss effect is replaced, so only one stays attached to the CPU racket.
		if ( this.instanceBossEffect != null ) {
			DestroyImmediate( this.instanceBossEffect );
			this.instanceBossEffect = null;
		}
		this.instanceBossEffect = Instantiate( Resources.Load( "EffectBoss" ) ) as GameObject;
		this.instanceBossEffect.transform.parent = CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].RootModel;
		// The effect is parented to the CPU racket model and placed at half the height of the
		// racket collider, measured in the model's local space.
		this.instanceBossEffect.transform.localPosition = new Vector3( 0, CAC.MRM.ArrayRacket[ CAC.MRM.CPU_RACKET_NO ].SizeRacketCol.y / 2.0f, 0 );

		// ネット生成
		CAC.MFM.CreateNet(1);
		// Boss areas use net 1 with the single-play camera, the boss ball color and the boss BGM.
		CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.SINGLE );

		CAC.MRM.Ball.SetColor( Ball.ColorType.Boss );
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
		SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.BOSS, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );

		// サーブ設定
		CAC.MRM.SetServeSetting( this.TotalPoint, this.IsWait );

		Debug.Log( "ボスエリア設定" );

		// The wait here is 4 s, longer than the 1.5 s of other areas, before serving is allowed.
		WaitAfterExec( 4.0f, () => {
			this.IsWait = false;
		} );
	}

	/// <summary> マルチプレイの設定 </summary>
	private void SetMulitArea() {

		// ボス演出
		if ( this.instanceBossEffect != null ) {
			// Multiplayer never uses the boss effect, so any leftover instance is removed.
			DestroyImmediate( this.instanceBossEffect );
			this.instanceBossEffect = null;
		}

		// 通常: 0, ボス：1
		CAC.MFM.CreateNet( 0 );
		// A match against the CPU uses the single-play camera standby; otherwise the multiplayer
		// camera is used.
		if ( this.IsMultiCpuBattle == true ) {
			CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.SINGLE );
		} else {
			CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.MULTI );
		}

		// サーブ設定
		CAC.MRM.SetServeSetting( this.TotalPoint, false );

		// サウンド設定
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
		SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );

		// Multiplayer keeps the saved game and set settings and releases IsWait after 1.5 s.
		WaitAfterExec( 1.5f, () => {
			this.IsWait = false;
		} );

	}

	/// <summary> ネットワークの設定 </summary>
	private void SetNetwokArea() {
		// Network play forces one game and one set, like the single-play areas.
		GameSaveData.SetMainGameGameSetting( 1 );
		GameSaveData.SetMainGameSetSetting( 1 );

		// ボス演出
		if ( this.instanceBossEffect != null ) {
			// A leftover boss effect is removed before network setup.
			DestroyImmediate( this.instanceBossEffect );
			this.instanceBossEffect = null;
		}

		// 試合開始演出
		WaitAfterExec( 0.25f, () => {
			// The start effect appears 0.25 s after setup and is destroyed 1.5 s later, about 1.75
			// s after setup.
			GameObject instace = Instantiate( Resources.Load( "StartProduction_Main" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
			WaitAfterExec( 1.5f, () => {
				Destroy( instace );
			} );
		} );

		// 通常: 0, ボス：1
		CAC.MFM.CreateNet( 0 );
		// Net 0 and the network camera standby are used, and the serve is set without a wait flag.
		CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.NETWORK );

		// サーブ設定
		CAC.MRM.SetServeSetting( this.TotalPoint, false );

		// サウンド設定
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
		SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );

		// IsWait clears 1.5 s after setup, before the start effect is destroyed.
		WaitAfterExec( 1.5f, () => {
			this.IsWait = false;
		} );

	}

	/// <summary> トーナメントの設定 </summary>
	private void SetTounamentArea() {

		// ボス演出
		if ( this.instanceBossEffect != null ) {
			// Tournament play keeps the saved game and set settings, unlike network play.
			DestroyImmediate( this.instanceBossEffect );
			this.instanceBossEffect = null;
		}

		// 試合開始演出
		WaitAfterExec( 0.25f, () => {
			// The same delayed start effect as network play is used, created at 0.25 s and
			// destroyed 1.5 s later.
			GameObject instace = Instantiate( Resources.Load( "StartProduction_Main" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
			WaitAfterExec( 1.5f, () => {
				Destroy( instace );
			} );
		} );

		// 通常: 0, ボス：1
		CAC.MFM.CreateNet( 0 );
		// The tournament camera standby is used with net 0.
		CAC.MFM.SetCameraStandby( GameSaveData.MainGameMode.TOURNAMENT );

		// サーブ設定
		CAC.MRM.SetServeSetting( this.TotalPoint, false );

		// サウンド設定
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
		SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );

		// Serving is released 1.5 s after setup.
		WaitAfterExec( 1.5f, () => {
			this.IsWait = false;
		} );

	}

	/// <summary> スコアを全て初期化 </summary>
	public void ResetScore() {
		// setNo and the set-winner slots go back to zero along with the point, game and set
		// counters.
		this.setNo = 0;
		for ( int i = 0; i < this.arraySetGetMemberNo.Length; i++ ) {
			this.arraySetGetMemberNo[ i ] = 0;
		}
		for ( int i = 0; i < this.arrayPoint.Length; i++ ) {
			this.arrayPoint[ i ] = 0;
		}
		for ( int i = 0; i < this.arrayGame.Length; i++ ) {
			this.arrayGame[ i ] = 0;
		}
		for ( int i = 0; i < this.arrayGame.Length; i++ ) {
			this.arraySet[ i ] = 0;
		}
	}

	//==============================

	public enum DeuceData {
		/// <summary>
		/// Deuce states: NONE outside deuce; DEUCE at equal points; AD_1 when index 0 leads; AD_2
		/// when index 1 leads.
		/// </summary>
		NONE,
		DEUCE,
		AD_1,
		AD_2
	}

	/// <summary>
	/// This returns NONE unless deuce is enabled and both sides are at or past the last score-table
	/// step. For example, with a table of length 4, 3-3 gives DEUCE, 4-3 gives AD_1 and 4-5 gives
	/// AD_2.
	/// </summary>
	public DeuceData GetDeuceData() {
		DeuceData rtn = DeuceData.NONE;

		if ( this.isEnableDeuce == true && this.arrayPoint[ 0 ] >= GameDataParams.SCORE_TABLE.Length - 1 && this.arrayPoint[ 1 ] >= GameDataParams.SCORE_TABLE.Length -1 ) {
			// 40 - 40の場合はデュース
			if ( this.arrayPoint[ 0 ] == this.arrayPoint[ 1 ] ) {
				rtn = DeuceData.DEUCE;
			// プレイヤーが先にアドバンテージ
			} else if ( this.arrayPoint[ 0 ] > this.arrayPoint[ 1 ] ) {
				rtn = global::MainGameManager.DeuceData.AD_1;
			// CPUがアドバンテージ
			} else {
				rtn = global::MainGameManager.DeuceData.AD_2;
			}
		}

		return rtn;
	}

	/// <summary> ゲーム終了を判定 </summary>
	/// <returns> プレイヤーが勝利で0、CPUが勝利で1、ゲーム終了がまだなら-1 </returns>
	public int CheckGameSettlement() {

		// デュース適用
		if ( this.isEnableDeuce == true ) {
			// With deuce enabled and both sides at the last step or beyond, a two-point lead
			// decides the game. For example, with length 4, 5-3 returns 0 and 4-4 returns -1.
			if ( this.arrayPoint[ 0 ] >= GameDataParams.SCORE_TABLE.Length - 1 &&
				 this.arrayPoint[ 1 ] >= GameDataParams.SCORE_TABLE.Length - 1 ) {
				if ( Mathf.Abs( this.arrayPoint[ 0 ] - this.arrayPoint[ 1 ] ) >= 2 ) {
					// プレイヤーの勝利
					if ( this.arrayPoint[ 0 ] >= this.arrayPoint[ 1 ] ) {
						return 0;
					} else {
						return 1;
					}					
				}
			} else {
				// If only one side has reached the last step, reaching the table length wins. For
				// example, with length 4, 4-2 returns 0.
				if ( this.arrayPoint[ 0 ] >= GameDataParams.SCORE_TABLE.Length ) {
					return 0;
				}
				if ( this.arrayPoint[ 1 ] >= GameDataParams.SCORE_TABLE.Length ) {
					return 1;
				}
			}
		} else {
			// Without deuce, the first side to reach the table length wins regardless of margin,
			// so 4-3 with length 4 returns 0.
			if ( this.arrayPoint[ 0 ] >= GameDataParams.SCORE_TABLE.Length ) {
				return 0;
			}
			if ( this.arrayPoint[ 1 ] >= GameDataParams.SCORE_TABLE.Length ) {
				return 1;
			}
		}

		// ゲームオーバー前
		return -1;
	}

	/// <summary> ネット判定されたら演出やサーブ設定を設定する関数 </summary>
	public void OnServeNet() {
		// Input is held while the net effect plays. When the effect ends, the serve is set again
		// with the unchanged TotalPoint.
		this.IsWait = true;

		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		ruleText.Show( EffectRuleText.Type.NET, () => {
			this.IsWait = false;
			CAC.MRM.SetServeSetting( TotalPoint, this.IsWait );
		} );
	}

	/// <summary> サーブ時にフォルトした時に演出やサーブ設定を行う関数 </summary>
	public void OnServeFault() {
		// When the fault effect ends, a second serve is set up and no point is awarded.
		this.IsWait = true;

		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.FAULT );
		ruleText.Show( EffectRuleText.Type.FAULT, () => {
			this.IsWait = false;
			CAC.MRM.OneMoreServeSetting();
		} );
	}

	/// <summary> サーブ時にダブルフォルトした時に演出やサーブ設定を行う関数 </summary>
	public void OnServeDoubleFault( int _point_racket_no ) {
		// When the double-fault effect ends, the given racket gets a point through
		// LayoutManager.AddPoint.
		this.IsWait = true;

		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.DOUBLE_FAULT );
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		ruleText.Show( EffectRuleText.Type.DOUBLE_FAULT, () => {
			this.IsWait = false;
			LayoutManager.Instance.AddPoint( _point_racket_no );
		} );
	}

	/// <summary> サーブ時にレットになった時に演出やサーブ設定を行う関数 </summary>
	public void OnServeLet() {
		this.IsWait = true;

		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.LET );
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		ruleText.Show( EffectRuleText.Type.LET, () => {
			this.IsWait = false;
			// The serve is repeated after the let effect ends. OneMoreServeSetting receives true
			// here, while a fault calls it without arguments.
			CAC.MRM.OneMoreServeSetting( true );
		} );
	}

	/// <summary> ゲーム中がネットに当たった時の演出や設定を行う関数 </summary>
	public void OnReceiveNet( int _point_racket_no ) {
		// A net during a rally awards a point to the given racket once the effect ends, and IsWait
		// is not changed.
		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		ruleText.Show( EffectRuleText.Type.NET, () => {
			LayoutManager.Instance.AddPoint( _point_racket_no );
		} );
	}

	/// <summary> ゲーム中にアウトした時の演出や設定を行う関数 </summary>
	public void OnOut( string _case_text, int _point_racket_no ) {
		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.OUT );
		ruleText.Show( EffectRuleText.Type.OUT, () => {
			LayoutManager.Instance.AddPoint( _point_racket_no );
		} );
		// The out text is set right after Show, on the same effect instance.
		ruleText.SetOutText( _case_text );
	}

	public void OnServeMiss() {
		GameObject instace = Instantiate( Resources.Load( "EffectRuleText" ), CAC.LM.RootEffect.position, Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
		EffectRuleText ruleText = instace.GetComponent<EffectRuleText>();
		ruleText.Show( EffectRuleText.Type.SERVE_MISS, () => {
			// The point goes to the receiver: 1 - ServeRacketNo turns server 0 into 1 and server 1
			// into 0.
			LayoutManager.Instance.AddPoint( 1 - CAC.MRM.ServeRacketNo );
		} );
	}
}
