/*
 * Popup where the player picks a coin count on a recycling wheel. Awake builds six csPickerItem
 * rows under the wrap content, hides the grid and places the root, scroll-view and front panels at
 * consecutive depths above the current foreground. evInitializeItem gives each recycled row a
 * value from 1 to the player's current Coin total. OnSelected calls OnBack, then raises evSelected
 * with the number of the row nearest world y = 0, and OnCancel calls OnBack and raises evCancel.
 */
using UnityEngine;

/// <summary>
/// 他の家から盗むコインを選ぶ画面
/// </summary>
public class csSelectCoinPopup : csPopupComponentBase
{
    public delegate void Cancel();
    public delegate void Selected(int coin);

    public event Cancel evCancel;
    public event Selected evSelected;

    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIPanel _frontPanel;

    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private UIWrapContent _wrap;

    [SerializeField]
    private UICenterOnChild _centerOnChild;

    [SerializeField]
    private GameObject _centerObj;

    public static csSelectCoinPopup createInstanceFromPrefab()
    {
        csSelectCoinPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSelectCoinPopup>(C.MAINROOT(), "Common", "SelectCoinPopup");

        return popup;
    }

    protected override void Awake()
    {
        base.Awake();

        _wrap.onInitializeItem += evInitializeItem;

        _wrap.onStartProcFinished += () =>
        {
            _centerOnChild.Recenter();
        };

        for (int i = 0; i < 6; i++)
        {
            addItem(i + 1, false);
        }

        _grid.gameObject.SetActive(false);

        // Depth order is this panel plus 1, the scroll view plus 2 and the front panel plus 3, so
        // the front panel draws above the scrolling rows; a missing panel is skipped.
        int dep = csPopupComponentBase.getForegroundDepth();
        UIPanel panel = gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = dep + 1;
        }
        panel = _scrollView.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = dep + 2;
        }
        if (_frontPanel != null)
        {
            _frontPanel.depth = dep + 3;
        }
    }

    private csPickerItem addItem(int coinNum, bool isGrid)
    {
        csPickerItem tmp = csAssistFunc.LoadProjectPrefab<csPickerItem>("Common", "PickerItem");
        tmp.Init(coinNum, _centerObj);
        tmp.transform.parent = _wrap.transform;

        return tmp;
    }

    public void OnCancel()
    {
        OnBack();

        if (evCancel != null)
        {
            evCancel();
        }
    }

    public void OnSelected()
    {
        OnBack();

        //センターに最も近いやつを取ってこよう
        csPickerItem[] items = _wrap.transform.GetComponentsInChildren<csPickerItem>();

        csPickerItem nearItem = null;

        foreach(csPickerItem item in items)
        {
            if(nearItem == null)
            {
                nearItem = item;
            }
            else
            {
                float item_y = item.transform.position.y;
                float near_y = nearItem.transform.position.y;
                if(item_y < 0)
                {
                    item_y *= -1;
                }
                if(near_y < 0)
                {
                    near_y *= -1;
                }
                if(item_y < near_y)
                {
                    nearItem = item;
                }
            }
        }

        if (evSelected != null)
        {
            if (nearItem != null)
            {
                evSelected(nearItem.Number);
            }
            else
            {
                evSelected(0);
            }
        }
    }

    private void evInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Values cycle through 1 to Coin. The offset is Coin - 1 capped at 4, and a row shows
        // ((offset - realIndex) mod Coin) + 1. Example with Coin 10: the offset is 4, so realIndex
        // 0 shows 5 and realIndex 4 shows 1. realIndex 5 gives -1, adjusted to 9, showing 10. Coin
        // must be at least 1 for the modulo.
        int first = GM.GameInfo.StatusInfo.Coin-1;
        if(first > 4)
        {
            first = 4;
        }
        first = realIndex - first;
        first *= -1;

        //硬貨の枚数でループするようにする
        first = first % GM.GameInfo.StatusInfo.Coin;
        if (first < 0)
        {
            first = GM.GameInfo.StatusInfo.Coin + first;
        }

        csPickerItem item = go.GetComponent<csPickerItem>();
        item.resetNumber(first + 1);
    }
}
