/*
 * Drives the end-of-match result screen for four play modes. Init hides every mode root; Show then
 * stops the gauge sound and BGM, activates the root whose index equals the selected mode's enum
 * value, and hands off to one per-mode setup method. Those methods read match state, such as sets
 * won or area reached, from the game manager and save data. They write back records and points,
 * choose win or lose sprites and effects, and schedule the reveal animations through timed
 * callbacks and iTween so elements pop in on a fixed timeline. The point-get button and the video
 * ad callback handle later player interaction.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class Result : MonoBehaviourExtension
{
	//==========================================
	// SerializeField
	//==========================================

	// モード別レイアウトルート
	[SerializeField, Header("モード別レイアウトルート")]
	private GameObject[] arrayRoot;

	//==================================================
	// 一人用
	//==================================================

	// 一人用到達エリア（今回）ルート
	[SerializeField, Header("一人用到達エリア（今回）ルート")]
	private Transform rootSingleCurrentAreaNum;

	// 一人用到達エリア（今回）スプライトルート
	[SerializeField, Header("一人用到達エリア（今回）スプライトルート")]
	private Transform rootSingleCurrentSpriteRoot;

	// 一人用到達エリア（今回）スプライト配列
	[SerializeField, Header("一人用到達エリア（今回）スプライト配列")]
	private tk2dSprite[] arraySingleCurrentSpAreaNum;

	// 一人用到達エリア（最高）ルート
	[SerializeField, Header("一人用到達エリア（最高）ルート")]
	private Transform rootSingleRecordAreaNum;

	// 一人用到達エリア（最高）スプライト配列
	[SerializeField, Header("一人用到達エリア（最高）スプライト配列")]
	private tk2dSprite[] arraySingleRecordSpAreaNum;

	// 一人用獲得ポイント
	[SerializeField, Header("一人用獲得ポイント")]
	private TextMesh textGetPoint;

	// 結果発表タイトル
	[SerializeField, Header("結果発表タイトル")]
	private GameObject captionTitle;

	// 到達エリアキャプション
	[SerializeField, Header("到達エリアキャプション")]
	private GameObject captionCurrentArea;

	// 記録更新マーク
	[SerializeField, Header("記録更新マーク")]
	private tk2dSprite spNewRecordMark;

	// 記録更新時エフェクトルート
	[SerializeField, Header("記録更新時エフェクトルート")]
	private GameObject objRecordEffectRoot;

	// アニメーションさせるボタン
	[SerializeField, Header("アニメーションさせるボタン")]
	private GameObject[] arrayAnimButton;

	// ポイントゲットボタン
	[SerializeField, Header("ポイントゲットボタン")]
	private tk2dSprite pointGetButton;

	// ポイントゲットボタン拡縮
	[SerializeField, Header("ポイントゲットボタン拡縮")]
	private ObjectStress pointGetButtonExpand;

	//==================================================
	// 対戦専用
	//==================================================

	// 対戦用プレイヤー勝敗画像
	[SerializeField, Header("対戦用プレイヤー勝敗画像")]
	private tk2dSprite[] arrayPlayerResultSp;

	// CPU対戦用プレイヤー勝敗画像
	[SerializeField, Header("CPU対戦用プレイヤー勝敗画像")]
	private tk2dSprite arrayPlayerResultSpCpu;

	// アニメーションさせるボタン
	[SerializeField, Header("アニメーションさせるボタン")]
	private GameObject[] arrayAnimButtonMulti;

	//==================================================
	// 全国遠征用
	//==================================================

	// 勝敗表示画像
	[SerializeField, Header("勝敗表示画像")]
	private tk2dSprite[] arrayNetworkResultSp;

	// 全国遠征用キャラ表示位置用アンカー
	[SerializeField, Header("全国遠征用キャラ表示位置用アンカー")]
	private GameObject networkCharAnchor;

	//==================================================
	// トーナメント用
	//==================================================

	// 勝敗表示画像
	[SerializeField, Header("勝敗表示画像")]
	private tk2dSprite[] arrayTounamentResultSp;

	// トーナメント用キャラ表示位置用アンカー
	[SerializeField, Header("トーナメント用キャラ表示位置用アンカー")]
	private GameObject tounamentCharAnchor;



	/// <summary>
	/// 獲得ポイントテキスト位置Ｘ座標配列（モードごとに用意）
	/// </summary>
	private readonly float[] ARRAY_CURRENT_TEXT_POS_X = new float[]{ 0f, -40f, -95f };
	/// <summary>
	/// Horizontal offsets for the digit roots, indexed by digit count minus one rather than by
	/// mode: a current area of 27 has two digits and moves its root to X -40, and a two-digit
	/// record moves to -26. With three entries each, both cover values of one to three digits.
	/// </summary>
	private readonly float [] ARRAY_RECORD_TEXT_POS_X = new float[]{ 0f, -26f, -52f };



	/// <summary>
	/// 広告可能フラグ判断用間隔時間
	/// </summary>
	private float intervalTime = 0f;


	/// <summary>
	/// 表示してるか
	/// </summary>
	public bool IsShow()
	{
		// Reports shown when any mode root is active; with an empty root array it returns false.
		for( int i = 0; i < arrayRoot.Length; i++ )
		{
			if( arrayRoot[i].activeSelf )return true;
		}

		return false;
	}


	/// <summary>
	/// リザルト表示
	/// </summary>
	public void Show()
	{
		SingletonCustom<AudioManager>.Instance.SeStop( AudioManager.SE_INDEX.MAX_GAUGE );
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );

		GameSaveData.MainGameMode mode = GameSaveData.GetSelectMainGameMode();

		// The mode's enum value is used directly as an index, so the order of arrayRoot must match
		// the order of MainGameMode.
		arrayRoot[(int)mode].SetActive( true );

		// A mode without a case here only gets its root activated.
		switch( mode )
		{
			case GameSaveData.MainGameMode.SINGLE		: SetSingleResult();	break;
			case GameSaveData.MainGameMode.MULTI		: SetMultiResult();		break;
			case GameSaveData.MainGameMode.NETWORK		: SetNetworkResult();	break;
			case GameSaveData.MainGameMode.TOURNAMENT	: SetTounamentResult();	break;
		}
	}


	/// <summary>
	/// 初期化
	/// </summary>
	public void Init()
	{
		// Hides every mode root so that after Show only the selected mode's root is active, and
		// restores the point-get button's sprite.
		for( int i = 0; i < arrayRoot.Length; i++ )
		{
			arrayRoot[i].SetActive( false );
		}

		pointGetButton.SetSprite( "pointget_2" );
	}


	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		// Accumulates frame time and runs the ad check once the total reaches one second;
		// resetting to zero drops any overshoot, so the check runs roughly once per second of
		// play.
		intervalTime += Time.deltaTime;

		if( intervalTime >= 1.0f )
		{
			// 広告が再生可能か確認
			CheckCanPlayVideoAds();

			intervalTime = 0f;
		}
	}

	/// <summary>
	/// 広告が再生可能か確認
	/// </summary>
	private void CheckCanPlayVideoAds()
	{
	}


	/// <summary>
	/// 一人用結果設定
	/// </summary>
	void SetSingleResult()
	{
		GameSaveData.SetVideoContinue( 0 );

		SingletonCustom<AudioManager>.Instance.SeStop( AudioManager.SE_INDEX.MAX_GAUGE );

		// The pulsing component stays off and the button stays at zero scale until the last
		// animated button has finished scaling in.
		pointGetButtonExpand.enabled = false;
		pointGetButtonExpand.transform.SetLocalScale( 0f, 0f );

		WaitAfterExec( 0.5f, ()=>{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SE_MAIN_GAME_RESULT );
		});


		// 到達エリアキャプションの位置保存
		Vector3 pos_caption = captionCurrentArea.transform.localPosition;
		// The caption starts 200 units to the right and fully transparent, then at 0.5 s slides
		// back to the saved X while fading in.
		captionCurrentArea.transform.SetLocalPositionX( pos_caption.x + 200f );

		// キャプションを透明にしておく
		captionCurrentArea.GetComponent<SpriteColorSetter>().SetAlpha( 0f );

		// If arrayAnimButton is empty this loop never runs, and pointGetButtonExpand is never
		// re-enabled here.
		for( int i = 0; i < arrayAnimButton.Length; ++i )
		{
			arrayAnimButton[i].transform.SetLocalScale( 0f, 0f );

			// アニメーション順番保存用配列
			float[] anim_order = new float[arrayAnimButton.Length];

			for( int j = 0; j < anim_order.Length; ++j )
			{
				// Delay per button: index 0 ends up at 1.5 s because of the overwrite below, and
				// the others at 1.7 + 0.1 × index, so with three buttons the delays are 1.5, 1.8
				// and 1.9 s.
				anim_order[i] = 1.7f + 0.1f * i;
			}
			anim_order[0] = 1.5f;

			iTween.ScaleTo( arrayAnimButton[i], iTween.Hash(
				iTween.PARAM_LIST.X, 1f,
				iTween.PARAM_LIST.Y, 1f,
				iTween.PARAM_LIST.DELAY, anim_order[i],
				iTween.PARAM_LIST.TIME, 0.5f,
				iTween.PARAM_LIST.IS_LOCAL, true,
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack
			));

			if( i == arrayAnimButton.Length - 1 )
			{
				// Fires as the last button's 0.5 s scale tween ends, e.g. 1.9 + 0.5 = 2.4 s with
				// three buttons, and starts the point-get button pulsing.
				WaitAfterExec( anim_order[i] + 0.5f, ()=>{
						pointGetButtonExpand.enabled = true;
				});
			}
		}

		// テキストベース表示拡縮
		rootSingleCurrentAreaNum.SetLocalScaleY( 0f );
		// Both digit roots start flattened on Y and grow back with elastic easing inside the 0.5 s
		// callback, 0.4 s and 0.6 s after it fires.
		rootSingleCurrentSpriteRoot.SetLocalScaleY( 0f );
		{
			int current_area = SingletonCustom<MainGameManager>.Instance.SingleAreaNum;
			int record_area = GameSaveData.GetHighestReachingArea();
			bool is_new_record = false;
			
			// 記録更新判定
			if( current_area > GameSaveData.GetHighestReachingArea() )
			{
				// Only a strictly higher area counts as a new record; a tie keeps the stored
				// value. record_area is updated too, so the record digits show the new best.
				GameSaveData.SetHighestReachingArea( current_area );
				record_area = current_area;

				is_new_record = true;

				// Hidden at zero scale until the pop-in about 2.1 s after the start.
				spNewRecordMark.transform.SetLocalScale( 0f, 0f, 0f );
			}

			// The accumulated points are read before the stored value is zeroed, so the displayed
			// amount is what was just added to the player's total.
			int get_point = GameSaveData.GetSingleAreaPoint();

			// ポイント加算
			GameSaveData.AddHavePoint( get_point );
			GameSaveData.SetSingleAreaPoint( 0 );

			// The record effect and mark are shown only on a new record; otherwise they are
			// deactivated.
			objRecordEffectRoot.SetActive( is_new_record );
			spNewRecordMark.gameObject.SetActive( is_new_record );

			// タイトル表示
			captionTitle.transform.SetLocalScale( 0f, 0f );

			// The review dialog is requested at 1.5 s, independent of the other timed steps.
			WaitAfterExec( 1.5f, ()=>{
				ReviewDialog.Show();
			});

			// At 0.4 s the title jumps to three times its size and bounces down to normal over 0.2
			// s.
			WaitAfterExec( 0.4f ,()=>{
				captionTitle.transform.SetLocalScale( 3f, 3f );
				iTween.ScaleTo( captionTitle.gameObject, iTween.Hash(
					iTween.PARAM_LIST.X, 1f,
					iTween.PARAM_LIST.Y, 1f,
					iTween.PARAM_LIST.TIME, 0.2f,
					iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
				));

			});

			// Main reveal at 0.5 s; current_area and record_area are captured here and consumed
			// digit by digit inside this callback.
			WaitAfterExec( 0.5f, ()=>{

				captionCurrentArea.GetComponent<SpriteColorSetter>().FadeIn( 2f );
				iTween.MoveTo( captionCurrentArea, iTween.Hash( iTween.PARAM_LIST.X, pos_caption.x, iTween.PARAM_LIST.TIME, 0.5f, iTween.PARAM_LIST.IS_LOCAL, true ) );

				// アニメーション開始
				int current_nbr_digits = current_area.ToString().Length;

				// アクティブ制御
				for( int i = 0; i < arraySingleCurrentSpAreaNum.Length; ++i )
				{
					arraySingleCurrentSpAreaNum[i].gameObject.SetActive( false );
				}
				// Digits are written from the last used sprite backward, taking the lowest digit
				// each time: 27 sets sprite 1 to area_number_07 and sprite 0 to area_number_02,
				// leaving the rest inactive.
				for( int i = current_nbr_digits - 1; i >= 0; --i )
				{
					arraySingleCurrentSpAreaNum[i].gameObject.SetActive( true );
					arraySingleCurrentSpAreaNum[i].SetSprite( "area_number_0" + current_area % 10 );
					current_area /= 10;
				}

				rootSingleCurrentAreaNum.SetLocalPositionX( ARRAY_CURRENT_TEXT_POS_X[current_nbr_digits - 1] );
				iTween.ScaleTo( rootSingleCurrentAreaNum.gameObject, iTween.Hash(
					iTween.PARAM_LIST.DELAY, 0.4f,
					iTween.PARAM_LIST.Y, 1f,
					iTween.PARAM_LIST.TIME, 0.75f,
					iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutElastic
				));
				iTween.ScaleTo( rootSingleCurrentSpriteRoot.gameObject, iTween.Hash(
					iTween.PARAM_LIST.DELAY, 0.6f,
					iTween.PARAM_LIST.Y, 1f,
					iTween.PARAM_LIST.TIME, 0.75f,
					iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutElastic
				));

				// 最高記録
				int record_nbr_digits = record_area.ToString().Length;

				// アクティブ制御
				for( int i = 0; i < arraySingleRecordSpAreaNum.Length; ++i )
				{
					arraySingleRecordSpAreaNum[i].gameObject.SetActive( false );
				}

				// Same digit layout for the best area, which already includes a record set above;
				// this root is not scaled, so it appears at once.
				for( int i = record_nbr_digits - 1; i >= 0; --i )
				{
					arraySingleRecordSpAreaNum[i].gameObject.SetActive( true );
					arraySingleRecordSpAreaNum[i].SetSprite( "area_number_0" + record_area % 10 );
					record_area /= 10;
				}
				rootSingleRecordAreaNum.SetLocalPositionX( ARRAY_RECORD_TEXT_POS_X[record_nbr_digits - 1] );

				// Shown as the amount followed by a space and P, e.g. 150 P.
				textGetPoint.text = get_point + " P";

				if( is_new_record )
				{

					// 1.6 s after the reveal, about 2.1 s from the start, the mark bounces from
					// three times its size down to normal over 0.7 s.
					WaitAfterExec( 1.6f ,()=>{
						spNewRecordMark.transform.SetLocalScale( 3f, 3f, 1f );
						iTween.ScaleTo( spNewRecordMark.gameObject, iTween.Hash(
							iTween.PARAM_LIST.X, 1f,
							iTween.PARAM_LIST.Y, 1f,
							iTween.PARAM_LIST.TIME, 0.7f,
							iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce
						));

					});
				}

			}); // end of WaitAfterExec(
		} // end of テキストベース表示拡縮
	}
	/// <summary>
	/// 対戦用のサブをセット
	/// </summary>
	private void SetMultiResult()
	{
		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.DECISION );

		WaitAfterExec( 0.5f, ()=>{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SE_MAIN_GAME_RESULT );
		});

		// A player wins when their sets reach the win count for the saved set setting. Against the
		// CPU only index 0 is judged and one shared sprite shows the outcome; otherwise each entry
		// of arrayPlayerResultSp is judged by its own index, so ArraySet needs at least that many
		// entries.
		if( CAC.MGM.IsMultiCpuBattle )
		{
			if( SingletonCustom<MainGameManager>.Instance.ArraySet[0] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
			{
				arrayPlayerResultSpCpu.SetSprite( "win" );

				// Effects are placed at the effect root's position offset by the sprite's local
				// position, and parented under that root.
				GameObject effect = Instantiate(  Resources.Load( "EffectWin" ),
													CAC.LM.RootEffect.position + arrayPlayerResultSpCpu.transform.localPosition,
													Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

			}
			else
			{
				arrayPlayerResultSpCpu.SetSprite( "lose" );

				GameObject effect = Instantiate(  Resources.Load( "EffectLose" ),
													CAC.LM.RootEffect.position + arrayPlayerResultSpCpu.transform.localPosition,
													Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

			}
		}
		else
		{
			for( int i = 0; i < arrayPlayerResultSp.Length; ++i )
			{
				if( SingletonCustom<MainGameManager>.Instance.ArraySet[i] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
				{
					arrayPlayerResultSp[i].SetSprite( "win" );

					GameObject effect = Instantiate(  Resources.Load( "EffectWin" ),
														CAC.LM.RootEffect.position + arrayPlayerResultSp[i].transform.localPosition,
														Quaternion.identity, CAC.LM.RootEffect ) as GameObject;
				}
				else
				{
					arrayPlayerResultSp[i].SetSprite( "lose" );

					GameObject effect = Instantiate(  Resources.Load( "EffectLose" ),
														CAC.LM.RootEffect.position + arrayPlayerResultSp[i].transform.localPosition,
														Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

				}
			}
		}


		// All result sprites of both layouts start at zero scale and are revealed in the 0.15 s
		// callback.
		for( int i = 0; i < arrayPlayerResultSp.Length; ++i )
		{
			arrayPlayerResultSp[i].transform.SetLocalScale( 0f, 0f );

		}
		arrayPlayerResultSpCpu.transform.SetLocalScale( 0f, 0f );


		WaitAfterExec( 0.15f, ()=>{

			if( CAC.MGM.IsMultiCpuBattle )
			{
				if( SingletonCustom<MainGameManager>.Instance.ArraySet[0] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
				{
					// Winners pop from three times their size down to normal with a bounce over
					// 0.5 s.
					arrayPlayerResultSpCpu.transform.SetLocalScale( 3f, 3f, 1f );
					iTween.ScaleTo( arrayPlayerResultSpCpu.gameObject, iTween.Hash(
						iTween.PARAM_LIST.X, 1f,
						iTween.PARAM_LIST.Y, 1f,
						iTween.PARAM_LIST.TIME, 0.5f,
						iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce ) );
				}
				else
				{
					// Losers grow from zero after an extra 0.1 s delay with cubic easing, so they
					// arrive after the winners and without a bounce.
					iTween.ScaleTo( arrayPlayerResultSpCpu.gameObject, iTween.Hash(
							iTween.PARAM_LIST.DELAY, 0.1f,
						iTween.PARAM_LIST.X, 1f,
						iTween.PARAM_LIST.Y, 1f,
						iTween.PARAM_LIST.TIME, 0.5f,
						iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic ) );
				}
			}
			else
			{
				for( int i = 0; i < arrayPlayerResultSp.Length; ++i )
				{
					if( SingletonCustom<MainGameManager>.Instance.ArraySet[i] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
					{
						arrayPlayerResultSp[i].transform.SetLocalScale( 3f, 3f, 1f );
						iTween.ScaleTo( arrayPlayerResultSp[i].gameObject, iTween.Hash(
							iTween.PARAM_LIST.X, 1f,
							iTween.PARAM_LIST.Y, 1f,
							iTween.PARAM_LIST.TIME, 0.5f,
							iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBounce ) );
					}
					else
					{
						iTween.ScaleTo( arrayPlayerResultSp[i].gameObject, iTween.Hash(
								iTween.PARAM_LIST.DELAY, 0.1f,
							iTween.PARAM_LIST.X, 1f,
							iTween.PARAM_LIST.Y, 1f,
							iTween.PARAM_LIST.TIME, 0.5f,
							iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutCubic ) );
					}
				}
			}

		});

		for( int i = 0; i < arrayAnimButtonMulti.Length; ++i )
		{
			arrayAnimButtonMulti[i].transform.SetLocalScale( 0f, 0f );

			// アニメーション順番保存用配列
			float[] anim_order = new float[arrayAnimButtonMulti.Length];
			for( int j = 0; j < anim_order.Length; ++j )
			{
				// Delays here are 1.5 + 0.1 × index with no special first button, e.g. 1.5, 1.6
				// and 1.7 s for three buttons.
				anim_order[i] = 1.5f + 0.1f * i;
			}

			iTween.ScaleTo( arrayAnimButtonMulti[i], iTween.Hash(
				iTween.PARAM_LIST.X, 1f,
				iTween.PARAM_LIST.Y, 1f,
				iTween.PARAM_LIST.DELAY, anim_order[i],
				iTween.PARAM_LIST.TIME, 0.5f,
				iTween.PARAM_LIST.IS_LOCAL, true,
				iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack
			));
		}

	}


	/// <summary>
	/// 全国遠征用結果設定
	/// </summary>
	void SetNetworkResult()
	{
		// Index 0 holds the win image and index 1 the lose image; both are hidden before one of
		// them is shown.
		for( int i = 0; i < arrayNetworkResultSp.Length; i++ )
		{
			arrayNetworkResultSp[i].gameObject.SetActive( false );
		}

		CharacterManager.FaceType female_face = CharacterManager.FaceType.NORMAL;

		// Only player index 0 is judged; reaching the set-win count is a win, and anything less is
		// a loss.
		if( SingletonCustom<MainGameManager>.Instance.ArraySet[0] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.ONLINE_WIN );
			SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.RESULT_WIN );

			arrayNetworkResultSp[0].gameObject.SetActive( true );

			var effect = Instantiate(  Resources.Load( "EffectWin" ),
										CAC.LM.RootEffect.position + arrayNetworkResultSp[0].transform.localPosition,
										Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

			// ベストスコアを更新しているか確認
			GameSaveData.SetNetworkResult( CAC.MRM.MAIN_PLAYER_RACKET_NO );

			// 勝敗セット
			PlayerPrefs.SetInt( "DEFINE_BATTLE_RESULT", 0 );

			// On a win the character's face is NORMAL or SP_1 with equal chance; a loss always
			// uses SP_2.
			female_face = CalcManager.GetHalfProbability() ? CharacterManager.FaceType.NORMAL : CharacterManager.FaceType.SP_1;
		}
		else
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.ONLINE_LOSE );
			SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.RESULT_LOSE );

			arrayNetworkResultSp[1].gameObject.SetActive( true );

			var effect = Instantiate(  Resources.Load( "EffectLose" ),
										CAC.LM.RootEffect.position + arrayNetworkResultSp[1].transform.localPosition,
										Quaternion.identity, CAC.LM.RootEffect ) as GameObject;


			// The loss branch passes the CPU racket number and stores 1 under
			// DEFINE_BATTLE_RESULT, where the win branch passes the main player's number and
			// stores 0.
			GameSaveData.SetNetworkResult( CAC.MRM.CPU_RACKET_NO );

			// 勝敗セット
			PlayerPrefs.SetInt( "DEFINE_BATTLE_RESULT", 1 );

			female_face = CharacterManager.FaceType.SP_2;
		}

		GameSaveData.CharacterType select_character = GameSaveData.GetSelectCharacter();
		if( select_character == GameSaveData.CharacterType.RANDOM )
		{
			// Random.Range with int bounds excludes the upper bound, so RANDOM resolves to
			// character 0 or 1.
			select_character = (GameSaveData.CharacterType)Random.Range( 0, 2 );
		}
		// The character is shown at the mode's anchor in world space with the face chosen above.
		SingletonCustom<CharacterManager>.Instance.Show( (int)select_character, networkCharAnchor.transform.position, female_face, 0.9f ,true, 0.2f);
	}


	/// <summary>
	/// トーナメント用結果設定
	/// </summary>
	void SetTounamentResult()
	{
		for( int i = 0; i < arrayTounamentResultSp.Length; i++ )
		{
			arrayTounamentResultSp[i].gameObject.SetActive( false );
		}

		CharacterManager.FaceType female_face = CharacterManager.FaceType.NORMAL;

		// Same win rule and image order as the network result.
		if( SingletonCustom<MainGameManager>.Instance.ArraySet[0] >= GameDataParams.GetSetWinGetNum( GameSaveData.GetMainGameSetSetting() ) )
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.ONLINE_WIN );
			SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.RESULT_WIN );

			arrayTounamentResultSp[0].gameObject.SetActive( true );

			var effect = Instantiate(  Resources.Load( "EffectWin" ),
										CAC.LM.RootEffect.position + arrayTounamentResultSp[0].transform.localPosition,
										Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

			female_face = CalcManager.GetHalfProbability() ? CharacterManager.FaceType.NORMAL : CharacterManager.FaceType.SP_1;
		}
		else
		{
			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.ONLINE_LOSE );
			SingletonCustom<AudioManager>.Instance.VoicePlay( AudioManager.VOICE_GIRL_INDEX.RESULT_LOSE );

			arrayTounamentResultSp[1].gameObject.SetActive( true );

			var effect = Instantiate(  Resources.Load( "EffectLose" ),
										CAC.LM.RootEffect.position + arrayTounamentResultSp[1].transform.localPosition,
										Quaternion.identity, CAC.LM.RootEffect ) as GameObject;

			// Unlike the network result, SetNetworkResult is called only after a loss and no
			// battle result is written to PlayerPrefs.
			GameSaveData.SetNetworkResult( CAC.MRM.CPU_RACKET_NO );
	
			female_face = CharacterManager.FaceType.SP_2;
		}

		GameSaveData.CharacterType select_character = GameSaveData.GetSelectCharacter();
		if( select_character == GameSaveData.CharacterType.RANDOM )
		{
			select_character = (GameSaveData.CharacterType)Random.Range( 0, 2 );
		}
		SingletonCustom<CharacterManager>.Instance.Show( (int)select_character, tounamentCharAnchor.transform.position, female_face, 0.9f ,true, 0.2f);
	}


	/// <summary>
	/// ポイントゲットボタン押下
	/// </summary>
	public void ClickPoingGet()
	{
		// Ignored while a scene fade is in progress, so the dialog cannot open during a
		// transition.
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) return;

		SingletonCustom<PointGetManager>.Instance.OpenDialog();

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}


	/// <summary>
	/// 広告再生
	/// </summary>
	void PlayVideoAd()
	{
		SingletonCustom<AudioManager>.Instance.BgmStop( AudioManager.BGM_INDEX.MAX_NUM, true );
		AdManager.Instance.PlayVideoAds( CompleteVideoAd, false );
	}


	/// <summary>
	/// 広告コールバック
	/// </summary>
	void CompleteVideoAd( bool _success )
	{

			// 報酬
		if( _success )
		{
			// A successful ad grants 100 points to the saved total and plays the point-get effect
			// for the same amount.
			GameSaveData.AddHavePoint( 100 );
			SingletonCustom<PointGetProduction>.Instance.Start( 100 );
		}

		// BGM restarts whether or not the ad succeeded, but only while sound is enabled.
		if( SingletonCustom<AudioManager>.Instance.IsSound() ) SingletonCustom<AudioManager>.Instance.BgmPlay( AudioManager.BGM_INDEX.MAIN_GAME, true, 0f, GameDataParams.BGM_VOLUME, 1f, 0f );
	}
}
