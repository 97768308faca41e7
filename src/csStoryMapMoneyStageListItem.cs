/*
 * A list entry for one stage. initData stores the stage, Start shows its title if one was set, and
 * a click raises evTouchItem with that stage, which is null if initData never ran.
 */
using UnityEngine;

/// <summary>
/// 4.2.5 StoryMapMoneyStageListItem - 스테이지 아이템 리스트, 스테이지 리스트 페이지 전용
/// </summary>
public class csStoryMapMoneyStageListItem : MonoBehaviour
{
    public delegate void TouchItem(MoneyStageData data);
    public event TouchItem evTouchItem;

    #region SerializeField UI Components
    [SerializeField] private UILabel _labelTitle;
    #endregion
    #region private field
    MoneyStageData _data;
    #endregion

    private void Start()
    {
        if (_data != null)
        {
            _labelTitle.text = _data.Title;
        }
    }

    public void initData(MoneyStageData data)
    {
        _data = data;
    }

    public void OnClick()
    {
        if (evTouchItem != null)
        {
            evTouchItem(_data);
        }
    }
}
