/*
 * Shows a free-ticket notice and runs the callback given to Show once, when the popup closes,
 * before the base close runs.
 */
using System;

using UnityEngine;

public class csStoryGetFreeTicketPopup : csPopupComponentBase
{
    private System.Action callback;

    public static csStoryGetFreeTicketPopup Show(System.Action callback)
    {
        csStoryGetFreeTicketPopup popup = csAssistFunc.LoadTargetProjectPrefab<csStoryGetFreeTicketPopup>(C.MAINROOT(), "StoryMapDetail", "GetFreeTicketPopup");
        popup.callback = callback;

        int depth = csAssistFunc.getForegroundDepth();
        popup.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }

    /// <summary>
    /// The callback runs before base.close, so it still sees the popup before the base close logic.
    /// </summary>
    protected override void close()
    {
        if (this.callback != null)
        {
            this.callback();
        }

        base.close();
    }
}
