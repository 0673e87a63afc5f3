/*
 * Drives the online battle result screen. OnEnable registers LayerEnd as the current layer's close
 * callback with SceneManager, and IsActive checks that same registration. As a result, the close
 * and share buttons do nothing unless this screen owns the current layer. Open sets the area
 * artwork and reads the stored network result. It then plays the win or lose animation and
 * particle effect, records the result in PlayerPrefs, and fills in both players' names and titles.
 * Closing the layer or pressing the close button moves to the ONLINE_BATTLE scene.
 */
using UnityEngine;
using System.Collections;

public class OnlineResultManager : MonoBehaviour
{
	// ホール情報.
	[SerializeField][Header("エリア番号")]
	tk2dClippedController areaNo;
	[SerializeField][Header("エリア名")]
	tk2dClippedController areaName;
	[SerializeField][Header("ホール情報")]
	GameObject holeData;
	[SerializeField][Header("ホール")]
	TextMesh holeText;
	[SerializeField][Header("ホール番号")]
	TextMesh holeNoText;
	[SerializeField][Header("結果画像")]
	tk2dSprite resultSprite;
	// プレイヤー.
	[SerializeField][Header("プレイヤー名テキスト")]
	TextMesh[] playerNameText;
	// 称号情報.
	[SerializeField][Header("称号名テキスト")]
	TextMesh[] achieveNameText;
	[SerializeField][Header("勝ち負けマーク")]
	private tk2dSprite[] resultMark;
	// 最終結果情報.
	[SerializeField][Header("最終結果文字")]
	GameObject finalResultText;
	// 効果.
	[SerializeField][Header("結果エフェクト")]
	private ParticleSystem[] resultEffect;
	[SerializeField][Header("結果エフェクトアンカー")]
	Transform resultEffectAnchor;
	[SerializeField][Header("背景勝利エフェクト")]
	private ParticleSystem backWinEffect;
	[SerializeField][Header("背景エフェクト")]
	private ParticleSystem backEffect;

	// オブジェクト有効時.
	void OnEnable ()
	{
		// レイヤーを開く.
		OpenLayer();
	}

	/// <summary>
	/// レイヤーが閉じたら呼ばれる.
	/// </summary>
	private void LayerEnd( SceneManager.LayerCloseType _closeType )
	{
		// Whatever the close type, leaving the layer returns to the online battle scene.
		ReturnOnlineHome();
	}

	/// <summary>
	/// レイヤーを開かせる.
	/// </summary>
	private void OpenLayer()
	{
		// 自分へのコールバックを登録する.
		SceneManager.Instance.
			AddNowLayerCloseCallBack( this.LayerEnd );
	}

	/// <summary>
	/// レイヤーが自身か.
	/// </summary>
	private bool IsActive()
	{
		// Compares delegates, so this is true only while the close callback registered for the
		// current layer is this instance's LayerEnd.
		return ( SceneManager.Instance.
			GetNowLayerCloseCallBack() == this.LayerEnd );
	}
	
	/// <summary>
	/// オンライン結果を表示.
	/// </summary>
	public void Open()
	{
		// Replaces the two characters after "area" in areaName's texture name with the selected
		// area as two digits, and gives areaNo the same name. For example, "bg_area01" with area 3
		// becomes "bg_area03". Replace changes every occurrence of those two characters in the
		// name.
		areaNo.TextureName = areaName.TextureName = areaName.TextureName.Replace(
			areaName.TextureName.Substring( areaName.TextureName.IndexOf( "area" ) + 4 , 2 ) , GameSaveData.GetSelectArea().ToString("D2"));

		// The final result text grows from zero height, starting after 0.2 s and lasting 0.5 s.
		iTween.ScaleFrom( finalResultText .gameObject , iTween.Hash(
			iTween.PARAM_LIST.Y , 0 , iTween.PARAM_LIST.TIME , 0.5f , iTween.PARAM_LIST.DELAY , 0.2f , iTween.PARAM_LIST.EASE_TYPE , iTween.EaseType.easeOutBack ) );

		int networkResult = GameSaveData.GetNetworkResult();
		Debug.Log( "win..:" +GameSaveData.GetNetworkResult());
		Debug.Break();
		// Only a result equal to CAC.MRM.MAIN_PLAYER_RACKET_NO takes the win branch; every other
		// value takes the lose branch.
		if ( networkResult == CAC.MRM.MAIN_PLAYER_RACKET_NO )
		{
			resultSprite.SetSprite( "text_win" );
			// Stores 0 for a win and 1 for a loss under DEFINE_BATTLE_RESULT. The same number
			// picks the resultEffect entry.
			PlayerPrefs.SetInt("DEFINE_BATTLE_RESULT", 0);
			PlayWinProduction();
			StartCoroutine(PlayResultEffect(1.0f, 0));
			backWinEffect.gameObject.SetActive( true );
			resultMark[0].SetSprite("c");
			resultMark[1].SetSprite("e");
			Debug.Log("勝利");
		}
		else
		{
			resultSprite.SetSprite( "text_lose" );
			PlayerPrefs.SetInt("DEFINE_BATTLE_RESULT", 1);
			PlayLoseProduction();
			StartCoroutine(PlayResultEffect(1.0f, 1));
			backEffect.gameObject.SetActive( true );
			resultMark[0].SetSprite("e");
			resultMark[1].SetSprite("c");
			Debug.Log("敗北");
		}


		playerNameText[0].text = NiftyNetwork.Instance.myData.userName;
		playerNameText[1].text = NiftyNetwork.Instance.rivalData.userName;
		// Titles are built as in the ranking popup, but the indices are used directly. myData and
		// rivalData must therefore hold in-range title and link indices, or the lookup throws.
		achieveNameText[0].text = OnlineUserData.AchiveList[NiftyNetwork.Instance.myData.achieve1, 0] + OnlineUserData.AchiveLinkList[NiftyNetwork.Instance.myData.achieveLink] + OnlineUserData.AchiveList[NiftyNetwork.Instance.myData.achieve2, 0];
		achieveNameText[1].text = OnlineUserData.AchiveList[NiftyNetwork.Instance.rivalData.achieve1, 0] + OnlineUserData.AchiveLinkList[NiftyNetwork.Instance.rivalData.achieveLink] + OnlineUserData.AchiveList[NiftyNetwork.Instance.rivalData.achieve2, 0];
	}
	
	/// <summary>
	/// 勝利演出.
	/// </summary>
	private void PlayWinProduction()
	{
		// The sprite starts at zero scale. After 1 s it grows to full size over 0.5 s while
		// rotating to -1080 degrees about z, which is three full turns.
		resultSprite.transform.SetLocalScale(0.0f, 0.0f, 1.0f);
		iTween.ScaleTo(resultSprite.gameObject, iTween.Hash(
			"x", 1.0f,
			"y", 1.0f,
			"delay", 1.0f,
			"time", 0.5f,
			"easetype", iTween.EaseType.easeOutBack));

		iTween.RotateTo(resultSprite.gameObject, iTween.Hash(
			"z", -1080.0f,
			"delay", 1.0f,
			"time", 0.5f));
	}

	/// <summary>
	/// 敗北演出.
	/// </summary>
	private void PlayLoseProduction()
	{
		// The sprite starts at zero alpha. After a 1 s delay, ValueTo calls SetFadeAlpha on every
		// update with a value rising linearly from 0 to 1 over 1 s.
		resultSprite.color = new Color( 1.0f , 1.0f , 1.0f , 0.0f );

		// フェードインさせる.
		iTween.ValueTo( this.gameObject , iTween.Hash(
			"from" , 0.0f , "to" , 1.0f , "delay" , 1.0f , "time" , 1.0f , "easetype" , iTween.EaseType.linear , "onupdate" , "SetFadeAlpha" ) );
	}

	/// <summary>
	/// フェードの設定.
	/// </summary>
	private void SetFadeAlpha( float _value )
	{
		// Only alpha changes; the sprite stays white-tinted.
		resultSprite.color = new Color( 1.0f , 1.0f , 1.0f , _value );
	}

	/// <summary>
	/// 引き分け演出.
	/// </summary>
	private void PlayDrawProduction()
	{
		// After 1 s, the sprite grows to full size over 0.3 s and shakes up to 12 units on x and y
		// for 1 s.
		resultSprite.transform.SetLocalScale(0.0f, 0.0f, 1.0f);
		iTween.ScaleTo(resultSprite.gameObject, iTween.Hash(
			"x", 1.0f,
			"y", 1.0f,
			"delay", 1.0f,
			"time", 0.3f));
		iTween.ShakePosition(resultSprite.gameObject, iTween.Hash(
			"x", 12.0f,
			"y", 12.0f,
			"delay", 1.0f,
			"time", 1.0f));
	}

	/// <summary>
	/// エフェクト演出処理.
	/// </summary>
	private	IEnumerator PlayResultEffect(float waitTime, int _effectNo)
	{
		// With a 1.0 s wait, the effect starts at the same moment as the result sprite animation,
		// which has a 1 s delay.
		yield return new WaitForSeconds( waitTime );

		// The clone is placed at the anchor's position but parented to the result sprite's parent.
		GameObject effect = Instantiate( resultEffect[_effectNo].gameObject , resultEffectAnchor.position , Quaternion.identity , resultSprite.transform.parent );

		if(_effectNo == 0)
		{
			AudioManager.Instance.SePlay(AudioManager.SE_INDEX.CHEER);
		}
		else if(_effectNo == 1)
		{
			AudioManager.Instance.SePlay(AudioManager.SE_INDEX.CHEER);
		}
		else if(_effectNo == 2)
		{
			AudioManager.Instance.SePlay(AudioManager.SE_INDEX.CHEER);
		}
	}

	/// <summary>
	/// オンラインホーム帰宅.
	/// </summary>
	private void ReturnOnlineHome()
	{
		SceneManager.Instance.NextScene( SceneManager.SceneType.ONLINE_BATTLE , LoadingManager.FADE_TYPE.OUT , false , 0);
	}


	/// <summary>
	/// X 押したとき処理.
	/// </summary>
	public void ClickCloseButton()
	{
		if( !IsActive() )
		{
			return;
		}
		// Moves to the same scene as ReturnOnlineHome, then plays the button sound.
		SceneManager.Instance.NextScene( SceneManager.SceneType.ONLINE_BATTLE , LoadingManager.FADE_TYPE.OUT , false , 0 );
		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// Twitter 押したとき処理.
	/// </summary>
	public void ClickTwitterButton()
	{
		// Like the close button, both share buttons are ignored unless IsActive holds.
		if( !IsActive() )
		{
			return;
		}
		PostShare.ToTwitter(string.Empty, string.Empty);
		AudioManager.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}
	
	/// <summary>
	/// Line 押したとき処理.
	/// </summary>
	public void ClickLineButton()
	{
		if( !IsActive() )
		{
			return;
		}
		PostShare.ToLINE(string.Empty);
		AudioManager.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

}
