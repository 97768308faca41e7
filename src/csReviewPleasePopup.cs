/*
 * Shows a popup asking the player to review the app and reports which of three buttons was chosen.
 * show loads the prefab, parents it under MAINROOT, stores the mission ids and the two callbacks,
 * and places its panel above the foreground. Each button sends an analytics code and an Adjust tap
 * event before closing through OnBack.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;

// レビュー完了用画面
// (レビューをお願いいたします感のある画面)
// 次回からは表示しません　など
// にそのお願い画面として使う
public class csReviewPleasePopup : csPopupComponentBase {
    private string _missionIdx;

    public delegate void FinishedAction();
    private FinishedAction evDoAction_;
    private FinishedAction evDontShow_;

    private event FinishedAction _evDoAction
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evDoAction_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evDoAction_ -= value;
        }
    }

    private event FinishedAction _evDontShow
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add
        {
            evDontShow_ += value;
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove
        {
            evDontShow_ -= value;
        }
    }

    public static csReviewPleasePopup show(
        string missionIds,
        FinishedAction evDoAction,
        FinishedAction evDontShow
    ) {
        csReviewPleasePopup script = csAssistFunc.LoadProjectPrefab<csReviewPleasePopup>("Common", "ReviewPleasePopup");
        script.transform.parent = C.MAINROOT().transform;
        script.transform.localScale = new Vector3(1f, 1f, 1f);

        if (script != null) {
            script._missionIdx = missionIds;
            // The given callbacks replace the stored delegates directly instead of being added to
            // them.
            script.evDoAction_ = evDoAction;
            script.evDontShow_ = evDontShow;

            UIPanel panel = script.GetComponent<UIPanel>();
            panel.depth = csPopup.getForegroundDepth() + 1;
        }

        return script;
    }

    protected override void Awake() {
        base.Awake();
    }

    #region for iTween or other scripts
    /// <summary>
    /// Forwards to OnBack from csPopupComponentBase.
    /// </summary>
    private void closePopup() {
        OnBack();
    }
    #endregion // ** for iTween or other scripts

    #region Button Action
    /// <summary>
    /// Opens the review URL and closes the popup before calling evDoAction, so the callback runs
    /// after OnBack.
    /// </summary>
    public void OnReview() {
        GM.sendMyAnalyticsLog("RP_REVI");

        csAdjustManager adManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if(adManager != null) { adManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.yes, "RP_REVI"); }

        var url = C.GM().StrMgr.KeyItems.getReviewUrl();
        Application.OpenURL(url);

        closePopup();
        if(evDoAction_ != null) { evDoAction_(); }
    }

    /// <summary>
    /// Closing this way calls neither callback.
    /// </summary>
    public void OnNoReview() {
        GM.sendMyAnalyticsLog("RP_CLOS");

        csAdjustManager adManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if(adManager != null) { adManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.no, "RP_CLOS"); }

        closePopup();
    }

    /// <summary>
    /// evDontShow runs before the popup closes, which is the reverse of the order in OnReview.
    /// </summary>
    public void OnDontShow() {
        GM.sendMyAnalyticsLog("RP_DONT");

        csAdjustManager adManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if(adManager != null) { adManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.close, "RP_DONT"); }

        if(evDontShow_ != null) { evDontShow_(); }
        closePopup();
    }
    #endregion // ** Button Action
}
