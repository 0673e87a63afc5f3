/*
 * Spawns random fireworks over the area of this object's BoxCollider2D while playing. Each spawn
 * clones one enabled template from the FireWorksList, parents it under fireWorksCreate, randomizes
 * its start lifetime and colors, and plays launch and burst sounds. Spawns are spaced by a timer
 * derived from createRate, and createTime limits spawning unless looping. Clones are tracked in
 * createEffectList so FadeOut and Clear can reach them; Clear also runs when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireWorksManager : MonoBehaviour
{
    [SerializeField, Header("再生")]
    private bool isPlay;              //再生するか

    [SerializeField, Header("ループ")]
    private bool isLoop;              //ループするか

    [SerializeField, Header("花火リスト")]
    private FireWorksList fireWorksList;       //花火リスト

    [SerializeField, Header("生成先")]
    private GameObject fireWorksCreate;

    [SerializeField, Header("花火の生成する時間")]
    public float createTime = 1;

    [SerializeField, Header("花火の生成頻度")]
    public float createRate = 1;

    /// <summary>
    /// Entries become null once Unity destroys their objects; Update prunes them.
    /// </summary>
    private List<FireWorksEffect> createEffectList = new List<FireWorksEffect>();
    [SerializeField, Header("花火が爆発するまでの時間")]
    public float ExplosionRangeMin = 0.8f;
    public float ExplosionRangeMax = 1.2f;

    [SerializeField, Header("赤色の範囲"),Range(0f,1f)]
    public float redColorMin = 0.5f;
    [SerializeField, Range(0f, 1f)]
    public float redColorMax = 1f;

    [SerializeField, Header("緑色の範囲"), Range(0f, 1f)]
    public float greenColorMin = 0.5f;
    [SerializeField, Range(0f, 1f)]
    public float greenColorMax = 1f;

    [SerializeField, Header("青色の範囲"), Range(0f, 1f)]
    public float blueColorMin = 0.5f;
    [SerializeField, Range(0f, 1f)]
    public float blueColorMax = 1f;

    [SerializeField, Header("BoxColliderで花火の出現範囲を指定できます")]
    public string hint = string.Empty;

    private float height;
    private float width;
    private float nowTime;
    private ParticleSystem.MainModule effectData;
    private Quaternion rotate;
    private Color startColor;
    private int createFirworksType;                     //生成するエフェクトのタイプ

    /// <summary>
    /// One flag per firework type, all true after Start; only types whose flag is true are spawned.
    /// </summary>
    private bool[] isCreateEffective;               //指定したインデックスの

    public bool IsPlay
    {
        get
        {
            return isPlay;
        }
        set
        {


            // Switching play on from off forgets earlier clones without destroying them.
            if (!isPlay && value)
            {
                createEffectList.Clear();
            }

            isPlay = value;
        }
    }

    public bool IsLoop
    {
        get
        {
            return isLoop;
        }
        set
        {
            isLoop = value;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Interval is 1 / (createRate × 0.1) = 10 / createRate s, so 10 s at rate 1 or 5 s at rate
        // 2. nowTime starts equal to it, so the first spawn comes on the next playing frame after
        // deltaTime pushes it past.
        nowTime = 1 / (createRate * 0.1f);

        isCreateEffective = new bool[fireWorksList.FireworksTypeNum];

        for(int i = 0; i < isCreateEffective.Length;i++)
        {
            isCreateEffective[i] = true;
        }
    }

    void OnDisable()
    {
        Clear();
    }
    // Update is called once per frame
    void Update()
    {
        if (!isPlay) return;

        // createTime counts down even when looping. Without looping, once it reaches 0 the method
        // returns here, which also skips the pruning at the end.
        createTime -= Time.deltaTime;

        //ループしないとき、createTimeが0以下になったら実行しない
        if (!isLoop && createTime <= 0) return;

        // Spawn area: x within half the collider width either side of this transform, y from the
        // transform up to the full collider height.
        width = GetComponent<BoxCollider2D>().size.x / 2;
        height = GetComponent<BoxCollider2D>().size.y;

        if (nowTime > 1 / (createRate * 0.1f))
        {
            do
            {
                // Integer Random.Range excludes the maximum, so types run 0 to FireworksTypeNum -
                // 1. Drawing repeats until an enabled type comes up.
                createFirworksType = Random.Range(0, fireWorksList.FireworksTypeNum);
               
            }
            while (!isCreateEffective[createFirworksType]);

            //花火のオブジェクトを生成
            createEffectList.Add(Instantiate(fireWorksList.GetFireworks(createFirworksType).gameObject,
        transform.position + new Vector3(Random.Range(-width, width), Random.Range(0, height), 0),
        new Quaternion()).GetComponent<FireWorksEffect>());

            // Init on the clone makes GetData return its own modules, so the edits below change
            // only this firework.
            createEffectList[createEffectList.Count - 1].Init();
    
            createEffectList[createEffectList.Count - 1].transform.parent = fireWorksCreate.transform;

            // On system 0, the start lifetime multiplier is scaled by a factor from
            // ExplosionRangeMin to ExplosionRangeMax, so 1 becomes 0.8 to 1.2 by default.
            effectData = createEffectList[createEffectList.Count - 1].GetData()[0];

            //花火が子供を作り出すまでの時間をランダムで変更
            effectData.startLifetimeMultiplier *= Random.Range(ExplosionRangeMin, ExplosionRangeMax);

            startColor = new Color(Random.Range(redColorMin, redColorMax), Random.Range(greenColorMin, greenColorMax), Random.Range(blueColorMin, blueColorMax), 1);

            for (int i = 0; i < createEffectList[createEffectList.Count - 1].GetParticleNum(); i++)
            {
                // Later systems draw a new random color unless the template's start color is pure
                // white (r, g and b all 1). A white system keeps the previous color, so a white
                // system at index 1 shares system 0's color.
                if (i != 0)
                {
                    if (createEffectList[createEffectList.Count - 1].GetColor(i).r != 1)
                    {
                        startColor = new Color(Random.Range(redColorMin, redColorMax), Random.Range(greenColorMin, greenColorMax), Random.Range(blueColorMin, blueColorMax), 1);
                    }
                    else if (createEffectList[createEffectList.Count - 1].GetColor(i).g != 1)
                    {
                        startColor = new Color(Random.Range(redColorMin, redColorMax), Random.Range(greenColorMin, greenColorMax), Random.Range(blueColorMin, blueColorMax), 1);
                    }
                    else if (createEffectList[createEffectList.Count - 1].GetColor(i).b != 1)
                    {
                        startColor = new Color(Random.Range(redColorMin, redColorMax), Random.Range(greenColorMin, greenColorMax), Random.Range(blueColorMin, blueColorMax), 1);
                    }
                }
                //値をランダムで色を変更する
                createEffectList[createEffectList.Count - 1].SetColor(i, startColor);
            }

            createEffectList[createEffectList.Count - 1].gameObject.SetActive(true);
          
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.FIREWORKS_SHOOT_UP, false, 0f, 0.25f, 1f, 0f);
            // The burst sound's last argument is the scaled lifetime multiplier, where the launch
            // sound passes 0.
            SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.FIREWORKS_EXPLO, false, 0, 0.9f, 1.0f, effectData.startLifetimeMultiplier);

            nowTime = 0;
        }

        nowTime += Time.deltaTime;

        // Counting down keeps RemoveAt from shifting unchecked entries. Destroyed clones compare
        // equal to null through Unity's == overload.
        for(int i = createEffectList.Count - 1; i >= 0; i--)
        {
            if(createEffectList[i] == null)
            {
                createEffectList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// 火花が残り続けないようにフェードアウトする

    /// </summary>
    /// <param name="_speed">フェードアウトのスピード</param> 
    public void FadeOut(float _speed)
    {
        // Only live clones are told to fade; they stay in the list.
        for (int i = createEffectList.Count - 1; i >= 0; i--)
        {
            if (createEffectList[i] != null)
            {
                createEffectList[i].FadeOut(_speed);
            }
        }
    }
    
    /// <summary>
    /// Clearとは花火の爆発を瞬時に焼き付け、消滅させる。
    /// </summary>
    public void Clear()
    {
        
        // Destroys every live clone and empties the list, null entries included.
        for (int i = createEffectList.Count - 1; i >= 0; i--)
        {
            if (createEffectList[i] != null)
            {
                Destroy(createEffectList[i].gameObject);
            }
            createEffectList.RemoveAt(i);
        }
    }

    /// <summary>
    /// 花火ギミックの種類
    /// </summary>
    public int FireworksTypeNum
    {
        get
        {
            return fireWorksList.FireworksTypeNum;
        }
    }
    public void SetIsCreateEffective(bool _effective, int _index)
    {
        // After logging a failed range check, the index is clamped: with 3 types, index 5 sets
        // slot 2 and -1 sets slot 0. The array is built in Start, so calls must come after it.
        if(!CalcManager.CheckRange(_index, 0, isCreateEffective.Length - 1))
        { 
            Debug.Log("index is out of range : " + _index);
        }
        isCreateEffective[Mathf.Max(Mathf.Min(_index, isCreateEffective.Length - 1), 0)] = _effective;
    }
    }
