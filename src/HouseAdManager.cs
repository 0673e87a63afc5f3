/*
 * Selects and presents cross-promotion entries from appDataList. Two comma-delimited index
 * strings, ShowAppData and ShowNativeData, record which entries may appear as an icon button or as
 * a native banner. Each rebuilds a default from the released flags and myType whenever it holds no
 * usable index. UpdateRecommendApp first settles showRecommendNativeNo and fills the
 * NativeAdManager in adObj from it, then settles showRecommendAppNo for the icon sprite. Both
 * indices persist across calls, and IsLoaded reports whether both are set.
 */
using UnityEngine;


/// <summary>
/// 自社アプリ宣伝用
///  ・アプリアイコンクリックで該当アプリへ
///  ・アウトタップ
/// </summary>
public class HouseAdManager : SingletonCustom<HouseAdManager>
{
    /// <summary>
    /// Index 0 is the https store page, used in the editor; index 1 is the market scheme, used on
    /// non-iOS devices.
    /// </summary>
    private static readonly string[] appUrlAndroidBase = { "https://play.google.com/store/apps/details?id=", "market://details?id=" };
    private static readonly string appUrlIosBase = "https://itunes.apple.com/jp/app/id";

    public enum HouseAdType
    {
        DROP_ERASER,            // 消しゴム落とし
        ERASER_PARTY,           // しゃこぱーて
        GOLF_ON_DESK,           // デスクゴルフ
        RULER_BATTLE,           // 定規合戦
        TABLE_TENNIS_ON_DESK,   // デスクテニス
        BASEBALL_ON_DESK,       // 机野球
        SOCCER_ON_DESK,         // 机サッカー
        BOWLING_ON_DESK,        // 机ボウリング
        SHOGI_ON_DESK,          // 机将棋
        BASKETBALL_ON_DESK,     // 机バスケットボール
        TENNIS_ON_DESK,         // 机テニス
        DROP_ERASER_BATTLE,     // 消しゴム落とし 対戦
        DODGEBALL_ON_DESK,      // 机ドッジボール
        OMIKUJI,                // うらない
        SOCCER_ON_DESK_SWITCH,  // 机サッカー switch
        OUR_DROP_ERASER,        // 自社消しゴム落とし
        TABLE_TENNIS_ON_DESK_SWITCH,    // 机卓球 switch
        MAX
    }

    public enum AdType
    {
        APP_ICON,
        NATIVE_ONLY,
    }

    [System.Serializable]
    public struct AppData
    {
        [SerializeField] public string appName;            //アプリ名
        [SerializeField] public string appDesc;             //紹介タイトル
        [SerializeField] public string packageId;           //パッケージID
        [SerializeField] public string appleId;             //AppleのID
        [SerializeField] public Texture2D iconTex;          //アイコン
        [SerializeField] public string otherURL;           //遷移先URL（パッケージID、AppleIDが未定の時に利用）
        [SerializeField] public Texture2D nativeAdTex;      //ネイティブ広告用バナー
        public bool isReleased;                             //リリースしているか
        public AdType adType;

        public AppData(string _appName, string _appDesc, string _packageId, string _appleId, Texture2D _iconTexName = null, Texture2D _nativeAdTex = null, string _otherURL = "", bool _isReleased = false, HouseAdManager.AdType _adType = HouseAdManager.AdType.APP_ICON)
        {
            appName = _appName;
            appDesc = _appDesc;
            packageId = _packageId;
            appleId = _appleId;
            iconTex = _iconTexName;
            nativeAdTex = _nativeAdTex;
            otherURL = _otherURL;
            isReleased = _isReleased;
            adType = _adType;
        }

        // 遷移先URL
        public string GetUrl()
        {
            if(otherURL != string.Empty) return otherURL;

            string url = string.Empty;

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                url = appUrlIosBase + appleId;
            }
            else if (Application.isEditor)
            {
                url = appUrlAndroidBase[0] + packageId;
            }
            else
            {
                url = appUrlAndroidBase[1] + packageId;
            }
            return url;
        }

        public string GetUrlAndroid()
        {
            // Same rule as GetUrl but skips the iOS case, so it builds the Android link on any
            // platform.
            if(otherURL != string.Empty) return otherURL;

            string url = string.Empty;

            if(Application.isEditor)
            {
                url = appUrlAndroidBase[0] + packageId;
            }
            else
            {
                url = appUrlAndroidBase[1] + packageId;
            }
            return url;
        }

        public string GetUrliOS()
        {
            if(otherURL != string.Empty) return otherURL;

            string url = appUrlIosBase + appleId;

            return url;
        }
    };

    /// <summary>
    /// Marks which entry is this app itself; CheckMyAd excludes it from both ad kinds and the
    /// default lists skip it.
    /// </summary>
    public HouseAdType myType;
    /// <summary>
    /// Entry drawn by RandomSelectNativeHouseAdNo and returned by GetNativeHouseAdData when called
    /// with -1.
    /// </summary>
    private int imNativeHouseAdNo = 0;
    public int showRecommendTextNo = 0;

    public NativeAdManager adObj = null;

    /// <summary>
    /// Indexed by HouseAdType ordinal. The list setters and UpdateRecommendApp read indices up to
    /// MAX - 1, so the serialized array needs an entry for each type below MAX.
    /// </summary>
    public AppData[] appDataList = new AppData[]
    {
        new AppData("消しゴム落とし", "弾いて！ぶつけて！突き落とせ！ 懐かしの消しゴム落としが人気ゲームアプリで登場！ 敵の消しゴムを机の外へ弾き飛ばせ！", "jp.co.dravito.lormerio.droperaser", "YOUR_APPLE_APP_ID", null, null, string.Empty, false, AdType.APP_ICON),
    };

    //ネイティブ広告表示可能なアプリ
    public int[] nativeAdList = new int[6]
    {
        0, 1, 8, 9, 14, 15
    };

    /// <summary>
    /// Count of text_recommend_ sprites; names are built from recommendTextNameBase plus an index
    /// below this count, such as text_recommend_2.
    /// </summary>
    public int recommendTextNum = 3;
    string recommendTextNameBase = "text_recommend_";

    /// <summary>
    /// A negative value means choose anew on the next UpdateRecommendApp, and a chosen index is
    /// kept across calls. A value of -2 or lower makes the icon reuse the native choice.
    /// </summary>
    public int showRecommendAppNo = -1;
    public int showRecommendNativeNo = -1;

    /// <summary>
    /// Holds indices allowed as icon ads, wrapped in commas like ",0,3,5,", so a lookup for ",1,"
    /// never matches inside ",11,".
    /// </summary>
    private string showAppData = string.Empty;
    public string ShowAppData
    {
        get
        {
            // Assigning empty runs the setter, which rebuilds the default, so a read never returns
            // an empty string.
            if(showAppData == string.Empty) ShowAppData = string.Empty;
            return showAppData;
        }
        set
        {
            showAppData = value;

            bool isReset = false;

            // 対象が存在するかチェック
            if(showAppData != string.Empty)
            {
                // Keeps the assigned string if at least one index passes CheckShowAppAd against
                // it. The string is passed explicitly so the check does not re-enter this getter.
                for(int i = 0; i < (int)HouseAdType.MAX; i++)
                {
                    if(CheckShowAppAd(i, showAppData))
                    {
                        isReset = true;
                        break;
                    }
                }
            }

            // 対象が存在しなかった場合はセット
            if(!isReset)
            {
                // 自社ネイティブ広告は初期ON
                if(CheckMyAd((int)HouseAdType.DROP_ERASER))
                {
                    // The default starts with entry 1 when this app is DROP_ERASER, else entry 0,
                    // then appends every released entry except this app. Example: myType
                    // GOLF_ON_DESK with only entries 3 and 5 released gives ",0,3,5,".
                    showAppData = ",1,";
                }
                else
                {
                    showAppData = ",0,";
                }

                // リリースしているものは常にON
                for(int i = 1; i < (int)HouseAdType.MAX; i++)
                {
                    // 自分自身はスキップ
                    if(i == (int)myType) continue;
                    
                    if(appDataList[i].isReleased)
                    {
                        showAppData += i + ",";
                    }
                }
            }
        }
    }

    private string showNativeData = string.Empty;
    /// <summary>
    /// Same comma-wrapped scheme as ShowAppData, validated with CheckShowNativeAd and rebuilt on
    /// read when empty.
    /// </summary>
    public string ShowNativeData
    {
        get
        {
            if(showNativeData == string.Empty) ShowNativeData = string.Empty;
            return showNativeData;
        }
        set
        {
            showNativeData = value;

            bool isReset = false;

            // 対象が存在するかチェック
            if(showNativeData != string.Empty)
            {
                for(int i = 0; i < (int)HouseAdType.MAX; i++)
                {
                    if(CheckShowNativeAd(i, showNativeData))
                    {
                        isReset = true;
                        break;
                    }
                }
            }

            // 対象が存在しなかった場合はセット
            if(!isReset)
            {
                // 自社ネイティブ広告以外は全てON
                if(!CheckMyAd((int)HouseAdType.DROP_ERASER))
                {
                    // Entry 0 is left out only when this app is DROP_ERASER, leaving ",". Example:
                    // myType SOCCER_ON_DESK with only entry 4 released gives ",0,4,".
                    showNativeData = ",0,";
                }
                else
                {
                    showNativeData = ",";
                }

                // リリースしているものは常にON
                for(int i = 1; i < (int)HouseAdType.MAX; i++)
                {
                    // 自分自身はスキップ
                    if(i == (int)myType) continue;

                    if(appDataList[i].isReleased)
                    {
                        showNativeData += i + ",";
                    }
                }
            }
        }
    }

    /// <summary>
    /// アプリ起動時みの処理
    /// </summary>
    void Awake()
    {
        // Resets selection so the first UpdateRecommendApp chooses both ads afresh. Clearing
        // showAppData makes the next ShowAppData read rebuild its default.
        imNativeHouseAdNo     = 0;
        showRecommendAppNo    = -1;
        showRecommendTextNo   = 0;

        showRecommendNativeNo = -1;

        showAppData = string.Empty;
    }

    /// <summary>
    /// おすすめアプリを更新
    /// </summary>
    /// <param name="_text"></param>
    /// <param name="_appBtn"></param>
    public void UpdateRecommendApp(tk2dSprite _text, tk2dSprite _appBtn)
    {
        // ネイティブ広告
        while(true)
        {
            // Loops until showRecommendNativeNo holds a usable entry. A fresh pick draws from
            // nativeAdList until CheckShowNativeAd passes, so the draw ends only if some listed
            // entry qualifies.
            if(this.showRecommendNativeNo < 0) 
            {
                do
                {
                    this.showRecommendNativeNo = this.nativeAdList[Random.Range(0, nativeAdList.Length)];
                }
                while(!this.CheckShowNativeAd(this.showRecommendNativeNo));

                // アプリ起動1週目はAPP_ICONのみリターン
                if(this.showRecommendAppNo >= -1 || this.appDataList[this.showRecommendNativeNo].adType == AdType.APP_ICON) break;

                // Reached only while showRecommendAppNo is below -1 and the pick is not an
                // APP_ICON entry; clearing it forces another draw.
                this.showRecommendNativeNo = -1;
            }
            else
            {
                // 起動、取得した広告が現在表示可能かチェック
                if(this.CheckNativeAd(this.showRecommendNativeNo)) break;

                // A kept index that is no longer in nativeAdList is discarded and redrawn on the
                // next pass.
                this.showRecommendNativeNo = -1;
            }
        }

        // アイコン
        if(adObj.adTex != null) adObj.adTex.texture = GetNativeHouseAdData(showRecommendNativeNo).nativeAdTex;
        // クリック時のイベント
        adObj.SetHouseAdClickListener(GetNativeHouseAdData(showRecommendNativeNo));
        // タイトルテキスト
        if(adObj.adTitle != null) adObj.adTitle.text = GetNativeHouseAdData(showRecommendNativeNo).appName;
        // 説明テキスト
        if(adObj.adDescription != null) adObj.adDescription.text = GetNativeHouseAdData(showRecommendNativeNo).appDesc;

        // すすめ文を画像に乗せて使うかテキスト表示かを決める
        if(this.showRecommendTextNo < 0)
        {
            // Awake sets this to 0, so a random index in 0..recommendTextNum-1 is drawn only after
            // the public field is set negative.
            this.showRecommendTextNo = Random.Range(0, this.recommendTextNum);
        }
        // Out-of-range indices fall back to sprite 0; with recommendTextNum 3, index 5 shows
        // text_recommend_0.
        if(this.showRecommendTextNo < this.recommendTextNum) _text.SetSprite(this.recommendTextNameBase + this.showRecommendTextNo);
        else _text.SetSprite(this.recommendTextNameBase + 0);

        // アプリアイコンボタン用の広告選出
        while(true)
        {
            // おすすめはランダムで選ぶ、過去に遷移した先をキープしておく
            if( this.showRecommendAppNo < 0 )
            {
                // アプリ起動1週目は宣伝せず、ネイティブ広告を宣伝する
                if(this.showRecommendAppNo < -1)
                {
                    // The icon slot reuses the native entry, which the first loop required to be
                    // APP_ICON in this case.
                    this.showRecommendAppNo = this.showRecommendNativeNo;
                }
                else
                {
                    // Draws over every HouseAdType until the entry is showable as an icon and is
                    // APP_ICON; later calls keep this result.
                    do{
                        this.showRecommendAppNo = Random.Range(0, (int)HouseAdType.MAX);
                    }
                    while( !this.CheckShowAppAd(this.showRecommendAppNo) || this.appDataList[this.showRecommendAppNo].adType != AdType.APP_ICON );
                }
            }

            // A kept index whose entry is not APP_ICON is cleared and drawn again. The button
            // sprite is looked up by the icon texture's name.
            if(this.appDataList[this.showRecommendAppNo].adType == AdType.APP_ICON)
            {
                _appBtn.SetSprite(this.appDataList[this.showRecommendAppNo].iconTex.name);
                break;
            }
            else
            {
                this.showRecommendAppNo = -1;
            }
        }
    }

    // ネイティブ広告表示切替
    public void ShowRecommendNative(bool _show = true)
    {
        adObj.Show(_show);
    }

    /// <summary>
    /// ネイティブ広告が出てるかチェック
    /// </summary>
    public bool IsShowNative()
    {
        return (adObj.IsShow());
    }

    /// <summary>
    /// ストアを開く
    /// </summary>
    /// <param name="_appType">MAX = おすすめ、それ以外は各アプリ</param>
    public void OpenRecommendAppStore(HouseAdType _appType = HouseAdType.MAX)
    {
        // MAX means the current recommendation in showRecommendAppNo; any other value is used
        // directly as the index.
        int adType;

        // おすすめの場合
        if(_appType == HouseAdType.MAX) adType = this.showRecommendAppNo;
        else adType = (int)_appType;

        Application.OpenURL(this.appDataList[adType].GetUrl());
    }

    public void RandomSelectNativeHouseAdNo()
    {
        do
        {
            // Same retry draw as the native pick in UpdateRecommendApp, stored separately.
            this.imNativeHouseAdNo = this.nativeAdList[Random.Range(0, nativeAdList.Length)];
        }
        while( !this.CheckShowNativeAd(this.imNativeHouseAdNo) );
    }

    public AppData GetNativeHouseAdData(int _no = -1)
    {
        if(_no == -1) _no = this.imNativeHouseAdNo;
        return this.appDataList[_no];
    }

    /// <summary>
    /// 自社ネイティブ広告かチェック
    /// </summary>
    /// <param name="_adNo"></param>
    /// <returns></returns>
    public bool CheckMyAd(int _adNo)
    {
        return (this.myType == (HouseAdType)_adNo);
    }

    // アプリアイコン広告として表示できるかチェック
    public bool CheckShowAppAd(int _adNo, string _showData = null)
    {
        if(_showData == null) _showData = this.ShowAppData;
        // An entry counts as showable when it is not this app, has an icon texture, and its
        // comma-wrapped index appears in the list. With no list given, the property is read, which
        // may rebuild its default.
        return (!CheckMyAd(_adNo) && this.appDataList[_adNo].iconTex != null && _showData.IndexOf("," + _adNo + ",") >= 0);
    }

    // ネイティブ広告として表示できるかチェック
    public bool CheckShowNativeAd(int _adNo, string _showData = null)
    {
        if(_showData == null) _showData = this.ShowNativeData;
        // Same test using nativeAdTex and ShowNativeData.
        return (!CheckMyAd(_adNo) && this.appDataList[_adNo].nativeAdTex != null && _showData.IndexOf("," + _adNo + ",") >= 0);
    }

    // ネイティブ広告の出力対象としてチェック
    public bool CheckNativeAd(int _adNo)
    {
        // Checks only membership in nativeAdList, not the texture or ShowNativeData.
        for(int i = 0; i < nativeAdList.Length; ++i)
        {
            if( _adNo == nativeAdList[i] )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 各アプリの遷移先URL取得
    /// </summary>
    /// <param name="_appType">MAX = おすすめ、それ以外は各アプリ</param>
    public string GetAppUrl(HouseAdType _appType = HouseAdType.MAX)
    {
        int adType = (int)_appType;
        if(_appType == HouseAdType.MAX) adType = this.showRecommendAppNo;
        return this.appDataList[adType].GetUrl();
    }

    /// <summary>
    /// 自社AD準備完了
    /// </summary>
    /// <returns></returns>
    public bool IsLoaded()
    {
        // Ready once both indices have left -1, which a completed UpdateRecommendApp call does.
        bool bLoaded = false;

        // 全てのAD画像が読み込み完了していたらロード完了
        if(showRecommendAppNo != -1 && showRecommendNativeNo != -1) bLoaded = true;

        return bLoaded;
    }
}
