/*
 * Handles the buttons of a story result page. Init fills the HP label except in the THIEF project,
 * which returns before touching any label. Replay either reloads the last played story in mock
 * mode or runs a two-request retry chain: STDoOverAgain, then on success MyGetUserState, whose
 * response updates the user status before moving to the top page. OnOK asks, with a localized
 * prompt, whether to go on to the ready-story scene or return home.
 */
using UnityEngine;

public class csStoryResultPage : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------
	
	[SerializeField] private UILabel _labelLevelAfter		= null;
	[SerializeField] private UILabel _labelLevelBefore		= null;
	[SerializeField] private UILabel _labelKitaPoint		= null;
	[SerializeField] private UILabel _labelHP				= null;
	[SerializeField] private UILabel _labelDoubtSuccess		= null;
	[SerializeField] private UILabel _labelDoubtFail		= null;
	[SerializeField] private csStoryResultPageSubList _subList = null;
	[SerializeField] private UILabel _labelMessage01		= null;
	[SerializeField] private UILabel _labelResult			= null;
	[SerializeField] private UILabel _labelExp				= null;
	[SerializeField] private UILabel _labelExpPlus			= null;

    [SerializeField] private UILabel _labelUnlockStoryMessage = null;
	#endregion

	#region -- UnityFunction ----------------------------------

	public override void Init(csStoryResultSwapData data) {
		if (data != null) {
			if(C.kPROJECT == C.PROJECT.THIEF) {
				return;
			}

			_labelHP.text = "labelHP = " + this.GM.GameInfo.StatusInfo.HP;
		}
	}

	public void OnThiefNextStory() {
		this.GM.MoveSceneHome();
	}

	public void OnThiefSubList() {
        GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, new csSceneSwapData(csGameManager.SceneState.TOPPAGE, (byte)0, (byte)0));
    }

	public void OnReplay() {
		if(GM.bMockMode) {
			// Mock mode skips the server and reloads the story from the index held in
			// GameInfo._debugLastPlayIdx.
			string replayId = GM.GameInfo._debugLastPlayIdx;
			csLoadStorySwapData q = new csLoadStorySwapData(csGameManager.SceneState.TEST_MOCK, 5, 0, replayId);
			GM.MoveScene(csGameManager.SceneState.LOAD_STORY, q);					
		}
		else {
			sendRetry();
		}
	}

	public void OnOK() {
		string promptOK = csGameManager.GetLocalString("TE000003");
		// The @1s and @2s placeholders in the localized text are replaced by the current stage and
		// scene numbers.
		promptOK = promptOK.Replace("@1s", GM.GameInfo.CurrentStoryInfo.StageNo);
		promptOK = promptOK.Replace("@2s", GM.GameInfo.CurrentStoryInfo.SceneNo);
		         
		csPopup.showPopupYESNO(string.Empty, string.Empty, promptOK, 
		         (key) => {
					GM.MoveScene(csGameManager.SceneState.READY_STORY, new csSceneSwapData());
		         },
		         (key2) => {
					GM.MoveSceneHome();
		         },
		         csGameManager.GetLocalString("TE000004"),
		         csGameManager.GetLocalString("TE000005"));
	}

	/// <summary>
	/// 통신 잔당
	/// 프로젝트 머니에서 사용함. 단순히 do_over_again.php => get_user_state.php 를 연달아 처리함.
	/// </summary>
	
	private void sendRetry()
	{
		string[] param = {};
		
		GM.NetMgr.SendPacket(param, csNetManager.Url_Type.STDoOverAgain, gameObject, receiveData);
	}	

	private void sendGetUserStates()
	{
		string[] param = {};
		
		GM.NetMgr.SendPacket(param, csNetManager.Url_Type.MyGetUserState, gameObject, receiveData);
	}

	/// <summary>
	/// Shared by both requests in the chain. An empty response returns false and any other returns
	/// true; only a passing result check moves the chain on, STDoOverAgain to the next request and
	/// MyGetUserState to the top page.
	/// </summary>
	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
			return false;
		
		JSONObject obj = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(obj))
		{
			switch (type)
			{
			case csNetManager.Url_Type.STDoOverAgain:
				sendGetUserStates();
				break;
			case csNetManager.Url_Type.MyGetUserState:
                csGameManager.jsoParsingUserStatus(obj);

                GM.MoveScene(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
				break;
			}
		}
		
		return true;
	}

    #endregion
}
