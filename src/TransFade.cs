/*
 * Builds a full-screen overlay image in Awake and animates it with coroutines for screen
 * transitions. Awake finds or adds a top-sorted Canvas and CanvasScaler, then creates a child
 * Image with a Radial90 fill. It gives the Image one material picked at random from matTransition,
 * so FadeIn and FadeOut rely on Awake having run. FadeIn raises the image alpha and the material's
 * _TransValue from 0 to 1; FadeOut shrinks the fill from 1 to 0. Both use unscaled time, so they
 * advance while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TransFade : MonoBehaviour
{
	[Header("フェードカラー設定")]
	[SerializeField] Color transitionColor = Color.black;
	[Header("タッチ判定用オブジェクト")]
	[SerializeField] GameObject touchObj;
	[Header("フェード時演出用マテリアル")]
	[SerializeField] Material[] matTransition;

	RectTransform transImageRectTransfrm;	//Trans Image にアタッチされたRectTransfrm 参照用
	GameObject transImageObj;						//ヒエラルキーに追加する Trans Image
	Texture2D transTexture;							//Canvasにアタッチするテクスチャ
	Sprite transSprite;							//TransTextureにアタッチするスプライト
	Image transImage;									//Trans ImageにアタッチするImageコンポーネント
	CanvasScaler fadeCancasScaler;					//参照用 CanvasScaler
	Canvas fadeCanvas;                          // フェード用キャンバス

	//フェードイン処理
	//通常フェードイン
	public void FadeIn(float _time)
	{
		StartCoroutine(_TransFadeIn(_time));
	}

	// フェードインコルーチン
	IEnumerator _TransFadeIn(float _trans_time)
	{
		float timeCnt = 0.0f;
		float lerp = 0.0f;

		// touchObj stays active for the whole fade-in and is switched off when it ends.
		touchObj.SetActive(true);

		transImage.material.SetFloat("_TransValue", lerp);
		transImage.fillAmount = 1.0f;

		while (timeCnt <= _trans_time)
		{
			// Progress is elapsed time over duration: 0.25 s into a 0.5 s fade gives alpha and
			// _TransValue 0.5.
			lerp = Mathf.Clamp(timeCnt / _trans_time, 0.0f, 1.0f);
			transImage.color = new Color(this.transitionColor.r, this.transitionColor.g, this.transitionColor.b, lerp);
			timeCnt += Time.unscaledDeltaTime;
			transImage.material.SetFloat("_TransValue", lerp);

			yield return new WaitForEndOfFrame();

		}

		// Progress is computed before time is added, so the last loop step can stop short of 1;
		// this sets the end value exactly.
		transImage.material.SetFloat("_TransValue", 1);
		touchObj.SetActive(false);
	}

	//フェードアウト処理

	//通常フェードアウト
	public void FadeOut(float _time)
	{

		StartCoroutine(_TransFadeOut(_time));
	}

	//通常フェードアウトコルーチン
	IEnumerator _TransFadeOut(float _trans_time)
	{
		float timeCnt = 0.0f;
		float lerp = 1.0f;

		transImage.fillAmount = 1.0f;

		while (timeCnt <= _trans_time)
		{
			// The fill runs from 1 to 0, so the overlay is uncovered along its radial sweep rather
			// than faded by alpha.
			lerp = 1.0f - Mathf.Clamp(timeCnt / _trans_time, 0.0f, 1.0f);
			timeCnt += Time.unscaledDeltaTime;
			transImage.fillAmount = lerp;
			yield return new WaitForEndOfFrame();
		}
		// As in FadeIn, the last loop step may stop above zero, so the end state is set after the
		// loop.
		transImage.fillAmount = 0;
		transImage.material.SetFloat("_TransValue", 0);
		touchObj.SetActive(false);
	}

	void Awake()
	{
		//Canvasを参照、なければ生成
		if (gameObject.GetComponent<Canvas>() != null)
		{
			fadeCanvas = gameObject.GetComponent<Canvas>();
		}
		else
		{
			fadeCanvas = gameObject.AddComponent<Canvas>();
		}

		fadeCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
		// Overlay mode with sort order 999 draws the fade above canvases with a lower order.
		fadeCanvas.sortingOrder = 999;
		fadeCanvas.pixelPerfect = false;

		//子CanvasにCanvasScalerがあるか参照、なければ生成
		if (gameObject.GetComponent<CanvasScaler>() != null)
		{
			fadeCancasScaler = gameObject.GetComponent<CanvasScaler>();
		}
		else
		{
			fadeCancasScaler = gameObject.AddComponent<CanvasScaler>();
		}

		//子CanvasScalerにパラメーター設定
		fadeCancasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		// The reference resolution equals the current screen, so the scale factor starts at 1.
		fadeCancasScaler.referenceResolution = new Vector2(Screen.width, Screen.height);
		fadeCancasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
		fadeCancasScaler.referencePixelsPerUnit = 100;

		//子Canvas にフェード演出を表示するイメージ生成

		transImageObj = new GameObject("Transition Image");
		transImageObj.transform.SetParent(gameObject.transform);
		transImageObj.transform.position = Vector3.zero;
		transImageObj.transform.localPosition = Vector3.zero;
		transImageObj.transform.localScale = Vector3.one;
		transImageObj.transform.rotation = Quaternion.identity;

		transImage = transImageObj.AddComponent<Image>();
		transImage.color = transitionColor;
		transImage.sprite = null;

		//Image サイズを決める
		//画面サイズをScreen.height / Screen.width で割って縦横比出す

		float x = (float)Screen.height / (float)Screen.width;
		// Height over width, floored at 1: 1920x1080 gives 0.5625, raised to 1; a 1080x1920 screen
		// gives about 1.78, which enlarges the stretched image 1.78 times.
		if (x < 1f) x = 1f;

		//作成するImage のサイズ変更
		transImageRectTransfrm = transImageObj.GetComponent<RectTransform>();
		// Anchors at 0 and 1 with zero sizeDelta stretch the image over the whole canvas.
		transImageRectTransfrm.anchorMin = Vector2.zero;
		transImageRectTransfrm.anchorMax = Vector2.one;
		transImageRectTransfrm.pivot = new Vector2(0.5f, 0.5f);
		transImageRectTransfrm.localPosition = Vector3.zero;
		transImageRectTransfrm.sizeDelta = Vector3.zero;
		transImageRectTransfrm.localScale = new Vector3(x, x, 1);

		//Texture,Sprite を作成
		transTexture = new Texture2D(32, 56, TextureFormat.RGB24, false);
		transSprite = Sprite.Create(transTexture, new Rect(0, 0, 32, 56), new Vector2(0, 0));
		transSprite.name = "TranstionName";
		transImage.sprite = transSprite;
		transImage.type = Image.Type.Filled;
		transImage.fillAmount = 1;
		transImage.fillMethod = Image.FillMethod.Radial90;
		// The integer Random.Range excludes its upper bound, so any index from 0 to Length - 1 can
		// be picked; no shown code reassigns the material later.
		transImage.material = matTransition[Random.Range(0, matTransition.Length)];
		transImage.preserveAspect = true;

	}
}
