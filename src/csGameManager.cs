using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The persistent game manager, on the object tagged "GameManager" and kept across scenes. It
/// owns the sub-managers (as components on its own object), the scene stack with the swap data,
/// the loading overlay, the master strings and the registered events.
/// </summary>
public class csGameManager : SingletonMonoBehaviour<csGameManager>
{
	public const string kTAG_GAMEMANAGER = "GameManager";

	/// <summary>
	/// Scenes. The name of a value is the name of its scene.
	/// </summary>
	public enum SceneState
	{
		NONE,
		TITLE,
		OPENING,
		ZAPPALLAS,
		REGIST,
		RESOURCE_DOWNLOAD,
		LOGIN,
		TOPPAGE,
		STORY_MAP,
		READY_STORY,
		LOAD_STORY,
		STORY,
		STORY_RESULT,
		SHOP,
		HELP,
		STAFF_ROLL,
		GACHA,
		QUEST,
		DOUBT_PART,

		TEST_MOCK,
		TEST_PREVIEW,
		TEST_DEPTH2,
		TEST_SOUND,
		TEST_Light,
		TEST_3DRoom,
		TEST_SS,
		TEST_DOUBT_ANIMATION,
		TEST_STORY_POSTEST_MOVE,
		TEST_BLUR_STORY,
		TEST_BLUR_STORY2,
		TEST_DATAUPDATE,
	}

	private class SceneEntry
	{
		public SceneState State;
		public csSceneSwapData SwapData;

		public SceneEntry(SceneState state, csSceneSwapData swapData)
		{
			State = state;
			SwapData = swapData;
		}
	}

	private class RegistedEvent
	{
		public GameObject Target;
		public string Method;
	}

	//==============================================================================
	// managers
	//==============================================================================
	private csGameInfo			_gameInfo;
	private csStringManager		_strMgr;
	private csLocalStringParser	_localString;
	private csNetManager		_netMgr;
	private csSoundManager		_soundMgr;
	private csBuyCoin2			_buyCoin;
	private csTutorialManager	_tutorialMgr;

	public csGameInfo			GameInfo	{ get { return _gameInfo; } }
	public csStringManager		StrMgr		{ get { return _strMgr; } }
	public csNetManager			NetMgr		{ get { return _netMgr; } }
	public csSoundManager		SoundMgr	{ get { return _soundMgr; } }
	public csBuyCoin2			BuyCoin		{ get { return _buyCoin; } }
	public csTutorialManager	TutorialMgr	{ get { return _tutorialMgr; } }

	//==============================================================================
	// flags
	//==============================================================================
	public bool bDebugMode = false;
	public bool bMockMode = false;
	public bool bCheckResourceMode = false;
	public bool IsThisLaunchedByRemotePush = false;
	public string RemotePushMessage = string.Empty;
	public string advertisersId = string.Empty;
	public Dictionary<string, string> DebugLogs = new Dictionary<string, string>();

	//==============================================================================
	// scenes
	//==============================================================================
	private SceneState _eSceneState = SceneState.NONE;
	private csSceneSwapData _swapData = new csSceneSwapData();
	private Stack<SceneEntry> _sceneStack = new Stack<SceneEntry>();

	public SceneState eSceneState { get { return _eSceneState; } }
	public csSceneSwapData SwapData { get { return _swapData; } }

	//==============================================================================
	// loading overlay
	//==============================================================================
	private csLoading _loading;
	private bool _isShowLoadingImage = true;

	//==============================================================================
	// events
	//==============================================================================
	private Dictionary<string, List<RegistedEvent>> _events = new Dictionary<string, List<RegistedEvent>>();

	//==============================================================================
	// MonoBehaviour
	//==============================================================================
	protected override void Awake()
	{
		// The tag comes first: the managers added below look the manager up by it.
		gameObject.tag = kTAG_GAMEMANAGER;
		DontDestroyOnLoad(gameObject);
		base.Awake();

		_gameInfo = gameObject.AddComponent<csGameInfo>();
		loadSettingData();
		_localString = gameObject.AddComponent<csLocalStringParser>();
		loadStrings();
		_netMgr = gameObject.AddComponent<csNetManager>();
		_soundMgr = gameObject.AddComponent<csSoundManager>();
		_buyCoin = gameObject.AddComponent<csBuyCoin2>();
		_tutorialMgr = gameObject.AddComponent<csTutorialManager>();

		if(SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance == null)
		{
			AndroidBackButtonEvent.InitManager();
		}

		advertisersId = GetUniqueID.GetAdvertisersID(null, null);
	}

	void Update()
	{
		AndroidBackButtonEvent backButton = SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance;
		if(backButton != null)
		{
			// MONEY: a back key that no handler takes is the scene's own (quit, leave, home, or save and map).
			if(C.kPROJECT == C.PROJECT.MONEY && !backButton.HasEvent && Input.GetKeyUp("escape"))
			{
				GameHandlerMoney.escapeAction(_eSceneState);
			}
			backButton.CheckBackButtonEvent();
		}
	}

	//==============================================================================
	// creation
	//==============================================================================
	/// <summary>
	/// Creates the manager in the current scene (a scene started directly) and records that
	/// scene as the current one.
	/// </summary>
	public static csGameManager CreateInScene(SceneState state)
	{
		csGameManager gm = C.GM();
		if(gm == null)
		{
			GameObject obj = new GameObject(kTAG_GAMEMANAGER);
			obj.tag = kTAG_GAMEMANAGER;
			gm = obj.AddComponent<csGameManager>();
			gm._eSceneState = state;
		}
		return gm;
	}

	/// <summary>
	/// Used where a scene finds no manager: creates it if needed and restarts the game from the
	/// title scene.
	/// </summary>
	public static void MoveToGameManagerCreateScene()
	{
		csGameManager gm = CreateInScene(SceneState.NONE);
		gm.MoveSceneTitle();
	}

	//==============================================================================
	// scene moves
	//==============================================================================
	/// <summary>
	/// Moves to a scene and keeps the current one (with its swap data) for MovePrevScene.
	/// </summary>
	public void MoveScene(SceneState state, csSceneSwapData swapData = null)
	{
		_sceneStack.Push(new SceneEntry(_eSceneState, _swapData));
		loadScene(state, swapData);
	}

	/// <summary>
	/// Moves to a scene without keeping the current one.
	/// </summary>
	public void MoveSceneNoStack(SceneState state, csSceneSwapData swapData)
	{
		loadScene(state, swapData);
	}

	/// <summary>
	/// Goes back to the scene kept by the last MoveScene, with its swap data; with none kept,
	/// goes home.
	/// </summary>
	public void MovePrevScene()
	{
		if(_sceneStack.Count == 0)
		{
			MoveSceneHome();
			return;
		}
		SceneEntry entry = _sceneStack.Pop();
		if(entry.State == SceneState.NONE)
		{
			MoveSceneHome();
			return;
		}
		loadScene(entry.State, entry.SwapData);
	}

	/// <summary>
	/// Home is the edition's story map. The stack is cleared, since home is the root of the
	/// navigation.
	/// </summary>
	public void MoveSceneHome()
	{
		ClearSceneStack();
		csStoryMap.InitType type;
		switch(C.kPROJECT)
		{
		case C.PROJECT.MONEY:		type = csStoryMap.InitType.MoneyStoryMapPageOneScreen;	break;
		case C.PROJECT.DETECT:		type = csStoryMap.InitType.DetectStoryMapPage;			break;
		case C.PROJECT.DETECT2:		type = csStoryMap.InitType.Detect2StoryMapPage;			break;
		case C.PROJECT.SUMATORI:	type = csStoryMap.InitType.SumatoriStoryMapPage;		break;
		default:					type = csStoryMap.InitType.ThiefViaCoverFlowMapPage;		break;
		}
		loadScene(SceneState.STORY_MAP, new csSceneSwapData(_eSceneState, (byte)type, 0));
	}

	public void MoveSceneTop()
	{
		ClearSceneStack();
		loadScene(SceneState.TOPPAGE, new csSceneSwapData(_eSceneState, 0, 0));
	}

	public void MoveSceneTitle()
	{
		ClearSceneStack();
		loadScene(SceneState.TITLE, new csSceneSwapData(_eSceneState, 0, 0));
	}

	public void ClearSceneStack()
	{
		_sceneStack.Clear();
	}

	/// <summary>
	/// Shows the message with its error code, then goes back to the title.
	/// </summary>
	public void MoveTitleFromDataError(string message, int errorCode)
	{
		StopLoading();
		string text = message + GetLocalString("CM000003").Replace("@d", errorCode.ToString());
		csPopup.showPopupOK(string.Empty, string.Empty, text,
			(string key) => { MoveSceneTitle(); },
			(string key) => { MoveSceneTitle(); });
	}

	/// <summary>
	/// The swap data of the current scene as T, or null when it is of another type.
	/// </summary>
	public T CheckSwapData<T>() where T : csSceneSwapData
	{
		return _swapData as T;
	}

	private void loadScene(SceneState state, csSceneSwapData swapData)
	{
		if(swapData == null)
		{
			swapData = new csSceneSwapData(_eSceneState, 0, 0);
		}
		_eSceneState = state;
		_swapData = swapData;

		if(_soundMgr != null)
		{
			_soundMgr.changeScene(state);
		}
		UnityEngine.SceneManagement.SceneManager.LoadScene(state.ToString());
	}

	//==============================================================================
	// loading overlay
	//==============================================================================
	public void DrawLoading()
	{
		getLoading().DrawLoading();
	}

	public void StopLoading()
	{
		if(_loading != null)
		{
			_loading.StopLoading();
		}
	}

	public void DrawLoadingMessage(string message)
	{
		getLoading().setString(message);
	}

	/// <summary>
	/// Shows or hides the spinner image of the overlay (now and for overlays made later).
	/// </summary>
	public void DrawLoadingShowImage(bool isShow)
	{
		_isShowLoadingImage = isShow;
		if(_loading != null)
		{
			applyLoadingImage();
		}
	}

	/// <summary>
	/// Buttons act only while no loading overlay blocks the touch.
	/// </summary>
	public bool checkEnableButtonAction()
	{
		return _loading == null || !_loading.IsTouchDisable;
	}

	private csLoading getLoading()
	{
		if(_loading == null)
		{
			GameObject root = C.MAINROOT();
			GameObject obj = csLoading.GetLoading(root != null ? root : gameObject);
			_loading = obj.GetComponent<csLoading>();
			_loading.evLoadingKill = killLoading;
			applyLoadingImage();
		}
		return _loading;
	}

	private void killLoading()
	{
		if(_loading != null)
		{
			Destroy(_loading.gameObject);
			_loading = null;
		}
	}

	private void applyLoadingImage()
	{
		Transform image = _loading.transform.Find("LoadImage");
		if(image != null)
		{
			image.gameObject.SetActive(_isShowLoadingImage);
		}
	}

	//==============================================================================
	// settings
	//==============================================================================
	private static string kKEY_BGM { get { return csAssistFunc.EncriptString("kuserkeysettingbgm"); } }
	private static string kKEY_SE { get { return csAssistFunc.EncriptString("kuserkeysettingse"); } }

	public void SaveSettingData(float bgm, float se)
	{
		_gameInfo.Bgm = bgm;
		_gameInfo.Se = se;
		PlayerPrefs.SetFloat(kKEY_BGM, bgm);
		PlayerPrefs.SetFloat(kKEY_SE, se);
		PlayerPrefs.Save();
	}

	private void loadSettingData()
	{
		if(PlayerPrefs.HasKey(kKEY_BGM))
		{
			_gameInfo.Bgm = PlayerPrefs.GetFloat(kKEY_BGM);
		}
		if(PlayerPrefs.HasKey(kKEY_SE))
		{
			_gameInfo.Se = PlayerPrefs.GetFloat(kKEY_SE);
		}
	}

	//==============================================================================
	// strings
	//==============================================================================
	/// <summary>
	/// Creates the master string tables (each parser loads its file from the documents folder).
	/// </summary>
	public void loadStrings()
	{
		if(_strMgr == null)
		{
			_strMgr = gameObject.AddComponent<csStringManager>();
		}
	}

	/// <summary>
	/// Reloads every master table, e.g. after new files were downloaded.
	/// </summary>
	public void resetString()
	{
		if(_strMgr != null)
		{
			_strMgr.InitString();
			initTutorials();
		}
	}

	/// <summary>
	/// The tutorials not yet finished on this device or reported ended by the server (both kept in
	/// tt.ztx), with their scenarios, from the freshly loaded master tables; none while a table is missing.
	/// </summary>
	private void initTutorials()
	{
		if(_tutorialMgr == null || _strMgr.TutorialMaster.IsFileNotFound || _strMgr.TutorialData.IsFileNotFound)
		{
			return;
		}
		List<csTutorialMasterInfo> list = _strMgr.TutorialMaster.GetList();
		_strMgr.TutorialData.makeSceneDataList(list);
		csTutorialManager.Init(list);
	}

	/// <summary>
	/// The tutorials the server reports ended (the end-tutorial reply) become the device's finished list
	/// (tt.ztx, emptied by that reply): they are left out now and at later starts.
	/// </summary>
	public void setEndedTutorials(string[] ids)
	{
		csFileManager.writeFile("tt.ztx", string.Join(":", ids));
		initTutorials();
	}

	/// <summary>
	/// Text of the master string table (t_string); the key itself while the table is not loaded.
	/// Before the first download, the text shipped with the app (GetLocalString).
	/// </summary>
	public static string GetString(string key)
	{
		csGameManager gm = C.GM();
		if(gm == null || gm._strMgr == null || gm._strMgr.TString == null || gm._strMgr.TString.Dic == null)
		{
			return key;
		}
		// Before the first download the table is not there yet: the text shipped with the app.
		if(gm._strMgr.TString.IsFileNotFound)
		{
			return GetLocalString(key);
		}
		return gm._strMgr.GetStringFromXML(key);
	}

	/// <summary>
	/// Text shipped with the app (C.XML_LOCAL_STRING), usable before any download.
	/// </summary>
	public static string GetLocalString(string key)
	{
		csGameManager gm = C.GM();
		if(gm == null)
		{
			return key;
		}
		return gm.GetLocalStringFromXML(key);
	}

	public string GetLocalStringFromXML(string key)
	{
		if(_localString == null)
		{
			return key;
		}
		string str = _localString.getString(key);
		return (str == null) ? key : str;
	}

	//==============================================================================
	// events
	//==============================================================================
	public void registEvent(string ev, GameObject target, string method)
	{
		List<RegistedEvent> list;
		if(!_events.TryGetValue(ev, out list))
		{
			list = new List<RegistedEvent>();
			_events.Add(ev, list);
		}
		list.Add(new RegistedEvent { Target = target, Method = method });
	}

	public void removeEvent(string ev, GameObject target, string method)
	{
		List<RegistedEvent> list;
		if(_events.TryGetValue(ev, out list))
		{
			list.RemoveAll(e => e.Target == target && e.Method == method);
		}
	}

	/// <summary>
	/// Sends the event's method by message to every registered target that still exists.
	/// </summary>
	public void sendRegistedEvent(string ev)
	{
		List<RegistedEvent> list;
		if(!_events.TryGetValue(ev, out list))
		{
			return;
		}
		list.RemoveAll(e => e.Target == null);
		foreach(RegistedEvent e in list.ToArray())
		{
			if(e.Target != null)
			{
				e.Target.SendMessage(e.Method, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public static void SendEvent(string ev)
	{
		csGameManager gm = C.GM();
		if(gm != null)
		{
			gm.sendRegistedEvent(ev);
		}
	}

	//==============================================================================
	// analytics
	//==============================================================================
	/// <summary>
	/// Sends a tracking code to the server in the background; the reply is not used.
	/// </summary>
	public void sendMyAnalyticsLog(string trackId)
	{
		if(_netMgr == null)
		{
			return;
		}
		string[] param = { "track_id", trackId };
		_netMgr.SendBackgroundPacket(param, csNetManager.Url_Type.TrackingDoTrack, gameObject, null, null);
	}

	//==============================================================================
	// detail popups
	//==============================================================================
	public static void showPopupCoinDetail()
	{
		StatusInfo status = C.GM().GameInfo.StatusInfo;
		string text = "有料コイン : " + status.ChargeCoin + "\n"
			+ "無料コイン : " + status.FreeCoin;
		if(!string.IsNullOrEmpty(status.FreeCoinExpireDate))
		{
			text += "\n無料コイン有効期限 : " + status.FreeCoinExpireDate;
		}
		csPopup.showPopupOK(string.Empty, string.Empty, text, (string key) => { });
	}

	public static void showPopupPointDetail()
	{
		StatusInfo status = C.GM().GameInfo.StatusInfo;
		string text = "有料ポイント : " + status.ChargeAsPoint + "\n"
			+ "無料ポイント : " + status.FreeAsPoint;
		csPopup.showPopupOK(string.Empty, string.Empty, text, (string key) => { });
	}

	//==============================================================================
	// server replies
	//==============================================================================
	private static bool has(JSONObject jso, string field)
	{
		return jsoUtil.jsoHasField(jso, csConstantCode.RES_DATA, field);
	}

	private static string str(JSONObject jso, params object[] path)
	{
		object[] full = new object[path.Length + 1];
		full[0] = csConstantCode.RES_DATA;
		Array.Copy(path, 0, full, 1, path.Length);
		return jsoUtil.jsoStringRead(jso, full);
	}

	private static int num(JSONObject jso, params object[] path)
	{
		object[] full = new object[path.Length + 1];
		full[0] = csConstantCode.RES_DATA;
		Array.Copy(path, 0, full, 1, path.Length);
		return jsoUtil.jsoIntRead(jso, full);
	}

	/// <summary>
	/// Coins and points: my_coin (paid coins), free_coin, free_coin_expire_date, my_as_point
	/// (paid points), free_as_point. Each is taken only when the reply carries it.
	/// </summary>
	public static void parsingCoin(JSONObject jso)
	{
		StatusInfo status = C.GM().GameInfo.StatusInfo;
		if(has(jso, "my_coin"))					status.ChargeCoin = num(jso, "my_coin");
		if(has(jso, "free_coin"))				status.FreeCoin = num(jso, "free_coin");
		if(has(jso, "free_coin_expire_date"))	status.FreeCoinExpireDate = str(jso, "free_coin_expire_date");
		if(has(jso, "my_as_point"))				status.ChargeAsPoint = num(jso, "my_as_point");
		if(has(jso, "free_as_point"))			status.FreeAsPoint = num(jso, "free_as_point");
	}

	/// <summary>
	/// HP and its recovery times: hp, ticket_update_time, ticket_update_max_time.
	/// </summary>
	private static void parsingHp(JSONObject jso)
	{
		StatusInfo status = C.GM().GameInfo.StatusInfo;
		if(has(jso, "hp"))						status.HP = num(jso, "hp");
		if(has(jso, "ticket_update_time"))		status.NextHPRecoveryDateTime = str(jso, "ticket_update_time");
		if(has(jso, "ticket_update_max_time"))	status.FullHPRecoveryDateTime = str(jso, "ticket_update_max_time");
	}

	/// <summary>
	/// The user's state (MyGetUserState, MyGetMapUserState): coins, HP, the status values, the
	/// user's name entry and age, the items, and the scenario the user is on (read by the THIEF
	/// map's first play and after a return to a branch).
	/// </summary>
	public static void jsoParsingUserStatus(JSONObject jso)
	{
		csGameInfo info = C.GM().GameInfo;
		StatusInfo status = info.StatusInfo;
		UserInfo user = info.UserInfo;

		parsingCoin(jso);
		parsingHp(jso);
		if(has(jso, "level"))				status.Level = num(jso, "level");
		if(has(jso, "favo_char_no"))		status.FavoCharNo = num(jso, "favo_char_no");
		if(has(jso, "unread_notice_cnt"))	status.UnreadNoticeCount = num(jso, "unread_notice_cnt");
		if(has(jso, "last_purchase_date"))	status.LastPurchaseDate = str(jso, "last_purchase_date");
		if(has(jso, "can_billing_coin"))	status.canBillingCoin = num(jso, "can_billing_coin");
		if(has(jso, "open_sce_group_id"))	status.OpenSceGroupId = str(jso, "open_sce_group_id");

		if(has(jso, "regist_name"))			user.RegistName = str(jso, "regist_name");
		if(has(jso, "first_name"))			user.FirstName = str(jso, "first_name");
		if(has(jso, "last_name"))			user.LastName = str(jso, "last_name");
		if(has(jso, "age"))					user.Age = str(jso, "age");
		if(has(jso, "paypossible"))			user.PayPossibleLimit = num(jso, "paypossible");

		jsoParsingUserItem(jso);
		jsoParsingUserPackageItems(jso);
		jsoParsingSenarioDefaultInfo(jso);
	}

	/// <summary>
	/// The edition's counted items (stardust_ticket for THIEF, rupe for the detect editions)
	/// and the item list.
	/// </summary>
	public static void jsoParsingUserItem(JSONObject jso)
	{
		csGameInfo info = C.GM().GameInfo;
		ItemInfoThief thief = info.getItemInfo<ItemInfoThief>();
		if(thief != null && has(jso, "stardust_ticket"))
		{
			thief.StardustTicket = num(jso, "stardust_ticket");
		}
		ItemInfoDetect detect = info.getItemInfo<ItemInfoDetect>();
		if(detect != null && has(jso, "rupe"))
		{
			detect.Rupe = num(jso, "rupe");
		}
		jsoParsingUserItems(jso);
	}

	/// <summary>
	/// Owned item counts: item_list [ { item_id, cnt } ]. Listed items are set; others stay.
	/// </summary>
	public static void jsoParsingUserItems(JSONObject jso)
	{
		JSONObject list = jsoUtil.jsoFind(jso, csConstantCode.RES_DATA, "item_list");
		if(list == null || list.list == null)
		{
			return;
		}
		ItemInfo items = C.GM().GameInfo.ItemInfo;
		for(int i = 0; i < list.list.Count; i++)
		{
			string itemId = str(jso, "item_list", i, "item_id");
			if(!string.IsNullOrEmpty(itemId))
			{
				items.setItemCnt(itemId, num(jso, "item_list", i, "cnt"));
			}
		}
	}

	/// <summary>
	/// Bought package counts: package_item_list [ { coin_id, cnt } ].
	/// </summary>
	public static void jsoParsingUserPackageItems(JSONObject jso)
	{
		JSONObject list = jsoUtil.jsoFind(jso, csConstantCode.RES_DATA, "package_item_list");
		if(list == null || list.list == null)
		{
			return;
		}
		ItemInfo items = C.GM().GameInfo.ItemInfo;
		for(int i = 0; i < list.list.Count; i++)
		{
			string coinId = str(jso, "package_item_list", i, "coin_id");
			if(!string.IsNullOrEmpty(coinId))
			{
				items.setPackageItemCnt(coinId, num(jso, "package_item_list", i, "cnt"));
			}
		}
	}

	/// <summary>
	/// What a direct item purchase changes: coins, HP and items.
	/// </summary>
	public static void jsoParsingDirectItemCommonParameter(JSONObject jso)
	{
		parsingCoin(jso);
		parsingHp(jso);
		jsoParsingUserItem(jso);
		jsoParsingUserPackageItems(jso);
	}

	/// <summary>
	/// The scenario the player is on (sent at the end of a scene): sce_master_id, route_title,
	/// route_sub_title, stage_title, stage_sub_title, scene_title, scene_sub_title, consumed_hp,
	/// scene_thumbnail, scene_thumbnail_url, scene_thumbnail_ver; and HP. The story info changes
	/// only when sce_master_id is given.
	/// </summary>
	public static void jsoParsingSenarioDefaultInfo(JSONObject jso)
	{
		parsingHp(jso);

		string sceMasterId = str(jso, "sce_master_id");
		if(string.IsNullOrEmpty(sceMasterId))
		{
			return;
		}
		StoryInfo story = C.GM().GameInfo.CurrentStoryInfo;
		story.setSceneMasterId(sceMasterId);
		story.RouteTitle		= str(jso, "route_title");
		story.RouteSubTitle		= str(jso, "route_sub_title");
		story.StageTitle		= str(jso, "stage_title");
		story.StageSubTitle		= str(jso, "stage_sub_title");
		story.SceneTitle		= str(jso, "scene_title");
		story.SceneSubTitle		= str(jso, "scene_sub_title");
		story.NeedHPTicket		= num(jso, "consumed_hp");
		story.SceneThumbnail	= str(jso, "scene_thumbnail");
		story.SceneThumbnailUrl	= str(jso, "scene_thumbnail_url");
		story.SceneThumbnailVer	= num(jso, "scene_thumbnail_ver");
	}

	/// <summary>
	/// Sets one item's owned count (THIEF).
	/// </summary>
	public static void refreshUserItemThief(string itemId, int cnt)
	{
		C.GM().GameInfo.ItemInfo.setItemCnt(itemId, cnt);
	}
}
