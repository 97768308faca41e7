/*
 * Builds and drives a horizontally scrolling map of detective case files. setData asks the server
 * for the file list, and receiveData parses the reply into file and scenario records on the
 * current StoryInfoDetect. It then reorders the stage list to match the server files, picks a sale
 * stage, and either shows a prologue continue popup, jumps to a detail page from swapData, or
 * builds the grid through evShowPage. Choosing an item opens the detail page, whose callbacks
 * (evPlayStart, OnClosedFileDetailPage) start a story or refresh the list. Every frame, Update
 * slides the background in step with the scroll and toggles the page buttons.
 */
using com.adjust.sdk;
using MiniJSON;
using P31RestKit;
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapDetect2MapPage : csFullSCComponentBase
{
	[SerializeField]
	private UIGrid _grid;

	[SerializeField]
	private UIScrollView _scrollView;

	[SerializeField]
	private GameObject _buttonPrev;

	[SerializeField]
	private GameObject _buttonNext;

	[SerializeField]
	private GameObject _objNoticeNew;

	/// <summary>
	/// Stage entries shown on the map. receiveData replaces this with the master stage list, keeps
	/// only stages that have a server file, and sorts them; evShowPage builds one grid item per
	/// kept entry.
	/// </summary>
	private List<DetectStageData> _stageDataList = new List<DetectStageData>();

	/// <summary>
	/// Pending jump request stored by setData; receiveData's checks read it, and it is set to null
	/// once the jump is taken or a tutorial overrides it.
	/// </summary>
	private csStoryMapDetectSwapData swapData;

	private csNoticeController _noticeController;

	/// <summary>
	/// Latest notice index from the last server reply; the notice button saves it so the next reply
	/// can tell whether anything new arrived.
	/// </summary>
	private int _noticeLatestIdx = -1;

	public GameObject Backgroundimage;

	private Transform _transformBackgroundimage;

	/// <summary>
	/// X position of the last grid child after a build, used as the divisor of the scroll ratio; a
	/// value of zero or less hides both page buttons.
	/// </summary>
	private float _scrolltotalwidth = 1f;

	/// <summary>
	/// Background x at zero scroll; the scroll offset is subtracted from this.
	/// </summary>
	private float _bgatextremeleft;

	/// <summary>
	/// How far the background can slide: the total sprite width minus the visible panel width.
	/// </summary>
	private float _bgmaxscroll;

	/// <summary>
	/// Stays false until a grid with at least one child has been built; until then the page buttons
	/// are left unchanged.
	/// </summary>
	private bool _scrollInitialized;

	/// <summary>
	/// Added to the scrolled distance before the ratio is taken.
	/// </summary>
	private float _scrollstartx;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
		// The background's width is the sum of its direct children's UISprite widths. For example,
		// two 1024-wide sprites in a 960-wide panel give _bgmaxscroll = 2048 - 960 = 1088.
		_transformBackgroundimage = Backgroundimage.GetComponent<Transform>();
		float width = _scrollView.panel.width;
		float totalWidth = 0f;
		foreach (Transform item in _transformBackgroundimage)
		{
			UISprite component = item.GetComponent<UISprite>();
			totalWidth += component.width;
		}
		_bgmaxscroll = totalWidth - width;
		csPushStartupLogSender.send();
	}

	private void Update()
	{
		// Runs every frame, so the background and buttons follow both dragging and spring
		// centering.
		refreshBackgroundimagepositionAndButtons();
	}

	public void OnClose()
	{
		GM.MoveSceneHome();
	}

	public void OnPressedNoticeButton()
	{
		csWebView.ShowDefaultNoticePage();
		_objNoticeNew.SetActive(value: false);
		// Saving the index shown now hides the "new" badge on later replies until the server
		// reports a different index.
		PlayerPrefs.SetInt("userkeydetect2notice_latestidx", _noticeLatestIdx);
	}

	public void OnPressedPagePrev()
	{
		stepPage(-1);
	}

	public void OnPressedPageNext()
	{
		stepPage(1);
	}

	/// <summary>
	/// Centers the grid on the first item whose stage id matches; if none match, nothing moves.
	/// </summary>
	private void stepSceStageId(string sceStageId)
	{
		csStoryMapDetect2Item target = null;
		csStoryMapDetect2Item[] componentsInChildren = _grid.GetComponentsInChildren<csStoryMapDetect2Item>();
		foreach (csStoryMapDetect2Item item in componentsInChildren)
		{
			if (item.CurrentData.StageID.Equals(sceStageId))
			{
				target = item;
				break;
			}
		}
		if (target != null)
		{
			csCenterOnChild component = _grid.GetComponent<csCenterOnChild>();
			component.CenterOn(target.transform);
		}
	}

	/// <summary>
	/// Moves the centered item by the given number of steps, clamped to the grid's children. With 5
	/// children and index 4 centered, +1 gives 5, clamped to 4. If nothing is centered, the index
	/// is -1, so next goes to 0 and previous goes to -2, which is clamped to 0.
	/// </summary>
	private void stepPage(int page)
	{
		int currentIndex = indexOfCurrentCenter();
		int targetIndex = currentIndex + page;
		int minIndex = 0;
		int maxIndex = _grid.transform.childCount - 1;
		if (targetIndex < minIndex)
		{
			targetIndex = minIndex;
		}
		else if (targetIndex > maxIndex)
		{
			targetIndex = maxIndex;
		}
		csCenterOnChild component = _grid.GetComponent<csCenterOnChild>();
		component.CenterOn(_grid.transform.GetChild(targetIndex));
	}

	/// <summary>
	/// Matches the centered object against the grid's children by reference and returns its
	/// position, or -1 when nothing is centered or it is not a direct child.
	/// </summary>
	private int indexOfCurrentCenter()
	{
		csCenterOnChild component = _grid.GetComponent<csCenterOnChild>();
		GameObject centeredObject = component.centeredObject;
		if (centeredObject == null)
		{
			return -1;
		}
		Transform centeredTransform = centeredObject.transform;
		for (int i = 0; i < _grid.transform.childCount; i++)
		{
			Transform child = _grid.transform.GetChild(i);
			if (child == centeredTransform)
			{
				return i;
			}
		}
		return -1;
	}

	private void FirstTimePlay()
	{
		csDetect2ScenarioTipsPopup.showPopup("ScenarioTips", delegate
		{
			GetComponent<UIWidget>().alpha = 1f;
			StoryInfo currentStoryInfo = GM.GameInfo.CurrentStoryInfo;
			// Keeps the first eight characters of the master id (the length of the pattern
			// string), e.g. "01_02_03_04" gives "01_02_03".
			string stageId = currentStoryInfo.SceMasterId.Substring(0, "00_00_00".Length);
			GameHandlerDetect.moveToStory(stageId, 0, true, false, false, 0, null);
		});
	}

	public void OnHelp()
	{
		csMoveSceneAnimation.FadeOutAlpha(delegate
		{
			// The help scene gets swap data naming STORY_MAP as the scene to come back to.
			csStoryMapMoneySwapData cs_swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 5);
			GM.MoveScene(csGameManager.SceneState.HELP, cs_swapData);
		});
	}

	public void OnEtc()
	{
		csDetect2OptionPopup.GetPopupWithTitle(csGameManager.GetString("CM000113"));
	}

	public void OnBreak()
	{
		csMoveSceneAnimation.FadeOutAlpha(delegate
		{
			// Goes to the top page without pushing this scene on the scene stack, after the fade
			// finishes.
			GM.MoveSceneNoStack(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
		});
	}

	public void OnClosedFileDetailPage()
	{
		// Asks the server for the file list again, so the map is rebuilt with the states changed
		// on the detail page.
		sendGetFileList();
		_stageDataList.Clear();
	}

	private void evPlayContinue(csStoryMapDetectPlayMenu playMenu, DetectStageData data)
	{
		if (data != null)
		{
			// Null or empty ids become empty strings in the analytics tag, e.g.
			// "PL_CONT_01_01_01_".
			string stageId = ((!string.IsNullOrEmpty(data.StageID)) ? data.StageID : string.Empty);
			string coinId = ((!string.IsNullOrEmpty(data.CoinId)) ? data.CoinId : string.Empty);
			GM.sendMyAnalyticsLog("PL_CONT_" + stageId + "_" + coinId);
		}
		// The two boolean flags come from the stage's NextType: Suspect sets the first and Liar
		// sets the second.
		GameHandlerDetect.moveToStory(data.StageID, data.NeedHp, false, data.NextType == DetectNextType.Suspect, data.NextType == DetectNextType.Liar, data.NeedReinvestigationHp, null);
	}

	public bool evShowPage(bool isItTutorial, string currentStageId)
	{
		// Old items are deactivated before Destroy because Unity only removes destroyed objects at
		// the end of the frame; deactivating takes them out of view at once.
		csStoryMapDetect2Item[] componentsInChildren = _grid.GetComponentsInChildren<csStoryMapDetect2Item>();
		foreach (csStoryMapDetect2Item oldItem in componentsInChildren)
		{
			oldItem.gameObject.SetActive(value: false);
			UnityEngine.Object.Destroy(oldItem.gameObject);
		}
		StoryInfoDetect currentStoryInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		Transform selectedTransform = null;
		Transform lastTransform = null;
		string lastWatchedStageId = PlayerPrefs.GetString("stageIdUserWatchedLast", null);
		foreach (DetectStageData stageData in _stageDataList)
		{
			// Keeps only stages whose page group is Invalid, Prologue or CommingSoon; stages in
			// any other group get no item.
			if (stageData.PageGroup != DetectPageGroupKind.Invalid && stageData.PageGroup != DetectPageGroupKind.Prologue && stageData.PageGroup != DetectPageGroupKind.CommingSoon)
			{
				continue;
			}
			DetectFileData fileData = currentStoryInfo.GetFileData(stageData.StageID);
			csStoryMapDetect2Item item = csStoryMapDetect2Item.getItem(base.gameObject, stageData, fileData);
			item.evItemSelect += evItemSelect;
			_grid.AddChild(item.gameObject.transform);
			lastTransform = item.gameObject.transform;
			// The first item matching the last watched stage is chosen. A match on currentStageId
			// always overrides it, so with several matches the last one wins.
			if (selectedTransform == null && !string.IsNullOrEmpty(lastWatchedStageId) && stageData.StageID.Equals(lastWatchedStageId))
			{
				selectedTransform = item.gameObject.transform;
			}
			if (!string.IsNullOrEmpty(currentStageId) && stageData.StageID.Equals(currentStageId))
			{
				selectedTransform = item.gameObject.transform;
			}
		}
		// Reposition lays the new children out, and ResetPosition puts the scroll view back at its
		// start before centering.
		_grid.Reposition();
		_scrollView.ResetPosition();
		_scrollView.panel.alpha = 1f;
		Transform targetTransform = null;
		if (selectedTransform != null)
		{
			targetTransform = selectedTransform;
		}
		else
		{
			// With no match, the map centers on the last added item.
			targetTransform = lastTransform;
		}
		if (targetTransform != null)
		{
			csCenterOnChild component = _grid.GetComponent<csCenterOnChild>();
			// A very high spring strength snaps to the target almost at once. On the first finish
			// the normal strength of 8 is restored and the handler removes itself, so later
			// centering animates.
			component.springStrength = 9999f;
			component.onFinished += delegate
			{
				component.springStrength = 8f;
				component.onFinished = null;
			};
			component.CenterOn(targetTransform);
		}
		else
		{
			Debug.LogError("ありえない");
		}
		// When a jump is pending (and no tutorial is running), the page stays hidden because the
		// detail page opens on top of it.
		if (!CheckMoveNextSceneIfThereIsAnySwapData() || isItTutorial)
		{
			GetComponent<UIWidget>().alpha = 1f;
		}
		return true;
	}

	public void evItemSelect(DetectStageData data, DetectFileData fileData)
	{
		// The saved id lets evShowPage center on this file the next time the map is built.
		PlayerPrefs.SetString("stageIdUserWatchedLast", fileData.SceStageId);
		PlayerPrefs.Save();
		csMoveSceneAnimation.FadeOutAlpha(delegate(csMoveSceneAnimation anim)
		{
			csStoryMapDetectMapDetailPage.Show(null, data, fileData, OnClosedFileDetailPage, evPlayStart);
			// This page is hidden while the detail page is up; a later fade or rebuild makes it
			// visible again.
			GetComponent<UIWidget>().alpha = 0f;
			if (anim != null)
			{
				anim.Remove();
			}
		});
		if (data != null)
		{
			string stageId = ((!string.IsNullOrEmpty(data.StageID)) ? data.StageID : string.Empty);
			string coinId = ((!string.IsNullOrEmpty(data.CoinId)) ? data.CoinId : string.Empty);
			GM.sendMyAnalyticsLog("PL_OPEN_" + stageId + "_" + coinId);
		}
	}

	private void evPlayStart(DetectStageData stageData, DetectFileData fileData, DetectScenarioData scenarioData)
	{
		if (stageData != null)
		{
			string stageId = ((!string.IsNullOrEmpty(stageData.StageID)) ? stageData.StageID : string.Empty);
			string coinId = ((!string.IsNullOrEmpty(stageData.CoinId)) ? stageData.CoinId : string.Empty);
			GM.sendMyAnalyticsLog("PL_STRT_" + stageId + "_" + coinId);
		}
		// Any existing save for this stage is reset, so the story starts fresh.
		csStorySaveManager saveManager = csStorySaveManager.createSaveManager();
		saveManager.SceneMasterId = stageData.StageID;
		if (saveManager.load())
		{
			saveManager.reset();
		}
		// Each tips popup is shown at most once: its flag is set before the popup opens. The side
		// story tips need the clear flag set in CheckIfThereIsAnyTutorialData.
		if (GM.GameInfo.UserInfo.IsFirstTimePlay && PlayerPrefs.GetInt("kuserdetect2firsttimetips", 0) == 0)
		{
			PlayerPrefs.SetInt("kuserdetect2firsttimetips", 1);
			csDetect2ScenarioTipsPopup.showPopup("ScenarioTips", delegate
			{
				moveToStory(scenarioData, fileData);
			});
		}
		else if (PlayerPrefs.GetInt("kuserdetect2clearfile00", 0) == 1 && PlayerPrefs.GetInt("kuserdetect2clearfile00tips", 0) == 0)
		{
			PlayerPrefs.SetInt("kuserdetect2clearfile00tips", 1);
			csDetect2ScenarioTipsPopup.showPopup("SideStoryTips", delegate
			{
				moveToStory(scenarioData, fileData);
			});
		}
		else
		{
			moveToStory(scenarioData, fileData);
		}
	}

	private void moveToStory(DetectScenarioData scenarioData, DetectFileData fileData)
	{
		// Request and Reinvestigate start from the file's stage id, and Reinvestigate passes true
		// as the second flag. Investigate, SecondInvestigate, Ending, AnotherEnding and
		// AnotherStory start from the scenario's own master id. Any other type does nothing.
		switch (scenarioData.Type)
		{
		case DetectScenarioType.Request:
			GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, false, false, null, null);
			break;
		case DetectScenarioType.Investigate:
		case DetectScenarioType.SecondInvestigate:
		case DetectScenarioType.Ending:
		case DetectScenarioType.AnotherEnding:
		case DetectScenarioType.AnotherStory:
			GameHandlerDetectSec.moveToStory(scenarioData.SceMasterId, true, false, false, null, null);
			break;
		case DetectScenarioType.Reinvestigate:
			GameHandlerDetectSec.moveToStory(fileData.SceStageId, true, true, false, null, null);
			break;
		}
	}

	private void sendGetFileList()
	{
		string[] postArr = new string[0];
		// The request has no parameters; its reply is handed to receiveData.
		C.GM().NetMgr.SendPacket(postArr, csNetManager.Url_Type.MyGetFileList, base.gameObject, receiveData);
	}

	public bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// A null or empty reply returns false. A reply that fails the result check returns true
		// without changing anything.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		JSONObject json = new JSONObject(jsonStr);
		if (!jsoUtil.jsoResultCheck(json))
		{
			return true;
		}
		switch (type)
		{
		case csNetManager.Url_Type.MyGetFileList:
		{
			// Last play dates are cleared first and then added back one file at a time below, so
			// they match this reply only.
			C.GM().GameInfo.StatusInfo.ClearLastPlayDates();
			StoryInfoDetect currentStoryInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
			_stageDataList = GM.StrMgr.SceStage.getDetectStageList();
			string boughtFreeStageId = jsoUtil.jsoStringRead(json, "res_data", "bought_free_stage_id");
			currentStoryInfo.BoughtFreeStageId = boughtFreeStageId;
			string strSaleEndTime = jsoUtil.jsoStringRead(json, "res_data", "sale_end_time");
			currentStoryInfo.StrSaleEndTime = strSaleEndTime;
			Dictionary<string, object> root = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
			Dictionary<string, object> resData = root["res_data"] as Dictionary<string, object>;
			List<object> fileList = resData["file_list"] as List<object>;
			currentStoryInfo.FileDataList = new List<DetectFileData>();
			List<string> unreadAsTitleList = new List<string>();
			for (int i = 0; i < fileList.Count; i++)
			{
				Dictionary<string, object> fileJson = fileList[i] as Dictionary<string, object>;
				DetectFileData detectFileData = new DetectFileData();
				// Every key except sale_price and sale_coin_id is read with the dictionary
				// indexer, which throws KeyNotFoundException if the key is missing.
				detectFileData.SceStageId = fileJson["sce_stage_id"] as string;
				detectFileData.StageTitle = fileJson["stage_title"] as string;
				detectFileData.Thumbnail = fileJson["thumbnail"] as string;
				detectFileData.Status = fileJson["status"] as string;
				detectFileData.Price = fileJson["price"] as string;
				detectFileData.CoinId = fileJson["coin_id"] as string;
				if (fileJson.ContainsKey("sale_price"))
				{
					detectFileData.SalePrice = fileJson["sale_price"] as string;
				}
				if (fileJson.ContainsKey("sale_coin_id"))
				{
					detectFileData.SaleCoinId = fileJson["sale_coin_id"] as string;
				}
				detectFileData.EndPrice = fileJson["end_price"] as string;
				detectFileData.EndCoinId = fileJson["end_coin_id"] as string;
				detectFileData.LastPlayDate = fileJson["last_play_date"] as string;
				detectFileData.NextType = fileJson["next_type"] as string;
				currentStoryInfo.FileDataList.Add(detectFileData);
				C.GM().GameInfo.StatusInfo.AddLastPlayDate(detectFileData.SceStageId, detectFileData.LastPlayDate);
				List<object> scenarioList = fileJson["scenario_list"] as List<object>;
				currentStoryInfo.FileDataList[i].ScenarioList = new DetectScenarioData[scenarioList.Count];
				bool hasUnreadAnotherStory = false;
				for (int j = 0; j < scenarioList.Count; j++)
				{
					Dictionary<string, object> scenarioJson = scenarioList[j] as Dictionary<string, object>;
					currentStoryInfo.FileDataList[i].ScenarioList[j] = new DetectScenarioData();
					// Convert.ToInt32 accepts whatever numeric type the JSON parser produced for
					// sort.
					currentStoryInfo.FileDataList[i].ScenarioList[j].Sort = Convert.ToInt32(scenarioJson["sort"]);
					currentStoryInfo.FileDataList[i].ScenarioList[j].IsLock = scenarioJson["is_locked"] as string;
					currentStoryInfo.FileDataList[i].ScenarioList[j].Type = currentStoryInfo.GetScenarioType(scenarioJson["type"] as string);
					currentStoryInfo.FileDataList[i].ScenarioList[j].SceMasterId = scenarioJson["sce_master_id"] as string;
					currentStoryInfo.FileDataList[i].ScenarioList[j].SceStageTitle = scenarioJson["scene_sub_title"] as string;
					currentStoryInfo.FileDataList[i].ScenarioList[j].SceStatus = scenarioJson["status"] as string;
					// A file's title is collected when it has an AnotherStory scenario with status
					// "U" and is_locked "0". The titles are listed in the first-show popup.
					if (currentStoryInfo.FileDataList[i].ScenarioList[j].Type == DetectScenarioType.AnotherStory && currentStoryInfo.FileDataList[i].ScenarioList[j].SceStatus.Equals("U") && currentStoryInfo.FileDataList[i].ScenarioList[j].IsLock.Equals("0"))
					{
						hasUnreadAnotherStory = true;
					}
				}
				if (hasUnreadAnotherStory)
				{
					unreadAsTitleList.Add(currentStoryInfo.FileDataList[i].StageTitle);
				}
			}
			List<DetectStageData> sortedStageList = new List<DetectStageData>();
			// Outer loop over files, inner loop over stages. A stage is added once for each file
			// with its id, and stages without a file are dropped. Each kept stage takes its
			// NextType from the file before the list is sorted by sort number.
			foreach (DetectFileData fileData in currentStoryInfo.FileDataList)
			{
				foreach (DetectStageData stageData in _stageDataList)
				{
					if (fileData.SceStageId.Equals(stageData.StageID))
					{
						stageData.setNextType(fileData.NextType);
						sortedStageList.Add(stageData);
					}
				}
			}
			sortedStageList.Sort(csSceStageParser.SortBySortNumber);
			_stageDataList.Clear();
			_stageDataList.AddRange(sortedStageList);
			// A sale stage is named only while the sale end time is later than the device date and
			// findCanBuySalePriceFile finds an eligible file; otherwise it is cleared.
			if (currentStoryInfo.SaleEndTime > csTimeChecker.getInstance.getDeviceDate())
			{
				DetectFileData saleFile = findCanBuySalePriceFile();
				if (saleFile != null)
				{
					currentStoryInfo.NowSaleStageId = saleFile.SceStageId;
				}
				else
				{
					currentStoryInfo.NowSaleStageId = null;
				}
			}
			else
			{
				currentStoryInfo.NowSaleStageId = null;
			}
			// The order matters. A prologue continue popup stops here before any grid is built. A
			// tutorial throws away a pending jump. Without a tutorial, a pending jump opens the
			// detail page and also skips the grid.
			if (CheckIfThereIsPrologueContinueData())
			{
				return true;
			}
			bool isTutorial = CheckIfThereIsAnyTutorialData();
			if (isTutorial)
			{
				if (CheckMoveNextSceneIfThereIsAnySwapData())
				{
					swapData = null;
				}
			}
			else if (MoveNextSceneIfThereIsAnySwapData())
			{
				return true;
			}
			// The current sale stage is passed as the stage to center on.
			evShowPage(isTutorial, currentStoryInfo.NowSaleStageId);
			if (_grid.transform.childCount > 0)
			{
				Transform child = _grid.transform.GetChild(_grid.transform.childCount - 1);
				// The last child's x becomes the scroll distance that maps to ratio 1.
				_scrolltotalwidth = child.localPosition.x;
				_scrollInitialized = true;
			}
			// The notice controller is created once and only outside a tutorial; the unread and
			// continue popups wait until its notices finish. Otherwise they run at once.
			if (_noticeController == null && !isTutorial)
			{
				_noticeController = base.gameObject.AddComponent<csNoticeController>();
				_noticeController.StartNotice();
				_noticeController.evFinishedNotice += delegate
				{
					unReadAsAndcontinuePopup(isTutorial, unreadAsTitleList);
				};
			}
			else
			{
				unReadAsAndcontinuePopup(isTutorial, unreadAsTitleList);
			}
			if (_objNoticeNew != null)
			{
				int noticeLatestIdx = jsoUtil.jsoIntRead(json, "res_data", "notice_latest_idx");
				// The "new" badge shows when the saved index differs from the server's; with
				// nothing saved, the default of -1 is compared instead.
				_objNoticeNew.SetActive(PlayerPrefs.GetInt("userkeydetect2notice_latestidx", -1) != noticeLatestIdx);
				_noticeLatestIdx = noticeLatestIdx;
			}
			GM.SoundMgr.playBGM("Project/Detect2/Sound/bgm_top");
			break;
		}
		}
		return true;
	}

	/// <summary>
	/// Linear search by stage id; returns the first match or null.
	/// </summary>
	private DetectStageData GetStageData(string stageId)
	{
		for (int i = 0; i < _stageDataList.Count; i++)
		{
			if (_stageDataList[i].StageID.Equals(stageId))
			{
				return _stageDataList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The swap data is stored alongside the request because the checks in receiveData act on it.
	/// </summary>
	public void setData(csStoryMapDetectSwapData swapData = null)
	{
		sendGetFileList();
		this.swapData = swapData;
	}

	private bool CheckIfThereIsPrologueContinueData()
	{
		StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		DetectScenarioData scenarioDataWithType = info.GetScenarioDataWithType("00_01_02", DetectScenarioType.Ending);
		// Returns false without prompting when the 00_01_02 Ending scenario has status "Z" or the
		// swap data's init type is 10.
		if (scenarioDataWithType.SceStatus.Equals("Z") || (swapData != null && swapData.SceneInitType == 10))
		{
			return false;
		}
		string prologueMasterId = PlayerPrefs.GetString("prologueScenarioIdPlayedLast", null);
		if (!string.IsNullOrEmpty(prologueMasterId))
		{
			csPopup.showFitPopupOK(string.Empty, string.Empty, csGameManager.GetString("SM000031"), delegate
			{
				// On OK, if the tutorial can be prepared, the 00_01_02 detail page opens with jump
				// data of init type 10. Otherwise the saved prologue scenario starts directly.
				// Returning true tells receiveData to stop there.
				if (csTutorialManager.PrepareCheckTutorial(csTutorialMasterInfo.StartType.Detect2LiarsFromBadEnding, null))
				{
					csStoryMapDetectSwapData jumpData = new csStoryMapDetectSwapData(csGameManager.SceneState.STORY_MAP, 10, 0);
					jumpData.setData("00_01_02");
					csStoryMapDetectMapDetailPage.Show(jumpData, GetStageData("00_01_02"), info.GetFileData("00_01_02"), OnClosedFileDetailPage, evPlayStart);
				}
				else
				{
					GameHandlerDetectSec.moveToStory(prologueMasterId, false, false, false, null, null);
				}
			});
			return true;
		}
		return false;
	}

	private void CheckIfThereIsContinueData()
	{
		string stageId = PlayerPrefs.GetString("stageIdPlayedLast", null);
		string scenarioId = PlayerPrefs.GetString("scenarioIdPlayedLast", null);
		if (string.IsNullOrEmpty(stageId) || string.IsNullOrEmpty(scenarioId))
		{
			return;
		}
		StoryInfoDetect storyInfoDetect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		DetectFileData fileData = storyInfoDetect.GetFileData(stageId);
		DetectScenarioData scenarioData = storyInfoDetect.GetScenarioData(scenarioId);
		if (scenarioData != null)
		{
			bool isLast = false;
			string targetId = scenarioId;
			// Request and Reinvestigate resume from the stage id. Ending and AnotherEnding with
			// status "U" resume from the stage id with isLast set. Any other case resumes from the
			// scenario id.
			if (scenarioData.Type == DetectScenarioType.Request || scenarioData.Type == DetectScenarioType.Reinvestigate)
			{
				targetId = stageId;
			}
			else if (scenarioData.Type == DetectScenarioType.Ending || scenarioData.Type == DetectScenarioType.AnotherEnding)
			{
				if (!string.IsNullOrEmpty(scenarioData.SceStatus) && scenarioData.SceStatus.Equals("U"))
				{
					isLast = true;
					targetId = stageId;
				}
				else
				{
					targetId = scenarioId;
				}
			}
			// The continue prompt is skipped only for a Request scenario with status "Z" whose
			// file has a coin id other than "-1", e.g. coin id "120".
			if (scenarioData.Type != DetectScenarioType.Request || !scenarioData.SceStatus.Equals("Z") || string.IsNullOrEmpty(fileData.CoinId) || fileData.CoinId.Equals("-1"))
			{
				bool targetIsReInvestigate = scenarioData.Type == DetectScenarioType.Reinvestigate;
				csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("SM000030"), delegate
				{
					GameHandlerDetectSec.moveToStory(targetId, false, targetIsReInvestigate, isLast, null, null);
				});
			}
		}
	}

	/// <summary>
	/// The first configured sale stage is checked first. A file qualifies only if it exists and has
	/// both a coin id and a sale coin id.
	/// </summary>
	private DetectFileData findCanBuySalePriceFile()
	{
		string saleStageId1 = GM.StrMgr.KeyItems.getString("sale_file_01_stage_id");
		string saleStageId2 = GM.StrMgr.KeyItems.getString("sale_file_02_stage_id");
		StoryInfoDetect storyInfoDetect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		DetectFileData fileData = storyInfoDetect.GetFileData(saleStageId1);
		DetectFileData fileData2 = storyInfoDetect.GetFileData(saleStageId2);
		if (fileData != null && fileData.isHaveCoinId() && fileData.isHaveSaleCoinId())
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . Can sale start stageId = " + saleStageId1);
			return fileData;
		}
		if (fileData2 != null && fileData2.isHaveCoinId() && fileData2.isHaveSaleCoinId())
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . Can sale start stageId = " + saleStageId2);
			return fileData2;
		}
		return null;
	}

	private bool CheckStartSaleTutorial()
	{
		StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		// The sale tutorial is offered only when there are no free coins, no sale end time yet, a
		// bought free stage exists, and either that stage's Ending or its AnotherEnding has status
		// "Z".
		if (GM.GameInfo.StatusInfo.FreeCoin > 0)
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . Have already free ticket = " + GM.GameInfo.StatusInfo.FreeCoin);
			return false;
		}
		if (!string.IsNullOrEmpty(info.StrSaleEndTime))
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . Have already sale time = " + info.StrSaleEndTime);
			return false;
		}
		if (string.IsNullOrEmpty(info.BoughtFreeStageId))
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . not found bought free stage id ");
			return false;
		}
		DetectScenarioData scenarioDataWithType = info.GetScenarioDataWithType(info.BoughtFreeStageId, DetectScenarioType.Ending);
		DetectScenarioData scenarioDataWithType2 = info.GetScenarioDataWithType(info.BoughtFreeStageId, DetectScenarioType.AnotherEnding);
		if (!scenarioDataWithType.SceStatus.Equals("Z") && !scenarioDataWithType2.SceStatus.Equals("Z"))
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . bought free stage not clear ");
			return false;
		}
		DetectFileData saleFile = findCanBuySalePriceFile();
		if (saleFile != null)
		{
			MyDebug.Log(" $$ SALE START CHECK $$ . Need Start TUTORIAL !!! ");
			// The tutorial callback centers the map on the sale file and shows the sale popup;
			// closing the popup asks for the file list again.
			return csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2MapSaleFile, string.Empty, delegate
			{
				stepSceStageId(saleFile.SceStageId);
				csStorySaleFilePopup.Show(delegate
				{
					sendGetFileList();
				});
			});
		}
		MyDebug.Log(" $$ SALE START CHECK $$ . Not need tutorial ");
		return false;
	}

	private bool CheckMoveNextSceneIfThereIsAnySwapData()
	{
		if (swapData != null && !string.IsNullOrEmpty(swapData.JumpSceneId))
		{
			return true;
		}
		return false;
	}

	private bool MoveNextSceneIfThereIsAnySwapData()
	{
		// Opens the detail page for the jump target and clears swapData, so the jump happens only
		// once.
		if (CheckMoveNextSceneIfThereIsAnySwapData())
		{
			StoryInfoDetect currentStoryInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
			csStoryMapDetectMapDetailPage.Show(swapData, GetStageData(swapData.JumpSceneId), currentStoryInfo.GetFileData(swapData.JumpSceneId), OnClosedFileDetailPage, evPlayStart);
			swapData = null;
			return true;
		}
		return false;
	}

	private void unReadAsAndcontinuePopup(bool isTutorial, List<string> unreadAsTitleList)
	{
		// Runs only the first time the map is shown, as recorded in PlayerPrefs; after that it
		// does nothing, including the continue check.
		if (PlayerPrefs.GetInt("kuserdetect2firstshowstorymap", 0) == 0)
		{
			PlayerPrefs.SetInt("kuserdetect2firstshowstorymap", 1);
			if (!isTutorial && unreadAsTitleList.Count > 0)
			{
				string text = csGameManager.GetString("SM000029");
				text += "\n\n";
				// Builds the header, a blank line, then one title per line; titles A and B give
				// header + "\n\nA\nB".
				for (int i = 0; i < unreadAsTitleList.Count; i++)
				{
					if (i != 0)
					{
						text += "\n";
						text += unreadAsTitleList[i];
					}
					else
					{
						text += unreadAsTitleList[i];
					}
				}
				csPopup.showPopupLScrollOk(string.Empty, string.Empty, text, delegate
				{
					CheckIfThereIsContinueData();
				});
			}
			else
			{
				CheckIfThereIsContinueData();
			}
		}
	}

	private bool CheckIfThereIsAnyTutorialData()
	{
		StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		DetectScenarioData scenarioDataWithType = info.GetScenarioDataWithType("00_01_02", DetectScenarioType.Ending);
		DetectScenarioData scenarioDataWithType2 = info.GetScenarioDataWithType("00_01_02", DetectScenarioType.AnotherEnding);
		bool isTutorial = false;
		// The tutorials here run only when swap data exists and its init type is not 10; the sale
		// check below still runs either way.
		if (swapData != null && swapData.SceneInitType != 10)
		{
			isTutorial = csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2ShowMap, string.Empty, delegate
			{
				csStoryMapDetectMapDetailPage instance = csStoryMapDetectMapDetailPage.Instance;
				evPlayStart(instance.stageData, instance.fileData, instance.scenarioData);
			});
			// Because && binds tighter than ||, the clear tutorial runs when the Ending has status
			// "Z", or when the AnotherEnding has status "Z" and no map tutorial started. It also
			// sets the clear flag that evPlayStart checks for the side story tips.
			if (scenarioDataWithType.SceStatus.Equals("Z") || (scenarioDataWithType2.SceStatus.Equals("Z") && !isTutorial))
			{
				PlayerPrefs.SetInt("kuserdetect2clearfile00", 1);
				isTutorial = csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.Detect2MapClearFile00, string.Empty, delegate(csTutorialMasterInfo result)
				{
					// Only the TU00008 result shows the free ticket popup and then centers the map
					// on 01_01_01.
					if (result.TutorialMasterId.Equals("TU00008"))
					{
						csStoryGetFreeTicketPopup.Show(delegate
						{
							stepSceStageId("01_01_01");
						});
					}
				});
			}
		}
		if (!isTutorial)
		{
			isTutorial = CheckStartSaleTutorial();
		}
		return isTutorial;
	}

	private void refreshBackgroundimagepositionAndButtons()
	{
		// Before the first build the background is still written at its base x, but the buttons
		// are not touched.
		float positionX = _bgatextremeleft;
		bool showPrev;
		bool showNext;
		if (!_scrollInitialized)
		{
			showPrev = false;
			showNext = false;
		}
		else
		{
			if (_transformBackgroundimage == null)
			{
				Debug.LogWarning("No _transformBackgroundimage?");
				return;
			}
			if (_scrolltotalwidth <= 0f)
			{
				showPrev = false;
				showNext = false;
			}
			else
			{
				// The scroll view's x moves negative as the list scrolls left, so it is negated.
				// For example, x = -500 with a total width of 2000 gives ratio 0.25, and with
				// _bgmaxscroll 1088 the background shifts 272 to the left.
				float scrolled = _scrollstartx + _scrollView.transform.localPosition.x * -1f;
				float ratio = scrolled / _scrolltotalwidth;
				if (ratio < 0f)
				{
					ratio = 0f;
				}
				else if (ratio > 1f)
				{
					ratio = 1f;
				}
				positionX -= _bgmaxscroll * ratio;
				// The 0.01 and 0.99 margins hide the matching button when the scroll is at or near
				// either end.
				showPrev = ratio > 0.01f;
				showNext = ratio < 0.99f;
			}
			_buttonPrev.SetActive(showPrev);
			_buttonNext.SetActive(showNext);
		}
		Vector3 localPosition = _transformBackgroundimage.localPosition;
		localPosition.x = positionX;
		_transformBackgroundimage.localPosition = localPosition;
	}
}
