/*
 * Shows a frames-per-second readout and a settable debug text, but only while the mDebugTool flag
 * is on. Update counts frames and, once half a second of real time has passed, divides the count
 * by the elapsed time and resets both.
 */
using UnityEngine;

public class DebugTool : SingletonCustom<DebugTool>
{

	// 何かの際に使用するフラグ
	public bool mDebugTool;

	private float mOldTime;
	private int mFrame;
	private const float INTERVAL = 0.5f;

	public tk2dTextMesh mFPS;
	public tk2dTextMesh mDebugText;

    // Use this for initialization
    new void Start ()
	{
        // The flag also deactivates this object and both text meshes, so when it is off Update
        // never runs.
        gameObject.SetActive (mDebugTool);
        mFPS.gameObject.SetActive(mDebugTool);
        mDebugText.gameObject.SetActive (mDebugTool);

        mOldTime = Time.realtimeSinceStartup;
    }
	
	// Update is called once per frame
	void Update ()
	{
        // 指定されていない時は何もしない
        if (!mDebugTool)
            return;

        mFrame++;
        // 前回のフレームからの時間差分
        float diffTime = Time.realtimeSinceStartup - mOldTime;
        // Example: 31 frames over 0.52 seconds shows about 59.6.
        if (diffTime >= INTERVAL)
        {
            // fps計算
            mFPS.text = "FPS : " + (mFrame / diffTime).ToString();
            // フレームカウントと、前回フレーム時間をリセット
            mOldTime = Time.realtimeSinceStartup;
            mFrame = 0;
        }
    }

    /// <summary>
    /// デバックテキスト更新用
    /// </summary>
    public void SetDebugText(string _text)
    {
        mDebugText.text = _text;
    }
}
