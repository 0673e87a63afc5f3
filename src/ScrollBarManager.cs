/*
 * Moves a scroll knob from touch input each frame and reports its place between two anchors as a
 * fraction. A touch-down on the knob, or on the background (which also jumps the knob to the touch
 * point), starts a drag, and touch-up ends it. Other code reads the fraction with GetScrollValue
 * and sets it with SetKnobValue.
 */
using UnityEngine;

public class ScrollBarManager : MonoBehaviour
{
	[SerializeField, Header( "スクロール開始アンカー" )]
	private Transform scrollStartAnchor = null;

	[SerializeField, Header( "スクロール終了アンカー" )]
	private Transform scrollEndAnchor = null;

	[SerializeField, Header( "つまみ" )]
	private Transform knob = null;

	[SerializeField, Header( "スクロール背景" )]
	private Transform background = null;

	private float knobSize = 0f;
	/// <summary>
	/// Set on touch-down over the knob or background and cleared on touch-up; while set, touch
	/// moves drag the knob.
	/// </summary>
	private bool isKnobTouch = false;
	private bool isKnobSlide = false;

	private void Awake()
	{
		isKnobTouch = false;
	}

	// Update is called once per frame
	private void Update()
	{
		// タッチ判定
		if ( SingletonCustom<TouchManager>.Instance.CheckTouchDown( 0 ) ) {
			// つまみを操作
			if ( SingletonCustom<TouchManager>.Instance.CheckHitObject( knob.gameObject ) ) {
				isKnobTouch = true;
			}
			// 背景を操作
			else if ( SingletonCustom<TouchManager>.Instance.CheckHitObject( background.gameObject ) ) {
				// つまみを操作しているみたいにする
				isKnobTouch = true;
				// スクロール開始アンカーよりはminで制限
				// スクロール終了アンカーよりはmaxで制限
				knob.transform.SetPositionX( Mathf.Min( scrollEndAnchor.transform.position.x, Mathf.Max( scrollStartAnchor.transform.position.x, SingletonCustom<TouchManager>.Instance.GetTouchPos( TouchManager.TOUCH_TYPE.MAX ).x ) ) );
				knob.transform.SetPositionY( Mathf.Min( scrollEndAnchor.transform.position.y, Mathf.Max( scrollStartAnchor.transform.position.y, SingletonCustom<TouchManager>.Instance.GetTouchPos( TouchManager.TOUCH_TYPE.MAX ).y ) ) );
			}
		}

		// タッチ終了
		if ( SingletonCustom<TouchManager>.Instance.CheckTouchUp( 0 ) ) {
			isKnobTouch = false;
			isKnobSlide = false;
		}

		// つまみ操作中 && ドラッグ
		if ( isKnobTouch ) {
			if ( SingletonCustom<TouchManager>.Instance.CheckTouchMove( 0 ) ) {
				// スクロール開始アンカーよりはminで制限
				// スクロール終了アンカーよりはmaxで制限
				knob.transform.SetPositionX( Mathf.Min( scrollEndAnchor.transform.position.x, Mathf.Max( scrollStartAnchor.transform.position.x, SingletonCustom<TouchManager>.Instance.GetTouchPos( TouchManager.TOUCH_TYPE.MAX ).x ) ) );
				knob.transform.SetPositionY( Mathf.Min( scrollEndAnchor.transform.position.y, Mathf.Max( scrollStartAnchor.transform.position.y, SingletonCustom<TouchManager>.Instance.GetTouchPos( TouchManager.TOUCH_TYPE.MAX ).y ) ) );

				// True only in frames where the held touch moved, not while it stays still.
				isKnobSlide = true;
			}
			else {
				isKnobSlide = false;
			}
		}
	}

	// スクロール開始地点からつまみの距離を計算して割合を返す
	public float GetScrollValue()
	{
		// Unsigned distance ratio: with anchors at x 0 and 10 and the knob at x 4, this gives 0.4.
		return CalcManager.Length( scrollStartAnchor.transform.position, knob.transform.position ) / CalcManager.Length( scrollEndAnchor.transform.position, scrollStartAnchor.transform.position );
	}

	// つまみを設定の場所に移動する
	public void SetKnobValue( float _value )
	{
		// Linear interpolation without clamping: 0.5 puts the knob midway, and values outside 0 to
		// 1 put it beyond the anchors.
		knob.transform.position = scrollStartAnchor.transform.position + ( scrollEndAnchor.transform.position - scrollStartAnchor.transform.position ) * _value;
	}

	public bool GetIsKnobSlide()
	{
		return isKnobSlide;
	}
}
