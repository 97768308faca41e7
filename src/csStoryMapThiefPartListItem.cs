/*
 * Holds the title and scene id for one entry in a part list, and reports that id to listeners when
 * the entry is clicked.
 */
using UnityEngine;

public class csStoryMapThiefPartListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelTitle;

    private string _title;
    private string _sceId;

    public delegate void TouchItem(string sceId);
    public event TouchItem evTouchPartItem;

    void Start()
    {
        // The title is applied once, at Start, so Init has to come first; an empty title leaves
        // the label's existing text.
        if(!string.IsNullOrEmpty(_title) && _labelTitle != null)
            _labelTitle.text = _title;
    }

    public void Init(string title, string sceId)
    {
        _title = title;
        _sceId = sceId;
    }

    private void OnClick()
    {
        // Nothing happens when no listener is attached.
        if(evTouchPartItem != null)
            evTouchPartItem(_sceId);
    }
}
