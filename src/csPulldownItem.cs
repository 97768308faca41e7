/*
 * One selectable row of a dropdown. getPulldownItem loads the prefab and fills in its title, index
 * and size, and OnSelectItem reports the item and its stored index to evPulldownItem subscribers.
 */
using UnityEngine;

/// <summary>
/// プルダウンメニューのアイテムコンポーネント
/// </summary>
public class csPulldownItem : MonoBehaviour
{
    public delegate void PulldownItem(csPulldownItem item, int index);
    public event PulldownItem evPulldownItem;
    [SerializeField]
    private UILabel _labelTitle;
    public UILabel LabelTitle {
        get { return _labelTitle; }
    }
    [SerializeField]
    private UIWidget _widget;
    public UIWidget Widget
    {
        get { return _widget; }
    }

    private string _title;
    public string Title {
        get { return _title; }
    }
    private int _itemIndex;
    public int ItemIndex {
        get { return _itemIndex; }
    }

    /// <summary>
    /// Writes the private fields directly on the loaded instance. The label is set here and set
    /// again from _title in Start.
    /// </summary>
    public static csPulldownItem getPulldownItem(string title, int index, int width, int height)
    {
        csPulldownItem item = csAssistFunc.LoadTargetProjectPrefab<csPulldownItem>(C.MAINROOT(), "Common", "PulldownItem");

        item._title = title;
        item._itemIndex = index;

        item._widget.width = width;
        item._widget.height = height;

        item.LabelTitle.text = title;

        return item;
    }

    private void Start()
    {
        _labelTitle.text = _title;
    }

    private void OnDestroy()
    {
        evPulldownItem = null;
    }

    /// <summary>
    /// Reports the index given at creation, not the item's current grid position.
    /// </summary>
    public void OnSelectItem()
    {
        if (evPulldownItem != null)
        {
            evPulldownItem(this, _itemIndex);
        }
    }
}
