/*
 * Shows a speech balloon with a random reaction line over a player. Show picks a line from
 * BalloonTextData for the scene, maps the player to a balloon slot and widens the balloon to fit
 * the text. It then hands off to BalloonMove, which uses WaitAfterExec delays to pop the balloon
 * in, hold it, then shrink and hide it. Init collapses every balloon and stops any running scale
 * tweens.
 */
using UnityEngine;

public class Balloon : MonoBehaviourExtension {
  [SerializeField]
  [Header("吹き出しルートオブジェクト")]
  private Transform[]			arrayRootBalloon;
  [SerializeField]
  [Header("吹き出し画像")]
  private tk2dSlicedSprite[]	arraySpBalloon;
  [SerializeField]
  [Header("吹き出しテキスト")]
  private TextMesh[]			arrayText;
	
  public enum Type{
		FRONT_PLAYER,
		BACK_PLAYER_SINGLE,
		BACK_PLAYER_MULTI
  };

  public enum Scene{
    POINT_GET,
    POINT_LOSS,
    MISS_RECEIVE,
    WIN,
    LOSE
  }

  private readonly float TEXT_BASE_SIZE   = 72;
  private readonly float TEXT_OFFSET      = 38;
  private int[] balloonSerial;


  public	void	Init(){
    for (int i = 0; i < arrayRootBalloon.Length; i++) {
      iTween.Stop(arrayRootBalloon[i].gameObject);
      // Zeroing x and y hides the balloon while z stays 1, and the object keeps its active state.
      arrayRootBalloon[i].transform.SetLocalScale(0, 0, 1);
    }
	}

  public void Show(int _focus_player,Scene _scene)
  {
    string text = string.Empty;
    switch(_scene) {
      case Scene.POINT_GET:
        text = BalloonTextData.PointGet[Random.Range(0, BalloonTextData.PointGet.Length)];
        break;
      case Scene.POINT_LOSS:
        text = BalloonTextData.PointLoss[Random.Range(0, BalloonTextData.PointLoss.Length)];
        break;
      case Scene.WIN:
        text = BalloonTextData.Win[Random.Range(0, BalloonTextData.Win.Length)];
        break;
      case Scene.LOSE:
        text = BalloonTextData.Lose[Random.Range(0, BalloonTextData.Lose.Length)];
        break;
      case Scene.MISS_RECEIVE:
        text = BalloonTextData.MissReceive[Random.Range(0, BalloonTextData.MissReceive.Length)];
        break;
    }
    // In a multiplayer match that is not a CPU battle, player 1 is shown in slot 2, so all three
    // arrays need three entries for that case.
    if(_focus_player == 1 && GameSaveData.GetSelectMainGameMode() == GameSaveData.MainGameMode.MULTI && !CAC.MGM.IsMultiCpuBattle) {
      _focus_player = 2;
    }
    arrayRootBalloon[_focus_player].transform.SetLocalScale (0, 0, 1);
    arrayRootBalloon[_focus_player].gameObject.SetActive (true);
    // Width grows by 38 per character on a base of 72, so a 5-character line gives 72 + 38 * 5 =
    // 262; the current height is kept.
    arraySpBalloon[_focus_player].dimensions = new Vector2 (TEXT_BASE_SIZE + TEXT_OFFSET * text.Length, arraySpBalloon[_focus_player].dimensions.y);
    arrayText[_focus_player].text = text;
    BalloonMove (_focus_player);
  }

  private void BalloonMove(int _idx)
  {
    arrayRootBalloon[_idx].transform.SetLocalScale (0, 0, 1);
    if (balloonSerial == null) {
      balloonSerial = new int[arrayRootBalloon.Length];
    }
    int serial = ++balloonSerial[_idx];

    // The timeline starts after a random 0 to 0.1 s: the balloon grows over 0.5 s, begins
    // shrinking at 1.4 s over 0.1 s, and at 1.51 s its tweens stop, its scale is zeroed and it is
    // deactivated. Both inner waits start at the same moment.
    WaitAfterExec (Random.Range (0.0f, 0.1f), () => {
      if (balloonSerial[_idx] != serial) return;
      iTween.ScaleTo (arrayRootBalloon [_idx].gameObject, iTween.Hash (
        iTween.PARAM_LIST.X, 1.0f,
        iTween.PARAM_LIST.Y, 1.0f,
        iTween.PARAM_LIST.TIME, 0.5f,
        iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutBack));

      WaitAfterExec (1.4f, () => {
        if (balloonSerial[_idx] != serial) return;
        iTween.ScaleTo (arrayRootBalloon [_idx].gameObject, iTween.Hash (
          iTween.PARAM_LIST.X, 0f,
          iTween.PARAM_LIST.Y, 0f,
          iTween.PARAM_LIST.TIME, 0.1f,
          iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeInQuart));
      });

      WaitAfterExec (0.11f + 1.4f, () => {
        if (balloonSerial[_idx] != serial) return;
        iTween.Stop (arrayRootBalloon [_idx].gameObject);
        arrayRootBalloon [_idx].transform.SetLocalScale (0, 0, 1);
        arrayRootBalloon [_idx].gameObject.SetActive (false);
      });
    });
  }
}
