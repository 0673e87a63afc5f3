/*
 * Animates the preview of one area. The table illustration, name frame and text slide from fixed
 * horizontal offsets to local x 0, and all four sprites fade from transparent to opaque. Every
 * tween lasts 0.3 seconds and starts after the same optional delay, so the pieces arrive together.
 * The sprites are then swapped to the set for the given area number.
 */
using UnityEngine;

public class AreaPreview : MonoBehaviour
{
	[SerializeField]
	private tk2dSprite areaTable;
	[SerializeField]
	private tk2dSprite areaName;
	[SerializeField]
	private tk2dSprite areaNameFrame;
	[SerializeField]
	private tk2dSprite areaText;

	public void ShowAreaPreview(int _num, float _waitTime = 0.0f)
	{
		// Shared duration for every move and colour tween below.
		float time = 0.3f;

		// ----------------------------
		// 移動処理
		// ----------------------------
		// 各モーションを停止
		iTween.Stop(areaTable.gameObject, "move");
		// Unfinished tweens are stopped first, so a repeated call restarts cleanly from the
		// initial positions instead of competing with a half-done move. The name sprite is not
		// moved, only faded.
		iTween.Stop(areaNameFrame.gameObject, "move");
		iTween.Stop(areaText.gameObject, "move");

		// 初期位置
		areaTable.gameObject.transform.localPosition = new Vector3(150.0f, 0.0f, 0.0f);
		// 移動
		iTween.MoveTo(areaTable.gameObject, iTween.Hash
		 (
			"x", 0,
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));
		// 初期位置
		areaNameFrame.gameObject.transform.localPosition = new Vector3(-80.0f, 0.0f, 0.0f);
		// 移動
		iTween.MoveTo(areaNameFrame.gameObject, iTween.Hash
		 (
			"x", 0,
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));
		// 初期位置
		areaText.gameObject.transform.localPosition = new Vector3(180.0f, 0.0f, 0.0f);
		// 移動
		iTween.MoveTo(areaText.gameObject, iTween.Hash
		 (
			"x", 0,
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));

		// ----------------------------
		// 表示変更
		// ----------------------------
		// フレームのカラーアニメーション
		iTween.Stop(areaTable.gameObject, "color");
		// Colour tweens are stopped separately from move tweens. Each alpha is then reset to 0, so
		// every call fades in from fully invisible.
		iTween.Stop(areaName.gameObject, "color");
		iTween.Stop(areaNameFrame.gameObject, "color");
		iTween.Stop(areaText.gameObject, "color");

		// 初期カラー
		areaTable.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// 移動
		iTween.ColorTo(areaTable.gameObject, iTween.Hash
		 (
			"color", new Color(1.0f, 1.0f, 1.0f, 1.0f),
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));

		// 初期カラー
		areaName.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// 移動
		iTween.ColorTo(areaName.gameObject, iTween.Hash
		 (
			"color", new Color(1.0f, 1.0f, 1.0f, 1.0f),
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));

		// 初期カラー
		areaNameFrame.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// 移動
		iTween.ColorTo(areaNameFrame.gameObject, iTween.Hash
		 (
			"color", new Color(1.0f, 1.0f, 1.0f, 1.0f),
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));

		// 初期カラー
		areaText.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		// 移動
		iTween.ColorTo(areaText.gameObject, iTween.Hash
		 (
			"color", new Color(1.0f, 1.0f, 1.0f, 1.0f),
			"time", time,
			"islocal", true,
			"EaseType", iTween.EaseType.linear,

			iTween.PARAM_LIST.DELAY, _waitTime
		));

		// 画像変更
		string number = _num.ToString("00");
		// The number is zero-padded to two digits, so area 3 loads "course_Illust_area03",
		// "font_area03" and "text_area03". The sprites change at once, while they are still
		// transparent at the start of the fade.
		areaTable.SetSprite("course_Illust_area" + number);
		areaName.SetSprite("font_area" + number);
		areaText.SetSprite("text_area" + number);
	}
}
