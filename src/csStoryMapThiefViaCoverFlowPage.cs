/*
 * Runs the thief story map page: it starts hidden, shows server notices, fetches the player's map
 * state and hands the parsed seasons and side stages to the cover-flow controller. setMainView or
 * setSideView begins the flow, showing the login gacha popup first when csThiefGachaLoginCount
 * asks for it. roundNotice then waits for the notice controller to finish before sending
 * MyGetMapUserState. receiveData routes a first-time player straight into the main story. For
 * other players, parsingThiefMapUserStatus builds the lists that showStoryMapView and the
 * another-story list page use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 盗者のビア・カバーフローのメイン. /////////////////////////////////////
/// </summary>
public class csStoryMapThiefViaCoverFlowPage : csFullSCComponentBase
{

	public csStoryMapThiefViaCoverFlowController _viaCoverFlowController;

	List<ThiefSideMasterData> _sideStatusList = new List<ThiefSideMasterData> ();
	public List<ThiefSideMasterData > SideStatusList { get { return _sideStatusList; } }


	private csNoticeController _noticeController;

	// 表示用
	private string _focusSeasonId;		// シーズンID
	private string _focusStageId;		// ステージID
	private string _focusAnotherStageId ;

	protected override void Awake ()
	{
		base.Awake ();
		UIPanel p = gameObject.GetComponent<UIPanel> ();
		// The panel starts fully transparent and is only revealed after the map state is parsed,
		// or after the another-story list closes.
		p.alpha = 0f;
		_viaCoverFlowController.OnPressedAnotherStoryCallbackMethod = OnPressedAnotherStoryButtonOfController;

		var realone = gameObject.transform.Find ("Content").gameObject;
		// The Content object stays inactive for a first-time player, whose map state response
		// moves straight to the main story.
		realone.SetActive (!GM.GameInfo.UserInfo.IsFirstTimePlay);


		_noticeController = gameObject.GetComponent<csNoticeController> ();
	}

	protected override void Start ()
	{
		base.Start ();

		// When Extras.GetFreeSpaceAtMB returns under 200, a warning popup is shown, and the page
		// still continues.
		if (Extras.GetFreeSpaceAtMB () < 200)
		{
			csPopup.showFitPopup (ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString ("ER000015"));
		}
	}

	public void setSideView (string focusAnotherStageId)
	{
		// A non-empty id here replaces the server's focus_ss_stage_id during parsing, and the flag
		// makes showStoryMapView open the another-story list instead of revealing this page.
		_focusSwapAnotherStageId = focusAnotherStageId;
		_isFirstViewAnotherPage = true;

		if (csThiefGachaLoginCount.IsNeedLoginGacha ()) {
			csThiefStarLoginPopop popup = csThiefStarLoginPopop.showPopup ();
			popup.evGachaComplete += () => {
				StartCoroutine (roundNotice ());
			};
		} else {
			StartCoroutine (roundNotice ());	
		}
	}

	bool _isFirstViewAnotherPage;
	string _focusSwapAnotherStageId;

	public void setMainView ()
	{
		// Unlike setSideView, this skips the login gacha popup for a first-time player.
		if (csThiefGachaLoginCount.IsNeedLoginGacha () && !GM.GameInfo.UserInfo.IsFirstTimePlay) {
				csThiefStarLoginPopop popup = csThiefStarLoginPopop.showPopup ();
				popup.evGachaComplete += () => {
						StartCoroutine (roundNotice ());	
				};
		} else {
			StartCoroutine (roundNotice ());	
		}
	}


	private void showStoryMapView (JSONObject jso)
	{	
		// For the side view the panel stays hidden and the another-story list opens over it;
		// otherwise the page becomes visible at once.
		if (_isFirstViewAnotherPage) {
			OnPressedAnotherStoryButtonOfController ();
		} else {
			UIPanel p = gameObject.GetComponent<UIPanel> ();
			p.alpha = 1f;
		}

		// The mission popup is shown in both cases, and the controller's OnMoveGachaMission runs
		// from its callback.
		GameHandlerThief.showMissionPopup (jso , () =>
		{
				_viaCoverFlowController.OnMoveGachaMission ();
		});
	}

	private IEnumerator roundNotice ()
	{
		MyDebug.Log ("RoundNotice");

		bool isNoticeFinished = false;
		// The loop below polls this captured flag once per frame until the notice controller
		// reports it is done, then waits one more frame before the state request.
		_noticeController.evFinishedNotice += () => {
			isNoticeFinished = true;
		};

		_noticeController.StartNotice ();

		while (!isNoticeFinished) {
			yield return null;
		}

		yield return null;

		sendGetMapUserState ();
	}


	private void sendGetMapUserState ()
	{
		// The state request sends no parameters and registers no error handler.
		string[] param = { };
		C.GM ().NetMgr.SendPacket (param, csNetManager.Url_Type.MyGetMapUserState, this.gameObject, this.receiveData);
	}
	
	public bool receiveData (csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals (string.Empty))
			return false;
		
		JSONObject jso = new JSONObject (jsonStr);
		if (jsoUtil.jsoResultCheck (jso))
		{	
			switch (type)
			{
			case csNetManager.Url_Type.MyGetMapUserState:
				csGameManager.jsoParsingUserStatus (jso);
				
				/////////////////////////////////////////////// ADD THIEF
				if (GM.GameInfo.UserInfo.IsFirstTimePlay == true)
				{
					string focusStageSceMasterId = GM.GameInfo.CurrentStoryInfo.SceMasterId;
					// The id must have the length of a five-part id such as 01_02_03_04_05, 14
					// characters; its first 8 characters, 01_02_03 here, are the season id passed
					// to moveMainStory.
					if (!string.IsNullOrEmpty(focusStageSceMasterId) && focusStageSceMasterId.Length == ("00_00_00_" + "00_00").Length)
					{
						string seasonId = focusStageSceMasterId.Substring(0, ("00_00_00").Length);
						int hpTicket = GM.GameInfo.CurrentStoryInfo.NeedHPTicket;
						
						// サーバーから登録されているSceMasterIdとSEASONIDをセットする.
						GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP,
						                               seasonId,
						                               hpTicket);
					}
					else {
						csPopup.showPopup (ePOPUP_TYPE.OK, "ERROR", "Not found user status data");
					}
				}
				else {
					// Parsing runs before showStoryMapView so the controller has its lists and the
					// another-story data is ready if the side view opens it.
					parsingThiefMapUserStatus (jso);
					int movieRewardLimit = jsoUtil.jsoIntRead (jso, "res_data", "moviereward_view_limit");

					GM.GameInfo.MovieRewardLimitCount = movieRewardLimit;

					showStoryMapView (jso);

					// ログインボーナス
					if (C.GM ().GameInfo.LoginbonusInfo.IsLoginBonus)
					{
						// A pending login bonus is marked complete once the map has been shown.
						C.GM ().GameInfo.LoginbonusInfo.completeLoginBonus ();
					}

				}
				break;
			}
			 
		}
		
		return true;
	}

	void parsingThiefMapUserStatus (JSONObject jso)
	{
		string investigationStageSceId = jsoUtil.jsoStringRead (jso, "res_data", "investigation_sce_id");
		string investigationTime = jsoUtil.jsoStringRead (jso, "res_data", "investigation_time");
		
		StoryInfoThief storyInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoThief>();
		storyInfo.InvestigationSceMasterId = investigationStageSceId;
		storyInfo.InvestigationTimeStr = investigationTime;	
		
		int noticeCount = jsoUtil.jsoIntRead (jso, "res_data", "unread_notice_cnt");
		
		_viaCoverFlowController.setNoticeCount (noticeCount);
		
		// ガチャのカウント
		int gachaLoginCount = jsoUtil.jsoIntRead (jso, "res_data", "badge_gacha_login_cnt");
		int gachaStarduestCount = jsoUtil.jsoIntRead (jso, "res_data", "badge_gacha_stardust_cnt");
		int gachaMissionCount = jsoUtil.jsoIntRead (jso, "res_data", "badge_gacha_mission_cnt");
		
		_viaCoverFlowController.setGachaCount (gachaLoginCount , gachaStarduestCount , gachaMissionCount);

		_focusSeasonId = "00";
		_focusStageId = jsoUtil.jsoStringRead (jso, "res_data", "focus_stage_id");
		// focus_ss_stage_id is the default another-story focus; an id given to setSideView takes
		// precedence.
		_focusAnotherStageId = jsoUtil.jsoStringRead (jso, "res_data", "focus_ss_stage_id");
		
		if (!string.IsNullOrEmpty (_focusSwapAnotherStageId)) {
			_focusAnotherStageId = _focusSwapAnotherStageId;
		}
		
		if (string.IsNullOrEmpty (_focusSeasonId) && _focusStageId.Length > ("00").Length)
		{
			_focusSeasonId = _focusStageId.Substring(0, ("00").Length);
		}
		
		
		
		//// すべてのメインステージを取得.
		csStoryMapThiefSwapData swapData = GM.CheckSwapData<csStoryMapThiefSwapData>();
		// A non-empty FocusSeasonId in the swap data replaces the focus stage id used for the
		// season stage lists and the cover flow.
		if (swapData != null && !string.IsNullOrEmpty(swapData.FocusSeasonId)) {
			_focusStageId = swapData.FocusSeasonId;
		}
		
		// すべてのメインステージ取得 Start
		_listStage = GM.StrMgr.SceStage.getThiefStageDataOnlyMainList();
		
		// 完了ステージの状態、次のステージのステータス.
		Dictionary<string, List<ThiefStageData>> seasonStageMap = GM.StrMgr.SceStage.getThiefSeasonMainStageList(jso, _listStage, _focusStageId);
		
		// サイドステージは完了していればそれで良い。.
		Dictionary<string, List<ThiefSideMasterData>> listSideStage = GM.StrMgr.SceStage.getThiefSeasonSideStageList(jso);
		
		// すべてのステージのデータ取得
		List<ThiefSeasonData> seasonList = GM.StrMgr.SceSeason.getThiefSeasonList(jso, listSideStage);
		
		// シーズンのステージリストセット
		foreach (ThiefSeasonData seasonData in seasonList)
		{
			// Seasons missing from the stage map are left without a new stage list.
			if (seasonStageMap.ContainsKey(seasonData.SceSeasonId))
			{
				var table = seasonStageMap[seasonData.SceSeasonId];
				seasonData.setStageList(table);
			}
		}
		
		_viaCoverFlowController.CreateCoverFlowList (seasonList , listSideStage , _focusStageId);
		
		// sideの処理 Start
		int sideCount = jsoUtil.jsoIntRead(jso, "res_data", "pickup_side_cnt");
		// A zero or negative count gives an empty list, since the capacity is clamped to 0 and the
		// loop does not run.
		List<string> pickupSideIdList = new List<string>(sideCount > 0 ? sideCount : 0);
		for (int i = 0; i < sideCount; i++)
		{
			pickupSideIdList.Add(jsoUtil.jsoStringRead(jso, "res_data", "pickup_side", i, "sce_stage_id"));
		}
		
		_sideMasterDataList = GM.StrMgr.SceStage.getAllThiefSideListStatus(jso, false);
		// すべてのサイドステージ取得 Start
		List<ThiefSideMasterData> sideStageMasterDatas = GM.StrMgr.SceStage.getAllThiefSideListStatus(jso, true);
		
		// 表示するサイドのステージデータ.
		List<ThiefSideMasterData> pickupSideStageMasterDatas = new List<ThiefSideMasterData>(pickupSideIdList.Count);
		// Pickups follow the server's pickup_side order; each id takes the first matching side
		// stage, and ids with no match are left out.
		foreach (string pickUpSideId in pickupSideIdList)
		{
			foreach (ThiefSideMasterData sideData in sideStageMasterDatas)
			{
				if (pickUpSideId.Equals(sideData.StageId))
				{
					pickupSideStageMasterDatas.Add(sideData);
					break;
				}
			}
		}
		
		// サイドのステージの数をカウント.
		int noticedSideStageCnt = 0;
		// Counts side stages that are unread and not locked across every season; this count goes
		// to setNoticeCount after the server's unread notice count.
		foreach (string seasonId in listSideStage.Keys)
		{
			foreach (ThiefSideMasterData stage in listSideStage[seasonId])
			{
				if (stage.IsUnRead && !stage.IsLocked)
					noticedSideStageCnt++;
			}
		}
		
		_viaCoverFlowController.setNoticeCount(noticedSideStageCnt);
		
		// Side or Another
		_anotherStoryList = GM.StrMgr.SceAnotherMaster.getList();
		
		// The new-side-story frame shows only when new_sidestory_flag is exactly Y.
		bool isHaveNewStory = jsoUtil.jsoStringRead(jso, "res_data", "new_sidestory_flag").Equals("Y");
		_viaCoverFlowController.CreatePickupSideList(pickupSideStageMasterDatas , isHaveNewStory);
	}

	#region // AnotherStoryList

	List<ThiefStageData> _listStage;

	List<ThiefSideMasterData> _sideMasterDataList;
	List<ThiefAnotherData> _anotherStoryList;

	/// <summary>
	/// Given to the another-story list page as its close callback, making this page visible again.
	/// </summary>
	private void OnClosedAnotherStoryPopup ()
	{
		UIPanel p = gameObject.GetComponent<UIPanel> ();
		p.alpha = 1f;
	}
	
	private void OnPressedAnotherStoryButtonOfController ()
	{
		// 演出を入れて、フェードしてから遷移する形にします。
		csMoveSceneAnimation.FadeOutAlpha (delegate (csMoveSceneAnimation anim) {
			// Uses _listStage, _sideMasterDataList, _anotherStoryList and _focusAnotherStageId set
			// by parsingThiefMapUserStatus. The page is hidden inside the fade callback, then the
			// list page is loaded, given the swap data and initialized, and the fade animation is
			// removed last.
			UIPanel p = gameObject.GetComponent<UIPanel> ();
			p.alpha = 0f;

			// Swap Data
			csThiefAnotherStorySwapData moveData = new csThiefAnotherStorySwapData (
			                                                                        csGameManager.SceneState.STORY_MAP,
			                                                                        0,
			                                                                        17,
			                                                                        _focusAnotherStageId , _listStage , _sideMasterDataList , _anotherStoryList);

			// ここで シーンを遷移
			csAnotherStoryPage page = csAssistFunc.LoadTargetProjectPrefab<csAnotherStoryPage> (C.MAINROOT (), string.Empty, "AnotherStoryListPage");

			page.OnClosedPopup = OnClosedAnotherStoryPopup;

			page.SetDataSource (moveData);
			page.Initialize ();

			anim.Remove ();
		});
	}
	#endregion // AnotherStoryList

}
