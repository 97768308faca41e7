using UnityEngine;

/// <summary>
/// Sends the player's answers (params sce_stage_id, selected_numbers) and gets the quiz result.
/// The rewards are already applied on the server; the reply's coin fields refresh the player's
/// status.
/// </summary>
public class csNetEndQuizRequest : csNetRequest<csSumatoriQuizResultInfo, csNetEndQuizRequest>
{
	public csNetEndQuizRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuizEndQuizSelect; } }

	protected override csSumatoriQuizResultInfo parseContents(JSONObject jso)
	{
		csGameManager.parsingCoin(jso);

		csSumatoriQuizResultInfo info = new csSumatoriQuizResultInfo();
		info.rank = jsoUtil.GetString(jso, "rank");
		info.ticketsReward = jsoUtil.GetInt(jso, "tickets_reward");
		info.pointsReward = jsoUtil.GetInt(jso, "points_reward");
		info.characterImage = jsoUtil.GetString(jso, "character_image");
		info.conclusionMessage = jsoUtil.GetString(jso, "conclusion_message");
		return info;
	}
}
