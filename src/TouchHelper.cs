/*
 * Splits the screen into a bottom half and a top half for two-player touch input, and detects
 * short taps in each half. Each query reads touch state by index from TouchManager and picks the
 * half by comparing the y position with half of mTk2dCamera.nativeResolutionHeight. In single-play
 * modes the half is ignored and any touch counts. Update runs a timer for each index that turns a
 * press released within TAP_CHECK_TIME into a tap flag, and CheckTap consumes that flag once. All
 * checks and the timers stop while the game-level pause flag is set.
 */
using UnityEngine;

public class TouchHelper : SingletonCustom<TouchHelper>
{
    public enum TouchType
    {
        BOTTOM = 0,
        TOP,
    }

    /// <summary>
    /// 全画面のサイズを記録しておく（UIパネルとの影響がでる問題回避）
    /// </summary>
    private Vector2 screenSize;
    /// <summary>
    /// Sets how many touch indexes the checks scan and the size of the tap arrays; only indexes 0
    /// and 1 match a TouchType value.
    /// </summary>
    private readonly int TOUCH_MAX = 4;
    /// <summary>
    /// In seconds: a press must be released within this time to count as a tap, and an unread tap
    /// flag expires after the same time.
    /// </summary>
    private readonly float TAP_CHECK_TIME = 0.2f;
    /// <summary>
    /// A timer for each index, used both for the press duration and for the lifetime of a pending
    /// tap flag.
    /// </summary>
    private float[] arrayPrevTouchTime;
    private bool[] arrayStartTap;
    private bool[] arrayIsTap;

    private void Awake()
    {
        screenSize = new Vector2(Screen.width, Screen.height);

        arrayPrevTouchTime = new float[TOUCH_MAX];
        arrayIsTap = new bool[TOUCH_MAX];
        arrayStartTap = new bool[TOUCH_MAX];

        // The timer starts at TAP_CHECK_TIME, but it is only read after a touch down resets it to
        // 0.
        for (int i = 0; i < arrayPrevTouchTime.Length; i++)
        {
            arrayPrevTouchTime[i] = TAP_CHECK_TIME;
            arrayIsTap[i] = false;
            arrayStartTap[i] = false;
        }
    }

    /// <summary>
    /// タップ開始時間を計測して、タップを検出
    /// </summary>
    private void Update()
    {
        // Returning early freezes every timer, so a pending press or tap flag resumes from where
        // it was once the pause ends.
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return;
        }

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            if (arrayStartTap[i] == true)
            {
                // Time is added before the check, so the release is first tested on the frame
                // after the press. With 0.2, a press released after 0.15 s becomes a tap; a press
                // still held at 0.2 s is cancelled and needs a new touch down.
                arrayPrevTouchTime[i] += Time.deltaTime;

                if (arrayPrevTouchTime[i] < TAP_CHECK_TIME)
                {
                    if (CheckTouchUp((TouchType)i) == true)
                    {
                        arrayIsTap[i] = true;
                        arrayStartTap[i] = false;
                        arrayPrevTouchTime[i] = 0.0f;
                    }
                }
                else
                {
                    arrayIsTap[i] = false;
                    arrayStartTap[i] = false;
                    arrayPrevTouchTime[i] = 0.0f;
                }
            }
            else
            {
                // An unread tap flag stays set only until the timer, reset to 0 at the release,
                // reaches TAP_CHECK_TIME again. For example, a release at 0.15 s keeps the flag
                // until about 0.35 s after the press.
                if (arrayIsTap[i] == true)
                {
                    arrayPrevTouchTime[i] += Time.deltaTime;

                    if (arrayPrevTouchTime[i] >= TAP_CHECK_TIME)
                    {
                        arrayIsTap[i] = false;
                        arrayPrevTouchTime[i] = 0.0f;
                    }
                }

                // A new press starts timing only when CAC.TM.GetHitObj(0) reports no collider, so
                // touches that hit an object never become taps; it also clears any unread tap flag
                // for that index.
                if (CheckTouchDown((TouchType)i) == true)
                {
                    if (CAC.TM.GetHitObj(0).collider == null)
                    {
                        arrayIsTap[i] = false;
                        arrayStartTap[i] = true;
                        arrayPrevTouchTime[i] = 0.0f;
                    }
                }
            }
        }
    }


    /// <summary>
    /// タッチ入力がされているかを判定
    /// </summary>
    /// <returns>タッチ状態か</returns>
    public bool IsTouchInput()
    {
        bool isTouchInput = (Input.touches.Length > 0) ? true : false;
        return isTouchInput;
    }

    /// <summary>
    /// タッチしてる回数を返す
    /// </summary>
    /// <returns>タッチ回数</returns>
    public int GetTouchCount()
    {
        int count = Input.touches.Length;
        return count;
    }

    /// <summary>
    /// タッチした座標を取得する
    /// </summary>
    /// <returns>指定領域をタッチされた座標</returns>
    public Vector3 GetTouchPos(TouchType _type)
    {
        // The loop runs over Input.touches, but the half is decided from TouchManager's position
        // for the same index, and the value returned is the raw Input.touches position. In single
        // play the first touch is returned whatever its half.
        for (int i = 0; i < GetTouchCount(); i++)
        {
            if (IsSinglePlay())
            {
                return Input.touches[i].position;
            }

            switch (_type)
            {
                case TouchType.BOTTOM:
                    if (SingletonCustom<TouchManager>.Instance.TouchFlg(i))
                    {
                        // For example, with a native height of 960, y 479 belongs to BOTTOM and y
                        // 480 to TOP, because the bottom test is strict and the top test uses >=.
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i).y < SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return Input.touches[i].position;
                        }
                    }
                    break;
                case TouchType.TOP:
                    if (SingletonCustom<TouchManager>.Instance.TouchFlg(i))
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX,i).y >= SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return Input.touches[i].position;
                        }
                    }
                    break;
            }
        }

        // Vector3.zero also stands for no matching touch, so it cannot be told apart from a real
        // touch at the origin.
        return Vector3.zero;
    }


    /// <summary>
    /// 指定領域をタッチしてるのを検知する
    /// </summary>
    /// <param name="_type">一部分だけの領域にする場合 : 上or下</param>
    /// <returns>タッチしたかを返す</returns>
    public bool CheckTouchDown(TouchType _type)
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return false;
        }

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            // In single play, the first index with a touch down returns true regardless of _type.
            if (IsSinglePlay() && SingletonCustom<TouchManager>.Instance.CheckTouchDown(i))
            {
                return true;
            }

            switch (_type)
            {
                case TouchType.BOTTOM:
                    if (SingletonCustom<TouchManager>.Instance.CheckTouchDown(i))
                    {
                        // Uses the DOWN position; CheckTouchUp uses the UP position, and
                        // CheckTouch and CheckTouchNum use the MAX one.
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.DOWN , i).y < SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
                case TouchType.TOP:
                    if(SingletonCustom<TouchManager>.Instance.CheckTouchDown(i))
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.DOWN, i).y >= SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// 指定領域をタッチし終わったかを検知する
    /// </summary>
    /// <param name="_type">一部分だけの領域にする場合 : 上or下</param>
    /// <returns>終わったかを返す</returns>
    public bool CheckTouchUp(TouchType _type)
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return false;
        }

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            if (IsSinglePlay() && SingletonCustom<TouchManager>.Instance.CheckTouchUp(i))
            {
                return true;
            }

            switch (_type)
            {
                case TouchType.BOTTOM:
                    if (SingletonCustom<TouchManager>.Instance.CheckTouchUp(i))
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.UP, i).y < SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
                case TouchType.TOP:
                    if(SingletonCustom<TouchManager>.Instance.CheckTouchUp(i))
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.UP, i).y >= SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定領域をタッチしてるかを判定する
    /// </summary>
    /// <param name="_type">一部分だけの領域にする場合 : 上or下</param>
    /// <returns>指定領域内に指が入ってるか</returns>
    public bool CheckTouch(TouchType _type)
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return false;
        }

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            // True if any of the first TOUCH_MAX indexes is held in the requested half, or held
            // anywhere in single play.
            if (IsSinglePlay() && SingletonCustom<TouchManager>.Instance.TouchFlg(i) == true)
            {
                return true;
            }

            switch (_type)
            {
                case TouchType.BOTTOM:
                    if (SingletonCustom<TouchManager>.Instance.TouchFlg(i) == true)
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i).y < SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
                case TouchType.TOP:
                    if (SingletonCustom<TouchManager>.Instance.TouchFlg(i) == true)
                    {
                        if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i).y >= SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                        {
                            return true;
                        }
                    }
                    break;
            }
        }
        return false;
    }

    /// <summary>
    /// 指定領域をタッチしてる数を取得できる
    /// </summary>
    /// <param name="_type">一部分だけの領域にする場合 : 上or下</param>
    /// <returns>押してる数</returns>
    public int CheckTouchNum(TouchType _type)
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return 0;
        }

        int num = 0;

        for (int i = 0; i < TOUCH_MAX; i++)
        {
            // Indexes that are not held are skipped before the mode check. In single play every
            // held index counts, so two fingers in the top half give 2 for either _type.
            if (SingletonCustom<TouchManager>.Instance.TouchFlg(i) == false)
            {
                continue;
            }

            if (IsSinglePlay())
            {
                num++;
                continue;
            }

            switch (_type)
            {
                case TouchType.BOTTOM:
                    if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i).y < SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                    {
                        num++;
                    }
                    break;
                case TouchType.TOP:
                    if (SingletonCustom<TouchManager>.Instance.GetTouchPos(TouchManager.TOUCH_TYPE.MAX, i).y >= SingletonCustom<TouchManager>.Instance.mTk2dCamera.nativeResolutionHeight * 0.5f)
                    {
                        num++;
                    }
                    break;
            }
        }
        return num;
    }

    /// <summary>
    /// 部分領域だけ、タップしたかどうかを判定（短い時間にTAP_CHECK_TIMEでチェック）
    /// </summary>
    /// <param name="_type">一部分だけの領域にする場合 : 上or下</param>
    /// <returns>タップしたかを返す</returns>
    public bool CheckTap(TouchType _type)
    {
        if (StateBaseClass.CheckPauseFlg(StateBaseClass.PAUSE_LEVEL.GAME))
        {
            return false;
        }

        // Reading a tap clears it, so a second call in the same frame returns false.
        if (arrayIsTap[(int)_type] == true)
        {
            arrayIsTap[(int)_type] = false;
            return true;
        }
        else
        {
            return false;
        }
    }



    /// <summary>
    /// シングルタッチモード用
    /// </summary>
    /// <returns>画面全体を一人で操作するモードか</returns>
    private bool IsSinglePlay()
    {
        // MULTI counts as single play only with at least one CPU; with no CPU it keeps the
        // two-half split. Each of the other listed modes uses the whole screen.
        return GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.SINGLE) ||
               GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.CHALLENGE) ||
               GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.NETWORK) ||
               GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TOURNAMENT) ||
               GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.TUTORIAL) ||
               GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MINI_GAME) ||
               (GameSaveData.CheckSelectMainGameMode(GameSaveData.MainGameMode.MULTI) && GameSaveData.GetCpuNum() > 0);
    }
}
