/*
 * Keeps a label showing whether the debug failure switch is on or off, refreshed every frame;
 * ClickSwitch flips the switch.
 */
using UnityEngine;

/// <summary>
/// オンライン対戦通信エラーのデバッグ
/// </summary>
public class OnlineDebugAccessFailed : MonoBehaviour {
	public bool DebugFailedFlg;

	[SerializeField]
	private TextMesh text = null;

	private void Start() {
	}

	private void Update() {
		if (DebugFailedFlg) {
			text.text = "通信失敗：ON";
		}
		else {
			text.text = "通信失敗：OFF";
		}
	}

	public void ClickSwitch() {
		DebugFailedFlg = !DebugFailedFlg;
	}
}
