/*
 * Drives a three-level story map of seasons, stages and scenes. setData records which page to open
 * and which scene id to focus, loads the season list, marks the focused season, stage and scene,
 * and sends a map-state request. receiveData applies the reply to the scene records, resets the
 * stage and season flags, and only then opens the first page through evShowPage, which hides all
 * three panels and shows one. The shop and help handlers store the current panel selections in the
 * static PageInfo.LastSelectSceId. Every scene change passes PrevInitType in swap data. When a
 * panel has no selection, the next successful evShowPage takes its focus from that stored id and
 * then clears it. The HP label gets its target time in Awake and again whenever its countdown
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.Diagnostics;

public class csStoryMapMoneyMapPage : csFullSCComponentBase
{
	#region PageInfo
    /// <summary>
    /// PageInfo mixes per-visit focus state in instance fields with a static remembered selection
    /// that outlives this component.
    /// </summary>
    public class PageInfo
    {
        /// <summary>
        /// Holds an underscore-separated id whose first three parts are read as season, route and
        /// stage by the properties below; null or empty means nothing is remembered.
        /// </summary>
        public static string LastSelectSceId = string.Empty;
        /// <summary>
        /// Returns the first part converted by csAssistFunc.ToInt, or -1 when no id is stored.
        /// Split on a non-empty string yields at least one element, so here the -1 comes only from
        /// the empty check.
        /// </summary>
        public static int LastSelectSeasonIdNum
        {
            get
            {
                if (string.IsNullOrEmpty(LastSelectSceId) == false)
                {
                    string[] arrKey = LastSelectSceId.Split('_');
                    if (0 < arrKey.Length)
                    {
                        return csAssistFunc.ToInt(arrKey[0]);
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Second part, or -1 when the stored id has no underscore: "3" gives -1, while "3_2" gives
        /// csAssistFunc.ToInt("2").
        /// </summary>
        public static int LastSelectRouteIdNum
        {
            get
            {
                if (string.IsNullOrEmpty(LastSelectSceId) == false)
                {
                    string[] arrKey = LastSelectSceId.Split('_');
                    if (1 < arrKey.Length)
                    {
                        return csAssistFunc.ToInt(arrKey[1]);
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Third part; an id with only one or two parts yields -1 here.
        /// </summary>
        public static int LastSelectStageIdNum
        {
            get
            {
                if (string.IsNullOrEmpty(LastSelectSceId) == false)
                {
                    string[] arrKey = LastSelectSceId.Split('_');
                    if (2 < arrKey.Length)
                    {
                        return csAssistFunc.ToInt(arrKey[2]);
                    }
                }
                return -1;
            }
        }
        /// <summary>
        /// Called at the end of each successful evShowPage, so a remembered selection steers only
        /// the next page shown.
        /// </summary>
        public static void ResetLastSelectSceId()
        {
            // Null is treated the same as empty by every IsNullOrEmpty check that reads this
            // field.
            LastSelectSceId = null;
        }
        /// <summary>
        /// Chooses the most specific selection available, checking scene first, then stage, then
        /// season. When a scene is selected, its id is stored.
        /// </summary>
        public static void SetLastSelectSceId(
            MoneySeasonData lastSeasonData,
            MoneyStageData lastStageData,
            MoneySceneData lastSceneData)
        {
            // When all three arguments are null, LastSelectSceId keeps whatever it held before.
            if (lastSceneData != null)
            {
                LastSelectSceId = lastSceneData.sceMasterId;
            }
            else if (lastStageData != null)
            {
                LastSelectSceId = lastStageData.StageID;
            }
            else if (lastSeasonData != null)
            {
                LastSelectSceId = lastSeasonData.SceSeasonId;
            }
        }

        /// <summary>
        /// _initPageType is fixed at construction and decides which page receiveData opens first;
        /// _currentPageType follows later page changes and feeds PrevInitType.
        /// </summary>
        private PageTypes _initPageType = PageTypes.Season;
        private PageTypes _currentPageType = PageTypes.Season;
        private string _focusSceMasterId = null;
        private MoneySeasonData _focusSeasonData = null;
        private MoneyStageData _focusStageData = null;
        private MoneySceneData _focusSceneData = null;
        /// <summary>
        /// The parsed parts of _focusSceMasterId; all of them stay -1 unless that id has at least
        /// five underscore-separated parts.
        /// </summary>
        private int _focusSceSeasonIdNum = -1;
        private int _focusSceRouteIdNum = -1;
        private int _focusSceStageIdNum = -1;
        private int _focusSceSceneIdNum = -1;
        private int _focusScePartIdNum = -1;

        public PageTypes InitPageType { get { return _initPageType; } }
        public PageTypes CurrentPageType { get { return _currentPageType; } set { _currentPageType = value; } }
        /// <summary>
        /// Maps the page now shown to the InitType sent in swap data when leaving the map. Stage
        /// and Scene map to their own values; Season maps to MoneyStoryMapPage.
        /// </summary>
        public csStoryMap.InitType PrevInitType
        {
            get
            {
                if (_currentPageType == PageTypes.Scene)
                {
                    return csStoryMap.InitType.MoneyStoryMapPageScene;
                }
                else if (_currentPageType == PageTypes.Stage)
                {
                    return csStoryMap.InitType.MoneyStoryMapPageStage;
                }
                return csStoryMap.InitType.MoneyStoryMapPage;
            }
        }

        public string FocusSceMasterId { get { return _focusSceMasterId; } }
        public int FocusSeasonIdNum { get { return _focusSceSeasonIdNum; } }
        public int FocusRouteIdNum { get { return _focusSceRouteIdNum; } }
        public int FocusStageIdNum { get { return _focusSceStageIdNum; } }
        public int FocusSceneIdNum { get { return _focusSceSceneIdNum; } }
        public int FocusPartIdNum { get { return _focusScePartIdNum; } }

        /// <summary>
        /// The focus records start null in every new PageInfo and are assigned by setData to the
        /// first matching season, stage and scene.
        /// </summary>
        public MoneySeasonData FocusSeasonData
        {
            get { return _focusSeasonData; }
            set { _focusSeasonData = value; }
        }
        public MoneyStageData FocusStageData
        {
            get { return _focusStageData; }
            set { _focusStageData = value; }
        }
        public MoneySceneData FocusSceneData
        {
            get { return _focusSceneData; }
            set { _focusSceneData = value; }
        }

        /// <summary>
        /// Parses the focus id by position: "2_1_3_4_1" splits into "2","1","3","4","1", which feed
        /// season, route, stage, scene and part in that order. Parts beyond the fifth are ignored;
        /// with four or fewer parts every focus number stays -1.
        /// </summary>
        public PageInfo(PageTypes initPageType, string focusSceMasterId)
            : base()
        {
            _initPageType = initPageType;
            _currentPageType = initPageType;
            _focusSceMasterId = focusSceMasterId;

            if (string.IsNullOrEmpty(_focusSceMasterId) == false)
            {
                string[] arrKey = _focusSceMasterId.Split('_');
                if (5 <= arrKey.Length)
                {
                    _focusSceSeasonIdNum = csAssistFunc.ToInt(arrKey[0]);
                    _focusSceRouteIdNum = csAssistFunc.ToInt(arrKey[1]);
                    _focusSceStageIdNum = csAssistFunc.ToInt(arrKey[2]);
                    _focusSceSceneIdNum = csAssistFunc.ToInt(arrKey[3]);
                    _focusScePartIdNum = csAssistFunc.ToInt(arrKey[4]);
                }
            }
        }
    }
    #endregion // PageInfo

    /// <summary>
    /// Season is 0, Stage 1 and Scene 2; setData maps its byte argument 1 to 3 onto these, so the
    /// enum values and that byte differ by one.
    /// </summary>
    public enum PageTypes
    {
        Season = 0,
        Stage,
        Scene,
    }

    /// <summary>
    /// Created by setData. PrevInitType users and evShowPage read it without a null check, so they
    /// rely on setData having run; evSelectFocus checks for null.
    /// </summary>
    private PageInfo _currentPageInfo = null;

    [SerializeField] private csStoryHPLabelCount _labelHPCount = null;

    [SerializeField] private csStoryMapMoneySeason _mapSeason = null;
    [SerializeField] private csStoryMapMoneyStage _mapStage = null;
    [SerializeField] private csStoryMapMoneyScene _mapScene = null;

    [SerializeField] private csNoticeController _noticeController = null;

    /// <summary>
    /// Replaced in setData with the list from SceRoute.getList; GetAllSceneList, the flag resets
    /// and the panels all read this tree.
    /// </summary>
    private List<MoneySeasonData> _seasonDataList = new List<MoneySeasonData>();

    public PageInfo CurrentPageInfo { get { return _currentPageInfo; } }

    protected override void Awake()
    {
        base.Awake();

		// Called once directly so the label has a target time before any countdown ends; the
		// subscription then sets the next recovery time each time a countdown finishes.
		evFinishedHPCount();
        _labelHPCount.evFinishedCount += evFinishedHPCount;
    }

    protected override void Start()
    {
        base.Start();

        // Shows a warning when Extras.GetFreeSpaceAtMB() reports below 200; the OK popup only
        // informs and the page carries on.
        if (Extras.GetFreeSpaceAtMB() < 200)
        {
            csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("ER000015"));
        }
    }

    void OnDestroy()
    {
        // Removes the handler added in Awake, so the label no longer calls into this page after it
        // is destroyed.
        _labelHPCount.evFinishedCount -= evFinishedHPCount;
    }

    /// <summary>
    /// sceneInitType 1, 2 and 3 select Season, Stage and Scene; any other value, including 0, falls
    /// back to Season. A null or empty jumpSceneId focuses the current story's scene.
    /// </summary>
    public void setData(byte sceneInitType, string jumpSceneId = null)
    {
        PageTypes pageType = PageTypes.Season;
        if (sceneInitType == 1)
        {
            pageType = csStoryMapMoneyMapPage.PageTypes.Season;
        }
        else if (sceneInitType == 2)
        {
            pageType = csStoryMapMoneyMapPage.PageTypes.Stage;
        }
        else if (sceneInitType == 3)
        {
            pageType = csStoryMapMoneyMapPage.PageTypes.Scene;
        }

        if (string.IsNullOrEmpty(jumpSceneId) == true)
        {
            jumpSceneId = GM.GameInfo.CurrentStoryInfo.SceMasterId;
        }

        // The new PageInfo starts with no focus records, so the searches below start from scratch.
        // The map-state request sent next is answered in receiveData, which reads _seasonDataList
        // as it is built here.
        _currentPageInfo = new PageInfo(pageType, jumpSceneId);

        // 내가 갈 수 있는 맵 나열하기
        sendGetMapUserState();

		_seasonDataList.Clear ();
        // Clear empties the previous list object before the field is pointed at the list
        // SceRoute.getList builds for the focused season number.
        _seasonDataList = GM.StrMgr.SceRoute.getList(_currentPageInfo.FocusSeasonIdNum);

        // A season already flagged IsFocus takes priority. The loop looks for the season whose
        // SceSeasonNum equals the parsed season part only when no season is flagged.
        _currentPageInfo.FocusSeasonData = _seasonDataList.Find(x => x.IsFocus);

        // 포커싱 데이터 설정
        foreach (var seasonData in _seasonDataList)
        {
            if (_currentPageInfo.FocusSeasonData == null)
            {
                if (seasonData.SceSeasonNum == _currentPageInfo.FocusSeasonIdNum)
                {
                    seasonData.IsFocus = true;
                    _currentPageInfo.FocusSeasonData = seasonData;
                }
            }

            // The stage and scene searches run over every season, not only the focused one. Each
            // keeps the first record whose parts all match, and later matches are left unflagged.
            foreach (var stageData in seasonData.StageDataList)
            {
                if (_currentPageInfo.FocusStageData == null)
                {
                    if (stageData.SeasonIdNum == _currentPageInfo.FocusSeasonIdNum &&
                        stageData.RouteIdNum == _currentPageInfo.FocusRouteIdNum &&
                        stageData.StageIdNum == _currentPageInfo.FocusStageIdNum)
                    {
                        stageData.IsFocus = true;
                        _currentPageInfo.FocusStageData = stageData;
                    }
                }

                foreach (var sceneData in stageData.SceneDataList)
                {
                    if (_currentPageInfo.FocusSceneData == null)
                    {
                        // A scene has to match all five parts, including the part number. If none
                        // does, FocusSceneData stays null and both evSelectFocus and the "go back"
                        // popup choice do nothing.
                        if (sceneData.SeasonIdNum == _currentPageInfo.FocusSeasonIdNum &&
                            sceneData.RouteIdNum == _currentPageInfo.FocusRouteIdNum &&
                            sceneData.StageIdNum == _currentPageInfo.FocusStageIdNum &&
                            sceneData.SceneIdNum == _currentPageInfo.FocusSceneIdNum &&
                            sceneData.PartIdNum == _currentPageInfo.FocusPartIdNum)
                        {
                            sceneData.IsFocus = true;
                            _currentPageInfo.FocusSceneData = sceneData;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Flattens every scene of every stage of every season into a new list in tree order;
    /// receiveData searches this list for scenes by sce_master_id.
    /// </summary>
    private List<MoneySceneData> GetAllSceneList()
    {
        List<MoneySceneData> allSceneList = new List<MoneySceneData>();

        foreach (var seasonData in _seasonDataList)
        {
            foreach (var stageData in seasonData.StageDataList)
            {
                allSceneList.AddRange(stageData.SceneDataList);
            }
        }

        return allSceneList;
    }

    public int GetFocusSeasonIdNum()
    {
        // A selection remembered before leaving the map overrides the focus parsed in setData.
        // Once evShowPage clears it, the setData focus applies again.
        int focusSeasonIdNum = string.IsNullOrEmpty(PageInfo.LastSelectSceId)
            ? _currentPageInfo.FocusSeasonIdNum
            : PageInfo.LastSelectSeasonIdNum;
        return focusSeasonIdNum;
    }

    public int GetFocusRouteIdNum()
    {
        // If the remembered id has a single part, this returns -1 rather than falling back to the
        // page info's route.
        int focusRouteIdNum = string.IsNullOrEmpty(PageInfo.LastSelectSceId) ?
            _currentPageInfo.FocusRouteIdNum : PageInfo.LastSelectRouteIdNum;
        return focusRouteIdNum;
    }

    public int GetFocusStageIdNum()
    {
        int focusStageIdNum = string.IsNullOrEmpty(PageInfo.LastSelectSceId) ?
            _currentPageInfo.FocusStageIdNum : PageInfo.LastSelectStageIdNum;
        return focusStageIdNum;
    }

    /// <summary>
    /// evShowPage uses this check to refuse page switches while any of the three panels is still
    /// animating.
    /// </summary>
    public bool IsPanelAnimating()
    {
        if (_mapSeason.IsAnimating == true) return true;
        if (_mapStage.IsAnimating == true) return true;
        if (_mapScene.IsAnimating == true) return true;
        return false;
    }

    #region [Button Event]

    public void OnClose()
    {
        GM.MoveSceneHome();
    }

    /// <summary>
    /// After the fade, stores the current panel selections so evShowPage can refocus them, then
    /// leaves with swap data naming STORY_MAP and PrevInitType as the origin.
    /// </summary>
    public void OnHeaderShop()
    {
        csMoveSceneAnimation.FadeOutAlpha(
        delegate(csMoveSceneAnimation a)
        {
            PageInfo.SetLastSelectSceId(
                _mapSeason.SelectedSeasonData, 
                _mapStage.SelectedStageData, 
                _mapScene.SelectedSceneData);

            csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, (byte)0, (byte)_currentPageInfo.PrevInitType);
        
            GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
        });
    }

    public void OnHeaderRepairHp()
    {
		// The first callback restarts the HP countdown from the updated recovery time. The second
		// stores the selection and opens the shop directly, without the fade the other shop
		// buttons use.
		GameHandlerMoney.repairHp(true, delegate {
			_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
			_labelHPCount.resetLabelStats();
		}, delegate {
            PageInfo.SetLastSelectSceId(
                _mapSeason.SelectedSeasonData,
                _mapStage.SelectedStageData,
                _mapScene.SelectedSceneData);

            csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(
                csGameManager.SceneState.STORY_MAP, 
                (byte)0, 
                (byte)_currentPageInfo.PrevInitType);
		
			GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
        });
    }

    /// <summary>
    /// Same steps as the shop handlers, but the target scene is HELP.
    /// </summary>
    public void OnHelp()
    {
        csMoveSceneAnimation.FadeOutAlpha(
        delegate(csMoveSceneAnimation a)
        {
            PageInfo.SetLastSelectSceId(
                _mapSeason.SelectedSeasonData,
                _mapStage.SelectedStageData,
                _mapScene.SelectedSceneData);

            csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, (byte)0, (byte)_currentPageInfo.PrevInitType);
        
            GM.MoveScene(csGameManager.SceneState.HELP, swapData);
        });
    }

    public void OnProfile()
    {
        csCharacterProfilePopup.showPopup(csCharacterProfilePopup.ProfileTypes.Default);
    }

    public void OnShop()
    {
        csMoveSceneAnimation.FadeOutAlpha(
        delegate(csMoveSceneAnimation a)
        {
            PageInfo.SetLastSelectSceId(
                _mapSeason.SelectedSeasonData, 
                _mapStage.SelectedStageData, 
                _mapScene.SelectedSceneData);

            csStoryMapMoneySwapData swapData = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, (byte)0, (byte)_currentPageInfo.PrevInitType);
        
            GM.MoveScene(csGameManager.SceneState.SHOP, swapData);
        });
    }

    public void OnEtc()
    {
        csStoryOptionMenu.createSettingInOption(C.MAINROOT());
    }
    #endregion // [Button Event]

    /// <summary>
    /// Returns false and changes nothing while a panel animates. Otherwise it fades out all three
    /// panels, records the page type for PrevInitType and shows the requested one.
    /// </summary>
    public bool evShowPage(PageTypes pageType)
    {
        if (IsPanelAnimating() == true)
        {
            return false;
        }

        _mapSeason.fadeOut();
        _mapStage.fadeOut();
        _mapScene.fadeOut();

        _currentPageInfo.CurrentPageType = pageType;

        if (pageType == PageTypes.Season)
        {
            _mapSeason.ShowPage(_seasonDataList);
        }
        else if (pageType == PageTypes.Stage)
        {
            // When no season is selected, for example when the map opens straight on Stage, this
            // draws the season items first so GetFocus can pick the season whose stages are shown.
            MoneySeasonData seasonItem = _mapSeason.SelectedSeasonData;
            if (seasonItem == null)
            {
                _mapSeason.DrawItems(_seasonDataList);
                seasonItem = _mapSeason.GetFocus(GetFocusSeasonIdNum());
            }

            _mapStage.ShowPage(seasonItem);
        }
        else if (pageType == PageTypes.Scene)
        {
            // The Scene page needs a stage record. With none selected, it draws the season items,
            // then the focused season's stage items, and then picks the stage by season, route and
            // stage numbers.
            MoneyStageData stageItem = _mapStage.SelectedStageData;
            if (stageItem == null)
            {
                // These focus numbers may come from LastSelectSceId, so they have to be read
                // before ResetLastSelectSceId clears it at the end.
                int seasonIdNum = GetFocusSeasonIdNum();
                _mapSeason.DrawItems(_seasonDataList);

                var seasonData = _mapSeason.GetFocus(seasonIdNum);
                _mapStage.DrawItems(seasonData);

                int routeIdNum = GetFocusRouteIdNum();
                int stageIdNum = GetFocusStageIdNum();

                stageItem = _mapStage.GetFocus(seasonIdNum, routeIdNum, stageIdNum, seasonData);
            }

            _mapScene.ShowPage(stageItem);
        }

        // Reached only after a page is shown; the early return above leaves the remembered
        // selection in place for the next call.
        PageInfo.ResetLastSelectSceId();

        return true;
    }

    /// <summary>
    /// Returns false only for null data. Otherwise it returns true, even when the move waits on
    /// popup answers.
    /// </summary>
    public bool evSelectScene(MoneySceneData data)
    {
        if (data != null)
        {
            // 유저가 임계좌표를 갔을때가 아닌상황에서 선택했으면?
            if (false == data.sceMasterId.Equals(_currentPageInfo.FocusSceMasterId))
            {
                // A scene other than the focus scene prompts first. Yes goes to the focus scene
                // instead. No opens a second prompt, whose Yes opens the chosen scene with the
                // zoom animation and whose No does nothing.
                csPopup.showFitPopupYESNO(
                    string.Empty,
                    string.Empty,
                    csGameManager.GetString("ST000012")/*현재 스테이지가 완료되지 않았다! 이전 스테이지로 돌아가기.*/,
                    delegate(string key)
                    {
                        // FocusSceneData is only set when setData found a scene whose five id
                        // parts all match the focus id, so this callback does nothing when that
                        // match did not happen.
                        if (_currentPageInfo.FocusSceneData == null)
                        {
                            return;
                        }
                        // No isAnimation argument is passed, so this move to the focus scene skips
                        // the zoom.
                        moveReadyStory(
                            _currentPageInfo.FocusSceMasterId,
                            _currentPageInfo.FocusSceneData.NeedHp,
                            _currentPageInfo.FocusSceneData.StageTitle,
                            _currentPageInfo.FocusSceneData.StageSubTitle,
                            _currentPageInfo.FocusSceneData.SubTitle,
                            _currentPageInfo.FocusSceneData.Thumbnail,
                            _currentPageInfo.FocusSceneData.ThumbnailUrl,
                            _currentPageInfo.FocusSceneData.ThumbnailVer);
                    },
                    delegate(string key)
                    {
                        csPopup.showFitPopupYESNO(
                            string.Empty,
                            string.Empty,
                            csGameManager.GetString("ST000013"),
                            delegate(string key2)
                            {
                                moveReadyStory(
                                    data.sceMasterId,
                                    data.NeedHp,
                                    data.StageTitle,
                                    data.StageSubTitle,
                                    data.SubTitle,
                                    data.Thumbnail,
                                    data.ThumbnailUrl,
                                    data.ThumbnailVer,
                                    true);
                            },
                            delegate(string key2)
                            {

                            },
                            csGameManager.GetString("CM000002"),/*예*/
                            csGameManager.GetString("CM000003")/*아니요 */
                        );
                    },
                    csGameManager.GetString("CM000002"),/*예*/
                    csGameManager.GetString("CM000003")/*아니요 */
                );
            }
            else
            {
                // The focus scene itself was picked, so it opens at once with the zoom animation.
                moveReadyStory(
                    data.sceMasterId,
                    data.NeedHp,
                    data.StageTitle,
                    data.StageSubTitle,
                    data.SubTitle,
                    data.Thumbnail,
                    data.ThumbnailUrl,
                    data.ThumbnailVer,
                    true);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Zooms only when isAnimation is true and the scene panel has a selected item; the scene
    /// switch runs in the fade callback in either case.
    /// </summary>
    private void moveReadyStory(
        string sceMasterId,
        int needHp,
        string stageTitle,
        string stageSubTitle,
        string sceneSubTitle,
        string sceneThumbnail,
        string thumbnailUrl,
        int thumbnailVer,
        bool isAnimation = false )
    {
        if (isAnimation == true && _mapScene.SelectedSceneItem != null)
        {
            _mapScene.ZoomToCurrentItemAnimation(gameObject);
        }

        // For the scene the player is currently on, the cost comes from
        // CurrentStoryInfo.NeedHPTicket rather than needHp. For any other scene, needHp passes
        // through unchanged.
        int fixedNeedHp = GM.GameInfo.CurrentStoryInfo.SceMasterId.Equals(sceMasterId) ? GM.GameInfo.CurrentStoryInfo.NeedHPTicket : needHp;

        csMoveSceneAnimation.FadeOutLateAlpha(
        delegate(csMoveSceneAnimation anim)
        {
            // The swap data names STORY_MAP and the current page type as its origin, next to the
            // scene details set below.
            csReadyStorySwapData readyStorySwapData = new csReadyStorySwapData(csGameManager.SceneState.STORY_MAP, (byte)0, (byte)_currentPageInfo.PrevInitType);
            
            readyStorySwapData.MoneyData.setData(
                sceMasterId, 
                fixedNeedHp, 
                stageTitle, 
                stageSubTitle,
                sceneSubTitle, 
                sceneThumbnail,
                thumbnailUrl,
                thumbnailVer);

            GM.MoveScene(csGameManager.SceneState.READY_STORY, readyStorySwapData);
        });
	}

    #region Button_Event
    /// <summary>
    /// Does nothing before setData. With no matched focus scene, evSelectScene receives null and
    /// returns false.
    /// </summary>
    public void evSelectFocus()
    {
        if (_currentPageInfo != null)
        {
            evSelectScene(_currentPageInfo.FocusSceneData);
        }
    }
    #endregion // Button_Event

	/// <summary>
	/// Points the HP countdown at the next recovery time and restarts its label; Awake and the
	/// label's finished event both call it.
	/// </summary>
	private void evFinishedHPCount()
    {
		_labelHPCount.setTargetTime(GM.GameInfo.StatusInfo.NextHPRecoveryDateTime);
		_labelHPCount.resetLabelStats();
	}

    #region Send
    private void sendGetMapUserState()
    {
        string[] inData = { };

        // The reply comes back to receiveData for this gameObject with the MyGetMapUserState type.
        C.GM().NetMgr.SendPacket(
          inData,
          csNetManager.Url_Type.MyGetMapUserState,
          gameObject,
          receiveData
        );
    }
    #endregion // Send

    #region Receive
    /// <summary>
    /// Returns false only for a null or empty reply. A failed result check or another Url_Type
    /// still returns true without changing anything.
    /// </summary>
    public bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty) == true) return false;
        
        JSONObject jso = new JSONObject(jsonStr);

        if (jsoUtil.jsoResultCheck(jso) == true)
        {
            switch (type)
            {
                case csNetManager.Url_Type.MyGetMapUserState:
                    {
                        // firstFlag is true only for exactly "Y"; it starts the first-time
                        // tutorial after the page is shown.
                        bool firstFlag = (jsoUtil.jsoStringRead(jso, "res_data", "map_first_time").Equals("Y") == true);

                        List<csNoticeInfo> noticeInfos = new List<csNoticeInfo>();
                        // Notices are read by index up to the count the server sends and put into
                        // a fresh list. The notice controller is reset with that list and shown
                        // each time this reply arrives.
                        int cnt = jsoUtil.jsoIntRead(jso, "res_data", "notice_list_cnt");
                        for (int i = 0; i < cnt; i++)
                        {
                            string nIdx = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "n_idx");
                            string noticeType = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "notice_type");
                            string title = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "title");
                            string content = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "content");
                            string itemId = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "item_id");
                            string isReceived = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "is_received");
                            string regdate = jsoUtil.jsoStringRead(jso, "res_data", "notice_list", i, "registdate");

                            csNoticeInfo noticeInfo = new csNoticeInfo(nIdx, noticeType, title, content, itemId, isReceived, regdate);
                            noticeInfos.Add(noticeInfo);
                        }

                        _noticeController.Reset(noticeInfos);
                        _noticeController.Show();

                        // Built once so that each server entry is looked up in one flat list.
                        List<MoneySceneData> allSceneList = GetAllSceneList();

                        int sceneCnt = jsoUtil.jsoIntRead(jso, "res_data", "map_user_list_cnt");
                        for (int i = 0; i < sceneCnt; i++)
                        {
                            string sceMasterId = jsoUtil.jsoStringRead(jso, "res_data", "map_user_list", i, "sce_master_id");
                            // Entries whose sce_master_id matches no loaded scene are skipped.
                            // When the tree holds the same id twice, only the first scene in tree
                            // order is updated.
                            MoneySceneData data = allSceneList.Find(x => x.sceMasterId.Equals(sceMasterId));
                            if (data != null)
                            {
                                string nextSceMasterId = jsoUtil.jsoStringRead(jso, "res_data", "map_user_list", i, "next_sce_master_id");
                                string sceneThumbnail = jsoUtil.jsoStringRead(jso, "res_data", "map_user_list", i, "scene_thumbnail");
                                string sceneThumbnailUrl = jsoUtil.jsoStringRead(jso, "res_data", "map_user_list", i, "scene_thumbnail_url");
                                int sceneThumbnailVer = jsoUtil.jsoIntRead(jso, "res_data", "map_user_list", i, "scene_thumbnail_ver");
                                string clearFlag = jsoUtil.jsoStringRead(jso, "res_data", "map_user_list", i, "clear_flag");
                                int consumedHp = jsoUtil.jsoIntRead(jso, "res_data", "map_user_list", i, "consumed_hp");

                                data.SetUserData(
                                    nextSceMasterId,
                                    sceneThumbnail,
                                    sceneThumbnailUrl,
                                    sceneThumbnailVer,
                                    clearFlag,
                                    consumedHp);
                            }
                        }

                        #region ResetFlags
                        // Runs after the user data is written. Each season's stages reset their
                        // clear, new and lock flags first, and then the season resets its own.
                        foreach (var seasonData in _seasonDataList)
                        {
                            foreach (var stageData in seasonData.StageDataList)
                            {
                                stageData.ResetClearFlag();
                                stageData.ResetNewFlag();
                                stageData.ResetLockFlag();
                            }

                            seasonData.ResetClearFlag();
                            seasonData.ResetNewFlag();
                            seasonData.ResetLockFlag();
                        }
                        #endregion // ResetFlags

                        // The first page is shown only here, after the map state is applied, using
                        // the page type chosen in setData.
                        evShowPage(_currentPageInfo.InitPageType);

                        #region ReadyStory_Check
                        // Swap data left by the previous scene may carry clear information. The
                        // advice panel appears only when the map opened on the Stage page.
                        csStoryMapMoneySwapData swapData = GM.CheckSwapData<csStoryMapMoneySwapData>() as csStoryMapMoneySwapData;
                        if (swapData != null)
                        {
                            bool isStageMode = _currentPageInfo.InitPageType == PageTypes.Stage;
                            if (swapData.ClearInfoData.isHaveClearData == true && isStageMode)
                            {
                                csStoryMapMoneyAdvice advice = csStoryMapMoneyAdvice.createInstanceFromPrefab();
                                advice.Init(swapData.ClearInfoData);
                                // The advice is positioned on the focused stage item when there is
                                // one; with no item, setFocusPosition is not called.
                                csStoryMapMoneyStageItem item = _mapStage.GetFocusItem();
                                if (item != null)
                                {
                                    advice.setFocusPosition(item.transform.position);
                                }
                            }

                            // When the map opened on the Season page, clear data only writes a log
                            // line.
                            bool isSeasonMode = _currentPageInfo.InitPageType == PageTypes.Season;
                            if (swapData.ClearInfoData.isHaveClearData == true && isSeasonMode)
                            {
                                UnityEngine.Debug.Log("Unlock!");
                            }
                        }
                        #endregion // ReadyStory_Check

                        if (true == firstFlag)
                        {
                            // Passes the loaded level's name together with the MapFirstTime start
                            // type.
                            csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.MapFirstTime, Application.loadedLevelName);
                        }
                    }
                    break;
            }
        }

        return true;
    }
    #endregion // Receive
}
