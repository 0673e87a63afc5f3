/*
 * Displays the chosen racket as a rotatable 3D model alongside its stats. CreateRacket
 * instantiates a racket the first time it is chosen and caches it by index, activates only that
 * one, then restarts the spin, stat gauges, super shot label and rarity icons. Update lets a drag
 * that starts on the touch area rotate the model, and otherwise auto-rotates it after a short
 * pause. The selected index is recovered from whichever cached racket is active.
 */
using UnityEngine;

public class RacketSelectManager : MonoBehaviour {

	/// <summary>ラケットのリストを格納しているマネージャ</summary>
	[SerializeField][Header("ラケットリスト")]
	private RacketListManager racketListManager;

	/// <summary>回転クラブのルート</summary>
	[SerializeField][Header("ラケット回転操作ルート")]
	private Transform rootRacketOperation;

	/// <summary>生成するアンカー</summary>
	[SerializeField][Header("ラケット生成アンカー")]
	private Transform racketCreateAnchor;

	/// <summary>回転速度</summary>
	[SerializeField][Header("回転速度")] private float ROT_SPEED = 0.5f;

	/// <summary>ラケットの配列</summary>
	private GameObject[] racketObj = new GameObject[GameDataParams.GetRacketNum()];

	/// <summary>選択しているラケットの色</summary>
	private GameSaveData.RACKET_COLOR_TYPE racketColor;

	/// <summary>選択しているラケットの番号</summary>
	private int selectRacketNo;

	/// <summary>自動回転開始までの時間</summary>
	private float rotIntervalTime;

	/// <summary>タッチを見る領域</summary>
	[SerializeField][Header("タッチ範囲")]
	private GameObject hitCheckArea;

	/// <summary>ラケット部分をタッチしているか</summary>
	private bool isTouch;

	/// <summary>自動回転しているか</summary>
	private bool isAutoRot;

	/// <summary>ラケット名</summary>
	[SerializeField][Header("ラケット名テキスト")]
	private TextMesh racketNameText;

	/// <summary>パワーゲージ</summary>
	[SerializeField][Header("パワーゲージ")]
	private ParamGauge powerGauge;

	/// <summary>コントロールゲージ</summary>
	[SerializeField][Header("コントロールゲージ")]
	private ParamGauge controlGauge;

	/// <summary>特殊ゲージのたまりやすさゲージ</summary>
	[SerializeField][Header("ゲージの溜まりやすさゲージ")]
	private ParamGauge chargeGauge;

	/// <summary>スーパーショット</summary>
	[SerializeField][Header("スーパーショット名切り替え")]
	private ParamSuperShot superShot;
	
	/// <summary>レア度のスプライト</summary>
	[SerializeField][Header("レア度")]
	private tk2dSprite[] rarity;

	/// <summary>パワーゲージのアニメーション時間</summary>
	private const float POWER_ANIM_TIME = 	0.3f;
	/// <summary>コントロールゲージのアニメーション時間</summary>
	private const float CONTROL_ANIM_TIME = 0.3f;
	/// <summary>溜まるゲージのアニメーション時間</summary>
	private const float CHARGE_ANIM_TIME = 	0.3f;
	/// <summary>レア度のアニメーション時間</summary>
	private const float RARITY_ANIM_TIME =	0.3f;
	/// <summary>レア度のアニメーション間隔</summary>
	private const float RARITY_ANIM_INTERVAL = 	0.08f;
	/// <summary>今アニメーションしているレア度の状態</summary>
	private int nowAnimRarityNo;
	/// <summary>レア度の位置</summary>
	private Vector3[] rarityDefaultPos = new Vector3[5];

	/// <summary>
	/// ラケット生成
	/// </summary>
	/// <param name="_no">生成するナンバー</param>
	/// <param name="_color">生成するラケットの色</param>
	public void CreateRacket(int _no, GameSaveData.RACKET_COLOR_TYPE _color){
		// Resets the turntable to a fixed tilt so each newly chosen racket starts from the same
		// pose.
		rootRacketOperation.SetEulerAngles(20f, -10f, 35f);

		selectRacketNo = _no;
		racketColor = _color;
		if(racketObj[selectRacketNo] == null){
			racketObj[selectRacketNo] = racketListManager.InstantiateObj<GameObject>(selectRacketNo, racketCreateAnchor.position, Quaternion.identity, rootRacketOperation);
			// Scale is set only at creation, at 60% of the racket's select scale.
			racketObj[selectRacketNo].transform.localScale = GameDataParams.GetRacketData(selectRacketNo).selectScale*0.6f;
		}
		racketObj[selectRacketNo].transform.eulerAngles = (GameDataParams.GetRacketData(selectRacketNo).eulerAngles);
		// Position is reapplied on every call: 108 units below the root, plus the racket's own
		// select offset.
		racketObj[selectRacketNo].transform.localPosition = (new Vector3(0f, -108f, 0f) + GameDataParams.GetRacketData(selectRacketNo).selectOffset);
		racketObj[selectRacketNo].GetComponent<RacketScript>().ChangeColor((int)racketColor);
		// Deactivating every other cached racket leaves exactly one active, which
		// GetSelectRacketNo relies on.
		for(int i = 0; i < racketObj.Length; i++){
			if(racketObj[i] != null){
				racketObj[i].SetActive(i == selectRacketNo);
			}
		}
		// Auto rotation pauses for one second, and a touch clears isAutoRot until the next
		// CreateRacket call.
		rotIntervalTime = 1f;
		isAutoRot = true;
		racketNameText.text = GameDataParams.GetRacketData(selectRacketNo).name;
		// Stats are indexed by color, so each color variant of a racket can show different gauge
		// values.
		AnimationPower(GameDataParams.GetRacketData(selectRacketNo).power[(int)racketColor]);
		AnimationControl(GameDataParams.GetRacketData(selectRacketNo).control[(int)racketColor]);
		AnimationCharge(GameDataParams.GetRacketData(selectRacketNo).charge[(int)racketColor]);
		SetSuperShotType(GameDataParams.GetRacketData(selectRacketNo).superShotType);
		for(int i = 0; i < rarity.Length; i++){
			// Default rarity positions are captured on the first call, while the array still holds
			// zero vectors, and restored on every later call.
			if(rarityDefaultPos[i] == new Vector3(0f,0,0)){
				rarityDefaultPos[i] = rarity[i].transform.localPosition;
			}
		}
		AnimationRarity((int)GameDataParams.GetRacketData(selectRacketNo).rarity);

		// Stopping first cancels a spin left over from a quick previous pick. The added 360°
		// around y over 0.25 s then gives one full turn.
		iTween.Stop(rootRacketOperation.gameObject);
		iTween.RotateAdd(rootRacketOperation.gameObject, iTween.Hash("y",360f,"time",0.25f,"easetype",iTween.EaseType.linear));
	}

	/// <summary>
	/// パワーゲージのアニメーション
	/// </summary>
	/// <param name="_power">パワーの長さ</param>
	private void AnimationPower(float _power){
		// Stops the gauge's running tween, then counts from 0 to the target over 0.3 s, feeding
		// each interpolated value to the gauge.
		iTween.Stop(powerGauge.gameObject);
		iTween.ValueTo( powerGauge.gameObject, iTween.Hash("from",0,"to",_power,"time",POWER_ANIM_TIME,"easetype",iTween.EaseType.easeOutQuad,"onupdate",(System.Action<object>)((object value) =>{
			powerGauge.SetData((float)value);
		})));
	}

	/// <summary>
	/// コントロールゲージのアニメーション
	/// </summary>
	/// <param name="_control">コントロールゲージの長さ</param>
	private void AnimationControl(float _control){
		iTween.Stop(controlGauge.gameObject);
		iTween.ValueTo( controlGauge.gameObject, iTween.Hash("from",0,"to",_control,"time",CONTROL_ANIM_TIME,"easetype",iTween.EaseType.easeOutQuad,"onupdate",(System.Action<object>)((object value) =>{
			controlGauge.SetData((float)value);
		})));
	}

	/// <summary>
	/// 溜められるゲージのアニメーション
	/// </summary>
	/// <param name="_charge">溜められるゲージの長さ</param>
	private void AnimationCharge(float _charge){
		iTween.Stop(chargeGauge.gameObject);
		iTween.ValueTo( chargeGauge.gameObject, iTween.Hash("from",0,"to",_charge,"time",CHARGE_ANIM_TIME,"easetype",iTween.EaseType.easeOutQuad,"onupdate",(System.Action<object>)((object value) =>{
			chargeGauge.SetData((float)value);
		})));
	}

	/// <summary>
	/// スーパーショットの変更
	/// </summary>
	/// <param name="_type">スーパーショットのタイプ</param>
	private void SetSuperShotType(GameDataParams.SuperShotType _type){
		superShot.SetType(_type);
	}

	/// <summary>
	/// レア度アニメーション
	/// </summary>
	/// <param name="_rarity">レア度</param>
	private void AnimationRarity(int _rarity){
		// Stops alpha tweens left on this object by the previous call so they cannot keep fading
		// icons in.
		iTween.Stop(this.gameObject);

		//レア度をすべて隠す
		for(int i = 0; i < rarity.Length; i++){
			rarity[i].color = new Color(1f,1f,1f,0f);
			rarity[i].transform.localPosition = rarityDefaultPos[i];
			rarity[i].gameObject.SetActive(false);
			// Icons start hidden, transparent and at double size so they can fade in and shrink to
			// normal.
			rarity[i].transform.localScale = new Vector3(2f,2f,1f);
		}

		nowAnimRarityNo = 0;

		// Shows icons 0 through the rarity value. For rarity 2, three icons fade in with delays of
		// 0, 0.08 and 0.16 s. The onupdate name is built from the index to match the
		// SetRarityAlphaN method that iTween calls by name on this object.
		for(int i = 0; i < _rarity+1; i++){
			rarity[i].gameObject.SetActive(true);
			iTween.ValueTo( this.gameObject, iTween.Hash("from",0,"to",1f,"delay",RARITY_ANIM_INTERVAL*i,"time",RARITY_ANIM_TIME,"easetype",iTween.EaseType.linear,"onupdate","SetRarityAlpha"+i));
			iTween.ScaleTo(rarity[i].gameObject,iTween.Hash("x",1f,"y",1f,"delay",RARITY_ANIM_INTERVAL*i,"time",0.3f,"islocal",true,"easetype",iTween.EaseType.easeOutQuad));
		}
	}

	private void SetRarityAlpha0(float _value){
		rarity[0].color = new Color(1f,1f,1f,_value);
	}
	private void SetRarityAlpha1(float _value){
		rarity[1].color = new Color(1f,1f,1f,_value);
	}
	private void SetRarityAlpha2(float _value){
		rarity[2].color = new Color(1f,1f,1f,_value);
	}
	
	void Update () {

		//ラケットの操作
		if(SingletonCustom<TouchManager>.Instance.TouchFlg()){
			// Only a touch that hits the area starts a drag. Once started, the drag continues
			// while the touch is held, even off the area, and only a release clears it.
			if(SingletonCustom<TouchManager>.Instance.CheckHitObject(hitCheckArea)){
				isTouch = true;
				isAutoRot = false;
			}
		}else{
			isTouch = false;
		}

		if(isTouch){
			// Vertical drag turns the model about x and horizontal drag about negative y, using
			// the shared CalcManager scratch vector.
			CalcManager.mCalcVector3.x = SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().y;
			CalcManager.mCalcVector3.y = -SingletonCustom<TouchManager>.Instance.GetMouseDeltaPos().x;
			CalcManager.mCalcVector3.z = 0f;
			rootRacketOperation.Rotate(CalcManager.mCalcVector3);
		}

		if(isAutoRot){
			// Auto rotation turns ROT_SPEED degrees per frame, not per second, once the interval
			// has counted below zero.
			if(rotIntervalTime < 0f){
				rootRacketOperation.Rotate(0f, ROT_SPEED, 0f);
			}else{
				rotIntervalTime -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// 選択しているラケットの番号取得
	/// </summary>
	public int GetSelectRacketNo(){
		// With no racket created yet, this returns 0.
		for(int i = 0; i < racketObj.Length; i++){
			if(racketObj[i] != null && racketObj[i].activeSelf){
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// 選択しているラケットの色
	/// </summary>
	public GameSaveData.RACKET_COLOR_TYPE GetSelectClubColor(){
		return racketColor;
	}
}
