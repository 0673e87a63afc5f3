/*
 * Wraps a firework's particle systems. Init caches each system's main module so start color and
 * other settings can be changed by index. FadeOut makes Update shorten every live particle's
 * remaining lifetime each frame so sparks die early. Awake runs Init, and FireWorksList and
 * FireWorksManager call it again before editing modules.
 */
using UnityEngine;

public class FireWorksEffect : MonoBehaviour
{
    [SerializeField, Header("パーティクルリスト")]
    private ParticleSystem[] particleList;                  //リストになっているパーティクル一覧

    /// <summary>
    /// These are Unity module handles: setting a property through one changes its particle system
    /// itself, which is how SetColor takes effect.
    /// </summary>
    private ParticleSystem.MainModule[] data;               //パーティクルのメインモジュール
    private ParticleSystem.MinMaxGradient colorTemp;
    private ParticleSystem.Particle[] particles;

    private bool isFadeOut;
    private float fadeOutSpeed;
    // Use this for initialization

  

    void Awake()
    {
        Init();
    }

    // Update is called once per frame
    void Update()
    {
      // Once FadeOut is called, fading never turns off. Each live particle loses fadeOutSpeed ×
      // deltaTime of life on top of normal aging; at speed 2, a particle with 3 s left dies after
      // 1 s. The buffer is reallocated to the current count each frame.
      if(isFadeOut)
        {
            for(int i = 0; i < data.Length; i++)
            {
                particles = new ParticleSystem.Particle[particleList[i].particleCount];
              
                particleList[i].GetParticles(particles);

                for (int j = 0;j < particles.Length; j++)
                {
                    particles[j].remainingLifetime -= fadeOutSpeed * Time.deltaTime;
                }

                particleList[i].SetParticles(particles,particles.Length);
            }
        }
    }
    //リストの中をすべて回すことで、個々のパーティクルに処理を加える
    /// <summary>
    /// パーティクルのデータを格納する
    /// </summary>
    public void Init()
    {
        // One entry per particle system, so indexes in SetColor and GetColor follow particleList
        // order.
        data = new ParticleSystem.MainModule[particleList.Length];
        for (int i = 0; i < data.Length; i++)
        {
            data[i] = particleList[i].main;
        }
    }

    /// <summary>
    /// パーティクルのデータを取得する
    /// </summary>
    public ParticleSystem.MainModule[] GetData()
    {
        return data;
    }

    /// <summary>
    /// ゲームオブジェクトのリストを返す
    /// </summary>
    public ParticleSystem[] GetParticle()
    {
        return particleList;
    }

    /// <summary>
    /// パーティクルの数を返す
    /// </summary>
    public int GetParticleNum()
    {
        return particleList.Length;
    }

    /// <summary>
    /// 指定したパーティクルの色を変更する
    /// </summary>
    public void SetColor(int _index, Color _startColor)
    {
        data[_index].startColor = _startColor;
    }

    /// <summary>
    /// 指定したパーティクルの色を取得する
    /// </summary>
    public Color GetColor(int _index)
    {
    
        // Reads the single-color value of the start color.
        return data[_index].startColor.color;
    }

    /// <summary>
    /// 火花が残り続けないようにフェードアウトする

    /// </summary>
    /// <param name="_speed">フェードアウトのスピード</param> 
    public void FadeOut(float _speed)
    {
        isFadeOut = true;
        fadeOutSpeed = _speed;
    }
 
}
