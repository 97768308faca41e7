using UnityEngine;
using System;

/// <summary>
/// 4.2.4.2.8 StoryMapMoneyStageItem - 스토리 아이템 UI (2.1.6여기에 다시 그린 UI 연계 됨)
/// </summary>
public class csStoryMapMoneyStageItem : csStoryMapMoneyItemBase
{
    #region delegate&event
    public delegate void StageItemSelect(csStoryMapMoneyStageItem item);
    public event StageItemSelect evStageItemSelect;
    #endregion

    #region SpriteName
    private const string kSPRITENAME_YELLOW = "img_map_circle_yellow";
    private const string kSPRITENAME_ORANGE = "img_map_circle_orange";
    private const string kSPRITENAME_GRAY = "img_map_circle_gray";
    private const string kSPRITENAME_RED = "img_map_circle_red";
    #endregion

    #region SerializeField UI Components
    [SerializeField] private UILabel _labelStage;
    [SerializeField] private UISprite _spriteIcon;
    #endregion

    #region field & property
    //서버에서 내려 온 데이터 저장 하는 영역
    private MoneyStageData _currentData;
    public MoneyStageData CurrentData { get { return _currentData; } }
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// 아이템 생성
    /// </summary>
    static public csStoryMapMoneyStageItem getItem(GameObject parent, MoneyStageData data)
    {
        csStoryMapMoneyStageItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneyStageItem>(parent, "StoryMap", "StoryMapMoneyStageItem");
        item.Init(data);
        return item;
    }

    /// <summary>
    /// 생성시 실행되는 함수
    /// </summary>
    private void Start()
    {
        _labelTitle.text = _currentData.Title;
        // "@s" in the string is replaced with the stage number.
        _labelStage.text = csGameManager.GetString("SM000003").Replace("@s", _currentData.StageIdNum.ToString());
        _spriteFocus.gameObject.SetActive(_currentData.IsFocus);

        // The checks run in priority order. A stage that is not cleared is gray even when it is an
        // end or branch point.
        if (_currentData.IsClear == false)
        {
            _spriteIcon.spriteName = kSPRITENAME_GRAY;
        }
        else if (_currentData.IsStageEnd == true)
        {
            _spriteIcon.spriteName = kSPRITENAME_RED;
        }
        else if (_currentData.IsBranchPoint == true)
        {
            _spriteIcon.spriteName = kSPRITENAME_ORANGE;
        }
        else
        {
            _spriteIcon.spriteName = kSPRITENAME_YELLOW;
        }
    }

    /// <summary>
    /// 파괴될때 실행되는 함수
    /// </summary>
    private void OnDestroy()
    {
        evStageItemSelect = null;
    }
    #endregion

    #region public function
    ///<summary> 
    ///머니 스토리 아이템 최초 생성시 호출 되는 함수
    ///</summary>
    private void Init(MoneyStageData data)
    {
        _currentData = data;
    }

    /// <summary>
    /// 4.2.4.4.8.2 StoryMapMoneyStageItem - 스테이지 아이템 선택시 함수
    /// </summary>
    public void OnItemSelect()
    {
        if (evStageItemSelect != null)
        {
            evStageItemSelect(this);
        }
    }
    #endregion
}
