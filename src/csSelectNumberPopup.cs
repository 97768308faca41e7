/*
 * Popup for picking a number from 1 to a given maximum on a recycling wheel.
 * createInstanceFromPrefab stores the maximum and a starting offset, and Awake builds six
 * csPickerItem rows, hides the grid and stacks the root, scroll-view and front panels above the
 * current foreground. evInitializeItem maps each recycled row to a value in range. OnSelected
 * calls OnBack and raises evSelected with the number of the row nearest world y = 0, or 0 if there
 * are none.
 */
using UnityEngine;

public class csSelectNumberPopup : csPopupComponentBase
{
    public delegate void Cancel();
    public delegate void Selected(int num);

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

    /// <summary>
    /// Only _max has an initializer; _initIndex starts at 0. createInstanceFromPrefab overwrites
    /// both, along with _str.
    /// </summary>
    private int _initIndex, _max = 1;

    private string _str;

    /// <summary>
    /// Loads the prefab, then stores the range and offset that evInitializeItem reads whenever the
    /// wrap content sets up a row.
    /// </summary>
    public static csSelectNumberPopup createInstanceFromPrefab(int initIndex, int max, string str=null)
    {
        csSelectNumberPopup popup = csAssistFunc.LoadTargetProjectPrefab<csSelectNumberPopup>(C.MAINROOT(), "Common", "SelectNumberPopup");
        popup._max = max;
        popup._initIndex = initIndex;
        popup._str = str;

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

    /// <summary>
    /// 決定ボタンイベント。
    /// </summary>
    public void OnSelected()
    {
        OnBack();

        //センターに最も近いやつを取ってこよう
        csPickerItem[] items = _wrap.transform.GetComponentsInChildren<csPickerItem>();

        // Picks the row with the smallest absolute world y; because the comparison is strict, ties
        // keep the earlier child.
        csPickerItem nearItem = null;

        foreach (csPickerItem item in items)
        {
            if (nearItem == null)
            {
                nearItem = item;
            }
            else
            {
                float item_y = item.transform.position.y;
                float near_y = nearItem.transform.position.y;
                if (item_y < 0)
                {
                    item_y *= -1;
                }
                if (near_y < 0)
                {
                    near_y *= -1;
                }
                if (item_y < near_y)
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
        // Values cycle through 1 to _max, and a row shows ((_initIndex - realIndex) mod _max) + 1.
        // Example with _max 10 and initIndex 3: realIndex 0 shows 4 and realIndex 3 shows 1.
        // realIndex 4 gives -1, adjusted to 9, showing 10. Unlike the coin popup, the offset is
        // not capped, and _max must be positive.
        int first = _initIndex;

        first = realIndex - first;
        first *= -1;

        //最大値でループするようにする
        first = first % _max;
        if (first < 0)
        {
            first = _max + first;
        }

        csPickerItem item = go.GetComponent<csPickerItem>();
        item.resetNumber(first+1);
    }
}
