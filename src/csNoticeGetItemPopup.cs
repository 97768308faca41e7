/*
 * Confirmation popup for a notice that carries an item: Show loads the prefab, fills the title and
 * description labels and places its panel one depth above the current foreground. Yes runs the
 * stored OnComplete callback and then closes the popup. No only closes it.
 */
using UnityEngine;
using System;

public class csNoticeGetItemPopup : csPopupComponentBase 
{
    [Header("Label")]
    public UILabel TitleLabel;
    public UILabel DescLabel;

    public static csNoticeGetItemPopup Show(string title, string content, Action confirmCallback)
    {
        csNoticeGetItemPopup popup = csAssistFunc.LoadTargetProjectPrefab<csNoticeGetItemPopup>(C.MAINROOT(), "Notice", "NoticeGetItemPopup");
        popup.OnComplete = confirmCallback;
        popup.TitleLabel.text = title;
        popup.DescLabel.text = content;
        int depth = csAssistFunc.getForegroundDepth();
        popup.GetComponent<UIPanel>().depth = ++depth;
        return popup;
    }

    public Action OnComplete; 

    public void OnPressedNoButton()
    {
        OnBack();
    }

    public void OnPressedYesButton()
    {
        // Callback runs before OnBack, so it executes while the popup still exists.
        if(OnComplete != null)
            OnComplete();

        OnBack();
    }
}
