/*
 * Shows a popup whose message gives the reward count for the given mission IDs, and sends each
 * button press to an analytics log and a tap event. Each of the three share buttons also starts a
 * share request with evResponse as its callback, so the popup closes only when that request
 * reports back, and the caller's do-action callback runs only on success. Cancel goes through
 * evResponse(false), which closes without that callback. The don't-show button closes and then
 * runs the caller's don't-show callback.
 */
using System;
using UnityEngine;

public class csShareSnsPopup : csPopupComponentBase
{
    [SerializeField]
    UILabel _labelMessage;
    /// <summary>
    /// Mission ID string that show stores and that Start passes to getRewardCnt to get the count
    /// shown in the message.
    /// </summary>
    string _missionIdx = string.Empty;
    public delegate void FinishedAction();
    /// <summary>
    /// Holds the caller's delegate from show; evResponse runs it only when a share reports success.
    /// </summary>
    private event FinishedAction _evDoAction;
    private event FinishedAction _evDontShow;

    public static csShareSnsPopup show(string missionIds, FinishedAction evDoAction, FinishedAction evDontShow)
    {
        csShareSnsPopup popup = csAssistFunc.LoadProjectPrefab<csShareSnsPopup>("Common", "ShareSnsPopup");
        popup.transform.parent = C.MAINROOT().transform;
        popup.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        if (popup != null)
        {
            popup._missionIdx = missionIds;
            popup._evDoAction = evDoAction;
            popup._evDontShow = evDontShow;

            UIPanel panel = popup.GetComponent<UIPanel>();
            // One above the current foreground depth, so this popup draws over the popup showing
            // now.
            panel.depth = csPopup.getForegroundDepth() + 1;
        }

        return popup;
    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        int rewardsSum = GM.StrMgr.GachaMission.getRewardCnt(_missionIdx);
        // The "@d" placeholder in the localized string is replaced by the sum; for example, a
        // count of 3 puts 3 in its place.
        string strMessage = csGameManager.GetString("CM000123").Replace("@d", rewardsSum.ToString());
        _labelMessage.text = strMessage;
    }

    public void OnTwitter()
    {
        GM.sendMyAnalyticsLog("SP_TWIT");
        csAdjustManager adjustManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustManager != null)
        {
            adjustManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.yes, "SP_TWIT");
        }

        // evResponse is handed to the share manager, so closing waits for the share result and
        // does not happen in this handler.
        csShareSNSManager mgr = csShareSNSManager.createManager(evResponse);
        string tweetText = C.GM().StrMgr.KeyItems.getString("share_twitter_text");
        mgr.sendTwitter(tweetText);
    }

    public void OnFacebook()
    {
        GM.sendMyAnalyticsLog("SP_FACE");
        csAdjustManager adjustManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustManager != null)
        {
            adjustManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.yes, "SP_FACE");
        }

        csShareSNSManager mgr = csShareSNSManager.createManager(evResponse);
        string tweetText = C.GM().StrMgr.KeyItems.getString("share_facebook_text");
        string url       = C.GM().StrMgr.KeyItems.getString("share_facebook_url");
        mgr.sendFacebook(tweetText, url);
    }


    public void OnLine()
    {
        GM.sendMyAnalyticsLog("SP_LINE");
        csAdjustManager adjustManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustManager != null)
        {
            adjustManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.yes, "SP_LINE");
        }

        csShareSNSManager mgr = csShareSNSManager.createManager(evResponse);
        string tweetText = C.GM().StrMgr.KeyItems.getString("share_line_text");
        mgr.sendLine(tweetText);
    }

    public void OnCancel()
    {
        GM.sendMyAnalyticsLog("SP_CLOS");
        csAdjustManager adjustManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustManager != null)
        {
            adjustManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.no, "SP_CLOS");
        }

        // Takes the same path as a failed share: no do-action callback, only the close.
        evResponse(false);
    }

    public void OnDontShow()
    {
        GM.sendMyAnalyticsLog("SP_DONT");
        csAdjustManager adjustManager = SingletonMonoBehaviour<csAdjustManager>.ShareInstance<csAdjustManager>();
        if (adjustManager != null)
        {
            adjustManager.addEventAtButtonTap(this.GetType().ToString(), csAdjustManager.EventTapName.close, "SP_DONT");
        }
        
        // Closing is requested first, so the don't-show callback runs after OnBack has been called
        // for this popup.
        closePopup();

        if (_evDontShow != null)
            _evDontShow();
    }

    private void evResponse(bool isSuccess)
    {
        // Both must hold. A failed share or a null callback goes straight to closing.
        if (isSuccess && _evDoAction != null)
            _evDoAction();

        closePopup();
    }

    private void closePopup()
    {
        OnBack();
    }
}
