/*
 * Decorates a surface with up to three tk2d sprites. SetGrafifiti picks one row of SettingTable at
 * random. For each of the three slots it either hides the sprite or moves, turns and reskins it
 * from that row. A slot whose index is negative is parked at local y -100 instead of shown.
 */
using UnityEngine;

public class GachaGraffiti : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite[] graffitiList = null;

    /// <summary>
    /// One layout, holding for each slot a sprite number, a local position and a yaw in degrees. An
    /// index of -1 marks the slot unused.
    /// </summary>
    public struct SETTING {
        public int index_0;
        public Vector3 vec_0;
        public float rotate_0;

        public int index_1;
        public Vector3 vec_1;
        public float rotate_1;

        public int index_2;
        public Vector3 vec_2;
        public float rotate_2;

        public SETTING(int index_0 ,Vector3 vec_0 ,float rotate_0 , int index_1 ,Vector3 vec_1 ,float rotate_1 ,int index_2 ,Vector3 vec_2 ,float rotate_2 ) {
            this.index_0 = index_0;
            this.vec_0 = vec_0;
            this.rotate_0 = rotate_0;

            this.index_1 = index_1;
            this.vec_1 = vec_1;
            this.rotate_1 = rotate_1;

            this.index_2 = index_2;
            this.vec_2 = vec_2;
            this.rotate_2 = rotate_2;
        }
    }
    /// <summary>
    /// Seven layouts. Four of them leave the third slot at -1 and so show only two sprites.
    /// </summary>
    public static SETTING[] SettingTable = {
        new SETTING(0,new Vector3(-2.2f,0,1)            ,0  ,  11,new Vector3(1.4f,0,0)             ,140,  4,new Vector3(-1.3f,0,-1.1f)         ,63),
        new SETTING(9,new Vector3(-1.62f,0,0)           ,-30,  12,new Vector3(2.2f,0,1.4f)          ,140,  -1,new Vector3(0,0,0)                ,0),
        new SETTING(1,new Vector3(-2.3f,0,1.2f)         ,25  ,   3,new Vector3(-0.2f,0,-1)          ,140,  6,new Vector3(2.5f,0,1.12f)          ,60),
        new SETTING(8,new Vector3(2f,0,-0.5f)           ,0   ,  13,new Vector3(-1.4f,0,0.8f)        ,0,    -1,new Vector3(0,0,0)                ,0),
        new SETTING(10,new Vector3(2f,0,-1.2f)          ,-60 ,   7,new Vector3(0.2f,0,0.8f)         ,0,    -1,new Vector3(0,0,0)                ,0),
        new SETTING(5,new Vector3(-1.5f,0,-0.6f)        ,55  ,   2,new Vector3(1.9f,0,0.8f)         ,0,    -1,new Vector3(0,0,0)                ,0),

        new SETTING(11,new Vector3(-1.5f,0,1)           ,55  ,   6,new Vector3(1.9f,0,1.4f)         ,0,     3,new Vector3(-0.8f,0,-1.3f)        ,-25),
    };

    void Start() {
    }

    public void SetGrafifiti () {
        // The int overload of Random.Range excludes the upper bound, so index runs from 0 to 6.
        int index = Random.Range( 0 ,SettingTable.Length );
        if( SettingTable[index].index_0 < 0 ) {
            // Parking at y -100 moves the sprite out of view without deactivating it. Its rotation
            // and sprite are left as they were.
            graffitiList[0].transform.localPosition = new Vector3( 0 ,-100 ,0 );
        }
        else {
            graffitiList[0].transform.localPosition = SettingTable[index].vec_0;
            // An X angle of 90 lays the sprite flat, and the row's angle turns it about Y. For
            // example, rotate 140 gives (90, 140, 0).
            graffitiList[0].transform.eulerAngles = new Vector3( 90 ,SettingTable[index].rotate_0 ,0 );
            // Sprite names follow the table number, so index 11 selects "graffiti_11". The atlas
            // must therefore contain every number used in the table.
            graffitiList[0].SetSprite( "graffiti_" + SettingTable[index].index_0 );
        }

        if( SettingTable[index].index_1 < 0 ) {
            graffitiList[1].transform.localPosition = new Vector3( 0 ,-100 ,0 );
        }
        else {
            graffitiList[1].transform.localPosition = SettingTable[index].vec_1;
            graffitiList[1].transform.eulerAngles = new Vector3( 90 ,SettingTable[index].rotate_1 ,0 );
            graffitiList[1].SetSprite( "graffiti_" + SettingTable[index].index_1 );
        }

        if( SettingTable[index].index_2 < 0 ) {
            graffitiList[2].transform.localPosition = new Vector3( 0 ,-100 ,0 );
        }
        else {
            graffitiList[2].transform.localPosition = SettingTable[index].vec_2;
            graffitiList[2].transform.eulerAngles = new Vector3( 90 ,SettingTable[index].rotate_2 ,0 );
            graffitiList[2].SetSprite( "graffiti_" + SettingTable[index].index_2 );
        }
    }
}
