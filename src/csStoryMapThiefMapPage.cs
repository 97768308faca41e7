/*
 * Runs the story map screen, which hosts two child pages: a main map page and a side story page.
 * Each page is built once from a prefab on first use. When one page finishes its hide animation,
 * the other is shown, so the two alternate. Both pages report unread-notice and gacha-bonus counts
 * back here, where they drive the two badges. Arrow, scroll and navigation buttons act on
 * whichever child page is active. On a first-time play no page is shown: the user state is fetched
 * and the game moves straight into the main story.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapThiefMapPage : csFullSCComponentBase
{

    [SerializeField]
    private GameObject _objContent;

    [SerializeField]
    private csStoryMapThiefArrowAnimation _arrowAnimation;

    [SerializeField]
    private UISprite _spriteNoticeCountBG;

    [SerializeField]
    private UILabel _labelNoticeCount;

    [SerializeField]
    private UISprite _spriteGachaCountBG;

    [SerializeField]
    private UILabel _labelGachaCount;

    private csStoryMapThiefMapMainPage _mainPage;

    private csStoryMapThiefSideStoryPage _sidePage;

    private bool _isShowSideStory = false;

    private int _gachaLoginCnt;
    private int _gachaStardustCnt;
    private int _gachaMissionCnt;

    protected override void Awake()
    {
        base.Awake();
        // Content stays hidden for a first-time player because Start sends them on to the story
        // instead of showing a page.
        if(GM.GameInfo.UserInfo.IsFirstTimePlay)
            _objContent.SetActive(false);
        else
            _objContent.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();
        // Warns with an OK popup when free storage is under 200 MB; the screen still loads
        // afterwards.
        if(Extras.GetFreeSpaceAtMB() < 200) {
            csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetLocalString("ER000015"));
        }

        if(GM.GameInfo.UserInfo.IsFirstTimePlay) {
            sendGetMapUserState();
        } else {
            // _isShowSideStory only has an effect here, so setData must be called before Start
            // runs.
            if(_isShowSideStory)
                evShowSidePage();
            else
                evShowMainPage();
        }
    }

    public void setData(bool isShowSideStory)
    {
        // Chooses which child page Start opens first; true opens the side story page instead of
        // the main map page.
        _isShowSideStory = isShowSideStory;
    }

    void Update()
    {
        // Arrow state is recomputed every frame because the list position can change through
        // dragging as well as through the buttons.
        updateArrowSprite();
    }

    void OnDestroy()
    {
        // ReferenceEquals tests for a real null rather than Unity's destroyed-object null, so
        // events are still detached from a child page whose object is already destroyed.
        if (!ReferenceEquals(_mainPage, null))
        {
            _mainPage.evFinishedHideAni -= evShowSidePage;
            _mainPage.evGetUnreadNoticeCount -= evGetNoticeCount;
            _mainPage.evGetGachaCount -= evGetGachaCount;
        }
        if (!ReferenceEquals(_sidePage, null))
        {
            _sidePage.evFinishedHideAni -= evShowMainPage;
            _sidePage.evGetUnreadNoticeCount -= evGetNoticeCount;
            _sidePage.evGetGachaCount -= evGetGachaCount;
        }
    }

    private void evShowMainPage()
    {
        // The main page is created only once and reused every time control returns to it from the
        // side page.
        if (ReferenceEquals(_mainPage, null))
        {
            // 스왑데이터 검사
            var swap = GM.CheckSwapData<csStoryMapThiefSwapData>();
            // Swap data left by the previous scene can pick the season to focus on; without it the
            // prefab gets a null season.
            string seasonNo = swap == null ? null : swap.FocusSeasonId;
            _mainPage = csStoryMapThiefMapMainPage.createInstanceFromPrefab(seasonNo);
            // When the main page finishes hiding, the side page opens with the neta id that the
            // main page supplies.
            _mainPage.evFinishedHideAniWithNetaId += evShowSidePageWithNeta;
            _mainPage.evGetUnreadNoticeCount += evGetNoticeCount;
            _mainPage.evGetGachaCount += evGetGachaCount;
            // The new page starts inactive; showAnimation is called right after, and the
            // activeSelf checks elsewhere decide which page the arrows and scroll buttons control.
            _mainPage.gameObject.SetActive(false);
        }

        _mainPage.showAnimation();
    }

    private void evShowSidePageWithNeta(string netaId)
    {
        if (ReferenceEquals(_sidePage, null))
        {
            _sidePage = csStoryMapThiefSideStoryPage.createInstanceFromPrefab();
            // When the side page finishes hiding, control returns to the main page, closing the
            // loop between the two.
            _sidePage.evFinishedHideAni += evShowMainPage;
            _sidePage.evGetUnreadNoticeCount += evGetNoticeCount;
            _sidePage.evGetGachaCount += evGetGachaCount;
            _sidePage.gameObject.SetActive(false);
        }

        _sidePage.showAnimationWithNetaId(netaId);
    }

    private void evShowSidePage()
    {
        // Opens the side page without a specific neta id.
        evShowSidePageWithNeta(null);
    }

    private void updateArrowSprite()
    {
        // The main page wins when both are active; if neither is active, the arrows keep their
        // last state.
        if (_mainPage != null && _mainPage.gameObject.activeSelf)
        {
            _arrowAnimation.LeftEnable = !_mainPage.isListHead();
            _arrowAnimation.RightEnable = !_mainPage.isListTail();
        }
        else if (_sidePage != null && _sidePage.gameObject.activeSelf)
        {
            _arrowAnimation.LeftEnable = !_sidePage.isListHead();
            _arrowAnimation.RightEnable = !_sidePage.isListTail();
        }
    }

    public void OnScrollRight()
    {
        if (_mainPage != null && _mainPage.gameObject.activeSelf)
        {
            _mainPage.scrollRight();
        }
        else if (_sidePage != null && _sidePage.gameObject.activeSelf)
        {
            _sidePage.scrollRight();
        }
    }

    public void OnScrollLeft()
    {
        if (_mainPage != null && _mainPage.gameObject.activeSelf)
        {
            _mainPage.scrollLeft();
        }
        else if (_sidePage != null && _sidePage.gameObject.activeSelf)
        {
            _sidePage.scrollLeft();
        }
    }

    public void OnSetting()
    {
        string title = csGameManager.GetString("OP000001");
        csThiefOptionPopup.GetPopupWithTitle(title);
    }

    public void OnCharaInfo()
    {
        // The information page is created inside the fade-out callback, after the fade completes.
        csMoveSceneAnimation.FadeOutAlpha(
            (anim) =>
            {
                // Without the main page (the side story shown first) the page opens without side statuses.
                csInformationPage.createInstanceFromPrefab(_mainPage != null ? _mainPage.SideStatusList : null);
                anim.Remove();
            }
        );
    }

    public void OnMoveShop()
    {
        // The swap data records STORY_MAP so the shop scene knows where to return.
        csSceneSwapData swap = new csSceneSwapData(csGameManager.SceneState.STORY_MAP, 0, 0);
        GM.MoveScene(csGameManager.SceneState.SHOP, swap);
    }

    public void OnMoveGacha()
    {
        int gachaKind = 0; // 기본 가차인 '0' 으로 확인될 때 까지 무조건 0으로 가게 하기
        // The bonus counts passed on are the raw values last reported by a child page; they stay
        // zero until evGetGachaCount has fired.
        csThiefGachaSwapData swap = new csThiefGachaSwapData(csGameManager.SceneState.STORY_MAP, (byte)gachaKind, 0, _gachaLoginCnt, _gachaStardustCnt, _gachaMissionCnt);
        GM.MoveScene(csGameManager.SceneState.GACHA, swap);
    }

    public void OnHelp()
    {
        csMoveSceneAnimation.FadeOutAlpha(
            (a) =>
            {
                csStoryMapMoneySwapData swap = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 0);
                GM.MoveScene(csGameManager.SceneState.HELP, swap);
            }
        );
    }

    public void OnETC()
    {
        csMoveSceneAnimation.FadeOutAlpha(
            (anim) =>
            {
                csOptionMainPage.createFromFrefab();
                anim.Remove(); //애니끝나고 다시 돌아온 페이지에서 애니 실행되는 문제
            }
        );
    }

    public void OnMoveBack()
    {
        GM.MoveSceneTop();
    }

    // 대화방 미확인 수
    private void evGetNoticeCount(int count)
    {
        // Values above 99 are shown as 99, so 150 displays "99"; a count of 0 or less hides both
        // the badge and the label.
        if (count > 99)
        {
            count = 99;
        }
        _spriteNoticeCountBG.gameObject.SetActive(count > 0);
        _labelNoticeCount.gameObject.SetActive(count > 0);
        _labelNoticeCount.text = count.ToString();
    }

    // 가차 보너스
    private void evGetGachaCount(int login, int stardust, int mission)
    {
        // The badge shows the clamped sum, while the three raw counts are kept for OnMoveGacha.
        // For example, 40 + 50 + 20 = 110 displays "99" but still stores 40, 50 and 20.
        int cnt = login + stardust + mission;
        if (cnt > 99)
        {
            cnt = 99;
        }

        _gachaLoginCnt = login;
        _gachaStardustCnt = stardust;
        _gachaMissionCnt = mission;

        _spriteGachaCountBG.gameObject.SetActive(cnt > 0);
        _labelGachaCount.gameObject.SetActive(cnt > 0);
        _labelGachaCount.text = cnt.ToString();
    }

    private void sendGetMapUserState()
    {
        string[] op =
        {
        };

        // Sends no parameters; the response comes back through receiveData as MyGetMapUserState.
        C.GM().NetMgr.SendPacket(op, csNetManager.Url_Type.MyGetMapUserState, gameObject, receiveData);
    }

    public bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        // An empty response returns false. Every other response returns true, even when the result
        // check fails.
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.MyGetMapUserState:
                    // The parsed user status fills GM.GameInfo.CurrentStoryInfo, which is read
                    // just below.
                    csGameManager.jsoParsingUserStatus(jso);

                    string sceneNumber = GM.GameInfo.CurrentStoryInfo.SceMasterId;

                    // Only an id exactly as long as the 14-character template is accepted. Its
                    // first 8 characters become the scenario number, so "01_02_03_04_05" gives
                    // "01_02_03".
                    if (!string.IsNullOrEmpty(sceneNumber) && sceneNumber.Length == "00_00_00_00_00".Length) {
                        string scenarioNumber = sceneNumber.Substring(0, "00_00_00".Length);
                        int ticketCost = GM.GameInfo.CurrentStoryInfo.NeedHPTicket;
                        GameHandlerThief.moveMainStory(csGameManager.SceneState.STORY_MAP, scenarioNumber, ticketCost);
                    } else {
                        csPopup.showPopup(
                            ePOPUP_TYPE.OK,
                            "ERROR",
                            "Not found user status data"
                        );
                    }
                    break;
            }
        }
        return true;
    }
}
