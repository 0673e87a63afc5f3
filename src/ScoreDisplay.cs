/*
 * Shows the pop-up that follows each point and keeps the point numbers current. Init hides the
 * layout roots, picks the area or match anchor by mode and refreshes the sprites. Show stores the
 * scorer in racketNo, fills the match text and plays an animation chosen by mode and deuce state.
 * It then starts _ShowExec, which reveals the matching root and, 1.8 s later, hides it and calls
 * CAC.MGM.OnEndScoreDisplay. SetEffect and the character calls rely on the racketNo stored by
 * Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


// 得点情報表示.
public class ScoreDisplay : MonoBehaviourExtension
{

	// ----- internal型 宣言 -----

	// ----- privateメンバ定数 -----

	// ----- privateメンバ変数 -----

	private int racketNo;

	/// <summary>
	/// A fixed label width, used in place of a measured one when the label and the number are
	/// centered as one group.
	/// </summary>
	private float areaTextWidth = 109.91f;									// The text width.
	private float areaTextSpaceWidth = 8.2709f;								// The space text width.

	// ----- publicメンバ変数 -----

	[SerializeField][Header( "モード別レイアウトルート" )] GameObject[] arrayRoot;
	[SerializeField][Header( "ポイント" )] ScoreSprite[] arraySinglePoint;
	[SerializeField][Header( "対戦用、手前側プレイヤー表示ポイント" )] ScoreSprite[] arrayMultiFrontPoint;
	[SerializeField][Header( "対戦用、奥側プレイヤー表示ポイント" )] ScoreSprite[] arrayMultiBackPoint;
	[SerializeField][Header( "エリア数アンカー" )] GameObject areaNumAnchor;
	[SerializeField][Header( "エリア情報アンカー" )] Transform areaDataAnchor;
	[SerializeField][Header( "エリア文字" )] TMPro.TextMeshPro areaText;
	[SerializeField][Header( "エリア数" )] TMPro.TextMeshPro areaNumText;
	[SerializeField][Header( "マッチアンカー" )] GameObject mathTextAnchor;
	[SerializeField][Header("ポイントアニメーション")] Animation animPoint;
	[SerializeField][Header("マッチ数テキスト")] TextMesh[] arrayMatchText;
	[SerializeField][Header("スコア時のキャラ表示位置")] Transform charAnchor;

	// ----- publicメンバ定数 -----

	// ----- externメンバ変数 -----

	// ----- 非publicメンバ変数 -----

	private string[] CharacterWordList = {
			"お見事！",
			"おめでとう！",
			"やったね！",
	};
	
	// ----- Unityイベント関数 -----

	// ----- publicメンバ関数 -----

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init()
	{
		// Every layout root starts hidden; _ShowExec later activates the one that matches the
		// mode.
		for( int i=0; i < arrayRoot.Length; i++ )
		{
			arrayRoot[ i ].SetActive( false );
		}

		// The area count shows only in single mode; the match text shows in every other mode.
		areaNumAnchor.SetActive( GameSaveData.CheckSelectGameMode( GameSaveData.MainGameMode.SINGLE ) );
		mathTextAnchor.SetActive( !GameSaveData.CheckSelectGameMode( GameSaveData.MainGameMode.SINGLE ) );

		UpdateSprite();

		return;
	}

	/// <summary>
	/// 表示.
	/// </summary>
	/// <param name="_racket_no">ラケット（プレイヤー）ナンバー</param>
	public void Show( int _racket_no )
	{
		// Read later by ShowSingle, ShowMulti and SetEffect, so Show must run before SetEffect to
		// mark the right side.
		racketNo = _racket_no ;

		// マッチ.
		for( int i=0; i < arrayMatchText.Length; i++ )
		{
			arrayMatchText[ i ].text = GameSaveData.GetMainGameGameSetting() + "ゲーム " + GameSaveData.GetMainGameSetSetting() + "セット マッチ";
		}

		GameSaveData.MainGameMode mode = GameSaveData.GetSelectMainGameMode();
		MainGameManager.DeuceData deuceData = CAC.MGM.GetDeuceData();

		switch( mode )
		{
			// Single, network and tournament modes share the single layout. Modes outside this
			// switch get no animation, but _ShowExec still runs.
			case GameSaveData.MainGameMode.SINGLE:							// シングルのエリアバトルは特別なので..
			case GameSaveData.MainGameMode.NETWORK:
			case GameSaveData.MainGameMode.TOURNAMENT:
				ShowSingle( deuceData );
				areaNumText.text = CAC.MGM.SingleAreaNum.ToString();
				// The anchor moves to the label's left edge, its world x minus half the fixed
				// width. The texts are parented to it, keeping their world positions. The anchor's
				// local x is set to minus half the total width, and the texts are returned.
				// Example: a number 20 wide gives -(109.91 + 8.2709 + 20) / 2 ≈ -69.09.
				areaDataAnchor.SetPositionX( areaText.transform.position.x - areaTextWidth * 0.5f );
				areaText.transform.parent = areaDataAnchor;
				areaNumText.transform.parent = areaDataAnchor;
				
				areaDataAnchor.SetLocalPositionX(
					-( areaTextWidth + areaTextSpaceWidth + areaNumText.preferredWidth ) * 0.5f
				);
				
				areaText.transform.parent = areaDataAnchor.parent;
				areaNumText.transform.parent = areaDataAnchor.parent;
				
				break;									
			case GameSaveData.MainGameMode.MULTI:							
				if( CAC.MGM.IsMultiCpuBattle == true )
				{ 
					// シングル演出でOK.
					ShowSingle( deuceData );
				}
				else
				{
					ShowMulti( deuceData );
				}
				break;
		}

		StartCoroutine( _ShowExec() );
	}

	// シングル用.
	private void ShowSingle( MainGameManager.DeuceData _deuceData )
	{
		switch( _deuceData )
		{
			// The scorer picks both the sound and the animation, cheer for the main player and
			// discouragement otherwise. In deuce the sound still depends on the scorer, but the
			// animation is shared.
			case MainGameManager.DeuceData.NONE:
				if( racketNo == CAC.MRM.MAIN_PLAYER_RACKET_NO )
				{
					// 歓声.
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER, false );

					animPoint.Play( "animScoreDisplaySinglePlayerPoint" );
				}
				else
				{
					// がっかりSE.
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.DISCOURAGEMENT, false );

					animPoint.Play( "animScoreDisplaySingleCpuPoint" );
				}
				break;
			case MainGameManager.DeuceData.DEUCE:
				if( racketNo == CAC.MRM.MAIN_PLAYER_RACKET_NO )
				{
					// 歓声.
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER, false );
				}
				else
				{
					// がっかりSE.
					SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.DISCOURAGEMENT, false );
				}
				animPoint.Play( "animScoreDisplaySingleDeuce" );
				break;
			// Both advantage states play the cheer whoever leads; AD_1 uses the player animation
			// and AD_2 the CPU one.
			case MainGameManager.DeuceData.AD_1:
				// 歓声.
				SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER, false );

				animPoint.Play( "animScoreDisplaySinglePlayerAdv" );
				break;
			case MainGameManager.DeuceData.AD_2:
				// 歓声.
				SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER, false );

				animPoint.Play( "animScoreDisplaySingleCpuAdv" );
				break;
		}
	}

	// マルチ用.
	private void ShowMulti( MainGameManager.DeuceData _deuceData )
	{
		switch( _deuceData )
		{
			// Front or back is chosen by comparing the scorer with the main player number. The
			// cheer after the switch plays in every case.
			case MainGameManager.DeuceData.NONE:
				if( racketNo == CAC.MRM.MAIN_PLAYER_RACKET_NO )
				{
					animPoint.Play( "animScoreDisplayMultiFrontPoint" );
				}
				else
				{
					animPoint.Play( "animScoreDisplayMultiBackPoint" );
				}
				break;
			case MainGameManager.DeuceData.DEUCE:
				animPoint.Play( "animScoreDisplayMultiDeuce" );
				break;
			case MainGameManager.DeuceData.AD_1:
				animPoint.Play( "animScoreDisplayMultiFrontAdv" );
				break;
			case MainGameManager.DeuceData.AD_2:
				animPoint.Play( "animScoreDisplayMultiBackAdv" );
				break;
		}

		// 歓声.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.CHEER, false );
	}

	private IEnumerator _ShowExec()
	{
		// The root is activated only at the end of the frame in which Show started the animation.
		yield return new WaitForEndOfFrame();

		GameSaveData.MainGameMode mode = GameSaveData.GetSelectMainGameMode();

		// Same test as in Show: root 1 is the two-player layout and root 0 the single layout.
		if( mode == GameSaveData.MainGameMode.MULTI && CAC.MGM.IsMultiCpuBattle == false )
		{
			arrayRoot[ 1 ].SetActive( true );
		}
		else
		{
			arrayRoot[ 0 ].SetActive( true );
		}

		// After 1.8 s the same root is hidden and OnEndScoreDisplay is called, once per Show.
		WaitAfterExec( 1.8f, () => 
			{

				if( mode == GameSaveData.MainGameMode.MULTI && CAC.MGM.IsMultiCpuBattle == false )
				{
					// 役割終えたら破棄.
					arrayRoot[ 1 ].SetActive( false );
				}
				else
				{
					arrayRoot[ 0 ].SetActive( false );
				}

				CAC.MGM.OnEndScoreDisplay();
			} );
	}
	
	// 演出.
	public void SetEffect()
	{
		GameSaveData.MainGameMode mode = GameSaveData.GetSelectMainGameMode();

		GameObject ef_obj;
		// The effect is created before the mode is checked. In modes outside the switch it stays
		// unparented but is still destroyed after 1.3 s.
		ef_obj = Instantiate( Resources.Load( "PointEffect" ) ) as GameObject;
		ef_obj.GetComponent<ParticleSystem>().Play();

		switch( mode )
		{
			case GameSaveData.MainGameMode.SINGLE:							// シングルのエリアバトルは特別なので..
			case GameSaveData.MainGameMode.NETWORK:
			case GameSaveData.MainGameMode.TOURNAMENT:
				// The effect sits on the scorer's number at PosDefault, the first digit's local
				// position captured in ScoreSprite.Awake.
				ef_obj.transform.parent = arraySinglePoint[ racketNo ].transform;
				ef_obj.transform.localPosition = arraySinglePoint[ racketNo ].PosDefault;
				break;									
			case GameSaveData.MainGameMode.MULTI:							
				if( CAC.MGM.IsMultiCpuBattle == true )
				{
					ef_obj.transform.parent = arraySinglePoint[ racketNo ].transform;
					ef_obj.transform.localPosition = arraySinglePoint[ racketNo ].PosDefault;
				}
				else
				{
					ef_obj.transform.parent = arrayMultiFrontPoint[ racketNo ].transform;
					ef_obj.transform.localPosition = arrayMultiFrontPoint[ racketNo ].PosDefault;

					// The two-player layout shows every point in both a front and a back row, so a
					// second effect marks the back row at the same index.
					GameObject ef_obj_opponent;
					ef_obj_opponent = Instantiate( Resources.Load( "PointEffect" ) ) as GameObject;
					ef_obj_opponent.GetComponent<ParticleSystem>().Play();
					ef_obj_opponent.transform.parent = arrayMultiBackPoint[ racketNo ].transform;
					ef_obj_opponent.transform.localPosition = arrayMultiBackPoint[ racketNo ].PosDefault;
					
					WaitAfterExec( 1.30f, () => { Destroy( ef_obj_opponent ); } );
				}
				break;
		}

		WaitAfterExec( 1.30f, () => { Destroy( ef_obj ); } );
	}

	// キャラクター演出.
	public void ShowCharacter( bool _win = true )
	{
		CharacterManager.FaceType faceType = CharacterManager.FaceType.NORMAL;

		// A win picks SP_1 or SP_3 through CalcManager.GetHalfProbability; a loss always shows
		// SP_2.
		if( _win == true )
		{
			// 確率で演出表示.
			faceType = ( CalcManager.GetHalfProbability() ) ? CharacterManager.FaceType.SP_1 : CharacterManager.FaceType.SP_3;
		}
		else
		{
			faceType = CharacterManager.FaceType.SP_2;
		}

		GameSaveData.CharacterType charaType = GameSaveData.GetSelectCharacter();
		if( charaType == GameSaveData.CharacterType.RANDOM )
		{
			// Random.Range with int arguments excludes the upper bound, so the result runs from
			// SAMPLE to NUM minus one.
			charaType = ( GameSaveData.CharacterType )UnityEngine.Random.Range( ( int )GameSaveData.CharacterType.SAMPLE, ( int )GameSaveData.CharacterType.NUM );
		}
		
		int wordIndex = UnityEngine.Random.Range( 0, CharacterWordList.Length );
		
		SingletonCustom<CharacterManager>.Instance.ShowWord( CharacterWordList[ wordIndex ], 0.5f );
		// The voice is VOICE_FOCUS plus the word index, so the voices must be declared in
		// CharacterWordList's order; word 2 plays VOICE_FOCUS + 2.
		SingletonCustom<AudioManager>.Instance.VoicePlay( ( AudioManager.VOICE_GIRL_INDEX )( ( int )AudioManager.VOICE_GIRL_INDEX.VOICE_FOCUS+ wordIndex ), false, 0, 1f, 1f, 0.5f );
		
		
		SingletonCustom<CharacterManager>.Instance.Show( ( int )charaType, charAnchor.position, faceType, 0.9f, true, 0.5f );
		SingletonCustom<CharacterManager>.Instance.Hide( 1.5f, true, 0.5f );

		StartCoroutine( _HideCharaWord() );
	}

	private IEnumerator _HideCharaWord()
	{
		// Waits the same 1.5 s that is passed to Hide before removing the word.
		yield return new WaitForSeconds( 1.5f );
		SingletonCustom<CharacterManager>.Instance.HideWord();
	}

	// スプライト更新.
	public void UpdateSprite()
	{
		var deuceData = CAC.MGM.GetDeuceData();

		switch( GameSaveData.GetSelectMainGameMode() )
		{
			case GameSaveData.MainGameMode.SINGLE:							// シングルのエリアバトルは特別なので..
			case GameSaveData.MainGameMode.NETWORK:
			case GameSaveData.MainGameMode.TOURNAMENT:
				// ポイント.
				for( int i=0; i < arraySinglePoint.Length; i++ )
				{
					arraySinglePoint[ i ].Set( i, CAC.MGM.ArrayPoint[ i ], deuceData );
				}
				break;									
			case GameSaveData.MainGameMode.MULTI:							
				if( CAC.MGM.IsMultiCpuBattle )
				{ 
					// シングル演出でOK.
					for( int i=0; i < arraySinglePoint.Length; i++ )
					{
						arraySinglePoint[ i ].Set( i, CAC.MGM.ArrayPoint[ i ], deuceData );
					}
				}
				else
				{
					// ポイント.
					for( int i=0; i < arrayMultiFrontPoint.Length; i++ )
					{
						// Both rows get the same values, one per player index.
						arrayMultiFrontPoint[ i ].Set( i, CAC.MGM.ArrayPoint[ i ], deuceData );
					}
					for( int i=0; i < arrayMultiBackPoint.Length; i++ )
					{
						arrayMultiBackPoint[ i ].Set( i, CAC.MGM.ArrayPoint[ i ], deuceData );
					}
				}
				break;
		}
	}
	
	// アニメーションを使用して更新.
	public void CallAnimUpdateSprite()
	{
		// Same refresh as UpdateSprite, with the point sound added.
		UpdateSprite();

		// 得点音.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.POINT_GET, false );
	}

	// ----- protectedメンバ関数 -----

	// ----- privateメンバ関数 -----
}
