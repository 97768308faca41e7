/*
 * Shows a scrollable list of the scenes in one stage. A caller hands the stage in through
 * initData, Start asks the server for that stage's scene list, and the response callback builds
 * one list item per returned entry. Tapping an item packs that scene's data for the story-ready
 * screen and switches scenes. If no stage was handed in before Start runs, the page closes itself
 * at once and sends no request.
 */
using UnityEngine;
using System;

/// <summary>
/// 구슬 사용 버전 씬 리스트 페이지
/// </summary>
public class csStoryMapMoneySceneListPage : csFullSCComponentBase
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;

    /// <summary>
    /// Read by Start only once, so it has to be assigned through initData before Start runs.
    /// </summary>
    private MoneyStageData _stageData;

    protected override void Start()
    {
        base.Start();

        // initData must be called between loading the prefab and its first Start. Otherwise the
        // page backs out without requesting anything.
        if (_stageData != null)
        {
            sendGetSceneList(_stageData.StageID);
        }
        else
        {
            OnClose();
        }
    }

    /// <summary>
    /// Only stores the reference and sends no request, so calling it after Start has already run
    /// does not change the list.
    /// </summary>
    public void initData(MoneyStageData data)
    {
        _stageData = data;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(0, 0, 200, 100), "BACK!!!"))
        {
            OnClose();
        }
    }

    /// <summary>
    /// 4.2.1 StoryMapMoneySceneListPage - 리스트 아이템 추가 하는 함수
    /// </summary>
    /// <param name="data"></param>
    private void addItem(MoneySceneData data)
    {
        // Each item is loaded as a new prefab under the main root and has its tap event routed
        // back to this page. It is then moved into the grid, so taps end up in evTouchItem below.
        csStoryMapMoneySceneListItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneySceneListItem>(C.MAINROOT(), "StoryMap", "MoneyStorySceneListItem");
        item.initData(data);
        item.evTouchItem += evTouchItem;
        _grid.AddChild(item.transform);
    }

    /// <summary>
    /// 4.2.10 StoryMapMoneySceneListPage - Close 버튼 클릭 하는 함수
    /// </summary>
    private void OnClose()
    {
        // Closing this page simply hands off to the base class back navigation.
        OnBack();
    }

    /// <summary>
    /// 4.2.13 StoryMapMoneySceneListPage - 씬 아이템 클릭 하는 함수
    /// </summary>
    /// <param name="data"></param>
    private void evTouchItem(MoneySceneData data)
    {
        // The swap data names STORY_MAP as the scene to return to. The ready screen receives only
        // the fields copied from the tapped scene below.
        csReadyStorySwapData readySwapData = new csReadyStorySwapData(csGameManager.SceneState.STORY_MAP, 0, 1);
        readySwapData.MoneyData.setData(data.sceMasterId, data.NeedHp, data.StageTitle, data.StageSubTitle, data.SubTitle, data.Thumbnail
            , data.ThumbnailUrl, data.ThumbnailVer
            );
        GM.MoveScene(csGameManager.SceneState.READY_STORY, readySwapData);
    }

    #region Network 관련
    /// <summary>
    /// 6.1.2 T3551.게임진행_세이브_스토리맵_머니_StoryMapMoney - 스테이지 단위 씬 리스트 조회 API
    /// </summary>
    private void sendGetSceneList(string stageId)
    {
        // The request body is a flat array of alternating parameter names and values, here a
        // single pair.
        string[] body = new string[] { "sce_stage_id", stageId };
        // The reply arrives later through the lambda, which forwards the request type and the raw
        // JSON text to receiveData.
        C.GM().NetMgr.SendPacket(body, csNetManager.Url_Type.STGetSceneList, gameObject, (type, req) => receiveData(type, req));
    }

    /// <summary>
    /// Returns false only for a null or empty reply. Any other reply returns true, even when the
    /// result check fails and no items are added.
    /// </summary>
    public bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(String.Empty)) { return false; }

        JSONObject jsonRoot = new JSONObject(jsonStr);

        // Items are built only when the root passes the result check. Otherwise the list stays as
        // it was.
        if (jsoUtil.jsoResultCheck(jsonRoot))
        {
            switch (type)
            {
                case csNetManager.Url_Type.STGetSceneList:
                    string arrName = "chapterlist";
                    // The loop runs the number of times given by the server's count field, not by
                    // the array's length, so each index up to that count is read from the array.
                    int arrCount = jsoUtil.jsoIntRead(jsonRoot, "res_data", "chapterlist_cnt");
                    for (int i = 0; i < arrCount; ++i)
                    {
                        string sceMasterId = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "sce_master_id");
                        string stageTitle = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "stage_title");
                        string stageSubTitle = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "stage_sub_title");
                        string sceneTitle = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "scene_title");
                        string sceneSubTitle = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "scene_sub_title");
                        string sceneEdFlag = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "scene_ed_flag");
                        string stageEdFlag = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "stage_ed_flag");
                        string routeEdFlag = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "route_ed_flag");
                        string edType = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "ed_type");
                        string clearFlag = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "clear_flag");
                        string nextSceMasterId = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "next_sce_master_id");
                        string sceneThumbnail = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "thumbnail");
                        // The cost of entering the scene is read from the consumed_hp field and
                        // later travels to the ready screen as NeedHp.
                        int needHp = jsoUtil.jsoIntRead(jsonRoot, "res_data", arrName, i, "consumed_hp");
                        string sceneView = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "view");
                        string sceneThumbnailUrl = jsoUtil.jsoStringRead(jsonRoot, "res_data", arrName, i, "thumbnail_url");
                        int sceneThumbnailVer = jsoUtil.jsoIntRead(jsonRoot, "res_data", arrName, i, "thumbnail_version");
                        MoneySceneData itemData = new MoneySceneData(sceMasterId, stageTitle, stageSubTitle, sceneTitle, sceneSubTitle, sceneEdFlag
                            , stageEdFlag, routeEdFlag, edType, clearFlag, nextSceMasterId, sceneThumbnail, needHp, sceneView, sceneThumbnailUrl
                            , sceneThumbnailVer);
                        addItem(itemData);
                    }

                    // Once every item is added, the scroll view is reset so the new content is
                    // shown from its start.
                    _scrollView.ResetPosition();
                    break;
            }
        }
        return true;
    }
    #endregion
}
