/*
 * Runs a scenario from the end of its load to the server's reply once it ends, as one part of the
 * partial csStory class. Its load-complete handlers are handed by name to loadStory.
 * evCompleteLoad records the scene's titles, applies per-project start steps, resets the row,
 * drawing, save and animation state, and starts playback and delayed download coroutines. When the
 * scenario ends, checkEndScene lets a tutorial or, for MONEY, a coin popup finish first, and then
 * sendEndScene posts a per-project end packet. Every reply goes to receiveData (or a callback
 * given to sendUnlockStageEnd), which copies HP and ticket times and dispatches on Url_Type and
 * C.kPROJECT to handlers, some of them coroutines that wait on popups.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// シナリオ制御クラス
/// </summary>
public partial class csStory : csSceneBase
{
    //---------------------------------
    // Debug用１
    //---------------------------------
    private void loadStoryDebug()
    {
        // Reloads the current story by its SceMasterId and names evCompleteLoadDebug as the finish
        // handler, so the debug path below runs instead of the full reset in evCompleteLoad.
        loadStory("evCompleteLoadDebug", false, GM.GameInfo.CurrentStoryInfo.SceMasterId);
    }

    //---------------------------------
    // 実読込開始
    //---------------------------------
    /// <summary>
    /// 実読込開始
    /// </summary>
    private void evCompleteLoad()
    {
        // The scene taken here to be played is the current story: the header (csStoryTitle, resetTitles) names it, and
        // the scene end reads the next one there.
        GM.GameInfo.CurrentStoryInfo.setSceneMasterId(_storyDatas.SceneMasterId);
        // The scene and stage titles are copied into CurrentStoryInfo before CommitView and before
        // resetTitles further down reads them for the header.
        GM.GameInfo.CurrentStoryInfo.SceneSubTitle = _storyDatas.SceneSubTitle;
        GM.GameInfo.CurrentStoryInfo.StageTitle = _storyDatas.StageTitle;
        GM.GameInfo.CurrentStoryInfo.StageSubTitle = _storyDatas.StageSubTitle;
        _userStatusView.CommitView();
        // With no rows there is nothing to play: a NODATA popup shows the scene id, and its OK
        // button returns home, so none of the reset and playback steps below run.
        if (_listStoryData.Count == 0)
        {
            csPopup.showPopupOK(string.Empty, "NODATA", _storyDatas.SceneMasterId, (butonName) =>
            {
                OnMoveToHome(false, null);
            });
        }
        else
        {
            // THIEF may hold back its bottom message for a tutorial, DETECT2 and SUMATORI record
            // what was played last, and every other project shows the bottom message with the
            // ticket flag.
            if( C.kPROJECT == C.PROJECT.THIEF )
            {
                bool isEndShow = true;
                if (GM.GameInfo.UserInfo.IsFirstTimePlay)
                {
                    // On a first play only, the scene named by the key item
                    // need_show_useticket_msg_sceid is checked for a UseCoin start tutorial, and
                    // the end toast is suppressed only if that tutorial is prepared.
                    string sce_id = GM.StrMgr.KeyItems.getString("need_show_useticket_msg_sceid");
                    if (sce_id.Equals(_storyDatas.SceneMasterId))
                    {
                        if (csTutorialManager.PrepareCheckTutorial(csTutorialMasterInfo.StartType.UseCoin, _storyDatas.SceneMasterId))
                        {
                            // 開始時にコイン消化のチュートリアルがあるので、終了トーストを表示しない
                            this.showBottomMessage(true);
                            isEndShow = false;
                        }
                    }
                }

                // 新規プレイならコイン消化のチュートリアルの前に表示したいのでここでは出さない
                if (isEndShow)
                {
                    this.showBottomMessage(this._isUsedTicket);
                }
            }
            else if (C.kPROJECT == C.PROJECT.DETECT2)
            {
                StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                string stage_id = info.ConvertSceMasterIdToStageId(_storyDatas.SceneMasterId);

                // The stage id and scenario id go into PlayerPrefs and are written out with Save
                // at once, so they persist even if the app stops before Unity's own save.
                PlayerPrefs.SetString("stageIdPlayedLast", stage_id);
                PlayerPrefs.SetString("scenarioIdPlayedLast", _storyDatas.SceneMasterId);
                PlayerPrefs.Save();
            }
            else if (C.kPROJECT == C.PROJECT.SUMATORI)
            {
                StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                string stage_id = info.ConvertSceMasterIdToStageId(_storyDatas.SceneMasterId);

                PlayerPrefs.SetString("stageIdPlayedLast", stage_id);
                PlayerPrefs.SetString("scenarioIdPlayedLast", _storyDatas.SceneMasterId);
                PlayerPrefs.Save();

                // The as-cast gives null when the story data is not the Sumatori type, and
                // _isNetabareMode then keeps whatever value it already had.
                csStoryDatasSumatori sumatoriStoryData = _storyDatas as csStoryDatasSumatori;
                if( sumatoriStoryData != null )
                {
                    // Example: StageClearCount 2 on a MAINSTORY gives true, while StageClearCount
                    // 0, or any other story type, gives false.
                    _isNetabareMode = sumatoriStoryData.StageClearCount > 0 && _storyType == StoryType.MAINSTORY;
                }
            }
            else
            {
                this.showBottomMessage(_isUsedTicket);
            }
            // Playback state is rebuilt in a set order: the first row is set before the page,
            // positions and animations are prepared, and the reload flag is cleared only after all
            // of them are ready.
            _isPlayText = false;
            this._rowData.setFirstRow(_listStoryData);
			UserStatusView.PlayProgressBar();
			
            _debugIdxHistory.Clear();
            _saveManager.reset();
            _draw.resetDrawObjs();
            // Draw objects are cleared first so that only the position keys this story uses get
            // laid out.
            _draw.updatePositions(_storyDatas.ListUsedPosKey);
            this.setPage();
            _userStatusView.resetTitles();
            this._storyAni.debugResetObject();
            this._storyAni.loadAnimations(this.Row.GetAnimations());
            _isStoryReloading = false;
            
            // The coroutine and a direct updateToStory both start in this frame, so the first row
            // is shown without waiting a frame.
            this.StartCoroutine(this.onUpdateToStoryFromStartFunc());
            this.updateToStory();
            
            // Unity's Destroy takes effect at the end of the frame, so updateToStory runs again
            // one frame later, after the old money reload object is really gone.
            if( _moneyReload != null )
            {
                GameObject.Destroy(_moneyReload.gameObject);
                _moneyReload = null;
                this.StartCoroutine(this.removePrefabDelayUpdate());
            }

            // Resource downloading is deferred until playback has already started.
            this.StartCoroutine(this.resourceDownloadDelay());
        }
    }

    /// <summary>
    /// Waits and then starts the resource download. It runs only while this component's coroutines
    /// keep running.
    /// </summary>
    private IEnumerator resourceDownloadDelay()
    {
        // ３秒間待機
        yield return new WaitForSeconds(3);
        this.startResourcesDownloadStart();
    }

    private IEnumerator removePrefabDelayUpdate()
    {
        // MEMO ２枚あると、DOMoveの数値おかしくなる
        yield return null;
        this.updateToStory();
    }

    //---------------------------------
    // Debug用2
    //---------------------------------
    private void evCompleteLoadDebug()
    {
        // The debug reload only swaps the row list with setChangeRowList. It keeps draw, save and
        // animation state, stops the loading display, and starts downloading right away.
        _isPlayText = false;
        this._rowData.setChangeRowList(_listStoryData);
        _debugIdxHistory.Clear();
        _isStoryReloading = false;
        GM.StopLoading();
        this.startResourcesDownloadStart();         // テスト用ボタンからの読み込みが完了してからダウンロードしないとおかしくなる
    }

    //---------------------------------
    // シナリオ終了時の処理
    //---------------------------------
    private void checkEndScene() 
    {
        // When CheckTutorial returns true, sending the scene end is left to the tutorial's
        // callback. When it returns false, the end is sent below, possibly after a coin popup.
        if( !csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.ScenarioEnd, GM.GameInfo.CurrentStoryInfo.SceMasterId, 
            (csTutorialMasterInfo info) =>
            {
                this.sendEndScene();
            }))
        {
            if (C.kPROJECT == C.PROJECT.MONEY)
            {
                // For MONEY, a set popup tied to this scene can offer coins. With no such popup,
                // or when the user already has the recommended coin, the end is sent at once.
                csSetPopupParser.csSetPopupInfo info = GM.StrMgr.SetPopup.getSetPopupInfoWithSceneId(_storyDatas.SceneMasterId);
                if (object.ReferenceEquals(info, null))
                {
                    this.sendEndScene();
                }
                else if (csRecommandCoinMoneyPopup.IsHaveRecommandCoin(GM, info))
                {
                    this.sendEndScene();
                }
                else
                {
                    // Both buying and cancelling send the scene end, so the end is sent whichever
                    // way the popup closes.
                    csRecommandCoinMoneyPopup popup = csRecommandCoinMoneyPopup.createInstanceFromPrefab();
                    popup.setData(info);
                    popup.evFinishedBuyCoin += () =>
                    {
                        this.sendEndScene();
                    };
                    popup.evCancel += () =>
                    {
                        this.sendEndScene();
                    };
                }
            }
            else
            {
                this.sendEndScene();
            }
        }
    }
    
    /// <summary>
    /// Sends an empty MyGetUserState request. receiveData parses the returned user status and then
    /// moves to the top page.
    /// </summary>
    private void sendGetUserStates()
    {
        string[] uploaddata = new string[] { };
        GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.MyGetUserState, this.gameObject, this.receiveData);
    }

    //--------------------------------------
    // シナリオ終了時のコマンド送信
    //--------------------------------------
    /// <summary>
    /// シナリオ終了時のコマンド送信
    /// </summary>
    private void sendEndScene()
    {
        // DETECT, DETECT2, SUMATORI and THIEF post only the scene master id, while MONEY posts the
        // select info and the current row index. Any other project posts nothing, and no reply
        // arrives.
        if (C.kPROJECT == C.PROJECT.DETECT)
        {
            csStorySaveManagerDetect saveManager = this.GetSaveManager<csStorySaveManagerDetect>();
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndScene, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            csStorySaveManagerDetect saveManager = this.GetSaveManager<csStorySaveManagerDetect>();
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndScene, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            csStorySaveManagerDetect saveManager = this.GetSaveManager<csStorySaveManagerDetect>();
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndScene, this.gameObject, this.receiveData);
        }
        else if( C.kPROJECT == C.PROJECT.THIEF )
        {
            csStorySaveManagerKaitou saveManager = this.GetSaveManager<csStorySaveManagerKaitou>();
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndScene, this.gameObject, this.receiveData);        
        }
        else if( C.kPROJECT == C.PROJECT.MONEY )
        {
            csStorySaveManagerKaitou saveManager = this.GetSaveManager<csStorySaveManagerKaitou>();
            // The payload alternates field names and their values.
            string[] uploaddata = new string[] 
            { "select_result", saveManager.SelectInfo,
              "idx", this._rowData.Idx.ToString(),
            };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndScene, this.gameObject, this.receiveData);  
        }
    }

    /// <summary>
    /// ステージクリア時のコマンド送信
    /// </summary>
    private void sendEndStage( string idx )
    {
        // The idx argument is used only for MONEY. The other projects identify the stage by the
        // current scene master id.
        if (C.kPROJECT == C.PROJECT.DETECT)
        {
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndStage, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndStage, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndStage, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.THIEF)
        {
            string[] uploaddata = new string[] { "sce_master_id", _storyDatas.SceneMasterId, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndStage, this.gameObject, this.receiveData);
        }
        else if (C.kPROJECT == C.PROJECT.MONEY)
        {
            string[] uploaddata = new string[] { "idx", idx, };
            GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndStage, this.gameObject, this.receiveData);
        }
    }

    /// <summary>
    /// ルートクリア時のコマンド送信
    /// </summary>
    private void sendEndRoute()
    {
        // Route end carries no fields; the reply is handled under STEndRoute in receiveData.
        string[] uploaddata = new string[] { };
        GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STEndRoute, this.gameObject, this.receiveData);
    }

    /// <summary>
    /// サイドステージクリア時のコマンド送信
    /// </summary>
    private void sendEndSideScene( string sceId )
    {
        // Only THIEF posts a side scene end, using the side scene id passed in rather than the
        // current scene.
        if (C.kPROJECT == C.PROJECT.DETECT)
        { 
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
        }
        else if (C.kPROJECT == C.PROJECT.THIEF)
        {
            string[] uploaddata = new string[] { "sce_master_id", sceId, };             
            GM.NetMgr.SendPacket(uploaddata, 
                csNetManager.Url_Type.STEndSideScene, this.gameObject, 
                this.receiveData);
        }
    }

    /// <summary>
    /// シオリ情報保存通信を送信
    /// </summary>
    private void sendSetSiori(string idx, string doubtInfo, string selectInfo, string doubtCnt, string doubtTry, string selectLink, string usedItem)
    {
        // The bookmark fields are all passed in as strings. This request alone also gets
        // receiveErrorData as a second handler.
        string[] uploaddata = new string[] 
        { "siori_idx", idx, 
          "siori_doubt_info", doubtInfo,
          "siori_doubt_try_info", doubtTry,
          "siori_doubt_cnt", doubtCnt, 
          "siori_selection_info", selectInfo,
          "siori_selection_link", selectLink,
          "siori_item_id", usedItem,
        };

        GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STSetSiori, this.gameObject, this.receiveData, this.receiveErrorData);
    }

    public void sendUnlockStageEnd( string stageId, System.Func<csNetManager.Url_Type, string, bool> func = null )
    {
        string[] uploaddata = new string[] { "sce_stage_id", stageId, };
        // A caller can supply its own reply handler, such as the FirstBadEdResult handlers below.
        // Without one, the reply goes to receiveData's STUnlockStageEnd cases.
        GM.NetMgr.SendPacket(uploaddata, csNetManager.Url_Type.STUnlockStageEnd, this.gameObject, func != null ? func : this.receiveData);
    }

    //----------------------------
    // 送信時にあれば受信公開
    //----------------------------
    private bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // A null or empty body returns false. Every body that can be parsed returns true, whatever
        // the result check says.
        if(null == jsonStr || jsonStr.Equals(string.Empty))
        {
            // WWWの汎用エラー処理
            return false;
        }
        JSONObject jso = new JSONObject(jsonStr);
        // A passing result check dispatches on the request type. A failing one is handled only for
        // STUnlockStageEnd; other types fall through and return true.
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
            case csNetManager.Url_Type.STEndScene:
                {
                    // Scene end, stage end and route end all start by copying hp and the next
                    // ticket recovery time from res_data.
                    int num = jsoUtil.jsoIntRead(jso, "res_data", "hp");
                    GM.GameInfo.StatusInfo.HP = num;
                    string time = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
                    GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = time;
                    string fullTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");
                    GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullTime;
                    // The first-play flag is cleared for every project except DETECT2.
                    if (C.kPROJECT != C.PROJECT.DETECT2)
                    {
                        GM.GameInfo.UserInfo.IsFirstTimePlay = false;
                    }
                    // The save state is reset after the server accepts the end and before the
                    // project handler runs, so any handler that starts a new story begins from a
                    // clear state.
                    _saveManager.reset();

                    if (C.kPROJECT == C.PROJECT.THIEF)
                    {
                        this.receiveEndSceneProcThief(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.MONEY)
                    {
                        this.receiveEndSceneProcMoney(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.DETECT)
                    {
                        this.receiveEndSceneProcDetect(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.DETECT2)
                    {
                        this.receiveEndSceneProcDetect2(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.SUMATORI)
                    {
                        this.receiveEndSceneProcSumatori(jso);
                    }
                }
                break;
            case csNetManager.Url_Type.STEndStage:
                {
                    int num = jsoUtil.jsoIntRead(jso, "res_data", "hp");
                    GM.GameInfo.StatusInfo.HP = num;
                    string time = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
                    GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = time;
                    string fullTime = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_max_time");
                    GM.GameInfo.StatusInfo.FullHPRecoveryDateTime = fullTime;

                    if (C.kPROJECT == C.PROJECT.DETECT)
                    {
                        this.receiveEndStageProcDetect(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.DETECT2)
                    {
                        this.receiveEndStageProcDetect2(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.SUMATORI)
                    {
                        this.receiveEndStageProcSumatori(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.THIEF)
                    {                        
                        this.receiveEndStageProcThief(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.MONEY)
                    {
                        this.receiveEndStageProcMoney(jso);
                    }
                }
                break;
            case csNetManager.Url_Type.STEndRoute:
                {
                    // Unlike scene and stage end, the full recovery time is not read here.
                    int num = jsoUtil.jsoIntRead(jso, "res_data", "hp");
                    GM.GameInfo.StatusInfo.HP = num;
                    string time = jsoUtil.jsoStringRead(jso, "res_data", "ticket_update_time");
                    GM.GameInfo.StatusInfo.NextHPRecoveryDateTime = time;
                    // User情報は変更されていない

                    if (C.kPROJECT == C.PROJECT.DETECT)
                    {
                        // DETECT and DETECT2 both go to receiveEndSceneProcDetect for a route end.
                        this.receiveEndSceneProcDetect(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.DETECT2)
                    {
                        this.receiveEndSceneProcDetect(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.SUMATORI)
                    {
                        this.receiveEndSceneProcSumatori(jso);
                    }
                    else if (C.kPROJECT == C.PROJECT.THIEF)
                    {
                        this.receiveEndStageProcThief(jso);     // ステージ IDを出力しないためstageと同じ処理 20160919
                    }
                    else if( C.kPROJECT == C.PROJECT.MONEY )
                    {
                        receiveEndRouteProcMoney(jso);
                    }
                }
                break;
            // STDoOverAgain and a successful STUnlockStageEnd need no work here.
            case csNetManager.Url_Type.STDoOverAgain:
                break;
            case csNetManager.Url_Type.MyGetUserState:
                {
                    csGameManager.jsoParsingUserStatus(jso);
                    // The parsed user status is applied before the move to the top page.
                    OnMoveToScene(csGameManager.SceneState.TOPPAGE, new csSceneSwapData(), true);
                }
                break;
            case csNetManager.Url_Type.STUnlockStageEnd:
                {
                }
                break;
            case csNetManager.Url_Type.STEndSideScene:
                {
                    // As at a scene's end, the side story is read again from its beginning.
                    _saveManager.reset();
                    this.receiveEndSideSceneProcThief(jso);
                }
                break;
            case csNetManager.Url_Type.STSetSiori:
                csPopup.showPopup(ePOPUP_TYPE.OK, "@@SIORI", "COMPLETE SET SIORI");
                break;
            }
        }
        else
        {
            csNetManager.Url_Type type2 = type;
            switch (type2)
            {
            case csNetManager.Url_Type.STUnlockStageEnd:
                // This runs only after the result check failed. A res_data result of S still
                // returns home focused on the current stage, and anything else leaves for the
                // title with the localized ER000024 message.
                if (jsoUtil.jsoStringRead(jso, "res_data", "result").Equals("S"))
                {
                    StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                    // Despite its name, the variable holds the stage id converted from the scene
                    // master id.
                    string sceMasterId = info.ConvertSceMasterIdToStageId(this._storyDatas.SceneMasterId);
                    this.OnMoveToHome(true, sceMasterId);
                }
                else
                {
                    GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000024"), 7405);
                }
                break;
            }
        }
        return true;
    }

    /// <summary>
    /// A reply handler for sendUnlockStageEnd. It skips jsoResultCheck and, on an S result,
    /// replaces the current scene with STORY_MAP, built from swap data set to the current stage id,
    /// without stacking it.
    /// </summary>
    private bool receiveDataDetect2FirstBadEdResult(csNetManager.Url_Type type, string jsonStr)
    {
        if (null == jsonStr || jsonStr.Equals(string.Empty))
        {
            // WWWの汎用エラー処理
            return false;
        }
        JSONObject jso = new JSONObject(jsonStr);

        csNetManager.Url_Type type2 = type;
        switch (type2)
        {
        case csNetManager.Url_Type.STUnlockStageEnd:
            if (jsoUtil.jsoStringRead(jso, "res_data", "result").Equals("S"))
            {
                StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                string sceMasterId = info.ConvertSceMasterIdToStageId(this._storyDatas.SceneMasterId);

                csStoryMapDetectSwapData swapData = new csStoryMapDetectSwapData(csGameManager.SceneState.STORY_MAP, 10, 0);
                swapData.setData( sceMasterId );

                GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapData);
            }
            else
            {
                // Any result other than S leaves for the title with the same error message as
                // receiveData.
                GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000024"), 7405);
            }
            break;
        }

        return true;
    }

    /// <summary>
    /// Same flow as receiveDataDetect2FirstBadEdResult. The only difference is the second argument
    /// given to the csStoryMapDetectSwapData constructor.
    /// </summary>
    private bool receiveDataSumatoriFirstBadEdResult(csNetManager.Url_Type type, string jsonStr)
    {
        if (null == jsonStr || jsonStr.Equals(string.Empty))
        {
            // WWWの汎用エラー処理
            return false;
        }
        JSONObject jso = new JSONObject(jsonStr);

        csNetManager.Url_Type type2 = type;
        switch (type2)
        {
        case csNetManager.Url_Type.STUnlockStageEnd:
            if (jsoUtil.jsoStringRead(jso, "res_data", "result").Equals("S"))
            {
                StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                string sceMasterId = info.ConvertSceMasterIdToStageId(this._storyDatas.SceneMasterId);

                csStoryMapDetectSwapData swapData = new csStoryMapDetectSwapData(csGameManager.SceneState.STORY_MAP, 13, 0);
                swapData.setData( sceMasterId );

                GM.MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapData);
            }
            else
            {
                GM.MoveTitleFromDataError(csGameManager.GetLocalString("ER000024"), 7405);
            }
            break;
        }

        return true;
    }

    /// <summary>
    /// Returns true without reading the response body.
    /// </summary>
    private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
    {
        
        return true;
    }

    /// <summary>
    /// THIEF scene-end coroutine. It applies the default scenario info, coins and the movie reward
    /// limit, and then either goes on to the next story or, at a season's end, builds the season
    /// result and waits on popups before choosing where to go.
    /// </summary>
    private System.Collections.IEnumerator endsceneProc(JSONObject jso)
    {
        csGameManager.jsoParsingSenarioDefaultInfo(jso);
        csGameManager.parsingCoin(jso);
        int limit = jsoUtil.jsoIntRead(jso, "res_data", "moviereward_view_limit");
        GM.GameInfo.MovieRewardLimitCount = limit;
        
        if( _storyDatas.SeasonEndFlag )
        {
            // The first-play flag is read before it is cleared, so the result screen can still
            // tell a first clear.
            bool isFirstResult = GM.GameInfo.UserInfo.IsFirstTimePlay;
            GM.GameInfo.UserInfo.IsFirstTimePlay = false;
            int clearCount = jsoUtil.jsoIntRead(jso, "res_data", "season_clear_cnt");
            bool isLastSeason = jsoUtil.jsoStringRead(jso, "res_data", "final_season_flag").Equals("Y");
            bool isNextStoryLastSeason = jsoUtil.jsoStringRead(jso, "res_data", "next_season_final_flag").Equals("Y");
            
            csStoryResultSwapData swapData = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.ThiefSeason);
            int doubtOutcomeCnt = jsoUtil.jsoIntRead(jso, "res_data", "doubt_outcome_cnt");
            // Example: doubt_outcome_cnt 2 reads the doubt_outcome entries at indexes 0 and 1,
            // each adding its result and free coin to the swap data. A count of 0 adds nothing.
            for (int i = 0; i < doubtOutcomeCnt; i++) 
            {
                string addFreeCoin = jsoUtil.jsoStringRead(jso, "res_data", "doubt_outcome", i, "add_free_coin");
                string doubtResult = jsoUtil.jsoStringRead(jso, "res_data", "doubt_outcome", i, "doubt_result");
                swapData.ThiefData.addDoubtResultData(doubtResult, addFreeCoin);
            }

            int openSideCount = jsoUtil.jsoIntRead(jso, "res_data", "open_ss_list_cnt");
            for (int i = 0; i < openSideCount; i++)
            {
                string openStageId = jsoUtil.jsoStringRead(jso, "res_data", "open_ss_list", i, "sce_stage_id");
                swapData.ThiefData.addOpenSSMasterId(openStageId);
            }

            string missionReviewIdx = jsoUtil.jsoStringRead(jso, "res_data", "mission_review_idx");
            string missionSnsIdx = jsoUtil.jsoStringRead(jso, "res_data", "mission_sns_idx");
            // The result counts as a first result on a first play or whenever this is the final
            // season.
            swapData.ThiefData.setIsFirstResult(isFirstResult || isLastSeason);
            swapData.ThiefData.setSeasonEndData(clearCount);
            swapData.ThiefData.setMissionData(missionReviewIdx, missionSnsIdx);
            swapData.ThiefData.setLastStory(isLastSeason);

            // On a repeat clear with no end type, the result screen is skipped. A final season
            // returns home, a next final season opens the last-stage reselect, and otherwise the
            // next story is started with a coin.
            if (clearCount > 1 && string.IsNullOrEmpty(_storyDatas.EndTypeStr))
            {
                // 2周目以降はここに入る
                if( isLastSeason )
                {
                    this.OnMoveToHome(true, null);
                }
                else if( isNextStoryLastSeason )
                {
                    csStoryMapThiefSelectLastPopup.showReselect( GM.GameInfo.CurrentStoryInfo.SeasonId, (ThiefStageData data) =>
                        {
                            this.Draw.resetDrawObjs();
                            this.useCoinForThiefLastSelect( data );
                        }, () =>
                        {
                            OnMoveToHome(true, null);
                        });
                }
                else
                {
                    this.useCoinForThief();
                }
            }
            else
            {
                bool isWaitFlag = false;
                bool isRetryLastSelect = false;
                // A non-empty end type other than GG asks a yes/no question. The coroutine waits
                // frame by frame until one of the three callbacks clears isWaitFlag, and only the
                // first callback asks for a retry.
                if (!string.IsNullOrEmpty(_storyDatas.EndTypeStr) && !_storyDatas.EndTypeStr.Equals("GG"))
                {
                    // ラストでかつエンディングリザルトでない
                    isWaitFlag = true;
                    csPopup.showPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("ST000068"), (key) =>
                    {
                        isWaitFlag = false;
                        isRetryLastSelect = true;
                    }, (key) =>
                    {
                        isWaitFlag = false;
                    }, (key) =>
                    {
                        isWaitFlag = false;
                    }, csGameManager.GetString("CM000002"), csGameManager.GetString("CM000003"));
                }

                while (isWaitFlag)
                {
                    yield return null;
                }

                bool isShowResult = true;
                // A retry reloads the story at the current row's ActionId through evCompleteLoad
                // and shows no result screen.
                if (isRetryLastSelect)
                {
                    // 再挑戦フロー
                    Debug.Log(" ## = " + this.Row.ActionId);
                    this.loadStory("evCompleteLoad", false, this.Row.ActionId);
                    isShowResult = false;
                    isWaitFlag = false;
                }

                while (isWaitFlag)
                {
                    yield return null;
                }

                if (isShowResult)
                {
                    // The result prefab is loaded for this project, put under the main root at
                    // unit scale, and filled from the swap data before its three exits are wired.
                    csStoryResultThiefSeason comp = csAssistFunc.LoadProjectPrefab<csStoryResultThiefSeason>("StoryResult", "StoryResultThiefSeason" );
                    comp.transform.parent = C.MAINROOT().transform;
                    comp.transform.localScale = Vector3.one;
                    comp.Init(swapData);
                    comp.evStoryMap += () =>
                        {
                            if (isRetryLastSelect)
                            {
                                csStoryMapThiefSelectLastPopup.showReselect( GM.GameInfo.CurrentStoryInfo.SeasonId, (ThiefStageData data) =>
                                    {
                                        this.Draw.resetDrawObjs();
                                        this.useCoinForThiefLastSelect( data );
                                    }, () =>
                                    {
                                        OnMoveToHome(true, null);
                                    });
                            }
                            else
                            {
                                OnMoveToHome(true, null);
                            }
                        };
                    // Next story opens the last-stage reselect when the next season is the final
                    // one, and otherwise starts the next story with a coin.
                    comp.evNextStory += () =>
                        {
                            if( isNextStoryLastSeason )
                            {
                                csStoryMapThiefSelectLastPopup.showReselect( GM.GameInfo.CurrentStoryInfo.SeasonId, (ThiefStageData data) =>
                                    {
                                        this.Draw.resetDrawObjs();
                                        this.useCoinForThiefLastSelect( data );
                                    }, () =>
                                    {
                                        OnMoveToHome(true, null);
                                    });
                            }
                            else
                            {
                                this.useCoinForThief();
                            }
                        };
                    comp.evSideMap += ( ThiefStageData data ) =>
                        {
                            // The side map exit returns home focused on the chosen side stage.
                            this.OnMoveToHome(true, data.StageId);
                        };
                }
            }
        }                
        else
        {
            // When the scene is not a season end, play goes straight on to the next story with a
            // coin.
            this.useCoinForThief();
        }
        yield return null;                
    }

    private void receiveEndSceneProcThief( JSONObject jso )
    {
        // Runs endsceneProc as a coroutine so it can wait on popups across frames.
        this.StartCoroutine( this.endsceneProc( jso ) );
    }
        
    private void receiveEndStageProcThief(JSONObject jso)
    {
    }

    private System.Collections.IEnumerator endSidesceneProc(JSONObject jso)
    {
        // Reads the clear count and the three counts of newly gained info from the side scene end
        // reply.
        int clearCount = jsoUtil.jsoIntRead( jso, "res_data", "clear_cnt" );
        int testimonyCnt = jsoUtil.jsoIntRead( jso, "res_data", "certify_cnt" );
        int charaCnt = jsoUtil.jsoIntRead( jso, "res_data", "charainfo_cnt" );
        int memoryCnt = jsoUtil.jsoIntRead( jso, "res_data", "remember_cnt" );
        
        // サイドストーリー終了時の演出で次に進めます
        bool waitForShowGetInfo = false;
        bool showFlat = false;
        // Example: charaCnt 0, testimonyCnt 2 and memoryCnt 0 open the gained-info popup. showFlat
        // makes sure it opens once, and the loop waits until the popup's callback clears the flag.
        if (testimonyCnt > 0 || charaCnt > 0 || memoryCnt > 0)
        {
            waitForShowGetInfo = true;            
        }
        while (waitForShowGetInfo)
        {
            if (!showFlat)
            {
                showFlat = true;
                csStoryThiefCharaInfoGetPopup.showPopup(charaCnt, testimonyCnt, memoryCnt, () =>
                {
                    waitForShowGetInfo = false;
                });
            }
            yield return null;
        }

        // idx = 1はシーズン最後でありそちらで動画が再生されるため、再生しない
        MyDebug.Log("clearCount = " + clearCount);
        // A movie is offered only when clearCount is 0 or less, reward views remain (limit above
        // 0) and the ad manager reports a movie ready.
        if( clearCount < 1 )
        {
            csAdfuriManager admgr = csAdfuriManager.ShareInstance<csAdfuriManager>();
            bool isMovieEnable = admgr.IsReadyMovie;
            int limit = GM.GameInfo.MovieRewardLimitCount;
            MyDebug.Log( "limig = " + limit );
            if( limit > 0 )
            {
                if( isMovieEnable )
                {
                    csWatchMoviePopup popup = csWatchMoviePopup.show( null ); // そのまま再生し、閉じるを押したら次の処理へ
                    // A destroyed Unity object tests false, so the loop waits each frame until the
                    // movie popup is closed and destroyed.
                    while( popup ) 
                    {
                        yield return null;
                    }
                }
            }
        }

        // アイテム保存（表示的には無いけど）
        string itemId = jsoUtil.jsoStringRead(jso, "res_data", "item_id");
        int itemCnt = jsoUtil.jsoIntRead(jso, "res_data", "item_cnt");
        // The item count is stored only when the reply names an item id.
        if (!string.IsNullOrEmpty(itemId))
        {
            csGameManager.refreshUserItemThief(itemId, itemCnt);
        }

        // Every side scene end finishes by returning home.
        this.OnMoveToHome(true, null);
    }

    private void receiveEndSideSceneProcThief( JSONObject jso )
    {
        this.StartCoroutine( this.endSidesceneProc(jso) );
    }

    //--------------------
    // 通信受信
    //--------------------
    /// <summary>
    /// シナリオ終了受信処理
    /// </summary>
    private void receiveEndSceneProcMoney(JSONObject jso)
    {
        // The scene id is read before the response is parsed.
        string sceMasterId = GM.GameInfo.CurrentStoryInfo.SceMasterId;

        csGameManager.jsoParsingSenarioDefaultInfo(jso);

        // 冒頭ロードページ再生のためのsceneId設定
        if (sceMasterId.Length > 11)
        {
            // Example: for a 12-character id, the two characters at indexes 9 and 10 are kept. Ids
            // of 11 characters or fewer leave _oldSceneNum unchanged.
            _oldSceneNum = sceMasterId.Substring(9, 2);
        }

        // ネタバレ表示に必要なsce_statusを取得
        string congratulationFlag = jsoUtil.jsoStringRead(jso, "res_data", "sce_status");

        // The sce_status value goes to the current MONEY story info for its no-map status.
        StoryInfoMoney storyInfoDo = GM.GameInfo.getCurrentStoryInfo<StoryInfoMoney>();
        storyInfoDo.setNoMapStatusData(congratulationFlag);

        // チケットの使用で終了トーストを表示しなければならないのでそこで処理させる
        this.useTicketMoney();
    }

    private void receiveEndStageProcMoney(JSONObject jso)
    {
        // Stage end for MONEY reads nothing more from the reply than the common HP and ticket
        // times.
        this.useTicketMoney();      // チケットの使用で終了トーストを表示しなければならないのでそこで処理させる
    }
}
