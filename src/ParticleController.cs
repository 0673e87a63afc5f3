/*
 * Runs a particle effect of the productions. While IsSimulateActive is on, the effect is stepped
 * here each frame on unscaled time, so it keeps going while the game clock is slowed or stopped.
 * Reset puts it back to its start and turns the stepping off.
 */
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    ParticleSystem particle;

    //経過時間（自前で進める時）
    float simulateTime;

    //自前で進めるか
    public bool IsSimulateActive { get; set; }

    public ParticleSystem Particle
    {
        get
        {
            if (particle == null)
            {
                particle = GetComponent<ParticleSystem>();
            }
            return particle;
        }
    }

    public ParticleSystem.MainModule Main
    {
        get { return Particle.main; }
    }

    //最初の状態に戻す
    public void Reset()
    {
        IsSimulateActive = false;
        simulateTime = 0f;
        Particle.Stop();
        Particle.Clear();
        Particle.Simulate(0f, true, true);
    }

    void Update()
    {
        if (!IsSimulateActive)
        {
            return;
        }
        simulateTime += Time.unscaledDeltaTime;
        Particle.Simulate(simulateTime, true, true);
    }
}
