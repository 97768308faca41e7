/*
 * Parses the quest list response into two lists kept on the request itself, which is also the
 * parse result. Series are parsed first, each with its items tagged by series id. Each quest is
 * then given every series item whose questId equals its own. Both lists are replaced on each
 * parse, so earlier results are dropped rather than merged.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the quests and the item series. Each quest's itemList holds the series items found on it.
/// </summary>
public class csNetQuestGetListRequest : csNetRequest<csNetQuestGetListRequest, csNetQuestGetListRequest>
{
	public csNetQuestGetListRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuestGetList; } }

	public List<csQuestInfo> questList = new List<csQuestInfo>();
	public List<csQuestSeriesInfo> seriesList = new List<csQuestSeriesInfo>();

	protected override csNetQuestGetListRequest parseContents(JSONObject jso)
	{
		// Series must be filled before the quest loop below, because each quest collects its items
		// from seriesList.
		seriesList = new List<csQuestSeriesInfo>();
		int seriesCount = countOf(jso, "res_data", "series_list");
		for (int i = 0; i < seriesCount; ++i)
		{
			csQuestSeriesInfo series = new csQuestSeriesInfo();
			series.seriesId = jsoUtil.GetString(jso, "series_list", i, "series_id");
			series.title = jsoUtil.GetString(jso, "series_list", i, "title");
			series.message = jsoUtil.GetString(jso, "series_list", i, "message");
			series.rewardSceStageId = jsoUtil.GetString(jso, "series_list", i, "reward_sce_stage_id");
			// Only the exact string "Y" means the reward was received. Any other value reads as
			// not received.
			series.isReceivedReward = jsoUtil.GetString(jso, "series_list", i, "is_received_reward").Equals("Y");
			int itemCount = countOf(jso, "res_data", "series_list", i, "items");
			for (int j = 0; j < itemCount; ++j)
			{
				csQuestItemInfo item = csQuestItemInfo.Parse(jso, "res_data", "series_list", i, "items", j);
				// Items carry their series id, so an item reached through a quest still knows
				// which series it belongs to.
				item.seriesId = series.seriesId;
				series.itemList.Add(item);
			}
			seriesList.Add(series);
		}

		questList = new List<csQuestInfo>();
		int questCount = countOf(jso, "res_data", "quest_list");
		for (int i = 0; i < questCount; ++i)
		{
			csQuestInfo quest = new csQuestInfo();
			quest.questId = jsoUtil.GetString(jso, "quest_list", i, "quest_id");
			quest.questTitle = jsoUtil.GetString(jso, "quest_list", i, "quest_title");
			quest.questBg = jsoUtil.GetString(jso, "quest_list", i, "quest_bg");
			quest.x = jsoUtil.jsoFloatRead(jso, "res_data", "quest_list", i, "x");
			quest.y = jsoUtil.jsoFloatRead(jso, "res_data", "quest_list", i, "y");
			// Only "R" gives Run. Any other status, including a missing one, gives Wait.
			quest.status = jsoUtil.GetString(jso, "quest_list", i, "status").Equals("R") ? csQuestInfo.StatusType.Run : csQuestInfo.StatusType.Wait;
			string finish = jsoUtil.GetString(jso, "quest_list", i, "finish_date");
			// An empty or missing finish date leaves finishdate at its default.
			if (!string.IsNullOrEmpty(finish))
			{
				quest.finishdate = csTimeChecker.getInstance.getDateTimeFromStr(finish);
			}
			int workCount = countOf(jso, "res_data", "quest_list", i, "works");
			for (int j = 0; j < workCount; ++j)
			{
				csQuestInfo.Work work = new csQuestInfo.Work();
				work.name = jsoUtil.GetString(jso, "quest_list", i, "works", j, "name");
				work.workLevel = jsoUtil.GetInt(jso, "quest_list", i, "works", j, "work_level");
				work.consumedAsPoint = jsoUtil.GetInt(jso, "quest_list", i, "works", j, "consumed_as_point");
				work.requiredSeconds = jsoUtil.GetInt(jso, "quest_list", i, "works", j, "required_seconds");
				quest.works.Add(work);
			}
			// Every series item is checked against every quest. The same item object is then
			// shared by its series and its quest, so a change made through one shows in the other.
			foreach (csQuestSeriesInfo series in seriesList)
			{
				foreach (csQuestItemInfo item in series.itemList)
				{
					if (item.questId == quest.questId)
					{
						quest.itemList.Add(item);
					}
				}
			}
			questList.Add(quest);
		}
		// Returning this means the caller reads questList and seriesList from the request itself.
		return this;
	}

	/// <summary>
	/// The path takes mixed keys and indexes, for example ("res_data", "quest_list", 2, "works")
	/// for the works of the third quest.
	/// </summary>
	private static int countOf(JSONObject jso, params object[] path)
	{
		JSONObject node = jsoUtil.jsoFind(jso, path);
		return (node != null && node.list != null) ? node.list.Count : 0;
	}
}
