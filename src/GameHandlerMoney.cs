/*
 * Static helpers for scene flow around HP costs and coins: moving into a story scene, deciding
 * whether a story's HP cost can be paid, opening share and coin-repair popups, and answering the
 * escape key for each scene. These methods hold no state of their own. The caller supplies
 * callbacks, and each method runs one of them, or a fallback scene move, depending on the inputs
 * or on the player's popup choice. escapeAction gives its own confirmation popups the key "ESCAPE"
 * and checks for that key first, so it never opens a second one.
 */
using ConstParameter;
using UnityEngine;
using csCommon;
using ConstValue;

public class GameHandlerMoney : GameHandler
{
    // ストーリーに移動
    public static void moveNextStory(csGameManager.SceneState prevStatus, StoryType storyType, string sceneId, int needHp)
    {
        // Packs the previous scene, the story type cast to a byte and the scene id into the swap
        // data handed to the story loading scene.
        csLoadStorySwapData swapData = new csLoadStorySwapData(prevStatus, (byte)storyType, 0, sceneId);
        // The ticket flag is set only for a positive cost: needHp 0 gives (false, 0) and needHp 3
        // gives (true, 3).
        swapData.setUseTicketFlag(needHp > 0, needHp);
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

    //ストーリーに移動（前の画面で準備した情報あり　遷移の点滅を表示させないため）
    public static void moveNextStory(csGameManager.SceneState prevStatus, StoryType storyType, string sceneId, csReadyStorySwapData readyData, int needHp)
    {
        csLoadStorySwapData swapData = new csLoadStorySwapData(prevStatus, (byte)storyType, 0, sceneId);
        // Apart from carrying readyData along, this overload builds the same swap data as the one
        // above.
        swapData.MoneyReadySwapData = readyData;
        swapData.setUseTicketFlag(needHp > 0, needHp);
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, swapData);
    }

    /// <summary>
    /// Returns true when the cost is zero or curHp covers it, and false otherwise. In the false
    /// case no callback runs, so the caller must handle the shortfall. Example: needsHp 2, curHp 5
    /// and isAutoUseHP false open a confirmation popup, and the method returns true before the
    /// player answers.
    /// </summary>
    public static bool useTicket(int needsHp, int curHp, bool isAutoUseHP, int curCoin, GameHandler.Proc moveNext, GameHandler.Proc useTicketAndMoveNext, GameHandler.Proc moveBack)
    {
        bool result = false;

        // A zero or negative cost skips the HP check and any confirmation.
        if (needsHp <= 0)
        {
            result = true;
            if (moveNext != null)
            {
                moveNext();
            }
            else
            {
                Debug.LogError("SET Proc moveNext!!!");
            }
        }
        else if (curHp >= needsHp)
        {
            result = true;
            // With auto-use on, the HP is spent without asking the player.
            if (isAutoUseHP)
            {
                if (useTicketAndMoveNext != null)
                {
                    useTicketAndMoveNext();
                }
                else
                {
                    Debug.LogError("SET Proc useTicketAndMoveNext!!!");
                }
            }
            else
            {
                // The "@d" placeholder in the message is replaced with the required HP amount.
                string message = csGameManager.GetString("CM000060").Replace("@d", needsHp.ToString());
                csPopup.showPopupYESNO(
                    "key",
                    csGameManager.GetString("CM000005"),
                    message,
                    (key) =>
                    {
                        if (useTicketAndMoveNext != null)
                        {
                            useTicketAndMoveNext();
                        }
                        else
                        {
                            Debug.LogError("SET Proc useTicketAndMoveNext!!!");
                        }
                    },
                    (KeyCode) =>
                    {
                        // When no moveBack callback is given, declining falls back to
                        // GM.MoveSceneHome.
                        if (moveBack != null)
                        {
                            moveBack();
                        }
                        else
                        {
                            GM.MoveSceneHome();
                        }
                    },
                    null,
                    null
                );
            }
        }
        return result;
    }

    /// <summary>
    /// Opens the share popup and subscribes the caller's handlers to its complete and cancel events
    /// after it is created.
    /// </summary>
    public static void chargeFree(csSharePopup.ShareActionComplete evComplete, csSharePopup.ShareActionCancel evCancel)
    {
        bool isFramePc = true; //wimaxフレーム用足し込み
        csSharePopup popup = csSharePopup.showPopup(string.Empty, 19, isFramePc);
        popup.evShareActionComplete += evComplete;
        popup.evShareActionCancel += evCancel;
    }

    /// <summary>
    /// Fewer than one coin means a repair is impossible. isMoveShop then chooses between a Yes/No
    /// popup that offers the shop and a plain OK notice. evComplete is wired up only when at least
    /// one coin is held.
    /// </summary>
    public static void repairHp(bool isMoveShop, csHpChargePopupBase.FinishedProc evComplete, GameHandler.Proc moveShop = null)
    {
        if (GM.GameInfo.StatusInfo.Coin < 1)
        {
            //修復不可の場合は、その旨表示して終了
            if (isMoveShop)
            {
                csPopup.showFitPopupYESNO(
                    string.Empty,
                    csGameManager.GetString("IT000020"),
                    csGameManager.GetString("IT000021"),
                    (key) =>
                    {
                        // moveShop is optional; without it, Yes goes straight to the SHOP scene.
                        if (moveShop != null)
                        {
                            moveShop();
                        }
                        else
                        {
                            GM.MoveScene(csGameManager.SceneState.SHOP);
                        }
                    },
                    (key) =>
                    {
                    },
                    null,
                    null
                );
            }
            else
            {
                csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("IT000020"));
            }
        }
        else
        {
            //コイン修復からチャレンジ
            csHpChargePopupBase a = csHpChargePopupBase.createInstanceFromPrefab<csCoinToHpFromShopPopup>();
            // The caller's finish handler is attached to the coin-to-HP popup just created.
            a.evComplete += evComplete;
        }
    }

    public static void escapeAction(csGameManager.SceneState state)
    {
        //ブラウザが出てたら返して終わり
        csWebView webview = C.MAINROOT().GetComponentInChildren<csWebView>();
        // While a web view is open anywhere under the main root, the escape key does nothing here.
        if (webview != null)	return;
		
        //エスケープ系のポップアップ出てたらだめ
        csPopup[] popuplist = C.MAINROOT().GetComponentsInChildren<csPopup>();
        // Every popup this method opens uses the key "ESCAPE", so repeated presses while one is
        // showing return here instead of stacking another.
        foreach (csPopup pop in popuplist)
        {
            if (pop.PopKey.Equals("ESCAPE"))
            {
                return;
            }
        }

        switch (state)
        {
            case csGameManager.SceneState.STORY:
                {
                    csStory story = GameObject.Find( "Story" ).GetComponent<csStory>();
                    // Leaving a story is offered only when the story reports checkUpdateEnable as
                    // true; otherwise the key is ignored.
                    if (story.checkUpdateEnable())
                    {
                        csPopup.showFitPopupYESNO
                        (
                            "ESCAPE",
                            string.Empty,
                            csGameManager.GetString("CM000023"),
                            (key) =>
                            {
                                // Progress is saved first. The story map is then opened for the
                                // current story's master id, without pushing onto the scene stack.
                                story.GetSaveManager<csStorySaveManagerKaitou>().save();
                                csStoryMapMoneySwapData swapDataStoryMap = new csStoryMapMoneySwapData(csGameManager.SceneState.NONE, 3, 0);
                                swapDataStoryMap.setData(C.GM().GameInfo.CurrentStoryInfo.SceMasterId);
                                C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, swapDataStoryMap);
                            },
                            (key) =>
                            {
                            },
                            csGameManager.GetString("CM000014"),
                            csGameManager.GetString("CM000018")
                        );
                    }
                }
                break;

            // On the login and top pages, confirming closes the application.
            case csGameManager.SceneState.LOGIN:
            case csGameManager.SceneState.TOPPAGE:
                csPopup.showFitPopupYESNO
                (
                    "ESCAPE",
                    string.Empty,
                    csGameManager.GetString("CM000024"),
                    (key) =>
                    {
                        // Application.Quit has no effect inside the Unity editor, so only the log
                        // line shows there.
                        Application.Quit();
                        Debug.Log("QUIT");
                    },
                    (key) =>
                    {

                    },
                    csGameManager.GetString("CM000014"),
                    csGameManager.GetString("CM000018")
                );
                break;

            // The escape key is ignored entirely in these scenes.
            case csGameManager.SceneState.NONE:
            case csGameManager.SceneState.OPENING:
            case csGameManager.SceneState.ZAPPALLAS:
            case csGameManager.SceneState.TITLE:
            case csGameManager.SceneState.REGIST:
            case csGameManager.SceneState.RESOURCE_DOWNLOAD:
                break;

            // From the story map, confirming returns to the top page without stacking the current
            // scene.
            case csGameManager.SceneState.STORY_MAP:
                csPopup.showFitPopupYESNO
                (
                    "ESCAPE",
                    string.Empty,
                    csGameManager.GetString("CM000025"),
                    (key) =>
                    {
                        C.GM().MoveSceneNoStack(csGameManager.SceneState.TOPPAGE, new csSceneSwapData());
                    },
                    (key) =>
                    {

                    },
                    csGameManager.GetString("CM000014"),
                    csGameManager.GetString("CM000018")
                );
                break;

            // Every other scene shows the same message as the story map, but confirming goes to
            // the home scene instead.
            default:
                csPopup.showFitPopupYESNO
                (
                    "ESCAPE",
                    string.Empty,
                    csGameManager.GetString("CM000025"),
                    (key) =>
                    {
                        C.GM().MoveSceneHome();
                    },
                    (key) =>
                    {

                    },
                    csGameManager.GetString("CM000014"),
                    csGameManager.GetString("CM000018")
                );
                break;
        }
    }
}
