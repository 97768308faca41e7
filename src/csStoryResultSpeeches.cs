/*
 * Shows the selected suspect's speeches and sends the player's chosen lie to the server. Init
 * fills the speech sub-list, the character info label and the thumbnail name, and ties the
 * sub-list's commit event to sendEndLiarSelection. Start then loads the thumbnail from "THUMB/",
 * so Init must run before Start. The response updates the current story info and hands off to
 * GameHandlerDetect.moveToStory.
 */
using UnityEngine;

public class csStoryResultSpeeches : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------

	[SerializeField] private UITexture _texChar			= null;
	[SerializeField] private UISprite _spriteCharBG		= null;
	[SerializeField] private UISprite _spriteChar		= null;
	[SerializeField] private UILabel _labelCharInfo		= null;
	[SerializeField] private csStoryResultSpeechesSubList _speechesSubList = null;
	private string _strThumbChar		= null;
	#endregion

	#region -- UnityFunction ----------------------------------

	protected override void Start()
	{
		base.Start();

		if (!string.IsNullOrEmpty(_strThumbChar))
		{
			_texChar.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + _strThumbChar);
		}
	}

	public override void Init(csStoryResultSwapData data) {
		_speechesSubList.init(data.SpeechList, data.SelectedLiar.CharNo);
		_speechesSubList.evSpeechItemCommitDoubt += delegate (csStoryResultSpeechInfo speechInfo) {
			// The captured data supplies the liar id and character number; only the committed
			// speech's id comes from the event.
			this.sendEndLiarSelection(data.LiarId, data.SelectedLiar.CharNo, speechInfo.SpeechId);
		};
		_strThumbChar = data.SelectedLiar.ThumbMessage;
		_labelCharInfo.text = data.SelectedLiar.CharSurvey;
    }
    /// <summary>
    /// 통신 잔당
    /// 
    /// </summary>
    /// <param name="liarId">String of liar_id. sce_master_id is alternative.</param>
    /// <param name="liarCharNo">Int of liar_char_no.</param>
    /// <param name="liarSpeechId">Int of liar_speech_id.</param>
    private void sendEndLiarSelection(string liarId, int liarCharNo, string liarSpeechId)
	{
		// Parameters go as alternating name and value pairs, three pairs in all.
		string[] param = {"sce_stage_id", liarId, "liar_char_no", liarCharNo.ToString(), "liar_speech_id", liarSpeechId};

		GM.NetMgr.SendPacket(param, csNetManager.Url_Type.DTEndLiarSelection, gameObject, receiveData);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Returns false only for an empty response; a failed result check still returns true but
		// changes nothing.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
			return false;
		
		JSONObject obj = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(obj))
		{
			switch (type)
			{
			case csNetManager.Url_Type.DTEndLiarSelection:
                {
                    string status = jsoUtil.jsoStringRead(obj, "res_data", "u_sce_status");
                    string sceMasterId = jsoUtil.jsoStringRead(obj, "res_data", "sce_master_id");
                    string stageTitle = jsoUtil.jsoStringRead(obj, "res_data", "stage_title");
                    int needTicket = jsoUtil.jsoIntRead(obj, "res_data", "consumed_hp");
                    if (C.kPROJECT == C.PROJECT.THIEF)
                    {
                        // In THIEF the ticket cost is read from consumed_coin instead of
                        // consumed_hp.
                        needTicket = jsoUtil.jsoIntRead(obj, "res_data", "consumed_coin");
                    }

                    GM.GameInfo.CurrentStoryInfo.setSceneMasterId(sceMasterId);
                    GM.GameInfo.CurrentStoryInfo.StageTitle = stageTitle;
                    GM.GameInfo.CurrentStoryInfo.NeedHPTicket = needTicket;
                    
                    string strLiarResult = jsoUtil.jsoStringRead(obj, "res_data", "liar_result");

                    int oldExp = jsoUtil.jsoIntRead(obj, "res_data", "old_exp");
                    int curExp = jsoUtil.jsoIntRead(obj, "res_data", "exp");

                    string prefix = string.Empty;
                    // Only an id as long as "01_01_01_01_01" (14 characters) gives a prefix, made
                    // of its first 8 characters; e.g. "03_02_05_01_04" gives "03_02_05". Any other
                    // length or an empty id leaves the prefix empty.
                    if (!string.IsNullOrEmpty(sceMasterId) && sceMasterId.Length == "01_01_01_01_01".Length)
                    {
                        prefix = sceMasterId.Substring(0, "01_01_01".Length);
                    }
                    GameHandlerDetect.moveToStory(prefix, needTicket, false, false , false, 0,
                       delegate () {
                           GM.MoveSceneHome();
                       }
		            );
                }
				break;
			}
		}
		
		return true;
	}

	public void OnPrev()
	{
		// Fades out, destroys this view and removes the fade-out animation, then fades back in.
		csMoveSceneAnimation.FadeOutAlpha(
			delegate(csMoveSceneAnimation animOut) {
				DestroyView();
				if (animOut != null)
					animOut.Remove();
				
				csMoveSceneAnimation.FadeInAlpha(null);
			});
	}

	public void OnInvestigateFile()
	{
	}

	public void OnReminisce()
	{
		StoryResult.LoadReminisce ();
	}
	#endregion
}
