/*
 * Shows the thief story map as a horizontal list of season cards that UICenterOnChild snaps to.
 * The first showAnimation call requests the user's map state from the server, and receiveData
 * passes the reply to parsingThiefMapUserStatus. That method merges server stage, side-story and
 * season status into the master season list and builds one card per season. Update then follows
 * whichever card is centered, keeping _centerItem current and switching the purchased badge, buy
 * button and season title when it changes. Buying a season ends by reloading the story map scene
 * focused on that season, and once map state has arrived Update can show a single investigation
 * popup.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapThiefMapMainPage : csStoryMapThiefMapBase
{
	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UICenterOnChild _centerOnChild;

	[SerializeField]
	private csStoryMapSeasonTitleLabelChanger _seasonTitle;

	[SerializeField]
	private UnityEngine.GameObject _objIsPurchasedSprite;

	[SerializeField]
	private UnityEngine.GameObject _objBtnBuy;

	/// <summary>
	/// Stage id sent by the server as focus_stage_id; its first two characters can supply
	/// _focusSeasonId.
	/// </summary>
	private string _focusStageId;

	/// <summary>
	/// Season to center on after loading; set by createInstanceFromPrefab or refreshMap's swap
	/// data, otherwise derived from _focusStageId.
	/// </summary>
	private string _focusSeasonId;

	/// <summary>
	/// Card centered right after loading, and the title source while no card has been reported
	/// centered yet.
	/// </summary>
	private csStoryMapThiefItem _focusItem;

	/// <summary>
	/// Every side_info entry from the server, including those whose stage id could not be split
	/// into a season.
	/// </summary>
	private List<ThiefSideMasterData> sideStatusList = new List<ThiefSideMasterData>();

	/// <summary>
	/// Card that UICenterOnChild last reported as centered; null until Update first sees a centered
	/// object, and the scroll and head/tail methods depend on it.
	/// </summary>
	private csStoryMapThiefItem _centerItem;

	/// <summary>
	/// Cards in master season order, matching the order in which they were added to the grid;
	/// scrolling and head/tail checks index into this list.
	/// </summary>
	private List<csStoryMapThiefItem> _itemList = new List<csStoryMapThiefItem>();

	/// <summary>
	/// Set on the first showAnimation so the map-state request is sent only once; later calls go to
	/// the tutorial check instead.
	/// </summary>
	private bool _isFinishedSendMapStatus;

	/// <summary>
	/// Set last in parsingThiefMapUserStatus so Update reads the investigation state only after the
	/// server data is stored.
	/// </summary>
	private bool _isReceivedMapStatus;

	public List<ThiefSideMasterData> SideStatusList
	{
		get
		{
			return (this.sideStatusList);
		}
	}

	public static csStoryMapThiefMapMainPage createInstanceFromPrefab(string focusSeasonId = null)
	{
		// The page panel gets foreground depth + 1 and the scroll view panel gets + 2, so the
		// cards draw above the page and both sit above whatever is already on screen.
		csStoryMapThiefMapMainPage page = csAssistFunc.LoadTargetProjectPrefab<csStoryMapThiefMapMainPage>(C.MAINROOT(), "StoryMap", "ThiefStoryMapMainPage");
		if (page != null)
		{
			page._focusSeasonId = focusSeasonId;
		}
		UIPanel panel = page.gameObject.GetComponent<UIPanel>();
		if (panel != null)
		{
			int depth = csAssistFunc.getForegroundDepth();
			depth++;
			panel.depth = depth;
			depth++;
			page._scrollView.panel.depth = depth;
		}
		return (page);
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		if (this._centerOnChild.centeredObject != null)
		{
			// Compared by Equals with _centerItem, so the badge, buy button and title change only
			// when a different card becomes centered, not on every frame.
			csStoryMapThiefItem centeredItem = this._centerOnChild.centeredObject.GetComponent<csStoryMapThiefItem>();
			if (this._centerItem != null && !this._centerItem.Equals(centeredItem))
			{
				// The badge animates only when the purchased state differs between the old and new
				// card; moving between two purchased cards leaves it shown.
				if (centeredItem.Data.IsPurchased && !this._centerItem.Data.IsPurchased)
				{
					// Stopping the running tween first keeps a half-finished show or hide from
					// fighting the new one.
					iTween.Stop(this._objIsPurchasedSprite);
					iTweenEvent.GetEvent(this._objIsPurchasedSprite, "show").Play();
				}
				else if (!centeredItem.Data.IsPurchased && this._centerItem.Data.IsPurchased)
				{
					iTween.Stop(this._objIsPurchasedSprite);
					iTweenEvent.GetEvent(this._objIsPurchasedSprite, "hide").Play();
				}
				this._centerItem = centeredItem;
				this.buyBtnShowAni(this._centerItem.isEnableBuySeasonBtn());
				this.refreshSeasonTitle();
			}
			else if (this._centerItem == null)
			{
				this._centerItem = centeredItem;
				if (this._centerItem.Data.IsPurchased)
				{
					iTween.Stop(this._objIsPurchasedSprite);
					iTweenEvent.GetEvent(this._objIsPurchasedSprite, "show").Play();
				}
				else if (!this._centerItem.Data.IsPurchased)
				{
					iTween.Stop(this._objIsPurchasedSprite);
					iTweenEvent.GetEvent(this._objIsPurchasedSprite, "hide").Play();
				}
				this.buyBtnShowAni(this._centerItem.isEnableBuySeasonBtn());
			}
		}
		if (this._isReceivedMapStatus)
		{
			StoryInfoThief currentStoryInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoThief>();
			// Once getTimeLeft returns false for the stored investigation time, the popup opens,
			// and IsShowedInvestigationCompletePopup keeps it from reopening on every frame. Its
			// OK button moves to the side story.
			if (currentStoryInfo.IsInvestigationNow)
			{
				long secondsLeft = 0L;
				string timeLeftStr = string.Empty;
				string investigationTimeStr = currentStoryInfo.InvestigationTimeStr;
				if (!csTimeChecker.getInstance.getTimeLeft(investigationTimeStr, out timeLeftStr, out secondsLeft) && !currentStoryInfo.IsShowedInvestigationCompletePopup)
				{
					currentStoryInfo.IsShowedInvestigationCompletePopup = true;
					csPopup.showPopupOK(string.Empty, string.Empty, csGameManager.GetString("ST000042"), delegate(string key)
					{
						this.OnMoveSideStory();
					}, delegate(string key)
					{
					}, null);
				}
			}
		}
	}

	private void OnDestroy()
	{
	}

	/// <summary>
	/// The BoxCollider's enabled flag doubles as the visible state, so the show or hide tween plays
	/// only on an actual change, and a hidden button cannot be tapped.
	/// </summary>
	private void buyBtnShowAni(bool show)
	{
		if (show)
		{
			UnityEngine.BoxCollider buyCollider = this._objBtnBuy.GetComponent<UnityEngine.BoxCollider>();
			if (!buyCollider.enabled)
			{
				iTween.Stop(this._objBtnBuy);
				buyCollider.enabled = true;
				iTweenEvent.GetEvent(this._objBtnBuy, "show").Play();
			}
		}
		else
		{
			UnityEngine.BoxCollider buyCollider = this._objBtnBuy.GetComponent<UnityEngine.BoxCollider>();
			if (buyCollider.enabled)
			{
				iTween.Stop(this._objBtnBuy);
				buyCollider.enabled = false;
				iTweenEvent.GetEvent(this._objBtnBuy, "hide").Play();
			}
		}
	}

	/// <summary>
	/// Prefers the centered card and falls back to the focus card, which covers the moment right
	/// after loading before Update has seen a centered object.
	/// </summary>
	private void refreshSeasonTitle()
	{
		csStoryMapThiefItem titleItem = null;
        titleItem = (this._centerItem 
              == null 
              ? this._focusItem 
              : this._centerItem);
		this._seasonTitle.setSeasonId(titleItem.Data.SceSeasonId, titleItem.Data.Title);
	}

	/// <summary>
	/// Each call loads a new card prefab, fills it with the season and appends it to both the grid
	/// and _itemList, so the two stay in the same order.
	/// </summary>
	private csStoryMapThiefItem addItem(ThiefSeasonData data)
	{
		csStoryMapThiefItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapThiefItem>(C.MAINROOT(), "StoryMap", "StoryMapThiefItem");
		item.initData(data);
		this._grid.AddChild(item.transform);
		this._itemList.Add(item);
		return (item);
	}

	/// <summary>
	/// parsingThiefMapUserStatus calls this again once data is parsed; by then the flag is set, so
	/// that call runs the side-story tutorial check.
	/// </summary>
	public override void showAnimation()
	{
		base.showAnimation();
		if (!this._isFinishedSendMapStatus)
		{
			this._isFinishedSendMapStatus = true;
			this.sendGetMapUserState();
		}
		else
		{
			this.CheckFirstSSListTutorial();
		}
	}

	/// <summary>
	/// Starts the ThiefFirstSSList tutorial only if one is pending and at least one card has a side
	/// entry whose SeasonId converts to a positive integer and is not locked. The search stops at
	/// the first such entry, so the tutorial is requested at most once per call.
	/// </summary>
	private void CheckFirstSSListTutorial()
	{
		if (!csTutorialManager.HaveTutorialWithType(csTutorialMasterInfo.StartType.ThiefFirstSSList))
		{
			return;
		}
		using (List<csStoryMapThiefItem>.Enumerator enumerator = _itemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				csStoryMapThiefItem item = enumerator.Current;
				if (item.Data.SideList != null)
				{
					using (List<ThiefSideMasterData>.Enumerator enumerator2 = item.Data.SideList.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							ThiefSideMasterData side = enumerator2.Current;
							if (csAssistFunc.ToInt(side.SeasonId) <= 0)
							{
								continue;
							}
							if (side.IsLocked)
							{
								continue;
							}
							csTutorialManager.TutorialCallback callback = new csTutorialManager.TutorialCallback(delegate(csTutorialMasterInfo info)
							{
							});
							csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.ThiefFirstSSList, null, callback);
							return;
						}
					}
				}
			}
		}
	}


	public override void scrollRight()
	{
		base.scrollRight();
		// With no cards, or nothing centered yet, there is nothing to step from.
		if (this._itemList.Count <= 0)
		{
			return;
		}
		if (this._centerItem == null)
		{
			return;
		}
		// passedCenter turns true at the centered card, and the next card after it is the target. When the
		// centered card is last, nothing moves.
		bool passedCenter = false;
		csStoryMapThiefItem nextItem = null;
		using (List<csStoryMapThiefItem>.Enumerator enumerator = this._itemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				csStoryMapThiefItem current = enumerator.Current;
				if (current.Equals(this._centerItem))
				{
					passedCenter = true;
				}
				else if (passedCenter)
				{
					nextItem = current;
					break;
				}
			}
		}
		if (nextItem != null && !this._centerItem.Equals(nextItem))
		{
			this._centerOnChild.CenterOn(nextItem.transform);
		}
	}

	/// <summary>
	/// Empty lists and a missing centered card count as the tail, so callers treat the right edge
	/// as blocked; otherwise, with 4 cards, the tail is index 3.
	/// </summary>
	public override bool isListTail()
	{
		if (this._itemList.Count <= 0)
		{
			return true;
		}
		if (this._centerItem == null)
		{
			return true;
		}
		int centerIndex = this._itemList.IndexOf(this._centerItem);
		return centerIndex == this._itemList.Count - 1;
	}

	public override void scrollLeft()
	{
		base.scrollLeft();
		if (this._itemList.Count <= 0)
		{
			return;
		}
		if (this._centerItem == null)
		{
			return;
		}
		// previousItem holds the last card seen before the centered one. If the centered card is
		// first, the loop breaks before any assignment, it stays null, and nothing moves.
		csStoryMapThiefItem previousItem = null;
		using (List<csStoryMapThiefItem>.Enumerator enumerator = this._itemList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				csStoryMapThiefItem current = enumerator.Current;
				if (current.Equals(this._centerItem))
				{
					break;
				}
				previousItem = current;
			}
		}
		if (previousItem != null && !this._centerItem.Equals(previousItem))
		{
			this._centerOnChild.CenterOn(previousItem.transform);
		}
	}

	/// <summary>
	/// Same rule as isListTail at the other end: empty or nothing centered counts as the head,
	/// otherwise only index 0 does.
	/// </summary>
	public override bool isListHead()
	{
		if (this._itemList.Count <= 0)
		{
			return true;
		}
		if (this._centerItem == null)
		{
			return true;
		}
		int centerIndex = this._itemList.IndexOf(this._centerItem);
		return centerIndex == 0;
	}

	public void OnBuyCurrentSeason()
	{
		// Spends coins on the centered season's price. Two of the callbacks open the
		// direct-purchase prompt, one does nothing, and the last reloads the map focused on the
		// season just bought.
		GameHandlerThief.useCoinForStory(this._centerItem.Data.Price, this._centerItem.Data.SceSeasonId, delegate
		{
			this.showBuyCurrentSeasonPopup();
		}, delegate
		{
			this.showBuyCurrentSeasonPopup();
		}, delegate
		{
		}, delegate
		{
			this.refreshMap(this._centerItem.Data.SceSeasonId);
		}, true);
	}

	private void showBuyCurrentSeasonPopup()
	{
		string message = csGameManager.GetString("ST000045");
		// Price is divided by 100 with integer division before it replaces @d, so a price of 1250
		// shows as 12.
		message = message.Replace("@d", (this._centerItem.Data.Price / 100).ToString());
		csPopup.showPopupYESNO(string.Empty, string.Empty, message, delegate(string key)
		{
			// The item to buy is looked up from the key-item string season_buy_item_id, and the
			// purchase targets whichever season is centered when YES is pressed.
			string buyItemId = this.GM.StrMgr.KeyItems.getString("season_buy_item_id");
			csItemInfo itemInfo = this.GM.StrMgr.Items.getItemInfoAtItemId(buyItemId);
			this.sendBuyDirectItem(this._centerItem.Data.SceSeasonId, itemInfo);
		}, delegate(string key)
		{
		}, csGameManager.GetString("SH000012"), null);
	}

	/// <summary>
	/// Forwards netaId to the base class's hide-animation finish handler.
	/// </summary>
	private void moveSideStory(string netaId)
	{
		this.hideAnimationFinishEvent(netaId);
	}

	private void refreshMap(string needFocusSeasonId)
	{
		// After the scene is rebuilt without a stack entry, the stack is cleared so going back
		// cannot return to the old map.
		csStoryMapThiefSwapData swapData = new csStoryMapThiefSwapData(csGameManager.SceneState.STORY_MAP, 17, 0);
		swapData.setData(needFocusSeasonId);
		this.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapData);
		this.GM.ClearSceneStack();
	}

	public void OnMoveBack()
	{
		GM.MoveSceneTop();
	}

	/// <summary>
	/// Calls the base handler with no id; moveSideStory is the form that passes one.
	/// </summary>
	public void OnMoveSideStory()
	{
		base.hideAnimationFinishEvent();
	}

	private void evTouchItem(ThiefSeasonData data)
	{
	}

	private void sendGetMapUserState()
	{
		// Sent with no parameters; the reply arrives in receiveData and becomes the whole map
		// through parsingThiefMapUserStatus.
		C.GM().NetMgr.SendPacket(new string[0], csNetManager.Url_Type.MyGetMapUserState, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData));
	}

	private void sendBuyDirectItem(string sceSeasonId, csItemInfo info)
	{
		// Parameters are flat name/value pairs: season id, item id and a fixed count of one.
		string[] parameter = new string[]
		{
            "sce_season_id",
            sceSeasonId,
            "item_id",
            info.ItemId,
            "cnt",
            "1"
		};
		this.GM.NetMgr.SendPacket(parameter, csNetManager.Url_Type.ShopBuyDirectItem, base.gameObject, new Func<csNetManager.Url_Type, string, bool>(this.receiveData), new Func<csNetManager.Url_Type, string, bool>(this.receiveErrorData), null);
	}

	/// <summary>
	/// Shared handler for both requests. It returns false only for an empty or null body; a reply
	/// that fails jsoResultCheck still returns true but changes nothing.
	/// </summary>
	public bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return (false);
		}
		JSONObject jso = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jso))
		{
			switch (type)
			{
			case csNetManager.Url_Type.MyGetMapUserState:
				csGameManager.jsoParsingUserStatus(jso);
				this.parsingThiefMapUserStatus(jso);
				// The movie reward view limit comes from the same map-state reply and is stored on
				// GameInfo next to the map data.
				int movieRewardViewLimit = jsoUtil.jsoIntRead(jso, "res_data", "moviereward_view_limit");
				this.GM.GameInfo.MovieRewardLimitCount = movieRewardViewLimit;
				break;
			case csNetManager.Url_Type.ShopBuyDirectItem:
				csGameManager.jsoParsingDirectItemCommonParameter(jso);
				// After a direct purchase, the map reloads focused on the season that is still
				// centered.
				this.refreshMap(this._centerItem.Data.SceSeasonId);
				break;
			}
		}
		return (true);
	}

	/// <summary>
	/// Shows the server's res_message in an OK popup; an empty body returns false and shows
	/// nothing.
	/// </summary>
	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		JSONObject jso = new JSONObject(jsonStr);
		string resMessage = jsoUtil.jsoStringRead(jso, "res_message");
		csPopup.showPopupOK(string.Empty, string.Empty, resMessage, null, string.Empty);
		return true;
	}

	private void parsingThiefMapUserStatus(JSONObject jso)
	{
		string investigationSceId = jsoUtil.jsoStringRead(jso, "res_data", "investigation_sce_id");
		string investigationTime = jsoUtil.jsoStringRead(jso, "res_data", "investigation_time");
		StoryInfoThief currentStoryInfo = this.GM.GameInfo.getCurrentStoryInfo<StoryInfoThief>();
		currentStoryInfo.InvestigationSceMasterId = investigationSceId;
		currentStoryInfo.InvestigationTimeStr = investigationTime;
		int unreadNoticeCount = jsoUtil.jsoIntRead(jso, "res_data", "unread_notice_cnt");
		this.sendNoticeCount(unreadNoticeCount);
		int badgeGachaLoginCount = jsoUtil.jsoIntRead(jso, "res_data", "badge_gacha_login_cnt");
		int badgeGachaStardustCount = jsoUtil.jsoIntRead(jso, "res_data", "badge_gacha_stardust_cnt");
		int badgeGachaMissionCount = jsoUtil.jsoIntRead(jso, "res_data", "badge_gacha_mission_cnt");
		// Negative badge counts are clamped to zero before they are passed on, so a reply of -1
		// shows as 0.
		if (badgeGachaLoginCount < 0)
		{
			badgeGachaLoginCount = 0;
		}
		if (badgeGachaStardustCount < 0)
		{
			badgeGachaStardustCount = 0;
		}
		if (badgeGachaMissionCount < 0)
		{
			badgeGachaMissionCount = 0;
		}
		this.sendGachaCount(badgeGachaLoginCount, badgeGachaStardustCount, badgeGachaMissionCount);
		List<ThiefStageData> thiefStageDataOnlyMainList = this.GM.StrMgr.SceStage.getThiefStageDataOnlyMainList();
		Dictionary<string, ThiefStageData> serverStageById = new Dictionary<string, ThiefStageData>();
		this._focusStageId = jsoUtil.jsoStringRead(jso, "res_data", "focus_stage_id");
		// An explicit focus season wins. Otherwise a focus stage id such as 03_01_02 gives season
		// 03, and an id two characters or shorter gives 00.
		if (string.IsNullOrEmpty(this._focusSeasonId))
		{
			if (this._focusStageId.Length > "00".Length)
			{
				this._focusSeasonId = this._focusStageId.Substring(0, "00".Length);
			}
			else
			{
				this._focusSeasonId = "00";
			}
		}
		int stageListCount = jsoUtil.jsoIntRead(jso, "res_data", "stage_list_cnt");
		// Server stages are keyed by sce_stage_id. Dictionary.Add throws if the same id appears
		// twice.
		for (int i = 0; i < stageListCount; i++)
		{
			string sceStageId = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "sce_stage_id");
			string sceMasterId = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "sce_master_id");
			string stageStatus = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "stage_status");
			string edType = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "ed_type");
			string nextType = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "next_type");
			int consumedCoin = jsoUtil.jsoIntRead(jso, "res_data", "stage_list", i, "consumed_coin");
			string openStageId = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "open_stage_id");
			string isPurchasedFlag = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "is_purchased");
			int playCount = jsoUtil.jsoIntRead(jso, "res_data", "stage_list", i, "play_count");
			string liarResult = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "liar_result");
			string targetId = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "target_id");
			string stageProgress = jsoUtil.jsoStringRead(jso, "res_data", "stage_list", i, "progress");
			bool focus = sceStageId.Equals(this._focusStageId);
			ThiefStageData serverStage = new ThiefStageData(sceStageId, sceMasterId, stageStatus, edType, nextType, consumedCoin, openStageId, isPurchasedFlag, playCount, liarResult, targetId, focus, stageProgress);
			serverStageById.Add(sceStageId, serverStage);
		}
		Dictionary<string, List<ThiefStageData>> stageListBySeasonId = new Dictionary<string, List<ThiefStageData>>();
		// Only main stages from master data are shown: each takes server status when its id
		// matches, and all are grouped by the first two characters of the stage id, so 03_01_02
		// falls under season 03.
		using (List<ThiefStageData>.Enumerator enumerator = thiefStageDataOnlyMainList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ThiefStageData thiefStageData = enumerator.Current;
				if (serverStageById.ContainsKey(thiefStageData.StageId))
				{
					thiefStageData.mergeStageStatus(serverStageById[thiefStageData.StageId]);
				}
				string seasonId = thiefStageData.StageId.Substring(0, "00".Length);
				if (!stageListBySeasonId.ContainsKey(seasonId))
				{
					stageListBySeasonId.Add(seasonId, new List<ThiefStageData>());
				}
				stageListBySeasonId[seasonId].Add(thiefStageData);
			}
		}
		int sideInfoCount = jsoUtil.jsoIntRead(jso, "res_data", "side_info_cnt");
		Dictionary<string, List<ThiefSideMasterData>> sideListBySeasonId = new Dictionary<string, List<ThiefSideMasterData>>();
		for (int j = 0; j < sideInfoCount; j++)
		{
			string sideSceStageId = jsoUtil.jsoStringRead(jso, "res_data", "side_info", j, "sce_stage_id");
			string lockFlag = jsoUtil.jsoStringRead(jso, "res_data", "side_info", j, "lock_flag");
			string unreadFlag = jsoUtil.jsoStringRead(jso, "res_data", "side_info", j, "unread_flag");
			string sideNewFlag = jsoUtil.jsoStringRead(jso, "res_data", "side_info", j, "side_new_flag");
			string coin = jsoUtil.jsoStringRead(jso, "res_data", "side_info", j, "consumed_coin");
			// Only ids with exactly the length of 00_00_00 yield a season and stage id; any other
			// id still gets an entry in sideStatusList, but with a null stage id and no season
			// group.
			string sideSeasonId = (!string.IsNullOrEmpty(sideSceStageId) && sideSceStageId.Length == "00_00_00".Length) ? sideSceStageId.Substring(0, "00".Length) : null;
			string sideStageId = (!string.IsNullOrEmpty(sideSceStageId) && sideSceStageId.Length == "00_00_00".Length) ? sideSceStageId.Substring(0, "00_00_00".Length) : null;
			ThiefSideMasterData item = new ThiefSideMasterData(sideStageId, lockFlag, unreadFlag, sideNewFlag, coin);
			this.sideStatusList.Add(item);
			if (!string.IsNullOrEmpty(sideSeasonId))
			{
				if (sideListBySeasonId.ContainsKey(sideSeasonId))
				{
					sideListBySeasonId[sideSeasonId].Add(item);
				}
				else
				{
					List<ThiefSideMasterData> seasonSideList = new List<ThiefSideMasterData>();
					seasonSideList.Add(item);
					sideListBySeasonId.Add(sideSeasonId, seasonSideList);
				}
			}
		}
		List<ThiefSeasonData> masterSeasonList = this.GM.StrMgr.SceSeason.getList();
		Dictionary<string, ThiefSeasonData> serverSeasonById = new Dictionary<string, ThiefSeasonData>();
		int seasonListCount = jsoUtil.jsoIntRead(jso, "res_data", "season_list_cnt");
		for (int k = 0; k < seasonListCount; k++)
		{
			string sceSeasonId = jsoUtil.jsoStringRead(jso, "res_data", "season_list", k, "sce_season_id");
			string state = jsoUtil.jsoStringRead(jso, "res_data", "season_list", k, "season_state");
			// Only the exact string Y counts as purchased; any other value, including an empty
			// one, means not purchased.
			bool isPurchased = jsoUtil.jsoStringRead(jso, "res_data", "season_list", k, "is_purchased").Equals("Y");
			string seasonProgress = jsoUtil.jsoStringRead(jso, "res_data", "season_list", k, "progress");
			// Seasons with no matching side entries get a null side list, which
			// CheckFirstSSListTutorial skips.
			List<ThiefSideMasterData> sideList = sideListBySeasonId.ContainsKey(sceSeasonId) ? sideListBySeasonId[sceSeasonId] : null;
			ThiefSeasonData serverSeason = new ThiefSeasonData(sceSeasonId, state, isPurchased, seasonProgress, sideList);
			if (serverSeasonById.ContainsKey(sceSeasonId))
			{
				MyDebug.Log(" key already exists in the dictionary. ");
			}
			serverSeasonById.Add(sceSeasonId, serverSeason);
		}
		// Master seasons take their status and stage lists from the server data. Seasons the
		// server did not list keep their master values and still get a card below.
		using (List<ThiefSeasonData>.Enumerator enumerator = masterSeasonList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ThiefSeasonData thiefSeasonData = enumerator.Current;
				if (serverSeasonById.ContainsKey(thiefSeasonData.SceSeasonId))
				{
					ThiefSeasonData statusData = serverSeasonById[thiefSeasonData.SceSeasonId];
					thiefSeasonData.mergeSeasonStatusData(statusData);
				}
				if (stageListBySeasonId.ContainsKey(thiefSeasonData.SceSeasonId))
				{
					List<ThiefStageData> stageList = stageListBySeasonId[thiefSeasonData.SceSeasonId];
					thiefSeasonData.setStageList(stageList);
				}
			}
		}
		// The card list is rebuilt from scratch in master order, and the focus card is the one
		// whose season id matches _focusSeasonId.
		this._focusItem = null;
		this._itemList.Clear();
		using (List<ThiefSeasonData>.Enumerator enumerator = masterSeasonList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				ThiefSeasonData masterSeason = enumerator.Current;
				if (!string.IsNullOrEmpty(this._focusSeasonId) && this._focusSeasonId.Equals(masterSeason.SceSeasonId))
				{
					this._focusItem = this.addItem(masterSeason);
				}
				else
				{
					this.addItem(masterSeason);
				}
			}
		}
		// If no season matched the focus id, the first card becomes the focus.
		if (this._focusItem == null)
		{
			this._focusItem = this._itemList[0];
		}
		this._scrollView.ResetPosition();
		if (this._focusItem != null)
		{
			// A very high spring strength makes the first centering on the focus card nearly
			// instant. The onFinished handler then sets the normal strength of 8 and clears
			// itself, so it runs only once.
			this._centerOnChild.springStrength = 9999f;
			this._centerOnChild.onFinished += delegate()
			{
				this._centerOnChild.springStrength = 8f;
				this._centerOnChild.onFinished = null;
			};
			this._centerOnChild.CenterOn(this._focusItem.transform);
			this.refreshSeasonTitle();
		}
		this.showAnimation();
		// Login bonus completion is recorded here, after the map has been built and shown.
		if (C.GM().GameInfo.LoginbonusInfo.IsLoginBonus)
		{
			C.GM().GameInfo.LoginbonusInfo.completeLoginBonus();
		}
		this._isReceivedMapStatus = true;
	}
}
