/*
 * Runs the racket selection screen, where each human player picks a racket and colour before a
 * match. Start builds a two-row grid of buttons in racketOrder order, and OnEnable registers the
 * layer callback and calls ResetData to rebuild the per-player flags. Racket clicks go through
 * ClickRacketSelectButton to SelectRacket, which previews the racket, writes it to GameSaveData
 * and moves the frame and player mark. ClickDecisionButton then advances nowPlayerNo to the next
 * undecided player, and gives rackets to CPU members once the humans are done. Handlers act only
 * while IsActive holds, and Update keeps the buttons, slider and point display in step with that
 * shared state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// ラケット選択シーン.
/// </summary>
public class Scene_RacketSelect : MonoBehaviour
{
	//*********************************************************
	//! @brief       ヘルプ関係
	//*********************************************************
	public const string DEFINE_FIRST_HELP_RACKETSELECT = "DEFINE_FIRST_HELP_RACKETSELECT";						///< 初回ヘルプ用データ

	/// ラケット選択マネージャー.
	[SerializeField][Header("選択ラケットマネージャー")]
	private RacketSelectManager racketSelectManager;
	
	/// ラケットリストマネージャー.
	[SerializeField][Header("ラケットリスト")]
	private RacketListManager racketListManager;
	
	/// ラケット選択ボタンのアンカー.
	[SerializeField][Header("ラケットボタンアンカー")]
	private Transform racketButtonAnchor;
	
	/// ラケットリストの表示用オブジェクト.
	[SerializeField][Header("選択ボタンプレハブ")]
	private RacketSelectButton selectButtonPre;

	/// ラケットリストの表示用オブジェクト(実体).
	private RacketSelectButton[] selectButton;
	
	/// カミングスーンの表示用オブジェクト.
	[SerializeField][Header("カミングスーンプレハブ")]
	private RacketSelectComingSoon comingSoonPre;
	
	/// スクロール終点ポジション用のアンカー.
	[SerializeField][Header("ボタンスクロール終点")]
	private Transform endScrollAnchor;
	
	/// スクロール管理.
	[SerializeField][Header("スクロール")]
	private ScrollManager scrollManager;
	
	/// ラケットを選択するメンバー数.
	private int memberNum;
	
	/// プレイヤー選択ボタン.
	[SerializeField][Header("プレイヤーボタン")]
	private tk2dButtonController[] playerButton;
	
	/// 中央のプレイヤー名.
	[SerializeField][Header("プレイヤーマーク")]
	private tk2dSpriteController[] playerMark;
	
	/// 現在のプレイヤーがわかりやすい矢印オブジェクト.
	[SerializeField][Header("選択プレイヤー矢印")]
	private GameObject nowPlayerArrow;
	
	/// 現在選択しているプレイヤー配列番号.
	private int nowPlayerNo;
	
	/// 決定ボタン.
	[SerializeField][Header("決定ボタン")]
	private tk2dButtonController decisionButton;
	
	/// 決定ボタンの拡縮制御.
	[SerializeField][Header("決定ボタン拡縮")]
	private ObjectStress decisionButtonStress;
	
	/// クラブの選択を示すフレーム.
	[SerializeField][Header("クラブ選択フレーム")]
	private Transform selectClubFrame;
	
	/// 1人用モード時の移動位置アンカー.
	[SerializeField][Header("一人用時ボタン移動アンカー")]
	private Transform singleButtonMoveAnchor;
	
	/// ボタンスクロール位置.
	[SerializeField][Header("ボタンスクロールアンカー")]
	private Transform buttonScrollAnchor;
	
	/// 所持ポイント表示.
	[SerializeField][Header("所持ポイント表示")]
	private HavePointDisplay havePointDisplay;
	
	/// 選択してくださいのテキスト.
	[SerializeField][Header("選択してください文字")]
	private PleaseChoiceRacket pleaseChoiceClub;
	
	/// ラケット開放時のエフェクト.
	[SerializeField][Header("開放エフェクト")]
	private ParticleSystem unlockEffect;
	
	/// ポイント獲得ボタン.
	[SerializeField][Header("ポイントゲットボタン")]
	private tk2dSprite pointGetButton;
	
	/// ヘルプオブジェクト.
	[SerializeField][Header("ヘルプオブジェクト")]
	private GameObject helpObj;
	
	/// ヘルプの背景.
	[SerializeField][Header("ヘルプ背景")]
	private GameObject helpBack;

	
	/// ヘルプページ.
	[SerializeField][Header("ヘルプページ")]
	private GameObject[] helpPage;
	
	/// インターバルタイマー.
	private float intervalTime;

	/// タイトルに戻るボタン.
	[SerializeField][Header("タイトルボタン")]
	private GameObject titleButton;
	
	/// もどるボタン.
	[SerializeField][Header("もどるボタン")]
	private GameObject backButton;
	
	/// 全国遠征ボタン.
	[SerializeField][Header("エリアエレクトボタン")]
	private GameObject areaSelectButton;
	
	/// 卓球台選択ボタン.
	[SerializeField][Header("卓球台エレクトボタン")]
	private GameObject tableSelectButton;
	
	/// ラケットボタンを並べる横の間隔.
	[SerializeField][Header("クラブペンボタン横幅")]
	private float BUTTON_HORIZONTAL_GAP = 48.0f;

	/// ラケットボタンを並べる縦の間隔.
	[SerializeField][Header("クラブペンボタン縦幅")]
	private float BUTTON_VERTICAL_GAP = 48.0f;
	
	/// ボタンスクロールスライドバー.
	[SerializeField][Header("ボタンスライダー")]
	private ScrollBarManager buttonSlider;
	
	/// ボタンスクロールの開始位置.
	private float defaultButtonScrollPosX;

	/// 決定したプレイヤーチェック.
	private bool[] isDecisionPlayer = new bool[GameDataParams.MAX_PLAYER_NUM];

	/// ラケットを選択したかどうかのフラグ.
	private bool[] isSelectRacketPen = new bool[GameDataParams.MAX_PLAYER_NUM];

	/// ラケットカラータイプ(人数分).
	private GameSaveData.RACKET_COLOR_TYPE[] arrayRacketColorType = new GameSaveData.RACKET_COLOR_TYPE[GameDataParams.MAX_PLAYER_NUM];

	/// エレさんパーティーコラボ用オブジェクト.
	[SerializeField][Header("コラボ表示")]
	private GameObject eraserPartyCollaboObj;

	/// ラケット用番号テンポラリ.
	private int racketNoTemp;

	/// ラケットの並び順.
	public static int[] racketOrder =
		{
			0, 1, 2, 3, 4, 5,
			18, 19, 20, 21, 22, 13,
			6, 23, 24, 
			7, 25, 26,
			8, 27, 28, 
			9, 29, 30, 
			10, 31, 32, 
			11, 33, 34, 
			12, 35, 36, 
			14, 37, 38, 
			15, 39, 40, 
			16, 17, 

			52, 53, 54, 50, 51, 41, 42, 43, 44, 45, 46, 47, 48, 49
		};

	/// <summary>
	/// クリックされている最新クラブを知る変数.
	/// </summary>
	private int currentChooseNo = -1;

	//*******************************************************
	//! @brief		アクティブになったとき.
	//*******************************************************
	private void OnEnable()
	{
		//画面遷移シーンの追加.
		OpenLayer();
		
		//初期化.
		ResetData();
		
		//1秒インターバル
		intervalTime = 1.0f;
		
		//ヘルプを閉じる.
		helpObj.SetActive(false);
		
		//ヘルプの背景を閉じる.
		helpBack.SetActive(false);
		
		// A missing key reads as 0, and the flag is written before the help opens, so the help
		// appears automatically only once per saved preferences. It runs after OpenLayer, which
		// registers the LayerEnd callback that ClickHelpButton's IsActive check compares against.
		if (PlayerPrefs.GetInt(DEFINE_FIRST_HELP_RACKETSELECT, 0) == 0)
		{
			PlayerPrefs.SetInt(DEFINE_FIRST_HELP_RACKETSELECT, 1);
			ClickHelpButton();
		}
		
		AdManager.Instance.ShowFullScreen(0);
		
		AdManager.Instance.ShowBanner(AdManager.BANNER_POS.BOTTOM, true);
		
		// If the object is disabled within 0.1 s, CancelInvoke in OnDisable drops this call.
		Invoke("PlayTutorial", 0.1f);
		
		//シングルプレイの場合.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			//タイトルボタンを表示する.
			titleButton.SetActive(true);
			
			//もどるボタンを消す.
			backButton.SetActive(false);
			
			//全国遠征ボタンを表示する.
			areaSelectButton.SetActive(true);
			
			//卓球台選択ボタンを消す.
			tableSelectButton.SetActive(false);
			
			//スライダーを動かせるようにする.
			buttonSlider.gameObject.SetActive(true);
		}
		//マルチプレイの場合.
		else if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI))
		{
			//タイトルボタンを消す.
			titleButton.SetActive(false);
			
			//もどるボタンを表示する.
			backButton.SetActive(true);

			//全国遠征ボタンを消す.
			areaSelectButton.SetActive(false);
			
			//卓球台選択ボタンを消す.
			tableSelectButton.SetActive(false);

			//スライダーを動かせるようにする.
			buttonSlider.gameObject.SetActive(true);
		}
	}

	private void PlayTutorial()
	{
	}

	private void OnDisable()
	{
		// Stops a running help scale tween, and cancels pending Invoke calls such as
		// CompleteHelpClose, so neither acts on the help object after the scene is switched off.
		iTween.Stop(helpObj);
		CancelInvoke();
	}

	//*******************************************************
	//! @brief		レイヤーが破棄された時に必要な処理
	//!
	//*******************************************************
	private void LayerEnd(
		SceneManager.LayerCloseType _closeType		///< レイヤーの破棄の挙動
	)
	{
		// The close type is ignored; however the layer is closed, it leads to the same scene
		// change as the back navigation.
		ReturnScene();
	}

	//*******************************************************
	//! @brief		レイヤー管理スタックにメインゲームレイヤーを積む
	//! @note		積むことで自動でレイヤーが破棄される時に処理してもらう
	//*******************************************************
	private void OpenLayer()
	{
		// This registration is what IsActive tests, so it has to happen before any handler can
		// respond.
		SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerEnd);
	}

	//*******************************************************
	//! @brief		有効なレイヤーかどうか
	//!
	//*******************************************************
	private bool IsActive()
	{
		// True only while LayerEnd is the callback SceneManager reports for the current layer.
		// Once another layer has registered its own callback on top, every guarded handler returns
		// early.
		return SingletonCustom<SceneManager>.Instance.GetNowLayerCloseCallBack() == LayerEnd;
	}

	//*******************************************************
	//! @brief		CPUバトルかどうか.
	//! @date		2015/04/21.
	//*******************************************************
	private bool IsCpuBattle()
	{
		// Single mode counts as a CPU battle, and so does any other mode with exactly one CPU. For
		// example, multi mode with one CPU gives true, and multi mode with zero CPUs gives false.
		return GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.SINGLE) || GameSaveData.GetCpuNum() == 1;
	}

	//*******************************************************
	//! @brief		戻るボタンでの戻り処理.
	//!
	//*******************************************************
	private void ReturnScene()
	{
		//シングルプレイの場合.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			// Only single and multi modes lead anywhere; in any other mode ReturnScene does
			// nothing.
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
		}
		//マルチプレイの場合.
		else if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI))
		{
			// The desk-select flag is cleared before the scene change, so the multi menu does not
			// open in its table-selection state.
			Scene_MultiMenu.SetDeskSelectFlg(false);
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MULTI_MENU, LoadingManager.FADE_TYPE.OUT);
		}
	}

	//*******************************************************
	//! @brief		データの初期化.
	//!
	//!				プレイヤー数やラケットの選択状態を初期値にして、
	//!				シーンの内容を初期化する
	//*******************************************************
	private void ResetData()
	{
		//人数を保存しておく
		memberNum = GameSaveData.GetMemberNum();
		
		//ボタンスクロールアンカー.
		buttonScrollAnchor.SetLocalPositionY(singleButtonMoveAnchor.localPosition.y);
		
		//スクロールクリック終了位置.
		scrollManager.mEffectAreaCenter.y = -140.0f - singleButtonMoveAnchor.localPosition.y;
		
		//プレイヤーボタンを無効にしておく
		for (int i = 0; i < playerButton.Length; i++)
		{
			// The player buttons stay hidden until every member has decided; ClickDecisionButton
			// shows them again.
			playerButton[i].gameObject.SetActive(false);
		}

		//現在のプレイヤーを最初のプレイヤーにしておく
		nowPlayerNo = 0;

		//CPU対戦の場合
		if (IsCpuBattle())
		{
			//最初からCPUなら強制で選択済みにしておく
			for (int i = 0; i < memberNum; i++)
			{
				// Marking every member as decided makes IsAllPlayerDecision true at once, so
				// Update hides the decision button on the first frame.
				isDecisionPlayer[i] = true;
			}

			//最初からCPUなら強制でラケット選択済みにしておく
			for (int i = 0; i < memberNum; i++)
			{
				// With these flags set, ChangePlayer and ClickDecisionButton treat each member as
				// already holding a racket.
				isSelectRacketPen[i] = true;
			}

			//ラケットを保存されているもので表示する
			racketSelectManager.CreateRacket(GameSaveData.GetSelectRacketNo(-1), GameSaveData.GetSelectRacketColor(-1));
			
			//選択されているラケットを選択していたものにしておく
			GameSaveData.SetSelectRacketNo(GameSaveData.GetSelectRacketNo(-1), GameSaveData.GetSelectRacketColor(-1), 0, true);
			Debug.Log("選択番号 = " + GameSaveData.GetSelectRacketNo(-1));
		}
		//それ以外の場合は
		else
		{
			//最初からやるパターンだとラケットが空なので最初のラケットにしておく
			racketSelectManager.CreateRacket(0, GameSaveData.RACKET_COLOR_TYPE.COLOR_0);

			//プレイヤーの選択をしてないようにする
			for (int i = 0; i < memberNum; i++)
			{
				// Only indices below memberNum are cleared. Later entries keep older values, but
				// IsAllPlayerDecision and GetNoDecisionPlayerNo never read past memberNum.
				isDecisionPlayer[i] = false;
				isSelectRacketPen[i] = false;
			}

			//選択フレームを無効にしておく
			selectClubFrame.gameObject.SetActive(false);

			//決定ボタンを無効にしておく
			decisionButton.ColorA = 0.5f;
			((TMPro.TextMeshPro)decisionButton.transform.Find("BtnTextMeshPro").GetComponent<TMPro.TextMeshPro>()).color = new Color(1, 1, 1, 0.5f);

			//決定ボタンの拡縮を無効
			decisionButtonStress.ResetScale();
			// The half alpha on the button and its text, together with the stopped scale pulse, is
			// the visual disabled state. SelectRacket and ChangePlayer restore it.
			decisionButtonStress.enabled = false;
			
			//一応リセットしておく
			for (int i = 0; i < memberNum; i++)
			{
				// Each member's slot is reset to racket 0 in COLOR_0, so a slot that is never
				// picked still holds a valid racket.
				GameSaveData.SetSelectRacketNo(0, GameSaveData.RACKET_COLOR_TYPE.COLOR_0, i, true);
			}
		}

		//プレイヤーマークをすべて消しておく
		for (int i = 0; i < playerMark.Length; i++)
		{
			playerMark[i].gameObject.SetActive(false);
		}
		//プレイヤーかCPUかでマークの画像を切り替える
		for (int i = 0; i < playerMark.Length; i++)
		{
			// Marks at or above the human count become CPU marks. For example, with one human,
			// mark 0 keeps "player" and mark 1 becomes "cpu". Each swap happens only when the
			// other word is present, so repeated calls leave names unchanged.
			if (i >= GameSaveData.GetPlayerNum(false))
			{
				//最初からCPUならCPUマークを表示するために変える
				if (playerMark[i].TextureName.IndexOf("player") >= 0)
				{
					playerMark[i].TextureName = playerMark[i].TextureName.Replace("player", "cpu");
				}
			}
			else
			{
				//プレイヤーならプレイヤーマークを表示するために変える
				if (playerMark[i].TextureName.IndexOf("cpu") >= 0)
				{
					playerMark[i].TextureName = playerMark[i].TextureName.Replace("cpu", "player");
				}
			}
		}
		
		//プレイヤーボタンを半透明にしておく
		for (int i = 0; i < memberNum; i++)
		{
			// Player buttons are dimmed here, and ClickDecisionButton sets a player's button to
			// full alpha when that player decides.
			playerButton[i].ColorA = 0.5f;
		}

		//選んでくださいをボタンが見えないときは非表示にしておく
		pleaseChoiceClub.gameObject.SetActive(!IsCpuBattle());
		if (pleaseChoiceClub.gameObject.activeSelf)
		{
			// Prompts player 0 first, matching nowPlayerNo being reset to 0 above.
			pleaseChoiceClub.SetPlayer(0);
		}

		//ラケットの選択状況を初期化
		if (selectButton != null)
		{
			//選択中のラケットのペンの親を選択中のラケットにしておく
			for (int i = 0; i < racketOrder.Length; i++)
			{
				// Button i was created for racketOrder[i], so finding the racket number in
				// racketOrder gives its button. CPU battles read slot -1 and others read slot 0.
				// If the number is not found, the frame keeps its previous parent.
				if (racketOrder[i] == GameSaveData.GetSelectRacketNo(IsCpuBattle() ? -1 : 0))
				{
					// On the first enable, OnEnable runs before Start, so selectButton is still
					// null and this block is skipped. Start repeats the same lookup once the
					// buttons exist.
					selectClubFrame.parent = selectButton[i].Button().transform;
				}
			}
			
			// This places the frame on the centre of its new parent button, one unit along
			// negative z from it.
			selectClubFrame.SetLocalPosition(0, 0, -1);
		}

		//ロックされているラケットだったら開放する
		if (selectButton != null)
		{
			for(int i = 0; i < selectButton.Length; ++i)
			{
				racketNoTemp = racketOrder[i];
				// The buttons made in Start persist across enables, so their lock state and count
				// of unlocked extra colours are read again from GameSaveData each time.
				selectButton[i].SetUnlockData(GameSaveData.IsUnlockRacket(racketNoTemp, GameSaveData.RACKET_COLOR_TYPE.COLOR_0), GameSaveData.GetUnlockRacketOtherColorNum(racketNoTemp));
			}
		}
		
		//エレさんパーティーコラボを表示するかどうか.
		eraserPartyCollaboObj.SetActive(false);
	}

	//*******************************************************
	//! @brief		最初の１回目のみ.
	//!
	//*******************************************************
	private void Start() 
	{
		// The array length comes from GameDataParams, while button i is bound to racketOrder[i],
		// so every index used here must exist in racketOrder.
		selectButton = new RacketSelectButton[GameDataParams.GetRacketNum()];

		float startButtonPosX = 0;
		bool isCheckX = false;

		//ボタンの個数が奇数なら.
		if (selectButton.Length % 2 != 0)
		{
			startButtonPosX = racketButtonAnchor.localPosition.x;
			// With an odd count, the last column has one empty slot, and a coming-soon tile fills
			// it below.
			isCheckX = true;
		}

		//一番最後のラケットボタンの終点位置を決める
		endScrollAnchor.SetLocalPositionX(-selectButton.Length / 2 * BUTTON_HORIZONTAL_GAP - racketButtonAnchor.localPosition.x*2.0f + startButtonPosX);

		// CalcManager.mCalcVector3 is a shared scratch vector, reused here and in SelectRacket and
		// ClickDecisionButton. Only x and y are set in the loop, so z is cleared once.
		CalcManager.mCalcVector3.z = 0.0f;

		//配置番号を知るために先に列挙しておく
		for (int i = 0; i < selectButton.Length; i++)
		{
			//横の位置にボタンを半分ずらして配置する
			CalcManager.mCalcVector3.x = i / 2 * BUTTON_HORIZONTAL_GAP;
			// Column i/2 and row i%2 fill the grid column by column. Button 0 is at (0,0), button
			// 1 at (0,-gap), button 2 at (gap,0) and button 3 at (gap,-gap).
			CalcManager.mCalcVector3.y = (i % 2) * -BUTTON_VERTICAL_GAP;

			//ボタンをインスタンス化
			selectButton[i] = Instantiate(selectButtonPre, racketButtonAnchor.position + CalcManager.mCalcVector3, Quaternion.identity, racketButtonAnchor) as RacketSelectButton;

			//ボタンにデータを登録する
			racketNoTemp = racketOrder[i];
			// The button keeps its own index and the racket number, and it passes both back
			// through ClickRacketSelectButton when clicked.
			selectButton[i].SetData(i, racketNoTemp,
			                        racketListManager.GetMeshFilter(racketNoTemp).sharedMesh,
			                        racketListManager.GetMeshRenderer(racketNoTemp).sharedMaterial,
			                        new RacketSelectButton.ButtonCallBack(ClickRacketSelectButton),
			                        GameSaveData.IsUnlockRacket(racketNoTemp, GameSaveData.RACKET_COLOR_TYPE.COLOR_0),
			                        GameSaveData.GetUnlockRacketOtherColorNum(racketNoTemp));
		}
		
		//奇数ならカミングスーンを配置する.
		if (isCheckX)
		{
			//横の位置にボタンを半分ずらして配置する
			CalcManager.mCalcVector3.x = selectButton.Length / 2 * BUTTON_HORIZONTAL_GAP;
			// The tile takes index Length in the same layout. With 55 buttons it goes to column
			// 27, row 1, under button 54.
			CalcManager.mCalcVector3.y = (selectButton.Length % 2) * -BUTTON_VERTICAL_GAP;
			
			//ボタンをインスタンス化
			RacketSelectComingSoon component = Instantiate(comingSoonPre, racketButtonAnchor.position + CalcManager.mCalcVector3, Quaternion.identity, racketButtonAnchor) as RacketSelectComingSoon;
		}

		//選択されているラケットを選択するフレームにしておく
		for (int i = 0; i < racketOrder.Length; i++)
		{
			// This is the same frame lookup as in ResetData. It is repeated here because the first
			// ResetData ran before any button existed.
			if (racketOrder[i] == GameSaveData.GetSelectRacketNo(IsCpuBattle() ? -1 : 0))
			{
				selectClubFrame.parent = selectButton[i].Button().transform;
			}
		}	

		selectClubFrame.SetLocalPosition(0, 0, -1);
		// A reparented frame keeps its world scale, so the local scale is reset to match the
		// button.
		selectClubFrame.SetLocalScale(1, 1, 1);
		
		//初期スクロールとして一番最初の座標を覚えておく
		defaultButtonScrollPosX = racketButtonAnchor.localPosition.x;
		
		//スライダーの配置初期化.
		buttonSlider.SetKnobValue (0.0f);
	}

	//*******************************************************
	//! @brief		メインループ.
	//!
	//*******************************************************
	private void Update()
	{
		//ヘルプを表示しているときはスクロールを無視する.
		if (!helpBack.activeSelf)
		{
			// While the help backdrop is shown, ClickHelpButton has disabled scrolling, so the
			// flag is left alone. Otherwise scrolling is disabled whenever this scene is not the
			// active layer.
			scrollManager.SetDisableFlg(!IsActive());
		}

		//全員決定してなかったら.
		decisionButton.gameObject.SetActive(!IsAllPlayerDecision());	

		//卓球台選択ボタンを表示する.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI))
		{
			// In multi mode the table-select button replaces the decision button once everyone has
			// decided.
			tableSelectButton.SetActive(IsAllPlayerDecision());
		}		

		intervalTime += Time.deltaTime;
		// OnEnable starts the timer at 1.0, so the first frame refreshes at once and later frames
		// refresh about once per second.
		if (intervalTime >= 1.0f)
		{
			//所持ポイント表示を更新する.
			havePointDisplay.UpdateDisplay();

			//動画を見れるかチェック.
			CheckCanPlayVideoAds();

			// Resetting to zero instead of subtracting drops any time over one second, so the
			// period drifts slightly later.
			intervalTime = 0.0f;
		}
		
		//ボタンスクロールの値を適用.
		if (buttonSlider.gameObject.activeSelf)
		{
			// This is the inverse of the mapping in FixedUpdate, so moving the anchor by other
			// means also moves the knob. For example, with a start x of -100, an end x of -1396
			// and the anchor at -748, the knob value is (-748+100)/(-1296) = 0.5.
			buttonSlider.SetKnobValue ((racketButtonAnchor.localPosition.x + Mathf.Abs (defaultButtonScrollPosX)) / (endScrollAnchor.localPosition.x - defaultButtonScrollPosX));
		}
    }
    
    /// <summary>
    /// Runs only while the knob is being dragged, and maps the scroll value linearly onto the
    /// anchor's x between the start and end positions.
    /// </summary>
    void FixedUpdate()
	{
		//ボタンスライダーが有効的になっていたら、つまみが動いていたら.
		if (buttonSlider.gameObject.activeSelf && buttonSlider.GetIsKnobSlide ())
		{
			//ボタン移動.
			racketButtonAnchor.SetLocalPositionX((endScrollAnchor.localPosition.x - defaultButtonScrollPosX) * buttonSlider.GetScrollValue () - Mathf.Abs (defaultButtonScrollPosX));
		}
	}
    
	//*******************************************************
	//! @brief		ボタンをクリック.
	//! @date		2014/07/04.
	//*******************************************************
	public void ClickRacketSelectButton(int _no, int _racketNo)
	{
		//クリックされた当たり判定のボタンを返す
		if (!IsActive())
		{
			// Clicks are ignored while another layer is on top.
			return;
		}

		//ボタンクリックが無効なら何もしない.
		if (scrollManager.IsButtonInvalid())
		{
			// Also ignored when the scroll manager reports button clicks invalid.
			return;
		}

		//プレイヤーを選択していない時
		if (!IsAllPlayerDecision () || IsCpuBattle())
		{
			//ロックされていた時ガチャにはいるかたずねる
			if (!selectButton[_no].IsUnlock() && _racketNo == racketSelectManager.GetSelectRacketNo())
			{
				// A locked racket opens a dialog only if it is already the previewed racket. The
				// first click falls through to SelectRacket, which previews it, and a second click
				// explains how to unlock it. The dialog's second button goes to the online battle,
				// tournament or gacha scene, depending on which table holds the racket.
				if (GameDataParams.RACKET_UNLOCK_DESC.ContainsKey(_racketNo))
				{
					SingletonCustom<DM>.Instance.OpenDialog(
						     	DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.RACKET_UNLOCK_DESC[_racketNo],
						     	DM.PARAM_LIST.BUTTON_CHAR_SIZE, 380.0f,
							    //ボタンラベル
							    DM.PARAM_LIST.BUTTON_TEXT, DM.List("とじる", "全国遠征へ"),
							    //ボタンコールバック
							    DM.PARAM_LIST.CALL_BACK, DM.List(null, MoveSceneOnlineBattle)
						    );
				}
				else if (GameDataParams.RACKET_TOURNAMENT_UNLOCK_DESC.ContainsKey(_racketNo))
				{
					SingletonCustom<DM>.Instance.OpenDialog(
						     	DM.PARAM_LIST.DIALOG_TEXT, GameDataParams.RACKET_TOURNAMENT_UNLOCK_DESC[_racketNo],
						     	DM.PARAM_LIST.BUTTON_CHAR_SIZE, 380.0f,
							    //ボタンラベル
							    DM.PARAM_LIST.BUTTON_TEXT, DM.List("とじる", "トーナメント"),
							    //ボタンコールバック
							    DM.PARAM_LIST.CALL_BACK, DM.List(null, MoveSceneTournament)
						    );
				}
				else
				{
					SingletonCustom<DM>.Instance.OpenDialog(
						     	DM.PARAM_LIST.DIALOG_TEXT, "ガチャで獲得することで" + System.Environment.NewLine + "解放されます",
						     	DM.PARAM_LIST.BUTTON_CHAR_SIZE, 380.0f,
							    //ボタンラベル
							    DM.PARAM_LIST.BUTTON_TEXT, DM.List("とじる", "ガチャへ"),
							    //ボタンコールバック
							    DM.PARAM_LIST.CALL_BACK, DM.List(null, MoveSceneGacha)
						    );
				}

			}
			else
			{
				//ラケットの選択
				SelectRacket(_no, _racketNo, selectButton[_no].IsUnlock());
			}
			
			//エレさんパーティーバナー不要.
			eraserPartyCollaboObj.SetActive(false);
		}
		
		//クリック音.
		if (SingletonCustom<AudioManager>.Instance != null)
		{
			// The sound also plays when the decision check above skipped the selection, but not
			// after the early returns.
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		}
	}

	//*******************************************************
	//! @brief		ガチャへ画面遷移.
	//*******************************************************
	private void MoveSceneGacha()
	{
		//画面遷移シーンの追加.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.GACHA, LoadingManager.FADE_TYPE.OUT);
	}

	//*******************************************************
	//! @brief		オンライン対戦へ画面遷移.
	//*******************************************************
	public void MoveSceneOnlineBattle()
	{
		//画面遷移シーンの追加.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.ONLINE_BATTLE, LoadingManager.FADE_TYPE.OUT);
	}

	//*******************************************************
	//! @brief		トーナメントへの画面遷移.
	//*******************************************************
	public void MoveSceneTournament()
	{
		// An unset key reads as 0 and leads to the event select scene. Otherwise the tournament
		// mode is stored before the scene change, so the next scene can read it.
		if (PlayerPrefs.GetInt("DEFINE_SIGN_UP", 0) == 0)
		{
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.EVENT_SELECT, LoadingManager.FADE_TYPE.OUT);
		}
		else
		{
			GameSaveData.SetSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT);
			SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TOURNAMENT, LoadingManager.FADE_TYPE.OUT);
		}
	}

	//*******************************************************
	//! @brief		ラケットの選択.
	//! @date		2014/07/04.
	//*******************************************************
	private void SelectRacket(int _no, int _racketNo, bool _unlock = false)
	{
		//ラケットのアンロックされてないのだったら
		if (!_unlock)
		{
			//用意されていないラケット.
			racketSelectManager.CreateRacket(_racketNo, GameSaveData.RACKET_COLOR_TYPE.COLOR_0);
		}
		//ラケットのアンロックされていたら
		else
		{
			//ペンをクリックして、状態がアンロック中で他のペンのカラーが存在していて、選択しているクラブが変わっていない場合
			if (isSelectRacketPen[nowPlayerNo] && selectButton[_no].IsUnlockOtherColor() && currentChooseNo == _racketNo)
			{
				//現在のペンにより変更する
				switch (arrayRacketColorType[nowPlayerNo])
				{
					//カラー０だったら、カラー１が開放されていればカラー１にする
					case GameSaveData.RACKET_COLOR_TYPE.COLOR_0:
						// Clicking the already selected racket again cycles its colour. For
						// example, a first click on racket 7 gives COLOR_0, a second gives COLOR_1
						// if that colour is unlocked, and a third goes back to COLOR_0.
						if (GameSaveData.IsUnlockRacket(_racketNo, GameSaveData.RACKET_COLOR_TYPE.COLOR_1))
						{
							arrayRacketColorType[nowPlayerNo] = GameSaveData.RACKET_COLOR_TYPE.COLOR_1;
						}
						break;
					
					//カラー１だったら、カラー０に戻す
					case GameSaveData.RACKET_COLOR_TYPE.COLOR_1:
						// Both COLOR_1 and COLOR_2 return to COLOR_0.
						arrayRacketColorType[nowPlayerNo] = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
						break;
						
					//カラー２だったら、カラー０に戻す
					case GameSaveData.RACKET_COLOR_TYPE.COLOR_2:
						arrayRacketColorType[nowPlayerNo] = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
						break;
				}
			}
			//それ以外の場合はそのラケットのデフォルトに戻す
			else
			{
				// A different racket, or the first pick after a decision, starts at COLOR_0
				// because ClickDecisionButton resets currentChooseNo to -1.
				arrayRacketColorType[nowPlayerNo] = GameSaveData.RACKET_COLOR_TYPE.COLOR_0;
			}

			//ラケットを保存されているもので表示する
			racketSelectManager.CreateRacket(_racketNo, arrayRacketColorType[nowPlayerNo]);
		}

		//CPUが介入した場合は下の処理が入らないように弾いておく
		if (!IsCpuBattle())
		{
            //選択したラケットの場所を動かし、プレイヤーマークの上に被さるようにする
            CalcManager.mCalcVector3 = playerMark[nowPlayerNo].transform.localPosition;
            // Setting parent keeps the world position, so the local position is saved before and
            // restored after. This keeps the mark at the same offset on its new button.
            playerMark[nowPlayerNo].transform.parent = selectButton[_no].Button().transform;
            playerMark[nowPlayerNo].transform.localPosition = CalcManager.mCalcVector3;
            playerMark[nowPlayerNo].transform.SetLocalScale(1, 1, 1);
            
            //プレイヤーマークを有効にして、どのプレイヤーかわかるようにする
            playerMark[nowPlayerNo].gameObject.SetActive(true);

            decisionButton.ColorA = 1.0f;
            ((TMPro.TextMeshPro)decisionButton.transform.Find("BtnTextMeshPro").GetComponent<TMPro.TextMeshPro>()).color = new Color(1, 1, 1, 1);
            
            //決定ボタンの拡縮を有効.
            decisionButtonStress.enabled = true;
        }

		//選択中のラケットがあったら
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.SINGLE))
		{
			// A locked racket still reaches this write and counts as selected. CheckUnlockRacket
			// blocks it later, at decide, start or area select.
			GameSaveData.SetSelectRacketNo(_racketNo, arrayRacketColorType[nowPlayerNo]);
		}
		else if(GameSaveData.GetCpuNum() == 1)
		{
			// With one CPU, both the slot written without an index and the current player's slot
			// are updated.
			GameSaveData.SetSelectRacketNo(_racketNo, arrayRacketColorType[nowPlayerNo]);
			GameSaveData.SetSelectRacketNo(_racketNo, arrayRacketColorType[nowPlayerNo], /*way*/nowPlayerNo);
		}
		else
		{
			// Multi mode without a CPU writes only the current player's slot.
			GameSaveData.SetSelectRacketNo(_racketNo, arrayRacketColorType[nowPlayerNo], /*way*/nowPlayerNo);
		}

		//選択されたのでラケットを選択済みにしておく
		isSelectRacketPen[nowPlayerNo] = true;

		//選択中のラケットのペンの親を変えてペン先の場所を動かす
		selectClubFrame.parent = selectButton[_no].Button().transform;
		selectClubFrame.SetLocalPosition(0, 0, -1);
		selectClubFrame.SetLocalScale(1, 1, 1);
		selectClubFrame.gameObject.SetActive(true);
		
		// Remembered so that the next click on the same racket cycles the colour instead of
		// resetting it.
		currentChooseNo = _racketNo;
	}

	//*******************************************************
	//! @brief		プレイヤーを変える
	//! @date		2016/05/19.
	//*******************************************************
	public void ClickPlayerButton(int _no)
	{
		//クリックされた当たり判定のボタンを返す
		if (!IsActive())
		{
			// Reopens one player's choice. This is reachable once the player buttons are shown,
			// after every member has decided.
			return;
		}
		
		//今のプレイヤーを変えて
		nowPlayerNo = _no;

		//プレイヤーの決定状態をいったん戻しておく
		isDecisionPlayer[nowPlayerNo] = false;

		//決定ボタンを無効にして、とりあえずはなにもなかったということにする
		decisionButton.ColorA = 0.5f;
		((TMPro.TextMeshPro)decisionButton.transform.Find("BtnTextMeshPro").GetComponent<TMPro.TextMeshPro>()).color = new Color(1, 1, 1, 0.5f);

		//決定ボタンの拡縮を不活性化.
		decisionButtonStress.ResetScale();
		// The player is undecided again, so the decision button goes back to its dimmed state
		// until ChangePlayer finds a saved selection.
		decisionButtonStress.enabled = false;

		//選択中のプレイヤーのボタンを半透明にする
		playerButton[nowPlayerNo].ColorA = 0.5f;

		//選択してたラケットがあったらそれを表示する
		ChangePlayer(nowPlayerNo);

		//選んでくださいを表示する
		pleaseChoiceClub.gameObject.SetActive(true);
		//選んでくださいを表示
		if (pleaseChoiceClub.gameObject.activeSelf)
		{
			pleaseChoiceClub.SetPlayer(_no);
		}

		//ボタンスクロールを有効にしておく.
		buttonSlider.gameObject.SetActive (true);

		//表示をすべて消しておく
		playerButton[0].gameObject.SetActive(false);
		// Only indices 0 and 1 are hidden here and shown again in ClickDecisionButton, so this
		// assumes at least two player buttons.
		playerButton[1].gameObject.SetActive(false);
		
		//ボタンクリック音.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//*******************************************************
	//! @brief		プレイヤー変更時、選択しているラケットを表示する.
	//! @date		2015/12/24.
	//*******************************************************
	private void ChangePlayer(int _no)
	{
		//ラケットを保存されているもので表示する
		racketSelectManager.CreateRacket(GameSaveData.GetSelectRacketNo(_no), GameSaveData.GetSelectRacketColor(_no));

		//ラケットの選択状況を初期化
		if (isSelectRacketPen[_no])
		{
			//選択中のラケットのペンの親を選択中のラケットにしておく
			for (int i = 0; i < racketOrder.Length; i++)
			{
				// Reads the player's own slot, unlike ResetData, which reads slot -1 or 0.
				if (racketOrder[i] == GameSaveData.GetSelectRacketNo(_no))
				{
					selectClubFrame.parent = selectButton[i].Button().transform;
				}
			}
			selectClubFrame.SetLocalPosition(0, 0, -1);
			selectClubFrame.SetLocalScale(1, 1, 1);
			selectClubFrame.gameObject.SetActive(true);
		}
		else
		{
			// A player with no selection yet shows no frame, rather than the frame left on another
			// player's racket.
			selectClubFrame.gameObject.SetActive(false);
		}

		//プレイヤーが選択済みの時
		if (isSelectRacketPen[_no])
		{
			//決定ボタンを有効にして、押せることを見やすくする
			decisionButton.ColorA = 1.0f;
			((TMPro.TextMeshPro)decisionButton.transform.Find("BtnTextMeshPro").GetComponent<TMPro.TextMeshPro>()).color = new Color(1, 1, 1, 1);

			//決定ボタンの拡縮を有効化.
			decisionButtonStress.enabled = true;
		}
		//プレイヤーが未選択の時
		else
		{
			//決定ボタンを無効にして、とりあえずはなにもなかったということにする
			decisionButton.ColorA = 0.5f;
			((TMPro.TextMeshPro)decisionButton.transform.Find("BtnTextMeshPro").GetComponent<TMPro.TextMeshPro>()).color = new Color(1, 1, 1, 0.5f);

			//決定ボタンの拡縮を不活性化.
			decisionButtonStress.ResetScale();
			// The decision button is enabled or disabled by the same flag that controls the frame
			// above.
			decisionButtonStress.enabled = false;
		}

		//選択が空なのかどうかを見るフラグを反映させる
		playerMark[nowPlayerNo].gameObject.SetActive(isSelectRacketPen[_no]);
		
		//エレさんパーティーバナー不要.
		eraserPartyCollaboObj.SetActive(false);
	}

	//*******************************************************
	//! @brief		タイトルボタンをクリック.
	//! @date		2014/07/20.
	//*******************************************************
	public void ClickTitleButton()
	{
		if (!IsActive())
		{
			// Unlike ClickReturnButton, this does not clear the multi menu's desk flag.
			return;
		}

		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		戻るボタンをクリック.
	//! @date		2014/07/26.
	//*******************************************************
	public void ClickReturnButton()
	{
		if (!IsActive())
		{
			return;
		}

		//卓球台選択していないフラグ.
		Scene_MultiMenu.SetDeskSelectFlg(false);
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MULTI_MENU, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		エリア選択ボタンをクリック.
	//! @date		2016/05/11.
	//*******************************************************
	public void ClickAreaSelectButton()
	{
		if (!IsActive())
		{
			// Area select uses the racket read from slot -1, the slot used in single play.
			return;
		}

		//解放されていないラケットの場合.
		if (!CheckUnlockRacket(GameSaveData.GetSelectRacketNo(-1)))
		{
			OpenDialogSeleCanNotUseRacket();
			return;
		}
		
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.AREA_SELECT, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		卓球台選択ボタンをクリック.
	//! @date		2016/05/11.
	//*******************************************************
	public void ClickTableSelectButton()
	{
		if (!IsActive())
		{
			return;
		}

		//CPUの場合.
		if (IsCpuBattle())
		{
			// In a CPU battle, the human's racket in slot 0 must be unlocked before the CPU racket
			// is drawn.
			if (!CheckUnlockRacket(GameSaveData.GetSelectRacketNo(0)))
			{
				OpenDialogSeleCanNotUseRacket();
				return;
			}
			
			//CPUのラケット番号を選択する.
			int[,] randClub = GameDataParams.GetRandomCpuClub(1, GameSaveData.GetCpuStrength());
			// One random row is requested for the CPU's strength. Column 0 is the racket number
			// and column 1 the colour, both stored in slot 1.
			GameSaveData.SetSelectRacketNo(randClub[0, 0], (GameSaveData.RACKET_COLOR_TYPE)randClub[0, 1], 1);
		}

		//卓球台選択中.
		Scene_MultiMenu.SetDeskSelectFlg(true);

		// The desk flag set just above marks table selection as in progress for the multi menu
		// scene.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MULTI_MENU, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		みんな用の決定ボタンをクリック.
	//! @date		2016/05/17.
	//*******************************************************
	public void ClickDecisionButton()
	{
		if (!IsActive())
		{
			return;
		}

		//選択してなかったらなにもしない
		if (!isSelectRacketPen[nowPlayerNo])
		{
			// The current player must have clicked a racket first.
			return;
		}
		if (!CheckUnlockRacket(GameSaveData.GetSelectRacketNo(nowPlayerNo)))
		{
			// A locked racket leaves the player undecided, and the dialog explains why.
			OpenDialogSeleCanNotUseRacket();
			return;
		}

		//決定したパターンにしておく
		isDecisionPlayer[nowPlayerNo] = true;

		//プレイヤーを分かり易くするために濃くする
		playerButton[nowPlayerNo].ColorA = 1.0f;

		//全員決定してなかったら.
		if (!IsAllPlayerDecision())
		{
			//決定していないプレイヤーを探してそれを取得
			nowPlayerNo = GetNoDecisionPlayerNo();

			//見つからなかったらCPUを追加しておかしなことにならないようにする
			if (nowPlayerNo == GameSaveData.GetPlayerNum(false))
			{
				int[,] randClub = GameDataParams.GetRandomCpuClub(GameSaveData.GetCpuNum(), GameSaveData.GetCpuStrength());
				for (int i = 0; i < memberNum; i++)
				{
					if (i >= memberNum - GameSaveData.GetCpuNum())
					{
						// CPU members sit at the end, so member i uses row i - (memberNum -
						// cpuNum). For example, with 2 members and 1 CPU, member 1 uses row 0.
						GameSaveData.SetSelectRacketNo(randClub[i - (memberNum - GameSaveData.GetCpuNum()), 0], (GameSaveData.RACKET_COLOR_TYPE)randClub[i - (memberNum - GameSaveData.GetCpuNum()), 1], i);
					}
				}
				
				for (int i = GameSaveData.GetPlayerNum(false); i < memberNum; i++)
				{
					isDecisionPlayer[i] = true;
					// Once these flags are set, IsAllPlayerDecision is true, and Update hides the
					// decision button and, in multi mode, shows table select.
					isSelectRacketPen[i] = true;

					//ラケット番号から並び順のボタン番号を求める
					int buttonIndex = System.Array.IndexOf(racketOrder, GameSaveData.GetSelectRacketNo(i));
					if (buttonIndex < 0)
					{
						// If the racket number is not in racketOrder, the number itself is used as
						// the button index.
						buttonIndex = GameSaveData.GetSelectRacketNo(i);
					}

					//選択したラケットの場所を動かし、プレイヤーマークの上に被さるようにする
					CalcManager.mCalcVector3 = playerMark[i].transform.localPosition;
					// As in SelectRacket, the mark's local offset is saved and restored around the
					// reparent.
					playerMark[i].transform.parent = selectButton[buttonIndex].Button().transform;
					playerMark[i].transform.localPosition = CalcManager.mCalcVector3;
					playerMark[i].transform.SetLocalScale(1, 1, 1);

					//プレイヤーマークを有効にして、どのプレイヤーかわかるようにする
					playerMark[i].gameObject.SetActive(true);
				}

				//選んでくださいを消す
				pleaseChoiceClub.gameObject.SetActive(false);
			}
			else
			{
				//プレイヤーを変えて、選択してたラケットがあったらそれを表示する
				ChangePlayer(nowPlayerNo);

				//選んでくださいを表示
				pleaseChoiceClub.SetPlayer(nowPlayerNo);
			}
		}
		//全プレイヤーが選択したら
		else
		{
			//選んでくださいを消す
			pleaseChoiceClub.gameObject.SetActive(false);

			//ボタンスクロールを無効にしておく.
			buttonSlider.gameObject.SetActive(false);

			//表示をすべて戻しておく
			playerButton[0].gameObject.SetActive(true);
			// These buttons stay visible from now on, so any player can reopen their choice
			// through ClickPlayerButton.
			playerButton[1].gameObject.SetActive(true);
		}
		
		//選択フレームリセット.
		currentChooseNo = -1;
		
		//ボタンクリック音.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//*******************************************************
	//! @brief		スタートボタンをクリック.
	//! @date		2014/07/26.
	//*******************************************************
	public void ClickStartButton()
	{
		if (!IsActive())
		{
			return;
		}

		if (!CheckUnlockRacket(GameSaveData.GetSelectRacketNo(-1)))
		{
			OpenDialogSeleCanNotUseRacket();
			return;
		}
		
		//半分画面.
		AdManager.Instance.ShowNativeAd(0, true, true);
		// The scene change happens in StartCallBack, once the native ad loading calls back; this
		// method only starts the load.
		AdManager.Instance.NativeLoadStart(StartCallBack);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		ラケット選択のロックチェック.
	//! @date		2016/05/17.
	//*******************************************************
	private bool CheckUnlockRacket(int _racketNo)
	{
		// This is a linear search over the button count. The button holding the racket reports its
		// lock state, and a racket with no button counts as locked, so the caller shows the
		// dialog.
		for (int i = 0; i < selectButton.Length; i++)
		{
			if (racketOrder[i] == _racketNo)
			{
				return selectButton[i].IsUnlock();
			}
		}

		return false;
	}
	
	//*******************************************************
	//! @brief		未解放ラケットダイアログ.
	//! @date		2016/05/17.
	//*******************************************************
	private void OpenDialogSeleCanNotUseRacket()
	{
		// Shared by decide, start, area select and table select when their racket is locked.
		SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "解放されていないラケットが" + System.Environment.NewLine + "選択されています");
	}

	//*******************************************************
	//! @brief		れけちゃーへルプボタンをクリック.
	//! @date		2014/08/13.
	//*******************************************************
	public void ClickAbilityHelpButton()
	{
		if (!IsActive())
		{
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//*******************************************************
	//! @brief		ポイント獲得ボタンをクリック.
	//! @date		2014/08/16.
	//*******************************************************
	public void ClickPointGetButton()
	{
		//フェード中は無効.
		if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
		{
			// This handler checks the fade flag instead of IsActive, so it also responds while
			// another layer is on top.
			return;
		}

		//動画をみれる場合.
		if (AdManager.Instance.IsCanPlayVideoAds ())
		{
			//確認ダイアログ.
			SingletonCustom<DM>.Instance.OpenDialog(
				     	DM.PARAM_LIST.DIALOG_TEXT, "動画を見て" + 100 + "Pを" + System.Environment.NewLine + "獲得しますか？",
					    //ボタンラベル
					    DM.PARAM_LIST.BUTTON_TEXT, DM.List("はい", "いいえ"),
					    //ボタンコールバック
					    DM.PARAM_LIST.CALL_BACK, DM.List(PlayVideoAd, null)
				    );
		}
		
		// The sound plays whether or not a video is available, and the dialog only appears when
		// one is.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}
	
	//*******************************************************
	//! @brief		動画を再生.
	//! @date		2014/11/11.
	//*******************************************************
	private void PlayVideoAd()
	{
		//BGMを停止
		SingletonCustom<AudioManager>.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM, true);
		//動画広告.
		AdManager.Instance.PlayVideoAds(CompleteVideoAd);
	}
	
	//*******************************************************
	//! @brief		動画広告終了時コールバック.
	//! @date		2014/08/19.
	//*******************************************************
	private void CompleteVideoAd(bool _success)
	{
		//成功だった.
		if (_success)
		{
			//ポイントを獲得する.
			GameSaveData.AddHavePoint(100, true);
			
			//所持ポイント表示を更新する.
			havePointDisplay.UpdateDisplay();
			
			//エフェクトを再生.
			SingletonCustom<PointGetProduction>.Instance.Start(100);
		}
		
		// BGM resumes on success or failure, but only when sound is enabled.
		if (SingletonCustom<AudioManager>.Instance.IsSound())
		{
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.MENU, true, 0.0f, GameDataParams.BGM_VOLUME);
		}
		
		//動画が見れるか.
		CheckCanPlayVideoAds();
	}
	
	//*******************************************************
	//! @brief		動画が見れるかチェック.
	//! @date		2014/08/19.
	//*******************************************************
	private void CheckCanPlayVideoAds()
	{
		//動画が見れる場合.
		if (AdManager.Instance.IsCanPlayVideoAds ())
		{
			// Full colour means a video can be watched, and the grey, half-transparent tint means
			// it cannot. The button stays clickable either way; ClickPointGetButton checks
			// availability again.
			pointGetButton.color = new Color(1, 1, 1, 1);
		}
		else
		{
			pointGetButton.color = new Color(0.39f, 0.39f, 0.47f, 0.5f);
		}
	}

	//*******************************************************
	//! @brief		ヘルプボタンをクリック.
	//! @date		2014/08/13.
	//*******************************************************
	public void ClickHelpButton()
	{
		if (!IsActive())
		{
			return;
		}

		helpObj.SetActive(true);
		// The help object is activated first so the tween can run, and it grows to scale 100 over
		// 0.5 s with an overshoot ease.
		iTween.ScaleTo(helpObj, iTween.Hash("x", 100.0f, "y", 100.0f, "time", 0.5f, "easetype", iTween.EaseType.easeOutBack));
		
		helpBack.SetActive(true);
		
		// Update skips its scroll-flag logic while helpBack is active, so scrolling stays disabled
		// until the help closes.
		scrollManager.SetDisableFlg(true);

		helpPage[0].SetActive(true);
		for (int i = 1; i < helpPage.Length; ++i)
		{
			// Every open starts from the first page, whatever page was left showing last time.
			helpPage[i].SetActive(false);
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	//*******************************************************
	//! @brief		ヘルプを閉じるボタンをクリック.
	//! @date		2014/08/13.
	//*******************************************************
	public void ClickCloseHelpButton()
	{
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		for (int i = 0; i < helpPage.Length - 1; ++i)
		{
			if (helpPage[i].activeSelf)
			{
				helpPage[i].SetActive(false);
				// Each press advances to the next page and returns. For example, with three pages,
				// page 0 goes to 1, then 1 to 2, and only a press on page 2 closes the help.
				helpPage[i + 1].SetActive(true);

				return;
			}
		}
		
		helpBack.SetActive(false);
		
		// Once helpBack is hidden, Update takes back control of the scroll flag on the next frame.
		scrollManager.SetDisableFlg(false);

		iTween.ScaleTo(helpObj, iTween.Hash("x", 0.0f, "y", 0.0f, "time", 0.5f));
		// The delay matches the 0.5 s shrink tween, so the object is deactivated only after it has
		// shrunk. OnDisable cancels this if the scene goes away first.
		Invoke("CompleteHelpClose", 0.5f);
	}
	
	//*******************************************************
	//! @brief		ヘルプを閉じ終わったあと.
	//! @date		2014/08/13.
	//*******************************************************
	public void CompleteHelpClose()
	{
		helpObj.SetActive(false);
	}
	
	//*******************************************************
	//! @brief		スタートコールバック.
	//!
	//*******************************************************
	private void StartCallBack()
	{
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.MAIN_GAME, LoadingManager.FADE_TYPE.OUT);
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
		// Deactivating this object runs OnDisable, which stops the help tween and any pending
		// Invoke.
		gameObject.SetActive(false);
	}

	//*******************************************************
	//! @brief		決定していないプレイヤーを見つける処理.
	//! @date		2016/05/17.
	//*******************************************************
	private int GetNoDecisionPlayerNo()
	{
		for (int i = 0; i < memberNum; i++)
		{
			if (!isDecisionPlayer[i])
			{
				return i;
			}
		}

		// Returns 0 when every member has decided, but callers only call it after
		// IsAllPlayerDecision returned false.
		return 0;
	}

	//*******************************************************
	//! @brief		全プレイヤーが決定したかどうか.
	//! @date		2016/05/17.
	//*******************************************************
	private bool IsAllPlayerDecision()
	{
		for (int i = 0; i < memberNum; i++)
		{
			if (!isDecisionPlayer[i])
			{
				return false;
			}
		}
		
		// With memberNum at 0 the loop is empty and the result is true.
		return true;
	}
	
	//*******************************************************
	//! @brief		エレさんパーティーへ.
	//! @date		2016/05/17.
	//*******************************************************
	public void ClickDLEraserParty()
	{
		if (!IsActive())
		{
			return;
		}

		// Opens a store listing whose language parameter follows the game's language setting.
		if (Define.IsEnglishLanguage())
		{
			Application.OpenURL("market://details?id=com.example.collabapp&hl=en");
		}
		else
		{
			Application.OpenURL("market://details?id=com.example.collabapp&hl=jp");
		}
	}
	
	//*******************************************************
	//! @brief		ラケット開放レバデバ.
	//! @date		2017/07/23.
	//*******************************************************
	public void DebugRacketOpen()
	{
		for (int racketNo = 0; racketNo < racketListManager.GetRacketNum(); ++racketNo)
		{
			GameSaveData.SetUnlockRacket(racketNo, true, true, GameSaveData.RACKET_COLOR_TYPE.COLOR_0);
			GameSaveData.SetUnlockRacket(racketNo, true, true, GameSaveData.RACKET_COLOR_TYPE.COLOR_1);
			// Unlocks all three colours for every racket index known to racketListManager, then
			// reloads this scene so Start and ResetData rebuild the buttons with the new state.
			GameSaveData.SetUnlockRacket(racketNo, true, true, GameSaveData.RACKET_COLOR_TYPE.COLOR_2);
		}
		
		//シーン再読込み.
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.RACKET_SELECT, LoadingManager.FADE_TYPE.OUT);
	}
}
