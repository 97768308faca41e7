/*
 * Shows a full-screen introduction for a stage. showPopup loads the stage's introduction entries,
 * creates the popup above the current foreground and stacks its four panels in ascending depth.
 * Init then builds one item per entry and sets the title, cost and side story type texts. The
 * panel fades in over about a third of a second, and OnClose and OnOK are ignored while any fade
 * runs. Closing fades out, raises evIntroductionCancel and calls OnBack; OK only raises
 * evIntroductionRead and leaves the popup open. moveSideStory plays the Animation and waits for
 * evChangeAnimationFinished before showing the loading page and calling
 * GameHandlerThief.moveSideStory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryIntroductionPopup : csFullSCComponentBase
{

    public delegate void Introduction(csStoryIntroductionPopup popup);
    public event Introduction evIntroductionCancel;
    public event Introduction evIntroductionRead;

    [SerializeField]
    UIScrollView _scrollView;
    [SerializeField]
    csUIGrid _grid;
    [SerializeField]
    UIPanel _panelShowUI;
    [SerializeField]
    UIPanel _panelHeader;
    [SerializeField]
    UITexture _textureHeaderBG;
    [SerializeField]
    UILabel _labelTitle;
    [SerializeField]
    UILabel _labelHeaderNeedCoin;
    [SerializeField]
    UILabel _labelButtonOK;
    [SerializeField]
    UILabel _labelButtonOKWithoutStar;
    [SerializeField]
    UILabel _labelSideStoryType;
    [SerializeField]
    UISprite _labelStarSprite;

    private Animation _anim;

    /// <summary>
    /// True from Awake until the fade-in ends, and again from the start of the fade-out. OnClose
    /// and OnOK return early while it is set.
    /// </summary>
    private bool _isShowAnimationNow;
    /// <summary>
    /// Set only by evChangeAnimationFinished; delayanimation waits until it becomes true.
    /// </summary>
    private bool _isChangeAnimationFinished;
    

    public static csStoryIntroductionPopup showPopup(string stageId, bool isUnread, int needCoin, ThiefStageData.SideTypes sideType, string title)
    {
        csStoryIntroductionPopup ret = null;
        List<csStoryIntroductionInfo> list = IntroductionList(stageId);
        // A null list creates no popup and returns null. An empty list still creates a popup, just
        // with no items.
        if (list != null)
        {
            ret = csAssistFunc.LoadTargetProjectPrefab<csStoryIntroductionPopup>(C.MAINROOT(), "Common", "StoryIntroductionPopup");
            // Each panel takes the next depth above the foreground in the order root, scroll view,
            // header, show UI; for example, a foreground of 10 gives 11, 12, 13 and 14.
            int depth = csAssistFunc.getForegroundDepth();
            ret.gameObject.GetComponent<UIPanel>().depth = ++depth;
            ret._scrollView.panel.depth = ++depth;
            ret._panelHeader.depth = ++depth;
            ret._panelShowUI.depth = ++depth;
            ret.transform.localScale = new Vector3(1f, 1f, 1f);
            ret.Init(isUnread, needCoin, list, sideType, title);
        }
        return ret;
    }

    private static List<csStoryIntroductionInfo> IntroductionList(string sceMasterId)
    {
        List<csStoryIntroductionInfo> infoList = C.GM().StrMgr.StoryIntroduction.getListWithSceMasterId(sceMasterId);

        return infoList;
    }

    protected override void Awake()
    {
        base.Awake();

        _isShowAnimationNow = true;

        UIPanel panel = base.gameObject.GetComponent<UIPanel>();
        // Hidden from Awake so the popup is invisible before the fade-in begins.
        panel.alpha = 0f;

        _anim = gameObject.GetComponent<Animation>();
    }

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartProc());
    }

    private IEnumerator StartProc()
    {
        // After one frame, alpha rises at 3 per second, so the fade takes about a third of a
        // second. At 60 fps, for example, each step adds 0.05 and the fade ends after 20 frames.
        yield return null;

        UIPanel panel = base.gameObject.GetComponent<UIPanel>();
        panel.alpha = 0f;

        float progress = 0f;
        while (progress < 1f)
        {
            progress += 3f * Time.deltaTime;
            panel.alpha = progress;
            yield return null;
        }
        // The loop's last step can pass 1, so the end value is set exactly.
        panel.alpha = 1f;

        _isShowAnimationNow = false;
    }


    void Init(bool isUnread, int needCoin, List<csStoryIntroductionInfo> introductionList, ThiefStageData.SideTypes sideType, string title)
    {
        int count = 0;
        foreach (csStoryIntroductionInfo info in introductionList)
        {
            // A null item here, from an entry with both or neither character set, is skipped.
            csStoryIntroductionItem item = csStoryIntroductionItem.createInstanceFromPrefab(info);
            if (item == null)
            {
                continue;
            }
            // Names are zero-padded to four digits, for example StoryIntroductionItem0003. count
            // advances only for created items, so skipped entries leave no gap in the numbering.
            item.name = "StoryIntroductionItem" + count.ToString("0000");
            _grid.AddChild(item.transform);
            ++count;
        }
        // Reposition lays out the newly added children, and then the scroll view is reset to its
        // start position.
        _grid.Reposition();
        _scrollView.ResetPosition();

        _labelTitle.text = title;
        _labelStarSprite.gameObject.SetActive(isUnread);
        _labelButtonOK.gameObject.SetActive(isUnread);
        _labelButtonOKWithoutStar.gameObject.SetActive(!isUnread);

        // needCoin is divided by 100 with integer division for both the button and the header; for
        // example, 250 shows 2.
        if (isUnread)
        {
            _labelButtonOK.text = csGameManager.GetString("CM000135").Replace("@d", (needCoin / 100).ToString());
        }
        else
        {
            _labelButtonOKWithoutStar.text = csGameManager.GetString("CM000136");
        }

        {
            int need = needCoin / 100;
            _labelHeaderNeedCoin.text = "x" + need.ToString();
        }

        // サイドストーリーの種類
        string strKey = null;
        ThiefStageData.SideTypes type = sideType;
        switch (type)
        {
            case ThiefStageData.SideTypes.Line:
                strKey = "ST000055";
                break;
            case ThiefStageData.SideTypes.Monolog:
                strKey = "ST000056";
                break;
            case ThiefStageData.SideTypes.Story:
                strKey = "ST000057";
                break;
            case ThiefStageData.SideTypes.LineMonolog:
                strKey = "ST000058";
                break;
            case ThiefStageData.SideTypes.LineStory:
                strKey = "ST000059";
                break;
            case ThiefStageData.SideTypes.MonologStory:
                strKey = "ST000060";
                break;
            case ThiefStageData.SideTypes.LineMonologStory:
                strKey = "ST000061";
                break;
        }
        _labelSideStoryType.text = csGameManager.GetString(strKey);
    }

    void OnDestroy()
    {
        // Clears both events so the destroyed popup keeps no references to its subscribers.
        evIntroductionCancel = null;
        evIntroductionRead = null;
    }

    public void OnClose()
    {
        if (_isShowAnimationNow)
        {
            return;
        }

        StartCoroutine(closeAnimation());
    }

    public void OnOK()
    {
        if (_isShowAnimationNow)
        {
            return;
        }

        // OK does not close the popup; any closing is left to the subscriber.
        if (evIntroductionRead != null)
        {
            evIntroductionRead(this);
        }
    }

    public void moveSideStory(string stageId, int needCoin)
    {
        StartCoroutine(delayanimation(stageId, needCoin));
    }

    public void evChangeAnimationFinished()
    {
        _isChangeAnimationFinished = true;
    }

    private IEnumerator closeAnimation()
    {
        // Set first so OnClose and OnOK are ignored during the fade-out, which also stops a second
        // close from starting.
        _isShowAnimationNow = true;

        UIPanel panel = base.gameObject.GetComponent<UIPanel>();
        panel.alpha = 1f;

        float progress = 1f;
        while (progress > 0f)
        {
            progress -= 3f * Time.deltaTime;
            panel.alpha = progress;
            yield return null;
        }
        panel.alpha = 0f;

        // 閉じるアニメーション終了
        if (evIntroductionCancel != null)
        {
            evIntroductionCancel(this);
        }

        // The cancel event runs before OnBack, while the popup still exists.
        OnBack();
    }

    private IEnumerator delayanimation(string stageId, int needCoin)
    {
        _anim.Play();

        // Polls each frame until evChangeAnimationFinished sets the flag; nothing else ends this
        // wait.
        while (!_isChangeAnimationFinished)
        {
            yield return null;
        }

        csLoadStoryThiefTitleLoadingPage.show(_labelTitle.text);
        // isStoryMap is true only when no csAnotherStoryPage exists in the scene.
        bool isStoryMap = (GameObject.FindObjectOfType<csAnotherStoryPage>() == null);
        GameHandlerThief.moveSideStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin, isStoryMap);
    }
}
