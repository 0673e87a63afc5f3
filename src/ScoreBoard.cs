/*
 * Shows the tennis-style point display for two sides, switching between plain scores and the deuce
 * or advantage markers. Init sets both texts to 0 with the markers hidden. Refresh first restores
 * the visibility baseline, then asks the game manager for the deuce state and either looks up each
 * side's point in SCORE_TABLE or shows the matching marker.
 */
using UnityEngine;
using TMPro;

public class ScoreBoard : MonoBehaviourExtension
{
	//==========================================
	// SerializeField
	//==========================================

	/// <summary>
	/// ポイント用テキスト
	/// </summary>
	[SerializeField, Header("ポイント用テキスト")]
	private TextMeshPro[] arraySinglePointText;

	/// <summary>
	/// デュース表示
	/// </summary>
	[SerializeField, Header("デュース表示")]
	private GameObject[] arraySingleDeuce;

	/// <summary>
	/// アドバンテージ表示
	/// </summary>
	[SerializeField, Header("アドバンテージ表示")]
	private GameObject[] arraySingleAdvantage;



	/// <summary>
	/// スコアボード更新
	/// </summary>
	public void Refresh()
	{
		// 一旦表示をリセット
		for( int i = 0; i < arraySinglePointText.Length; i++ ) arraySinglePointText[i].gameObject.SetActive( true );
		for( int i = 0; i < arraySingleDeuce.Length; i++ ) arraySingleDeuce[i].SetActive( false );
		for( int i = 0; i < arraySingleAdvantage.Length; i++ ) arraySingleAdvantage[i].SetActive( false );

		/* スコアの表示タイプ取得 */
		MainGameManager.DeuceData deuce_data = CAC.MGM.GetDeuceData();

		// 通常点数表示
		if( deuce_data == MainGameManager.DeuceData.NONE )
		{
			// ポイント表示
			for( int i = 0; i < arraySinglePointText.Length; i++ )
			{
				// A point beyond the table's range leaves that side's previous text unchanged.
				if( SingletonCustom<MainGameManager>.Instance.ArrayPoint[i] < GameDataParams.SCORE_TABLE.Length )
				{
					arraySinglePointText[i].text = GameDataParams.SCORE_TABLE[ SingletonCustom<MainGameManager>.Instance.ArrayPoint[i] ];
				}
			}
		}
		// デュース関係
		else
		{
			// In any deuce state the point texts are hidden first, and only the ones that state
			// needs are turned back on.
			for( int i = 0; i < arraySinglePointText.Length; i++ ) arraySinglePointText[i].gameObject.SetActive( false );
			switch( deuce_data )
			{
				case MainGameManager.DeuceData.DEUCE:
				{
					// デュース表示のオン
					for( int i = 0; i < arraySingleDeuce.Length; i++ ) arraySingleDeuce[i].SetActive( true );
					break;
				}
				// AD_1 shows the advantage marker on side 0 and 40 on side 1; AD_2 mirrors this.
				case MainGameManager.DeuceData.AD_1:
				{
					// プレイヤー１アドバンテージ表示
					arraySingleAdvantage[0].SetActive( true );
					arraySinglePointText[1].gameObject.SetActive( true );
					arraySinglePointText[1].text = "40";
					break;
				}
				case MainGameManager.DeuceData.AD_2:
				{
					// プレイヤー２アドバンテージ表示
					arraySinglePointText[0].gameObject.SetActive( true );
					arraySinglePointText[0].text = "40";
					arraySingleAdvantage[1].SetActive( true );
					break;
				}
			}
		}
	}



	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		for( int i = 0; i < arraySingleDeuce.Length; i++ ) arraySingleDeuce[i].SetActive( false );
		for( int i = 0; i < arraySingleAdvantage.Length; i++ ) arraySingleAdvantage[i].SetActive( false );
		for( int i = 0; i < arraySinglePointText.Length; i++ )
		{
			arraySinglePointText[i].gameObject.SetActive( true );
			arraySinglePointText[i].text = "0";
		}
	}
}
