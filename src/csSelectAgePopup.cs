/*
 * Year and month picker popup built on two recycling wheels. Each wheel holds six csPickerItem
 * rows. As UIWrapContent reuses a row, it calls the matching initialize handler, which maps the
 * row's real index to a year from 1945 to 2015 or a month from 1 to 12. OnSelected reads whichever
 * rows UICenterOnChild has centered and raises evSelected with the day fixed at 1, and OnCancel
 * raises evCancel; both call OnBack first.
 */
using UnityEngine;

public class csSelectAgePopup : csPopupComponentBase
{
    public delegate void Cancel();
    public delegate void Selected(int year, int month, int day);

    public event Cancel evCancel;
    public event Selected evSelected;

    [SerializeField]
    private UIWrapContent _wrap01;

    [SerializeField]
    private UICenterOnChild _centerOnChild01;

    [SerializeField]
    private UIWrapContent _wrap02;

    [SerializeField]
    private UICenterOnChild _centerOnChild02;

    [SerializeField]
    private GameObject _centerObj;

    [SerializeField]
    private UIPanel[] _panelDepthSorts;


    /// <summary>
    /// Starts at 1% scale and stacks the listed panels just above the current foreground depth: the
    /// first at that depth plus one, the next plus two, and so on.
    /// </summary>
    public static csSelectAgePopup createInstanceFromPrefab()
    {
        csSelectAgePopup popup = csAssistFunc.LoadTargetProjectPrefab<csSelectAgePopup>(C.MAINROOT(), "Common", "SelectAgePopup");
        popup.transform.localScale = new Vector3(0.01f, 0.01f, 1);

        if (popup._panelDepthSorts != null)
        {
            int dep = csPopup.getForegroundDepth();
            for (int i = 0; i < popup._panelDepthSorts.Length; i++)
            {
                popup._panelDepthSorts[i].depth = dep + 1 + i;
            }
        }

        return popup;
    }

    protected override void Awake()
    {
        base.Awake();

        _wrap01.onInitializeItem += evInitializeItem01;
        // Recentering is deferred to each wrap's start-finished callback rather than done directly
        // in Awake.
        _wrap01.onStartProcFinished += () =>
        {
            _centerOnChild01.Recenter();
        };

        _wrap02.onInitializeItem += evInitializeItem02;
        _wrap02.onStartProcFinished += () =>
        {
            _centerOnChild02.Recenter();
        };

        // The wrap content recycles these six rows, so the values actually shown come from the
        // initialize handlers; the number passed here is only the starting value.
        for (int i = 0; i < 6; i++)
        {
            addItem01(i + 1);
        }

        for (int i = 0; i < 6; i++)
        {
            addItem02(i + 1);
        }
    }

    private csPickerItem addItem01(int coinNum)
    {
        csPickerItem tmp = csAssistFunc.LoadProjectPrefab<csPickerItem>("Common", "PickerItemYear");
        tmp.Init(coinNum, _centerObj, csPickerItem.Type.Year);
        tmp.transform.parent = _wrap01.transform;

        return tmp;
    }

    private csPickerItem addItem02(int coinNum)
    {
        csPickerItem tmp = csAssistFunc.LoadProjectPrefab<csPickerItem>("Common", "PickerItemMonth");
        tmp.Init(coinNum, _centerObj, csPickerItem.Type.Month);
        tmp.transform.parent = _wrap02.transform;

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

        // OnBack runs before the centered rows are read. If either centered object lacks a
        // csPickerItem, evSelected receives 0, 0, 1.
        csPickerItem year = _centerOnChild01.centeredObject.GetComponent<csPickerItem>();
        csPickerItem month = _centerOnChild02.centeredObject.GetComponent<csPickerItem>();

        if (evSelected != null)
        {
            if (year != null && month != null)
            {
                evSelected(year.Number, month.Number, 1);
            }
            else
            {
                evSelected(0, 0, 1);
            }
        }
    }

    private void evInitializeItem01(GameObject go, int wrapIndex, int realIndex)
    {
        // Maps realIndex onto 0 to 70 and then onto years 1945 to 2015, repeating every 71 rows; a
        // higher realIndex gives an earlier year. Example: realIndex 0 gives 40, which is 1985,
        // and realIndex 1 gives 1984. realIndex 100 gives -60, whose remainder of -60 becomes 71 -
        // 60 = 11, which is 1956.
        int index = -realIndex + 40;
        index = index % 71;
        if (index < 0)
        {
            index = index * -1;
            index = 71 - index;
        }
        csPickerItem item = go.GetComponent<csPickerItem>();
        item.resetNumber(index + 1945);
    }

    private void evInitializeItem02(GameObject go, int wrapIndex, int realIndex)
    {
        // Same wrap over 12 months. realIndex 0 shows 1, realIndex 1 gives -1, adjusted to 11,
        // showing 12, and realIndex -1 shows 2.
        int first = -realIndex;

        //12でループするようにする
        first = first % 12;
        if (first < 0)
        {
            first = first * -1;
            first = 12 - first;
        }

        csPickerItem item = go.GetComponent<csPickerItem>();
        item.resetNumber(first + 1);
    }
}
