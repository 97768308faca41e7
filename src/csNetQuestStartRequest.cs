using UnityEngine;

/// <summary>
/// Sends the character out on a quest (params quest_id, work_level). The server takes the work's
/// points; the reply's coin fields refresh the player's status and the reply itself is passed on.
/// </summary>
public class csNetQuestStartRequest : csNetRequest<JSONObject, csNetQuestStartRequest>
{
	public csNetQuestStartRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuestStart; } }

	protected override JSONObject parseContents(JSONObject jso)
	{
		csGameManager.parsingCoin(jso);
		return jso;
	}
}
