/*
 * Holds one stage's fixed settings for other code to read through read-only properties, and swaps
 * the props placed on the court. Each RandomObjectPattern call destroys the current prop set. It
 * then instantiates a different, randomly chosen prefab under the anchor and resets it to the
 * anchor's origin.
 */
using UnityEngine;

public class StageScript : MonoBehaviour {
  [SerializeField]
  [Header("机タイプ")]
  private GameDataParams.DeskType DESK_TYPE;
  [SerializeField]
  [Header("コート画像")]
  private Sprite COURT_SPRITE; 
  [SerializeField]
  [Header("床マテリアル")]
  private Material FLOOR_MATERIAL;
  [SerializeField]
  [Header("ネット番号")]
  private int NET_NO;
  [SerializeField]
  [Header("落書きあり")]
  private bool IS_GRAFFITI;
  [SerializeField]
  [Header("カメラ開始地点")]
  private Vector3 CAMERA_POS_DEF = new Vector3(0, 16.48f, -5.06f);
  [SerializeField]
  [Header("コート上オブジェクト配置パターン")]
  private GameObject[] OBJECT_PATTERN_LIST;
  [SerializeField]
  [Header("オブジェクトアンカー")]
  private Transform OBJECT_ANCHOR;

  private GameObject patternObj;

  private int patternNo = -1;

  public GameDataParams.DeskType DeskType {
    get { return DESK_TYPE; }
  }
  public Sprite CourtSprite {
    get { return COURT_SPRITE; }
  }
  public Material FloorMaterial {
    get { return FLOOR_MATERIAL; }
  }
  public int NetNo {
    get { return NET_NO; }
  }
  public bool IsGraffiti {
    get { return IS_GRAFFITI; }
  }
  public Vector3 CameraPosDef {
    get { return CAMERA_POS_DEF; }
  }

  public void RandomObjectPattern()
  {
    if(OBJECT_PATTERN_LIST.Length == 0 || OBJECT_ANCHOR == null) {
      return;
    }

    if(patternObj != null) {
      Destroy(patternObj);
    }

    // Remembers the previous index so the loop rerolls until a different pattern comes up when more
    // than one exists; on the first call patternNo is -1, so any index is accepted.
    int retryCnt = patternNo;
    do {
      patternNo = Random.Range(0, OBJECT_PATTERN_LIST.Length);
    }
    while(patternNo == retryCnt && OBJECT_PATTERN_LIST.Length > 1);

    patternObj = Instantiate(OBJECT_PATTERN_LIST[patternNo], OBJECT_ANCHOR);
    // Instantiating with a parent keeps the prefab's own local offset, so the local transform is
    // reset to sit the props exactly on the anchor.
    patternObj.transform.localPosition = Vector3.zero;
    patternObj.transform.localRotation = Quaternion.identity;
    patternObj.transform.localScale    = Vector3.one;
  }
}
