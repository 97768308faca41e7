using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A series of investigation items; collecting all of them earns the reward story
/// (rewardSceStageId), received once.
/// </summary>
public class csQuestSeriesInfo
{
	public string seriesId = string.Empty;
	public string title = string.Empty;
	public string message = string.Empty;
	public string rewardSceStageId = string.Empty;
	public bool isReceivedReward;
	public List<csQuestItemInfo> itemList = new List<csQuestItemInfo>();

	public bool IsComplete()
	{
		if (itemList.Count == 0)
		{
			return false;
		}
		foreach (csQuestItemInfo item in itemList)
		{
			if (!item.IsHave())
			{
				return false;
			}
		}
		return true;
	}
}
