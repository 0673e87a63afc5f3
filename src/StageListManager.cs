/*
 * Caches stage prefabs by index into resourcesNameList, loading each from Resources under
 * "Stage/", and spawns copies of them. Awake sizes the cache to the list's count, GetStagePref
 * loads a slot on its first use, and InstantiateObj returns the copy either as a GameObject or as
 * its StageScript.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageListManager : SingletonCustom<StageListManager>
{
    /// <summary>
    /// ステージ名リスト
    /// </summary>
    [SerializeField, Header("ステージ名リスト")]
    public List<string> resourcesNameList;
    private StageScript[] stageListPref;

    public int deskAcceNum = 5;

    private void Awake()
    {
        // Any index passed later must stay below the list count at this point; an entry added to
        // the list afterwards has no cache slot.
        stageListPref = new StageScript[resourcesNameList.Count];
    }

    /// <summary>
    /// 舞台オブジェクトをインスタンス化
    /// </summary>
    /// <typeparam name="T">GameObject か StageScript</typeparam>
    /// <param name="_no">インスタンス化したい舞台の番号</param>
    /// <param name="_pos">インスタンス化する位置</param>
    /// <param name="_rot">インスタンス化する回転</param>
    /// <param name="_parent">インスタンス化したオブジェクトの親</param>
    /// <returns>インスタンス化したオブジェクト</returns>
    public T InstantiateObj<T>(int _no, Vector3 _pos, Quaternion _rot, Transform _parent)
    {
        var obj = Instantiate(GetStagePref(_no).gameObject, _pos, _rot, _parent);

        // Any type other than GameObject or StageScript still creates the instance but returns
        // default(T), which is null for reference types.
        if (typeof(T) == typeof(GameObject))
        {
            return (T)System.Convert.ChangeType(obj, typeof(T));
        }
        else if (typeof(T) == typeof(StageScript))
        {
            return ((GameObject)System.Convert.ChangeType(obj, typeof(GameObject))).GetComponent<T>();
        }

        return default(T);
    }

    /// <summary>
    /// 舞台オブジェクトのプレハブを取得
    /// </summary>
    /// <param name="_no">取得したい舞台の番号</param>
    private StageScript GetStagePref(int _no)
    {
        if (stageListPref[_no] == null)
            stageListPref[_no] = (Resources.Load("Stage/" + resourcesNameList[_no]) as GameObject).GetComponent<StageScript>();

        return stageListPref[_no];
    }

    public StageScript GetStageScript(int _no)
    {
        return GetStagePref(_no);
    }

    public int GetStageNum()
    {
        return resourcesNameList.Count;
    }

    public int GetDeskAcceNum()
    {
        return deskAcceNum;
    }
}
