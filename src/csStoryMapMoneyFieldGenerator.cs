/*
 * Builds a story map field from a comma-separated cell grid. The public GenerateField loads the
 * grid text, and MapTableMaker turns it into string cells and integer cell codes and stores the
 * focus ids. Old children are then removed, and the private GenerateField walks the grid to place
 * season and stage items and to merge runs of occupied cells into line sprites. Selecting an
 * unlocked season closes the other seasons' maps, opens that one and shows a mini character;
 * selecting a locked season opens a coin purchase popup instead. ShowField and CloseField fade the
 * panel alpha, with evUpdate and evEnd as tween callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryMapMoneyFieldGenerator : MonoBehaviour
{
    private const string PATH_LINEPREFAB = "Project/Money/Prefabs/StoryMap/StoryMapMoneyStageLine";

    /// <summary>
    /// Grid cell (column x, row y) is placed at local position (x * CELL_W, -y * CELL_H +
    /// CENTER_DIFF_Y). For example, cell (2, 3) lands at (98, 52), so rows go downward from 208 at
    /// row 0.
    /// </summary>
    private const float CELL_W = 49f;
    private const float CELL_H = 52f;
    private const int CELL_ROW_MAX = 9;
    private const float CENTER_DIFF_Y = 208f;

    /// <summary>シーズンデータテーブル作成クラス</summary>
    private class MapTableMaker
    {
        /// <summary>記号区切り</summary>
        public const char kMAPKEY_SEPARATED = '_';
        /// <summary>記号区切りの長さ</summary>
        public const int kMAPKEY_SEPARATED_LENGTH = 1;

        /// <summary>シーズンを表すキー</summary>
        public const string kMAPKEY_SEASON = "EPI";
        /// <summary>ステップを表すキー</summary>
        public const string kMAPKEY_STAGE = "STA";

        /// <summary>○</summary>
        public const int kMAPVALUE_SPACE = 0;
        /// <summary>｜</summary>
        public const int kMAPVALUE_LINE = 1;
        /// <summary>シーズン</summary>
        public const int kMAPVALUE_SEASON = 100;
        /// <summary>ステップ</summary>
        public const int kMAPVALUE_STAGE = 101;

        /// <summary>○</summary>
        public const string kMAP_SPACE = "0";
        /// <summary>｜</summary>
        public const string kMAP_LINE = "1";

        /// <summary>シーズンデータテーブル</summary>
        private List<string[]> _table;

        /// <summary>
        /// Has the same shape as Table and holds each cell's code: kMAPVALUE_SPACE, kMAPVALUE_LINE,
        /// kMAPVALUE_SEASON or kMAPVALUE_STAGE. Code 0 means empty, and any positive code is
        /// occupied.
        /// </summary>
        private int[,] _intTable;

        /// <summary>
        /// テーブルを取得する
        /// 取得前にMakeMapTable()で作成すること
        /// </summary>
        public List<string[]> Table { get { return _table; } }

        /// <summary>
        /// 作成済みのシーズンデータテーブルのintデータを取得する
        /// </summary>
        public int[,] IntTable { get { return _intTable; } }

        /// <summary>
        /// The focus ids stay -1 until SetFocus is called.
        /// </summary>
        private int _focusSeasonIdNum = -1;
        private int _focusRouteIdNum = -1;
        private int _focusStageIdNum = -1;
        public int FocusSeasonIdNum { get { return _focusSeasonIdNum; } }
        public int FocusRouteIdNum { get { return _focusRouteIdNum; } }
        public int FocusStageIdNum { get { return _focusStageIdNum; } }
        public void SetFocus(int seasonIdNum, int routeIdNum, int stageIdNum)
        {
            _focusSeasonIdNum = seasonIdNum;
            _focusRouteIdNum = routeIdNum;
            _focusStageIdNum = stageIdNum;
        }

        /// <summary>
        /// シーズンデータテーブル上のマスの値を取得する
        /// </summary>
        /// <param name="mapValueString"></param>
        /// <returns></returns>
        private int GetMapValue(string mapValueString)
        {
            // Maps a cell string to its code. "1" gives kMAPVALUE_LINE and "0" gives
            // kMAPVALUE_SPACE. "STA_05" splits into STA and 05 and gives kMAPVALUE_STAGE. Anything
            // else, including text with no '_' or an unknown prefix, counts as empty.
            if (mapValueString.Equals(kMAP_LINE))
            {
                return kMAPVALUE_LINE;
            }
            else if (mapValueString.Equals(kMAP_SPACE))
            {
                return kMAPVALUE_SPACE;
            }
            else
            {
                string[] splitItems = mapValueString.Split(kMAPKEY_SEPARATED);
                if ( 1 < splitItems.Length )
                {
                    string keyString = splitItems[0];
                    switch (keyString)
                    {
                        case kMAPKEY_SEASON:
                            return kMAPVALUE_SEASON;
                        case kMAPKEY_STAGE:
                            return kMAPVALUE_STAGE;
                    }
                }

                return kMAPVALUE_SPACE;
            }
        }

        /// <summary>
        /// シーズンのデータテーブルを作成する
        /// </summary>
        /// <param name="orgData"></param>
        public void MakeMapTable(string orgData)
        {
            // The previous list is emptied before a new one replaces it, so code still holding the
            // old Table reference sees no rows.
            if (_table != null)
            {
                _table.Clear();
            }

            // Trailing line breaks are trimmed so that no empty last row is made. Rows are split
            // on '\n' and cells on ','.
            string[] rowStrList = orgData.TrimEnd('\r', '\n').Split('\n');
            int row = rowStrList.Length;
            // The column count comes from the first row. A shorter later row throws when indexed,
            // while extra cells in a longer row stay in Table but get no code. Empty input gives
            // one row with one empty cell, coded as empty.
            int column = rowStrList[0].Split(',').Length;

            _table = new List<string[]>();
            _intTable = new int[row, column];

            for (int y = 0; y < row; y++)
            {
                string[] columnStrList = rowStrList[y].Split(',');
                for (int x = 0; x < column; x++)
                {
                    _intTable[y, x] = GetMapValue(columnStrList[x]);
                }

                _table.Add(columnStrList);
            }
        }
    }

    enum LineDirection
    {
        Vertical = 0,
        Horizon = 1,
    }

    [SerializeField]
    private UIPanel _panel = null;
    [SerializeField]
    private GameObject _objLines = null;
    [SerializeField]
    private GameObject _objPoints = null;

    /// <summary>フィールド化アニメーション中かどうか</summary>
    private bool _isAnimating = false;

    /// <summary>フィールド表示アニメーションの時間</summary>
    [SerializeField]
    private float _fadeDuration = 0.2f;

    /// <summary>全シーズンのデータ</summary>
    private List<MoneySeasonData> _seasonDataList = new List<MoneySeasonData>();


    /// <summary>フィールドを生成するために必要なシーズンデータ</summary>
    private MapTableMaker _mapData = new MapTableMaker();

    /// <summary>このフィールドを保持しているマップページ</summary>
    private csStoryMapMoneyMapPageOneScreen _mapPage = null;
    /// <summary>このフィールドの親シーズンアイテム</summary>
    private csStoryMapMoneySeasonItem _parent = null;

    /// <summary>フォーカスのあたってるステップアイテム</summary>
    private csStoryMapMoneyStageItem _focusStageItem = null;


    /// <summary>シーズンアイテムを選択したときのコールバック</summary>
    public event csStoryMapMoneySeasonItem.SeasonItemSelect evSeasonItemSelect;
    /// <summary>ステップアイテムを選択したときのコールバック</summary>
    public event csStoryMapMoneyStageItem.StageItemSelect evStageItemSelect;


    /// <summary>フィールドのパネル</summary>
    public UIPanel Panel { get { return _panel; } }
    /// <summary>線が生成されるオブジェクト</summary>
    public GameObject ObjLines { get { return _objLines; } }
    /// <summary>データテーブルのマスが生成されるオブジェクト</summary>
    public GameObject ObjPoints { get { return _objPoints; } }
    /// <summary>フィールドの表示アニメーションの時間</summary>
    public float FadeDuration { get { return _fadeDuration; } }
    /// <summary>フィールド化アニメーション中かどうか</summary>
    public bool IsAnimating { get { return _isAnimating; } }
    /// <summary>このフィールドを展開しているマップページ</summary>
    public csStoryMapMoneyMapPageOneScreen MapPage { get { return _mapPage; } set { _mapPage = value; } }
    /// <summary>このフィールドの親シーズンアイテム</summary>
    public csStoryMapMoneySeasonItem Parent { get { return _parent; } set { _parent = value; } }
    /// <summary>全シーズンのデータ</summary>
    public List<MoneySeasonData> SeasonDataList { get { return _seasonDataList; } set { _seasonDataList = value; } }
    /// <summary>フォーカスのあたってるステップアイテム</summary>
    public csStoryMapMoneyStageItem FocusStageItem
    {
        // Returns the stage focused during this field's own generation. Failing that, it asks each
        // season item's nested generator in child order and returns the first non-null answer, or
        // null when none has one.
        get
        {
            if (_focusStageItem != null)
            {
                return _focusStageItem;
            }
            csStoryMapMoneySeasonItem[] arrSesonItem = GetSeasonItems();
            foreach (var seasonItem in arrSesonItem)
            {
                csStoryMapMoneyStageItem stageItem = null;
                if (seasonItem.SeasonGenerators != null)
                {
                    stageItem = seasonItem.SeasonGenerators.FocusStageItem;
                    if ( stageItem != null )
                    {
                        return stageItem;
                    }
                }
            }

            return null;
        }
    }


    public static csStoryMapMoneyFieldGenerator GetGenerator(GameObject parent)
    {
        string prefabPath = C.STR_PATH_PREFABS_PROJECT + "/StoryMap/MoneyStoryMapFieldGenerator";
        return NGUITools.AddChild(parent, Resources.Load(prefabPath) as GameObject).GetComponent<csStoryMapMoneyFieldGenerator>();
    }

    private void OnDestroy()
    {
        evSeasonItemSelect = null;
        evStageItemSelect = null;
    }

    /// <summary>
    /// True only when no line sprites, stage items or season items are found.
    /// GetComponentsInChildren skips inactive objects, and Destroy takes effect after the current
    /// update, so right after RemoveField this still returns false.
    /// </summary>
    public bool IsNoItems()
    {
        if (0 < GetLineItems().Length)
        {
            return false;
        }

        if (0 < GetStageItems().Length)
        {
            return false;
        }

        if (0 < GetSeasonItems().Length)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Destroys the lines, stage items and season items found under the two containers; the objects
    /// go away after the current update, not immediately.
    /// </summary>
    public void RemoveField()
    {
        UISprite[] arrLine = GetLineItems();
        foreach (var line in arrLine)
        {
            Destroy(line.gameObject);
        }

        csStoryMapMoneyStageItem[] arrStageItem = GetStageItems();
        foreach (var stageItem in arrStageItem)
        {
            Destroy(stageItem.gameObject);
        }

        csStoryMapMoneySeasonItem[] arrSeasonItem = GetSeasonItems();
        foreach (var seasonItem in arrSeasonItem)
        {
            Destroy(seasonItem.gameObject);
        }
    }

    public UISprite[] GetLineItems()
    {
        // Every UISprite under the lines container counts as a line.
        return _objLines.GetComponentsInChildren<UISprite>();
    }

    public csStoryMapMoneyStageItem[] GetStageItems()
    {
        return _objPoints.GetComponentsInChildren<csStoryMapMoneyStageItem>();
    }

    public csStoryMapMoneySeasonItem[] GetSeasonItems()
    {
        return _objPoints.GetComponentsInChildren<csStoryMapMoneySeasonItem>();
    }

    /// <summary>
    /// Copies the grid with identical dimensions so each direction can clear its own flags without
    /// altering the field. Despite the names, x runs over rows here and y over columns.
    /// </summary>
    private int[,] CreateFilled(int[,] org)
    {
        var created = new int[org.GetLength(0), org.GetLength(1)];
        for (var x = 0; x < org.GetLength(0); ++x)
        {
            for (var y = 0; y < org.GetLength(1); ++y)
            {
                created[x, y] = org[x, y];
            }
        }

        return created;
    }

    /// <summary>
    /// フィールドを生成する
    /// </summary>
    public void GenerateField(string filePath, MoneySeasonData seasonData, int focusSeasonIdNum, int focusRouteIdNum, int focusStageIdNum)
    {
        // The grid file is resolved under MAP/ in the documents location and read as text before
        // parsing.
        string rtValStr = ResourcesLoadFromLocal.pathForDocumentsFile("MAP/" + filePath);
        string orgData = ResourcesLoadFromLocal.LoadFromResourceZXT(rtValStr);
        _mapData.MakeMapTable(orgData);

        _mapData.SetFocus(focusSeasonIdNum, focusRouteIdNum, focusStageIdNum);

        // Reset before the build because the build assigns a focus only while this is null;
        // without the reset the previous item would stay focused.
        _focusStageItem = null;
        RemoveField();
        GenerateField(seasonData, _mapData);
    }

    private void GenerateField(MoneySeasonData seasonData, MapTableMaker maker)
    {
        int focusSeasonIdNum = maker.FocusSeasonIdNum;
        int focusRouteIdNum = maker.FocusRouteIdNum;
        int focusStageIdNum = maker.FocusStageIdNum;
        int[,] field = maker.IntTable;
        List<string[]> table = maker.Table;
        Dictionary<string, Vector2[]> vertical = new Dictionary<string, Vector2[]>();
        Dictionary<string, Vector2[]> horizen = new Dictionary<string, Vector2[]>();

        // Flags start equal to the cell codes, so empty cells never start a run. A cell's flag
        // drops to 0 once a run through it in that direction has been recorded, so each maximal
        // run becomes one line.
        var filledFlagsVertical = CreateFilled(field);
        var filledFlagsHorizon = CreateFilled(field);

        // Walks column by column, top to bottom within each column, so the first matching stage in
        // that order becomes the focus.
        for (var x = 0; x < field.GetLength(1); ++x)
        {
            for (var y = 0; y < field.GetLength(0); y++)
            {
                var value = field[y, x];
                if (0 < value)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        LineDirection dir = (LineDirection)i;
                        bool isVertical = dir == LineDirection.Vertical;
                        // The vertical pass uses filledFlagsHorizon and stores into horizen, and
                        // the horizontal pass does the reverse. The names are crossed, but each
                        // direction keeps one flag grid and one dictionary.
                        int[,] filledFlags = isVertical ? filledFlagsHorizon : filledFlagsVertical;
                        // Example: take a row coded 100,1,101 with empty rows around it. At cell 0
                        // the vertical walk moves nowhere and returns null. The horizontal walk
                        // gives endpoints (0,0) and (2,0) and clears flags on all three cells, so
                        // cells 1 and 2 are skipped for that direction.
                        if (0 < filledFlags[y, x])
                        {
                            Vector2[] line = GetLine(field, filledFlags, x, y, dir);
                            if (line != null)
                            {
                                Dictionary<string, Vector2[]> check = isVertical ? horizen : vertical;
                                // The key is built from both endpoints, so the same segment is
                                // stored only once.
                                string key = "x1:" + (int)line[0].x + ",y1:" + (int)line[0].y + ",x2:" + (int)line[1].x + ",y1:" + (int)line[1].y;
                                if (!check.ContainsKey(key))
                                {
                                    check.Add(key, line);
                                }
                            }
                        }
                    }

                    switch (value)
                    {
                        case MapTableMaker.kMAPVALUE_SEASON:
                            // An EPI_ cell drops its prefix and separator, leaving the season id,
                            // which is matched against SceSeasonId in SeasonDataList. No match
                            // gives a null item, so no season point is placed, though lines
                            // through the cell are still drawn.
                            string mapValue100 = table[y][x].Remove(0, MapTableMaker.kMAPKEY_SEASON.Length + MapTableMaker.kMAPKEY_SEPARATED_LENGTH);
                            MoneySeasonData seasonData100 = _seasonDataList.Find(data => data.SceSeasonId.Equals(mapValue100));
                            csStoryMapMoneySeasonItem seasonItem = CreateSeasonInstance(ObjPoints, this, new Vector3(x * CELL_W, -y * CELL_H + CENTER_DIFF_Y, 0f), seasonData100, focusSeasonIdNum, focusRouteIdNum, focusStageIdNum);
                            if (seasonItem != null)
                            {
                                seasonItem.evSeasonItemSelect += OnSeasonItemSelect;
                            }
                            break;
                        case MapTableMaker.kMAPVALUE_STAGE:
                            string mapValue101 = table[y][x].Remove(0, MapTableMaker.kMAPKEY_STAGE.Length + MapTableMaker.kMAPKEY_SEPARATED_LENGTH);
                            // Stage ids are looked up in the seasonData passed in, not in
                            // SeasonDataList.
                            MoneyStageData stageData101 = seasonData.StageDataList.Find(data => data.StageID.Equals(mapValue101));
                            csStoryMapMoneyStageItem stageItem = CreateStageInstance(ObjPoints, new Vector3(x * CELL_W, -y * CELL_H + CENTER_DIFF_Y, 0f), stageData101);
                            if (stageItem != null)
                            {
                                stageItem.evStageItemSelect += OnStageItemSelect;

                                if (_focusStageItem == null)
                                {
                                    // The first stage matching all three focus ids becomes the
                                    // focus; later matches are ignored.
                                    if (stageData101.SeasonIdNum == focusSeasonIdNum && stageData101.RouteIdNum == focusRouteIdNum && stageData101.StageIdNum == focusStageIdNum)
                                    {
                                        _focusStageItem = stageItem;
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        // Lines are created only after the whole grid has been walked, one sprite per stored
        // segment.
        foreach (var key in vertical.Keys)
        {
            Vector2[] points = vertical[key];
            CreateLineInstance(ObjLines, points[0], points[1]);
        }

        foreach (var key in horizen.Keys)
        {
            Vector2[] points = horizen[key];
            CreateLineInstance(ObjLines, points[0], points[1]);
        }
    }

    /// <summary>
    /// From (x, y) it steps first in the negative direction and then in the positive direction
    /// along one axis, continuing while the next cell of field is non-zero and clearing flags as it
    /// goes. result[0] is thus the top or left end and result[1] the bottom or right end, both in
    /// (column, row) order.
    /// </summary>
    private Vector2[] GetLine(int[,] field, int[,] filledFlags, int x, int y, LineDirection dir)
    {
        Vector2[] result = new Vector2[2];
        bool isVertical = dir == LineDirection.Vertical;
        int tmpX;
        int tmpY;

        int dirX = 0;
        int dirY = 0;
        for (int i = 0; i < 2; i++)
        {
            if (isVertical)
            {
                dirY = (i % 2 != 0) ? 1 : -1;
            }
            else
            {
                dirX = (i % 2 != 0) ? 1 : -1;
            }

            tmpX = x;
            tmpY = y;
            while (0 <= (tmpX + dirX) && (tmpX + dirX) < field.GetLength(1)
                && 0 <= (tmpY + dirY) && (tmpY + dirY) < field.GetLength(0)
                && 0 < field[tmpY + dirY, tmpX + dirX])
            {
                tmpX += dirX;
                tmpY += dirY;
                filledFlags[tmpY, tmpX] = 0;
            }

            result[i] = new Vector2(tmpX, tmpY);
        }

        // A cell with no occupied neighbor on this axis yields null and keeps its own flag.
        if (result[0].x == x && result[0].y == y
            && result[1].x == x && result[1].y == y)
        {
            return null;
        }

        filledFlags[y, x] = 0;
        return result;
    }

	/// <summary>
	/// The sprite starts at pos1, the top or left end, with a left pivot. Vertical segments are
	/// rotated -90 degrees so they extend downward, matching rows that go toward -y.
	/// </summary>
	private GameObject CreateLineInstance(GameObject parent, Vector2 pos1, Vector2 pos2)
	{
		bool isVertical = (int)pos1.x == (int)pos2.x;
		GameObject instance = NGUITools.AddChild(parent, Resources.Load(PATH_LINEPREFAB) as GameObject);
		UIWidget widget = instance.GetComponent<UIWidget>();
		instance.transform.localPosition = new Vector3(pos1.x * CELL_W, -pos1.y * CELL_H + CENTER_DIFF_Y, 0f);
		instance.transform.localRotation = Quaternion.Euler(0f, 0f, isVertical ? -90 : 0f);
		widget.pivot = UIWidget.Pivot.Left;
		int xDiff = Mathf.Abs((int)(pos2.x - pos1.x));
		int yDiff = Mathf.Abs((int)(pos2.y - pos1.y));
		// The length spans the cell gap plus the sprite's thickness. With height 10, a horizontal
		// segment two cells long gets width 2 * 49 + 10 = 108, and a vertical one three rows long
		// gets 3 * 52 + 10 = 166.
		int width = (xDiff >= yDiff)
			? (int)(xDiff * CELL_W + widget.height)
				: (int)(yDiff * CELL_H + widget.height);

		widget.SetDimensions(width, widget.height);
		return instance;
	}

    private static csStoryMapMoneySeasonItem CreateSeasonInstance(GameObject parent, csStoryMapMoneyFieldGenerator field, Vector3 pos, MoneySeasonData seasonData, int focusSeasonIdNum, int focusRouteIdNum, int focusStageIdNum)
    {
        csStoryMapMoneySeasonItem item = null;
        // Null season data spawns nothing and returns null.
        if (seasonData != null)
        {
            item = csStoryMapMoneySeasonItem.getItem(parent, field, pos, seasonData, focusSeasonIdNum, focusRouteIdNum, focusStageIdNum);
        }

        return item;
    }

    private static csStoryMapMoneyStageItem CreateStageInstance(GameObject parent, Vector3 pos, MoneyStageData stageData)
    {
        csStoryMapMoneyStageItem item = null;
        if (stageData != null)
        {
            item = csStoryMapMoneyStageItem.getItem(parent, stageData);
            // The position is set after getItem creates the item under parent.
            item.transform.localPosition = pos;
        }

        return item;
    }

    private void OnSeasonItemSelect(csStoryMapMoneySeasonItem item)
    {
        showSeasonMap(item);
    }
    private void showSeasonMap(csStoryMapMoneySeasonItem item)
    {
        // Unlocked seasons open their map; locked ones go to the purchase popup instead.
        if (item.CurrentData.IsLock == false)
        {
            // 他シーズンマップをクローズ
            csStoryMapMoneySeasonItem[] seasonItems = _objPoints.GetComponentsInChildren<csStoryMapMoneySeasonItem>();
            foreach (var seasonItem in seasonItems)
            {
                if (seasonItem != item)
                {
                    seasonItem.CloseMap();
                }
            }

            // シーズンマップの生成
            item.GenerateSeason();
            // シーズンマップのオープン
            item.ShowMap();

            // 選択コールバックのキック
            if (evSeasonItemSelect != null)
            {
                evSeasonItemSelect(item);
            }
            
			// The mini character is created once and then reparented under this generator at local
			// zero, so it moves with the field and is destroyed with it.
			if (_miniChara == null)
			{
				_miniChara = csAssistFunc.LoadTargetProjectPrefab<csMiniCharaManager>(C.MAINROOT(), "StoryMap", "MiniChara");
				_miniChara.transform.parent = transform;
				_miniChara.transform.localPosition = Vector3.zero;
			}
			
			_miniChara.showCharWithSeasonId(item.CurrentData.SceSeasonId);
        }
        else
        {
            showRecommandRouteItemPopup(item);
        }
    }
    
    csMiniCharaManager _miniChara = null;
    private void showRecommandRouteItemPopup(csStoryMapMoneySeasonItem item)
    {
        // If the season has no popup info, nothing is shown.
        csSetPopupParser.csSetPopupInfo info = C.GM().StrMgr.SetPopup.getSetPopupInfoWithMapSeasonId(item.CurrentData.SceSeasonId);

        if (info == null)
        {
            return;
        }

        // コイン購入済ならないし全額コイン支払済、決済済なら更新しない。今のまま
        if (csRecommandCoinMoneyPopup.IsHaveRecommandCoin(C.GM(), info))
        {
            return;
        }

        csRecommandCoinMoneyPopup popup = csRecommandCoinMoneyPopup.createInstanceFromPrefab();
        popup.setData(info);
        // After a purchase, the scene moves to STORY_MAP with new swap data instead of updating
        // this field in place.
        popup.evFinishedBuyCoin += ()=>
        {
            C.GM().MoveScene(csGameManager.SceneState.STORY_MAP, new csSceneSwapData());           
        };
    }

    private void OnStageItemSelect(csStoryMapMoneyStageItem item)
    {
        if (evStageItemSelect != null)
        {
            evStageItemSelect(item);
        }
    }

    /// <summary>
    /// フィールドを表示する
    /// </summary>
    /// <param name="isAnimate"></param>
    public void ShowField(bool isAnimate = true)
    {
        // Does nothing when alpha is already 1. The object is activated first because evEnd
        // deactivates it after a close. An animated show restarts from alpha 0 even if a close was
        // partway through, then tweens to 1 over FadeDuration with evUpdate on each step and evEnd
        // at the end.
        if (_panel.alpha != 1)
        {
            gameObject.SetActive(true);

            if (isAnimate)
            {
                evUpdate(0f);
                iTweenManager.PlayWithHashTable(
                    0f
                , 1f
                , FadeDuration
                , 0f
                , "evUpdate"
                , iTween.EaseType.linear.ToString()
                , iTween.LoopType.none
                , gameObject
                , "evEnd"
                , gameObject
                );
            }
            else
            {
                // Without animation, alpha jumps to 1, and evEnd clears the animating flag while
                // leaving the object active.
                evUpdate(1f);
                evEnd();
            }
        }
    }
    /// <summary>
    /// フィールドを閉じる
    /// </summary>
    /// <param name="isAnimate"></param>
    public void CloseField(bool isAnimate = true)
    {
        // Mirrors ShowField: it does nothing at alpha 0, otherwise it goes from 1 to 0, and evEnd
        // then deactivates the object.
        if (_panel.alpha != 0)
        {
            if (isAnimate)
            {
                evUpdate(1f);
                iTweenManager.PlayWithHashTable(
                    1f
                , 0f
                , FadeDuration
                , 0f
                , "evUpdate"
                , iTween.EaseType.linear.ToString()
                , iTween.LoopType.none
                , gameObject
                , "evEnd"
                , gameObject
                );
            }
            else
            {
                evUpdate(0f);
                evEnd();
            }
        }
    }

    /// <summary>
    /// アニメーションアップデート
    /// </summary>
    /// <param name="v"></param>
    private void evUpdate(float v)
    {
        _isAnimating = true;
        _panel.alpha = v;
    }
    /// <summary>
    /// アニメーション終了
    /// </summary>
    private void evEnd()
    {
        _isAnimating = false;

        // Only a finished close, with alpha 0, deactivates the object; a finished show leaves it
        // active.
        if (_panel.alpha == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
