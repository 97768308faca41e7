/*
 * Field page for one season of the money story map. DrawItems sets the title labels and, only when
 * the field generator is empty, builds the field from the season's episode file using the parent's
 * focus numbers, then scrolls the focused stage into view. Stage taps store the selected stage and
 * move to the next page. PrevPage removes the field and clears the selection, so the next
 * DrawItems rebuilds it. The dobon list button collects flagged scenes up to a fixed maximum, and
 * picking one finds the scene whose next-scene ids include it and passes that scene to the parent.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 4.2.4.4 StoryMapMoneyStage - 스테이지 아이템 선택시 실행되는 필드 UI
///                              시즌, 스테이지 지점 등이 존재하는 UI
/// </summary>
public class csStoryMapMoneyStage : csStoryMapMoneyBase
{
    #region SerializeField UI Components
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UILabel _labelTitle;
    [SerializeField] private UILabel _labelSubTitle;
    /// <summary>
    /// Filled by DrawItems and emptied only in PrevPage. That emptiness is what decides whether
    /// DrawItems builds a new field.
    /// </summary>
    [SerializeField] private csStoryMapMoneyFieldGenerator _fieldGenerator;
    #endregion

    #region field & property
    private MoneySeasonData _seasonData;
    private MoneyStageData _selectedStageData;
    public MoneyStageData SelectedStageData { get { return _selectedStageData; } }
    #endregion

    #region public Function
    /// <summary>
    /// 4.2.4.4.1 StoryMapMoneyStage - 노말 모드의 스테이지 필드를 그리는 함수
    /// </summary>
    public void ShowPage(MoneySeasonData seasonData)
    {
        fadeIn();
        DrawItems(seasonData);
    }

    /// <summary>
    /// 4.2.4.4.2 StoryMapMoneyStage - 스테이지 필드 그려주는 함수
    /// </summary>
    public void DrawItems(MoneySeasonData seasonData)
    {
        _seasonData = seasonData;
        _selectedStageData = null;

        _labelTitle.text = seasonData.SeasonTitle;
        _labelSubTitle.text = seasonData.SeasonSubTitle;

        // If the field already has items, it is reused as is, and the scroll position is neither
        // reset nor recentered.
        if (_fieldGenerator.IsNoItems() == true)
        {
            // The file name uses the unpadded season number, so season 5 gives Episode5.zxt.
            string fileName = "Episode" + seasonData.SceSeasonNum + ".zxt";
            _fieldGenerator.GenerateField(fileName, seasonData, Parent.GetFocusSeasonIdNum(), Parent.GetFocusRouteIdNum(), Parent.GetFocusStageIdNum());

            _scrollView.ResetPosition();
            if (_fieldGenerator.FocusStageItem != null)
            {
                MoveScrollCenter(_scrollView, _fieldGenerator.FocusStageItem.Widget);
            }
        }
    }

    /// <summary>
    /// 4.2.4.2.2.1 StoryMapMoneySeason - 스크롤 뷰 센터로 이동시키는 함수
    /// </summary>
    /// <param name="scrollView"></param>
    /// <param name="target"></param>
    static private void MoveScrollCenter(UIScrollView scrollView, UIWidget target)
    {
        // Example: a target at x=900, a panel 600 wide and a target 100 wide give moveX = -(900 -
        // 300 + 80) = -680. The next line then clamps the view back inside its content bounds.
        float moveX = -(target.transform.localPosition.x - (scrollView.panel.width * 0.5f) + (target.width * 0.8f));
        scrollView.MoveRelative(new Vector3(moveX, 0f));
        scrollView.RestrictWithinBounds(true);
    }

    /// <summary>
    /// 그 재화 시즌 화면 에서 시즌을 누를 시 맵 화면 으로 넘어 가면서 다음 화면에서 사용할 데이터 넘겨 주는 함수
    /// </summary>
    public MoneyStageData GetFocus(int seasonIdNum, int routeIdNum, int stageIdNum, MoneySeasonData seasonData)
    {
        // Takes the first stage matching all three numbers. It returns null when none match, and
        // that null also clears the stored selection.
        MoneyStageData stageData = seasonData.StageDataList.Find((x) => { return x.SeasonIdNum == seasonIdNum && x.RouteIdNum == routeIdNum && x.StageIdNum == stageIdNum; });

        _selectedStageData = stageData;
        return stageData;
    }

    /// <summary>
    /// csStoryMapMoneyFieldGenerator에 저장된 포커스 데이터 이용해서 가져오는 함수
    /// </summary>
    public csStoryMapMoneyStageItem GetFocusItem()
    {
        csStoryMapMoneyStageItem focusStageItem = null;
        // Every stage item under the field's points gets its tap routed to evStageItemSelect. The
        // first item matching the parent's focus numbers is returned, or null if none match.
        csStoryMapMoneyStageItem[] stageItems = _fieldGenerator.ObjPoints.GetComponentsInChildren<csStoryMapMoneyStageItem>();
        foreach (csStoryMapMoneyStageItem item in stageItems)
        {
            item.evStageItemSelect += evStageItemSelect;
            if (focusStageItem == null
                && item.CurrentData.SeasonIdNum == Parent.GetFocusSeasonIdNum()
                && item.CurrentData.RouteIdNum == Parent.GetFocusRouteIdNum()
                && item.CurrentData.StageIdNum == Parent.GetFocusStageIdNum()
                )
            {
                focusStageItem = item;
            }
        }

        return focusStageItem;
    }

    /// <summary>
    /// 4.2.13 StoryMapMoneyStage - 이전 페이지 버튼 클릭 함수
    /// </summary>
    /// <returns></returns>
    protected override bool PrevPage()
    {
        // The field is removed and the selection cleared only when the base navigation reports
        // success. A failed step back leaves everything in place.
        if (base.PrevPage() == true)
        {
            _fieldGenerator.RemoveField();

            _seasonData = null;
            _selectedStageData = null;
            return true;
        }

        return false;
    }

    /// <summary>
    /// 4.2.4.4.5 StoryMapMoneyStage - 도곤 리스트 팝업 호출
    /// </summary>
    public void OnDobonList()
    {
        List<MoneySceneData> dobonSceneDataList = new List<MoneySceneData>();

        // Walks stages and scenes in list order and stops as soon as the count reaches kDOBON_MAX.
        // With a maximum of 3, the first three flagged scenes are kept.
        foreach (MoneyStageData stageData in _seasonData.StageDataList)
        {
            foreach (MoneySceneData sceneData in stageData.SceneDataList)
            {
                if (sceneData.IsDobon == true)
                {
                    dobonSceneDataList.Add(sceneData);
                }

                if (csStoryMapMoneyDobonListPopup.kDOBON_MAX <= dobonSceneDataList.Count)
                {
                    break;
                }
            }

            if (csStoryMapMoneyDobonListPopup.kDOBON_MAX <= dobonSceneDataList.Count)
            {
                break;
            }
        }

        csStoryMapMoneyDobonListPopup popup = csStoryMapMoneyDobonListPopup.showPopup(dobonSceneDataList);
        // The scene the player picks comes back through evSelectedDobonSceneData.
        popup.evSelectedDobonSceneData += evSelectedDobonSceneData;
    }
    #endregion

    /// <summary>
    /// 4.2.4.4.4 StoryMapMoneyStage - 스테이지 아이템 선택시 실행되는 필드 UI 선택시 호출된 아이템의 
    ///                                데이터 저장해주는 함수
    /// </summary>
    /// <param name="item"></param>
    private void evStageItemSelect(csStoryMapMoneyStageItem item)
    {
        MoneyStageData stageData = item.CurrentData as MoneyStageData;
        _selectedStageData = stageData;
        NextPage();
    }

    private void evSelectedDobonSceneData(MoneySceneData dobonSceneData)
    {
        MoneySceneData matchSceneData = null;

        // Looks for the first scene that lists the picked scene's id among its next ids, meaning
        // the scene that leads into it. The three breaks leave every loop on the first match.
        foreach (MoneyStageData stageData in _seasonData.StageDataList)
        {
            foreach (MoneySceneData sceneData in stageData.SceneDataList)
            {
                foreach (string sceMasterId in sceneData.NextSceMasterIds)
                {
                    if (sceMasterId.Equals(dobonSceneData.sceMasterId))
                    {
                        matchSceneData = sceneData;
                        break;
                    }
                }

                if (matchSceneData != null)
                {
                    break;
                }
            }

            if (matchSceneData != null)
            {
                break;
            }
        }

        // If no scene leads into the picked one, the selection is ignored.
        if (matchSceneData != null)
        {
            Parent.evSelectScene(matchSceneData);
        }
    }
}
