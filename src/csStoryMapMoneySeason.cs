using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 4.2.4.2 StoryMapMoneySeason - 시즌 아이템 선택시 화면에 나타나는 UI
/// </summary>
public class csStoryMapMoneySeason : csStoryMapMoneyBase
{
    [SerializeField] private UIScrollView _scrollView;
    [SerializeField] private UIGrid _grid;

    private MoneySeasonData _selectedSeasonData;
    private List<MoneySeasonData> _seasonDataList = new List<MoneySeasonData>();

    public MoneySeasonData SelectedSeasonData { get { return _selectedSeasonData; } }

    /// <summary>
    /// The page fades in before the items are drawn.
    /// </summary>
    public void ShowPage(List<MoneySeasonData> seasonDataList)
    {
        fadeIn();
        DrawItems(seasonDataList);
    }

    /// <summary>
    /// 4.2.4.2.2 StoryMapMoneySeason - 시즌 아이템들 그려주는 함수
    /// </summary>
    public void DrawItems(List<MoneySeasonData> seasonDataList)
    {
        // Clearing the selection means a redraw never keeps a season that was picked from the
        // previous list.
        _selectedSeasonData = null;
        _seasonDataList = seasonDataList;

        csStoryMapMoneySeasonItem[] items = _grid.gameObject.GetComponentsInChildren<csStoryMapMoneySeasonItem>();
        // Items are built only while the grid is empty. A later call with a filled grid keeps the
        // existing items and only replaces the list that GetFocus searches.
        if (items.Length == 0)
        {
            csStoryMapMoneySeasonItem item = null;
            for (int i = 0; i < seasonDataList.Count; ++i)
            {
            }

            _grid.Reposition();
            _scrollView.ResetPosition();

            if (item != null)
            {
                MoveScrollCenter(_scrollView, item.Widget);
            }
        }
    }

    /// <summary>
    /// 4.2.4.2.2.1 StoryMapMoneySeason - 스크롤 뷰 센터로 이동시키는 함수
    /// </summary>
    /// <param name="scrollView"></param>
    /// <param name="target"></param>
    private static void MoveScrollCenter(UIScrollView scrollView, UIWidget target)
    {
        // Example: an item at x 500 with width 200 scrolls the view by -300. RestrictWithinBounds
        // then pulls the view back inside the content.
        float moveX = -(target.transform.localPosition.x - target.width);
        scrollView.MoveRelative(new Vector3(moveX, 0f));
        scrollView.RestrictWithinBounds(true);
    }

    /// <summary>
    /// 4.2.4.2.3 StoryMapMoneySeason - 포커스된 아이템 데이터 얻어오는 함수
    /// </summary>
    public MoneySeasonData GetFocus(int seasonIdNum)
    {
        // Find returns null when no season has this number, and the selection becomes null too.
        MoneySeasonData seasonData = _seasonDataList.Find((x) => { return x.SceSeasonNum == seasonIdNum; });
        _selectedSeasonData = seasonData;
        return seasonData;
    }

    /// <summary>
    /// 4.2.4.2.6 StoryMapMoneySeason - 시즌 아이템 선택시 실행되는 부모 함수
    /// </summary>
    private void evSeasonItemSelect(csStoryMapMoneySeasonItem item)
    {
        MoneySeasonData seasonData = item.CurrentData as MoneySeasonData;
        // The selection is stored before NextPage, so the next page can read SelectedSeasonData.
        _selectedSeasonData = seasonData;
        NextPage();
    }

    /// <summary>
    /// 4.2.4.2.7 StoryMapMoneySeason - 시즌 아이템 선택시 실행되는 부모 함수
    /// </summary>
    private void evSeasonItemSelectList(MoneySeasonData data)
    {
        _selectedSeasonData = data;
    }

    /// <summary>
    /// 4.2.4.2.7 StoryMapMoneySeason - Continue 버튼 선택시 실행되는 부모 함수
    /// </summary>
    private void evSeasonItemSelectContinue(MoneySeasonData data)
    {
        // The selection is stored before ShowContinue for the same reason.
        _selectedSeasonData = data;
        ShowContinue();
    }
}
