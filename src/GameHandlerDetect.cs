/*
 * Routes the player from the deduction story map to the next story load or to a story-result
 * screen, and charges HP when a stage needs it. moveToStory is the entry point. A reinvestigation
 * goes through a confirmation or HP-charge popup to STORY_RESULT, and a last stage goes straight
 * to STORY_RESULT. Any other stage asks useTicket whether the HP cost can be met before
 * moveNextStory queues LOAD_STORY. When the cost can't be met, a tutorial, a coin-recommendation
 * popup or the HP-charge popup takes over, and several of their callbacks re-enter moveToStory
 * with the same arguments so the whole check runs again against the updated status.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 推理ゲームシーン遷移用のハンドラ
/// </summary>
public class GameHandlerDetect : GameHandler
{
    //---------------------------------------------------------------------------
    //---------------------------------------------------------------------------

    /// <summary>
    /// 推理 次のストーリーへ移動
    /// </summary>
    /// <param name="prevStatus"></param>
    /// <param name="storyType"></param>
    /// <param name="sceneId"></param>
    /// <param name="isHead"></param>
    public static void moveNextStory(  csGameManager.SceneState prevStatus 
                                        , StoryType storyType
                                        , string sceneId
                                        , bool isHead
                                        , int needHp)
    {
        // Builds the swap data that the LOAD_STORY scene receives. prevStatus records the scene
        // the player came from, and the story type is stored narrowed to a byte.
        csLoadStorySwapData data = new csLoadStorySwapData(prevStatus, (byte)storyType, 0, sceneId);
        data.setDetectData(isHead);
        // The use flag is derived from needHp: needHp 0 gives (false, 0) and needHp 3 gives (true,
        // 3), so the loaded story carries both whether HP is spent and how much.
        data.setUseTicketFlag( (needHp>0) , needHp);
        // Uses MoveScene, unlike the STORY_RESULT transitions in this class, which all use
        // MoveSceneNoStack.
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
    }

    /// <summary>
    /// 推理モードのストーリー移動処理
    /// </summary>
    public static void moveToStory(string stageID, int needHp = 0, bool isHead = false, bool isReinvestigaion = false, bool isLast = false, int needReinvestigationHp = 0, GameHandler.Proc evCancel = null)
    {
        // This snapshot is read only by the regular-stage branch; the reinvestigation branch reads
        // GM.GameInfo again inside each popup callback.
        csGameInfo gameInfo = GameHandler.GM.GameInfo;

        // Branch priority: isReinvestigaion wins over isLast, and the HP check through useTicket
        // runs only when both are false.
        if (isReinvestigaion)
        {
            // A zero or negative reinvestigation cost skips every popup and goes straight to the
            // reinvestigation result.
            if (needReinvestigationHp <= 0)
            {
                // The result screen gets NONE as its previous state and zeros for the two numeric
                // fields, so only the result type and the stage id set next identify the
                // reinvestigation.
                csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
                data.DetectData.setReinvestigationStageId(stageID);
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
            }
            else if (GameHandler.GM.GameInfo.StatusInfo.HP >= needReinvestigationHp)
            {
                // Enough HP: the player confirms first, and the message has its "@d" placeholder
                // replaced by the cost, so a cost of 2 shows "2".
                csPopup.showFitPopupYESNO(
                    string.Empty,
                    csGameManager.GetString("RT000014"),
                    csGameManager.GetString("RT000011").Replace("@d", needReinvestigationHp.ToString()),
                    (string key) =>
                    {
                        // The swap data is built inside the callback, so nothing is created unless
                        // the player confirms.
                        csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
                        data.DetectData.setReinvestigationStageId(stageID);
                        C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
                    },
                    (string key) =>
                    {
                        // Declining leaves the scene unchanged and only notifies the caller, when
                        // a cancel callback was given.
                        if (evCancel != null)
                            evCancel();
                    },
                    csGameManager.GetString("RT000012"),
                    csGameManager.GetString("RT000013")
                    );
            }
            else
            {
                // Not enough HP: the same confirmation text is shown, but accepting opens the
                // HP-charge popup instead of moving on.
                csPopup.showFitPopupYESNO(
                string.Empty,
                csGameManager.GetString("RT000014"),
                csGameManager.GetString("RT000011").Replace("@d", needReinvestigationHp.ToString()),
                (string key) =>
                {
                    // The charge popup gets the current coins, the cost and the stage id. Its
                    // callbacks, in order, call evCancel, go straight to the reinvestigation
                    // result, start the share route and open the SHOP scene.
                    csHpChargePopupBase.showHpChargePopup(
                        csHpChargePopupBase.Scene.Top
                        ,GameHandler.GM.GameInfo.StatusInfo.Coin
                        ,needReinvestigationHp
                        ,false
                        ,stageID
                        ,() => 
                        {
                            if (evCancel != null)
                                evCancel();
                        }
                        ,() =>
                        {
                            // This callback moves to the result without checking HP again, unlike
                            // the share route below, which re-enters moveToStory.
                            csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
                            data.DetectData.setReinvestigationStageId(stageID);
                            C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
                        }
                        ,()=>
                        {
                            // Whether sharing completes or is cancelled, moveToStory runs again
                            // with identical arguments, so the HP comparison is repeated against
                            // the updated status.
                            GameHandlerMoney.chargeFree(
                                (SocialTypes socialType)=>
                                {
                                    moveToStory(stageID,needHp,isHead,isReinvestigaion,isLast,needReinvestigationHp,evCancel);
                                }
                                ,()=>
                                {
                                    moveToStory(stageID, needHp, isHead, isReinvestigaion, isLast, needReinvestigationHp, evCancel);
                                }       
                            );
                        }
                        ,()=>
                        {
                            // Leaves for the SHOP scene with empty swap data instead of
                            // re-entering moveToStory.
                            GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.SHOP, new csSceneSwapData());
                        }
                    ); 
                },
                (string key) =>
                {
                    if (evCancel != null)
                        evCancel();
                },
                csGameManager.GetString("RT000012"),
                csGameManager.GetString("RT000013")
                );
            }
        }
        else if (isLast)
        {
            // A last stage skips the HP check and opens the liars result for this stage.
            csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectLiars);
            data.DetectData.setLiartStageId(stageID);
            GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
        }
        else
        {
            // useTicket moves on at once, moves on after a confirmation popup, or does nothing and
            // returns false. Both callbacks here lead to the same moveNextStory call, and moveBack
            // is left null, so a declined confirmation falls back to the home scene.
            bool isUseTicket = useTicket(
                                needHp,
                                gameInfo.StatusInfo.HP,
                                gameInfo.AutoUseTicket,
                                gameInfo.StatusInfo.Coin,                           
                                isHead,
                                () =>
                                {
                                    //遷移
                                    moveNextStory(csGameManager.SceneState.STORY_MAP, StoryType.MAINSTORY, stageID, isHead, needHp); 
                                },
                                () =>
                                {
                                    moveNextStory(csGameManager.SceneState.STORY_MAP, StoryType.MAINSTORY, stageID, isHead, needHp); 
                                },
                                null
                                );

            // False means HP is below needHp, for example needHp 3 with HP 1, so one of the
            // recovery paths below has to run.
            if (!isUseTicket)
            {
                // When CheckTutorial returns true, the tutorial takes over and its completion
                // callback restarts moveToStory. The return keeps the coin and charge popups from
                // also appearing.
                if (csTutorialManager.CheckTutorial(csTutorialMasterInfo.StartType.HPZero, Application.loadedLevelName,
                (csTutorialMasterInfo tutorialMasterInfo) =>
                {
                    moveToStory(stageID, needHp, isHead, isReinvestigaion, isLast, needReinvestigationHp, evCancel);
                }))
                    return;
            }

            // Short of HP and with no coins (for example HP 1, needHp 3, coins 0), a recommended
            // coin purchase is offered instead of the HP-charge popup.
            if (!isUseTicket && gameInfo.StatusInfo.Coin <= 0)
            {
                //チケットが足りない&&ListのCoinも足りない場合
                csRecommandCoinDetectInfo recommandData
                                     = GameHandler.GM.StrMgr.SceSubAttribute.getRecomandCoinNoTicket(stageID, string.Empty,
                                                                                GameHandler.GM.GameInfo.StatusInfo.isHavepurchaseHistory,
                                                                                GameHandler.GM.GameInfo.StatusInfo.isHavePurchaseHistoryToday);

                csRecommandCoinDetectPopup coinDetecPopup = csRecommandCoinDetectPopup.createInstanceFromPrefab();
                // This branch is reached only with isReinvestigaion false, so the suffix passed
                // here is "_99_START".
                coinDetecPopup.setData(recommandData ,stageID , (isReinvestigaion == false) ? "_99_START" : "_99_SUSPECT" );
                coinDetecPopup.evCancel += () =>
                {
                    if (evCancel != null)
                        evCancel();
                };
                // After coins are bought, the whole check runs again. With coins now above zero
                // and HP still short, it lands in the HP-charge branch below.
                coinDetecPopup.evFinishedBuyCoin += () =>

                {
                    //もう一度実行.
                    moveToStory(stageID, needHp, isHead, isReinvestigaion, isLast, needReinvestigationHp, evCancel);
                };
            }
            else if (!isUseTicket)
            {
                // Coins are available but HP is short. The charge popup gets the auto-use setting,
                // and only its completed-charge callback re-enters moveToStory; its close and
                // share callbacks do nothing more here.
                csHpChargePopupBase.showHpChargePopup(
                    csHpChargePopupBase.Scene.Top
                    , gameInfo.StatusInfo.Coin
                    , needHp
                    , gameInfo.AutoUseTicket
                    , stageID
                    , () =>
                    {
                        //ポップアップを閉じる場合
                    }
                    , () =>
                    {
                        moveToStory(stageID, needHp, isHead, isReinvestigaion, isLast, needReinvestigationHp, evCancel);
                    }
                    , () =>
                    {
                        chargeFree(
                                (SocialTypes socialType) =>
                                {
                                },
                                () =>
                                {
                                }
                            );
                    }
                );
            }
        }
    }

    /// <summary>
    /// 自動消費flag等をみて、消費するチケットやチケット不足ポップアップを出す処理
    /// </summary>
    /// <param name="needsHp">必要HP</param>
    /// <param name="curHp">所持Hp</param>
    /// <param name="isAutoUseHP">オートでHPを使うかどうか</param>
    /// <param name="curCoin">Coin</param>
    /// <param name="isHead">最初からかどうか</param>
    /// <param name="moveNext">チケットを消費する必要がなければ移動する</param>
    /// <param name="useTicketAndMoveNext">チケットを使用（もしくはしてオートチケットの場合はダイアログぬけ）移動する</param>
    /// <param name="moveBack">（オートチケットの場合にポップアップ途中で）ゲーム開始しない</param>
    /// <returns>一定条件下で開始するかどうか</returns>
    public static bool useTicket(int needsHp, int curHp, bool isAutoUseHP, int curCoin, bool isHead,
                                    GameHandler.Proc moveNext, GameHandler.Proc useTicketAndMoveNext, GameHandler.Proc moveBack = null)
    {
        // ret stays false only when needsHp is positive and above curHp; in that case no callback
        // runs and the caller must handle the shortfall.
        bool ret = false;
        // No cost: moveNext runs directly, and useTicketAndMoveNext isn't called.
        if (needsHp <= 0)
        {
            ret = true;
            if (moveNext != null) moveNext();
            else UnityEngine.Debug.LogError("SET Proc moveNext!!!");
        }
        else if (curHp >= needsHp)
        {
            // Returns true as soon as HP is enough, even while the move still waits on the popup
            // answer, so true means "handled", not "already moved".
            ret = true;
            // With auto use on, the cost is accepted without asking: needsHp 3 with curHp 5 moves
            // on at once.
            if (isAutoUseHP)
            {
                if (useTicketAndMoveNext != null) useTicketAndMoveNext();
                else UnityEngine.Debug.LogError("SET Proc useTicketAndMoveNext!!!");
            }
            else
            {
                // Without auto use, the player confirms a message whose "@d" is replaced by the
                // cost.
                string msg = csGameManager.GetString("CM000060").Replace("@d", needsHp.ToString());
                csPopup.showPopupYESNO("key", csGameManager.GetString("CM000005"), msg,
                    (string key) =>
                    {
                        if (useTicketAndMoveNext != null) useTicketAndMoveNext();
                        else UnityEngine.Debug.LogError("SET Proc useTicketAndMoveNext!!!");
                    },
                    (string KeyCode) =>
                    {
                        // Declining calls moveBack, or goes to the home scene when no moveBack was
                        // given, which is the case for moveToStory's call.
                        if (moveBack != null) moveBack();
                        else GameHandler.GM.MoveSceneHome();
                    },
                    null, null);
            }
        }
        return ret;
    }

    /// <summary>
    /// Opens the share popup with a hash tag and subscribes the caller's handlers to its complete
    /// and cancel events. It returns at once, and any follow-up happens only in those handlers.
    /// </summary>
    public static void chargeFree(
                                    csSharePopup.ShareActionComplete evComplete
                                    , csSharePopup.ShareActionCancel evCancel
                                 )
    {
        bool witHashTag = true;
        csSharePopup sharePopup = csSharePopup.showPopup(string.Empty, 19, witHashTag);
        sharePopup.evShareActionComplete += evComplete;
        sharePopup.evShareActionCancel += evCancel;
    }
}
