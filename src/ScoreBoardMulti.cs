/*
 * Animates and refreshes a two-player scoreboard of points, won-set markers and game counts, all
 * read from CAC.MGM. Refresh redraws everything at once. The coroutines instead shrink a
 * game-count sprite to zero, swap its image and bounce it back. _GetSetProduction chains a game
 * bump, a one-second pause, a reset of that count to zero, and a bounce plus particle burst on the
 * set marker picked by the current set count.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBoardMulti : MonoBehaviourExtension
{
	// ----- 定数・構造体 -----

	// ----- publicメンバ変数 -----

	[SerializeField][Header( "ポイント" )] ScoreSprite[] arrayPointSprite;
	/// <summary>
	/// One marker per possible set; Refresh hides markers at or beyond the configured set count and
	/// brightens those already won.
	/// </summary>
	[SerializeField][Header( "手前プレイヤーセット画像" )] tk2dSprite[] arrayFrontPlaterSetSprite;
	[SerializeField][Header( "奥プレイヤーセット画像" )] tk2dSprite[] arrayBackPlayerSetSprite;
	[SerializeField][Header( "手前プレイヤーゲーム画像" )] tk2dSpriteController arrayFrontPlaterGameSprite;
    [SerializeField][Header( "奥プレイヤーゲーム画像" )] tk2dSpriteController arrayBackPlayerGameSprite;

	[SerializeField][Header( "ゲーム画像" )] tk2dSprite[] arrayGameMaxSprite;

	// ----- externメンバ変数 -----

	// ----- 非public変数 -----

	// ----- Unityイベント関数 -----

	
	// ----- publicメンバ関数 -----

	/// <summary>
	/// スコア画像演出.
	/// </summary>
	/// <param name="_racket_no">ラケット（プレイヤー）ナンバー</param>
	public void ShowSetEffect( int _racket_no, int _getType )
	{
		// Shows one more than the stored game count, so a stored 2 becomes sprite "game_point_3";
		// any racket number other than 0 uses the back-side sprite.
		if( _racket_no == 0 ) StartCoroutine( _AddGame( arrayFrontPlaterGameSprite.Sprite, CAC.MGM.ArrayGame[ _racket_no ] + 1 ) );
		else StartCoroutine( _AddGame( arrayBackPlayerGameSprite.Sprite, CAC.MGM.ArrayGame[ _racket_no ] + 1 ) );
	}

	// 画像の更新.
	private IEnumerator _AddGame( tk2dSprite _gameNum, int _game )
	{
		iTween.ScaleTo( _gameNum.gameObject, iTween.Hash(
			iTween.PARAM_LIST.X, 0f, 
			iTween.PARAM_LIST.Y, 0f, 
			iTween.PARAM_LIST.TIME, 0.2f, 
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
		) );

		// The wait equals the 0.2 s shrink, so the image is swapped while the sprite is at zero
		// scale and the change only appears as it grows back.
		yield return new WaitForSeconds( 0.2f );

		_gameNum.SetSprite( "game_point_" + _game );			// 画像設定.

		iTween.ScaleTo( _gameNum.gameObject, iTween.Hash(
			iTween.PARAM_LIST.X, 1f, 
			iTween.PARAM_LIST.Y, 1f, 
			iTween.PARAM_LIST.TIME, 0.2f, 
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
		) );
	}

	// 画像の更新.
	private IEnumerator _ResetGame( tk2dSprite _gameNum )
	{
		iTween.ScaleTo( _gameNum.gameObject, iTween.Hash(
			iTween.PARAM_LIST.X, 0f, 
			iTween.PARAM_LIST.Y, 0f, 
			iTween.PARAM_LIST.TIME, 0.2f, 
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
		) );

		yield return new WaitForSeconds( 0.2f );

		// Same shrink, swap and grow sequence as _AddGame, but the image is always set to a game
		// count of zero.
		_gameNum.SetSprite( "game_point_0" );			// 画像設定.

		iTween.ScaleTo( _gameNum.gameObject, iTween.Hash(
			iTween.PARAM_LIST.X, 1f, 
			iTween.PARAM_LIST.Y, 1f, 
			iTween.PARAM_LIST.TIME, 0.2f, 
			iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
		) );
	}

	private IEnumerator _GetSetProduction( int _racket_no )
	{
		// _AddGame takes about 0.4 s, so the one-second wait below lets it finish before
		// _ResetGame animates the same sprite.
		if( _racket_no == 0 ) StartCoroutine( _AddGame( arrayFrontPlaterGameSprite.Sprite, CAC.MGM.ArrayGame[ _racket_no ] + 1 ) );
		else StartCoroutine( _AddGame( arrayBackPlayerGameSprite.Sprite, CAC.MGM.ArrayGame[ _racket_no ] + 1 ) );

		// セットを取られた相手の得点が更新されるまで待つ.
		yield return new WaitForSeconds( 1.0f );

		if( _racket_no == 0 ) StartCoroutine( _ResetGame( arrayFrontPlaterGameSprite.Sprite ) );
		else StartCoroutine( _ResetGame( arrayBackPlayerGameSprite.Sprite ) );

		// The side is chosen here by CAC.MRM.MAIN_PLAYER_RACKET_NO rather than by 0. The marker at
		// index CAC.MGM.ArraySet[0] jumps to triple size and bounces back to 1 over 0.35 s, so
		// with one set held the second marker pops.
		if( _racket_no == CAC.MRM.MAIN_PLAYER_RACKET_NO )								// プレイヤーの場合.
		{
			// アニメーション.
			arrayFrontPlaterSetSprite[ CAC.MGM.ArraySet[ 0 ] ].transform.SetLocalScale( 3, 3, 1 );
			iTween.ScaleTo( arrayFrontPlaterSetSprite[CAC.MGM.ArraySet[0]].gameObject, iTween.Hash(
				iTween.PARAM_LIST.X, 1.0f, 
				iTween.PARAM_LIST.Y, 1.0f, 
				iTween.PARAM_LIST.TIME, 0.35f, 
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
			) );
			GameObject ef_obj;
			// The prefab is loaded from Resources on each call, placed at the marker's origin at
			// 0.3 scale, and destroyed 1.3 s later through WaitAfterExec.
			ef_obj = Instantiate( Resources.Load( "PointEffect" ) ) as GameObject;
			ef_obj.GetComponent<ParticleSystem>().Play();
			ef_obj.transform.parent = arrayFrontPlaterSetSprite[ CAC.MGM.ArraySet[ 0 ] ].transform;
			ef_obj.transform.localPosition = Vector3.zero;
			ef_obj.transform.SetLocalScale( 0.3f, 0.3f, 0.3f );
			WaitAfterExec( 1.30f, () => { Destroy( ef_obj ); } );
		}
		else
		{
			// アニメーション.
			arrayBackPlayerSetSprite[ CAC.MGM.ArraySet[ 1 ] ].transform.SetLocalScale( 3, 3, 1 );
			iTween.ScaleTo( arrayBackPlayerSetSprite[ CAC.MGM.ArraySet[ 1 ] ].gameObject, iTween.Hash(
				iTween.PARAM_LIST.X, 1.0f, 
				iTween.PARAM_LIST.Y, 1.0f, 
				iTween.PARAM_LIST.TIME, 0.35f, 
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
			) );
			GameObject ef_obj;
			ef_obj = Instantiate( Resources.Load( "PointEffect" ) ) as GameObject;
			ef_obj.GetComponent<ParticleSystem>().Play();
			ef_obj.transform.parent = arrayBackPlayerSetSprite[ CAC.MGM.ArraySet[ 1 ] ].transform;
			ef_obj.transform.localPosition = Vector3.zero;
			ef_obj.transform.SetLocalScale( 0.3f, 0.3f, 0.3f );
			WaitAfterExec( 1.30f, () => { Destroy( ef_obj ); } );
		}

		// 得点音.
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.POINT_GET, false );
	}

	// 更新.
	public void Refresh( bool _pointOnly = false )
	{
		var deuceData = CAC.MGM.GetDeuceData();

		// ポイント.
		for( int i=0; i < arrayPointSprite.Length; i++ )
		{
			// Element i is player i and shows CAC.MGM.ArrayPoint[i], so this array must not be
			// longer than that one.
			arrayPointSprite[ i ].Set( i, CAC.MGM.ArrayPoint[ i ], deuceData );
		}

		// セット・ゲーム数以外の更新はしない.
		if( _pointOnly )
		{
			return;
		}

		// セットが指定数に達したセットは非表示に.
		// セット.
		for( int i=0; i < arrayFrontPlaterSetSprite.Length; ++i )
		{
			// Example: with a setting of 3 sets and 1 set won, marker 0 is white, markers 1 and 2
			// are drawn at 40% alpha, and markers from 3 up get a fully transparent color.
			if( i >= GameSaveData.GetMainGameSetSetting() )
			{
				arrayFrontPlaterSetSprite[ i ].color = new Color( 0, 0, 0, 0 );
			}
			else
			{
				arrayFrontPlaterSetSprite[ i ].color = i < CAC.MGM.ArraySet[ 0 ] ? Color.white : new Color( 1, 1, 1, 0.4f );
			}
		}
		for( int i=0; i < arrayBackPlayerSetSprite.Length; ++i )
		{
			if( i >= GameSaveData.GetMainGameSetSetting() )
			{
				arrayBackPlayerSetSprite[ i ].color = new Color( 0, 0, 0, 0 );
			}
			else
			{
				arrayBackPlayerSetSprite[ i ].color = i < CAC.MGM.ArraySet[ 1 ] ? Color.white : new Color( 1, 1, 1, 0.4f );
			}
		}

		// ゲーム.
		arrayFrontPlaterGameSprite.TextureName = "game_point_" + CAC.MGM.ArrayGame[0];
		// Both game counts are written as stored, without the +1 or the scale animation used by
		// _AddGame.
		arrayBackPlayerGameSprite.TextureName = "game_point_" + CAC.MGM.ArrayGame[1];

		// 取るゲーム数を変更.
		for( int i=0; i < arrayGameMaxSprite.Length; i++ )
		{
			// Every game-max sprite shows the configured games-to-win setting; a setting of 4
			// gives "game_point_4".
			arrayGameMaxSprite[i].SetSprite( "game_point_" + GameSaveData.GetMainGameGameSetting() );			// 画像設定.
		}

	}
}
