/*
 * A popup asking whether to play a money-story stage from its start point or to continue from the
 * saved position. Start labels the start button with the stage number and shows the continue
 * button only when the saved position is this stage, choosing its text from the saved status. Both
 * buttons go through moveStoryReadyScene, which tries to pay the scene's HP cost. On success it
 * saves new start data when a scene was given, then plays a transition into the story-ready scene.
 * On failure it first offers an HP-zero tutorial, then an HP charge popup whose options retry the
 * same move.
 */
using UnityEngine;
using DG.Tweening;
using System;

/// <summary>
/// 4.2.6.1 StoryMapMoneySelectStartPointPopup - 머니 사용 시시작 지점 이동 여부 출력해주는 팝업
/// </summary>
public class csStoryMapMoneySelectStartPointPopup : csPopupComponentBase
{
    /// <summary>
    /// Raised by OnCancel, which both button handlers also call, so subscribers hear about every
    /// close made through these handlers.
    /// </summary>
    public delegate void BtnCancel();
    public event BtnCancel evBtnCancel;

    static private GameHandler.Proc _dobonTicketProc;
    static private csHpChargePopupBase.FinishedProc _closePopupProc;
    /// <summary>
    /// Kept so the share callback can close the charge popup before retrying the move.
    /// </summary>
    private csHpChargePopupBase _chargePopup;

    #region SerializeField UI Components
    [SerializeField] private UIGrid _grid;
    [SerializeField] private GameObject _objectButtonStart;
    [SerializeField] private GameObject _objectButtonContinue;
    [SerializeField] private UILabel _labelButtonStart;
    [SerializeField] private UILabel _labelButtonContinue;
    #endregion

    private MoneyStageData _stageData;
    public MoneyStageData StageData { get { return _stageData; } }

    /// <summary>
    /// 4.2.6.1.3 StoryMapMoneySelectStartPointPopup - 팝업 생성
    /// </summary>
    static public csStoryMapMoneySelectStartPointPopup createInstanceFromPrefab(MoneyStageData stageData)
    {
        // Init runs right after the prefab is loaded, so _stageData is set before Start reads it.
        csStoryMapMoneySelectStartPointPopup item = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneySelectStartPointPopup>(C.MAINROOT(), "StoryMap", "MoneyStoryMapSelectStartPointPopup");
        item.Init(stageData);
        return item;
    }

    /// <summary>
    /// 4.2.6.1.3.1 StoryMapMoneySelectStartPointPopup - 초기화
    /// </summary>
    private void Init(MoneyStageData stageData)
    {
        _stageData = stageData;
    }

    /// <summary>
    /// 4.2.6.1.3.2 StoryMapMoneySelectStartPointPopup - 초기 데이터 셋팅
    /// </summary>
    private void Start()
    {
        _objectButtonStart.SetActive(true);
        // The start button text is a localized string with @s replaced by the stage number, so
        // stage 4 shows 4 in place of @s.
        _labelButtonStart.text = csGameManager.GetString("SM000019").Replace("@s", _stageData.StageIdNum.ToString());
        StoryInfoMoney storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoMoney>();

        // Continue is offered only when the saved stage identifier equals this stage's ID.
        bool isContinue = storyInfo.SeasonRouteStageNo.Equals(_stageData.StageID);

        _objectButtonContinue.SetActive(isContinue);

        if (isContinue)
        {
            // The continue text depends on the saved status. RoutePoint and GMClear share one key,
            // DobonPoint has its own, and every other status falls through to the last key.
            if (storyInfo.NoMapStatus == StoryInfoMoney.MoneyNoMapStatus.RoutePoint)
            {
                _labelButtonContinue.text = csGameManager.GetString("SM000021");
            }
            else if (storyInfo.NoMapStatus == StoryInfoMoney.MoneyNoMapStatus.DobonPoint)
            {
                _labelButtonContinue.text = csGameManager.GetString("SM000015");
            }
            else if (storyInfo.NoMapStatus == StoryInfoMoney.MoneyNoMapStatus.GMClear)
            {
                _labelButtonContinue.text = csGameManager.GetString("SM000021");
            }
            else
            {
                _labelButtonContinue.text = csGameManager.GetString("SM000016");
            }
        }

        // The grid is repositioned after the continue button's visibility is set, so the layout
        // reflects that choice.
        _grid.Reposition();
    }


    /// <summary>
    /// 스토리 어디까지 했는지 저장해주는 함수
    /// </summary>
    private void saveStoryInfo()
    {
        StoryInfoMoney storyInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoMoney>();
        // Overwrites the saved story progress with this stage's start data before the save manager
        // is loaded and reset.
        storyInfo.overwriteStartData(_stageData);

        csStorySaveManager storySave = csStorySaveManager.createSaveManager();
        storySave.load();
        storySave.reset();
    }

    /// <summary>
    /// 스토리 맵 이동 애니메이션 실행 시작
    /// </summary>
    private void loadStoryNextScene()
    {
        // The scene switch sits inside the fade callback, so it happens only once the fade-out
        // reports back.
        csMoveSceneAnimation.FadeOutStar((anim) =>
        {
            // Story info is read when the callback runs, so it already carries anything
            // saveStoryInfo wrote just before.
            StoryInfo storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfo>();
            csReadyStorySwapData readySwapData = new csReadyStorySwapData(csGameManager.SceneState.STORY_MAP, 0, 0);
            readySwapData.MoneyData.setData(storyInfo.SceMasterId, storyInfo.NeedHPTicket, storyInfo.StageTitle, storyInfo.StageSubTitle, storyInfo.SceneSubTitle, storyInfo.SceneThumbnail
                , storyInfo.SceneThumbnailUrl, storyInfo.SceneThumbnailVer
                );
            GM.MoveScene(csGameManager.SceneState.READY_STORY, readySwapData);
        });
    }

    /// <summary>
    /// 스토리 맵으로 이동해주는 함수
    /// </summary>
    private void moveStoryReadyScene(MoneySceneData sceneData = null)
    {
        // HP 사용 체크
        csGameInfo gameInfo = C.GM().GameInfo;
        StoryInfo storyInfo = gameInfo.getCurrentStoryInfo<StoryInfo>();
        // When a scene is given, the cost and target come from that scene. Without one, as with
        // continue, they come from the saved story info.
        int needHPTicket = sceneData != null ? sceneData.NeedHp : storyInfo.NeedHPTicket;
        string nextScemasterId = sceneData != null ? sceneData.sceMasterId : storyInfo.SceMasterId;
        //저장하고 이동
        bool isCharge = GameHandlerMoney.useTicket(needHPTicket,
                                      gameInfo.StatusInfo.HP,
                                      gameInfo.AutoUseTicket,
                                      gameInfo.StatusInfo.Coin,
                                       new GameHandler.Proc(() =>
                                       {
                                           // Starting from a given scene saves it as the new start
                                           // first. Continuing skips the save, so saved progress
                                           // is left as it is.
                                           if(sceneData != null) { saveStoryInfo(); }
                                           loadStoryNextScene();
                                       })
                                     , new GameHandler.Proc(() =>
                                     {
                                         // Same as the first callback: save only when a scene was
                                         // given, then play the transition.
                                         if(sceneData != null) { saveStoryInfo(); }
                                         loadStoryNextScene();
                                     })
                                     , new GameHandler.Proc(() =>
                                     {
                                         Debug.Log("F");
                                     })
                                     );

        // When the cost could not be covered, the HP-zero tutorial gets a callback that reruns
        // this whole method. If a tutorial starts, this call stops here.
        if (!isCharge)
        {
            //HP가 떨어 졌을 경우 튜토리얼 체크
            if (csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.HPZero, Application.loadedLevelName, (tutorialMasterInfo) => { moveStoryReadyScene(sceneData); }))
            {
                Debug.Log("F");
                return;
            }
        }

        //HP가 들고 있는 HP이거나 코인으로 구매 할 수 있을때
        if (!isCharge)
        {
            // Otherwise the charge popup opens with the coin count, cost, auto-use setting and
            // target scene id. Its callbacks, in order, handle decline, add, share and
            // subscription.
            _chargePopup = csHpChargePopupBase.showHpChargePopup(csHpChargePopupBase.Scene.Story, GM.GameInfo.StatusInfo.Coin, needHPTicket, GM.GameInfo.AutoUseTicket, nextScemasterId,
                //no 버튼
                new csHpChargePopupBase.FinishedProc(() =>
                {
                    Debug.Log("F");
                }),
                //add시 이동 
                new csHpChargePopupBase.FinishedProc(() =>
                {
                    // After adding HP, the whole check runs again with the same scene, so a
                    // successful top-up goes through the normal success path.
                    moveStoryReadyScene(sceneData);
                })
                //Share일 때 이동
                , new csHpChargePopupBase.FinishedProc(() =>
                {
                    GameHandlerMoney.chargeFree((socialType) =>
                    {
                        // The stored charge popup is closed with OnCloseOnly before the retry, so
                        // it does not stay on screen over the transition.
                        if (_chargePopup != null)
                        {
                            _chargePopup.OnCloseOnly();
                        }
                        moveStoryReadyScene(sceneData);
                    },
                    // no 버튼
                    () =>
                    {
                        Debug.Log("F");
                    }
                    );
                })
                //Subscription일 때 이동
                , new csHpChargePopupBase.FinishedProc(() =>
                {
                    // Goes to the shop without pushing the current scene onto the scene stack.
                    GM.MoveSceneNoStack(csGameManager.SceneState.SHOP, new csSceneSwapData());
                })
            );
        }
    }

    /// <summary>
    /// 스토리 시작 지점으로 이동
    /// </summary>
    private void MoveStartPoint()
    {
        // Passing the stage's start scene makes the success path save it as the new start before
        // moving.
        moveStoryReadyScene(_stageData.StartSceneData);
    }

    /// <summary>
    /// 4.2.6.1.4 StoryMapMoneySelectStartPointPopup - 시작 지점으로 이동할 지 물어보는 팝업 실행 함수 (확인), ok 버튼 
    /// </summary>
    public void OnMoveStartPoint()
    {
        StoryInfoMoney storyInfo = GM.GameInfo.getCurrentStoryInfo<StoryInfoMoney>();
        // The first scene of the stage, or null when the stage has no scenes.
        MoneySceneData firstScene = 0 < _stageData.SceneDataList.Count ? _stageData.SceneDataList[0] : null;
        // Asks for confirmation only when the status is Normal and the saved position is not
        // already the first scene. Any other case moves straight away.
        if (storyInfo.NoMapStatus == StoryInfoMoney.MoneyNoMapStatus.Normal && storyInfo.isSame(firstScene) == false  )
        {
            csPopup.showFitPopupYESNO(string.Empty, string.Empty, csGameManager.GetString("SM000020")
            , (key) =>
            {
                MoveStartPoint();
            }
            ,null);
        }
        else
        {
            MoveStartPoint();
        }
        // This popup closes right after either branch. In the confirm branch, MoveStartPoint runs
        // later from the yes callback.
        OnCancel();
    }

    /// <summary>
    /// 4.2.6.1.5 StoryMapMoneySelectStartPointPopup - 시작 지점으로 이동할 지 물어보는 팝업 실행 함수 (취소), Cancel 버튼
    /// </summary>
    public void OnContinue()
    {
        // No scene is passed, so the cost and target come from the saved story info and nothing is
        // saved before moving.
        moveStoryReadyScene();
        OnCancel();
    }

    /// <summary>
    /// 4.2.6.1.6 StoryMapMoneySelectStartPointPopup - 팝업 종료 함수
    /// </summary>
    public void OnCancel()
    {
        if (evBtnCancel != null)
        {
            evBtnCancel();
        }
        OnBack();
    }
}
