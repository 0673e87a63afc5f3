/*
 * Draws one score as digit sprites, or as a deuce or advantage image. Awake caches half the first
 * digit's width and its local position as PosDefault. Set clamps the number and picks the image
 * from the deuce state. ShowPoint then splits the number into digits, with the ones digit in
 * element 0, and centers them.
 */
using UnityEngine;


// ポイント情報.
public class ScoreSprite : MonoBehaviourExtension
{

	// ----- internal型 宣言 -----

	// ----- privateメンバ定数 -----

	// ----- privateメンバ変数 -----

	private float sizeSprite;

	// ----- publicメンバ変数 -----

	[HeaderAttribute( "スプライト間スペース" )] public float marginNum;
	[SerializeField][Header( "数字表示用スプライト" )] tk2dSprite[] arraySpNum;
	[HeaderAttribute( "スプライト名称" )] public string spriteName = string.Empty;
	[HeaderAttribute( "デュース名称" )] public string deuceSpriteName = string.Empty;
	[HeaderAttribute( "アドバンテージ名称" )] public string  adSpriteName = string.Empty;

	// ----- publicメンバ定数 -----

	// ----- externメンバ変数 -----

	// ----- 非publicメンバ変数 -----

	// ----- プロパティ -----

	// 標準アンカーポジション.
	public Vector3 PosDefault{ get; set; }

	// ----- Unityイベント関数 -----
	void Awake()
	{
		// With no digit sprites, sizeSprite stays 0 and PosDefault stays Vector3.zero.
		if( arraySpNum.Length > 0 )
		{
			sizeSprite = arraySpNum[ 0 ].GetComponent<Renderer>().bounds.size.x * 0.5f ;
			PosDefault = arraySpNum[ 0 ].transform.localPosition;
		}
	}

	// ----- publicメンバ関数 -----

	/// <summary>
	/// 設定.
	/// </summary>
	/// <param name="_no">何番目か.</param>
	/// <param name="_num">表示する数字.</param>
	/// <param name="_deuceData">The Deuce data.</param>
	public void Set( int _no, int _num, MainGameManager.DeuceData _deuceData )
	{

		// Example: if SCORE_TABLE had 5 entries, any value of 4 or more shows as 4.
		if( _num >= GameDataParams.SCORE_TABLE.Length - 1 )
		{
			_num = GameDataParams.SCORE_TABLE.Length - 1;
		}
		
		switch( _deuceData )
		{
			case MainGameManager.DeuceData.NONE:
				ShowPoint( _num );
				break;
			case MainGameManager.DeuceData.DEUCE:
				// Only element 0 changes; the other digit sprites keep their previous state. An
				// empty name falls back to "point_deuce".
				if( deuceSpriteName != string.Empty )
				{
					arraySpNum[ 0 ].SetSprite( deuceSpriteName );						// 画像設定.
					arraySpNum[ 0 ].gameObject.SetActive( true );
				}
				else
				{
					arraySpNum[ 0 ].SetSprite( "point_deuce" );							// 画像設定( 未設定もこの画像 ).
					arraySpNum[ 0 ].gameObject.SetActive( true );
				}
				break;
			case MainGameManager.DeuceData.AD_1:
				// AD_1 puts the advantage image on player 0 and the plain number on the other;
				// AD_2 mirrors this for player 1.
				if( _no == 0 )
				{
					if( adSpriteName != string.Empty )
					{
						arraySpNum[ 0 ].SetSprite( adSpriteName );						// 画像設定.
						arraySpNum[ 0 ].gameObject.SetActive( true );
					}
					else
					{
						arraySpNum[ 0 ].SetSprite( "point_adv" );						// 画像設定　（ 未設定もこの画像 ）.
						arraySpNum[ 0 ].gameObject.SetActive( true );
					}
				}
				else
				{
					ShowPoint( _num );
				}
				break;
			case MainGameManager.DeuceData.AD_2:
				if( _no == 1 )
				{
					if( adSpriteName != string.Empty )
					{
						arraySpNum[ 0 ].SetSprite( adSpriteName );						// 画像設定.
						arraySpNum[ 0 ].gameObject.SetActive( true );
					}
					else
					{
						arraySpNum[ 0 ].SetSprite( "point_adv" );						// 画像設定.
						arraySpNum[ 0 ].gameObject.SetActive( true );
					}
				}
				else
				{
					ShowPoint( _num );
				}
				break;
		}
	}

	// ポイント情報の最終処理.
	private void ShowPoint( int _num )
	{
		// The digit count comes from the decimal text. For example 15 gives 2: element 0 shows 5,
		// element 1 shows 1, and later elements are hidden.
		int wkSpNum = _num.ToString().Length;
		
		for( int i=0; i < arraySpNum.Length; ++i )
		{
			arraySpNum[ i ].gameObject.SetActive( i < wkSpNum );
			if( arraySpNum[ i ].gameObject.activeSelf == true )
			{
				arraySpNum[ i ].SetSprite( spriteName + _num % 10 );			// 画像設定.
				_num /= 10;
			}
		}

		// sizeSprite is half a digit width, so x = sizeSprite*(n-1) - i*2*sizeSprite. With two
		// digits they sit at plus and minus half a width, centered on x 0 with the ones digit on
		// the right. Hidden elements are moved too.
		float tmpSpaceW = sizeSprite * ( wkSpNum - 1 );

		// 配置する.
		for( int i=0; i < arraySpNum.Length; ++i )
		{
			arraySpNum[ i ].transform.SetLocalPositionX(
				tmpSpaceW - i * ( sizeSprite * 2 ) 
			);
		}
	}

	// ----- protectedメンバ関数 -----
	
	// ----- privateメンバ関数 -----
	
}
