/*
 * Gacha title panel whose two buttons spend saved points on a single or five-pull draw. Each click
 * first checks that Scene_Gacha accepts input, no fade is running and the scene is active, then
 * plays the button sound. It then either deducts the cost and starts the matching draw on
 * Scene_Gacha, or shows the not-enough-points dialog through GachaMenu.
 */
using UnityEngine;

public class GachaTitle : MonoBehaviour {

	///<summary>
	///見た目
	///</summary>
	[SerializeField] GameObject active;

	///<summary>
	///ガチャ本体
	///</summary>
	[SerializeField] Scene_Gacha sceneGacha;

	///<summary>
	///メニュー(ポイントが足りない時のダイアログ)
	///</summary>
	[SerializeField] GachaMenu menu;

	///<summary>
	///表示
	///</summary>
	public void Show() {
		active.SetActive(true);
	}

	///<summary>
	///非表示
	///</summary>
	public void Hide() {
		active.SetActive(false);
	}

	///<summary>
	///ガチャ(1回)ボタンクリック
	///</summary>
	public void ClickGacha() {
		// A rejected click returns before the sound, so it gives no feedback at all.
		if( !IsCanClick() ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// A balance exactly equal to the cost is enough to play.
		if( Scene_Gacha.PLAY_POINT <= GameSaveData.GetHavePoint() ) {

			// Points are deducted before the draw starts and are not flushed to disk here, because
			// ReduceHavePoint is called with its default of no save.
			GameSaveData.ReduceHavePoint(Scene_Gacha.PLAY_POINT);

			// The flag is set before the transition call, so the scene already holds the
			// single-draw mode when ToGame runs.
			sceneGacha.isFive = false;

			sceneGacha.ToGame();
		}
		else {

			//ポイントが足りない
			menu.PlayPointNone();
		}
	}

	///<summary>
	///ガチャ(5連)ボタンクリック
	///</summary>
	public void Click5Gacha() {
		if( !IsCanClick() ) {
			return;
		}

		SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

		// Same flow as the single draw, but with the five-pull cost, isFive set to true and
		// ToGameFive.
		if( Scene_Gacha.PLAY_POINT_FIVE <= GameSaveData.GetHavePoint() ) {

			GameSaveData.ReduceHavePoint(Scene_Gacha.PLAY_POINT_FIVE);

			sceneGacha.isFive = true;

			sceneGacha.ToGameFive();
		}
		else {

			//ポイントが足りない
			menu.PlayPointNone();
		}
	}

	///<summary>
	///押せるか(ゲーム中・シーン遷移中・ダイアログ表示中は押せない)
	///</summary>
	bool IsCanClick() {
		if( !sceneGacha.IsCanClick() ) {
			return false;
		}
		// Clicks are ignored while SceneManager reports a fade.
		if( SingletonCustom<SceneManager>.Instance.GetFadeFlg() ) {
			return false;
		}
		// This is the last of three checks, and all three must pass for a click to count.
		return sceneGacha.IsActive();
	}
}
