/*
 * Runs the online racket selection screen. Show slides the frames in, snapshots the current racket
 * and color, and lists every racket whose base color is unlocked, in
 * Scene_RacketSelect.racketOrder order. It then opens the page of twelve that holds the current
 * racket. The arrow handlers move between pages and ChangePage fills the slots; a slot tap runs
 * ChangeColor and then CreateSelectPen, which write the choice straight into sceneOnline.myData
 * and replay the stat gauge, super-shot and rarity star animations. ClickChange leaves for the
 * profile with those edits, while ClickReturn first puts the snapshot back; both refuse while
 * NiftyNetwork reports an access in progress.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// オンラインモードのラケット選択画面
/// </summary>
public class OnlineSelect : MonoBehaviour {

    /// <summary>
    /// 試合でプレイするプレイヤー
    /// </summary>
    enum PLAYER_TYPE : int
    {
        NONE = -1,
        PLAYER_1,
        PLAYER_2,
        PLAYER_3,
        PLAYER_4,
    }

    [SerializeField]
    private GameObject Frame;
    [SerializeField]
    private Scene_Online sceneOnline;
    [SerializeField]
    private OnlineSelectList[] onlineSelectList;
    /// <summary>
    /// Cache of preview models indexed by racket number; each is built once on first selection,
    /// reused afterwards, and only the selected one is kept active.
    /// </summary>
    private GameObject[] selectPenObj = new GameObject[GameDataParams.GetRacketNum()];
    /// <summary>
    /// Racket numbers whose base color is unlocked, in display order; a slot on page p at position
    /// j shows entry p * 12 + j.
    /// </summary>
    public List<int> openPenList;
    /// <summary>
    /// Snapshot of the racket and color taken in Show, which ClickReturn writes back to discard the
    /// selections made on this screen.
    /// </summary>
    private int workPen;
    private int workColor;
    /// <summary>
    /// Zero-based page index; it keeps its old value across Show calls if the current racket is not
    /// found in the list.
    /// </summary>
    private int page;
    private int pageMax;
    /// <summary>
    /// Selection marker; ChangePage hides it and shows it again only when the current racket is on
    /// the visible page.
    /// </summary>
    [SerializeField]                    MeshRenderer selectObjRenderer;
    [SerializeField]
    private GameObject textFrame;
    [SerializeField]
    private GameObject eraserFrame;
    [SerializeField]
    private GameObject selectFrame;
    [SerializeField]
    private GameObject buttonFrame;
    [SerializeField]
    private Transform selectRacketAnchor;
    [SerializeField]
    private RacketListManager racketListManager;
    [SerializeField, Header("ラケット名テキスト")]
    private TextMesh racketNameText;
    [SerializeField, Header("パワー")]  
    private ParamGauge powerGauge;
    [SerializeField, Header("コントロールゲージ")]
    private ParamGauge controlGauge;
    [SerializeField, Header("ゲージの溜まりやすさゲージ")]
    private ParamGauge chargeGauge;
    [SerializeField, Header("スーパーショット名切り替え")]
    private ParamSuperShot superShot;
    [SerializeField, Header("レア度")]
    private tk2dSprite[] rarity;
    /// <summary>
    /// Star positions captured lazily on the first CreateSelectPen; a zero vector means a position
    /// has not been recorded yet.
    /// </summary>
    Vector3[] rarityDefaultPos = new Vector3[5];

    /// <summary>
    /// Each gauge refills from zero over 0.3 seconds whenever a racket is selected.
    /// </summary>
    const float POWER_ANIM_TIME = 0.3f;
    const float CONTROL_ANIM_TIME = 0.3f;
    const float CHARGE_ANIM_TIME = 0.3f;
    const float RARITY_ANIM_TIME = 0.3f;
    /// <summary>
    /// Delay between stars; the third star (i = 2) starts at 0.16 s and ends at 0.46 s.
    /// </summary>
    const float RARITY_ANIM_INTERVAL = 0.08f;
    int nowAnimRarityNo;

    /// <summary>
    /// return押下時
    /// </summary>
    private void ClickReturn()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // アクセス中は押下無効
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }

        // Return discards this screen's choices by restoring the racket and color saved when Show
        // ran, then leaves for the profile.
        sceneOnline.myData.kindPen = workPen;
        sceneOnline.myData.penColor = workColor;
        sceneOnline.ToProfile(0.5f);
    }

    /// <summary>
    /// change押下時
    /// </summary>
    private void ClickChange()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // アクセス中は押下無効
        if (SingletonCustom<NiftyNetwork>.Instance.GetAccessFlg())
        {
            return;
        }

        // Change leaves without restoring anything, so the racket and color already written by
        // CreateSelectPen stay in myData.
        sceneOnline.ToProfile(0.5f);
    }

    /// <summary>
    /// 矢印→押下時
    /// </summary>
    private void ClickArrowRight()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Single steps wrap around: past the last page goes to page 0, and before page 0 goes to
        // the last page.
        page++;
        if (page > pageMax)
        {
            page = 0;
        }

        ChangePage();
    }

    /// <summary>
    /// 矢印→→押下時
    /// </summary>
    private void ClickArrowRight2()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // A double step that overshoots stops at the last page, unless it was already there, in
        // which case it wraps to 0; with pageMax 3, page 2 goes to 3 and page 3 goes to 0.
        int newPage = page;
        page += 2;
        if (page > pageMax)
        {
            if (newPage == pageMax)
            {
                page = 0;
            }
            else
            {
                page = pageMax;
            }
        }

        ChangePage();
    }

    /// <summary>
    /// 矢印←押下時
    /// </summary>
    private void ClickArrowLeft()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        page--;
        if (page < 0)
        {
            page = pageMax;
        }

        ChangePage();
    }

    /// <summary>
    /// 矢印←←押下時
    /// </summary>
    private void ClickArrowLeft2()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Mirror of the double right step: with pageMax 3, page 1 goes to 0 and page 0 wraps to 3.
        int newPage = page;
        page -= 2;
        if (page < 0)
        {
            if (newPage == 0)
            {
                page = pageMax;
            }
            else
            {
                page = 0;
            }
        }

        ChangePage();
    }

    /// <summary>
    /// ページの切替
    /// </summary>
    private void ChangePage()
    {
        // The marker is hidden first and re-shown inside the loop only if a visible slot holds the
        // current racket.
        selectObjRenderer.enabled = false;
        for (int j = 0; j < onlineSelectList.Length; j++)
        {
            onlineSelectList[j].gameObject.SetActive(false);
            // Example: on page 1, slot 3 shows list entry 1 * 12 + 3 = 15.
            int k = j + page * 12;
            // A slot whose entry lies past either the eraser table or the unlocked list stays
            // hidden, which leaves the trailing slots of the last page empty.
            if (OnlineEraserSetting.EraserTable.Length <= k)
            {
                continue;
            }

            if (openPenList.Count <= k)
            {
                continue;
            }

            onlineSelectList[j].gameObject.SetActive(true);
            onlineSelectList[j].SetRacket(openPenList[k]);
            // The marker keeps its own z and takes the slot's x and y.
            if (onlineSelectList[j].index == sceneOnline.myData.kindPen)
            {
                Debug.Log("index:" + k);
                selectObjRenderer.enabled = true;
                selectObjRenderer.transform.position = new Vector3(onlineSelectList[j].transform.position.x, onlineSelectList[j].transform.position.y, selectObjRenderer.transform.position.z);
            }
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void Show()
    {
        // Frames are placed off screen at once, and the slide-in starts after 0.5 seconds.
        Frame.SetActive(true);

        ShowInit();
        Invoke("ShowInvoke", 0.5f);

        // The previous state is remembered before the state switches to SELECT.
        sceneOnline.StateTypeBefore = sceneOnline.StateType;
        sceneOnline.StateType = Scene_Online.STATE_TYPE.SELECT;
        workPen = sceneOnline.myData.kindPen;
        workColor = sceneOnline.myData.penColor;

        openPenList = new List<int>();

        // Only rackets whose base color is unlocked are listed; the other colors are handled per
        // racket by ChangeColor.
        for (int j = 0; j < Scene_RacketSelect.racketOrder.Length; j++)
        {
            int no = Scene_RacketSelect.racketOrder[j];
            if (GameSaveData.IsUnlockRacket(no, GameSaveData.RACKET_COLOR_TYPE.COLOR_0))
            {
                openPenList.Add(no);
            }
        }
        // Integer division gives the last page index: 25 rackets give 24 / 12 = 2, so pages 0 to
        // 2, and an empty list also gives 0.
        pageMax = (openPenList.Count - 1) / 12;
        // The page is set to the one holding the current racket; position 13 gives page 1.
        for (int i = 0; i < openPenList.Count; i++)
        {
            if (openPenList[i] == sceneOnline.myData.kindPen)
            {
                page = i / 12;
            }
        }
        // The slots are filled before the preview is built, and CreateSelectPen then refreshes the
        // name, gauges and stars for the current racket.
        ChangePage();

        CreateSelectPen(sceneOnline.myData.kindPen);
    }

    private void ShowInit()
    {
        // Off-screen start offsets; Hide slides the frames back to the same offsets.
        textFrame.transform.localPosition = new Vector3(0, 400, textFrame.transform.localPosition.z);
        eraserFrame.transform.localPosition = new Vector3(0, 640, eraserFrame.transform.localPosition.z);
        selectFrame.transform.localPosition = new Vector3(0, -800, selectFrame.transform.localPosition.z);
        buttonFrame.transform.localPosition = new Vector3(0, -300, buttonFrame.transform.localPosition.z);
    }

    private void ShowInvoke()
    {
        // Each frame slides to local (0, 0) over 0.4 seconds.
        iTween.MoveTo(textFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(eraserFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(selectFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", 0, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// 非表示
    /// </summary>
    public void Hide(float time)
    {
        // The frames slide out over 0.4 seconds regardless of time; Frame is deactivated only
        // after time seconds, so IsActive stays true until then.
        iTween.MoveTo(textFrame, iTween.Hash("x", 0, "y", 400f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(eraserFrame, iTween.Hash("x", 0, "y", 640f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(selectFrame, iTween.Hash("x", 0, "y", -800f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.MoveTo(buttonFrame, iTween.Hash("x", 0, "y", -300f, "time", 0.4f, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        Invoke("HideInvoke", time);
    }

    private void HideInvoke()
    {
        Frame.SetActive(false);
    }


    /// <summary>
    /// リスト0番目押下
    /// </summary>
    private void ClickList0()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // ChangeColor must run before CreateSelectPen, because it compares the tapped racket with
        // kindPen while kindPen still holds the previous choice, and CreateSelectPen then
        // overwrites it.
        ChangeColor(onlineSelectList[0].GetIndex());
        CreateSelectPen(onlineSelectList[0].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[0].transform.position.x, onlineSelectList[0].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト1番目押下
    /// </summary>
    private void ClickList1()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[1].GetIndex());
        CreateSelectPen(onlineSelectList[1].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[1].transform.position.x, onlineSelectList[1].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト2番目押下
    /// </summary>
    private void ClickList2()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[2].GetIndex());
        CreateSelectPen(onlineSelectList[2].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[2].transform.position.x, onlineSelectList[2].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト3番目押下
    /// </summary>
    private void ClickList3()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[3].GetIndex());
        CreateSelectPen(onlineSelectList[3].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[3].transform.position.x, onlineSelectList[3].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト4番目押下
    /// </summary>
    private void ClickList4()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[4].GetIndex());
        CreateSelectPen(onlineSelectList[4].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[4].transform.position.x, onlineSelectList[4].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト5番目押下
    /// </summary>
    private void ClickList5()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[5].GetIndex());
        CreateSelectPen(onlineSelectList[5].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[5].transform.position.x, onlineSelectList[5].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト6番目押下
    /// </summary>
    private void ClickList6()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[6].GetIndex());
        CreateSelectPen(onlineSelectList[6].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[6].transform.position.x, onlineSelectList[6].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト7番目押下
    /// </summary>
    private void ClickList7()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[7].GetIndex());
        CreateSelectPen(onlineSelectList[7].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[7].transform.position.x, onlineSelectList[7].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト8番目押下
    /// </summary>
    private void ClickList8()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[8].GetIndex());
        CreateSelectPen(onlineSelectList[8].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[8].transform.position.x, onlineSelectList[8].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト9番目押下
    /// </summary>
    private void ClickList9()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[9].GetIndex());
        CreateSelectPen(onlineSelectList[9].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[9].transform.position.x, onlineSelectList[9].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト10番目押下
    /// </summary>
    private void ClickList10()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        ChangeColor(onlineSelectList[10].GetIndex());
        CreateSelectPen(onlineSelectList[10].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[10].transform.position.x, onlineSelectList[10].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// リスト11番目押下
    /// </summary>
    private void ClickList11()
    {
        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);

        // Slot 11 is the last of the twelve slots on a page; every slot handler follows the same
        // order of steps as slot 0.
        ChangeColor(onlineSelectList[11].GetIndex());
        CreateSelectPen(onlineSelectList[11].GetIndex());
        selectObjRenderer.transform.position = new Vector3(onlineSelectList[11].transform.position.x, onlineSelectList[11].transform.position.y, selectObjRenderer.transform.position.z);
    }

    /// <summary>
    /// 色の切り替え
    /// </summary>
    /// <param name="index"></param>
    private void ChangeColor(int index)
    {
        // When neither extra color is unlocked, color 0 is forced for any tap.
        if (!GameSaveData.IsUnlockRacket(index, GameSaveData.RACKET_COLOR_TYPE.COLOR_1) && !GameSaveData.IsUnlockRacket(index, GameSaveData.RACKET_COLOR_TYPE.COLOR_2))
        {
            sceneOnline.myData.penColor = 0;
            return;
        }
        // Tapping the racket already selected toggles its color: 0 becomes 1 if color 1 is
        // unlocked, otherwise it stays 0; 1 goes back to 0, and any other value is reset to 0.
        if (index == sceneOnline.myData.kindPen)
        {
            if (sceneOnline.myData.penColor == 0)
            {
                if (GameSaveData.IsUnlockRacket(index, GameSaveData.RACKET_COLOR_TYPE.COLOR_1))
                {
                    sceneOnline.myData.penColor = 1;
                }
            }
            else if (sceneOnline.myData.penColor == 1)
            {
                sceneOnline.myData.penColor = 0;
            }
            else
            {
                sceneOnline.myData.penColor = 0;
            }
        }
        else
        {
            // Choosing a different racket always starts at color 0; this method only ever assigns
            // 0 or 1.
            sceneOnline.myData.penColor = 0;
        }
    }

    /// <summary>
    /// 選択されているペン
    /// </summary>
    private void CreateSelectPen(int _no)
    {
        // The model is instantiated under the anchor only on first use; later selections of the
        // same racket just recolor and reactivate it.
        if (selectPenObj[_no] == null)
        {
            selectPenObj[_no] = racketListManager.InstantiateObj<GameObject>(_no, selectRacketAnchor.position, Quaternion.identity, selectRacketAnchor);
            selectPenObj[_no].transform.localScale = GameDataParams.GetRacketData(_no).selectScale * 0.6f;
            selectPenObj[_no].transform.eulerAngles = GameDataParams.GetRacketData(_no).eulerAngles;
            selectPenObj[_no].transform.localPosition = GameDataParams.GetRacketData(_no).buttonOffset;
            // The offset is spread by 2.2 and flattened to z 0, and it is pulled in by a further
            // 0.7 when it lands above the anchor: (5, 10, z) becomes (11, 22, 0) and then (7.7,
            // 15.4, 0).
            selectPenObj[_no].transform.SetLocalPositionX(selectPenObj[_no].transform.localPosition.x * 2.2f);
            selectPenObj[_no].transform.SetLocalPositionY(selectPenObj[_no].transform.localPosition.y * 2.2f);
            selectPenObj[_no].transform.SetLocalPositionZ(0);
            if (selectPenObj[_no].transform.localPosition.y > 0)
            {
                selectPenObj[_no].transform.SetLocalPositionX(selectPenObj[_no].transform.localPosition.x * 0.7f);
                selectPenObj[_no].transform.SetLocalPositionY(selectPenObj[_no].transform.localPosition.y * 0.7f);
            }
        }
        selectPenObj[_no].GetComponent<RacketScript>().ChangeColor(sceneOnline.myData.penColor);
        // Every cached model except the chosen one is deactivated, so one preview shows at a time.
        for (int i = 0; i < selectPenObj.Length; i++)
        {
            if (selectPenObj[i] != null)
            {
                selectPenObj[i].SetActive(i == _no);
            }
        }
        // The selection is written straight into myData here, which is what ClickChange keeps and
        // ClickReturn overwrites.
        sceneOnline.myData.kindPen = _no;

        racketNameText.text = GameDataParams.GetRacketData(_no).name;

        // The stat arrays are indexed by color, so the gauges show the values for the color that
        // ChangeColor just set.
        AnimationPower(GameDataParams.GetRacketData(_no).power[sceneOnline.myData.penColor]);
        AnimationControl(GameDataParams.GetRacketData(_no).control[sceneOnline.myData.penColor]);
        AnimationCharge(GameDataParams.GetRacketData(_no).charge[sceneOnline.myData.penColor]);

        SetSuperShotType(GameDataParams.GetRacketData(_no).superShotType);

        // The star positions must be recorded before AnimationRarity resets the stars to them.
        for (int i = 0; i < rarity.Length; i++)
        {
            if (rarityDefaultPos[i] == new Vector3(0, 0, 0))
            {
                rarityDefaultPos[i] = rarity[i].transform.localPosition;
            }
        }
        AnimationRarity((int)GameDataParams.GetRacketData(_no).rarity);
    }

    /// <summary>
    /// パワーのアニメーション
    /// </summary>
    /// <param name="_power"></param>
    private void AnimationPower(float _power)
    {
        // 行っているパワーのアニメーションをストップ
        iTween.Stop(powerGauge.gameObject);

        // ValueTo runs a number from 0 to the stat with ease-out and passes each step to the
        // gauge's SetData, so the gauge refills from empty every time.
        iTween.ValueTo(powerGauge.gameObject, iTween.Hash("from", 0, "to", _power, "time", POWER_ANIM_TIME, "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", (System.Action<object>)((value) =>
             {
                 powerGauge.SetData((float)value);
             })));
    }

    /// <summary>
    /// コントロールのアニメーション
    /// </summary>
    /// <param name="_control"></param>
    private void AnimationControl(float _control)
    {
        // 行っているコントロールのアニメーションをストップ
        iTween.Stop(controlGauge.gameObject);

        // Same refill as the power gauge, for the control stat.
        iTween.ValueTo(controlGauge.gameObject, iTween.Hash("from", 0, "to", _control, "time", CONTROL_ANIM_TIME, "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", (System.Action<object>)((value) =>
            {
                controlGauge.SetData((float)value);
            })));
    }

    /// <summary>
    /// チャージのアニメーション
    /// </summary>
    /// <param name="_charge"></param>
    private void AnimationCharge(float _charge)
    {
        // 行っているチャージのアニメーションをストップ
        iTween.Stop(chargeGauge.gameObject);

        // Same refill as the power gauge, for the charge stat.
        iTween.ValueTo(chargeGauge.gameObject, iTween.Hash("from", 0, "to", _charge, "time", CHARGE_ANIM_TIME, "easetype", iTween.EaseType.easeOutQuad,
            "onupdate", (System.Action<object>)((value) =>
            {
                chargeGauge.SetData((float)value);
            })));
    }

    /// <summary>
    /// スーパーショットのタイプによってスーパーショットの名前を設定
    /// </summary>
    /// <param name="_type"></param>
    private void SetSuperShotType(GameDataParams.SuperShotType _type)
    {
        superShot.SetType(_type);  
    }

    /// <summary>
    /// レア度を星の数でアニメーション
    /// </summary>
    /// <param name="_rarity"></param>
    private void AnimationRarity(int _rarity)
    {
        // 行っているレア度アニメーションをストップ
        iTween.Stop(this.gameObject);

        // リセット
        for (int i = 0; i < rarity.Length; i++)
        {
            // Every star is reset to transparent, its recorded position, inactive and double
            // scale, so a new selection replays the animation from the start even if the previous
            // one was midway.
            rarity[i].color = new Color(1, 1, 1, 0);
            rarity[i].transform.localPosition = rarityDefaultPos[i];
            rarity[i].gameObject.SetActive(false);
            rarity[i].transform.localScale = new Vector3(2, 2, 1);
        }

        nowAnimRarityNo = 0;

        // One star more than the rarity value is shown: rarity 0 shows one star and rarity 2 shows
        // three.
        for (int i = 0; i < _rarity + 1; i++)
        {
            rarity[i].gameObject.SetActive(true);
            // The fade uses a method name as its update target, so iTween calls SetRarityAlpha0, 1
            // or 2 on this object with each value; these tweens live on this object, which is why
            // the stop above uses this.gameObject.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 1.0f, "delay", RARITY_ANIM_INTERVAL * i, "time", RARITY_ANIM_TIME, "easetype", iTween.EaseType.linear,
                "onupdate", "SetRarityAlpha" + i));

            // Each star shrinks from the reset scale of 2 to 1 over the same delay and time as its
            // fade.
            iTween.ScaleTo(rarity[i].gameObject, iTween.Hash("x", 1.0f, "y", 1.0f, "delay", RARITY_ANIM_INTERVAL * i, "time", RARITY_ANIM_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        }
    }

    private void SetRarityAlpha0(float _value)
    {
        // Receives the tweened alpha by name; the star stays white and only its transparency
        // changes.
        rarity[0].color = new Color(1, 1, 1, _value);
    }

    private void SetRarityAlpha1(float _value)
    {
        rarity[1].color = new Color(1, 1, 1, _value);
    }

    private void SetRarityAlpha2(float _value)
    {
        rarity[2].color = new Color(1, 1, 1, _value);
    }

    public void ClickAbilityHelpButton()
    {
        // The tap is ignored during a scene fade; otherwise it only plays the button sound.
        if (SingletonCustom<SceneManager>.Instance.GetFadeFlg())
        {
            return;
        }

        // SE 鳴らす
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
    }

    public bool IsActive()
    {
        // Reports the root frame, which stays active while the slide-out plays until HideInvoke
        // runs.
        return Frame.activeSelf;
    }
}
