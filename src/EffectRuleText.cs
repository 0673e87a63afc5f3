/*
 * Shows a rule call such as net, out or fault. It plays the matching sound, reveals the sprite and
 * animation at the enum's index, and destroys itself half a second after the clip ends before
 * running the callback.
 */
using UnityEngine;

public class EffectRuleText : MonoBehaviourExtension {

    /// <summary>
    /// The order here is the index into arrayAnim and arrayObjSprite, so the inspector arrays must
    /// follow it.
    /// </summary>
    public enum Type
    {
        NET,
        OUT,
        DEUCE,
        MATCH_POINT,
        SERVE_MISS,
        FAULT,
        DOUBLE_FAULT,
        LET,
    }
    [SerializeField]
    [Header("アニメーション")]
    private Animation[] arrayAnim = null;
    [SerializeField]
    [Header("画像")]
    private GameObject[] arrayObjSprite = null;
    [SerializeField]
    [Header("アウトテキスト")]
    private TextMesh textOut = null;

    private CloseMethod closeMethod = null;
    public delegate void CloseMethod();
    public void Show( Type _type , CloseMethod _close_method )
    {
		// DEUCE and MATCH_POINT have no case, so they play no sound.
		switch (_type)
		{
			case Type.NET:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				break;
			case Type.OUT:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				// OUT is the only call that also notifies the game manager that a point has been
				// entered.
				MainGameManager.Instance.OnPointEnter();
				break;
			case Type.SERVE_MISS:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				break;
			case Type.FAULT:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				break;
			case Type.DOUBLE_FAULT:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				break;
			case Type.LET:
				AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SHOT_BAD);
				break;
		}

        closeMethod = _close_method;
        arrayObjSprite[(int)_type].SetActive(true);
        arrayAnim[(int)_type].Play();

        // The lifetime is the clip length plus 0.5 s, so a 1.2 s clip removes the effect after 1.7
        // s.
        WaitAfterExec(arrayAnim[(int)_type].clip.length + 0.5f, () =>
        {
            Destroy(gameObject);
            if (closeMethod != null)
            {
                closeMethod.Invoke();
            }
        });
    }

    public void SetOutText(string _text)
    {
        textOut.text = _text;
    }
}
