/*
 * Scrolls a title Text leftward as a marquee when it is wider than its rect, after a start delay,
 * wrapping to the right edge. It restarts from the stored x whenever the text changes or the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class NativeAdTextScroll : MonoBehaviour
{
	[SerializeField, Header("タイトルテキスト")]
	private Text mText;

	[SerializeField, Header("スクロール速度")]
	private float SCROLL_SPEED;

	[SerializeField, Header("初期遅延時間")]
	private float START_INTERVAL;


	private float mTextLength;
	private float mPosXDef;
	private float mStartInterval;

	private string mShowText;

    // Use this for initialization
	void Awake()
	{
		this.mPosXDef = this.mText.rectTransform.localPosition.x;
	}

	void OnEnable()
	{
		this.mStartInterval = START_INTERVAL;

		this.mShowText = this.mText.text;
		this.mText.rectTransform.localPosition = new Vector3( this.mPosXDef , 0.0f , this.mText.rectTransform.localPosition.z );
	}

    // Update is called once per frame
    void Update()
	{
		// テキストが変わったら初期位置に戻す
		if( this.mShowText != this.mText.text )
		{
			this.mStartInterval = START_INTERVAL;

			this.mShowText = this.mText.text;
			this.mText.rectTransform.localPosition = new Vector3( this.mPosXDef , 0.0f , this.mText.rectTransform.localPosition.z );
			return;
		}

		// Text that fits its rect stays still.
		if( this.mText.preferredWidth < this.mText.rectTransform.rect.width ) return;

		if(this.mStartInterval >= 0)
		{
			this.mStartInterval -= Time.deltaTime;
			return;
		}

		this.mText.rectTransform.Translate(-SCROLL_SPEED * Time.deltaTime, 0, 0);
		// Wraps once the text has moved its full preferred width left of the start; for width 300
		// and start x 0, that happens at x -300.
		if(this.mText.rectTransform.localPosition.x - this.mPosXDef <= -this.mText.preferredWidth)
		{
			this.mText.rectTransform.localPosition = new Vector3( this.mText.rectTransform.rect.width , 0, this.mText.rectTransform.localPosition.z);
		}
	}
}
