/*
 * Drives the tutorial table-tennis ball: it places the ball for a serve, tracks which racket hit
 * it last and how often it bounced, and turns desk, net, wall and floor contacts into a point
 * decision that advances or resets the tutorial through TutorialManager. A serve runs
 * SetServeSetting (ball held at the server's side with gravity off), then Standby (gravity on),
 * then SetRacketHit for each hit. Point judging in the collision handlers waits until SetRacketHit
 * has set isShotServe, and it stops once isPointConfirmed is set. Update moves the desk and floor
 * shadows, marks a tossed ball that is in hitting range, and steers a slice super shot toward
 * ForecastDropPos, which OnCollisionExit recomputes after a net touch. The two trails must be
 * created by SetTrailColor before any method that touches arrayTrail runs.
 */
using UnityEngine;

/// <summary>
/// Derives from MonoBehaviourExtension, whose WaitAfterExec is used below to destroy the crash
/// effect after a delay.
/// </summary>
public class TutorialBall : MonoBehaviourExtension {
	/// <summary>影レンダラ</summary>
	[SerializeField, Header("影レンダラ")]
	private Renderer rendererShadow;
	/// <summary>床影レンダラ</summary>
	[SerializeField, Header("床影レンダラ")]
	private Renderer rendererFloorShadow;
	/// <summary>リジッドボディ</summary>
	[SerializeField, Header("リジッドボディ")]
	private Rigidbody rigid;
	/// <summary>スマッシュエフェクト</summary>
	[SerializeField, Header("スマッシュエフェクト")]
	private GameObject smashEffect;
	/// <summary>スーパーショットエフェクト</summary>
	[SerializeField, Header("スーパーショットエフェクト")]
	private SuperMoveEffect superEffect;

	/// <summary>マテリアル</summary>
	private Material mat;
	/// <summary>色の種類</summary>
	public enum ColorType
	{
		/// <summary>
		/// SetColor assigns white to the ball for both values of this enum.
		/// </summary>
		Normal,
		Boss,	// ボス
	}
	/// <summary>ポジションデフォルト</summary>
	public static readonly Vector3 POS_DEFAULT = new Vector3( 0f, 8.2f, -3.7f );
	/// <summary>基本色</summary>
	private Color baseBallColor = Color.white;
	/// <summary>
	/// Base outline colour; SetAlpha and SetRacketHit restore it, while the toss highlight in
	/// Update writes Color.black directly.
	/// </summary>
	private Color baseOutLineColor = Color.black;

	/// <summary>軌跡レンダラ</summary>
	private TrailRenderer[] arrayTrail = new TrailRenderer[2];

	/// <summary>半径</summary>
	private float ballRad = 0.05f;
	/// <summary>ボールのサイズ</summary>
	private float ballSize = 0.1f;
	/// <summary>軌跡の長さ</summary>
	public readonly float TRAIL_TIME = 0.6f;
	/// <summary>最後にあたったラケットが右か左か</summary>
	private int lastTouchRacketNo;
	/// <summary>バウンド回数</summary>
	private int boundCnt;
	/// <summary>いずれかにバウンドした回数</summary>
	private int boundPosRacket = -1;
	/// <summary>サーブチェック</summary>
	private bool isCheckServe;
	/// <summary>ショットサーブチェック</summary>
	private bool isShotServe;
	/// <summary>1点目かどうか</summary>
	private bool isFirstServe;
	/// <summary>得点が確定したかどうか</summary>
	private bool isPointConfirmed;
	/// <summary>トスサーブかどうか</summary>
	private bool isToss;
	/// <summary>ネットに触れたかどうか</summary>
	private bool isNet;
	/// <summary>デフォルト位置</summary>
	private Vector3 defPos;
	/// <summary>落下地点予測結果</summary>
	private Vector3 forecastDropPos;
	/// <summary>落下時間予測結果</summary>
	private float forecastDropTime;
	/// <summary>バウンドディレイ時間</summary>
	private float boundDelayTime;
	/// <summary>デフォルトサイズ</summary>
	private Vector3 defScale;

	/// <summary>コライダー</summary>
	[SerializeField, Header("コライダー")]
	private SphereCollider collider;
	/// <summary>半径</summary>
	public readonly float BALL_RAD = 0.01f;
	/// <summary>机の影幅</summary>
	private readonly float SHADOW_DESK_WIDTH = 2.37f;
	/// <summary>机の影高さ</summary>
	private readonly float SHADOW_DESK_HEIGHT = 3.35f;
	/// <summary>半径（スケールを反映したサイズ）</summary>
	private float radius;

	/// <summary>スーパーショットの種類</summary>
	private GameDataParams.SuperShotType superShotType;

	/// <summary>レシーブ移動経過時間</summary>
	private float receiveMoveTime;

	/// <summary>バーチャルサーブバウンドしたかどうか</summary>
	private bool isServeBound;

	/// <summary>スマッシュ練習かどうか</summary>
	private bool isSmashPractice;


	/// <summary>
	/// The setter replaces the serialized rigidbody, and every physics call in this class goes
	/// through the new one.
	/// </summary>
	public Rigidbody Rigid { get { return this.rigid; } set { this.rigid = value; } }
	public Material Mat { get { return this.mat; } set { this.mat = value; } }
	public int BoundCnt { get { return this.boundCnt; } set { this.boundCnt = value; } }
	public bool IsCheckServe { get { return this.isCheckServe; } }
	public bool IsSmashReady { get; set; }
	/// <summary>
	/// Smash state is not stored separately; it is read from whether the smash effect object is
	/// active, so SetRacketHit and SetServeSetting clear it by deactivating that object.
	/// </summary>
	public bool IsSmash { get { return this.smashEffect.activeSelf; } }
	/// <summary>
	/// Likewise super state is the visibility of the super effect, cleared by superEffect.Hide().
	/// </summary>
	public bool IsSuper { get { return this.superEffect.IsShow; } }
	public int LastTouchRacketNo { get { return this.lastTouchRacketNo; } set { this.lastTouchRacketNo = value; } }
	public bool IsPointConfirmed { get { return this.isPointConfirmed; } }
	public bool IsFirstServe { get { return this.isFirstServe; } }
	public bool IsNet { get { return this.isNet; } }
	public float ReceiveMoveTime { get { return this.receiveMoveTime; } set { this.receiveMoveTime = value; } }
	/// <summary>
	/// Diameter, not radius (see Awake).
	/// </summary>
	public float BallSize { get { return this.ballSize; } }
	public Vector3 DefPos { get { return this.defPos; } }
	public Vector3 ForecastDropPos { get { return this.forecastDropPos; } set { this.forecastDropPos = value; } }
	public float ForecastDropTime { get { return this.forecastDropTime; } set { this.forecastDropTime = value; } }

	/// <summary>
	/// Runs before Init, so BallSize is valid early. For example, collider radius 0.5 and local
	/// scale 0.1 give ballRad 0.05 and ballSize 0.1.
	/// </summary>
	private void Awake(){
		// ボールサイズ情報（ボールの半径）
		this.ballSize = this.ballRad = this.collider.radius * this.transform.localScale.x;
		// ボールサイズ情報（ボールの直径）
		this.ballSize = this.ballRad * 2f;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init() {
		// The default position is captured in local space; SetServeSetting reuses its Y and Z for
		// every serve.
		this.defPos = this.transform.localPosition;
		Debug.Log( "defPos( " + this.defPos.x + ", " + this.defPos.z + " )" );

		// ボールの半径計算
		this.radius = this.collider.radius * this.transform.lossyScale.x;
	}

	/// <summary>
	/// サーブ時の取得の設定をする関数
	/// </summary>
	public void SetServeSetting( bool _isFirstServe = true ) {
		// 軌跡の長さを初期化
		for( int i = 0; i < this.arrayTrail.Length; i++ ) {
			// Zero trail time clears the trail so no streak is drawn while the ball jumps to the
			// serve spot; Standby restores it.
			this.arrayTrail[ i ].time = 0f;
		}
		// 機能の無効化
		this.Rigid.useGravity = false;
		// Velocity and spin are cleared together with gravity so the ball hangs still at the serve
		// spot until Standby.
		this.Rigid.velocity = Vector3.zero;
		this.Rigid.angularVelocity = Vector3.zero;
		// X is the serve racket's local X minus its serve offset, multiplied by forward.z to flip
		// for the far-side racket, then clamped by ClampServeArea. Z takes the sign of forward.z,
		// so the ball sits on the server's half; Mathf.Sign returns 1 for 0, which puts it on the
		// positive-Z side.
		this.transform.SetLocalPosition( 
			SingletonCustom<TutorialManager>.Instance.ServeRacket.ClampServeArea(
				( SingletonCustom<TutorialManager>.Instance.ServeRacket.transform.localPosition.x - SingletonCustom<TutorialManager>.Instance.ServeRacket.servePosOffset.x )
				* SingletonCustom<TutorialManager>.Instance.ServeRacket.transform.forward.z,
				SingletonCustom<TutorialManager>.Instance.ServeRacket.ServePos 
			), 
			this.defPos.y, 
			this.defPos.z * Mathf.Sign( 
				SingletonCustom<TutorialManager>.Instance.ServeRacket.transform.forward.z
			) 
		);
		// Every serve starts a fresh rally: bounce count, serve check, net and point flags are all
		// reset here before Standby turns gravity back on.
		this.boundCnt = 0;
		// サーブチェックを開始
		this.isCheckServe = true;
		// サーブショットチェック
		this.isShotServe = false;
		// １点目フラグを設定
		this.isFirstServe = _isFirstServe;
		// 得点が確定したかのフラグ
		this.isPointConfirmed = false;
		// トスサーブかチェック
		this.isToss = false;
		// ネットに触れたかチェック
		this.isNet = false;
		// スマッシュ準備完了フラグ
		this.IsSmashReady = false;
		// スマッシュエフェクト
		this.smashEffect.SetActive( false );
		// スーパーエフェクト
		this.superEffect.Hide();
		// デフォルトスケールを初期化
		this.defScale = this.transform.localScale;
		// 色を元に戻す
		this.SetAlpha( false );
		// フチの太さを元に戻す
		this.mat.SetFloat( "_Outline", 0.045f );
		// レシーブ移動経過時間を初期化
		this.receiveMoveTime = 0f;
	}

	/// <summary>
	/// ラケットがボールを打ち返したときに呼ばれる関数
	/// </summary>
	/// <param name="_racket_no">ラケットNo</param>
	/// <param name="_is_serve">サーブから発射されたかどうか</param>
	public void SetRacketHit( int _racket_no, bool _is_serve = false ) {
		// If the ball's centre is within one diameter of the desk surface, it is lifted so the
		// return does not start inside the desk. For example, with surface Y 0.76, ballSize 0.1
		// and ball Y 0.8, 0.8 − 0.1 = 0.7 ≤ 0.76, so Y becomes 0.76 + 0.12 = 0.88.
		if( this.transform.position.y - this.ballSize <= SingletonCustom<TutorialManager>.Instance.SurfacePos.y ) {
			this.transform.SetPositionY( SingletonCustom<TutorialManager>.Instance.SurfacePos.y + ( this.ballSize * 1.2f ) );
		}

		// The last hitter decides which half CheckInCourt treats as the opponent's court, and
		// whether a won rally calls CallNextTutorial (racket 0).
		this.lastTouchRacketNo = _racket_no;
		// Each hit restarts bounce counting, so boundCnt always counts bounces since the latest
		// hit.
		this.boundCnt = 0;
		this.isNet = false;
		this.mat.SetFloat( "_Outline", 0.045f );
		this.mat.SetColor( "_OutlineColor", this.baseOutLineColor );
		this.smashEffect.SetActive( false );
		this.superEffect.Hide();
		// Opens point judging in OnCollisionEnter and OnTriggerEnter; before the first hit,
		// contacts only play effects and sounds.
		this.isShotServe = true;
	}

	/// <summary>
	/// スマッシュエフェクトを表示する
	/// </summary>
	public void SetSmashEffect() {
		// 軌跡を無効にする
		this.DisableTrail();
		// スマッシュエフェクトを出現させる
		this.smashEffect.SetActive( true );
	}

	/// <summary>
	/// スーパーショットタイプを指定する
	/// </summary>
	/// <param name="_type">ショットタイプ</param>
	public void SetSuperShot( GameDataParams.SuperShotType _type ) {
		// スーパーショットタイプを保持
		this.superShotType = _type;
		// スーパーショットタイプを使ってスーパーショットエフェクトを出現させる
		this.SetSuperEffect( this.superShotType );
	}

	/// <summary>
	/// スーパーショットエフェクトを表示する
	/// </summary>
	/// <param name="_type">ショットタイプ</param>
	public void SetSuperEffect( GameDataParams.SuperShotType _type ) {
		// 軌跡を無効にする
		this.DisableTrail();
		// スーパーショットエフェクトの色を変更する
		this.superEffect.ChangeColor( _type );
		// スーパーショットエフェクトを表示する
		this.superEffect.Show();
	}

	/// <summary>
	/// 軌跡の色を設定する
	/// </summary>
	/// <param name="_color_type_front">オモテ色の種類（ラケットNo:0）</param>
	/// <param name="_color_type_back">ウラ色の種類（ラケットNo:1）</param>
	public void SetTrailColor( GameDataParams.BallTrailColorType _color_type_front, GameDataParams.BallTrailColorType _color_type_back ) {
		// Old trail objects are destroyed first, so calling this again swaps the colours without
		// stacking children.
		for( int i = 0; i < this.arrayTrail.Length; i++ ) {
			if( this.arrayTrail[ i ] != null ) {
				Destroy( this.arrayTrail[ i ].gameObject );
			}
		}

		// Loads the prefab "Trail/Trail_" plus the enum's integer value and parents it to the ball
		// so it follows it. Index 0 is used when racket 0 last hit the ball, and index 1 for
		// racket 1.
		this.arrayTrail[ 0 ] = ( Instantiate( Resources.Load( "Trail/Trail_" + ( int )_color_type_front ), this.transform.position, Quaternion.identity, this.transform ) as GameObject ).GetComponent<TrailRenderer>();
		// Width and time start at zero so the trail stays invisible until ChangeTrailColor enables
		// one side.
		this.arrayTrail[ 0 ].startWidth = 0f;
		this.arrayTrail[ 0 ].endWidth = 0f;
		this.arrayTrail[ 0 ].time = 0f;

		this.arrayTrail[ 1 ] = ( Instantiate( Resources.Load( "Trail/Trail_" + ( int )_color_type_back ), this.transform.position, Quaternion.identity, this.transform ) as GameObject ).GetComponent<TrailRenderer>();
		this.arrayTrail[ 1 ].startWidth = 0f;
		this.arrayTrail[ 1 ].endWidth = 0f;
		this.arrayTrail[ 1 ].time = 0f;
	}

	/// <summary>
	/// 軌跡を無効にする
	/// </summary>
	public void DisableTrail() {
		// Only widths are zeroed; time is kept, so ChangeTrailColor or Standby can bring the trail
		// back without reloading.
		this.arrayTrail[ 0 ].startWidth = 0f;
		this.arrayTrail[ 0 ].endWidth = 0f;
		this.arrayTrail[ 1 ].startWidth = 0f;
		this.arrayTrail[ 1 ].endWidth = 0f;
	}

	/// <summary>
	/// 軌跡の色を変更する
	/// </summary>
	/// <param name="_racket_no">ラケットNo</param>
	public void ChangeTrailColor( int _racket_no ) {
		// _racket_no must be 0 or 1, since 1 − _racket_no picks the other trail. For example,
		// racket 1 shows trail 1 (width 0.15 to 0.05, lasting 0.6 s) and hides trail 0.
		this.arrayTrail[ _racket_no ].startWidth = 0.15f;
		this.arrayTrail[ _racket_no ].endWidth = 0.05f;
		this.arrayTrail[ _racket_no ].time = this.TRAIL_TIME;

		this.arrayTrail[ 1 - _racket_no ].startWidth = 0f;
		this.arrayTrail[ 1 - _racket_no ].endWidth = 0f;
		this.arrayTrail[ 1 - _racket_no ].time = 0f;
	}

	/// <summary>
	/// 指定カラーにする関数（ボールカラー）
	/// </summary>
	/// <param name="_color_type">ボールのステータス</param>
	public void SetColor( ColorType _color_type = ColorType.Normal ){
		// The material is fetched lazily from the MeshRenderer; Renderer.material gives this
		// renderer its own instance, so colour changes affect only this ball.
		if( this.mat == null )
			this.mat = this.GetComponent<MeshRenderer> ().material;

		switch( _color_type ) {
			case ColorType.Normal:
				this.baseBallColor = Color.white;
				break;
			case ColorType.Boss:
				this.baseBallColor = Color.white;
				break;
		}
		// Writes the opaque base colour, which the following SetAlpha immediately overrides to
		// half alpha.
		this.mat.SetColor( "_Color", this.baseBallColor );

		// マテリアルの透過値を更新（非アクティブ）
		this.SetAlpha( false );
	}

	/// <summary>
	/// マテリアルの透過値を更新する関数
	/// </summary>
	/// <param name="_is_enable">アクティブにするかどうか</param>
	public void SetAlpha( bool _is_enable ) {
		// Same lazy fetch as SetColor, so this can run before SetColor has ever been called.
		if( this.mat == null ) {
			this.mat = this.GetComponent<MeshRenderer> ().material;
		}

		// アクティブにする場合
		if( _is_enable ) {
			// Only the alpha changes; RGB comes from baseBallColor and baseOutLineColor, so this
			// keeps any colour chosen by SetColor.
			this.mat.SetColor( "_Color", new Color( this.baseBallColor.r, this.baseBallColor.g, this.baseBallColor.b, 1f ) );
			this.mat.SetColor( "_OutlineColor", new Color( this.baseOutLineColor.r, this.baseOutLineColor.g, this.baseOutLineColor.b, 1f ) );
		}
		// 非アクティブにする場合
		else {
			// Half alpha is the waiting look used at serve setup; calls with true make the ball
			// fully opaque again.
			this.mat.SetColor( "_Color", new Color( this.baseBallColor.r, this.baseBallColor.g, this.baseBallColor.b, 0.5f ) );
			this.mat.SetColor( "_OutlineColor", new Color( this.baseOutLineColor.r, this.baseOutLineColor.g, this.baseOutLineColor.b, 0.5f ) );
		}
	}

	/// <summary>
	/// ボールの出現（または次のサーブ準備）をする関数
	/// </summary>
	public void Standby( bool _is_toss_serve = false ) {
		// 軌跡の長さを初期化
		for( int i = 0; i < this.arrayTrail.Length; i++ ) {
			// Restores a trail length (0.75 s, longer than TRAIL_TIME) after SetServeSetting
			// cleared it; widths stay as they were, so a trail shows only once ChangeTrailColor
			// widens it.
			this.arrayTrail[ i ].time = 0.75f;
		}
		// 機能を有効化
		this.Rigid.useGravity = true;
		// トスサーブのフラグ
		this.isToss = _is_toss_serve;
	}

	/// <summary>
	/// 衝突エフェクトを作成する
	/// </summary>
	private void CreateCrashEffect() {
		// The effect is parented under the manager's effect root, not the ball, so it stays where
		// the contact happened.
		GameObject obj_crash = Instantiate( Resources.Load( ResourceName.EFFECT_CRASH_WAVE ), this.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect ) as GameObject;
		// 削除処理待
		this.WaitAfterExec( 0.5f, ()=>{
			// The crash effect is removed 0.5 s later through WaitAfterExec.
			Destroy( obj_crash );
		});
	}

	/// <summary>
	/// バウンドエフェクトを作成する
	/// </summary>
	private void CreateBoundEffect() {
		// Smash or super balls get the stronger wave effect; both checks read the effect objects'
		// visibility.
		if( this.IsSmash || this.IsSuper ) {
			Instantiate( Resources.Load( ResourceName.EFFECT_SMASH_WAVE ), this.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect );
		}
		else {
			Instantiate( Resources.Load( ResourceName.EFFECT_WAVE ), this.transform.position, Quaternion.identity, SingletonCustom<TutorialManager>.Instance.RootEffect );
		}
	}

	private void Update(){
		// Counts down the debounce set by desk and wall contacts in OnCollisionEnter; it may dip
		// below zero, which the > 0 checks treat as expired.
		if( this.boundDelayTime > 0f ) {
			this.boundDelayTime -= Time.deltaTime;
		}
		// Accumulates every frame with no upper limit; callers reset it through the
		// ReceiveMoveTime setter or SetServeSetting.
		this.receiveMoveTime += Time.deltaTime;

		// X
		{
			// 影用
			float _pos_x = 0f, _pos_z = 0f;
			// スケール用
			float _pos_x_r = 0f, _pos_x_l = 0f, _pos_z_r = 0f, _pos_z_l = 0f;
			// Picks the desk half under the ball: collider 0 for negative local Z and collider 1
			// otherwise. The edges are pulled in to 0.927 of each half-size to fit the visible
			// table art.
			if( this.transform.localPosition.z < 0f ) {
				_pos_x_r = SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].center.x + SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].size.x / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_x_l = SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].center.x - SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].size.x / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_z_r = SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].center.z + SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].size.z / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_z_l = SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].center.z - SingletonCustom<TutorialManager>.Instance.DeskColList[ 0 ].size.z / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
			}
			else {
				_pos_x_r = SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].center.x + SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].size.x / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_x_l = SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].center.x - SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].size.x / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_z_r = SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].center.z + SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].size.z / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
				_pos_z_l = SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].center.z - SingletonCustom<TutorialManager>.Instance.DeskColList[ 1 ].size.z / 2f * 0.927f;		// 座標を求めている背景のサイズの調整
			}
			// The table shadow is held near the nearest edge of the half's inset area. If the ball
			// is right of centre, the offset is edge minus X clamped to [−1, 0]. For example, with
			// centre 0 and size.x 2, the edge is 0.927; a ball at X 1.2 gives −0.273, pinning the
			// shadow at 0.927. Beyond one unit past the edge, the shadow follows the ball one unit
			// behind.
			if( this.transform.localPosition.x > SingletonCustom<TutorialManager>.Instance.DeskColList[ this.transform.localPosition.z < 0f ? 0 : 1 ].center.x ) {
				_pos_x = Mathf.Clamp( _pos_x_r - this.transform.localPosition.x, -1f, 0f );
			}
			else {
				_pos_x = Mathf.Clamp( _pos_x_l - this.transform.localPosition.x, 0f, 1f );
			}

			// Same rule along Z, using the same half's centre and inset edges.
			if( this.transform.localPosition.z > SingletonCustom<TutorialManager>.Instance.DeskColList[ this.transform.localPosition.z < 0f ? 0 : 1 ].center.z ) {
				_pos_z = Mathf.Clamp( _pos_z_r - this.transform.localPosition.z, -1f, 0f );
			}
			else {
				_pos_z = Mathf.Clamp( _pos_z_l - this.transform.localPosition.z, 0f, 1f );
			}
			this.rendererShadow.transform.SetPositionX( this.transform.position.x + _pos_x );
			this.rendererShadow.transform.SetPositionZ( this.transform.position.z + _pos_z );


			// 机の上にいるか
			bool _up = false;
			// _up becomes true when the ball's local X and Z lie strictly inside any desk
			// collider's full footprint, without the 0.927 inset.
			for( int i = 0; i < SingletonCustom<TutorialManager>.Instance.DeskColList.Length; i++ ) {
				// X がオーバーフローしていないか
				if( ( this.transform.localPosition.x > SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].center.x - SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].size.x / 2f ) ) {
					if( ( this.transform.localPosition.x < SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].center.x + SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].size.x / 2f ) ) {
						// Z がオーバーフローしていないか
						if( ( ( this.transform.localPosition.z ) > ( SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].center.z - SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].size.z / 2f ) ) ) {
							if( ( ( this.transform.localPosition.z ) < ( SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].center.z + SingletonCustom<TutorialManager>.Instance.DeskColList[ i ].size.z / 2f ) ) ) {
								_up = true;
							}
						}
					}
				}
			}

			// 床影の位置
			if( !_up ) {
				// Away from the desk, the floor shadow tracks the ball's world X and Z.
				this.rendererFloorShadow.transform.SetPositionX( this.transform.position.x );
				this.rendererFloorShadow.transform.SetPositionZ( this.transform.position.z );
			}
			else {
				// Over the desk, the floor shadow's local X and Z are set back to 0.
				this.rendererFloorShadow.transform.SetLocalPositionX( 0f );
				this.rendererFloorShadow.transform.SetLocalPositionZ( 0f );
			}


			// The same edge distances, scaled by 5 and clamped, become a texture offset that
			// slides the shadow texture. A ball 0.1 past the right edge gives (−0.1 × 5) = −0.5,
			// and 0.2 or more past it reaches −1.
			if( this.transform.localPosition.x > SingletonCustom<TutorialManager>.Instance.DeskColList[ this.transform.localPosition.z < 0f ? 0 : 1 ].center.x ) {
				_pos_x = Mathf.Clamp( ( _pos_x_r - this.transform.localPosition.x ) * 5f, -1f, 0f );
			}
			else {
				_pos_x = Mathf.Clamp( ( _pos_x_l - this.transform.localPosition.x ) * 5f, 0f, 1f );
			}
			if( this.transform.localPosition.z > SingletonCustom<TutorialManager>.Instance.DeskColList[ this.transform.localPosition.z < 0f ? 0 : 1 ].center.z ) {
				_pos_z = Mathf.Clamp( ( _pos_z_r - this.transform.localPosition.z ) * 5f, -1f, 0f );
			}
			else {
				_pos_z = Mathf.Clamp( ( _pos_z_l - this.transform.localPosition.z ) * 5f, 0f, 1f );
			}
			// When the ball is not over any desk, the offset is forced to (1, 1).
			if( !_up ) {
				_pos_x = _pos_z = 1f;
			}
			this.rendererShadow.material.SetTextureOffset( "_MainTex", new Vector2( _pos_x, _pos_z ) );
		}


		// トスサーブの場合
		if( this.isToss ) {
			// Highlights a tossed ball when it is below Racket.BALL_HEIGHT_MAX and either the
			// serve racket has started its serve check or the ball is falling.
			if( this.transform.localPosition.y < Racket.BALL_HEIGHT_MAX
			   && ( SingletonCustom<TutorialManager>.Instance.ServeRacket.IsCheckServeStart || this.rigid.velocity.y < 0f )
			  ) {
				// The outline is five times the base thickness (0.045 × 5 = 0.225) and turns red.
				this.mat.SetFloat( "_Outline", 0.045f * 5f );
				this.mat.SetColor( "_OutlineColor", Color.red );
			}
			else {
				// Outside that window, the base outline width and black colour are restored each
				// frame.
				this.mat.SetFloat( "_Outline", 0.045f );
				this.mat.SetColor( "_OutlineColor", Color.black );
			}
		}

		// スーパーショットに関する更新
		if( this.IsSuper ) {
			switch( this.superShotType ) {
			case GameDataParams.SuperShotType.SLICE:
				// 1バウンド目(着地前)の差分
				if( this.boundCnt == 0 ) {
					// 風力を付ける（Time.deltaTime でフレーム毎の個数調整）
					rigid.AddForce( Mathf.Sign( this.ForecastDropPos.x - this.transform.position.x ) * Mathf.Pow( 1f + Mathf.Abs( this.ForecastDropPos.x - this.transform.position.x ), 2.5f ) * 140f * Time.deltaTime, 0f, 0f, ForceMode.Acceleration );
				}
				break;
			}
		}
	}

	/// <summary>
	/// Z軸の位置を指定し、そのX位置を算出する
	/// </summary>
	public float CalcForecastPosX( float _posZ ) {
		// ベロシティが0なら処理終了
		if( this.rigid.velocity.z == 0f ) {
			// With no Z motion the ball never reaches the target Z, so the current X is returned
			// instead of dividing by zero.
			return this.transform.position.x;
		}

		Vector3 _dir = this.rigid.velocity.normalized;
		float _dist_z = Mathf.Abs( _posZ - this.transform.position.z );

		// Straight-line projection without gravity: the Z distance divided by the direction's Z
		// gives the path length, and multiplying by the direction's X gives the sideways shift.
		// For example, position (0, _, 1), velocity (1, 0, −2) and target Z −1 give 2 / 0.894 ×
		// 0.447 = 1, so X = 1. The absolute values assume the ball is heading toward _posZ.
		return this.transform.position.x + ( Mathf.Abs( _dist_z / _dir.z ) * _dir.x );
	}

	/// <summary>
	/// 指定のスーパーショットタイプかどうか
	/// </summary>
	public bool CheckSuperShotType( GameDataParams.SuperShotType _type ) {
		// Reflects the type from the latest SetSuperShot; SetRacketHit and SetServeSetting hide
		// the effect but do not change this value.
		return ( this.superShotType == _type );
	}

	/// <summary>
	/// サーバー以外がとれなかった場合の処理
	/// </summary>
	/// <param name="_outsideDesk">机の外に落ちたかどうか</param>
	private void OutArea( bool _outsideDesk = false ) {
		// サーブをとられた場合
		if( this.isCheckServe ) {
			// ポイント確定
			this.isPointConfirmed = true;

			// サーブ待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
				SingletonCustom<TutorialManager>.Instance.SetServe( true );
			}
			// スマッシュor スーパーショット待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
				SingletonCustom<TutorialManager>.Instance.SetReceive( false );
			}
		}
		// レシーブをとっている場合
		else if( this.boundCnt == 0 ) {
			Debug.Log( "直接コート外に落としたので、相手の得点" );
			// ポイント確定
			this.isPointConfirmed = true;

			// サーブ待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
				SingletonCustom<TutorialManager>.Instance.SetServe( true );
			}
			// スマッシュor スーパーショット待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
				SingletonCustom<TutorialManager>.Instance.SetReceive( false );
			}
		}
		// サービスエリア外で打ち合いに入っている場合
		else if( this.boundCnt == 1 ) {
			// 机の外にはみ出したら
			if( _outsideDesk ) {
				Debug.Log( "場外でレシーブ不可なので、自分の得点" );
				// ポイント確定
				this.isPointConfirmed = true;

				// ラリーに勝った
				if( this.lastTouchRacketNo == 0 ) {
					// サーブ待機中のチュートリアルの場合
					if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
						SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
					}
					// スマッシュor スーパーショット待機中のチュートリアルの場合
					if( ( SingletonCustom<TutorialManager>.Instance.IsWaitSmash && this.IsSmash ) || ( SingletonCustom<TutorialManager>.Instance.IsWaitSuper && this.IsSuper ) ) {
						SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
					}
					// 成功できなかった場合はもう一度リセット
					else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
						SingletonCustom<TutorialManager>.Instance.SetReceive( false );
					}
				}
				// レシーブをしてない場合
				else {
					// スマッシュor スーパーショット待機中のチュートリアルの場合
					if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
						SingletonCustom<TutorialManager>.Instance.SetReceive( false );
					}
				}
			}
			else {
				// ポイント確定
				this.isPointConfirmed = true;

				// サーブ待機中のチュートリアルの場合
				if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
					SingletonCustom<TutorialManager>.Instance.SetServe( true );
				}
				// スマッシュor スーパーショット待機中のチュートリアルの場合
				if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
					SingletonCustom<TutorialManager>.Instance.SetReceive( false );
				}
			}
		}
		// ２バウンド以上した場合
		else {
			Debug.Log( "２バウンドしたので、自分の得点" );
			// ポイント確定
			this.isPointConfirmed = true;

			// ラリーに勝った
			if( this.lastTouchRacketNo == 0 ) {
				// サーブ待機中のチュートリアルの場合
				if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
					SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
				}
				// スマッシュor スーパーショット待機中のチュートリアルの場合
				if( ( SingletonCustom<TutorialManager>.Instance.IsWaitSmash && this.IsSmash ) || ( SingletonCustom<TutorialManager>.Instance.IsWaitSuper && this.IsSuper ) ) {
					SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
				}
				// 成功できなかった場合はもう一度リセット
				else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
					SingletonCustom<TutorialManager>.Instance.SetReceive( false );
				}
			}
			// レシーブをしてない場合
			else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
				SingletonCustom<TutorialManager>.Instance.SetReceive( false );
			}
		}
		Debug.Log( "有効エリア外、もしくは落下ポイントに接触" );
	}

	/// <summary>
	/// 接触した際に呼ばれる関数
	/// </summary>
	void OnCollisionEnter( Collision _col ) {
		// スマッシュ練習の場合
		if( this.isSmashPractice ) {
			// Smash practice skips all collision handling, effects and sounds included.
			return;
		}

		// レシーブ中の不自然な跳ね返りがあった場合は無視する
		if( SingletonCustom<TutorialManager>.Instance.ReceiverRacket.IsReceiveReverberation ) {
			// Contacts flagged by the receiver racket as reverberation during a receive are
			// ignored entirely.
			return;
		}

		// 重力が無効の場合は終了
		if( !this.rigid.useGravity ) {
			// A ball held at the serve spot (gravity off after SetServeSetting) produces no
			// effects or judging until Standby.
			return;
		}

		// 机や壁にバウンドした際にスーパーショット分をリセットする場合
		if( _col.gameObject.tag == "Desk"
		    || _col.gameObject.tag == "OuterObject" ) {
			// A drop super shot returns the global Physics.gravity to BASE_GRAVITY on its first
			// desk or wall contact and keeps only the direction of travel at speed 2.
			// Physics.gravity is scene-wide, so every rigidbody is affected.
			if( this.boundCnt == 0 && this.IsSuper ) {
				switch( this.superShotType ) {
				case GameDataParams.SuperShotType.DROP:
					// バウンド時に重力を初期に戻す
					Physics.gravity = GameDataParams.BASE_GRAVITY;
					this.rigid.velocity = this.rigid.velocity.normalized * 2f;
					break;
				}
			}
		}

		// ネットに衝突した場合はクラッシュ音を鳴らす
		if( _col.gameObject.tag == "Net" ) {
			// The net flag is set before the debounce check, so every net touch counts;
			// SetRacketHit clears it.
			this.isNet = true;

			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SE_TURN_OVER );

			// クラッシュエフェクト
			this.CreateCrashEffect( );
		}

		// 接触ディレイ中は終了
		if( this.boundDelayTime > 0f ) {
			// Within 0.1 s of the last desk or wall contact, further contacts are ignored, so one
			// bounce is not counted twice.
			return;
		}

		// バウンドに関する処理
		if( _col.gameObject.tag == "Desk" && !this.isToss ) {
			// バウンドディレイ時間を設定
			this.boundDelayTime = 0.1f;

			// バウンドエフェクト
			this.CreateBoundEffect( );

			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BALL_BOUND );
		}
		// Wall and background contacts always start the delay and play a crash effect, even during
		// a toss.
		if( _col.gameObject.tag == "OuterObject" ) {
			// 接触ディレイ時間を設定
			this.boundDelayTime = 0.1f;

			// クラッシュエフェクト（背景に当たることクラッシュとなる）
			this.CreateCrashEffect( );

			SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BALL_BOUND );
		}

		// ポイントが確定している場合は終了
		if( this.isPointConfirmed ) {
			// Effects and sounds above still play after a point; only judging stops here.
			return;
		}

		// サーブしたサーバーがトスボタンを押している最中にボールに衝突した場合は終了
		if( SingletonCustom<TutorialManager>.Instance.ServeRacket.IsServe && SingletonCustom<TutorialManager>.Instance.ServeRacket.IsToss ) {
			// サーブ待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
				SingletonCustom<TutorialManager>.Instance.SetServe( true );
			}
			// スマッシュor スーパーショット待機中のチュートリアルの場合
			if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
				SingletonCustom<TutorialManager>.Instance.SetReceive( false );
			}
			return;
		}
		// レシーバーがレシーブしたか
		if( !this.isShotServe ) {
			// Before the first racket hit there is nothing to judge.
			return;
		}

		// OuterObject に触れた場合（コートオブジェクトの背景に衝突したら）
		if( _col.gameObject.tag == "OuterObject" ) {
			// サーブの場合はコート外に落下した判定
			if( this.isCheckServe ) {
				// コート外に落下した時
				this.OutArea();
			}
			// まだ１回もバウンドしていない場合
			else if( this.boundCnt == 0 ) {
				// コート外に落下した時
				this.OutArea();
			}
			// ラリー中に corner より先にある OuterObject に当たった場合
			else {
				// ポイント確定
				this.isPointConfirmed = true;

				// ラリーに勝った
				if( this.lastTouchRacketNo == 0 ) {
					// サーブ待機中のチュートリアルの場合
					if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
						SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
					}
					// スマッシュor スーパーショット待機中のチュートリアルの場合
					if( ( SingletonCustom<TutorialManager>.Instance.IsWaitSmash && this.IsSmash ) || ( SingletonCustom<TutorialManager>.Instance.IsWaitSuper && this.IsSuper ) ) {
						SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
					}
					// 成功できなかった場合はもう一度リセット
					else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
						SingletonCustom<TutorialManager>.Instance.SetReceive( false );
					}
				}
				// レシーブをしてない場合
				else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
					SingletonCustom<TutorialManager>.Instance.SetReceive( false );
				}

				Debug.Log( "２バウンドしたので、得点" );
			}
		}
		// Desk（机）に接触した場合
		else if( _col.gameObject.tag == "Desk" ) {
			// バウンド回数をカウント
			this.boundCnt++;

			// サーブヒットのチェックがまだの場合
			if( this.isCheckServe ) {
				// 入射角が正しいか
				if( SingletonCustom<TutorialManager>.Instance.CheckInServiceCourt( this.transform.position, this.lastTouchRacketNo, SingletonCustom<TutorialManager>.Instance.ServeRacket.ServePos, this.ballSize ) ) {
					// ネットインだった場合
					if( this.isNet ) {
						// A valid landing after touching the net is a net-in: the serve is retried
						// with SetServe(true).
						Debug.Log( "サーブネットイン" );
						// ポイント確定
						this.isPointConfirmed = true;

						// サーブ待機中のチュートリアルの場合
						if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
							SingletonCustom<TutorialManager>.Instance.SetServe( true );
						}
						// スマッシュor スーパーショット待機中のチュートリアルの場合
						if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
							SingletonCustom<TutorialManager>.Instance.SetReceive( false );
						}
					}
					else {
						// half_bound_sideコール済みのフラグをリセット
						this.isCheckServe = false;
					}
				}
				// 入射角が不正常だった場合
				else {
					// コート外に落ちたものとして扱う
					this.OutArea();
				}
			}
			// ラリー中に返した時
			else {
				// 受けた側がコートに落としてもダメ
				if( SingletonCustom<TutorialManager>.Instance.CheckInCourt( this.transform.position, 1 - this.lastTouchRacketNo, this.ballSize ) ) {
					// ２バウンドさせたら誰かがミス
					if( this.boundCnt == 2 ) {
						// ポイント確定
						this.isPointConfirmed = true;

						// ラリーに勝った
						if( this.lastTouchRacketNo == 0 ) {
							// サーブ待機中のチュートリアルの場合
							if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
								SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
							}
							// スマッシュor スーパーショット待機中のチュートリアルの場合
							if( ( SingletonCustom<TutorialManager>.Instance.IsWaitSmash && this.IsSmash ) || ( SingletonCustom<TutorialManager>.Instance.IsWaitSuper && this.IsSuper ) ) {
								SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
							}
							// 成功できなかった場合はもう一度リセット
							else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
								SingletonCustom<TutorialManager>.Instance.SetReceive( false );
							}
						}
						// レシーブをしてない場合
						else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
							SingletonCustom<TutorialManager>.Instance.SetReceive( false );
						}

						Debug.Log( "２バウンドしたので、自分の得点" );
						return;
					}
				}
				// こっちがコートに２バウンド目させていた場合
				else {
					// 相手コートに１バウンド目して自分のコートに２バウンド目させていたらミス
					if( this.boundCnt == 1 ) {
						if( SingletonCustom<TutorialManager>.Instance.CheckInCourt( this.transform.position, this.lastTouchRacketNo, this.ballSize ) ) {
							// ポイント確定
							this.isPointConfirmed = true;

							// サーブ待機中のチュートリアルの場合
							if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
								SingletonCustom<TutorialManager>.Instance.SetServe( true );
							}
							// スマッシュor スーパーショット待機中のチュートリアルの場合
							if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
								SingletonCustom<TutorialManager>.Instance.SetReceive( false );
							}

							Debug.Log( "自コート内に落ちたので、相手の得点" );
						}
						else {
							// コート外に落ちたものとして扱う
							this.OutArea();
						}
					}
					// それ以上バウンドさせたらミス
					else {
						// ポイント確定
						this.isPointConfirmed = true;

						// ラリーに勝った
						if( this.lastTouchRacketNo == 0 ) {
							// サーブ待機中のチュートリアルの場合
							if( SingletonCustom<TutorialManager>.Instance.IsWaitServe ) {
								SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
							}
							// スマッシュor スーパーショット待機中のチュートリアルの場合
							if( ( SingletonCustom<TutorialManager>.Instance.IsWaitSmash && this.IsSmash ) || ( SingletonCustom<TutorialManager>.Instance.IsWaitSuper && this.IsSuper ) ) {
								SingletonCustom<TutorialManager>.Instance.CallNextTutorial();
							}
							// 成功できなかった場合はもう一度リセット
							else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
								SingletonCustom<TutorialManager>.Instance.SetReceive( false );
							}
						}
						// レシーブをしてない場合
						else if( SingletonCustom<TutorialManager>.Instance.IsWaitSmash || SingletonCustom<TutorialManager>.Instance.IsWaitSuper ) {
							SingletonCustom<TutorialManager>.Instance.SetReceive( false );
						}

						Debug.Log( "２バウンドしたので、自分の得点 : boundCnt = " + this.boundCnt );
					}
					// Ends handling for every bounce off the opponent's half.
					return;
				}
			}
		}
	}

	/// <summary>
	/// 接触を抜けた際に呼ばれる関数
	/// </summary>
	void OnCollisionExit( Collision _col ) {
		// After leaving the net, the landing point is recomputed from the new velocity and gravity
		// down to the desk surface, so the slice steering in Update aims at the new spot.
		if( _col.gameObject.tag == "Net" ) {
			this.ForecastDropPos = CalcManager.GetVelocityFallPositionY( this.rigid.velocity, this.transform.position, SingletonCustom<TutorialManager>.Instance.SurfacePos.y, Physics.gravity.y, true );
		}
	}

	/// <summary>
	/// トリガエンターに接触した際に行われる処理
	/// </summary>
	private void OnTriggerEnter( Collider _col ){
		// ポイントが確定している場合は終了
		if( this.isPointConfirmed ) {
			// Same gates as OnCollisionEnter: no judging after a point or before the first racket
			// hit.
			return;
		}
		// ショットサーブであることのチェック
		if( !this.isShotServe ) {
			return;
		}

		// Floor へ接触した場合（フィールド外の床に衝突したら）
		if( _col.gameObject.tag == "Floor" ) {
			// コート外に落下した時
			this.OutArea( true );
		}
	}

	/// <summary>
	/// スマッシュ練習用にサーブチェックを解除する
	/// </summary>
	public void SetSmashPracticeToss(){
		// サーブチェックフラグをオフにする
		this.isCheckServe = false;
	}

	/// <summary>
	/// 影の表示を切り替える
	/// </summary>
	public void ShowShadow( bool _show = true ) {
		// Hides only the table shadow; the floor shadow keeps updating.
		this.rendererShadow.gameObject.SetActive( _show );
	}
}
