/*
 * Fills one rank row from a text template looked up by key: @s becomes the rank name and @d1 and
 * @d2 the upper and lower borders, e.g. S, 100 and 80. Tickets and points are shown as plain
 * numbers.
 */
using System;
using UnityEngine;

/// <summary>スマトリリザルトクイズランク</summary>
/// <remarks>Description</remarks>
public class csSumatoriStoryResultQuizRankItem : MonoBehaviour
{
	[SerializeField] private UILabel      _labelTitle = null;
	[SerializeField] private UILabel      _labelTickets = null;
	[SerializeField] private UILabel      _labelPoints = null;

	public void SetRank(csSumatoriQuizInfo.Rank rank)
    {
        string title = csGameManager.GetString("QZ000001");
		title = title.Replace("@s", rank.rank);
		title = title.Replace("@d1", rank.upperBodrer.ToString());
		title = title.Replace("@d2", rank.lowerBodrer.ToString());
		_labelTitle.text = title;
		_labelTickets.text = rank.ticketsReward.ToString();
		_labelPoints.text = rank.pointsReward.ToString();
    }
}
