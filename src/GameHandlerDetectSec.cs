/*
 * Handles scene moves and purchase popups for the second deduction mode, where no HP cost is
 * checked before a story. moveToStory sends reinvestigation and last stages to STORY_RESULT,
 * reusing caller-supplied swap data when present, and otherwise loads the next story through
 * moveNextStory with the use flag cleared. buyFile and buyEnding call next at once when no
 * purchase is needed or no coin info is found; otherwise they show a purchase popup whose confirm
 * and cancel call next and cancel. GameHandlerSumatori also calls moveNextStory from here.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推理2 ゲームハンドラ
/// </summary>
public class GameHandlerDetectSec : GameHandler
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
    public static void moveNextStory(csGameManager.SceneState prevStatus, StoryType storyType, string sceneId, bool isHead)
    {
        csLoadStorySwapData data = new csLoadStorySwapData(prevStatus, (byte)storyType, 0, sceneId);
        data.setDetectData(isHead);
        // In this mode the use flag is always (false, 0), so the loaded story carries no cost.
        data.setUseTicketFlag(false, 0);
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
    }

    /// <summary>
    /// 推理モードのストーリー移動処理
    /// </summary>
    public static void moveToStory(string stageID, bool isHead = false, bool isReinvestigaion = false, bool isLast = false, GameHandler.Proc evCancel = null, csStoryResultSwapData swapData = null)
    {
        csGameInfo gameInfo = GameHandler.GM.GameInfo;

        // Reinvestigation takes priority over isLast, and the story itself loads only when neither
        // is set.
        if (isReinvestigaion)
        {
            //遷移先のシーンで使用するので一度保持しておく。
            if (swapData != null)
            {
                // Caller-built swap data is passed on unchanged, so its own result type and stage
                // id take the place of stageID here.
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
            }
            else
            {
                csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectReinvestigation);
                data.DetectData.setReinvestigationStageId(stageID);
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
            }
        }
        else if (isLast)
        {
            //遷移先のシーンで使用するので一度保持しておく。
            if (swapData != null)
            {
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
            }
            else
            {
                csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.DetectLiars);
                data.DetectData.setLiartStageId(stageID);
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
            }
        }
        else
        {
            moveNextStory(csGameManager.SceneState.STORY_MAP, StoryType.MAINSTORY, stageID, isHead);
        }
    }

    /// <summary>
    /// 購入処理(ファイル).
    /// </summary>
    /// <param name="coinId"></param>
    /// <param name="stageId"></param>
    /// <param name="next"></param>
    /// <param name="cancel"></param>
    public static void buyFile(string coinId, string stageId, GameHandler.Proc next, GameHandler.Proc cancel)
    {
        // Free path: an empty coinId, or one already listed in NonConsumableItems, calls next at
        // once without a popup.
        if (string.IsNullOrEmpty(coinId) || C.GM().GameInfo.ItemInfo.NonConsumableItems.Contains(coinId))
        {
            //購入ボタンがなければ即移動.
            if (next != null)
            {
                next();
            }
            return;
        }

        csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(coinId);
        // No popup is shown for a coin id without coin info; next runs, and cancel is never called
        // on this path.
        if (coinInfo == null)
        {
            //購入情報が不明なら何度でも見れるようにしとく
            if (next != null)
            {
                next();
            }
            return;
        }

        // The popup's file data comes from the story currently held in GameInfo, looked up by
        // stageId.
        StoryInfoDetect storuInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        csStoryBuyFilePopup.Show(
            coinId,
            storuInfo.GetFileData(stageId),
            () =>
            {
                //購入処理本体のデリゲート
                if (next != null)
                    next();
            },
            () =>
            {
                if (cancel != null)
                    cancel();
            });
    }

    /// <summary>
    /// 購入処理(エンディング).
    /// </summary>
    /// <param name="coinId"></param>
    /// <param name="sceMasterId"></param>
    /// <param name="next"></param>
    /// <param name="cancel"></param>
    public static void buyEnding(string coinId, string sceMasterId, GameHandler.Proc next, GameHandler.Proc cancel)
    {
        // Same free and unknown-info shortcuts as buyFile; neither one calls cancel.
        if (string.IsNullOrEmpty(coinId) || C.GM().GameInfo.ItemInfo.NonConsumableItems.Contains(coinId))
        {
            //購入ボタンがなければ即移動.
            if (next != null)
            {
                next();
            }
            return;
        }

        csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(coinId);
        if (coinInfo == null)
        {
            //購入情報が不明なら何度でも見れるようにしとく
            if (next != null)
            {
                next();
            }
            return;
        }

        //エンディングで取得できてファイルのサムネイルに差し替え.
        string thumbnailscenarionum = string.Empty;
        // Only a 14-character id is trimmed. "05_99_02_03_01" keeps its first 8 characters,
        // "05_99_02", and "_99_" becomes "_01_", giving "05_01_02". Any other length leaves the
        // key unset.
        if (!string.IsNullOrEmpty(sceMasterId) && sceMasterId.Length == "01_01_01_01_01".Length)
        {
            thumbnailscenarionum = sceMasterId.Substring(0, "01_01_01".Length);
            thumbnailscenarionum = thumbnailscenarionum.Replace("_99_", "_01_");
        }
        StoryInfoDetect storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        // data is used without a null check, so GetFileData must return an entry for the derived
        // key.
        DetectFileData data = storyInfo.GetFileData(thumbnailscenarionum);
        string thumbnail = data.Thumbnail;

        // The ending popup gets the file thumbnail, the coin id and the scenario data looked up by
        // the full sceMasterId.
        csStoryBuyEndingPopup.Show(
            thumbnail,
            coinId,
            storyInfo.GetScenarioData(sceMasterId),
            () =>
            {
                //購入処理本体のデリゲート
                if (next != null)
                    next();
            },
            () =>
            {
                if (cancel != null)
                    cancel();
            });
    }
}
