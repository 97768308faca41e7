/*
 * Drives a horizontal cover flow of story stage cards and the menu around it. CreateCoverFlowList
 * builds one card per stage, or a single merged card for last-season stages, adds the cards to the
 * grid and snaps to a focus stage. Each frame, Update gives every card a position status from its
 * index distance to the centered card. A coroutine started in OnEnable refreshes the chapter label
 * and the arrows every 0.15 seconds. The remaining methods set menu badge counts or leave for the
 * gacha, shop, help or options screens, or fire a side-story callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class csStoryMapThiefViaCoverFlowController : MonoBehaviour {

    public GameObject viaCoverFlowItemPrefab;
    public UIScrollView _scrollView;
    public csCenterOnChildScale _centerOnChildScale;
    public csStoryMapThiefArrowAnimation _arrowAnimation;
    public UILabel _labelChapterNumber;
    public csStoryMapThiefMenuBadge _badgeSideStory;
    public csStoryMapThiefMenuBadge _badgeGacha;
    public csStoryMapThiefMenuBadge _badgeHelp;
    public csStoryMapThiefViaCoverFlowSidePickupList _sidePickupList;
    public csStoryMapThiefViaCoverFlowTutorialSide _tutorialSide;
    public csStoryMapThiefViaCoverFlowTutorialGacha _tutorialGacha;
    public System.Action OnPressedAnotherStoryCallbackMethod;

    /// <summary>
    /// Filled only by CreateCoverFlowList, which gives each card an index equal to its position in
    /// this list, so OnPrevItem, OnNextItem and SetArrowSprite can index the list directly.
    /// </summary>
    private List<csStoryMapThiefViaCoverFlowItem> _itemList = new List<csStoryMapThiefViaCoverFlowItem>();
    /// <summary>
    /// Kept only so OnMoveGacha and OnMoveGachaMission can forward them in the gacha swap data.
    /// </summary>
    private int _gachaLoginCount = 0;
    private int _gachaStardustCount = 0;
    private int _gachaMissionCount = 0;

    void OnEnable() {
        StartCoroutine(centerStatusUpdate());
    }

	// Update is called once per frame
	void Update () {
        // Skips the work until cards exist and the centering component has settled on an object.
        if (0 < _itemList.Count && _centerOnChildScale.centeredObject != null) {
            csStoryMapThiefViaCoverFlowItem center = _centerOnChildScale.centeredObject.GetComponent<csStoryMapThiefViaCoverFlowItem>();
            foreach (csStoryMapThiefViaCoverFlowItem item in _itemList) {
                csStoryMapThiefViaCoverFlowItem.PositionStatusTypes positionStatus = csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Other;
                // Example with the center card at index 5: card 5 is Center, cards 4 and 6 are
                // Both, cards 3 and 7 are Both2, and every other card stays Other.
                if( item.index == center.index) {
                    positionStatus = csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Center;
                } else if (Mathf.Abs(center.index - item.index) <= 1f) {
                    positionStatus = csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Both;
                } else if (Mathf.Abs(center.index - item.index) <= 2f) {
                    positionStatus = csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Both2;
                }
                item.SetPositionStatus(positionStatus);
                // Cards disable themselves after resetting to Other, so a card coming back into
                // range must be re-enabled here or its Update would never load the thumbnail
                // again.
                if (positionStatus != csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Other) {
                    item.enabled = true;
                }
            }
        }
	}

    IEnumerator centerStatusUpdate() {
        for (; ; ) {
            // Polled on a fixed interval rather than every frame, because the label and arrows
            // only change when the centered card changes.
            if (0 < _itemList.Count && _centerOnChildScale.centeredObject != null) {
                csStoryMapThiefViaCoverFlowItem center = _itemList.Find((x) => x.gameObject == _centerOnChildScale.centeredObject);
                string seasonTitle = StoryInfo.convertThiefSeasonStage(center.StageData.StageSubTitle, center.StageData.SceMasterId);
                _labelChapterNumber.text = seasonTitle;
                SetArrowSprite();
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    private void SetArrowSprite() {
        csStoryMapThiefViaCoverFlowItem center = _itemList.Find((x) => x.gameObject == _centerOnChildScale.centeredObject);
        // Example with 3 cards: centering index 0 hides the left arrow, and centering index 2
        // hides the right arrow, since 2 is not less than 3 - 1.
        _arrowAnimation.LeftEnable = 0 < center.index;
        _arrowAnimation.RightEnable = center.index < _itemList.Count - 1;
    }

    public void setSideStoryCount( int count ) {
        // Limits the badge to 0..99, so 150 shows as 99 and -3 shows as 0.
        count = Mathf.Clamp(count, 0, 99);
        _badgeSideStory.setCount(count);
    }

    public void setNoticeCount(int count) {
        count = Mathf.Clamp(count, 0, 99);
        _badgeSideStory.setCount(count);
    }

    public void setGachaCount(int login, int stardust, int mission) {
        // Negative inputs become 0; all three values are stored for the gacha scene, but only the
        // stardust count feeds the badge.
        _gachaLoginCount = Mathf.Clamp(login, 0, int.MaxValue);
        _gachaStardustCount = Mathf.Clamp(stardust, 0, int.MaxValue);
        _gachaMissionCount = Mathf.Clamp(mission, 0, int.MaxValue);
        int totalCount = Mathf.Clamp(_gachaStardustCount, 0, 99);
        _badgeGacha.setCount(totalCount);
    }

    public void CreateCoverFlowList( List<ThiefSeasonData> seasonList, Dictionary<string, List<ThiefSideMasterData>> seasonSideStatusDic, string focusStageId) {
        // Expects a child named "Grid" under the scroll view; cards are parented there.
        UIGrid grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
        int index = 0;
        csStoryMapThiefViaCoverFlowItem item = null;
        string nowId = null;
        foreach (ThiefSeasonData season in seasonList) {
            // フラグが立っているもののみ1枚にまとめる -------
            if (season.IsLastSeason) {
                foreach (ThiefStageData stageData in season.StageList) {
                    // The item variable persists across seasons, so every last-season stage, even
                    // across several flagged seasons, goes into one card: the first stage creates
                    // it and the later stages are appended.
                    if (item == null) {
                        GameObject childObject = (GameObject)GameObject.Instantiate(viaCoverFlowItemPrefab);
                        // Names are zero-padded to four digits, e.g. index 7 gives
                        // ViaCoverFlowItem0007.
                        childObject.name = "ViaCoverFlowItem" + index.ToString("0000");
                        item = childObject.GetComponent<csStoryMapThiefViaCoverFlowItem>();
                        item.index = index;
                        item.SetStageDatas(stageData, season.IsPublic );
                        grid.AddChild(childObject.transform);
                        _itemList.Add(item);
                        childObject.transform.localScale = Vector3.one;
                        index++;
                        nowId = stageData.StageId;
                    } else {
                        item.addStageData(stageData);
                        // A focus on a stage merged into the card is redirected to the card's
                        // first stage id, the only id the lookup after the loop can match.
                        if (!string.IsNullOrEmpty(focusStageId) && focusStageId.Equals(stageData.StageId)) {
                            focusStageId = nowId;
                        }
                    }
                }
                // Skips the per-stage loop, which would otherwise create a second card for each
                // merged stage.
                continue;
            }
            // --------
            foreach (ThiefStageData stageData in season.StageList) {
                GameObject childObject = (GameObject)GameObject.Instantiate(viaCoverFlowItemPrefab);
                childObject.name = "ViaCoverFlowItem" + index.ToString("0000");
                csStoryMapThiefViaCoverFlowItem childItem = childObject.GetComponent<csStoryMapThiefViaCoverFlowItem>();
                childItem.index = index;
                childItem.SetStageData(stageData, season.IsPublic );
                grid.AddChild(childObject.transform);
                _itemList.Add(childItem);
                childObject.transform.localScale = Vector3.one;
                index++;
            }
        }
        UICenterOnChild centerOnChild = grid.GetComponent<UICenterOnChild>();
        // A null or unmatched focus id leaves centeredItem null, so no snap happens.
        csStoryMapThiefViaCoverFlowItem centeredItem = _itemList.Find((x) => x.StageData.StageId.Equals(focusStageId) );
        if( centeredItem != null) {
            centerOnChild.springStrength = 9999f; // 最初にスナップさせたいので.
            // Assigning null removes every onFinished handler, including this one, so the reset to
            // the normal spring strength runs only after the first snap.
            centerOnChild.onFinished += () => {
                centerOnChild.springStrength = 8f; // デフォルトの設定.
                centerOnChild.onFinished = null;
            };
            centerOnChild.CenterOn(centeredItem.transform);
            // Marks the card as centered at once, so it shows as the center card before Update
            // ranks the cards.
            centeredItem.SetPositionStatus(csStoryMapThiefViaCoverFlowItem.PositionStatusTypes.Center);
        }
        csCenterOnChildScale cocs = grid.GetComponent<csCenterOnChildScale>();
        // Called after all cards are added so the scaling component works on the new children.
        cocs.Retarget();
    }

    public void CreatePickupSideList( List<ThiefSideMasterData> sidePickupStatusList, bool isHaveNewSideStory) {
        bool ret = _sidePickupList.setData(sidePickupStatusList, isHaveNewSideStory);
        // The side tutorial opens only when setData reports true, neither the gacha tutorial nor
        // the login popup is open, and the tutorial's save key is absent from PlayerPrefs.
        if( ret && 
            !_tutorialGacha.IsActive &&
            !csThiefStarLoginPopop.IsActive &&
            !PlayerPrefs.HasKey(_tutorialSide.KeySave)) {
            _tutorialSide.Show();
        }
    }

    public void OnPrevItem() {
        csStoryMapThiefViaCoverFlowItem center = _centerOnChildScale.centeredObject.GetComponent<csStoryMapThiefViaCoverFlowItem>();
        // Moves only when a previous card exists; index 0 stays put.
        if (center != null && 0 <= center.index - 1) {
            UICenterOnChild centerOnChild = _centerOnChildScale.GetComponent<UICenterOnChild>();
            centerOnChild.CenterOn(_itemList[center.index - 1].transform);
        }
    }

    public void OnNextItem() {
        csStoryMapThiefViaCoverFlowItem center = _centerOnChildScale.centeredObject.GetComponent<csStoryMapThiefViaCoverFlowItem>();
        // Moves only when a following card exists.
        if (center != null && center.index + 1 < _itemList.Count) {
            UICenterOnChild centerOnChild = _centerOnChildScale.GetComponent<UICenterOnChild>();
            centerOnChild.CenterOn(_itemList[center.index + 1].transform);
        }
    }

    public void OnMoveSideStoryList() {
        _tutorialSide.Hide();
        // The callback is optional; with none assigned, pressing only hides the tutorial.
        if( null != OnPressedAnotherStoryCallbackMethod) {
            OnPressedAnotherStoryCallbackMethod();
        }
    }

    public void OnMoveGacha() {
        _tutorialGacha.Hide();
        int gachamode = 0;
        // Mode 0 here and sub-mode 1 in OnMoveGachaMission are the only difference between the two
        // gacha entry points; both pass the stored counts.
        csThiefGachaSwapData data = new csThiefGachaSwapData(csGameManager.SceneState.STORY_MAP, (byte)gachamode, (byte)17, _gachaLoginCount,_gachaStardustCount,_gachaMissionCount);
        C.GM().MoveScene(csGameManager.SceneState.GACHA, data);
    }

    public void OnMoveGachaMission() {
        _tutorialGacha.Hide();
        byte gachasubmode = 1;
        csThiefGachaSwapData data = new csThiefGachaSwapData(csGameManager.SceneState.STORY_MAP, gachasubmode, (byte)17, _gachaLoginCount,_gachaStardustCount,_gachaMissionCount);
        C.GM().MoveScene(csGameManager.SceneState.GACHA, data);
    }

    public void OnMoveShop() {
        csSceneSwapData data = new csSceneSwapData(csGameManager.SceneState.STORY_MAP, (byte)0, (byte)17);
        C.GM().MoveScene(csGameManager.SceneState.SHOP, data);
    }

    public void OnSetting() {
        string titleOption = csGameManager.GetString("OP000001");
        csThiefOptionPopup.GetPopupWithTitle(titleOption);
    }

    public void OnHelp() {
        // The help scene change is deferred until the fade-out finishes.
        csMoveSceneAnimation.FadeOutAlpha((csMoveSceneAnimation a) => {
            csStoryMapMoneySwapData data = new csStoryMapMoneySwapData(csGameManager.SceneState.STORY_MAP, 0, 17);
            C.GM().MoveScene(csGameManager.SceneState.HELP, data);
        });
    }
}
