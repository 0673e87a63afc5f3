/*
 * Shows one racket in a slot of the selection grid: SetRacket records the racket number, rebuilds
 * a scaled model as a child and shows a mark for how many other colors are unlocked.
 */
using UnityEngine;

public class OnlineSelectList : MonoBehaviour {

    public int index;
    private GameObject selectRacketObj;
    private const float RACKET_SIZE = 0.72f;

    [SerializeField]
    private RacketListManager racketListManager;
    [SerializeField]
    private GameObject colorIcon;

    public void SetRacket(int _index)
    {
        index = _index;

        // The number is stored even when it is out of range, so GetIndex still returns it while
        // the model and icon are left as they were.
        if (GameDataParams.GetRacketNum() <= _index)
        {
            return;
        }

        CreateSelectRacket(index);

        // 色つきアイコン
        int colorNum = GameSaveData.GetUnlockRacketOtherColorNum(_index);
        // A count of 1 or 2 picks the matching mark sprite; a larger count shows the icon with
        // whatever sprite it last had.
        if (colorNum >= 1)
        {
            if (colorNum == 1)
            {
                colorIcon.GetComponent<tk2dSprite>().SetSprite("other_color_mark");
            }
            else if (colorNum == 2)
            {
                colorIcon.GetComponent<tk2dSprite>().SetSprite("other_color_mark_2");
            }
            colorIcon.SetActive(true);
        }
        else
        {
            colorIcon.SetActive(false);
        }
    }

    public int GetIndex()
    {
        return index;
    }

    private void CreateSelectRacket(int _no)
    {
        if (selectRacketObj != null)
        {
            Destroy(selectRacketObj);
        }

        selectRacketObj = racketListManager.InstantiateObj<GameObject>(_no, gameObject.transform.position, Quaternion.identity, gameObject.transform);
        selectRacketObj.transform.localScale = GameDataParams.GetRacketData(_no).buttonSize * RACKET_SIZE;
        // Offset and size share the 0.72 factor, so an offset of (10, 20, 5) becomes (7.2, 14.4),
        // and z is then set to -50.
        selectRacketObj.transform.localPosition = GameDataParams.GetRacketData(_no).buttonOffset * RACKET_SIZE;
        selectRacketObj.transform.SetLocalPositionZ(-50);
        selectRacketObj.transform.eulerAngles = GameDataParams.GetRacketData(_no).eulerAngles;
    }
}
