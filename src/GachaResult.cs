/*
 * Runs the gacha result screen, for both a single pull and a five-pull. Show chooses the path from
 * sceneGacha.isFive. The single path runs Fase0, which raises and opens a capsule, spawns the
 * racket through CreateRacket and slides in the labels, buttons and rarity stars. The five path
 * calls ShowFive every 1.5 s for indices 0–4. Each call spawns a racket and keeps an off-screen
 * copy; the last call lays all five copies out in slots, which ClickItem5Detail can open in a
 * rotatable detail view. waitFlg blocks the title and retry buttons until the current presentation
 * finishes, and Update refreshes the point display once a second.
 */
using UnityEngine;
using System.Collections;

public class GachaResult : MonoBehaviour {

	///<summary>
	///ガチャ本体
	///</summary>
	[SerializeField] Scene_Gacha sceneGacha;

	///<summary>
	///見た目
	///</summary>
	[SerializeField] GameObject active;

	///<summary>
	///ラケットリスト
	///</summary>
	[SerializeField,Header("ラケットリスト")] RacketListManager racketListManager;
	/// <summary>
	/// The racket currently shown under rootRacketOperation. CreateRacket only instantiates a new
	/// one when this is null, so every presentation destroys or hands off the old one and clears
	/// this first.
	/// </summary>
	GameObject racketObj;

	///<summary>
	///ラケット回転操作ルート
	///</summary>
	[SerializeField,Header("ラケット回転操作ルート")] Transform rootRacketOperation;

	///<summary>
	///カプセルの位置
	///</summary>
	[SerializeField] GameObject capsulePos;
	/// <summary>
	/// The capsule taken from sceneGacha.capsules and reparented under capsulePos. The next
	/// presentation destroys it before taking the next one.
	/// </summary>
	GachaCapsule capsule;

	///<summary>
	///エフェクト
	///</summary>
	[SerializeField] GameObject effect;
	/// <summary>
	/// Toggled together with effect everywhere in this class.
	/// </summary>
	[SerializeField] GameObject effectBack;

	[SerializeField] GameObject title;

	[SerializeField] GameObject color;

	[SerializeField] GameObject racketName;
	[SerializeField] GameObject racketRare;
	[SerializeField] GameObject racketText;

	/// <summary>
	/// These buttons start each presentation at scale zero and are scaled in once the reveal ends.
	/// </summary>
	[SerializeField] GameObject titleBt;
	[SerializeField] GameObject retryBt;
	[SerializeField] GameObject retry5Bt;
	[SerializeField] GameObject LineBt;
	[SerializeField] GameObject TwitterBt;
	[SerializeField] GameObject CameraBt;

	///<summary>
	///ラケットの名前
	///</summary>
	[SerializeField,Header("ラケット名テキスト")] TextMesh racketNameText;

	///<summary>
	///フェードの背景
	///</summary>
	[SerializeField] tk2dSprite backFade;

	///<summary>
	///レアリティ星表示
	///</summary>
	[SerializeField] GameObject[] rareStar;

	///<summary>
	///ラケット获得メッセージ
	///</summary>
	[SerializeField] TextMesh racketMessage;

	///<summary>
	///5連結果のアンカー
	///</summary>
	[SerializeField,Header("5連リザルトアンカー")] Transform fiveAnchor;

	///<summary>
	///5連結果のアンカー
	///</summary>
	[SerializeField] Transform[] fiveRacketParents = new Transform[5];

	///<summary>
	///5連結果のアンカー
	///</summary>
	GameObject[] fiveRacketObjs = new GameObject[5];

	///<summary>
	///5連結果表示詳細ダイアログ
	///</summary>
	[SerializeField,Header("5連アイテム詳細ダイアログ")] GameObject fiveDetailObj;

	///<summary>
	///5連結果表示詳細ダイアログのタッチ範囲
	///</summary>
	[SerializeField,Header("5連詳細ダイアログのタッチ範囲")] GameObject hitCheckArea;

	///<summary>
	///5連結果表示詳細とじるボタン
	///</summary>
	[SerializeField,Header("詳細ダイアログとじるボタン")] GameObject detailCloseBt;

	///<summary>
	///5連結果表示詳細ラケット生成場所
	///</summary>
	[SerializeField,Header("詳細ダイアログのラケット生成位置")] Transform detailCreateTrans;

	///<summary>
	///5連結果表示詳細フラグ
	///</summary>
	bool isDetailView = false;

	///<summary>
	///5連結果表示詳細ダイアログの表示ラケット
	///</summary>
	GameObject detailRotObj;
	/// <summary>
	/// Set when a touch begins on hitCheckArea and kept while the touch lasts, even if the finger
	/// leaves the area. Cleared as soon as no touch is reported.
	/// </summary>
	bool isTouch;

	[SerializeField, Header("所持ポイント表示")]
	HavePointDisplay havePointDisPlay;

	/// <summary>
	/// ポイント獲得ボタン
	/// </summary>
	[SerializeField] tk2dSprite getPointBt;

	/// <summary>
	/// 背景
	/// </summary>
	[SerializeField] GameObject pointBack;
	/// <summary>
	/// Seconds gathered since the last point-display refresh in Update.
	/// </summary>
	float intervalTime;

	/// <summary>
	/// False from the moment a detail view is requested until DetailViewDirection has spawned its
	/// racket, so taps during that setup are ignored.
	/// </summary>
	bool isCanDetailView = true;

	/// <summary>
	/// Shows the point-get button in its pointget_2 sprite from the start.
	/// </summary>
	void Start() {
		getPointBt.SetSprite("pointget_2");
	}

	///<summary>
	///更新間隔の取得
	///</summary>
	void Update() {

		// ポイント表示を定期的に更新
		intervalTime += Time.deltaTime;
		// Resets to zero instead of subtracting 1, so a 1.3 s frame does not carry 0.3 s into the
		// next interval.
		if( 1.0f <= intervalTime ) {
			havePointDisPlay.UpdateDisplay();
			CheckCanPlayVideoAds();

			intervalTime = 0f;
		}

		// Drag rotation only applies while a five-pull detail racket exists.
		if( detailRotObj != null ) {

			if( SingletonCustom<TouchManager>.Instance.TouchFlg() ) {

				// The touch has to hit the detail area to start a drag, but a drag already started
				// continues anywhere.
				if( SingletonCustom<TouchManager>.Instance.CheckHitObject(hitCheckArea) ) {
					isTouch = true;
				}
			}
			else {
				isTouch = false;
			}

			if( isTouch ) {
				// A vertical drag turns about the world X axis, and a horizontal drag turns about
				// Y with its sign flipped. All three parts of the shared scratch vector are
				// written before use, so values left in it from elsewhere do not leak in.
				CalcManager.mCalcVector3.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
				CalcManager.mCalcVector3.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
				CalcManager.mCalcVector3.z = 0f;
				// Rotating the parent in world space keeps the drag direction tied to the screen,
				// whatever angle the racket already has.
				detailCreateTrans.Rotate(CalcManager.mCalcVector3, Space.World);
			}
		}

	}

	void CheckCanPlayVideoAds() {
	}

	///<summary>
	///タイトルに戻るボタンクリック
	///</summary>
	public void ClickTitle() {

		// The title button needs three things: the scene allows clicks, the screenshot dialog is
		// closed, and waitFlg has been cleared by the presentation.
		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}
		if( waitFlg ) {
			return;
		}

		// The sound plays only after every guard has passed.
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		//タイトルに戻る
		SingletonCustom<SceneManager>.Instance.NextScene(SceneManager.SceneType.TITLE,LoadingManager.FADE_TYPE.OUT);
	}

	///<summary>
	///リトライ
	///</summary>
	public void ClickRetry() {

		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}
		if( waitFlg ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// A single retry costs 500 points, and holding exactly 500 is enough. The points are
		// deducted before ToRetry runs.
		if( 500 <= GameSaveData.GetHavePoint() ) {

			GameSaveData.ReduceHavePoint(500);

			// Clearing isFive makes the next Show take the single-pull path.
			sceneGacha.isFive = false;

			sceneGacha.ToRetry();
		}
		else {

			//ポイントが足りない
			PlayPointNone();
		}
	}


	///<summary>
	///リトライ5
	///</summary>
	public void ClickRetry5Gacha() {

		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}
		if( waitFlg ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// A five-pull retry costs 2200 points and is checked and deducted the same way as the
		// single retry.
		if( 2200 <= GameSaveData.GetHavePoint() ) {

			GameSaveData.ReduceHavePoint(2200);

			// Setting isFive sends the next Show to _FiveInterval.
			sceneGacha.isFive = true;

			sceneGacha.ToRetryFive();
		}
		else {

			//ポイントが足りない
			PlayPointNone();
		}
	}

	///<summary>
	///ラインボタンクリック
	///</summary>
	public void ClickLine() {

		// The share buttons check clicks and the screenshot dialog, but unlike the title and retry
		// buttons they do not wait on waitFlg.
		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}

		// The message is built from the single-pull racket number GetRacketDataNum.
		PostShare.ToLINE("新ラケット「" + GameDataParams.GetRacketData(sceneGacha.GetRacketDataNum).name + "」をゲット！");

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	///<summary>
	///Twitterボタンクリック
	///</summary>
	public void ClickTwitter() {

		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}

		// The second argument is passed as an empty string.
		PostShare.ToTwitter("新ラケット「" + GameDataParams.GetRacketData(sceneGacha.GetRacketDataNum).name + "」をゲット！",string.Empty);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}

	///<summary>
	///カメラボタンクリック
	///</summary>
	public void ClickCamera() {

		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//画面キャプチャダイアログが開かれているか
		if( SingletonCustom<ScreenShotManager>.Instance.IsDialogFlg() ) {
			return;
		}

		// The capture itself is done by sceneGacha, and the sound plays afterwards.
		sceneGacha.ScreenShot();

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
	}


	///<summary>
	///表示
	///</summary>
	public void Show() {

		//5連？
		if( sceneGacha.isFive ) {
			// The five-pull path returns here. ShowFive(0) does its own activation and backdrop
			// fade.
			StartCoroutine(_FiveInterval());
			return;
		}

		//通常ガチャ
		active.SetActive(true);

		//エフェクトOFF
		effect.SetActive(false);
		effectBack.SetActive(false);

		//背景モック
		backFade.color = new Color(1f,1f,1f,0f);
		// The backdrop fades from alpha 0 to 0.6 over 0.6 s.
		iTween.ColorTo( backFade.gameObject,iTween.Hash("color",new Color(1f,1f,1f,0.6f),"time",0.6f,"easetype",iTween.EaseType.easeOutQuart) );

		//カプセルの表示とUIを出す
		StartCoroutine("Fase0");
	}

	///<summary>
	///非表示
	///</summary>
	public void Hide() {
		active.SetActive(false);
	}

	/// <summary>
	/// Starts true, so the title and retry buttons are ignored until the first presentation has
	/// finished and cleared it.
	/// </summary>
	bool waitFlg = true;

	///<summary>
	///落ちてくる
	///</summary>
	IEnumerator Fase0() {

		// Cleared only on the last step of this coroutine, which is about 3.1 s of waits in total.
		waitFlg = true;

		//--- UI初期化-- //
		iTween.Stop(title,"scale");
		title.transform.SetLocalScale( 0f ,0f,1f);
		// Labels are parked at x ±800 and y 444, and buttons at scale zero, so the later tweens
		// bring them in from out of view.
		color.transform.SetLocalPositionX( 800f );
		color.transform.SetLocalPositionY( 444f );
		racketName.transform.SetLocalPositionX( -800f );
		racketRare.transform.SetLocalPositionX( -800f );
		racketRare.transform.SetLocalPositionY( 444f );
		racketText.transform.SetLocalScale(0f ,0f,1f);
		racketText.transform.SetLocalScale(0f ,0f,1f);
		titleBt.transform.SetLocalScale( 0f ,0f,1f);
		retryBt.transform.SetLocalScale( 0f ,0f,1f);
		retry5Bt.transform.SetLocalScale( 0f ,0f,1f);
		LineBt.transform.SetLocalScale( 0f ,0f,1f);
		TwitterBt.transform.SetLocalScale( 0f ,0f,1f);
		CameraBt.transform.SetLocalScale( 0f ,0f,1f);
		havePointDisPlay.transform.SetLocalScale( 0f ,0f,1f);
		getPointBt.transform.SetLocalScale( 0f ,0f,1f);
		// Only the height collapses here, and the tween later opens it back to y 1.
		pointBack.transform.SetLocalScale( 1f ,0f,1f);
		// Hides the five-pull layout and destroys copies left from an earlier five-pull, so
		// switching from five to single leaves none behind.
		fiveAnchor.gameObject.SetActive(false);
		for( int i =0; i < 5;i++ ) {
			fiveRacketParents[i].gameObject.SetActive(false);
			if( fiveRacketObjs[i] != null ) {
				Destroy(fiveRacketObjs[i]);
				fiveRacketObjs[i] = null;
			}
		}

		if( capsule != null ) {
			Destroy( capsule.gameObject );
			capsule = null;
		}
		if( racketObj != null ) {
			Destroy( racketObj );
			racketObj = null;
		}

		// A single pull always uses capsule index 0. Its local transform is reset and it is made
		// kinematic so physics does not move it while it is shown.
		capsule = sceneGacha.capsules[0];
		capsule.transform.parent = capsulePos.transform;
		capsule.transform.localPosition = Vector3.zero;
		capsule.transform.localRotation = new Quaternion();
		capsule.transform.localScale = Vector3.one;
		capsule.GetComponent<Rigidbody>().isKinematic = true;

		capsule.OutlineUISetting();

		//=カプセルの表示=//
		capsulePos.transform.SetLocalPositionY( -5f );
		// Rises from local y -5 to 17 over 1 s. The 1 s wait below lets the rise finish before the
		// capsule opens.
		iTween.MoveTo( capsulePos, iTween.Hash( "y", 17f, "time", 1f, "islocal", true,"easetype",iTween.EaseType.easeOutQuart ) );

		yield return new WaitForSeconds(1f);

		//カプセルオープン
		capsule.Open();
		// The open sound comes 0.65 s after Open, and the racket and effects come 0.05 s after
		// that.
		yield return new WaitForSeconds(0.65f);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CAPSULE_OPEN);

		yield return new WaitForSeconds(0.05f);

		//エフェクトON
		effect.SetActive(true);
		effectBack.SetActive(true);

		//ラケット生成
		CreateRacket(sceneGacha.GetRacketDataNum,sceneGacha.GetRacketDataColor);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RESULT);

		//アイテム名設定
		racketNameText.text = GameDataParams.GetRacketData(sceneGacha.GetRacketDataNum).name;

		yield return new WaitForSeconds(0.2f);

		iTween.ScaleTo(title,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce));
		// The color label slides in only for a non-NORMAL color. Otherwise it stays at x 800, out
		// of view.
		if( sceneGacha.GetRacketDataColor != GameSaveData.RACKET_COLOR_TYPE.NORMAL ) {
			iTween.MoveTo(color,iTween.Hash("x",187f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		}
		iTween.MoveTo(racketName,iTween.Hash("x",-189f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(racketText,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(titleBt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));

		iTween.ScaleTo(retryBt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(retry5Bt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(havePointDisPlay.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo( getPointBt.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(pointBack,iTween.Hash("y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));

		yield return new WaitForSeconds(0.2f);

		// The share buttons arrive in a stagger at 0.2, 0.4 and 0.5 s delays, and grow only to
		// 0.8.
		iTween.ScaleTo(LineBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(TwitterBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		iTween.ScaleTo(CameraBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.5f,"islocal",true,"easetype",iTween.EaseType.linear));

		// Once the title reaches 1, it pulses between 1 and 1.1 every second until the next
		// presentation stops it.
		iTween.ScaleTo(title,iTween.Hash("x",1.1f,"y",1.1f,"time",1f,"islocal",true,"loopType",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeInOutQuad));

		iTween.MoveTo(racketRare,iTween.Hash("x",-233f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));

		// All stars are hidden first. Each shown star then starts at scale 10 and shrinks to 1
		// over 0.4 s, with 0.2 s between stars. rareStar must hold at least three entries.
		for( int i = 0; i < rareStar.Length ; i++ ) {
			rareStar[i].transform.localScale = new Vector3(0f ,0f,1f);
		}
		yield return new WaitForSeconds(0.4f);

		// The first star always shows. The second needs RARE or higher, and the third needs
		// SUPER_RARE or higher, so a RARE racket ends with two stars.
		rareStar[0].transform.localScale = new Vector3(10f ,10f,1f);
		iTween.ScaleTo(rareStar[0],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.2f);

		if( GameDataParams.GetRacketData(sceneGacha.GetRacketDataNum).rarity >= GameDataParams.Rarity.RARE ) {
			rareStar[1].transform.localScale = new Vector3(10f ,10f,1f);
			iTween.ScaleTo(rareStar[1],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		}
		yield return new WaitForSeconds(0.2f);

		if( GameDataParams.GetRacketData(sceneGacha.GetRacketDataNum).rarity >= GameDataParams.Rarity.SUPER_RARE ) {
			rareStar[2].transform.localScale = new Vector3(10f ,10f,1f);
			iTween.ScaleTo(rareStar[2],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		}

		yield return new WaitForSeconds(0.2f);

		// Waits add up to 1+0.65+0.05+0.2+0.2+0.4+0.2+0.2+0.2 = 3.1 s before return and the
		// buttons are unlocked.
		sceneGacha.isCanReturn = true;

		waitFlg = false;
	}


	///<summary>
	///5連ガチャインターバル
	///</summary>
	IEnumerator _FiveInterval() {
		// Starts ShowFive at 0, 1.5, 3, 4.5 and 6 s. Each of the first four steps finishes its
		// waits in 0.7 s, so steps never overlap.
		for( int i = 0; i < 5 ;i++ ) {
			ShowFive(i);
			yield return new WaitForSeconds(1.5f);
		}
	}

	///<summary>
	///5連ガチャ表示
	///</summary>
	public void ShowFive( int _no ) {

		//通常ガチャ？
		if( _no == 0 ) {

			// Only the first index activates the screen and fades the backdrop. Later indices
			// reuse that state.
			active.SetActive(true);

			//エフェクトOFF
			effect.SetActive(false);
			effectBack.SetActive(false);

			//背景モック
			backFade.color = new Color(1f,1f,1f,0f);
			iTween.ColorTo( backFade.gameObject,iTween.Hash("color",new Color(1f,1f,1f,0.6f),"time",0.6f,"easetype",iTween.EaseType.easeOutQuart) );
		}

		StartCoroutine(_ShowFive(_no));
	}

	///<summary>
	///5連ガチャ表示
	///</summary>
	IEnumerator _ShowFive( int _no ) {

		// Every index sets waitFlg, but only index 4 clears it.
		waitFlg = true;

		//通常ガチャ？
		if( _no == 0 ) {

			//-- UI初期化-- //
			iTween.Stop(title,"scale");
			title.transform.SetLocalScale( 0f ,0f,1f);
			color.transform.SetLocalPositionX( 800f );
			racketName.transform.SetLocalPositionX( -800f );
			racketRare.transform.SetLocalPositionX( -800f );
			racketText.transform.SetLocalScale(0f ,0f,1f);
			racketText.transform.SetLocalScale(0f ,0f,1f);
			titleBt.transform.SetLocalScale( 0f ,0f,1f);
			retryBt.transform.SetLocalScale( 0f ,0f,1f);
			retry5Bt.transform.SetLocalScale( 0f ,0f,1f);
			LineBt.transform.SetLocalScale( 0f ,0f,1f);
			TwitterBt.transform.SetLocalScale( 0f ,0f,1f);
			CameraBt.transform.SetLocalScale( 0f ,0f,1f);
			havePointDisPlay.transform.SetLocalScale( 0f ,0f,1f);
			getPointBt.transform.SetLocalScale( 0f ,0f,1f);
			pointBack.transform.SetLocalScale( 1f ,0f,1f);
			fiveAnchor.gameObject.SetActive(false);
			for( int i =0; i < 5;i++ ) {
				fiveRacketParents[i].gameObject.SetActive(false);
				if( fiveRacketObjs[i] != null ) {
					Destroy(fiveRacketObjs[i]);
					fiveRacketObjs[i] = null;
				}
			}
		}

		if( capsule != null ) {
			Destroy( capsule.gameObject );
			capsule = null;
		}
		// For indices after 0, the previous racket is handed to _MoveRacketFive to fly off rather
		// than vanish. Either way racketObj is cleared so CreateRacket builds a fresh racket.
		if( racketObj != null ) {
			//通常ガチャじゃない場合は手前で消さない
			if( _no > 0 ) {
				StartCoroutine(_MoveRacketFive(racketObj));
			}
			else {
				Destroy( racketObj );
			}
			racketObj = null;
		}

		// Each index uses its own capsule. It rises in 0.3 s instead of Fase0's 1 s to fit the 1.5
		// s interval.
		capsule = sceneGacha.capsules[_no];
		capsule.transform.parent = capsulePos.transform;
		capsule.transform.localPosition = Vector3.zero;
		capsule.transform.localRotation = new Quaternion();
		capsule.transform.localScale = Vector3.one;
		capsule.GetComponent<Rigidbody>().isKinematic = true;

		capsule.OutlineUISetting();

		//=カプセルの表示=//
		capsulePos.transform.SetLocalPositionY( -5f );
		iTween.MoveTo( capsulePos, iTween.Hash( "y", 17f, "time", 0.3f, "islocal", true,"easetype",iTween.EaseType.easeOutQuart ) );

		yield return new WaitForSeconds(0.3f);

		//カプセルオープン
		capsule.OpenFive();
		yield return new WaitForSeconds(0.35f);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_CAPSULE_OPEN);

		yield return new WaitForSeconds(0.05f);

		//ラケット生成
		CreateRacket(sceneGacha.GetRacketDataNumFive[_no],sceneGacha.GetRacketDataColorFive[_no]);

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_GET_0,false,0f,0.5f );
		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_GET_1,false,0f,0.5f );

		// Copies the shown racket to world y 1000, with no parent, out of view. These copies are
		// what the final layout and the detail dialog use, since the originals fly off or are
		// destroyed.
		fiveRacketObjs[_no] =	Instantiate( racketObj,Vector3.up * 1000f,Quaternion.identity);

		//エフェクトON
		effect.SetActive(true);
		effectBack.SetActive(true);

		//最終？
		if( _no == 4 ) {

			yield return new WaitForSeconds(1f);

			//通常ガチャじゃない場合は手前で消さない
			if( racketObj != null ) {
				//通常ガチャじゃない場合は手前で消さない
				if( _no > 0 ) {
					StartCoroutine(_MoveRacketFive(racketObj));
				}
				else {
					Destroy( racketObj );
				}
				racketObj = null;
			}
			yield return new WaitForSeconds(0.3f);

			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.GACHA_RESULT);

			fiveAnchor.gameObject.SetActive(true);

			for( int i = 0; i < 5; i++ ) {
				fiveRacketObjs[i].transform.parent = fiveRacketParents[i];

				// The final slot scale is selectScale × 0.0045 × 80 = selectScale × 0.36. For
				// example, a selectScale of (1,1,1) gives 0.36 on each axis.
				float racketSlace = 0.0045f;
				fiveRacketObjs[i].transform.localScale = GameDataParams.GetRacketData(sceneGacha.GetRacketDataNumFive[i]).selectScale * racketSlace;

				// TUIKA:0.4 置いてあるラケットと同じ倍率にする
				fiveRacketObjs[i].transform.localScale *= 80f;
				// TUIKA:0.4 カメラ目線になるパーフェクトのラケット
				fiveRacketObjs[i].transform.eulerAngles = GameDataParams.GetRacketData(sceneGacha.GetRacketDataNumFive[i]).eulerAngles;

				// Zeroing first makes the bounds below measure the copy at the slot origin.
				fiveRacketObjs[i].transform.localPosition = Vector3.zero;

				// The offset of the rendered center from the slot's world position, with z
				// dropped, is negated so the mesh's visual center sits on the slot without
				// changing depth.
				Vector3 center = fiveRacketObjs[i].GetComponent<Renderer>().bounds.center;
				center -= fiveRacketParents[i].position;
				center.z = 0f;
				fiveRacketObjs[i].transform.localPosition = -center;

				// After centering, these racket numbers get fixed extra offsets; all other numbers
				// get none.
				if( sceneGacha.GetRacketDataNumFive[i] == 8 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 15f,10f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 13 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 10,-8f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 17 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( -20f,15f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 29 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 20f,20f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 30 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 15f,-10f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 31 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 15f,-10f,0f );
				}
				else if( sceneGacha.GetRacketDataNumFive[i] == 37 ) {
					fiveRacketObjs[i].transform.localPosition += new Vector3( 7f,0f,0f );
				}

				// Each slot is activated and then grows from 0 to 1 over 0.2 s.
				fiveRacketParents[i].gameObject.SetActive(true);
				fiveRacketParents[i].localScale = new Vector3(0f ,0f,1f);
				iTween.ScaleTo(fiveRacketParents[i].gameObject,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			}

			racketMessage.text = "ラケットを手に入れたよ！";
			yield return new WaitForSeconds(0.2f);

			// Same reveal as the single pull, except the name, color and rarity labels stay out of
			// view until a detail view opens.
			iTween.ScaleTo(title,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.easeOutBounce));
			iTween.ScaleTo(racketText,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(titleBt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(retryBt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(retry5Bt,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(havePointDisPlay.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo( getPointBt.gameObject,iTween.Hash("x",1f,"y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(pointBack,iTween.Hash("y",1f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));

			yield return new WaitForSeconds(0.2f);

			iTween.ScaleTo(LineBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(TwitterBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
			iTween.ScaleTo(CameraBt,iTween.Hash("x",0.8f,"y",0.8f,"time",0.2f,"delay",0.5f,"islocal",true,"easetype",iTween.EaseType.linear));

			iTween.ScaleTo(title,iTween.Hash("x",1.1f,"y",1.1f,"time",1f,"islocal",true,"loopType",iTween.LoopType.pingPong,"easetype",iTween.EaseType.easeInOutQuad));

			// Return and the buttons are unlocked only after all five results are laid out.
			sceneGacha.isCanReturn = true;

			waitFlg = false;
		}
	}

	/// <summary>
	/// Works on its parameter rather than racketObj, so the caller can clear racketObj at once.
	/// Turning the effects off here also hides them between results.
	/// </summary>
	IEnumerator _MoveRacketFive(GameObject _racketObj) {
		//エフェクトOFF
		effect.SetActive(false);
		effectBack.SetActive(false);

		// Moves to world y 700 in 0.2 s. The 0.3 s wait lets that finish before Destroy.
		iTween.MoveTo( _racketObj, iTween.Hash( "y", 700f, "time", 0.2f, "islocal", false,"easetype",iTween.EaseType.linear ) );
		yield return new WaitForSeconds (0.3f);

		Destroy( _racketObj );
	}

	///<summary>
	///ラケット生成
	///</summary>
	public void CreateRacket( int _no, GameSaveData.RACKET_COLOR_TYPE _color ) {

		// Resets the spin root to a fixed tilt each time, since FixedUpdate keeps turning it.
		rootRacketOperation.transform.SetEulerAngles(10f,-10f,35f);

		int no = _no;
		GameSaveData.RACKET_COLOR_TYPE color = _color;

		float racketSlace = 0.0045f;

		// Only creates a racket when none exists. If one exists, its scale is kept and only its
		// rotation, position and color change.
		if( racketObj == null ) {
			racketObj = racketListManager.InstantiateObj<GameObject>(no,rootRacketOperation.transform.position,Quaternion.identity,rootRacketOperation.transform);
			racketObj.transform.localScale = GameDataParams.GetRacketData(no).selectScale * racketSlace;
		}

		racketObj.transform.eulerAngles = GameDataParams.GetRacketData(no).eulerAngles;
		// The local position is (0, -160 × 0.0045 = -0.72, 0) plus the racket's selectOffset ×
		// 0.007.
		racketObj.transform.localPosition = new Vector3(0f,-160f * racketSlace,0f) + (GameDataParams.GetRacketData(no).selectOffset * 0.007f);
		// The color enum is passed to ChangeColor as its integer value.
		racketObj.GetComponent<RacketScript>().ChangeColor((int)color);

		// Collapsing the root and scaling it back to 1 over 0.2 s makes the new racket pop in.
		rootRacketOperation.transform.localScale = Vector3.zero;
		iTween.ScaleTo(rootRacketOperation.gameObject,iTween.Hash("x",1,"y",1,"z",1,"time",0.2f,"easetype",iTween.EaseType.linear));

		racketMessage.text = "ラケットを手に入れたよ！";
	}

	void FixedUpdate() {
		// Time.deltaTime inside FixedUpdate gives the fixed step, so the root spins about 40
		// degrees per second around world up.
		rootRacketOperation.Rotate(Vector3.up * 40f * Time.deltaTime);
	}


	///<summary>
	///動画ボタンクリック
	///</summary>
	public void ClickPlayMove() {

		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		//動画広告が再生可能なら確認ダイアログを表示する
		if( AdManager.Instance.IsCanPlayVideoAds(false) ) {
			// The confirmation opens only when a video can play, and its callback list passes
			// PlayVideoAd. When no video is available, the click only plays the sound.
			SingletonCustom<DM>.Instance.OpenDialog( DM.PARAM_LIST.DIALOG_TEXT,"動画を見て" + 100 + "Pを" + System.Environment.NewLine + "獲得しますか？"
				,DM.PARAM_LIST.SHOW_BACK_FADE,true
				,DM.PARAM_LIST.DIALOG_SIZE_H,380f
				,DM.PARAM_LIST.DIALOG_SIZE_W,600f
				,DM.PARAM_LIST.CALL_BACK,DM.List(PlayVideoAd,null) );
		}
	}

	///<summary>
	///ポイントが足りない演出
	///</summary>
	public void PlayPointNone() {

		// Reached from the retry buttons when points fall short. The dialog's callback list offers
		// ClickPointGet.
		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		SingletonCustom<DM>.Instance.OpenDialog( DM.PARAM_LIST.DIALOG_TEXT,"ポイントが足りません" + System.Environment.NewLine + "無料でポイントを" + System.Environment.NewLine + "獲得しますか？"
			,DM.PARAM_LIST.SHOW_BACK_FADE,true
			,DM.PARAM_LIST.DIALOG_SIZE_H,420f
			,DM.PARAM_LIST.DIALOG_SIZE_W,600f
			,DM.PARAM_LIST.CALL_BACK,DM.List(ClickPointGet,null) );
	}

	///<summary>
	///ポイント獲得ダイアログの復帰
	///</summary>
	void OpenPointGetDialog( bool _success ) {

		// On success this runs the point animation with VIDEO_AD_POINT; in every case it restarts
		// the gacha BGM if sound is on.
		if( _success ) {
			SingletonCustom<PointGetProduction>.Instance.Start(GameDataParams.VIDEO_AD_POINT,true,null);
		}

		if( SingletonCustom<AudioManager>.Instance.IsSound() ) {
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.GACHA,true,0f,GameDataParams.BGM_VOLUME);
		}
	}

	///<summary>
	///ポイント獲得ボタンの押下
	///</summary>
	public void ClickPointGet() {

		// ボタンの操作が許可されているか
		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//別ボタンでシーン遷移が開始されていたら入力を禁止
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return;
		}

		//操作中画面かチェック
		if( !sceneGacha.IsActive() ) {
			return;
		}

		SingletonCustom<PointGetManager>.Instance.OpenDialog();

		SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON );
	}

	/// <summary>
	/// BGM is stopped before the ad, and CompleteVideoAd restarts it whether or not the ad
	/// succeeded.
	/// </summary>
	void PlayVideoAd() {

		SingletonCustom<AudioManager>.Instance.BgmStop();
		AdManager.Instance.PlayVideoAds(CompleteVideoAd);
	}

	void CompleteVideoAd(bool _success) {

		// 動画再生に成功したらポイント獲得
		if( _success ) {

			// Adds 100 points and refreshes the display at once instead of waiting for the
			// one-second refresh in Update.
			GameSaveData.AddHavePoint(100);
			havePointDisPlay.UpdateDisplay();
			SingletonCustom<PointGetProduction>.Instance.Start(100,false,null);
		}
		else {
			// 時間内に見終えなかった場合は共通部分で特に処理なし
		}

		if( SingletonCustom<AudioManager>.Instance.IsSound() ) {
			SingletonCustom<AudioManager>.Instance.BgmPlay(AudioManager.BGM_INDEX.GACHA,true,0f,GameDataParams.BGM_VOLUME);
		}
	}
	///<summary>
	///5連の詳細表示ボタンクリック
	///</summary>
	public void ClickItem5Detail( int _no ) {


		// Acts as a toggle. While a detail is open, any tap closes it, whatever _no is. While
		// closed, a negative _no does nothing.
		if( !sceneGacha.IsCanClick() ) {
			return;
		}

		//まだUIが出終わってないかもしれなから入力を受け付けない
		if( !isCanDetailView ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		//開いていたら閉じる
		if( isDetailView ) {

			// Closing puts the labels back at x ±800 and the dialog height back to 0. Destroying
			// detailRotObj also stops the drag rotation in Update.
			color.transform.SetLocalPositionX( 800f );
			racketName.transform.SetLocalPositionX( -800f );
			racketRare.transform.SetLocalPositionX( -800f );
			detailCloseBt.transform.localScale = new Vector3(0f ,0f,1f);
			iTween.ScaleTo(fiveDetailObj,iTween.Hash("x",1,"y",0,"time",0.05f,"islocal",true,"easetype",iTween.EaseType.linear));
			if( detailRotObj != null ) {
				Destroy(detailRotObj);
				detailRotObj = null;
			}
			isDetailView = false;
		}
		//詳細が開かれていないならインデックスを確認
		else if( 0 <= _no ) {

			// The flags change at once, so a second tap in the same frame closes rather than opens
			// again. isCanDetailView comes back inside DetailViewDirection.
			StartCoroutine(DetailViewDirection(_no));
			isDetailView = true;
			isCanDetailView = false;
		}
	}

	///<summary>
	///詳細データを手に表示する
	///</summary>
	IEnumerator DetailViewDirection( int _no ) {

		// The dialog opens its height over 0.05 s, then the close button grows in.
		detailCloseBt.transform.localScale = new Vector3(0f ,0f,1f);
		iTween.ScaleTo( fiveDetailObj,iTween.Hash("x",1,"y",1,"time",0.05f,"islocal",true,"easetype",iTween.EaseType.linear));

		yield return new WaitForSeconds(0.05f);

		iTween.ScaleTo(detailCloseBt,iTween.Hash("x",1,"y",1,"time",0.05f,"islocal",true,"easetype",iTween.EaseType.linear));

		// Clears the rotation left by earlier drags, so each detail starts facing forward.
		detailCreateTrans.localRotation = Quaternion.identity;

		// Clones the slot copy for this index at 1.7 times its scale after reparenting.
		detailRotObj = Instantiate(fiveRacketObjs[_no]);
		detailRotObj.transform.parent = detailCreateTrans;
		detailRotObj.transform.localPosition = Vector3.zero;
		detailRotObj.transform.localScale *= 1.7f;

		// Moves the clone so its rendered center sits on detailCreateTrans. Unlike the slot
		// layout, z is kept here.
		Vector3 center = detailRotObj.GetComponent<Renderer>().bounds.center;
		center -= detailRotObj.transform.position;
		detailRotObj.transform.localPosition = -center;

		racketNameText.text = GameDataParams.GetRacketData(sceneGacha.GetRacketDataNumFive[_no]).name;

		iTween.MoveTo(racketName,iTween.Hash("x",-189f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));

		// Labels sit at y 365 in the detail view, against 444 in the single pull. The color label
		// again slides only for a non-NORMAL color.
		color.transform.SetLocalPositionY( 365f );
		if( sceneGacha.GetRacketDataColorFive[_no] != GameSaveData.RACKET_COLOR_TYPE.NORMAL ) {
			iTween.MoveTo(color,iTween.Hash("x",187f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));
		}
		racketRare.transform.SetLocalPositionY( 365f );
		iTween.MoveTo(racketRare,iTween.Hash("x",-233f,"time",0.2f,"islocal",true,"easetype",iTween.EaseType.linear));


		for( int i = 0; i < rareStar.Length ; i++ ) {
			rareStar[i].transform.localScale = new Vector3(0f ,0f,1f);
		}

		// Input unlocks before the stars play, so the dialog can be closed while they are still
		// animating.
		isCanDetailView = true;

		yield return new WaitForSeconds(0.4f);

		// Same star rules and timing as the single pull, using this index's racket rarity.
		rareStar[0].transform.localScale = new Vector3(10f ,10f,1f);
		iTween.ScaleTo(rareStar[0],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		yield return new WaitForSeconds(0.2f);

		if( GameDataParams.GetRacketData(sceneGacha.GetRacketDataNumFive[_no]).rarity >= GameDataParams.Rarity.RARE ) {
			rareStar[1].transform.localScale = new Vector3(10f ,10f,1f);
			iTween.ScaleTo(rareStar[1],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		}
		yield return new WaitForSeconds(0.2f);

		if( GameDataParams.GetRacketData(sceneGacha.GetRacketDataNumFive[_no]).rarity >= GameDataParams.Rarity.SUPER_RARE ) {
			rareStar[2].transform.localScale = new Vector3(10f ,10f,1f);
			iTween.ScaleTo(rareStar[2],iTween.Hash("x",1f,"y",1f,"time",0.4f,"islocal",true,"easetype",iTween.EaseType.linear));
		}
	}
}
