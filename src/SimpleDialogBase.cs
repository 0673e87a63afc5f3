/*
 * A dialog that pops open and closes by scaling. Open shows the current dialog object (SetDialog
 * picks which) growing from nothing, and puts the dialog on SceneManager's layer-close list so the
 * back key closes it; its close button calls ClickClose. IsDialogAnimation is true while it grows
 * or shrinks. When it has closed, OnCloseComplete is called and IsOpen turns false.
 */
using UnityEngine;
using System.Collections;

public class SimpleDialogBase : MonoBehaviour
{
    [SerializeField]
    [Header("ダイアログ")]
    GameObject dialog;

    //閉じ終わった時に呼ばれる
    protected System.Action OnCloseComplete;

    //開閉の時間
    const float ANIMATION_TIME = 0.2f;

    bool isOpen = false;
    bool isDialogAnimation = false;

    //開閉中か
    public bool IsDialogAnimation
    {
        get { return isDialogAnimation; }
    }

    public void SetDialog(GameObject _dialog)
    {
        dialog = _dialog;
    }

    public GameObject GetDialog()
    {
        return dialog;
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    //開く
    public void Open()
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;

        SingletonCustom<SceneManager>.Instance.AddNowLayerCloseCallBack(LayerClose);

        dialog.transform.localScale = Vector3.zero;
        dialog.SetActive(true);
        StartCoroutine(_Scale(0.0f, 1.0f, null));
    }

    //閉じるボタン
    public void ClickClose()
    {
        if (!isOpen || isDialogAnimation)
        {
            return;
        }
        SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.BUTTON_COMMON);
        Close(SceneManager.LayerCloseType.NORMAL);
    }

    //バックキー・シーン切り替え
    void LayerClose(SceneManager.LayerCloseType _closeType)
    {
        if (!isOpen || isDialogAnimation)
        {
            return;
        }
        Close(_closeType);
    }

    void Close(SceneManager.LayerCloseType _closeType)
    {
        StartCoroutine(_Scale(1.0f, 0.0f, () =>
        {
            dialog.SetActive(false);
            isOpen = false;

            if (_closeType != SceneManager.LayerCloseType.CHANGE_SCENE)
            {
                SingletonCustom<SceneManager>.Instance.CloseComplete();
            }

            if (OnCloseComplete != null)
            {
                OnCloseComplete();
            }
        }));
    }

    IEnumerator _Scale(float _from, float _to, System.Action _onComplete)
    {
        isDialogAnimation = true;
        float time = 0.0f;
        while (time < ANIMATION_TIME)
        {
            yield return null;
            time += Time.unscaledDeltaTime;
            float scale = Mathf.Lerp(_from, _to, time / ANIMATION_TIME);
            dialog.transform.localScale = new Vector3(scale, scale, 1.0f);
        }
        isDialogAnimation = false;

        if (_onComplete != null)
        {
            _onComplete();
        }
    }
}
