/*
 * Runs a train along local z, either from -30 up to 30 or from 30 down to -30, at 5 units per
 * second, then waits a random interval and crosses again. Update alternates between a waiting
 * state that counts up to intervalTime and a moving state. Departure starts iTween bobbing on the
 * body, picks a material and schedules the train sound two seconds later. Arrival stops the
 * bobbing, recentres the body and picks the next direction and wait.
 */
using UnityEngine;

public class TrainScript : MonoBehaviour {
  [SerializeField]
  [Header("電車のオブジェクト")]
  private GameObject trainObj;
  [SerializeField]
  [Header("電車メッシュ")]
  private MeshRenderer[] trainMesh;
  [SerializeField]
  [Header("電車マテリアル")]
  private Material[] trainMaterial;

  private enum Dir {
    LEFT  = 0,
    RIGHT = 1,
  }
  private Vector3 trainPos = Vector3.zero;
  private float[] initPos = new float[2];
  private bool isMoveTrain;
  private float intervalCount;
  private int intervalTime;
  private float trainSpeed = 5;
  private Dir dirType;
  private bool isChangeColor;

  private void Start () {
    initPos[0] = -30;
    initPos[1] = 30;

    int zPos = Random.Range(0, 2);
    transform.SetLocalPositionZ(initPos[zPos]);
    trainPos       = transform.localPosition;
    // Integer Random.Range excludes its maximum, so the first wait is 5 to 10 whole seconds; later
    // waits are 10 to 20.
    intervalTime   = Random.Range(5, 11);
    dirType        = (Dir)zPos;
  }	

  private void Update () {
    if(isMoveTrain) {
      trainPos = transform.localPosition;
      if(dirType == Dir.LEFT) {
        trainPos.z += (trainSpeed * Time.deltaTime);
      }
      else {
        trainPos.z -= (trainSpeed * Time.deltaTime);
      }

      transform.localPosition = trainPos;

      // A crossing spans 60 units, so at speed 5 this end test fires after about 12 seconds.
      if(((transform.localPosition.z >= initPos[(int)Dir.RIGHT]) && dirType == Dir.LEFT) || ((transform.localPosition.z <= initPos[(int)Dir.LEFT]) && dirType == Dir.RIGHT)) {
        dirType = (Dir)Random.Range(0, 2);
        isMoveTrain = false;
        transform.SetLocalPositionZ(initPos[(int)dirType]);
        intervalTime = Random.Range(10, 21);
        iTween.Stop(trainObj);
        trainObj.transform.SetLocalPositionY(0);
        trainObj.transform.SetLocalPositionX(0);
      }
    }
    else {
      intervalCount += Time.deltaTime;
      if(intervalCount >= intervalTime) {
        isMoveTrain = true;
        intervalCount = 0;
        Invoke(new System.Action(DelaySE).Method.Name, 2);
        iTween.MoveTo(trainObj, iTween.Hash("y", 0.04f, "time", 0.1f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
        iTween.MoveAdd(trainObj, iTween.Hash("x", 0.06f, "time", 0.12f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
        // Values 0 to 9 out of 0 to 99 give material 1 a 10 percent chance, otherwise material 0,
        // so trainMaterial needs at least two entries.
        int rand = Random.Range(0, 100) >= 10 ? 0 : 1;
        // Because isChangeColor remembers that the last run used material 1, that material never
        // appears on two runs in a row.
        if(isChangeColor && rand == 1) {
          rand = 0;
        }
        for(int count = 0; count < trainMesh.Length; ++count) {
          trainMesh[count].material = trainMaterial[rand];
        }
        isChangeColor = rand == 0 ? false : true;
      }
    }
  }

  private void DelaySE()
  {
    SingletonCustom<AudioManager>.Instance.SePlay(AudioManager.SE_INDEX.TRAIN, false, 0, 1, 1, 0);
  }
}
