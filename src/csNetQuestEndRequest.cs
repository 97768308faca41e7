using UnityEngine;

/// <summary>
/// Brings the character back from a finished quest (param quest_id): the item found, whether it
/// is new to the player, and the series it completed, if any.
/// </summary>
public class csNetQuestEndRequest : csNetRequest<csNetQuestEndRequest, csNetQuestEndRequest>
{
	public csNetQuestEndRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuestEnd; } }

	public csQuestItemInfo getItemInfo;
	public bool isNewItem;
	/// <summary>The completed series (only its seriesId is filled), or null.</summary>
	public csQuestSeriesInfo completeSeriesInfo;

	protected override csNetQuestEndRequest parseContents(JSONObject jso)
	{
		getItemInfo = csQuestItemInfo.Parse(jso, "res_data", "get_item");
		isNewItem = jsoUtil.GetString(jso, "is_new_item").Equals("Y");

		string seriesId = jsoUtil.GetString(jso, "complete_series_id");
		completeSeriesInfo = null;
		if (!string.IsNullOrEmpty(seriesId))
		{
			completeSeriesInfo = new csQuestSeriesInfo();
			completeSeriesInfo.seriesId = seriesId;
		}
		return this;
	}
}
