/*
 * Builds a horizontally centred card list for a stage from its suspect table rows, and reports
 * when the centred card is tapped. The factory stores the stage id before Start runs. Start adds
 * one item for each row that has a card image, and shows a popup and closes when none were added.
 * The Prev and Next buttons move the centring by index through _listItems. Tapping a centred item
 * raises evDetectReinvestigationFinished and then closes this list.
 */
using System.Collections.Generic;
using UnityEngine;

public class csStoryDetectReinvestigation : csFullSCComponentBase
{
    public delegate void DetectReinvestigationFinished(csStoryDetectReinvestigation item);

    [SerializeField]
    private UIScrollView _scrollView;
    [SerializeField]
    private UIGrid _grid;
    [SerializeField]
    private UICenterOnChild _centerOnChild;

    private string _stageId = null;
    /// <summary>
    /// Holds the card objects in the order they were added. Prev and Next navigation indexes into
    /// this list to pick the next child to centre.
    /// </summary>
    private List<GameObject> _listItems = new List<GameObject>();

    public event DetectReinvestigationFinished evDetectReinvestigationFinished;

    public static csStoryDetectReinvestigation createInstanceFromPrefab(string stageId)
    {
        csStoryDetectReinvestigation sc = csAssistFunc.LoadTargetProjectPrefab<csStoryDetectReinvestigation>(C.MAINROOT(), "Story", "StoryDetectReinvestigationCardList");
        sc.setData(stageId);
        return sc;
    }

    protected override void Start()
    {
        base.Start();

        // Stays true until at least one row produces a card. An empty stage id, or rows that all
        // lack an image, leave it true, and the screen then closes with a notice.
        bool bItems = true;
        if (!string.IsNullOrEmpty(_stageId))
        {
            List<Dictionary<string, string>> suspectTableData = GM.StrMgr.SuspectData.getListDic(_stageId);
            foreach (Dictionary<string, string> suspectData in suspectTableData)
            {
                bool addresult = addItem(suspectData["card_img"]);
                if (addresult)
                {
                    bItems = false;
                }
            }
        }
        if (bItems)
        {
            csPopup.showPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("ST000014"));
            OnBack();
        }
    }
    void OnDestroy()
    {
        // Clears subscribers so that listeners are not kept attached to a destroyed list.
        evDetectReinvestigationFinished = null;
    }

    public void setData(string stageId)
    {
        _stageId = stageId;
    }

    private bool addItem(string filename)
    {
        if (string.IsNullOrEmpty(filename))
        {
            // A row with an empty card_img adds nothing and does not count toward the list being
            // non-empty.
            return false;
        }
        csStoryDetectReinvestigationItem item = csAssistFunc.LoadTargetProjectPrefab<csStoryDetectReinvestigationItem>(C.MAINROOT(), "Story", "StoryDetectReinvestigationCardListItem");

        item.setData(filename);
        // Every item reports its tap to the same handler. The item itself ignores taps while it is
        // off centre.
        item.evTouchItem += evTouchClose;

        _listItems.Add(item.gameObject);
        _grid.AddChild(item.gameObject.transform, false);

        return true;
    }

    public void OnBtnPrev()
    {
        // If nothing is centred yet, index 0 is treated as current. If the centred object is not
        // in the list, IndexOf gives -1, so Prev does nothing and Next centres item 0.
        int currentIndex = 0;
        if (_centerOnChild.centeredObject != null)
        {
            currentIndex = _listItems.IndexOf(_centerOnChild.centeredObject);
        }
        int prevIndex = currentIndex - 1;
        if (0 <= prevIndex)
        {
            _centerOnChild.CenterOn(_listItems[prevIndex].transform);
        }
    }
    public void OnBtnNext()
    {
        int currentIndex = 0;
        if (_centerOnChild.centeredObject != null)
        {
            currentIndex = _listItems.IndexOf(_centerOnChild.centeredObject);
        }
        // On the last card, nextIndex equals Count and the button does nothing. For example, with
        // 3 cards, centred index 2 gives 3, which is not less than 3.
        int nextIndex = currentIndex + 1;
        if (nextIndex < _listItems.Count)
        {
            _centerOnChild.CenterOn(_listItems[nextIndex].transform);
        }
    }

    private void evTouchClose()
    {
        if (evDetectReinvestigationFinished != null)
        {
            evDetectReinvestigationFinished(this);
        }
        OnBack();
    }
}
