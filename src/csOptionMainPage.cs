/*
 * Options menu page whose buttons open other screens and popups. Each handler except OnClose
 * ignores taps while csThiefCloseButton is animating. Screen changes run inside a fade: the new
 * screen is created while faded out, then the fade-in starts and the fade animation object is
 * removed. Popups such as device move, serial code and review sharing open directly without a
 * fade.
 */
using UnityEngine;
using DG.Tweening;

public class csOptionMainPage : csFullSCComponentBase
{
    [SerializeField]
    private GameObject _prefabQAndA;

    [SerializeField]
    private UIScrollView _scroll;

    /// <summary>
    /// The page panel sits one depth above the foreground and the scroll view one above that.
    /// Example: foreground 5 gives page 6 and scroll 7, so the scroll contents draw over the page.
    /// </summary>
    public static csOptionMainPage createFromFrefab()
    {
        csOptionMainPage popup = csAssistFunc.LoadTargetProjectPrefab<csOptionMainPage>(C.MAINROOT(), "Common", "OptionMainPage");

        int depth = csAssistFunc.getForegroundDepth();

        popup.GetComponent<UIPanel>().depth = ++depth;

        if (popup._scroll != null)
            popup._scroll.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }



    protected override void Start()
    {
        base.Start();

        // Fades in because screens reached from here are opened from a faded-out state.
        csMoveSceneAnimation.FadeInAlpha(null);
    }

    /// <summary>
    /// Has no animation guard and leaves through the game manager's previous-scene move.
    /// </summary>
    public void OnClose()
    {
        GM.MovePrevScene();
    }
    
    public void OnNoticeList()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            csNoticeList.createInstanceFromPrefab();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }
    public void OnBeginner()
    {
    }
    
    public void OnInviteFriend()
    {
    }
    public void OnAddDownload()
    {
    }
    public void OnMoveDevice()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveDeviceTop.showPopup();
    }
    public void OnSerialiCode()
    {
        if(csThiefCloseButton.IsAnimating)
            return;

        csSerialcodePopup.showPopup(string.Empty);
    }

    public void OnWriteReview()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        // The share popup is opened for a review with sharing disabled.
        bool isDisableShare = true;
        csSharePopup popup = csSharePopup.showPopup(string.Empty, LocalNotification.Type.ShareReview, isDisableShare);
    }


    public void OnTopPage()
    {
        if(csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            GM.MoveSceneTop();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    public void OnRestore()
    {
    }

    public void OnInquiry()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            csWebInquiry.createInstanceFromPrefab();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    /// <summary>
    /// The Q&amp;A prefab is instantiated directly under the main root with unit scale and world
    /// position zero, instead of through a factory method.
    /// </summary>
    public void OnQAndA()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            GameObject qAndAObj = Instantiate(_prefabQAndA);
            qAndAObj.transform.parent = C.MAINROOT().transform;
            qAndAObj.transform.localScale = new Vector3(1f, 1f, 1f);
            qAndAObj.transform.position = Vector3.zero;
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    /// <summary>
    /// Terms, OnTokusho and OnPrivacy each follow the same fade pattern around a single csWebView
    /// call.
    /// </summary>
    public void OnTerms()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            csWebView.ShowTerms();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    public void OnTokusho()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            csWebView.ShowTokusho();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }

    public void OnPrivacy()
    {
        if (csThiefCloseButton.IsAnimating)
            return;

        csMoveSceneAnimation.FadeOutAlpha(delegate (csMoveSceneAnimation anim)
        {
            csWebView.ShowPrivacy();
            csMoveSceneAnimation.FadeInAlpha(null);

            if (anim != null)
                anim.Remove();
        });
    }
}
