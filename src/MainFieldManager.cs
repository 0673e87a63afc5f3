/*
 * Holds the scene's playing field and builds it from a stage number, makes the camera follow play,
 * and answers geometric questions about the court. CreateField builds the stage first, then the
 * desk and net that the stage names, and each builder caches its last number or type so a repeated
 * request skips the rebuild. Init must run before ResetCameraPos or SetCameraStandby, because it
 * captures the camera defaults those restore. Court checks compare positions against the desk's
 * world position and the sizes of CourtSize[0] and ServiceCourtSize[0], and they widen most edges
 * by 0.45 of the ball size.
 */
using UnityEngine;

public class MainFieldManager : SingletonCustom<MainFieldManager>
{
	[SerializeField, Header("カメラアンカー")]
	private Transform cameraAnchor;
	public Transform CameraAnchor
	{
		get
		{
			return this.cameraAnchor;
		}
	}

	[SerializeField, Header("ステージカメラ")]
	private Camera stageCamera;
	public Camera StageCamera
	{
		get
		{
			return this.stageCamera;
		}
	}

	/// <summary>
	/// Filled by Init. The camera's local position is stored here, while cameraLocalRotDef holds
	/// its world rotation.
	/// </summary>
	private Vector3 cameraLocalPosDef;

	private Quaternion cameraLocalRotDef;

	[SerializeField, Header("地表アンカー")]
	private Transform deskSurfaceAnchor;

	public Vector3 SurfaceLocalPos
	{
		get
		{
			return this.deskSurfaceAnchor.localPosition;
		}
	}

	public Vector3 SurfacePos
	{
		get
		{
			return this.deskSurfaceAnchor.position;
		}
	}

	public Transform SurfaceAnchor
	{
		get
		{
			return this.deskSurfaceAnchor;
		}
	}

	[SerializeField, Header("影レンダラー")]
	private Renderer[] arrayShadowRenderer;

	[SerializeField, Header("コートスプライト")]
	private SpriteRenderer courtSprite;

	[SerializeField, Header("サーブ座標")]
	private Transform[] servePos;

	public Transform[] ServePos
	{
		get
		{
			return this.servePos;
		}
	}

	[SerializeField, Header("床面レンダラー")]
	private Renderer renderFloor;

	[SerializeField, Header("エリアオブジェクト生成範囲")]
	private BoxCollider[] arrayBoxColAreaObj;

	[SerializeField, Header("エリアオブジェクト生成ルート")]
	private Transform rootAreaObj;

	[SerializeField, Header("スマッシュ可能高さ")]
	private Transform smashHeightBorder;

	public Transform SHB
	{
		get
		{
			return this.smashHeightBorder;
		}
	}

	private StageScript stageScript;

	private BoxCollider net;

	[SerializeField, Header("机")]
	private DeskScript deskScript;

	private GameObject deskSubsetObj;

	/// <summary>
	/// Base camera lerp rate. CAMERA_MOVE_SPEED_CORR scales it by how far the camera lags behind
	/// its target.
	/// </summary>
	private float CAMERA_MOVE_SPEED = 1f;

	private float CAMERA_MOVE_SPEED_CORR = 3f;

	/// <summary>
	/// -1 and MAX are sentinels that match no real value, so the first CreateStage, CreateDesk and
	/// CreateNet always build.
	/// </summary>
	private int deskAcceNo = -1;

	private int stageNo = -1;

	private GameDataParams.DeskType deskType = GameDataParams.DeskType.MAX;

	private int netNo = -1;

	public void Init()
	{
		this.cameraLocalPosDef = this.cameraAnchor.transform.localPosition;
		this.cameraLocalRotDef = this.cameraAnchor.transform.rotation;
	}

	/// <summary>
	/// Eases the camera every frame; pass true to UpdateCameraPos to snap it instead.
	/// </summary>
	public void Update()
	{
		this.UpdateCameraPos(false);
	}

	public void UpdateCameraPos(bool _isPromptly = false)
	{
		// In multiplayer that is not a CPU battle, the camera stays where SetCameraStandby put it.
		if (GameSaveData.CheckSelectGameMode(GameSaveData.MainGameMode.MULTI) && !CAC.MGM.IsMultiCpuBattle)
		{
			return;
		}
		if (CAC.MRM.ServeRacket.IsServe)
		{
			// A human server's camera freezes once the toss starts, but the clamp at the end still
			// applies.
			if (!CAC.MRM.ServeRacket.IsToss || GameSaveData.IsPlayerCpu(CAC.MRM.ServeRacket.RacketNo))
			{
				float num;
				if (CAC.MRM.ArrayRacket[0].IsServe)
				{
					num = CAC.MRM.Ball.transform.localPosition.x;
				}
				else
				{
					num = CAC.MRM.ArrayRacket[0].transform.localPosition.x;
				}
				if (_isPromptly)
				{
					this.cameraAnchor.transform.SetLocalPositionX(num);
				}
				else
				{
					// The lerp factor is deltaTime times max(lag × 3, 1). With a lag of 2 it is
					// deltaTime × 6, about 0.1 at 60 fps; with a lag of 0.1 it is just deltaTime.
					// Mathf.Lerp clamps the factor to 1, so a very large lag snaps.
					this.cameraAnchor.transform.SetLocalPositionX(Mathf.Lerp(this.cameraAnchor.transform.localPosition.x, num, Time.deltaTime * this.CAMERA_MOVE_SPEED * Mathf.Max(Mathf.Abs(this.cameraAnchor.transform.localPosition.x - num) * this.CAMERA_MOVE_SPEED_CORR, 1f)));
				}
			}
		}
		else if (_isPromptly)
		{
			this.cameraAnchor.transform.SetPositionX(CAC.MRM.Ball.transform.position.x);
		}
		else
		{
			// In rally play there is no lower bound of 1, so the step shrinks with the lag. At a
			// lag of 0.5 the factor is 1.5 × deltaTime, and the camera slows as it nears the ball.
			this.cameraAnchor.transform.SetPositionX(Mathf.Lerp(this.cameraAnchor.transform.position.x, CAC.MRM.Ball.transform.position.x, Time.deltaTime * this.CAMERA_MOVE_SPEED * Mathf.Abs(this.cameraAnchor.transform.position.x - CAC.MRM.Ball.transform.position.x) * this.CAMERA_MOVE_SPEED_CORR));
		}
		// Keeps the camera's local x within half the court width on either side of centre.
		this.cameraAnchor.transform.SetLocalPositionX(Mathf.Clamp(this.cameraAnchor.transform.localPosition.x, -this.deskScript.CourtSize[0].size.x * 0.5f, this.deskScript.CourtSize[0].size.x * 0.5f));
	}

	public void CreateField(int _no)
	{
		this.CreateStage(_no);
		this.CreateDesk(this.stageScript.DeskType);
		this.CreateNet(this.stageScript.NetNo);
	}

	/// <summary>
	/// DestroyImmediate removes the old stage before its replacement is made under the same anchor.
	/// The object pattern and graffiti are redone even when the stage number is unchanged.
	/// </summary>
	private void CreateStage(int _no)
	{
		if (_no != this.stageNo)
		{
			this.stageNo = _no;
			if (this.stageScript != null)
			{
				Object.DestroyImmediate(this.stageScript.gameObject);
			}
			this.stageScript = CAC.SLM.InstantiateObj<StageScript>(_no, this.deskSurfaceAnchor.position, Quaternion.identity, this.deskSurfaceAnchor);
		}
		this.stageScript.RandomObjectPattern();
		if (this.stageScript.IsGraffiti)
		{
			this.deskScript.CreateGraffiti((int)this.stageScript.DeskType, this.deskSurfaceAnchor);
		}
		else
		{
			this.deskScript.DestroyGraffiti();
		}
	}

	public void CreateNet(int _no)
	{
		if (_no == this.netNo)
		{
			return;
		}
		this.netNo = _no;
		if (this.net != null)
		{
			Object.Destroy(this.net.gameObject);
		}
		// The prefab path is ResourceName.NET with the net number appended. Destroy is deferred,
		// so the old net lingers until the frame ends.
		this.net = (Object.Instantiate(Resources.Load(ResourceName.NET + _no), this.deskSurfaceAnchor.position, Quaternion.identity, this.deskSurfaceAnchor) as GameObject).GetComponent<BoxCollider>();
	}

	public void CreateDesk(GameDataParams.DeskType _type)
	{
		// Floor material and court sprite follow the current stage even when the desk type is
		// unchanged, so CreateStage must run first.
		this.renderFloor.material = this.stageScript.FloorMaterial;
		this.courtSprite.sprite = this.stageScript.CourtSprite;
		if (_type == this.deskType)
		{
			return;
		}
		this.deskType = _type;
		this.deskScript.CreateDesk((int)_type);
		int num;
		// Draws a random accessory index in [0, GetDeskAcceNum()) that differs from the previous
		// one, so a rebuilt desk gets a different subset.
		do
		{
			num = Random.Range(0, CAC.SLM.GetDeskAcceNum());
		}
		while (num == this.deskAcceNo);
		this.deskAcceNo = num;
		if (this.deskSubsetObj != null)
		{
			Object.Destroy(this.deskSubsetObj);
		}
		switch (_type)
		{
		case GameDataParams.DeskType.NORMAL:
			this.deskSubsetObj = (Object.Instantiate(Resources.Load(ResourceName.DESK_SUBSET_NORMAL + this.deskAcceNo), CAC.MFM.Desk.transform.position, Quaternion.identity, CAC.MFM.Desk.transform) as GameObject);
			break;
		case GameDataParams.DeskType.SCIENCE:
			this.deskSubsetObj = (Object.Instantiate(Resources.Load(ResourceName.DESK_SUBSET_SCIENCE + this.deskAcceNo), CAC.MFM.Desk.transform.position, Quaternion.identity, CAC.MFM.Desk.transform) as GameObject);
			break;
		case GameDataParams.DeskType.CRAFT:
			this.deskSubsetObj = (Object.Instantiate(Resources.Load(ResourceName.DESK_SUBSET_CRAFT + this.deskAcceNo), CAC.MFM.Desk.transform.position, Quaternion.identity, CAC.MFM.Desk.transform) as GameObject);
			break;
		}
	}

	public void SetDropDeskObj()
	{
		this.deskScript.SetDrop(this.arrayBoxColAreaObj);
	}

	public void ResetCameraPos()
	{
		this.cameraAnchor.transform.localPosition = this.cameraLocalPosDef;
	}

	public void SetCameraStandby(GameSaveData.MainGameMode _mode)
	{
		if (_mode == GameSaveData.MainGameMode.MULTI && !CAC.MGM.IsMultiCpuBattle)
		{
			this.cameraAnchor.SetLocalPosition(0f, 14f, 0f);
			this.cameraAnchor.SetLocalEulerAnglesX(90f);
			return;
		}
		this.cameraAnchor.transform.localPosition = this.cameraLocalPosDef;
		this.cameraAnchor.transform.rotation = this.cameraLocalRotDef;
	}

	public DeskScript Desk
	{
		get
		{
			return this.deskScript;
		}
	}

	/// <summary>
	/// For _dNo 0 the court is the z range from the desk's far edge up to the desk z; otherwise it
	/// is from the desk z to the far edge on the other side. A negative _size means the ball size.
	/// The edges away from the net widen by 0.45 × size: with a court width of 1.5 and a size of
	/// 0.04, x passes within ±0.768 of the desk x.
	/// </summary>
	public bool CheckInCourt(Vector3 _pos, int _dNo, float _size = -1f)
	{
		if (_size < 0f)
		{
			_size = CAC.MRM.Ball.BallSize;
		}
		if (_dNo == 0)
		{
			if (_pos.z >= this.Desk.transform.position.z - this.Desk.CourtSize[0].size.z - _size * 0.45f && _pos.z <= this.Desk.transform.position.z && _pos.x >= this.Desk.transform.position.x - this.Desk.CourtSize[0].size.x * 0.5f - _size * 0.45f && _pos.x <= this.Desk.transform.position.x + this.Desk.CourtSize[0].size.x * 0.5f + _size * 0.45f)
			{
				return true;
			}
		}
		else if (_pos.z >= this.Desk.transform.position.z && _pos.z <= this.Desk.transform.position.z + this.Desk.CourtSize[0].size.z + _size * 0.45f && _pos.x >= this.Desk.transform.position.x - this.Desk.CourtSize[0].size.x * 0.5f - _size * 0.45f && _pos.x <= this.Desk.transform.position.x + this.Desk.CourtSize[0].size.x * 0.5f + _size * 0.45f)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Racket 0 must land on the +z side and other rackets on the −z side, which is opposite to
	/// side 0 in CheckInCourt. For racket 0, RIGHT means the −x half; racket 1 mirrors this. Each
	/// half also allows 0.45 of the ball size past the centre line.
	/// </summary>
	public bool CheckInServiceCourt(Vector3 _pos, int _racketNo, Racket.ServePosType _servePosType, float _size)
	{
		if (_size < 0f)
		{
			_size = CAC.MRM.Ball.BallSize;
		}
		if (_racketNo == 0)
		{
			if (_pos.z < this.Desk.transform.position.z || _pos.z > this.Desk.transform.position.z + this.Desk.ServiceCourtSize[0].size.z + _size * 0.45f)
			{
				return false;
			}
			if (_servePosType == Racket.ServePosType.RIGHT)
			{
				if (_pos.x <= this.Desk.transform.position.x + _size * 0.45f && _pos.x >= this.Desk.transform.position.x - (this.Desk.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
				{
					return true;
				}
			}
			else if (_pos.x >= this.Desk.transform.position.x - _size * 0.45f && _pos.x <= this.Desk.transform.position.x + (this.Desk.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
			{
				return true;
			}
		}
		else
		{
			if (_pos.z > this.Desk.transform.position.z || _pos.z < this.Desk.transform.position.z - (this.Desk.ServiceCourtSize[0].size.z + _size * 0.45f))
			{
				return false;
			}
			if (_servePosType == Racket.ServePosType.RIGHT)
			{
				if (_pos.x >= this.Desk.transform.position.x - _size * 0.45f && _pos.x <= this.Desk.transform.position.x + (this.Desk.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
				{
					return true;
				}
			}
			else if (_pos.x <= this.Desk.transform.position.x + _size * 0.45f && _pos.x >= this.Desk.transform.position.x - (this.Desk.ServiceCourtSize[0].size.x * 0.5f + _size * 0.45f))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Uses local x with strict bounds, so x = 0 and the exact court edges fail. LEFT is the
	/// negative half.
	/// </summary>
	public bool CheckCanService(Vector3 _localPos, Racket.ServePosType _servePosType)
	{
		switch (_servePosType)
		{
		case Racket.ServePosType.LEFT:
			return _localPos.x > -this.Desk.CourtSize[0].size.x * 0.5f && _localPos.x < 0f;
		case Racket.ServePosType.RIGHT:
			return _localPos.x > 0f && _localPos.x < this.Desk.CourtSize[0].size.x * 0.5f;
		default:
			return false;
		}
	}

	/// <summary>
	/// Checks the racket's own half (−z for racket 0) to the service court's depth and width, with
	/// no ball-size margin.
	/// </summary>
	public bool CheckNetPlay(Vector3 _pos, int _racketNo)
	{
		if (_racketNo == 0)
		{
			if (_pos.z > this.Desk.transform.position.z || _pos.z < this.Desk.transform.position.z - this.Desk.ServiceCourtSize[0].size.z)
			{
				return false;
			}
		}
		else if (_pos.z < this.Desk.transform.position.z || _pos.z > this.Desk.transform.position.z + this.Desk.ServiceCourtSize[0].size.z)
		{
			return false;
		}
		return _pos.x >= this.Desk.transform.position.x - this.Desk.ServiceCourtSize[0].size.x * 0.5f && _pos.x <= this.Desk.transform.position.x + this.Desk.ServiceCourtSize[0].size.x * 0.5f;
	}

	public Transform Net
	{
		get
		{
			return this.net.transform;
		}
	}

	/// <summary>
	/// Scales the collider size by the net's local scale only.
	/// </summary>
	public Vector3 NetSize
	{
		get
		{
			Vector3 size = this.net.size;
			size.x *= this.net.transform.localScale.x;
			size.y *= this.net.transform.localScale.y;
			size.z *= this.net.transform.localScale.z;
			return size;
		}
	}

	public float NetTopPos
	{
		get
		{
			// The net top is the net's world y plus its collider height scaled by local y.
			return this.net.transform.position.y + this.net.size.y * this.net.transform.localScale.y;
		}
	}

	/// <summary>
	/// Starts from the service court centre and moves z toward the far end by the depth minus 1.5
	/// ball sizes. The x offset of a quarter width has its sign set by the side and by the racket's
	/// forward z, then the shot angle adds a further correction. Example: width 1.2, LEFT,
	/// forward.z 1 and angle 0 give +0.3, then 25/30 × 0.3 = +0.25, so the target is 0.55 past
	/// centre.
	/// </summary>
	public Vector3 GetServeTargetPos(int _racketNo, Vector3 _ballPos, Racket.ServePosType _posType, Vector3 _shotDir)
	{
		Vector3 position = this.Desk.ServiceCourtSize[0].transform.position;
		position.x += this.Desk.ServiceCourtSize[0].size.x * 0.25f * (float)((_posType != Racket.ServePosType.LEFT) ? -1 : 1) * CAC.MRM.ArrayRacket[_racketNo].transform.forward.z;
		position.z += (this.Desk.ServiceCourtSize[0].size.z - CAC.Ball.BallSize * 1.5f) * ((_racketNo != 0) ? -1f : 1f);
		float num = CalcManager.Rot(_shotDir * CAC.MRM.ArrayRacket[_racketNo].transform.forward.z, CalcManager.AXIS.Y, true);
		if (_posType == Racket.ServePosType.LEFT)
		{
			num += 25f;
		}
		else
		{
			num -= 25f;
		}
		// Clamping the angle to ±30 caps the extra shift at one quarter of the service court width
		// either way.
		num = Mathf.Clamp(num, -30f, 30f);
		position.x += this.Desk.ServiceCourtSize[0].size.x * 0.25f * (num / 30f);
		return position;
	}
}
