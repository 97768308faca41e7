using UnityEngine;

/// <summary>
/// Ends the wait of a running quest at once (param quest_id), paid on the server. OnResult gets
/// the quest id.
/// </summary>
public class csNetQuestShortenRequest : csNetRequest<string, csNetQuestShortenRequest>
{
	public csNetQuestShortenRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuestShorten; } }

	protected override string parseContents(JSONObject jso)
	{
		csGameManager.parsingCoin(jso);
		return GetParam("quest_id");
	}
}
