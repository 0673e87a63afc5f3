/*
 * Starts the boss warning by playing the alert sound and stopping the music, and keeps a callback.
 * CallClose later removes the effect and hands control back through that callback.
 */
using UnityEngine;

public class EffectBossWarning : MonoBehaviourExtension
{
    private CloseMethod closeMethod = null;
    public delegate void CloseMethod();
    public void Show(CloseMethod _close_method = null)
    {
        closeMethod = _close_method;
        AudioManager.Instance.SePlay(AudioManager.SE_INDEX.SE_MAIN_BOSS_ALERT, false, 0, 0.5f);
        AudioManager.Instance.BgmStop(AudioManager.BGM_INDEX.MAX_NUM);
    }

    public void CallClose()
    {
        // Unity defers the actual destruction until after the current update, so the callback
        // below still runs.
        Destroy(gameObject);
        if (closeMethod != null)
        {
            closeMethod.Invoke();
        }
    }
}
