using UnityEngine;

/// <summary>
/// Skips the quiz of a stage (param sce_stage_id). The result carries nothing; OnResult gets the
/// stage id once the server has accepted.
/// </summary>
public class csNetSetSkipQuizRequest : csNetRequest<object, csNetSetSkipQuizRequest>
{
	public csNetSetSkipQuizRequest() { }

	protected override csNetManager.Url_Type UrlType { get { return csNetManager.Url_Type.QuizSetSkip; } }

	protected override object parseContents(JSONObject jso)
	{
		return GetParam("sce_stage_id");
	}
}
