/*
 * Shows the saved point total plus a suffix and counts the displayed number toward a new total
 * frame by frame. OnEnable snaps to the saved value. UpdateDisplay only sets the target, which
 * Update then approaches in steps.
 */
using UnityEngine;


public class HavePointDisplay : MonoBehaviour {

	[SerializeField] [Header("所持ポイント")] private TextMesh	havePointText;
	[SerializeField] [Header("追加テキスト")] private string	addText;

	private int	havePoint;
	private int	showHavePoint;


	private float				UPDATE_INTERVAL	= 0.0f;
	private float				updateInterval	= 0.0f;
	private bool				IS_UN_TIMESCALE	= false;

	void
	OnEnable() {

		// Display and target start equal, so enabling shows no count animation.
		showHavePoint	= havePoint = GameSaveData.GetHavePoint();

		havePointText.text	= showHavePoint.ToString() + addText;
	}

	void
		Update() {
		if(showHavePoint != havePoint) {
			if(IS_UN_TIMESCALE) {
				updateInterval	-= Time.unscaledDeltaTime;
			} else {
				updateInterval	-= Time.deltaTime;
			}

			// The step is 9 per frame while the gap is 9 or more, then 1. Example: 100 to 120
			// shows 109, 118, 119, 120.
			if(showHavePoint < havePoint) {
				if(havePoint - showHavePoint >= 9) {
					showHavePoint	+= 9;
				} else {
					showHavePoint	+= 1;
				}
			} else {
				if(showHavePoint - havePoint >= 9) {
					showHavePoint	-= 9;
				} else {
					showHavePoint	-= 1;
				}
			} 
			havePointText.text	= showHavePoint.ToString() + addText;
		}
	}

	public void
	UpdateDisplay() {
		// Sets only the target. The number moves in Update.
		havePoint	= GameSaveData.GetHavePoint();
	}

	public void
	ClickDebug() {

		// Does nothing outside debug mode. Adds 5000 points, opens a notice dialog, and then
		// starts the count.
		if(!DebugManager.Instance.IsDebug()){
			return;
		}
		GameSaveData.AddHavePoint(5000, true);
		SingletonCustom<DM>.Instance.OpenDialog(DM.PARAM_LIST.DIALOG_TEXT, "5000Pを" + System.Environment.NewLine + "獲得しました");
		
		UpdateDisplay();
	}
}
