/*
 * Plays a point-gain animation: a text anchor slides in, holds and slides out while a particle
 * effect plays. The parameterless Start caches the text's default width and the anchor's rest
 * position, which every later run uses.
 */
using UnityEngine;


public class PointGetProduction : SingletonCustom<PointGetProduction> {
	[SerializeField] [Header("ポイントアンカー")]	private Transform	pointAnchor;
	[SerializeField] [Header("獲得ポイント")]	private TextMesh	getPoint;
	[SerializeField] [Header("テキストアンカー")]private Transform	textAnchor;
	private Renderer	textRenderer;

	[SerializeField] [Header("獲得エフェクト")]	private ParticleSystem	getEffect;

	[SerializeField] [Header("アニメーション時間")]	private float	ANI_TIME	= 1.0f;

	private float	wSizeDef;
	private Vector3	posDef;
	private System.Action	finishCallBack;

	void
		Start () {
		// The default width and position are measured once. Later texts are offset relative to
		// them.
		textRenderer	= getPoint.GetComponent<Renderer>();
		wSizeDef	= textRenderer.bounds.size.x;
		posDef		= pointAnchor.localPosition;
	}

	/// <summary>
	/// This overload is the public entry. Unity calls only the parameterless Start.
	/// </summary>
	public void
	Start(int _getPoint, bool _addPoint = false, System.Action _action = null, float _posY = 0.0f, bool _isPlaySe = true) {
		getPoint.text	= _getPoint.ToString() + "P";
		
		// Shifts the text by half its width change. Example: default width 50, new width 80, shift
		// 15.
		textAnchor.transform.SetLocalPositionX((textRenderer.bounds.size.x - wSizeDef) * 0.5f);

		// Stops the previous run and puts the anchor back at its start.
		ResetProduction();

		pointAnchor.SetLocalPositionY(posDef.y + _posY);
		getEffect.transform.SetLocalPositionY(posDef.y+ _posY);

		// Slides to x 0 in ANI_TIME, then calls CallBackAnim. The second tween waits 2*ANI_TIME
		// and slides to -posDef.x. With ANI_TIME 1: in over 0–1 s, held 1–2 s, out 2–3 s.
		iTween.MoveTo(pointAnchor.gameObject, iTween.Hash(iTween.PARAM_LIST.X, 0,  iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.TIME, ANI_TIME, iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack, iTween.PARAM_LIST.CALL_END_METHOD, "CallBackAnim", iTween.PARAM_LIST.CALL_END_METHOD_TARGET, gameObject));
		iTween.MoveTo(pointAnchor.gameObject, iTween.Hash(iTween.PARAM_LIST.X, -posDef.x,  iTween.PARAM_LIST.IS_LOCAL, true, iTween.PARAM_LIST.TIME, ANI_TIME, iTween.PARAM_LIST.DELAY, ANI_TIME * 2f));

		getEffect.Play();

		// Granting points is optional. CompleteVideoAd saves them itself and passes the default
		// false.
		if(_addPoint) {
			GameSaveData.AddHavePoint(_getPoint, true);
		}

		if(_isPlaySe) {
			SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.POINT_GET);
		}
		
		// Stored after the tweens start, which is fine because the callback fires only at the end
		// of the first slide.
		finishCallBack	= _action;
	}

	private void
	CallBackAnim() {

		if(finishCallBack != null){
			finishCallBack();
		}
	}

	public void
	ResetProduction() {
		iTween.Stop(pointAnchor.gameObject);

		pointAnchor.SetLocalPositionX(posDef.x);
		
		getEffect.Stop();
		getEffect.Clear();
	}

	void
	AniFinish() {
		Debug.Log("ポイント獲得演出");
	}

	void
	Update() {
		// Pressing S runs a test animation with a random amount and no points added.
		if(Input.GetKeyDown(KeyCode.S)) {
			Start(Random.Range(10, 3000), false, AniFinish);
		}
	}
}
