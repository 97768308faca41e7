/*
 * Submits a chosen liar character for a stage and reads the server's verdict. AddLiarParams or
 * AddMindLiarParams fills the request parameters before sending. parseContents then writes the
 * returned scene master id, stage title and coin cost into the game's current story info, exposes
 * that story, and records whether the answer was correct.
 */
using UnityEngine;


public class csNetEndLiarRequest : csNetRequest<csNetEndLiarRequest, csNetEndLiarRequest> 
{
	public csNetEndLiarRequest() { }

	protected override csNetManager.Url_Type UrlType { get{ return csNetManager.Url_Type.DTEndLiarSelection; } }

	public StoryInfo StoryInfo{get;private set;}
	public bool IsCorrect{ get;private set;}

	public void AddLiarParams(string sceStageId, int liarCharNo)
	{
		AddParam("sce_stage_id", sceStageId);
		AddParam("liar_char_no", liarCharNo.ToString());
		AddParam("type", SumatoriNextType.liar.ToString());
	}

	/// <summary>
	/// Sends the same keys as AddLiarParams plus body_char_no, with type set to mindliar instead of
	/// liar.
	/// </summary>
	public void AddMindLiarParams(string sceStageId, int liarCharNo, int bodyCharNo)
	{
		AddParam("sce_stage_id", sceStageId);
		AddParam("liar_char_no", liarCharNo.ToString());
		AddParam("body_char_no", bodyCharNo.ToString());
		AddParam("type", SumatoriNextType.mindliar.ToString());

	}

	protected override csNetEndLiarRequest parseContents (JSONObject jso)
	{
		StoryInfo story = C.GM().GameInfo.CurrentStoryInfo;
		story.setSceneMasterId(jsoUtil.GetString(jso, "sce_master_id"));
		story.StageTitle = jsoUtil.GetString(jso, "stage_title");
		story.NeedHPTicket = jsoUtil.GetInt(jso, "consumed_coin");
		StoryInfo = story;
		// Only an is_correct value of exactly 1 counts as correct; 0 or any other number gives
		// false.
		IsCorrect = jsoUtil.GetInt(jso, "is_correct") == 1;
		
		return this;
	}
}
