/*
 * Shows a sale notice popup above the current foreground and runs the callback given to Show once,
 * when the popup closes, before the base close logic.
 */
using System;

using UnityEngine;

public class csStorySaleFilePopup : csPopupComponentBase
{
    private System.Action callback;

    public static csStorySaleFilePopup Show(System.Action callback)
    {
        csStorySaleFilePopup popup = csAssistFunc.LoadTargetProjectPrefab<csStorySaleFilePopup>(C.MAINROOT(), "StoryMapDetail", "SaleFilePopup");
        popup.callback = callback;

        int depth = csAssistFunc.getForegroundDepth();
        popup.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }

    protected override void close()
    {
        if (this.callback != null)
        {
            this.callback();
        }

        base.close();
    }
}
