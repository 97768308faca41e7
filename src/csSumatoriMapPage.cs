/*
 * Drives a horizontally scrolling map of story files: it fetches the file list from the server,
 * builds one cell per file in a grid, and shows the centered file as a large thumbnail behind an
 * animated curtain, with a play button that routes into a story. The usual entry is setData, which
 * either opens the info room for a jumped-to stage or calls sendGetFileList; receiveData then
 * rebuilds the current story info's FileDataList and calls evShowPage to recreate and center the
 * cells. Update polls the centered cell every 0.3 seconds and, through UpdateFileDataAndScreen,
 * keeps currentFileData, the cell highlights, the arrows and the curtain in step with it. A touch
 * blocker stays on from evShowPage until any release animation and the re-centering finish, after
 * which the login bonus and notices are shown.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;
using Tap;
using SRF;
using System.Linq;

public class csSumatoriMapPage : csFullSCComponentBase {
	[SerializeField] float fadeOutDuration = 0.3f;
	[SerializeField] float fadeInDuration = 0.3f;
	[SerializeField] UIGrid _grid;
	[SerializeField] UIScrollView _scrollView;
	[SerializeField] GameObject _buttonPrev;
	[SerializeField] GameObject _buttonNext;
	[SerializeField] GameObject _touchProtecter;
	[SerializeField] GameObject _objNoticeNew;
	[SerializeField] UILabel _labelUnreadNoticeCnt;
	[SerializeField, Header("Current File")] UITexture currentFileTexture;
	[SerializeField] UITexture currentFileTitleTexture;
	[SerializeField] UITexture blackCurtainTexture;
	[SerializeField] UISprite curtainSprite;
	[SerializeField] UIButton playButton;
	[SerializeField] Shader greyShader;

	/// <summary>
	/// Swap data from the last setData call; setData reads its JumpSceneId to decide whether to
	/// open the info room instead of fetching the file list.
	/// </summary>
	private csStoryMapSumatoriSwapData _swapData = null;
	private int _noticeLatestIdx = -1;

	/// <summary>
	/// Set to the current file while the user drags, so that Update can replay the fade-in once
	/// dragging stops on that same file.
	/// </summary>
	private SumatoriFileData previousFileData = null;
	private SumatoriFileData currentFileData = null;

	private csNoticeController _noticeController = null;
	/// <summary>
	/// Becomes true once a file list response has been handled; the info room's back handler only
	/// refetches while this is still false.
	/// </summary>
	private bool _isPageInitFinished = false;
	private bool _isPlayingReleaseAnim = false;
	/// <summary>
	/// Seconds accumulated since the last centered-file poll in Update.
	/// </summary>
	private float timeForUpdate = 0.0f;
	/// <summary>
	/// The running curtain sequence; each fade method kills it before starting a new one, so only
	/// one curtain tween plays at a time.
	/// </summary>
	private Tween curtainAnim = null;

	protected override void Awake()
	{
		base.Awake();

		// Paired with the unsubscribe and back-button removal in OnDestroy.
		GM.GameInfo.StatusInfo.evChangeUnreadNoticeCount += refreshNoticeCount;
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(evAndroidBackButton);
	}

	void OnDestroy()
	{
		GM.GameInfo.StatusInfo.evChangeUnreadNoticeCount -= refreshNoticeCount;

		// The singleton may already be gone during teardown, so removal is skipped when there is
		// no instance.
		if (SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null)
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(evAndroidBackButton);
	}

	void OnGUI()
	{
		// Debug-only shortcuts to other scenes, each passing STORY_MAP as the scene to return to.
		if (C.isDEBUGMODE) {
			if (UnityEngine.GUI.Button(new Rect(150, 0, 150, 60), "PREVIEW")) {
				csSceneSwapData data = new csSceneSwapData(csGameManager.SceneState.STORY_MAP);
				GM.MoveScene(csGameManager.SceneState.TEST_PREVIEW, data);
			}
			if (UnityEngine.GUI.Button(new Rect(300, 0, 150, 60), "QUEST")) {
				csSceneSwapData data = new csSceneSwapData(csGameManager.SceneState.STORY_MAP);
				GM.MoveScene(csGameManager.SceneState.QUEST, data);
			}
			if (UnityEngine.GUI.Button(new Rect(450, 0, 150, 60), "POPUP LIST")) {
				csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim) {
					csSumatoriPopupCaller.Show();
					if (anim != null) anim.Remove();
				});
			}
		}
	}

	// Update is called once per frame
	void Update () {
		// The scroll position is clamped every frame, while the centered-file check below runs
		// only every 0.3 seconds.
		CheckIfScrollViewReachsLimit();

		timeForUpdate += Time.deltaTime;
		if (timeForUpdate >= 0.3f) {
			timeForUpdate = 0.0f;
			var fileData = GetCenteredFildData();
			if (fileData == null) return;

			UpdateFileDataAndScreen(fileData);

			if (_scrollView.isDragging) {
				currentFileTitleTexture.mainTexture = null;
				playButton.gameObject.SetActive(false);
				// Remembers the file under the drag; once dragging ends on that same file, the
				// else branch sees previousFileData equal to currentFileData, clears it and fades
				// the picture back in. If the centered file changed, UpdateFileDataAndScreen has
				// already faded in the new one.
				previousFileData = currentFileData;
				PlayFadeOutAnim();
			}
			else if (previousFileData != null && previousFileData.Equals(currentFileData)) {
				previousFileData = null;
				PlayFadeInAnim(currentFileData);
			}
		}
	}

	private void evAndroidBackButton()
	{
		// A quit confirmation; only the YES callback does anything, and it quits the application.
		csPopup.showPopupYESNO("", csGameManager.GetString("CM000172"), csGameManager.GetString("CM000173"), delegate(string key) {
			Application.Quit();
		}, null, null, null);
	}

	public void OnClose() {
		GM.MoveSceneHome();
	}

	#region shop
	public void OnPressedTicketShop() {
		csCoinListPopup.createInstanceFromPrefab(csCoinListPopup.ShopType.TICKET, null);
	}

	public void OnPressedPointShop() {
		csCoinListPopup.createInstanceFromPrefab(csCoinListPopup.ShopType.POINT, null);
	}
	#endregion

	public void OnPressedPagePrev() {
		stepPage(-1);
	}

	public void OnPressedPageNext() {
		stepPage(1);
	}

	public void OnPressedInfoRoomButton() {
		showInfoRoom();
	}

	private void showInfoRoom(string stageId = null)
	{
		csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim) {
			this.gameObject.SetActive(false);
			var p = csSumatoriInfoRoomPage.Show();
			p.InitData(stageId);
			p.evBackPrevPage += delegate() {
				this.gameObject.SetActive(true);
				if (!_isPageInitFinished)
					sendGetFileList();
			};
			if (anim != null) anim.Remove();
		});
	}

	/// <summary>
	/// Moves the centered cell by a page offset, clamped to the grid's children. With 5 cells and
	/// cell 4 centered, stepPage(1) gives 5, which clamps to 4; when nothing is centered the index
	/// is -1, so either direction clamps to 0.
	/// </summary>
	private void stepPage(int page) {
		int currentIndex = indexOfCurrentCenter();
		int destIndex = currentIndex + page;
		int firstIndex = 0;
		int lastIndex = _grid.transform.childCount - 1;
		if (destIndex < firstIndex) {
			destIndex = firstIndex;
		} else if (destIndex > lastIndex) {
			destIndex = lastIndex;
		}
		var cell = _grid.transform.GetChild(destIndex).GetComponent<csSumatoriMapFileCell>();
		var centerOnChild = _grid.GetComponent<csCenterOnChild>();
		centerOnChild.CenterOn(cell.transform);
		UpdateFileDataAndScreen(cell.GetFileData());
	}

	/// <summary>
	/// Linear search for the centered object's sibling index; returns -1 if nothing is centered or
	/// it is not a direct child of the grid.
	/// </summary>
	private int indexOfCurrentCenter() {
		var centerOnChild = _grid.GetComponent<csCenterOnChild>();
		var obj = centerOnChild.centeredObject;
		if (obj == null) return -1;

		var target = obj.transform;
		for (int i = 0; i < _grid.transform.childCount; i++) {
			var item = _grid.transform.GetChild(i);
			if (item == target) {
				return i;
			}
		}
		return -1;
	}

	private void FirstTimePlay()
	{
		csSumatoriScenarioTipsPopup.showPopup("ScenarioTips", () => {
			GetComponent<UIWidget>().alpha = 1;
			StoryInfo si = GM.GameInfo.CurrentStoryInfo;
			// Keeps only as many leading characters of the scenario id as the "00_00_00" pattern
			// has, which is eight.
			string stage_id = si.SceMasterId.Substring(0, "00_00_00".Length);
			GameHandlerDetect.moveToStory(stage_id);
		});
	}

	private void refreshNoticeCount(int unreadNoticeCnt)
	{
	    if(unreadNoticeCnt > 0)
	    {
			if(_objNoticeNew != null)
			{
				_objNoticeNew.SetActive(true);
				
				//9以上の数字は表示しない
				if(unreadNoticeCnt > 9){
					// Example: a count of 15 is shown as "9".
					unreadNoticeCnt = 9;
				}
				_labelUnreadNoticeCnt.text = unreadNoticeCnt.ToString();
			}
	    }else{
			if(_objNoticeNew != null)
			{
				_objNoticeNew.SetActive(false);
			}
	    }
	}

	/// <summary>
	/// Explains on tap why the centered file cannot be played; for a public, unlocked file it
	/// returns without showing a popup.
	/// </summary>
	public void OnPressedThumbnail() {
		var fileData = GetCenteredFildData();
		string reason = string.Empty;

		if (fileData == null) return;

		if (!fileData.IsPublic) {
			reason = csGameManager.GetString("ST000045");
		} else if (fileData.IsLock) {
			// The lock message names the file just before this one in the grid, so the cell at
			// centerIndex - 1 is read.
			int centerIndex = indexOfCurrentCenter();
			int targetIndex = centerIndex - 1;
			var targetTrasform = _grid.transform.GetChild(targetIndex);

			if (targetTrasform == null) {
				C.GM().MoveTitleFromDataError(csGameManager.GetLocalString("ER000023"), 7511);
			}

			var mapcell = targetTrasform.GetComponent<csSumatoriMapFileCell>();
			var data = mapcell.GetFileData();

			if (data == null) {
				C.GM().MoveTitleFromDataError(csGameManager.GetLocalString("ER000023"), 7511);
			}

			// Takes the first two characters of that file's stage id and puts them after "#" in
			// place of "@s"; for a stage id "03_01_01" the text gets "#03".
			string destFileNo = data.SceStageId.Substring(0, "00".Length);
			reason = csGameManager.GetString("ST000044").Replace("@s", "#" + destFileNo);
		} else {
			return;
		}

		csPopup.showFitPopupOK(string.Empty, string.Empty, reason, delegate(string key)
		{
		});
	}

	public void OnPressedPlayButton() {
		var fileData = GetCenteredFildData();
		// Locked or non-public files never start here; the thumbnail tap gives the reason instead.
		if (fileData == null || fileData.IsLock || fileData.IsPublic == false) return;

		var pageGroup = fileData.PageGroup;
		// Main files with status "U" confirm first, choosing the message by whether they have been
		// played and whether NeedCoin is above zero. Any other status offers replay from the first
		// row or continuing from CurrentSceMasterId.
		if (pageGroup == SumatoriPageGroupKind.Main) {
			if (fileData.Status.Equals("U") && fileData.PlayCount <= 0) {
				string msg = "ST000034";
				if (fileData.NeedCoin <= 0) {
					msg = "ST000037";
				}
				csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString(msg), delegate(string key){
						GameHandlerSumatori.moveToStory(fileData.SceStageId, fileData.CurrentSceMasterId, fileData.NeedCoin, fileData.NextType == SumatoriNextType.liar, fileData.NextType == SumatoriNextType.mindliar, fileData.NextType == SumatoriNextType.quiz);
				}, delegate(string key){
				}, null, null);
			} else if (fileData.Status.Equals("U") && fileData.PlayCount > 0) {
				string msg = "ST000036";
				if (fileData.NeedCoin <= 0) {
					msg = "ST000039";
				}
				csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString(msg), delegate(string key){
						GameHandlerSumatori.moveToStory(fileData.SceStageId, fileData.CurrentSceMasterId, fileData.NeedCoin, fileData.NextType == SumatoriNextType.liar, fileData.NextType == SumatoriNextType.mindliar, fileData.NextType == SumatoriNextType.quiz);
				}, delegate(string key){
				}, null, null);
			} else {
				csSumatoriReplayOrContinuePopup.Show(delegate() {
					csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("ST000035"), delegate(string key){
						GameHandlerSumatori.moveToStoryFromFirstRow(fileData.SceStageId);
					}, delegate(string key){
					}, null, null);
				}, delegate() {
					GameHandlerSumatori.moveToStory(fileData.SceStageId, fileData.CurrentSceMasterId, fileData.NeedCoin, fileData.NextType == SumatoriNextType.liar, fileData.NextType == SumatoriNextType.mindliar, fileData.NextType == SumatoriNextType.quiz);

				});
			}
		} else if (pageGroup == SumatoriPageGroupKind.Sub) {
			// Sub files with CoinId "-1" start at once. Otherwise the player confirms, the
			// purchase is started, and the story opens from the completion event; both the
			// completion and invalid handlers call RemoveEvents first. Page groups other than Main
			// and Sub do nothing.
			if (fileData.CoinId.Equals("-1")) {
				GameHandlerSumatori.moveToStory(fileData.SceStageId, fileData.CurrentSceMasterId, fileData.NeedCoin, fileData.NextType == SumatoriNextType.liar, fileData.NextType == SumatoriNextType.mindliar, fileData.NextType == SumatoriNextType.quiz, null, null, false);
			} else {
				csPopup.showPopupYESNO(string.Empty, "ストーリー買いますか?", "stage_id = " + fileData.StageTitle, delegate(string key){
					C.GM().BuyCoin.buyCoin(csAssistFunc.ToInt(fileData.Price), csAssistFunc.ToInt(fileData.CoinId));//buyCoinで購入完了時のevメソッドを生やしているのでそっちを使ってください
					C.GM().BuyCoin.evCompleteBuyPop += delegate() {
                        C.GM().BuyCoin.RemoveEvents();
						GameHandlerSumatori.moveToStory(fileData.SceStageId,fileData.CurrentSceMasterId, fileData.NeedCoin, fileData.NextType == SumatoriNextType.liar, fileData.NextType == SumatoriNextType.mindliar, fileData.NextType == SumatoriNextType.quiz, null, null, false);
					};
					C.GM().BuyCoin.evInvalidBuyPop += delegate() {
                        C.GM().BuyCoin.RemoveEvents();
					};
				}, delegate(string key){
				}, delegate(string key) {
				}, null, null);
			}
		} 
	}

	public void OnHelp() {
		csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation a)
		{
			// HELPに飛ぶ時はスタックにドットを積む
			var mapSwap = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 5);
			GM.MoveScene(csGameManager.SceneState.HELP, mapSwap);
		});
	}

	public void OnBreak() {
		csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation a)
		{
			// Goes to the top page without pushing this scene on the scene stack, unlike
			// MoveScene.
			GM.MoveSceneNoStack(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
		});
	}

	public void OnPressedMenuOpenButton()
	{
		csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim) {
			csSumatoriStoryMapMenuPopup.Show();
			if (anim != null) anim.Remove();
		});
	}

	/// <summary>
	/// Rebuilds all cells from the current story info's FileDataList and centers one of them. The
	/// selection defaults to the first cell and moves to the cell whose SceStageId equals
	/// currentStageId. Always returns true.
	/// </summary>
	public bool evShowPage(bool isItTutorial, string currentStageId = null) {
		_touchProtecter.SetActive(true);

		foreach (csSumatoriMapFileCell m in _grid.GetComponentsInChildren<csSumatoriMapFileCell>()) {
			// Deactivating before Destroy matters because Unity destroys objects only at the end
			// of the frame, and the later GetComponentsInChildren calls skip inactive objects.
			m.gameObject.SetActive(false);
			GameObject.Destroy(m.gameObject);
		}

		var gameInfo = C.GM().GameInfo;
		var info = gameInfo.getCurrentStoryInfo<StoryInfoSumatori>();
		Transform selTrs = null;
		Transform lastTrs = null;


		bool isThereReleasedFile = false;
		foreach (var f in info.FileDataList) {
			var cell = csSumatoriMapFileCell.getItem(this.gameObject, f);
			cell.evItemSelect += evItemSelect;

			// Only the first just-released cell gets the release callbacks, so at most one release
			// animation reports back to this page.
			if (!isThereReleasedFile && cell.CheckIfJustReleased()) {
				isThereReleasedFile = true;
				cell.StartReleaseAnimCallback = OnStartReleaseAnim;
				cell.CompleteReleaseAnimCallback = OnCompletedReleaseAnim;
			}

			_grid.AddChild(cell.gameObject.transform);
			lastTrs = cell.gameObject.transform;
			if (selTrs == null) {
				selTrs = cell.gameObject.transform;
			}
			if (!string.IsNullOrEmpty(currentStageId) && f.SceStageId.Equals(currentStageId)) {
				selTrs = cell.gameObject.transform;
				if (cell.CheckIfJustReleased() && _grid.transform.childCount > 1) {
					// Just released file is always at the last column. So we need to show the last file instead of the file be released
					// to avoid the bug like "eyecatch of the file be released is showed and it was not moved".
					selTrs = _grid.GetChild(_grid.transform.childCount - 2);
				}
			}
		}
		// Cells are laid out before initial positions are saved below, so the saved positions are
		// the final grid slots.
		_grid.Reposition();

		_scrollView.ResetPosition();
		_scrollView.panel.alpha = 1;

		foreach (csSumatoriMapFileCell m in _grid.GetComponentsInChildren<csSumatoriMapFileCell>()) {
			m.SaveInitialPosition();
		}

		if (selTrs != null) {
			var centerOnChild = _grid.GetComponent<csCenterOnChild>();

			float originalStrength = centerOnChild.springStrength;
			// A stiff spring makes the first centering snap quickly; onFinished restores the
			// previous strength and then clears itself.
			centerOnChild.springStrength = 100;
			centerOnChild.onFinished = delegate {
				centerOnChild.springStrength = originalStrength;
				centerOnChild.onFinished = null;
			};

			centerOnChild.CenterOn(selTrs);
			var cell = selTrs.GetComponent<csSumatoriMapFileCell>();
			var d = cell.GetFileData();
			UpdateFileDataAndScreen(cell.GetFileData());
			
		} else {
			Debug.LogError("ありえない");
		}

		// With no release animation to wait for, the completion path runs at once to remove the
		// touch blocker and start the bonus and notice checks.
		if (!isThereReleasedFile) OnCompletedReleaseAnim(null);

		GetComponent<UIWidget>().alpha = 1;
		return true;
	}

	public void evItemSelect(csSumatoriMapFileCell cell) {
		var centerOnChild = _grid.GetComponent<csCenterOnChild>();
		centerOnChild.CenterOn(cell.transform);
		UpdateFileDataAndScreen(cell.GetFileData());
	}

	public void OnCompletedShowingCurtainEffect() {
	}

	public void OnStartReleaseAnim(csSumatoriMapFileCell cell) {
		this._isPlayingReleaseAnim = true;
	}

	/// <summary>
	/// After a release animation the touch blocker stays on until re-centering on the released cell
	/// finishes; with a null cell it is removed at once.
	/// </summary>
	public void OnCompletedReleaseAnim(csSumatoriMapFileCell cell) {
		this._isPlayingReleaseAnim = false;
		if (cell != null) {
			var centerOnChild = _grid.GetComponent<csCenterOnChild>();
			centerOnChild.onFinished = delegate {
				centerOnChild.onFinished = null;
				_touchProtecter.SetActive(false);
				ShowLoginBonusAndNotice();
			};
			centerOnChild.CenterOn(cell.transform);
			UpdateFileDataAndScreen(cell.GetFileData());
		} else {
			_touchProtecter.SetActive(false);
			ShowLoginBonusAndNotice();
		}
	}

	void evPlayStart(DetectStageData stageData, DetectFileData fileData, DetectScenarioData scenarioData){
	}
	void moveToStory(SumatoriFileData fileData) {
	}

	#region For API
	/// <summary>
	/// The request carries no fields; the response arrives in receiveData with type MyGetFileList.
	/// </summary>
	void sendGetFileList()
	{
		string[] aryPacketData = new string[]
		{
		};

		// パケット送信
		C.GM().NetMgr.SendPacket(aryPacketData, csNetManager.Url_Type.MyGetFileList, this.gameObject, receiveData);
	}

	/// <summary>
	/// Returns false only for an empty or null body; a body that fails the result check still
	/// returns true without changing any state.
	/// </summary>
	public bool receiveData(csNetManager.Url_Type type, string jsonStr) {
		if (jsonStr == null || jsonStr.Equals(string.Empty)) return false;
		//jsonobjectに変換
		JSONObject jso;
		jso = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jso)) {
			switch (type) {
			case csNetManager.Url_Type.MyGetFileList:
				_isPageInitFinished = true;
				// Last play dates are cleared before being re-added per file below, so they always
				// mirror the latest response.
				C.GM().GameInfo.StatusInfo.ClearLastPlayDates();
				var si = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoSumatori>();

				// UpdateData
				var boughtFreeStageId = jsoUtil.jsoStringRead(jso, "res_data", "bought_free_stage_id");
				si.BoughtFreeStageId = boughtFreeStageId;
				var info = MiniJSON.Json.Deserialize(jsonStr) as Dictionary<string, object>;
				var resData = info["res_data"] as Dictionary<string, object>;
				var fileList = resData ["file_list"] as List<object>;
				// The file list is replaced, not merged, and entries keep the server's order,
				// which sets the cell order in evShowPage.
				si.FileDataList = new List<SumatoriFileData> ();
				for (int i = 0; i < fileList.Count; i++) {
					var file = fileList [i] as Dictionary<string, object>;
					var sFile = new SumatoriFileData();
					sFile.SceStageId = file["sce_stage_id"] as String;
					sFile.CurrentSceMasterId = file["current_sce_matser_id"] as String;
					sFile.StageTitle = file["stage_title"] as String;
					sFile.Thumbnail = file["thumbnail"] as String;
					sFile.Status = file["status"] as String;
					sFile.Price = file["price"] as String;
					sFile.CoinId = file["coin_id"] as String;
					sFile.LastPlayDate = file["last_play_date"] as string;

					sFile.strNextType = file["next_type"] as string;
					sFile.strNeedCoin = file["consumed_coin"] as string;

					sFile.StrIsNew = file["is_new"] as string;
					sFile.StrIsLock = file["is_locked"] as string;
					sFile.StrIsPublic = file["is_public"] as string;
					sFile.StrPageGroup = file["page_group"] as string;

					sFile.fileNo = file["file_no"] as string;

					sFile.PlayCount = csAssistFunc.ToInt(file["play_count"] as string);

					si.FileDataList.Add(sFile);

					// When the server sends no current scenario id, the first scenario id of the
					// stage from local master data is used. The object was already added to the
					// list, so the change shows there too.
					if (string.IsNullOrEmpty(sFile.CurrentSceMasterId)) {
						sFile.CurrentSceMasterId = C.GM().StrMgr.StageStep.getFirstSceMasterIdAtStageId(sFile.SceStageId);
					}

					C.GM().GameInfo.StatusInfo.AddLastPlayDate(sFile.SceStageId, sFile.LastPlayDate);

					// シナリオデータの取得
					var scenarioList = file["scenario_list"] as List<object> ;
					// The scenario array is sized from the response's scenario_list; an empty list
					// gives an empty array.
					si.FileDataList[i].ScenarioList = new SumatoriScenarioData[scenarioList.Count];
					int len = si.FileDataList[i].ScenarioList.Length;
					for (var j = 0; j < len; j++) {
						var scenario = scenarioList[j] as Dictionary<string, object>;
						si.FileDataList[i].ScenarioList[j] = new SumatoriScenarioData();
						si.FileDataList[i].ScenarioList[j].Sort = Convert.ToInt32(scenario["sort"]);
						si.FileDataList [i].ScenarioList [j].StrIsLock = scenario ["is_locked"] as string;
						si.FileDataList [i].ScenarioList [j].setScenarioType (scenario ["type"] as string);
						si.FileDataList [i].ScenarioList [j].SceMasterId = scenario ["sce_master_id"] as string;
						si.FileDataList [i].ScenarioList [j].SceStageTitle = scenario ["scene_sub_title"] as string;
						si.FileDataList [i].ScenarioList [j].SceStatus = scenario ["status"] as string;
					}
				}

				int noticeCnt = csAssistFunc.ToInt(jsoUtil.GetString(jso, "unread_notice_cnt"));
				GM.GameInfo.StatusInfo.UnreadNoticeCount = noticeCnt;

				bool isShowCoinPurchase = false;
				// The server's focus stage becomes the stage that evShowPage centers on.
				string nextStageId = jsoUtil.GetString(jso, "focus_stage_id");

				evShowPage(isShowCoinPurchase, nextStageId);

				GM.SoundMgr.playBGM("Project/Sumatori/Sound/bgm_top");
				break;
			}
		}
		return true; 
	}
	#endregion

	public void setData(csStoryMapSumatoriSwapData swapData = null)
	{
		_swapData = swapData;

		var show_info = false;

		// Only a JumpSceneId with the length of the "00_00_00" pattern is looked up in the stage
		// master data.
		if (swapData != null && !string.IsNullOrEmpty(swapData.JumpSceneId) &&
			swapData.JumpSceneId.Length == "00_00_00".Length) {
			var stD = GM.StrMgr.SceStage.getSumatoriStageData(_swapData.JumpSceneId);
			if (stD != null) {
				// Stages in the AsNormal, AsSeries or AsPremium page groups open the info room for
				// that stage; the file list is then fetched only when the user comes back from it.
				if (stD.PageGroup == SumatoriPageGroupKind.AsNormal ||
					stD.PageGroup == SumatoriPageGroupKind.AsSeries ||
					stD.PageGroup == SumatoriPageGroupKind.AsPremium) {
					show_info = true;
				}
			}
		}

		if (show_info) {
			showInfoRoom(swapData.JumpSceneId);
		} else {
			sendGetFileList();
		}
	}

	#region private methods

	/// <summary>
	/// Returns the data of the cell the center-on-child component currently centers, or null when
	/// nothing is centered.
	/// </summary>
	private SumatoriFileData GetCenteredFildData (){
		// centered fileのstageIdと同じストーリーデータを取得する
		var centerOnChild = this._grid.GetComponent<csCenterOnChild>();
		if (centerOnChild.centeredObject != null) {
			var cell = centerOnChild.centeredObject.GetComponent<csSumatoriMapFileCell> ();
			return cell.GetFileData();
		} else {
			return null;
		}
	}

	/// <summary>
	/// Refreshes the thumbnail, cell highlights and arrows only when the file differs from
	/// currentFileData by Equals, so the 0.3 second poll does not restart the curtain while the
	/// same cell stays centered.
	/// </summary>
	void UpdateFileDataAndScreen(SumatoriFileData fileData) {
		if (this.currentFileData == null || !currentFileData.Equals(fileData)) {
			this.currentFileData = fileData;
			UpdateCurrentFile(fileData);
			UpdateCells(fileData);
			UpdateArrows(fileData);
		}
	}

	void UpdateCurrentFile(SumatoriFileData fileData) {
		if (fileData == null) return;
		// Set before the fade starts; the fade-in later sets it again, also requiring the file to
		// be public.
		playButton.gameObject.SetActive(!fileData.IsLock);
		PlayFadeInAnim(fileData);
	}

	void UpdateCells (SumatoriFileData fileData) {
		if (fileData == null) return;
		foreach (csSumatoriMapFileCell m in _grid.GetComponentsInChildren<csSumatoriMapFileCell>()) {
			// Each cell is told whether it holds the selected file, so exactly the matching cells
			// get the selected look.
			m.UpdateView(fileData.Equals(m.GetFileData()));
		}
	}

	/// <summary>
	/// Hides the previous arrow on the first cell and the next arrow on the last; with a single
	/// cell both are hidden.
	/// </summary>
	private void UpdateArrows(SumatoriFileData fileData) {
		if (fileData == null) return;
		var cells = _grid.GetComponentsInChildren<csSumatoriMapFileCell>();
		_buttonPrev.gameObject.SetActive(!fileData.Equals(cells[0].GetFileData()));
		_buttonNext.gameObject.SetActive(!fileData.Equals(cells[cells.Length - 1].GetFileData()));
	}

	void PlayFadeOutAnim() {
		if (curtainAnim != null) {
			curtainAnim.Pause();
			// Kill(false) stops the old tween without completing it, so its callbacks, such as the
			// OnComplete below, do not run.
			curtainAnim.Kill(false);
		}
		var sequence = DOTween.Sequence();
		// Shrinks the curtain sprite to scale 1 to close it, then turns on the black curtain
		// texture once closed.
		sequence.Append(curtainSprite.transform.DOScale(new Vector3(1f, 1f, 1f), fadeOutDuration));
		sequence.OnComplete(()=>{
			this.blackCurtainTexture.gameObject.SetActive(true);
		});
		sequence.Play();
		curtainAnim = sequence;
	}

	void PlayFadeInAnim(SumatoriFileData fileData) {
		if (curtainAnim != null) {
			curtainAnim.Pause();
			curtainAnim.Kill(false);
		}
		var sequence = DOTween.Sequence();

		sequence.OnStart(()=>{
			blackCurtainTexture.gameObject.SetActive(false);
		});

		// A curtain that is still open is first closed to scale 1, so the new picture is swapped
		// in behind a closed curtain.
		if (curtainSprite.transform.localScale.x > 1f) {
			sequence.Append(curtainSprite.transform.DOScale(new Vector3(1f, 1f, 1f), fadeOutDuration));
		}

		// Opens the curtain to scale 21; the textures are swapped when this tween starts, that is,
		// right after the closing step.
		sequence.Append(curtainSprite.transform.DOScale(new Vector3(21f, 21f, 1f), fadeInDuration).OnStart(()=>{
			if (fileData == null) {
				this.currentFileTexture.mainTexture = null;
				this.currentFileTitleTexture.mainTexture = null;
				this.playButton.gameObject.SetActive(false);
			} else {
				// Unused assets are unloaded and a collection is forced before each load, so the
				// textures replaced on every file change do not pile up in memory.
				Resources.UnloadUnusedAssets();
				System.GC.Collect();
				var fileName = "THUMB/" + fileData.Thumbnail;
				currentFileTexture.shader = null;
				if (!fileData.IsPublic) {
					// Non-public files load the "_comingsoon" variant: thumbnail "abc" becomes
					// "THUMB/abc_comingsoon". Locked public files keep the normal image but draw
					// with the grey shader.
					fileName = fileName + "_comingsoon";
				} else if (fileData.IsLock) {
					currentFileTexture.shader = this.greyShader;
				}
				Texture2D texture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(fileName);
				currentFileTexture.mainTexture = texture;
				// The title image is chosen by fileNo rather than by Thumbnail.
				var titleFileName = "THUMB/" + "home_title_" + fileData.fileNo;
				texture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(titleFileName);
				currentFileTitleTexture.mainTexture = texture;
				this.playButton.gameObject.SetActive(!fileData.IsLock && fileData.IsPublic);
			}
		})
		);
		sequence.Play();
		curtainAnim = sequence;
	}
	/// <summary>
	/// Keeps the scroll view's x between -cellWidth * childCount and +cellWidth, and moves the
	/// panel clip offset by the opposite amount so clipping follows. With cellWidth 400 and 5 cells
	/// the range is -2000 to 400; at x = -2100 the view is set to -2000 and clipOffset to (2000,
	/// 0).
	/// </summary>
	void CheckIfScrollViewReachsLimit() {
		var minBound = _grid.cellWidth * _grid.transform.childCount * -1;
		var maxBound = _grid.cellWidth;
		if (_scrollView.transform.localPosition.x <= minBound) {
			_scrollView.transform.localPosition = new Vector3(minBound, _scrollView.transform.localPosition.y, _scrollView.transform.localPosition.z);
			var panel = _scrollView.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(minBound * -1, 0);
		} else if (_scrollView.transform.localPosition.x >= maxBound) {
			_scrollView.transform.localPosition = new Vector3(maxBound, _scrollView.transform.localPosition.y, _scrollView.transform.localPosition.z);
			var panel = _scrollView.GetComponent<UIPanel>();
			panel.clipOffset = new Vector2(maxBound * -1, 0);
		}
	}
	#endregion

	#region Notice and Login
	/// <summary>
	/// Runs after the login bonus check completes. The first call adds and starts a notice
	/// controller and shows the review popup, if flagged, after notices finish; later calls, with
	/// the controller already present, show the review popup directly.
	/// </summary>
	void ShowLoginBonusAndNotice () {
		csSumatoriLoginBonusChecker.DoChecking(delegate () {
			bool isNoticeLight = false;
			// isNoticeLight is fixed at false here, so only whether a controller exists yet picks
			// the branch.
			if(_noticeController == null && !isNoticeLight) {			
				_noticeController = this.gameObject.AddComponent<csNoticeController>();
				_noticeController.StartNotice();

				_noticeController.evFinishedNotice += delegate () {  
					if (Six.csGachaMissionChecker.Instance.isShowReviewFlagOn())
						csShowSNSorReview.showReviewPopup (string.Empty);
				};

			} else {
				if (Six.csGachaMissionChecker.Instance.isShowReviewFlagOn())
					csShowSNSorReview.showReviewPopup (string.Empty);
			}
		});
	}

	#endregion
}
