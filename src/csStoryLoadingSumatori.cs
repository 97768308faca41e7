/*
 * On Start, lifts this panel above the current popups and sets both side panels one depth above
 * it.
 */
using UnityEngine;

public class csStoryLoadingSumatori : csStoryLoadingBase
{
    [SerializeField]
    private UIPanel _panelLeft;
    [SerializeField]
    private UIPanel _panelRight;

    public csStoryLoadingSumatori()
    { }

    void Start()
    {
        UIPanel myPanel = this.gameObject.GetComponent<UIPanel>();

        myPanel.depth = csPopup.getForegroundDepth() + 1;
        // If the foreground depth is 10, this panel gets 11 and both side panels 12.
        _panelLeft.depth = myPanel.depth + 1;
        _panelRight.depth = myPanel.depth + 1;

    }
}
