/*
 * A selectable season entry on the money story map. The static factory loads the prefab, offsets
 * it, records the season, route and stage to focus, then binds the entry to its owning field
 * generator and server data. If the season is the focused one, a child field generator is created
 * right away to lay out that season's field from an episode file. Start styles the entry by its
 * lock, focus and new flags, ShowMap and CloseMap toggle the child field together with the
 * background sprite, and taps go out through an event unless the child field is animating.
 */
using UnityEngine;

/// <summary>
/// 4.2.4.2.4 StoryMapMoneySeasonItem - 머니 타입 시즌 아이템 UI
/// </summary>
public class csStoryMapMoneySeasonItem : csStoryMapMoneyItemBase
{
    #region delegate&event
    /// <summary>
    /// Raised with this entry when it is tapped. Subscribers are dropped in OnDestroy.
    /// </summary>
    public delegate void SeasonItemSelect(csStoryMapMoneySeasonItem item);
    public event SeasonItemSelect evSeasonItemSelect;
    #endregion

    #region SpriteName
    private const string kSPRITENAME_SELECTEDBG = "img_map_ruto_on";
    private const string kSPRITENAME_UNLOCKBG = "img_map_ruto_off";
    private const string kSPRITENAME_LOCKBG = "img_map_ruto_gray";
    private const string kSPRITENAME_TITLE = "txt_maptitle";
    /// <summary>
    /// Suffix added to the numbered title sprite name when the season is locked.
    /// </summary>
    private const string kSPRITENAME_TITLEGRAY = "_gray";

    #endregion

    #region LabelColor
    private static Color kCOLOR_LABEL_UNLOCK = Color.black;
    private static Color kCOLOR_LABEL_LOCK = Color.gray;
    #endregion

    #region SerializeField UI Components
    [SerializeField] private UISprite _spriteBG;
    [SerializeField] private UISprite _spriteTitle;
    #endregion

    #region field & property
    /// <summary>
    /// The generator that created this entry. It supplies the map page and the season data list
    /// that GenerateSeason copies into the child generator.
    /// </summary>
    private csStoryMapMoneyFieldGenerator _parent;
    /// <summary>
    /// Child generator for this season's own field. It stays null until GenerateSeason runs, and
    /// ShowMap, CloseMap and the animation check in OnItemSelect only act once it exists.
    /// </summary>
    private csStoryMapMoneyFieldGenerator _seasonGenerators;
    /// <summary>
    /// -1 until SetFocus stores the focus numbers from the factory.
    /// </summary>
    private int _focusSeasonIdNum = -1;
    public csStoryMapMoneyFieldGenerator Parent { get { return _parent; } set { _parent = value; } }
    public csStoryMapMoneyFieldGenerator SeasonGenerators { get { return _seasonGenerators; } }
    public int FocusSeasonIdNum { get { return _focusSeasonIdNum; } }

    private int _focusRouteIdNum = -1;
    public int FocusRouteIdNum { get { return _focusRouteIdNum; } }

    private int _focusStageIdNum = -1;
    public int FocusStageIdNum { get { return _focusStageIdNum; } }

    // 서버 에서 내려온 데이터
    private MoneySeasonData _currentData;
    public MoneySeasonData CurrentData { get { return _currentData; } }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// 4.2.4.2.4.1 StoryMapMoneySeasonItem - 머니 타입 시즌 아이템 UI 생성해주는 함수
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    static public csStoryMapMoneySeasonItem getItem(GameObject parent, csStoryMapMoneyFieldGenerator field, Vector3 pos, MoneySeasonData data, int focusSeasonIdNum, int focusRouteIdNum, int focusStageIdNum)
    {
        csStoryMapMoneySeasonItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneySeasonItem>(parent, "StoryMap", "StoryMapMoneySeasonItem");
        // Shifts the given position right by 40% of the widget width. For example, a 200-wide
        // widget requested at x=100 lands at x=180.
        pos.x += item.Widget.width * 0.4f;
        item.transform.localPosition = pos;
        // SetFocus has to come before Init, because Init may call GenerateSeason, which passes
        // these focus numbers on to the child field.
        item.SetFocus(focusSeasonIdNum, focusRouteIdNum, focusStageIdNum);
        item.Init(field, data);
        return item;
    }

    /// <summary>
    /// 4.2.4.2.4.3 StoryMapMoneySeasonItem - 초기화 할 때 실행 되는 함수
    /// </summary>
    private void Start()
    {
        // The title sprite is the base name plus the season number padded to two digits. Season 3
        // gives txt_maptitle03, and a locked season appends _gray to that.
        string spriteNameTitle = kSPRITENAME_TITLE + _currentData.SceSeasonNum.ToString("00");
        _labelTitle.text = _currentData.SeasonTitle;

        // A locked season shows the lock overlay and uses gray for the label, title and
        // background. It also hides the new badge whatever IsNew says.
        if (_currentData.IsLock == true)
        {
            if (_objLock != null)
            {
                _objLock.GetComponent<UIWidget>().alpha = 1f;
            }

            _labelTitle.color = kCOLOR_LABEL_LOCK;
            _spriteTitle.spriteName = spriteNameTitle + kSPRITENAME_TITLEGRAY;
            _spriteTitle.MakePixelPerfect();
            _spriteBG.spriteName = kSPRITENAME_LOCKBG;
            _spriteBG.MakePixelPerfect();

            _spriteNew.alpha = 0f;
        }
        else
        {
            if (_objLock != null)
            {
                _objLock.GetComponent<UIWidget>().alpha = 0f;
            }

            _labelTitle.color = kCOLOR_LABEL_UNLOCK;
            _spriteTitle.spriteName = spriteNameTitle;
            _spriteTitle.MakePixelPerfect();
            // Among unlocked seasons, only the focused one starts with the selected background.
            _spriteBG.spriteName = _currentData.IsFocus == true ? kSPRITENAME_SELECTEDBG : kSPRITENAME_UNLOCKBG;
            _spriteBG.MakePixelPerfect();

            _spriteNew.alpha = _currentData.IsNew == true ? 1f : 0f;
        }
    }

    /// <summary>
    /// 4.2.4.2.4.5 StoryMapMoneySeasonItem - 파괴 할 때 실행 되는 함수
    /// </summary>
    private void OnDestroy()
    {
        // Clears every subscriber so the destroyed entry keeps no references to the handlers.
        evSeasonItemSelect = null;
    }
    #endregion

    #region public Function
    /// <summary>
    /// 하위 시즌 필드 초기화해줌
    /// </summary>
    private void Init(csStoryMapMoneyFieldGenerator field, MoneySeasonData data)
    {
        _parent = field;
        _currentData = data;

        // Only the focused season builds its child field here. Other seasons have none until
        // GenerateSeason is called on them.
        if (_currentData.IsFocus == true)
        {
            GenerateSeason();
        }
    }

    /// <summary>
    /// 포커스 해주려는 시즌, 루트, 스테이지 번호 넣는 함수
    /// </summary>
    public void SetFocus(int seasonIdNum, int routeIdNum, int stageIdNum)
    {
        _focusSeasonIdNum = seasonIdNum;
        _focusRouteIdNum = routeIdNum;
        _focusStageIdNum = stageIdNum;
    }

    /// <summary>
    /// 4.2.4.2.4.x StoryMapMoneySeasonItem - 하위 시즌 필드 위치 지정
    /// </summary>
    public void GenerateSeason()
    {
        // The null check makes generation happen once per entry. Later calls keep the existing
        // field.
        if (_seasonGenerators == null)
        {
            _seasonGenerators = csStoryMapMoneyFieldGenerator.GetGenerator(gameObject);
            _seasonGenerators.MapPage = _parent.MapPage;
            _seasonGenerators.SeasonDataList = _parent.SeasonDataList;

            // Season and stage taps inside the child field go straight to the map page, not
            // through this entry.
            _seasonGenerators.evSeasonItemSelect += _seasonGenerators.MapPage.evSeasonItemSelect;
            _seasonGenerators.evStageItemSelect += _seasonGenerators.MapPage.evStageItemSelect;

            // The child is offset 40% of the widget width in x. Its y cancels this entry's own y,
            // so an entry at y=-150 gets its child at local y=150, putting the child back on the
            // parent's vertical origin.
            csAssistFunc.LocalTransformSetXAndY(_seasonGenerators.gameObject.transform, _widget.width * 0.4f, -gameObject.transform.localPosition.y);

            // The episode file name uses the unpadded season number, so season 2 gives
            // Episode2.zxt, unlike the padded sprite name.
            string fileName = "Episode" + _currentData.SceSeasonNum + ".zxt";
            _seasonGenerators.GenerateField(fileName, _currentData, _focusSeasonIdNum, _focusRouteIdNum, _focusStageIdNum);
        }
    }

    /// <summary>
    /// 하위 시즌 필드 보여준다.
    /// </summary>
    public void ShowMap()
    {
        // With no child field, nothing changes, including the background.
        if (_seasonGenerators != null)
        {
            _seasonGenerators.ShowField();

            _spriteBG.spriteName = kSPRITENAME_SELECTEDBG;
            _spriteBG.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 하위 시즌 필드 닫고 현재 시즌의 정보 출력
    /// </summary>
    public void CloseMap()
    {
        if (_seasonGenerators != null)
        {
            _seasonGenerators.CloseField();

            // Closing sets the unlocked background, not the focused one chosen in Start.
            _spriteBG.spriteName = kSPRITENAME_UNLOCKBG;
            _spriteBG.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 4.2.4.2.4.6 StoryMapMoneySeasonItem - 시즌 아이템 선택시 실행 되는 버튼 이벤트 함수
    /// </summary>
    public void OnItemSelect()
    {
        // A tap is dropped while the child field is animating, so a new selection cannot begin in
        // the middle of a transition.
        if (_seasonGenerators != null && _seasonGenerators.IsAnimating == true)
        {
            return;
        }

        if (evSeasonItemSelect != null)
        {
            evSeasonItemSelect(this);
        }
    }
    #endregion
}
