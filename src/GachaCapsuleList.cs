/*
 * Owns six capsule slots and turns the first ball hit into a single result. HitCheck latches,
 * freezes every other capsule and passes slot and kind to Scene_Gacha until Init clears the latch.
 * _Init rebuilds the row with the prefab kinds shuffled across slots. SlowMotion slows time
 * briefly and reports a miss to the scene if no hit lands in that window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class GachaCapsuleList : MonoBehaviour {

    [SerializeField]
    private Scene_Gacha sceneGacha = null;

    [SerializeField]
    private GachaCapsuleList capsuleList = null;

    [SerializeField]
    private GameObject[] capsulePos = new GameObject[6];
    public GachaCapsule[] capsule = new GachaCapsule[6];
    private bool hitCheckFlg = false;
    private int hitNumCapsule = 0;
    private int hitKindCapsule = 0;

    public GameObject hitEffectPrefab = null;

    public void Init () {
        hitCheckFlg = false;
    }

    private IEnumerator _Init() {
        for( int i = 0 ; i < capsulePos.Length ; i++ ) {
            if( capsule[i] != null ) {
                Destroy( capsule[i].gameObject );
                capsule[i] = null;
            }
        }

        // Fisher–Yates shuffle: with n at 5, k is drawn from 0–5 and that entry is swapped into
        // the last place, and so on downward, leaving a permutation of kinds 0–5.
        int[] ary = { 0 ,1 ,2 ,3 ,4 ,5 };
        System.Random rng = new System.Random();

        int n = ary.Length;
        while( n > 1 ) {
            n--;
            int k = rng.Next( n + 1 );
            int value = ary[k];
            ary[k] = ary[n];
            ary[n] = value;
        }

        for( int i = 0 ; i < capsulePos.Length ; i++ ) {
            // Capsules appear one every 0.1 s, and each gets its slot index and the shuffled kind
            // for that slot.
            yield return new WaitForSeconds( 0.1f );
            capsule[i] = Instantiate( sceneGacha.capsulePrefab[ary[i]] );
            capsule[i].transform.parent = capsulePos[i].transform;
            capsule[i].transform.localPosition = new Vector3( 0f ,5f ,0f );
            capsule[i].transform.localScale = Vector3.one * 0.7f;
            capsule[i].Init( capsuleList ,i ,ary[i] );
        }
    }

    public void HitCheck (int _num ,int _kind) {
        if( hitCheckFlg ) {
            return;
        }
        SingletonCustom<AudioManager>.Instance.SePlay( AudioManager.SE_INDEX.GACHA_CAPSULE_OPEN ,false );

        hitCheckFlg = true;
        // Every slot must hold a capsule here, since each entry other than the hit one is
        // dereferenced.
        for( int i = 0 ; i < capsule.Length ; i++ ) {
            if( i != _num ) {
                capsule[i].Freeze();
            }
        }
        hitNumCapsule = _num;
        hitKindCapsule = _kind;
        sceneGacha.HitCapsule( hitNumCapsule ,hitKindCapsule );
    }

    public void SlowMotion () {
        if( hitCheckFlg ) {
            return;
        }
        StartCoroutine( "_SlowMotion" );
    }

    private IEnumerator _SlowMotion() {
        Time.timeScale = 0.1f;
        sceneGacha.SlowMotion();
        // WaitForSeconds runs on scaled time, so at a 0.1 scale this 0.17 s lasts about 1.7 s of
        // real time.
        yield return new WaitForSeconds( 0.17f );
        Time.timeScale = 1f;

        if( !hitCheckFlg ) {
            sceneGacha.NohitCapsule();
        }
    }
}
