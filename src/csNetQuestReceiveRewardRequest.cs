using UnityEngine;

/// <summary>
/// Receives the reward of a completed series (param series_id). OnResult gets the reward story's
/// stage id.
/// </summary>
public class csNetQuestReceiveRewardRequest : csNetRequest<string, csNetQuestReceiveRewardRequest>
{
	public csNetQuestReceiveRewardRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuestReceiveReward; } }

	protected override string parseContents(JSONObject jso)
	{
		return jsoUtil.GetString(jso, "reward_sce_stage_id");
	}
}
