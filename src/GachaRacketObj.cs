/*
 * Spawns a racket model picked at random, excluding numbers listed as keys of
 * RACKET_UNLOCK_NEED_NUM, and gives it a Rigidbody and BoxCollider. Jump makes it hop upward with
 * a small random spin, then blocks further jumps for 0.7 seconds.
 */
using NCMB;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaRacketObj : MonoBehaviour
{
    Rigidbody Rigid;

    GameObject objModel;

    bool jumpWaitFlg;

    public void Init()
    {
        CreateRacket();
    }

    // ラケット作成
    public void CreateRacket()
    {
        // The previous model is destroyed, so each call leaves one model.
        if (objModel != null)
        {
            Destroy(objModel);
            objModel = null;
        }

        var prefab = (GameObject)Resources.Load("RacketListManager");
        var managements = prefab.GetComponent<RacketListManager>();

        //スキップするラケットのNOリスト
        int _rnd = UnityEngine.Random.Range(0, GameDataParams.GetRacketNum());

        // Keys of RACKET_UNLOCK_NEED_NUM form the skip list; integer Random.Range excludes its
        // maximum, so draws span 0 to GetRacketNum() - 1 and repeat while listed.
        int[] _skipRaquetNo = new int[GameDataParams.RACKET_UNLOCK_NEED_NUM.Count];
        GameDataParams.RACKET_UNLOCK_NEED_NUM.Keys.CopyTo(_skipRaquetNo, 0);

        while (System.Array.IndexOf(_skipRaquetNo, _rnd) != -1)
        {
            _rnd = UnityEngine.Random.Range(0, GameDataParams.GetRacketNum());
        }

        //モデルと初期データ設定
        objModel = managements.InstantiateObj<GameObject>(_rnd, Vector3.zero, new Quaternion(), transform);
        // Catalogue select offsets are scaled down by 0.005.
        objModel.transform.localPosition = new Vector3(GameDataParams.GetRacketData(_rnd).selectOffset.x * 0.005f,
                                                        GameDataParams.GetRacketData(_rnd).selectOffset.y * 0.005f,
                                                        GameDataParams.GetRacketData(_rnd).selectOffset.z * 0.005f);
        objModel.transform.localScale = Vector3.one;
        objModel.transform.SetLocalEulerAngles(GameDataParams.GetRacketData(_rnd).eulerAngles.x,
                                                GameDataParams.GetRacketData(_rnd).eulerAngles.y,
                                                GameDataParams.GetRacketData(_rnd).eulerAngles.z);



        Rigid = objModel.AddComponent<Rigidbody>();
        objModel.AddComponent<BoxCollider>();
        // X and Z are frozen, so the model only moves vertically, while rotation stays free.
        Rigid.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX;
    }

    public void Jump()
    {
        // Calls during the 0.7 second wait are ignored.
        if (jumpWaitFlg) return;
        StartCoroutine("_Jump");
    }

    IEnumerator _Jump()
    {
        jumpWaitFlg = true;

        // Integer Random.Range gives an impulse of 4, 5 or 6.
        Rigid.AddForce(Vector3.up * UnityEngine.Random.Range(4, 7), ForceMode.Impulse);

        Rigid.AddRelativeTorque(UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f), UnityEngine.Random.Range(-0.05f, 0.05f), ForceMode.Impulse);

        yield return new WaitForSeconds(0.7f);

        jumpWaitFlg = false;
    }
}
