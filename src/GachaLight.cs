/*
 * At Start, turns on exactly one of four light objects according to the local hour and records
 * which one in a flag that the Check methods return. Before Start runs, every check returns false.
 */
using UnityEngine;
using System;

public class GachaLight : MonoBehaviour
{
    public bool debugFlg;
    public int debugHour;

    public GameObject morningLight;
    public GameObject noonLight;
    public GameObject eveningLight;
    public GameObject nightLight;

    private bool morningFlg = false;
    private bool noonFlg = false;
    private bool eveningFlg = false;
    private bool nightFlg = false;

    void Start()
    {
        // debugHour replaces the clock when debugFlg is set. The ranges are half-open: 5–10 is
        // morning, 11–15 noon, 16–18 evening, and anything else night, so 18 counts as evening and
        // 19 or 4 as night.
        float h = DateTime.Now.Hour;

        if( debugFlg ) {
            h = debugHour;
        }

        if( h >= 5 && h < 11 ) {
            morningLight.SetActive( true );
            noonLight.SetActive( false );
            eveningLight.SetActive( false );
            nightLight.SetActive( false );

            morningFlg = true;
        }
        else if( h >= 11 && h < 16 ) {
            morningLight.SetActive( false );
            noonLight.SetActive( true );
            eveningLight.SetActive( false );
            noonFlg = true;
            nightLight.SetActive( false );
        }
        else if( h >= 16 && h < 19 ) {
            morningLight.SetActive( false );
            noonLight.SetActive( false );
            eveningLight.SetActive( true );
            nightLight.SetActive( false );

            eveningFlg = true;
        }
        else {
            morningLight.SetActive( false );
            noonLight.SetActive( false );
            eveningLight.SetActive( false );
            nightLight.SetActive( true );

            nightFlg = true;
        }
    }

    public bool CheckMorning () {
        return morningFlg;
    }

    public bool CheckNoon () {
        return noonFlg;
    }

    public bool CheckEvening () {
        return eveningFlg;
    }

    public bool CheckNight () {
        return nightFlg;
    }
}
