/*
 * Routes the Sumatori stories into story loads or STORY_RESULT screens and settles the coin cost
 * before a main story starts. moveToAsStory and the coin-aware moveToStory check quiz, then last,
 * then mind-liar, before a plain load. The coin-aware moveToStory and moveToStoryFromFirstRow
 * compare the cost with the player's coins, and moveToStory also with the login coins when auto
 * use is on. They then start at once, ask for confirmation, or show a not-enough popup whose retry
 * and purchase callbacks re-enter the same method. Each coin-checked start ends in
 * moveToStoryMain, which records the cost in the load data and can play an enter animation first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 推理ゲームハンドラ
/// </summary>
public class GameHandlerSumatori : GameHandler
{
    //---------------------------------------------------------------------------
    //---------------------------------------------------------------------------

    /// <summary>
    /// 推理：容疑者最終処理へ移動
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="storyType"></param>
    /// <param name="swapData"></param>
    public static void moveToLiar(string stageId, StoryType storyType, csStoryResultSwapData swapData = null)
    {
        //遷移先のシーンで使用するので一度保持しておく。
        if (swapData != null)
        {
            // The supplied swap data keeps its own result type and stage id; only its story type
            // is overwritten, so stageId is ignored on this path.
            swapData.SumatoriData.SceStoryType = storyType;
            GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
        }
        else
        {
            // Fresh data: NONE as previous state, zeros for the numeric fields, the liars result
            // type, and the stage id and story type stored in SumatoriData.
            csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.SumatoriLiars);
            data.SumatoriData.setLiartStageId(stageId);
            data.SumatoriData.SceStoryType = storyType;
            GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
        }
    }

    /// <summary>
    /// 推理：心理戦最終処理へ移動
    /// </summary>
    /// <param name="stageId"></param>
    /// <param name="storyType"></param>
    /// <param name="swapData"></param>
    public static void moveToMindLiar(string stageId, StoryType storyType, csStoryResultSwapData swapData = null)
    {
        //遷移先のシーンで使用するので一度保持しておく。
        if (swapData != null)
        {
            swapData.SumatoriData.SceStoryType = storyType;
            GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
        }
        else
        {
            // Same as moveToLiar, except that fresh data uses the SumatoriMindLiar result type.
            csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.SumatoriMindLiar);
            data.SumatoriData.setLiartStageId(stageId);
            data.SumatoriData.SceStoryType = storyType;
            GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
        }
    }

    /// <summary>
    /// 推理：クイズへ遷移
    /// </summary>
    /// <param name="stageId"></param>
    private static void moveToQuiz(string stageId, StoryType storyType)
    {
        // The quiz always builds fresh data; there is no swap data to reuse.
        csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.SumatoriQuiz);
        data.SumatoriData.setLiartStageId(stageId);
        data.SumatoriData.SceStoryType = storyType;
        GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
    }

    /// <summary>
    /// Router with no coin check. Flags are tested in the order quiz, last, mind-liar, so isQuiz
    /// and isLast both true goes to the quiz; otherwise the story loads with the use flag cleared.
    /// storyType defaults to SIDESTORY.
    /// </summary>
    public static void moveToAsStory(string stageId, bool isLast, bool isMindLiar, bool isQuiz, StoryType storyType = StoryType.SIDESTORY, csStoryResultSwapData swapData = null)
    {
        if (isQuiz)
        {
            moveToQuiz(stageId, storyType);
        }
        else if (isLast)
        {
            moveToLiar(stageId, storyType, swapData);
        }
        else if (isMindLiar)
        {
            moveToMindLiar(stageId, storyType, swapData);
        }
        else
        {
            // Unlike moveNextStory, this load makes no setDetectData call.
            csLoadStorySwapData data = new csLoadStorySwapData(csGameManager.SceneState.STORY_MAP, (byte)storyType, 0, stageId);
            data.setUseTicketFlag(false, 0);
            GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
        }
    }

    /// <summary>
    /// The shared exit for coin-checked main-story starts. The load data records whether coins are
    /// spent from needCoin &gt; 0 (0 gives (false, 0), 2 gives (true, 2)), plus fromStoryMap and
    /// isFirst.
    /// </summary>
    private static void moveToStoryMain(string stageId, int needCoin, bool fromStoryMap = false, bool isFirst = false)
    {
        bool isUseTicket = needCoin > 0;
        // Building the load data inside the action delays it until the animation finishes, when
        // one plays.
        System.Action action = () => 
        {
            csLoadStorySwapData data = new csLoadStorySwapData(csGameManager.SceneState.STORY_MAP, (byte)StoryType.MAINSTORY, 0, stageId);
            data.setUseTicketFlag(isUseTicket, needCoin);
            data.setThiefFromSceneData(fromStoryMap);
            data.setDetectData(isFirst);
            GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
        };
        // The SMALLER enter animation, with arguments 0 and 0.6, runs before action only when
        // fromStoryMap is true. moveToStory passes isFromHome here and moveToStoryFromFirstRow
        // passes true.
        if (fromStoryMap)  csSumatoriEnterAnimation.Show(csSumatoriEnterAnimation.AnimType.SMALLER, 0f, 0.6f, action);
        else action();
    }

    /// <summary>
    /// プレビューで現在のストーリーアセットを
    /// 読み込むシーンへ移動
    /// </summary>
    /// <param name="stageId"></param>
    public static void moveToPreviewStory(string stageId)
    {
        // Preview load: the previous state is TEST_PREVIEW, no cost is recorded and the deduction
        // flag is false.
        csLoadStorySwapData data = new csLoadStorySwapData(csGameManager.SceneState.TEST_PREVIEW, (byte)StoryType.MAINSTORY, 0, stageId);
        data.setUseTicketFlag(false, 0);
        data.setDetectData(false);
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
    }

    /// <summary>
    /// Coin-aware entry for main stories. The result destinations (quiz, last, mind-liar) are
    /// checked first and skip the coin logic entirely.
    /// </summary>
    public static void moveToStory(string stageId, string sceMasterId, int needCoin, bool isLast, bool isMindLiar, bool isQuiz, GameHandler.Proc evCancel = null, csStoryResultSwapData swapData = null, bool isFromHome = false)
    {
        if (isQuiz)
        {
            //クイズ.
            moveToQuiz(stageId, StoryType.MAINSTORY);
        }
        else if (isLast)
        {
            //容疑者.
            moveToLiar(stageId, StoryType.MAINSTORY, swapData);
        }
        else if(isMindLiar)
        {
            //心理戦.
            moveToMindLiar(stageId, StoryType.MAINSTORY, swapData);
        }
        else if (!C.GM().GameInfo.AutoUseTicket)
        {
            // Without auto use: needCoin 0 starts at once. needCoin 3 with 1 coin opens the
            // not-enough popup, and with 5 coins the player is asked to confirm unless isFromHome.
            if (needCoin <= 0)
            {
                //コインが不要.
                moveToStoryMain(stageId, needCoin, isFromHome);
            }
            else if (needCoin > GM.GameInfo.StatusInfo.Coin)
            {
                //コイン不足でエラー.
                csSumatoriYouHaveNoTicket.Show(
					sceMasterId,
					() =>
					{
						//コイン購入ポップアップ.
						csCoinListPopup.createInstanceFromPrefab((popup, isBought) =>
						{
							//もう一度実行.
							if (isBought)
							{
								// A completed purchase runs the full check again with the same
								// arguments, so the new coin count is compared; without a purchase
								// only evCancel runs.
								moveToStory(stageId, sceMasterId, needCoin, isLast, isMindLiar, isQuiz, evCancel, swapData, isFromHome);
							}
							else if (evCancel != null)
							{
								evCancel();
							}
						});
					},
					() =>
					{
						//もう一度実行.
						moveToStory(stageId, sceMasterId, needCoin, isLast, isMindLiar, isQuiz, evCancel, swapData, isFromHome);
					},
					() =>
					{
						if (evCancel != null)
						{
							evCancel();
						}
					});
            }
            else
            {
                // A start from home skips the confirmation and passes true, so the animation
                // plays; the confirmed start below passes no flag and runs without it.
                if (isFromHome)
                {
                    moveToStoryMain(stageId, needCoin, true);
                }
                else
                {
                    csSumatoriAskWhetherUseCoinPopup.Show(
						stageId,
						needCoin,
                        () =>
                        {
                            moveToStoryMain(stageId, needCoin);
                        },
                        () =>
                        {
                            if (evCancel != null)
                                evCancel();
                        }
					);
                }
            }
        }
        else
        {
            // Auto use compares the login coins first. needCoin 2 with LoginCoin 3 starts at once;
            // needCoin 5 with LoginCoin 3 asks to confirm when Coin is 10, and opens the
            // not-enough popup when Coin is 4.
            if (needCoin > GM.GameInfo.StatusInfo.LoginCoin)
            {
                if (needCoin > GM.GameInfo.StatusInfo.Coin)
                {
                    //コイン不足でエラー.
                    csSumatoriYouHaveNoTicket.Show(
						sceMasterId,
						() =>
						{
							//コイン購入ポップアップ.
							csCoinListPopup.createInstanceFromPrefab((popup, isBought) =>
							{
								//もう一度実行.
								if (isBought)
								{
									moveToStory(stageId, sceMasterId, needCoin, isLast, isMindLiar, isQuiz, evCancel, swapData, isFromHome);
								}
								else if (evCancel != null)
								{
									evCancel();
								}
							});
						},
						() =>
						{
							//もう一度実行.
							moveToStory(stageId, sceMasterId, needCoin, isLast, isMindLiar, isQuiz, evCancel, swapData, isFromHome);
						},
						() =>
						{
							if (evCancel != null)
							{
								evCancel();
							}
						});
                }
                else
                {
                    // Unlike the manual branch, the confirmed start here passes isFromHome, so the
                    // animation depends on where the call came from.
                    csSumatoriAskWhetherUseCoinPopup.Show(
						stageId,
						needCoin,
						() =>
						{
							moveToStoryMain(stageId, needCoin, isFromHome);
						},
						() =>
						{
							if (evCancel != null)
							{
								evCancel();
							}
						});
                }
            }
            else
            {
                // ログイン券に到達
                moveToStoryMain(stageId, needCoin, isFromHome);
            }
        }
    }

	/// <summary>トップ画面の1列目（-01_01）から開始する場合の処理
	/// 			  コインが足りない場合は、コイン購入処理を行う
	/// </summary>
	/// <param name="stageId"></param>
	public static void moveToStoryFromFirstRow(string stageId)
	{
		// sceMaster取得
		SumatoriSceneData data = C.GM().StrMgr.SceMaster.getSumatoriMasterWithStageId(stageId);
		// Missing master data sends the player back to the title with an error, and no popup
		// follows.
		if (data == null) 
		{
			C.GM().MoveTitleFromDataError(csGameManager.GetLocalString("ER000023"),7508);
			return;
		}

		// 消費コイン
		int needCoin = data.ConsumedHp;
		// サブタイトル取得
		string sceMasterId = data.SceMasterId;

		// Same manual and auto branches as moveToStory, with the animation always requested
		// (true), no evCancel to call, and no login-coin comparison in auto mode.
		if (!C.GM().GameInfo.AutoUseTicket)
		{
			if (needCoin <= 0)
			{
				//コインが不要.
				moveToStoryMain(sceMasterId, needCoin, true);
			}
			else if (needCoin > GM.GameInfo.StatusInfo.Coin)
			{
				//コイン不足でエラー.
				csSumatoriYouHaveNoTicket.Show(
					sceMasterId,
					() =>
					{
						//コイン購入ポップアップ.
						csCoinListPopup.createInstanceFromPrefab((popup, isBought) =>
						{
							//もう一度実行.
							if (isBought)
							{
								// Only a completed purchase retries; closing the coin list without
								// buying ends the flow, since there is no cancel callback here.
								moveToStoryFromFirstRow(stageId);
							}
						});
					},
					() =>
					{
						//もう一度実行.
						moveToStoryFromFirstRow(stageId);
					},
					() =>
					{
					});
			}
			else
			{
				// Confirmation is asked only in manual mode; the auto branch below starts without
				// asking when coins suffice.
				csSumatoriAskWhetherUseCoinPopup.Show(
					stageId,
					needCoin,
					() =>
					{
						moveToStoryMain(stageId, needCoin, true);
					},
					() =>
					{
					}
				);
			}
		}
		// コインが足りなかったらコイン購入を促す
		else 
		{
			// Auto mode compares with Coin alone: needCoin 3 with 3 coins starts at once, and with
			// 2 coins opens the not-enough popup.
			if (needCoin > GM.GameInfo.StatusInfo.Coin)
			{
				//コイン不足でエラー.
				csSumatoriYouHaveNoTicket.Show(
					sceMasterId,
					() =>
					{
						//コイン購入ポップアップ.
						csCoinListPopup.createInstanceFromPrefab((popup, isBought) =>
						{
							//もう一度実行.
							if (isBought)
							{
								moveToStoryFromFirstRow(stageId);
							}
						});
					},
					() =>
					{
						//もう一度実行.
						moveToStoryFromFirstRow(stageId);
					},
					() =>
					{
					});
			}
			else
			{
				moveToStoryMain(sceMasterId, needCoin, true);
			}
		}
	}

    /// <summary>
    /// 推理 次のストーリーへ移動
    /// </summary>
    /// <param name="prevStatus"></param>
    /// <param name="storyType"></param>
    /// <param name="sceneId"></param>
    /// <param name="isHead"></param>
    public static void moveNextStory(csGameManager.SceneState prevStatus, StoryType storyType, string sceneId, bool isHead)
    {
        // Builds the same load data as GameHandlerDetectSec.moveNextStory: use flag cleared and
        // isHead stored as the deduction data.
        csLoadStorySwapData data = new csLoadStorySwapData(prevStatus, (byte)storyType, 0, sceneId);
        data.setDetectData(isHead);
        data.setUseTicketFlag(false, 0);
        GM.MoveScene(csGameManager.SceneState.LOAD_STORY, data);
    }

    /// <summary>
    /// 推理モードのストーリー移動処理
    /// </summary>
    public static void moveToStory(string stageID, bool isHead = false, bool isReinvestigaion = false, bool isLast = false, bool isMindLiar = false, GameHandler.Proc evCancel = null, csStoryResultSwapData swapData = null)
    {
        csGameInfo gameInfo = GameHandler.GM.GameInfo;

        // This overload has no quiz or coin step: last wins over mind-liar, and anything else
        // loads through GameHandlerDetectSec.moveNextStory.
        if (isLast)
        {
            //遷移先のシーンで使用するので一度保持しておく。
            if (swapData != null)
            {
                // Supplied swap data is forwarded untouched; unlike moveToLiar, its story type
                // isn't set.
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
            }
            else
            {
                // Fresh data uses the SumatoriLiars result type with NONE as the previous state
                // and stageID as its stage.
                csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.SumatoriLiars);
				data.DetectData.setLiartStageId(stageID);
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
            }
        }
        else if (isMindLiar)
        {
            //遷移先のシーンで使用するので一度保持しておく。
            if (swapData != null)
            {
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, swapData);
            }
            else
            {
                csStoryResultSwapData data = new csStoryResultSwapData(csGameManager.SceneState.NONE, 0, 0, csStoryResult.StoryResultType.SumatoriMindLiar);
				data.DetectData.setLiartStageId(stageID);
                GameHandler.GM.MoveSceneNoStack(csGameManager.SceneState.STORY_RESULT, data);
            }
        }
        else
        {
            GameHandlerDetectSec.moveNextStory(csGameManager.SceneState.STORY_MAP, StoryType.MAINSTORY, stageID, isHead);
        }
    }

    /// <summary>
    /// 購入処理(ファイル).
    /// </summary>
    /// <param name="coinId"></param>
    /// <param name="stageId"></param>
    /// <param name="next"></param>
    /// <param name="cancel"></param>
    public static void buyFile(string coinId, string stageId, GameHandler.Proc next, GameHandler.Proc cancel = null)
    {
        // Same gating as GameHandlerDetectSec.buyFile, but here cancel is optional and the
        // Sumatori purchase popup is shown.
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

        StoryInfoDetect storuInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        csSumatoriBuyFilePopup.Show(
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
    public static void buyEnding(string coinId, string sceMasterId, GameHandler.Proc next, GameHandler.Proc cancel = null)
    {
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
        // Same id trimming: "03_99_01_02_04" yields "03_99_01" and then "03_01_01" as the file
        // key.
        if (!string.IsNullOrEmpty(sceMasterId) && sceMasterId.Length == "01_01_01_01_01".Length)
        {
            thumbnailscenarionum = sceMasterId.Substring(0, "01_01_01".Length);
            thumbnailscenarionum = thumbnailscenarionum.Replace("_99_", "_01_");
        }
        StoryInfoDetect storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        DetectFileData data = storyInfo.GetFileData(thumbnailscenarionum);
        string thumbnail = data.Thumbnail;

        // Shows the Sumatori ending popup. Past the free paths above, next and cancel are called
        // only from its buttons.
        csSumatoriBuyEndingPopup.Show(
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
