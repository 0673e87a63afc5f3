/*
 * Runs a monthly login-bonus calendar. On start it requests the server clock. If the player has
 * not been credited today and fewer than 25 bonuses were given this month, it credits the next
 * entry of a 25-cell point table and shows the calendar. The last login day, month, year and count
 * persist in PlayerPrefs, and a change of month or year resets them. A 2 s coroutine, then iTween
 * end callbacks and Invoke delays, animate the new check mark and then show a points dialog whose
 * video ad option credits the points again. callBackEndProcess reports the end of the flow.
 */
using UnityEngine;
using System.Collections;
using System;

public class RoginBonus : MonoBehaviour {
  [SerializeField]
  private GameObject listDialog;
  [SerializeField]
  private GameObject dialogBack;
  [SerializeField]
  private tk2dSprite monthSprite;
  [SerializeField]
  private Transform cellBaseAnchor;
  [SerializeField]
  private Transform cellParentObj;
  [SerializeField]
  private ParticleSystem checkEffect;
  [SerializeField]
  private GameObject getPointDialog;
  [SerializeField]
  private GameObject getPointFade;
  [SerializeField]
  private GameObject videoAdButton;
  [SerializeField]
  private GameObject videoAdInfoText;
  [SerializeField]
  private GameObject videoAdInfoExText;
  [SerializeField]
  private TextMesh getPointText;
  [SerializeField]
  private GameObject getPointInfo;
  [SerializeField]
  private GameObject getPointCloseBtn;
  [SerializeField]
  private GameObject lockCloseFade;

  /// <summary>
  /// Spacing between cells of the five-column grid, in local units. POINT_OFFSET lowers every cell
  /// by a further 8.
  /// </summary>
  private const float CELL_INTERVAL = 112;
  private const int CELL_MAX_NUM = 25;
  private const float POINT_OFFSET = 8;
  private TextMesh[] cellText;
  private tk2dSprite[] checkSprite;
  /// <summary>
  /// Points for each login of the month in order: the nth login credits entry n-1, so the first
  /// gives 500 and the 25th gives 3000.
  /// </summary>
  private int[] bonusPointList = new int[]{
    500, 100, 100, 100, 500,
    100, 300, 100, 100, 1000,
    100, 100, 300, 100, 1500,
    100, 100, 100, 300, 2000,
    100, 100, 100, 100, 3000
  };
  private const string DEFINE_ROGIN_BONUS_DAY   = "DEFINE_ROGIN_BONUS_DAY";
  private const string DEFINE_ROGIN_BONUS_MONTH = "DEFINE_ROGIN_BONUS_MONTH";
  private const string DEFINE_ROGIN_BONUS_YEAR  = "DEFINE_ROGIN_BONUS_YEAR";
  private const string DEFINE_ROGIN_COUNT       = "DEFINE_ROGIN_COUNT";
  /// <summary>
  /// Invoked when the flow ends without a calendar (offline, failed clock request, already credited
  /// or month full) or after the calendar closes.
  /// </summary>
  private System.Action callBackEndProcess;
  private System.Action callBackOpenDialog;
  private bool isCanClose;
  /// <summary>
  /// Points credited by today's login, kept for the dialog text and for the second credit after a
  /// video ad.
  /// </summary>
  private int saveGetPoint;
  private bool isWatchedVideoAd;
  private bool isCanCloseGetPointDialog;
  private Coroutine checkMarkCoroutine;
  /// <summary>
  /// Cell whose check-mark reveal is waiting in the coroutine, or -1. It lets OnEnable restart the
  /// reveal if the object was disabled during the delay.
  /// </summary>
  private int pendingCheckMarkNo = -1;

  /// <summary>
  /// Everything starts hidden, and lockCloseFade stays on until DelayBonusGetDialog turns it off.
  /// Without a network the flow ends at once; otherwise CallbackTime continues it.
  /// </summary>
  void Start () {
    listDialog.transform.SetLocalScale( 0, 0, 1 ); // x,y,z
    dialogBack.SetActive(false);
    cellText = new TextMesh[CELL_MAX_NUM];
    checkSprite = new tk2dSprite[CELL_MAX_NUM];

    getPointDialog.SetActive(false);
    getPointFade.SetActive(false);
    getPointDialog.transform.SetLocalScale(0f,0f,1f);
    lockCloseFade.SetActive(true);

    if( Application.internetReachability != NetworkReachability.NotReachable ) {
      SingletonCustom<NiftyNetwork>.Instance.CallTime( CallbackTime );
    } else {
      if( callBackEndProcess != null ) {
        callBackEndProcess();
      }
    }
  }

  void OnEnable() {
    // A disable during the 2 s wait stops the coroutine but leaves pendingCheckMarkNo set, so
    // re-enabling starts the full 2 s wait again.
    if( pendingCheckMarkNo >= 0 ) {
      checkMarkCoroutine = StartCoroutine( DelayAnimationCheckMark( 2, pendingCheckMarkNo ) );
    }
  }

  void OnDisable() {
    if( checkMarkCoroutine != null ) {
      StopCoroutine(checkMarkCoroutine);
      checkMarkCoroutine = null;
    }
    // Also drops any pending DelayBonusGetDialog or DelayGetDialogTouchFlg invoke. OnEnable does
    // not reschedule those.
    CancelInvoke();
  }

  public void CallbackTime(NiftyNetwork.ReturnData _data) {
    if( _data.result == NiftyNetwork.RESULT.FAULT ) {
      if( callBackEndProcess != null ) {
        callBackEndProcess();
      }
      return;
    }
    // House-ad data from the server is stored before the login check, so it is applied even on
    // days without a bonus.
    SingletonCustom<HouseAdManager>.Instance.showRecommendAppNo = _data.serverData.appNum;
    SingletonCustom<HouseAdManager>.Instance.showRecommendTextNo = _data.serverData.appTextNum;
    SingletonCustom<HouseAdManager>.Instance.showRecommendNativeNo = _data.serverData.nativeNum;
    SingletonCustom<HouseAdManager>.Instance.ShowAppData = _data.serverData.showAppData;
    SingletonCustom<HouseAdManager>.Instance.ShowNativeData = _data.serverData.showNativeData;

    // The count check stops crediting after the 25th bonus of a month, matching the 25 entries of
    // bonusPointList.
    if( !CheckRoginToday(SingletonCustom<NiftyNetwork>.Instance.GetClock()) &&
        GetRoginCount() < CELL_MAX_NUM ) {
      // Saving today's date makes the next CheckRoginToday on the same day return true, so the
      // bonus is credited once per day.
      SetDate(SingletonCustom<NiftyNetwork>.Instance.GetClock());
      OpenListDialog( SingletonCustom<NiftyNetwork>.Instance.GetClock().Month );
      if( callBackOpenDialog != null ) {
        callBackOpenDialog();
      }
    }
    else {
      if( callBackEndProcess != null ) {
        callBackEndProcess();
      }
    }
  }

  private void SetDate(DateTime dateTime) {
    SetLastRoginDay(dateTime.Day);
    SetLastRoginMonth(dateTime.Month);
    SetLastRoginYear(dateTime.Year);
  }

  //最後にログインした日付と本日の日付の照合
  //引数 　：本日の日付
  //戻り値：true  今日すでにログインした　　false 本日まだログインしてない
  private bool CheckRoginToday(DateTime dateTime) {
    // Example: saved day 5 of month 6 and today day 5 of month 7. The day matches but the month
    // differs, so the data is reset and false is returned. With saved day 5 and today day 6 in the
    // same month and year, only flg turns false, nothing is reset, and the count continues.
    bool flg = true;

    if(GetLastRoginDay() != dateTime.Day) {
      flg = false;
    }

    if(GetLastRoginMonth() != dateTime.Month) {
      RecetRoginData();
      return false;
    }

    if(GetLastRoginYear() != dateTime.Year) {
      RecetRoginData();
      return false;
    }

    return flg;
  }

  private void RecetRoginData() {
    Debug.Log("reset");
    SetRoginCount(0);
    SetLastRoginDay(0);
    SetLastRoginMonth(0);
    SetLastRoginYear(0);
  }

  private void SetLastRoginDay(int _day) {
    PlayerPrefs.SetInt(DEFINE_ROGIN_BONUS_DAY, _day);
  }

  private int GetLastRoginDay() {
    return PlayerPrefs.GetInt(DEFINE_ROGIN_BONUS_DAY, 0);
  }

  private void SetLastRoginMonth(int _month) {
    PlayerPrefs.SetInt(DEFINE_ROGIN_BONUS_MONTH, _month);
  }

  private int GetLastRoginMonth() {
    return PlayerPrefs.GetInt(DEFINE_ROGIN_BONUS_MONTH, 0);
  }

  private void SetLastRoginYear(int _year) {
    PlayerPrefs.SetInt(DEFINE_ROGIN_BONUS_YEAR, _year);
  }

  private int GetLastRoginYear() {
    return PlayerPrefs.GetInt(DEFINE_ROGIN_BONUS_YEAR, 0);
  }

  private void AddRoginCount() {
    PlayerPrefs.SetInt(DEFINE_ROGIN_COUNT, GetRoginCount()+1);
  }

  private void SetRoginCount(int _count) {
    PlayerPrefs.SetInt( DEFINE_ROGIN_COUNT, _count );
  }

  private int GetRoginCount() {
    return PlayerPrefs.GetInt(DEFINE_ROGIN_COUNT, 0);
  }

  /// <summary>
  /// The calendar grows after a 0.4 s delay, while the bonus is credited and the cells are built at
  /// once. The month picks a sprite named rogin_ plus its number, such as rogin_6.
  /// </summary>
  void OpenListDialog(int _nowMonth) {
    listDialog.transform.SetLocalScale( 0, 0, 1 );
    dialogBack.SetActive(true);
    iTween.ScaleTo( listDialog, iTween.Hash( "x", 1, "y", 1,
                                             "delay", 0.4f,
                                             "time", 0.4f, 
                                             "islocal", true,
                                             "easetype", iTween.EaseType.easeOutBounce ) );
    GiveRoginBonus();
    monthSprite.SetSprite("rogin_" + _nowMonth);
    CreateCellObj();
  }

  /// <summary>
  /// isCanClose keeps the calendar open until the points dialog has appeared. iTween calls
  /// CompleteCloseDialog by name when the shrink ends.
  /// </summary>
  public void CloseListDialog() {
    if(!isCanClose) {
      return;
    }

    iTween.ScaleTo( listDialog, iTween.Hash( "x", 0, "y", 0, 
                                             "time", 0.2f, 
                                             "islocal", true,
                                             "easetype", iTween.EaseType.linear,
                                             "oncomplete", "CompleteCloseDialog",
                                             "oncompletetarget", gameObject ) );
    SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f );
  }

  void CompleteCloseDialog() {
    dialogBack.SetActive(false);

    if( callBackEndProcess != null ) {
      callBackEndProcess();
    }
  }

  /// <summary>
  /// The count is incremented first, so it is 1-based when indexing. On the third login of a month
  /// it becomes 3, and bonusPointList[2], worth 100, is credited.
  /// </summary>
  void GiveRoginBonus() {
    AddRoginCount();
    Debug.Log("login: " + GetRoginCount());
    saveGetPoint = bonusPointList[GetRoginCount() - 1];
    GameSaveData.AddHavePoint( saveGetPoint, true );
    Debug.Log("point:" + saveGetPoint);
  }

  /// <summary>
  /// Cell i sits (i % 5) * 112 right of and (i / 5) * 112 + 8 below cellBaseAnchor; for example,
  /// cell 7 is offset by 224 and -120. Labels are made for cells from count - 1 onward and marks
  /// for cells below count. With a count of 3, cells 0 and 1 show only marks, cell 2 gets both, and
  /// its mark is the one animated.
  /// </summary>
  void CreateCellObj() {
    for(int i = 0; i < CELL_MAX_NUM; i++) {
      
      if(i+1 >= GetRoginCount()) {
        cellText[i] = (Instantiate(Resources.Load("RoginBonusPointText"), this.transform.position, Quaternion.identity, cellParentObj) as GameObject).GetComponent<TextMesh>();
        cellText[i].transform.SetLocalPosition(cellBaseAnchor.localPosition.x + ((i % 5) * CELL_INTERVAL), cellBaseAnchor.localPosition.y - ((i / 5) * CELL_INTERVAL) - (POINT_OFFSET), -1);
        cellText[i].transform.SetLocalScale(23, 23, 1);
        cellText[i].text = bonusPointList[i] + "P";
        // Every fifth cell (5, 10, … 25) gets one color and cells 1, 7, 13 and 19 another. The
        // rest keep the color set just below.
        if((i + 1) % 5 == 0) {
          cellText[i].color = new Color(0.9300f, 0.2000f, 0.0700f, 1);
        } else {
          cellText[i].color = new Color(0.1000f, 0.6100f, 0.1600f, 1);
          switch(i + 1) {
          case 1: case 7: case 13: case 19:
            cellText[i].color = new Color(0.2900f, 0.3400f, 0.9000f, 1);
            break;
          }
        }
      }

      if(i < GetRoginCount()) {
        checkSprite[i] = (Instantiate(Resources.Load("RoginBonusCheckMark"), this.transform.position, Quaternion.identity, cellParentObj) as GameObject).GetComponent<tk2dSprite>();
        checkSprite[i].transform.SetLocalPosition(cellBaseAnchor.localPosition.x + ((i % 5) * CELL_INTERVAL), cellBaseAnchor.localPosition.y - 
                                                 ((i / 5) * CELL_INTERVAL) - (POINT_OFFSET), -2);
        checkSprite[i].transform.SetLocalScale(1, 1, 1);

        if(i+1 == GetRoginCount()) {
          AnimationObject(i);
        }
      }
    }
  }

  private void AnimationObject(int _no) {
    checkSprite[_no].gameObject.SetActive(false);
    pendingCheckMarkNo = _no;
    checkMarkCoroutine = StartCoroutine( DelayAnimationCheckMark( 2, _no ) );
  }

  // チェックマーク出現と演出
  private IEnumerator DelayAnimationCheckMark( float _delay, int _no ) {
    yield return new WaitForSeconds( _delay );
    pendingCheckMarkNo = -1;
    checkMarkCoroutine = null;
    checkSprite[_no].gameObject.SetActive(true);
    // The mark starts at five times size and shrinks to 1 in 0.2 s. The particle effect is moved
    // onto it now and played once the shrink ends.
    checkSprite[_no].transform.SetLocalScale(5, 5, 1);

    iTween.ScaleTo( checkSprite[_no].gameObject, iTween.Hash( "x", 1.0f, "y", 1.0f,
                                                              "time", 0.2f,
                                                              "islocal", true, 
                                                              "easetype", iTween.EaseType.easeOutBack,
                                                              "oncomplete", "CompleteCheckMarkAnim",
                                                              "oncompletetarget", this.gameObject ) );

    checkEffect.transform.SetPositionX(checkSprite[_no].transform.position.x);
    checkEffect.transform.SetPositionY(checkSprite[_no].transform.position.y);
    // The label under today's mark is hidden, which is why CreateCellObj also made one for this
    // cell.
    cellText[_no].gameObject.SetActive(false);

    SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.SE_OBJ_CONTACT_HEAVY, false, 0.0f );
  }

  //チェックマークアニメーション完了通知
  void CompleteCheckMarkAnim() {
    // Reached by name from the shrink tween, and the points dialog follows 0.5 s later.
    checkEffect.Play();
    this.Invoke("DelayBonusGetDialog", 0.5f);
  }

  /// <summary>
  /// Also enables CloseListDialog, while the points dialog itself accepts a close click only one
  /// second later through DelayGetDialogTouchFlg.
  /// </summary>
  void DelayBonusGetDialog() {
    getPointText.text = saveGetPoint + "P";
    getPointFade.SetActive(true);
    getPointDialog.SetActive(true);
    getPointDialog.transform.SetLocalScale(0.0f, 0.0f, 1);
    iTween.ScaleTo( getPointDialog, iTween.Hash( "x", 1.0f, "y", 1.0f,
                                                 "time", 0.4f,
                                                 "islocal", true, 
                                                 "easetype", iTween.EaseType.easeOutBounce ) );
    isCanClose = true;
    lockCloseFade.SetActive(false);
    this.Invoke("DelayGetDialogTouchFlg", 1);
    SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.ONLINE_WIN, false, 0.0f );
  }

  void DelayGetDialogTouchFlg() {
    isCanCloseGetPointDialog = true;
  }

  public void SetCallBackEndProcess( System.Action _callBack ) {
    callBackEndProcess = _callBack;
  }
  public void AddCallBackEndProcess( System.Action _callBack ) {
    callBackEndProcess += _callBack;
  }
  public void ResetCallBackEndProcess() {
    callBackEndProcess = null;
  }

  public void SetCallBackOpenDialog( System.Action _callBack ) {
    callBackOpenDialog = _callBack;
  }
  public void AddCallBackOpenDialog( System.Action _callBack ) {
    callBackOpenDialog += _callBack;
  }
  public void ResetCallBackOpenDialog() {
    callBackOpenDialog = null;
  }


  public void ClickCloseGetPointDialog() {
    if(!isCanCloseGetPointDialog) {
      return;
    }
    iTween.ScaleTo( getPointDialog, iTween.Hash( "x", 0, "y", 0, 
                                                 "time", 0.2f, 
                                                 "islocal", true,
                                                 "easetype", iTween.EaseType.easeOutQuad,
                                                 "oncomplete", "CompleteClosePointGetDialog",
                                                 "oncompletetarget", gameObject ) );
    SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.BUTTON_COMMON, false, 0.0f );
  }

  /// <summary>
  /// After a watched video ad, closing the points dialog hides the calendar at once and ends the
  /// flow without the close tween. Otherwise the calendar stays up for CloseListDialog.
  /// </summary>
  void CompleteClosePointGetDialog() {
    getPointFade.SetActive(false);
    getPointDialog.SetActive(false);

    if(isWatchedVideoAd) {
      listDialog.SetActive(false);
      CompleteCloseDialog();
    }
  }

  /// <summary>
  /// The offline case and an ad that cannot play show the same failure dialog.
  /// </summary>
  public void ClickVideoAdButton() {
    if( Application.internetReachability != NetworkReachability.NotReachable ) {
      if( AdManager.Instance.IsCanPlayVideoAds( false ) ) {
        AdManager.Instance.PlayVideoAds( CallBackCompleteVideoAd, true );
      } else {
        SingletonCustom<DM>.Instance.OpenDialog(
          DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました",
          DM.PARAM_LIST.SHOW_BACK_FADE, true);
      }
    } else {
      SingletonCustom<DM>.Instance.OpenDialog(
        DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました",
        DM.PARAM_LIST.SHOW_BACK_FADE, true);
    }
  }

  /// <summary>
  /// On success saveGetPoint is credited a second time and the text shows double, so a 500 bonus
  /// reads 1000. The frame is resized to 600 by 300 and its collider disabled. The video button,
  /// its two info texts and the close button are hidden.
  /// </summary>
  void CallBackCompleteVideoAd( bool _success ) {
    if( _success ) {
      GameSaveData.AddHavePoint( saveGetPoint, true);
      Debug.Log("point:" + saveGetPoint);

      getPointText.text = "<color=#FF5050FF>" + (saveGetPoint * 2) + "P</color>";
      getPointText.transform.SetLocalPositionY(35);
      getPointInfo.transform.SetLocalPositionY(-35);

      tk2dSlicedSprite frame = getPointDialog.transform.Find("Frame").GetComponent<tk2dSlicedSprite>();
      frame.dimensions = new Vector2(600, 300);
      frame.gameObject.GetComponent<BoxCollider>().enabled = false;

      videoAdButton.SetActive(false);
      videoAdInfoText.SetActive(false);
      videoAdInfoExText.SetActive(false);
      getPointCloseBtn.SetActive(false);

      isWatchedVideoAd = true;
    }
    else {
      SingletonCustom<DM>.Instance.OpenDialog(
        DM.PARAM_LIST.DIALOG_TEXT, "通信に失敗しました",
        DM.PARAM_LIST.SHOW_BACK_FADE, true);
    }
  }
}
