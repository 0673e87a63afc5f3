/*
 * Drives a quit-confirmation dialog. Show toggles the anchor object and copies the house-ad
 * texture and URL last passed to SetHouseAdData into the visible image. The click handlers then
 * open that URL, hide the dialog, or quit the application. Escape and OnDisable both go through
 * Show(false).
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アプリ終了ダイアログ
/// </summary>
public class AppQuitDialog : MonoBehaviour
{
    [SerializeField, Header("ダイアログアンカー")]
    private GameObject dialogAnchor;

    [SerializeField, Header("広告画像")]
    private RawImage adImage;
    private string showAdUrl;          //遷移先URL
	private bool isShow = false;			//表示状況
    private Texture adTex;
    private string adUrl;

    [SerializeField, Header("ボタン")]
    private Button[] btnTex;

    [SerializeField, Header("ボタンテキスト")]
    private Text[] btnText;

    /// <summary>
    /// Cooldown in seconds. Update counts it down every frame, and Show ignores calls while it is
    /// still positive, so a toggle within 0.1 s of start or of the last change is dropped.
    /// </summary>
    float pushInterval = 0.1f;          //表示実行のインターバル

    void Update()
    {
        pushInterval -= Time.deltaTime;
        if(Input.GetKeyDown(KeyCode.Escape)) Show(false);
    }

    /// <summary>
    /// 表示セット
    /// </summary>
    /// <param name="_show"></param>
    public void Show(bool _show)
    {
        //タップクールリング
        if(pushInterval > 0f) return;

        // Acts only when the requested state differs from the current one, so a repeated
        // Show(true) leaves the cooldown alone.
        if(isShow == !_show)
		{
			dialogAnchor.SetActive(_show);
			isShow = _show;
            this.adImage.texture = adTex;
            showAdUrl = adUrl;
            pushInterval = 0.1f;
        }
    }

    //表示切り替え時
    void OnDisable()
    {
        //非表示にセット
        Show(false);
    }

    /// <summary>
    /// 非表示にセット
    /// </summary>
    public void Hide()
    {
        //非表示にセット
        Show(false);
    }

    public void SetHouseAdData(Texture _tex, string _url)
    {
        this.adTex = _tex;
        this.adUrl = _url;
    }

    public void ClickAdBtn()
    {
        Debug.Log("ClickAdBtn");
        Application.OpenURL(showAdUrl);
    }

    public void ClickCancelBtn()
    {
        Debug.Log("ClickCancelBtn");
        Hide();
    }

    public void ClickAppQuitBtn()
    {
        Debug.Log("ClickAppQuitBtn");
        Application.Quit();
    }
}
