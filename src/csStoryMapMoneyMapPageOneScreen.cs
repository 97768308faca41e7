/*
 * Drives the money story map page: setData parses the target scene master ID into a PageInfo,
 * loads that season's data list, marks the first matching season, stage and scene as focused, and
 * sends the map user-state request. receiveData handles the response. It copies HP and story info
 * into the game state, merges per-scene user data into _seasonDataList as it stands at that
 * moment, resets clear, new and lock flags, and then calls evShowPage. evShowPage builds the field
 * through a generator attached to the scroll view and scrolls to the focused stage. Header
 * buttons, recommended-item buttons and the HP countdown label lead to the shop, HP recovery or a
 * map reload.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ストミャップ画面マネー:マップページ1.
/// </summary>
public class csStoryMapMoneyMapPageOneScreen : csFullSCComponentBase
{
	/// <summary>
	/// ページ情報.
	/// </summary>
	public class PageInfo
	{
		/// <summary>
		/// Raw ID as passed in, kept even when it cannot be split into five parts.
		/// </summary>
		private string _focusSceMasterId;

		/// <summary>
		/// These stay null until setData fills them, and setData writes each only while it is still
		/// null, so the first match wins.
		/// </summary>
		private MoneySeasonData _focusSeasonData;
		private MoneyStageData _focusStageData;
		private MoneySceneData _focusSceneData;

		/// <summary>
		/// Each numeric ID stays -1 unless the master ID has at least five underscore-separated
		/// parts, so -1 means it was not parsed.
		/// </summary>
		private int _focusSceSeasonIdNum = -1;
		private int _focusSceRouteIdNum = -1;
		private int _focusSceStageIdNum = -1;
		private int _focusSceSceneIdNum = -1;
		private int _focusScePartIdNum = -1;

		/// <summary>
		/// 指定シーンマスターID情報で初期化.
		/// </summary>
		/// <param name="focusSceMasterId">Focus sce master identifier.</param>
		public PageInfo(string focusSceMasterId)
		{
			_focusSceMasterId = focusSceMasterId;

			if(!string.IsNullOrEmpty(_focusSceMasterId))
			{
				// For example "1_2_3_4_5" gives season 1, route 2, stage 3, scene 4 and part 5;
				// parts after the fifth are ignored, and with fewer than five parts every ID stays
				// -1.
				string[] splitIds = _focusSceMasterId.Split('_');
				if(5 <= splitIds.Length)
				{
					_focusSceSeasonIdNum	= csAssistFunc.ToInt(splitIds[0]);
					_focusSceRouteIdNum		= csAssistFunc.ToInt(splitIds[1]);
					_focusSceStageIdNum		= csAssistFunc.ToInt(splitIds[2]);
					_focusSceSceneIdNum		= csAssistFunc.ToInt(splitIds[3]);
					_focusScePartIdNum		= csAssistFunc.ToInt(splitIds[4]);
				}
			}
		}

		/// <summary>
		/// フォーカスしているシーンマスター ID.
		/// </summary>
		/// <value>The current focus sce master identifier.</value>
		public string FocusSceMasterId
		{
			get
			{
				return _focusSceMasterId;
			}
		}

		/// <summary>
		/// フォーカスしているシーズンID.
		/// </summary>
		public int FocusSeasonIdNum
		{
			get
			{
				return _focusSceSeasonIdNum;
			}
		}

		/// <summary>
		/// フォーカスしているルートID.
		/// </summary>
		public int FocusRouteIdNum
		{
			get
			{
				return _focusSceRouteIdNum;
			}
		}

		/// <summary>
		/// フォーカスしているステージID.
		/// </summary>
		public int FocusStageIdNum
		{
			get
			{
				return _focusSceStageIdNum;
			}
		}

		/// <summary>
		/// フォーカスしているシーンID.
		/// </summary>
		public int FocusSceneIdNum
		{
			get
			{
				return _focusSceSceneIdNum;
			}
		}

		/// <summary>
		/// フォーカスしているパートID.
		/// </summary>
		public int FocusPartIdNum
		{
			get
			{
				return _focusScePartIdNum;
			}
		}

		/// <summary>
		/// フォーカスしているシーズンデータ
		/// </summary>
		/// <value>The focus sea son data.</value>
		public MoneySeasonData FocusSeasonData
		{
			get
			{
				return _focusSeasonData;
			}
			set
			{
				_focusSeasonData = value;
			}
		}

		/// <summary>
		/// フォーカスしているステージデータ
		/// </summary>
		public MoneyStageData FocusStageData
		{
			get
			{
				return _focusStageData;
			}
			set
			{
				_focusStageData = value;
			}
		}

		/// <summary>
		/// フォーカスしているシーンデータ
		/// </summary>
		public MoneySceneData FocusSceneData
		{
			get
			{
				return _focusSceneData;
			}
			set
			{
				_focusSceneData = value;
			}
		}
	}

	/// <summary>
	/// Replaced on each setData call and null before the first, so the GetFocus methods below need
	/// setData to have run.
	/// </summary>
	private PageInfo _currentPageInfo = null;		//!< ページ情報.
	public PageInfo CurrentPageInfo
	{
		get
		{
			return _currentPageInfo;
		}
	}

	[SerializeField]
	private csStoryHPLabelCount _labelHPCount;		//!< HP回復カウント

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private UIWidget _widgetDescription;

	/// <summary>
	/// Set by evShowPage and read by ScrollToFocusStage, so the scroll needs the page to have been
	/// shown first.
	/// </summary>
	private csStoryMapMoneyFieldGenerator _rootSeasonGenerators;				//!< ルートシーズン.

	/// <summary>
	///マネー用シーズンデータリスト.
	/// </summary>
	private List<MoneySeasonData> _seasonDataList = new List<MoneySeasonData>();

	[SerializeField]
	private csRecommandCoinMoneyOnlyButton[] _recommandItemBuyBtns;

	protected override void Awake()
	{
		base.Awake();

		// Called once directly so the label has a target time from the start, then hooked so every
		// finished countdown reloads the latest recovery time.
		evFinishedHPCount();
		_labelHPCount.evFinishedCount += evFinishedHPCount;

		// Each recommended purchase button reloads the story map through evRecommandItem when its
		// purchase finishes.
		if(_recommandItemBuyBtns != null){
			foreach(csRecommandCoinMoneyOnlyButton c in _recommandItemBuyBtns){
				c.evFinishedBuyCoin += evRecommandItem;
			}
		}
	}
	
	private void Update()
	{
		float	alpha = 1.0f;
		float	viewWidth;
		float	scrollX;

		viewWidth = _scrollView.panel.width;
		scrollX	= _scrollView.transform.localPosition.x;
		// The description fades only once the content has moved left past half the panel width
		// plus 100 more units. Example with width 1000 and x -700: scrollX becomes |-700+500| =
		// 200, above 100, so alpha is 1 - 200/1000*4 = 0.2, and from x -750 on it clamps to 0.
		if(scrollX < -viewWidth * 0.5f)
		{
			scrollX = Mathf.Abs(_scrollView.transform.localPosition.x + _scrollView.panel.width * 0.5f);

			if(100.0f < scrollX)
			{
				alpha = Mathf.Clamp01(alpha - scrollX / _scrollView.panel.width * 4.0f);
			}
		}

		// Writes only when the value differs, so an unchanged alpha leaves the widget untouched
		// each frame.
		if(_widgetDescription.alpha != alpha)
		{
			_widgetDescription.alpha = alpha;
		}
	}

	/// <summary>
	/// Unhooks exactly the handlers Awake added, so the label and buttons keep no reference to this
	/// destroyed page.
	/// </summary>
	private void OnDestroy()
	{
		_labelHPCount.evFinishedCount -= evFinishedHPCount;

		if(_recommandItemBuyBtns != null){
			foreach(csRecommandCoinMoneyOnlyButton c in _recommandItemBuyBtns){
				c.evFinishedBuyCoin -= evRecommandItem;
			}
		}
	}

	#region データーセット.
	/// <summary>
	/// データセット.
	/// </summary>
	/// <param name="jumpSceneId">Jump scene identifier.</param>
	public void setData(string jumpSceneId = null)
	{
		// With no ID given, falls back to the scene master ID of the current story in the game
		// info.
		if(string.IsNullOrEmpty(jumpSceneId))
		{
			jumpSceneId = GM.GameInfo.CurrentStoryInfo.SceMasterId;
		}
		_currentPageInfo = new PageInfo(jumpSceneId);

		// The response to this request is handled in receiveData, which merges into whatever
		// _seasonDataList holds at that time.
		this.sendGetMapUserState();

		_seasonDataList.Clear();
		// The list is fetched by the parsed season ID; an unparsed ID asks for season -1.
		_seasonDataList = GM.StrMgr.SceRoute.getList(_currentPageInfo.FocusSeasonIdNum);

		// A season already flagged IsFocus takes precedence; only when none is found does the loop
		// below choose one by season number.
		_currentPageInfo.FocusSeasonData = _seasonDataList.Find((x) => { return x.IsFocus; });

		// Focusシーンの取得と、設定データのFocusフラグセット
		foreach(MoneySeasonData seasonItem in _seasonDataList)
		{
			//シーズンのFoucsフラグセット
			if(_currentPageInfo.FocusSeasonData == null && seasonItem.SceSeasonNum == _currentPageInfo.FocusSeasonIdNum)
			{
				seasonItem.IsFocus = true;
				_currentPageInfo.FocusSeasonData = seasonItem;
			}
			// Stages and scenes are matched on their own ID fields, not on the season they sit
			// under, and only the first full match of each is flagged and stored.
			foreach(MoneyStageData stageItem in seasonItem.StageDataList)
			{
				//ステージのFoucsフラグセット
				if(_currentPageInfo.FocusStageData == null && stageItem.SeasonIdNum == _currentPageInfo.FocusSeasonIdNum
						&& stageItem.RouteIdNum == _currentPageInfo.FocusRouteIdNum
						&& stageItem.StageIdNum == _currentPageInfo.FocusStageIdNum)
				{
					stageItem.IsFocus = true;
					_currentPageInfo.FocusStageData = stageItem;
				}
				foreach(MoneySceneData sceneItem in stageItem.SceneDataList)
				{
					//シーンのFoucsフラグセット
					if(_currentPageInfo.FocusSceneData == null && sceneItem.SeasonIdNum == _currentPageInfo.FocusSeasonIdNum
							&& sceneItem.RouteIdNum == _currentPageInfo.FocusRouteIdNum
							&& sceneItem.StageIdNum == _currentPageInfo.FocusStageIdNum
							&& sceneItem.SceneIdNum == _currentPageInfo.FocusSceneIdNum
							&& sceneItem.PartIdNum == _currentPageInfo.FocusPartIdNum)
					{
						sceneItem.IsFocus = true;
						_currentPageInfo.FocusSceneData = sceneItem;
					}
				}
			}
		}
	}

	/// <summary>
	/// 全てのシーンデータを返す.
	/// </summary>
	/// <returns>全てのシーンデータ.</returns>
	private List<MoneySceneData> GetAllSceneList()
	{
		// Flattens every scene in season, stage, scene order; receiveData searches this list by
		// sce_master_id.
		List<MoneySceneData> result = new List<MoneySceneData>();
		foreach(MoneySeasonData seasonData in _seasonDataList)
		{
			foreach(MoneyStageData stageData in seasonData.StageDataList)
			{
				result.AddRange(stageData.SceneDataList);
			}
		}
		return result;
	}

	#endregion  //データーセット.

	/// <summary>
	/// 開いているページのフォーカスしているシーズンIDを返す.
	/// </summary>
	/// <returns>フォーカスしているシーズンID.</returns>
	public int GetFocusSeasonIdNum()
	{
		// Returns -1 when the master ID had fewer than five parts.
		return _currentPageInfo.FocusSeasonIdNum;
	}

	/// <summary>
	/// 開いているページのフォーカスしているルートIDを返す.
	/// </summary>
	/// <returns>フォーカスしているルートID.</returns>
	public int GetFocusRouteIdNum()
	{
		return _currentPageInfo.FocusRouteIdNum;
	}

	/// <summary>
	/// 開いているページのフォーカスしているステージIDを返す.
	/// </summary>
	/// <returns>フォーカスしているステージID.</returns>
	public int GetFocusStageIdNum()
	{
		return _currentPageInfo.FocusStageIdNum;
	}

	#region ヘッダー
	/// <summary>
	/// 閉じるボタンを押した.
	/// </summary>
	public void OnClose()
	{
		// Goes to the top page without stacking the map scene.
		GM.MoveSceneNoStack(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
	}

	/// <summary>
	/// ショップボタンを押した.
	/// </summary>
	public void OnHeaderShop()
	{
		// The scene change runs in the callback given to FadeOutAlpha; the swap data carries
		// STORY_MAP and the values 0 and 4.
		csMoveSceneAnimation.FadeOutAlpha(
		(csMoveSceneAnimation a) => {
			csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 4);
			GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
		});
	}

	/// <summary>
	/// HP回復ボタンを押した.
	/// </summary>
	public void OnHeaderRepairHp()
	{
		// The first callback restarts the HP countdown from the updated recovery time; the second
		// opens the shop with the same swap data as OnHeaderShop.
		GameHandlerMoney.repairHp(true, () => {
			// HP回復カウント
			_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
			_labelHPCount.resetLabelStats();
		},
		() => {
			csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 4);
			GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
		});
	}
	#endregion


	/// <summary>
	/// おすすめアイテムを購入した場合の処理
	/// </summary>
	private void evRecommandItem(){
		// Reloads the story map scene once a recommended coin purchase finishes.
		GM.MoveScene(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());
	}

	#region シーンマップ用

	/////////////////////////////////////////////////////////////////////////////
	/// シーンマップ用
	/////////////////////////////////////////////////////////////////////////////

	/// <summary>
	/// ページ表示処理
	/// </summary>
	public bool evShowPage()
	{
		//ステージリスト
		if(_seasonDataList.Count <= 0) {
			// With no seasons loaded nothing is drawn and false is returned.
			return false;
		}

		// Only the first season is drawn, and its number picks the map file, e.g. season 3 reads
		// Episode3.zxt.
		MoneySeasonData season = _seasonDataList[0];

		// 指定されたシーズンのステージを初期値としてセットしておく
		_rootSeasonGenerators = csStoryMapMoneyFieldGenerator.GetGenerator(_scrollView.gameObject);

		// 描画情報の登録
		_rootSeasonGenerators.MapPage = this;
		// The page and season list are handed over before GenerateField, which builds the field
		// from them.
		_rootSeasonGenerators.SeasonDataList = _seasonDataList;
		_rootSeasonGenerators.evSeasonItemSelect += evSeasonItemSelect;
		_rootSeasonGenerators.evStageItemSelect += evStageItemSelect;

		// マップデータパス
		string szDataPath = "Episode" + season.SceSeasonNum + ".zxt";

		// マップデータ
		_rootSeasonGenerators.GenerateField(szDataPath, season, GetFocusSeasonIdNum(), GetFocusRouteIdNum(), GetFocusStageIdNum());

		// Position is reset and clamped first, so the relative move in ScrollToFocusStage starts
		// from the view's starting position.
		_scrollView.ResetPosition();
		_scrollView.RestrictWithinBounds(true);

		ScrollToFocusStage();

		return true;
	}

	/// <summary>
	/// フォーカスされたステージ画像までスクロールする
	/// </summary>
	public void ScrollToFocusStage(){
		csStoryMapMoneyStageItem focusItem = _rootSeasonGenerators.FocusStageItem;

		if(focusItem != null){
			// Shifts content by the negative of the focused item's x from AbsolutePosition, then
			// clamps, so near either end the item can stop short of that spot.
			Vector3 offsetPos = new Vector3(-focusItem.AbsolutePosition().x, 0);
			_scrollView.MoveRelative(offsetPos);
			_scrollView.RestrictWithinBounds(true);
		}
	}

	/// <summary>
	/// ステージ選択イベント
	/// </summary>
	public void evStageItemSelect(csStoryMapMoneyStageItem item)
	{
		MoneyStageData data = item.CurrentData;
		if(data == null) return;

		// Locked stages open nothing and are only logged; unlocked ones open the start-point popup
		// through SelectStage.
		if(data.IsLock == false) {
			// 選択された場合の処理.
			SelectStage(data);
		} else {
			MyDebug.Log("Lock Stage:" + data.StageID);
		}
	}

	/// <summary>
	/// シーズン選択イベント.
	/// </summary>
	/// <param name="item">Item.</param>
	public void evSeasonItemSelect(csStoryMapMoneySeasonItem item)
	{
		MoneySeasonData data = item.CurrentData;

		// Only re-clamps the scroll view to its bounds.
		_scrollView.RestrictWithinBounds(true);
	}

	/// <summary>
	/// 指定されたルートを選択した時の処理.
	/// </summary>
	/// <param name="data">Data.</param>
	private void SelectStage(MoneyStageData data)
	{
		csStoryMapMoneySelectStartPointPopup.createInstanceFromPrefab(data);
	}

	#endregion  シーンマップ用

	#region ネットワーク処理

	/// <summary>
	/// HP回復完了タイミング.
	/// </summary>
	private void evFinishedHPCount()
	{
		// HP回復カウント
		_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
		_labelHPCount.resetLabelStats();
	}

	/// <summary>
	/// ユーザー用シーズンデータ取得（マネー用API）
	/// </summary>
	private void sendGetMapUserState()
	{
		string[] paramArray = {
		};

		// Sends an empty parameter list; the MyGetMapUserState response is routed to receiveData.
		C.GM().NetMgr.SendPacket(paramArray, csNetManager.Url_Type.MyGetMapUserState, this.gameObject,
			(type, jsonStr) => receiveData(type, jsonStr));
	}

	/// <summary>
	/// 受け取ったJsonデータを基に画面描画処理（マネー用API）
	/// </summary>
	public bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// Only null or empty text returns false; a response that fails jsoResultCheck still
		// returns true without changing any state.
		if( jsonStr == null || jsonStr.Equals(string.Empty) )
		{
			return false;
		}
		JSONObject json = new JSONObject(jsonStr);
		if( jsoUtil.jsoResultCheck(json) )
		{
			switch(type)
			{
				case csNetManager.Url_Type.MyGetMapUserState:
				{
					csGameManager GM = this.GM;

					//コイン情報のパース処理
					csGameManager.parsingCoin (json);

					// HP
					string hp_string				= jsoUtil.jsoStringRead(json, "res_data", "hp");
					string ticket_update_time		= jsoUtil.jsoStringRead(json, "res_data", "ticket_update_time");

					// HP and the next recovery time go to the status info that evFinishedHPCount
					// and OnHeaderRepairHp read.
					GM.GameInfo.StatusInfo.HP = csAssistFunc.ToInt(hp_string);
					GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = ticket_update_time;

					//ステージデータ取得処理
					//Story Info
					string scene_status				= jsoUtil.jsoStringRead(json, "res_data", "sce_status");
					string sce_master_id			= jsoUtil.jsoStringRead(json, "res_data", "sce_master_id");
					//route
					string route_title				= jsoUtil.jsoStringRead(json, "res_data", "route_title");
					string route_sub_title			= jsoUtil.jsoStringRead(json, "res_data", "route_sub_title");
					//stage
					string stage_title				= jsoUtil.jsoStringRead(json, "res_data", "stage_title");
					string stage_sub_title			= jsoUtil.jsoStringRead(json, "res_data", "stage_sub_title");
					//scene
					string scene_title				= jsoUtil.jsoStringRead(json, "res_data", "scene_title");
					string scene_sub_title			= jsoUtil.jsoStringRead(json, "res_data", "scene_sub_title");
					int consumed_hp					= jsoUtil.jsoIntRead(json, "res_data", "consumed_hp");

					// サムネイル用データ取得
					string scene_thumbnail			= jsoUtil.jsoStringRead(json, "res_data", "scene_thumbnail");
					string scene_thumbnail_url		= jsoUtil.jsoStringRead(json, "res_data", "scene_thumbnail_url");
					int scene_thumbnail_ver			= jsoUtil.jsoIntRead(json, "res_data", "scene_thumbnail_ver");

					// The top-level res_data fields describe the current story position and
					// overwrite the current story info.
					GM.GameInfo.CurrentStoryInfo.setSceneMasterId(sce_master_id);
					GM.GameInfo.CurrentStoryInfo.RouteTitle		= route_title;
					GM.GameInfo.CurrentStoryInfo.RouteSubTitle	= route_sub_title;
					GM.GameInfo.CurrentStoryInfo.StageTitle		= stage_title;
					GM.GameInfo.CurrentStoryInfo.StageSubTitle	= stage_sub_title;
					GM.GameInfo.CurrentStoryInfo.SceneTitle		= scene_title;
					GM.GameInfo.CurrentStoryInfo.SceneSubTitle	= scene_sub_title;
					GM.GameInfo.CurrentStoryInfo.NeedHPTicket	= consumed_hp;
					GM.GameInfo.CurrentStoryInfo.SceneThumbnail = scene_thumbnail;
					GM.GameInfo.CurrentStoryInfo.SceneThumbnailUrl = scene_thumbnail_url;
					GM.GameInfo.CurrentStoryInfo.SceneThumbnailVer = scene_thumbnail_ver;

					StoryInfoMoney mapInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoMoney>();
					mapInfo.setNoMapStatusData(scene_status);

					// Read here but acted on only after evShowPage, so the tutorial check runs on
					// a drawn page.
					bool IsSceneFirst = jsoUtil.jsoStringRead(json, "res_data", "map_first_time").Equals("Y");

					List<MoneySceneData> sceneList = this.GetAllSceneList();

					int map_user_list_cnt = jsoUtil.jsoIntRead(json, "res_data", "map_user_list_cnt");
					// Each map_user_list entry is matched to a loaded scene by sce_master_id;
					// entries with no loaded scene are skipped, and loaded scenes with no entry
					// keep their data.
					for(int i=0; i < map_user_list_cnt; ++i)
					{
						string sceMasterId = jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "sce_master_id");
						MoneySceneData find = sceneList.Find(x => x.sceMasterId.Equals(sceMasterId));
						if(find != null)
						{
							string next_sce_master_id		= jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "next_sce_master_id");
							string scene_thumbnail2			= jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "scene_thumbnail");
							string scene_thumbnail_url2		= jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "scene_thumbnail_url");
							int scene_thumbnail_ver2			= jsoUtil.jsoIntRead(json, "res_data", "map_user_list", i, "scene_thumbnail_ver");
							string clear_flag				= jsoUtil.jsoStringRead(json, "res_data", "map_user_list", i, "clear_flag");
							int consumed_hp2					= jsoUtil.jsoIntRead(json, "res_data", "map_user_list", i, "consumed_hp");

							find.SetUserData(next_sce_master_id, scene_thumbnail2, scene_thumbnail_url2,scene_thumbnail_ver2, clear_flag, consumed_hp2);
						}
					}

					//全てのデータにロックフラグをセット
					foreach(var seasonItem in _seasonDataList)
					{
						// Flags are reset only after all user data is merged; within each season,
						// its stages are reset before the season itself.
						foreach(var stageItem in seasonItem.StageDataList)
						{
							stageItem.ResetClearFlag();
							stageItem.ResetNewFlag();
							stageItem.ResetLockFlag();
						}
						seasonItem.ResetClearFlag();
						seasonItem.ResetNewFlag();
						seasonItem.ResetLockFlag();
					}

					// The map is drawn only from here, after the merge and flag reset, so items
					// see the merged state.
					this.evShowPage();

					if(IsSceneFirst == true) {
						csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.MapFirstTime, Application.loadedLevelName);
					}
				}	break;
			}
		}
		return true;
	}
	#endregion  ネットワーク処理
}
