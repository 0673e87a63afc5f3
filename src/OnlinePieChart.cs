/*
 * Draws a pie chart as rotated, coloured copies of a slice template placed under the roulette
 * image, then animates the roulette's fill from empty to full. Init clears old slices, turns
 * counts into percentages, lays the slices end to end and starts the reveal; Delete clears the
 * slices and empties the roulette.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnlinePieChart : MonoBehaviour
{
    [SerializeField]
    OnlineRanking onlineRanking;
    public Image roulette;
    public GameObject plate;

    void Show()
    {
        StartCoroutine(ShowAnim());
    }

    /// <summary>
    /// Adds 0.01 to the fill every 0.01 s, so the reveal takes about 100 steps, each lasting at
    /// least one frame.
    /// </summary>
    IEnumerator ShowAnim()
    {
        bool flg = true;

        roulette.fillAmount = 0.0f;

        float speed = 0.01f;

        while (flg)
        {
            roulette.fillAmount += speed;
            if (roulette.fillAmount >= 1.0f)
            {
                flg = false;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void Delete()
    {
        // Only children named exactly "Plate" are kept; Instantiate appends "(Clone)" to names, so
        // every generated slice is destroyed.
        foreach (Transform n in roulette.transform)
        {
            //落とすオブジェクト以外を削除
            if (n.name != "Plate")
            {
                Destroy(n.gameObject);
            }
        }

        roulette.fillAmount = 0.0f;
    }

    public void Init(float[] sizeList, int allData)
    {
        foreach (Transform n in roulette.transform)
        {
            //落とすオブジェクト以外を削除
            if (n.name != "Plate")
            {
                Destroy(n.gameObject);
            }
        }
        int num = sizeList.Length;

        float timer = 100.0f;
        // firstSize is one percent of the total, so each count becomes a percentage in the
        // caller's own array: a total of 200 with counts 120 and 80 gives 60 and 40.
        float firstSize = allData / 100.0f;
        for (int i = 0; i < sizeList.Length; i++)
        {
            sizeList[i] = sizeList[i] / firstSize;
        }
        if (allData != 0)
        {
            for (int i = 0; i < num; i++)
            {
                if (timer <= 0.0f) break;

                //ルーレット外枠を生成
                GameObject obj =
                Instantiate(plate) as GameObject;

                obj.transform.SetParent(roulette.transform);

                //配置
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                // The last slice takes whatever percentage timer still holds, so the slices always
                // close the circle.
                if (i == num - 1)
                {
                    //調整
                    sizeList[i] = timer;
                }

                //発生場所の選定
                obj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ((100.0f - timer) / 100.0f)  * -360.0f);
                // Each slice starts where the previous one ended: with 60 and 40, the second slice
                // is rotated -216 degrees ((100-40)/100 × -360) and filled to 0.4.
                obj.GetComponent<Image>().fillAmount = sizeList[i] / 100.0f;
                // RankingColor is indexed by slice, so it needs at least as many entries as
                // sizeList.
                obj.GetComponent<Image>().color = onlineRanking.RankingColor[i];
                obj.SetActive(true);

                timer -= sizeList[i];
            }
        }
        roulette.fillAmount = 1.0f;

        Show();
    }

}
