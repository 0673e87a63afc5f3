/*
 * Fills a ranking chart for one ranking kind. The rows get their index and colour from the chosen
 * array, and the pie chart gets the top five counts against that kind's total. The rows then slide
 * in from x=700 one after another, and Delete clears the pie and parks the rows back at x=700.
 */
using UnityEngine;

/// <summary>
/// オンラインランキングのチャートドラムロール
/// </summary>
public class OnlineChart : MonoBehaviour {
	public enum CHART_TYPE {
		ADDRESS,
		CLUB,
		SUBJECT,
	}


	[SerializeField]
	private OnlineRanking onlineRanking = null;
	public CHART_TYPE ChartType;

	[SerializeField]
	private OnlineRankingData[] rankList = null;

	[SerializeField]
	private OnlinePieChart pieChart = null;



	public void Delete() {
		pieChart.Delete();

		for (int i = 0; i < rankList.Length; i++) {
			rankList[i].gameObject.transform.localPosition = new Vector3(700, rankList[i].gameObject.transform.localPosition.y, rankList[i].gameObject.transform.localPosition.z);
		}
	}

	public void Show(NiftyNetwork.RANKING_KIND kind, NiftyNetwork.ReturnData.ProfileRanking ranking) {
		SetRankingData(kind, ranking);

		// Any kind not listed keeps the address ranking, as SetRankingData does.
		NiftyNetwork.ProfileData[] profileDataArray = ranking.addressRankArray;
		int totalAllComp = ranking.addressRankAll;

		switch (kind) {
			case NiftyNetwork.RANKING_KIND.ADDRESS:
				profileDataArray = ranking.addressRankArray;
				totalAllComp = ranking.addressRankAll;
				break;
			case NiftyNetwork.RANKING_KIND.CLUB:
				profileDataArray = ranking.clubRankArray;
				totalAllComp = ranking.clubRankAll;
				break;
			case NiftyNetwork.RANKING_KIND.SUBJECT:
				profileDataArray = ranking.subjectRankArray;
				totalAllComp = ranking.subjectRankAll;
				break;
			default:
				break;
		}

		// The array has six slots but only the first five are filled, so the sixth stays 0. Counts
		// and the total are both scaled by 100; for example, count 12 becomes 1200 against a total
		// of 50, which becomes 5000.
		float[] countTotalArray = new float[6];
		// profileDataArray needs at least five entries here.
		for (int i = 0; i < 5; i++) {
			countTotalArray[i] = profileDataArray[i].count * 100f;
		}
		int comp = totalAllComp * 100;

		pieChart.Init(countTotalArray, comp);

		for (int i = 0; i < rankList.Length; i++) {
			rankList[i].gameObject.transform.localPosition = new Vector3(700, rankList[i].gameObject.transform.localPosition.y, rankList[i].gameObject.transform.localPosition.z);

			// Row 0 starts after 0.5 seconds, row 1 after 0.65 and row 2 after 0.8, and each takes
			// 0.3 seconds to reach x=0.
			float ddd = (float)i * 0.15f + 0.5f;
			iTween.MoveTo(rankList[i].gameObject, iTween.Hash("x", 0, "time", 0.3f,
				"islocal", true, "delay", ddd, "easetype", iTween.EaseType.easeOutQuad));
		}
	}

	private void SetRankingData(NiftyNetwork.RANKING_KIND kind, NiftyNetwork.ReturnData.ProfileRanking ranking) {
		NiftyNetwork.ProfileData[] profileDataArray = ranking.addressRankArray;
		switch (kind) {
			case NiftyNetwork.RANKING_KIND.ADDRESS:
				profileDataArray = ranking.addressRankArray;
				break;
			case NiftyNetwork.RANKING_KIND.CLUB:
				profileDataArray = ranking.clubRankArray;
				break;
			case NiftyNetwork.RANKING_KIND.SUBJECT:
				profileDataArray = ranking.subjectRankArray;
				break;
			default:
				break;
		}

		for (int i = 0; i < rankList.Length; i++) {
			OnlineRankingData.RANK_TYPE rankType = OnlineRankingData.RANK_TYPE.EQUAL;
			// This needs as many entries in profileDataArray and onlineRanking.RankingColor as
			// there are rows; every row gets rank type EQUAL.
			rankList[i].SetData(i, profileDataArray[i].index, onlineRanking.RankingColor[i], rankType);
		}
	}
}
