/*
 * Shows a purchase dialog for a scenario ending and carries the purchase through. Show loads the
 * prefab and calls SetData, which fills the labels and thumbnail and adds a handler that clears
 * the file's coin id. Show then appends the caller's confirm callback to OnCompleteBuy, stores the
 * cancel callback in te and raises the panel above the foreground. On confirm, DoBuyFileOrEnding
 * spends one free coin through a server request when the player has any, and otherwise starts a
 * store purchase. Both success paths run OnCompleteBuy and then close the popup with OnBack.
 */
using System;
using UI.Popup;
using UnityEngine;

public class csSumatoriBuyEndingPopup : csPopupComponentBase
{

    #region Serialize

    [Header("Texture")]
    public UITexture Thumbnail;

    [Header("Label")]
    public UILabel TitleLabel;
    public UILabel MessageLabel;
    public UILabel NumberLabel;
    public UILabel PriceLabel;

    #endregion Serialize

    public Action OnCompleteBuy;
    private string coinId;

    /// <summary>
    /// The panel depth is one above the current foreground depth, so a foreground of 10 gives 11
    /// and the popup draws on top.
    /// </summary>
    public static csSumatoriBuyEndingPopup Show(string fileThumbnail, string coinId, DetectScenarioData data, Action confirmCallback, Action CancelCallback)
    {
        var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriBuyEndingPopup>(C.MAINROOT(), "Popup", "SumatoriBuyEndingPopup");
        comp.SetData(coinId, data, fileThumbnail);
        comp.OnCompleteBuy += confirmCallback;
        comp.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        comp.GetComponent<UIPanel>().depth = ++depth;
        return comp;
    }

    protected void SetData(string coinId, DetectScenarioData data, string fileThumbnail)
    {
        // coinInfo here only feeds the price label; DoBuyFileOrEnding looks the coin up again by
        // the stored coinId.
        csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithCoinId(coinId);
        // Only AnotherEnding and Ending give a name; any other type gives an empty string, so the
        // title label holds only " 購入".
        string endingName = stringFromDetectscenariotypeForEnding(data.Type);

        string title = "File:" + fileThumbnail;

        this.coinId = coinId;

        // The scenario master id is turned into a stage id to find the file record; the handler
        // below captures that record, so a completed purchase sets its CoinId to "-1".
        StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        DetectFileData file = detect.GetFileData(detect.ConvertSceMasterIdToStageId(data.SceMasterId));

        // This is appended with += to OnCompleteBuy, and Show then appends the confirm callback
        // with +=, so both handlers run on that delegate.
        this.OnCompleteBuy += () =>
                {
                    file.CoinId = "-1";
                };

        TitleLabel.text = endingName + " 購入";
        NumberLabel.text = title + " " + endingName;
        PriceLabel.text = "¥" + coinInfo.Price.ToString();
        MessageLabel.text = title + "のもう一つのエンディング\n" + endingName + "を購入しますか？";

        string stringType = csPopupComponentBase.stringFromDetectscenariotype(data.Type);
        // The thumbnail path joins the scenario type string and the thumbnail name, so a type
        // string "X" with thumbnail "05" loads "THUMB/X_05".
        string url = stringType + "_" + fileThumbnail;
        string target = "THUMB/" + url;

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(target);
        Thumbnail.mainTexture = tex;
    }

    public void OnPressedCancelButton()
    {
        if (this.te != null)
        {
            this.te();
        }
        this.OnBack();
    }

    public void OnPressedConfirmButton()
    {
        this.DoBuyFileOrEnding();
    }


    // 残り回数（１コイン：必要回数）
    private int tickets()
    {
        // The free-coin count from the player status; any value above zero makes DoBuyFileOrEnding
        // take the free-coin path.
        return (C.GM().GameInfo.StatusInfo.FreeCoin);
    }

    /// <summary>
    /// With at least one free coin it asks the server to spend exactly one; otherwise it starts a
    /// store purchase at the coin's price and subscribes handlers for the outcome.
    /// </summary>
    protected virtual void DoBuyFileOrEnding()
    {
        csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(coinId);

        int t = this.tickets();
        if (t > 0)
        {
            this.sendBuyFileWithFreeCoin(this.coinId, 1);
        }
        else
        {
            C.GM().BuyCoin.buyCoin(coinInfo.Price, coinInfo.CoinId);
            // Both outcome handlers call RemoveEvents before closing, so these subscriptions end
            // with this purchase; success runs OnCompleteBuy, an invalid purchase runs the cancel
            // callback instead.
            C.GM().BuyCoin.evCompleteBuyPop += () =>
                    {
                        if (this.OnCompleteBuy != null)
                        {
                                this.OnCompleteBuy();
                        }
                        C.GM().BuyCoin.RemoveEvents();
                        this.OnBack();
                    };
            C.GM().BuyCoin.evInvalidBuyPop += () =>
                    {
                        if (this.te != null)
                        {
                            this.te();
                        }
                        C.GM().BuyCoin.RemoveEvents();
                        this.OnBack();
                    };
        }

    }


    // 無料コイン使用
    protected void sendBuyFileWithFreeCoin(string coinId, int ticketCount)
    {
        // The request body is a flat key/value array: coin_id, then cnt, the number of free coins
        // to spend.
        string[] aPack = { "coin_id", coinId,
                           "cnt", ticketCount.ToString()};

        GM.NetMgr.SendPacket(aPack, csNetManager.Url_Type.ShopBuyFileWithFreeCoin, gameObject, this.receiveData, this.receiveErrorData);
    }

    /// <summary>
    /// A null or empty body returns false; every other body returns true, even when the result
    /// check fails and nothing is updated.
    /// </summary>
    protected bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
        {
            return false;
        }

        JSONObject jsonObj = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jsonObj))
        {
            switch (type)
            {
                case csNetManager.Url_Type.ShopBuyFileWithFreeCoin:
                    {
                        //無料コインデータ更新
                        csGameManager.jsoParsingDirectItemCommonParameter(jsonObj);
                        // The free-coin count and expiry are overwritten with the server's values,
                        // not decremented locally.
                        int freeCoin = jsoUtil.jsoIntRead(jsonObj, "res_data", "free_coin");
                        string expireDate = jsoUtil.jsoStringRead(jsonObj, "res_data", "free_coin_expire_date");
                        C.GM().GameInfo.StatusInfo.FreeCoin = freeCoin;
                        C.GM().GameInfo.StatusInfo.FreeCoinExpireDate = expireDate;

                        //長めのアニメーションする演出を入れるかも。
                        //なので、買った判定は通信後。
                        string boughtStageId = jsoUtil.jsoStringRead(jsonObj, "res_data", "bought_free_stage_id");
                        StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                        // detect is null when no detect story is current; then only the coin
                        // status is updated.
                        if (detect != null)
                        {
                            detect.BoughtFreeStageId = boughtStageId;
                        }

                        //完了通知
                        if (this.OnCompleteBuy != null)
                        {
                            this.OnCompleteBuy();
                        }

                        this.OnBack();
                    }
                    break;
                default:
                    break;
            }
        }

        return true;
    }

    /// <summary>
    /// Shows the server's res_message in an OK popup and leaves this popup open; an empty body
    /// returns false and shows nothing.
    /// </summary>
    protected bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
    {
        if (string.IsNullOrEmpty(jsonStr))
        {
            return false;
        }

        JSONObject jsonObj = new JSONObject(jsonStr);

        string messageText = jsoUtil.jsoStringRead(jsonObj, "res_message");

        //エラー表示
        csPopup.showPopupOK(string.Empty, string.Empty, messageText, null, string.Empty);

        return true;
    }

    /// <summary>
    ///  エンディング
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private static string stringFromDetectscenariotypeForEnding(DetectScenarioType type)
    {
        string result;
        switch (type)
        {
            case DetectScenarioType.AnotherEnding:
                result = "AnotherEnd";

                break;
            case DetectScenarioType.Ending:
                result = "TrueEnd";

                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }
}
