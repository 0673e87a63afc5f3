/*
 * Grants and displays win-count rewards in online mode. CheckReward walks the unlock table against
 * the player's win total in Scene_Online. For the first unclaimed entry whose requirement is met,
 * it unlocks that racket, sets the heading text and stores a claimed flag in PlayerPrefs.
 * ShowRewardDialog runs that check, builds a sample racket model and grows the dialog. CloseDialog
 * shrinks the dialog and, through the _CloseDialog coroutine, calls ShowRewardDialog again, so
 * several pending rewards are shown in turn until the check finds none left.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// オンラインモードの報酬マネージャー
/// </summary>
public class OnlineRewardManager : MonoBehaviour {

    /// <summary>
    /// Prefix of the PlayerPrefs keys that mark rewards as claimed; the loop position of the entry
    /// is appended to it, so each entry has its own key.
    /// </summary>
    private static string PREF_REWARD_GET = "PREF_REWARD_GET";

    // オンラインシーン
    [SerializeField]
    Scene_Online mSceneOnline;
    // 報酬を得ているか
    bool mGetRewardFlg;
    // 得られる報酬のｇエラーNO
    int mGetRewardEraserNo;
    // 報酬ダイアログ
    [SerializeField]
    GameObject mRewardDialog;
    // 報酬ダイアログ生成アンカー
    [SerializeField]
    Transform mEraserCreateAnchor;
    // 報酬の見出し
    [SerializeField]
    TextMesh mHeadingText;
    // 報酬消しゴムオブジェクト
    GameObject mRewardEraserObj;
    // 報酬時のエフェクトオブジェクト
    GameObject mEraserEffect;
    // 裏の黒ブロック
    [SerializeField]
    GameObject mBackBlock;
    // 消しゴムリストマネージャ
    [SerializeField]
    private RacketListManager racketListManager;
    // ダイアログの拡縮時間
    float DIALOG_SCALE_TIME = 0.2f;

    /// <summary>
    /// 報酬チェック
    /// </summary>
    /// <returns>報酬を得られる場合 ture：あり false：なし</returns>
    public bool CheckReward()
    {
        // The flag is cleared first so IsGetRewardFlg reports false when nothing qualifies; the
        // scan then claims only the first qualifying entry, so one call grants at most one reward.
        mGetRewardFlg = false;
        // The dictionary keys are copied to an array so the loop has a position; the claimed flag
        // is stored under that position i, while the unlock, the heading and the racket number use
        // the key value.
        var keys = new int[GameDataParams.RACKET_UNLOCK_NEED_NUM.Count];
        GameDataParams.RACKET_UNLOCK_NEED_NUM.Keys.CopyTo(keys, 0);
        for (int i = 0; i < keys.Length; i++)
        {
            if (IsAlreadyGetReward(i))
            {
                continue;
            }
            // Example: with 15 wins, an entry needing 10 qualifies and is claimed, while an entry
            // needing 20 is skipped and the scan goes on to the next key.
            if (mSceneOnline.myData.win >= GameDataParams.RACKET_UNLOCK_NEED_NUM[keys[i]])
            {
                mGetRewardFlg = true;
                mGetRewardEraserNo = keys[i];

                mHeadingText.text = GameDataParams.RACKET_UNLOCK_NEED_NUM[keys[i]].ToString() + "勝報酬!!";
                // The unlock and the claimed flag are both written here, before any dialog
                // appears, so the reward is kept even if the dialog is never shown.
                GameSaveData.SetUnlockRacket(keys[i], true);

                GetRewardFlg(i);

                Debug.Log("報酬獲得");
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 報酬チェック
    /// </summary>
    /// <returns>報酬を得られているか ture：可能 false：不可能</returns>
    public bool IsGetRewardFlg()
    {
        // Reflects only the outcome of the most recent CheckReward call.
        return mGetRewardFlg;
    }

    /// <summary>
    /// 報酬ダイアログ表示
    /// </summary>
    public void ShowRewardDialog()
    {
        // CheckReward both tests and claims, so each call here grants one reward and returns
        // without showing anything once none is left.
        if (!CheckReward())
        {
            return;
        }

        mRewardDialog.SetActive(true);

        // The shared CalcManager scratch vector is overwritten to start the dialog at 0.01 scale,
        // almost invisible, before it grows.
        CalcManager.mCalcVector3.x = CalcManager.mCalcVector3.y = 0.01f;
        CalcManager.mCalcVector3.z = 1f;
        mRewardDialog.transform.localScale = CalcManager.mCalcVector3;

        // A zero-time ScaleTo to the same small size pins the dialog there before the grow tween
        // further down is started.
        iTween.ScaleTo(mRewardDialog, iTween.Hash(
            iTween.PARAM_LIST.X, 0.01f,
            iTween.PARAM_LIST.Y, 0.01f,
            iTween.PARAM_LIST.TIME, 0f));

        // Only one sample model exists at a time; the model from an earlier reward is destroyed
        // before a new one is made under the anchor.
        if (mRewardEraserObj != null)
        {
            Destroy(mRewardEraserObj);
        }

        // 見本用消しゴムを生成
        mRewardEraserObj = racketListManager.InstantiateObj<GameObject>(mGetRewardEraserNo ,transform.position, Quaternion.identity, mEraserCreateAnchor.transform);
        mRewardEraserObj.transform.localScale = GameDataParams.GetRacketData(mGetRewardEraserNo).selectScale * 0.7f;
        mRewardEraserObj.transform.eulerAngles = GameDataParams.GetRacketData(mGetRewardEraserNo).eulerAngles;
        mRewardEraserObj.transform.localPosition = GameDataParams.GetRacketData(mGetRewardEraserNo).buttonOffset;
        // The button offset is spread by 1.6 in x and y and then flattened to z 0, so an offset of
        // (10, -5, 3) becomes (16, -8, 0).
        mRewardEraserObj.transform.SetLocalPositionX(mRewardEraserObj.transform.localPosition.x * 1.6f);
        mRewardEraserObj.transform.SetLocalPositionY(mRewardEraserObj.transform.localPosition.y * 1.6f);
        mRewardEraserObj.transform.SetLocalPositionZ(0);
        mRewardEraserObj.GetComponent<RacketScript>().ChangeColor(0);

        iTween.ScaleTo(mRewardDialog, iTween.Hash(
            iTween.PARAM_LIST.X, 1f,
            iTween.PARAM_LIST.Y, 1f,
            iTween.PARAM_LIST.TIME, DIALOG_SCALE_TIME,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuad));

        // The black back block appears together with the dialog and is hidden again in
        // CloseDialog.
        mBackBlock.SetActive(true);
    }

    /// <summary>
    /// 報酬を受け取ったダイアログを閉じる
    /// </summary>
    public void CloseDialog()
    {
        // The dialog shrinks over DIALOG_SCALE_TIME but stays active; _CloseDialog deactivates it
        // only after that time so the shrink remains visible.
        iTween.ScaleTo(mRewardDialog, iTween.Hash(
            iTween.PARAM_LIST.X, 0.01f,
            iTween.PARAM_LIST.Y, 0.01f,
            iTween.PARAM_LIST.TIME, DIALOG_SCALE_TIME,
            iTween.PARAM_LIST.EASE_TYPE, iTween.EaseType.easeOutQuad));

        mBackBlock.SetActive(false);

        if (mEraserEffect != null)
        {
            mEraserEffect.SetActive(false);
        }

        StartCoroutine(_CloseDialog());
    }

    public IEnumerator _CloseDialog()
    {
        // Waiting the same time as the shrink tween lets it finish first; ShowRewardDialog is then
        // tried again, so rewards reached together open one after another.
        yield return new WaitForSeconds(DIALOG_SCALE_TIME);
        mRewardDialog.SetActive(false);

        // 再度報酬ダイアログ確認
        ShowRewardDialog();
    }

    void OnDestroy()
    {
        // On destruction the dialog is returned to its small, inactive starting state through the
        // same scratch vector.
        CalcManager.mCalcVector3.x = CalcManager.mCalcVector3.y = 0.01f;
        CalcManager.mCalcVector3.z = 1f;
        mRewardDialog.transform.localScale = CalcManager.mCalcVector3;
        mRewardDialog.SetActive(false);
    }

    public static bool IsAlreadyGetReward(int _no)
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so an entry counts as claimed only after
        // GetRewardFlg has stored 1 for it.
        return PlayerPrefs.GetInt(PREF_REWARD_GET + _no) == 1;
    }

    void GetRewardFlg(int _no)
    {
        // Save writes the flag to disk at once, so a claim survives even if the app closes right
        // after the reward.
        PlayerPrefs.SetInt(PREF_REWARD_GET + _no, 1);
        PlayerPrefs.Save();
    }

    public static void DataReset()
    {
    }
}
