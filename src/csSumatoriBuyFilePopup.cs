/*
 * Shows a purchase dialog for a locked file and completes the purchase with a free coin or a store
 * payment. Show loads the prefab and calls SetData, which fills the labels and thumbnail and, by
 * the player's free-coin count, shows either the ticket group or the payment group. SetData also
 * adds a handler that clears the file's coin id. Show then appends the caller's confirm callback
 * and stores the cancel callback in te. Confirming spends one free coin through the server or
 * starts a store purchase, and each success runs OnCompleteBuy and closes with OnBack.
 */
using System;
using UI.Popup;
using UnityEngine;

public class csSumatoriBuyFilePopup : csPopupComponentBase
{
    #region Serialize

    [Header("Groups")]
    public GameObject gameobjectIAP;
    public GameObject gameobjectTickets;

    [Header("Texture")]
    public UITexture Thumbnail;

    [Header("Label")]
    public UILabel MessageLabel;
    public UILabel NumberLabel;
    public UILabel QuestionLabelIAP;
    public UILabel QuestionLabelTicket;
    public UILabel PriceLabel;
    public UILabel TicketCountLabel;

    #endregion Serialize

    public Action OnCompleteBuy;
    protected string coinId;

    DetectFileData fileData;
    
    protected override void Start()
    {
        base.Start();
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

    public static csSumatoriBuyFilePopup Show(string coinId, DetectFileData data, Action confirmCallback, Action CancelCallback)
    {
        const string resPath = "Popup";
        const string resName = "SumatoriBuyFilePopup";
		var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriBuyFilePopup>(C.MAINROOT(), resPath, resName);
        comp.SetData(coinId, data);
        comp.OnCompleteBuy += confirmCallback;
        comp.te = CancelCallback;
        int depth = csAssistFunc.getForegroundDepth();
        // Depth is the foreground depth plus one, so this panel sits above whatever is currently
        // shown.
        comp.GetComponent<UIPanel>().depth = ++depth;
        return comp;
    }

    /// <summary>
    /// Show calls this before it adds the confirm callback to OnCompleteBuy, so the handler that
    /// marks the file as owned runs alongside the confirm callback.
    /// </summary>
    protected void SetData(string coinId, DetectFileData data)
    {
        // coinId is what DoBuyFileOrEnding buys, while the price shown below comes from the coin
        // looked up by data.CoinId.
        this.coinId = coinId;
        fileData = data;

        csCoinInfo coinInfo = GM.StrMgr.Coin.getCoinInfoWithCoinId(fileData.CoinId);

        // The lambda captures data, so after a purchase this same DetectFileData instance has
        // CoinId set to "-1".
        this.OnCompleteBuy += () =>
                {
                    data.CoinId = "-1";
                };

        string title = "File:" + data.Thumbnail;

        NumberLabel.text = title;

        string tpiFile = "buyfile_";
        // For thumbnail "12" this loads "THUMB/buyfile_12".
        string target = "THUMB/" + tpiFile + data.Thumbnail;

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(target);
        Thumbnail.mainTexture = tex;

        MessageLabel.text = "続きは" + title + "を購入することでお楽しみいただけます。";


        // 残り回数
        int tickets = this.tickets();
        // With 3 free coins the ticket group shows and the count label reads "3"; with 0 the
        // payment group shows instead, so exactly one group is active.
        bool hasTicket = tickets > 0;

        gameobjectIAP.SetActive(!hasTicket);
        gameobjectTickets.SetActive(hasTicket);

        if (hasTicket)
        {
            TicketCountLabel.text = tickets.ToString();

            // Prepends the title to the label's existing text, so the prefab's text serves as the
            // rest of the question.
            QuestionLabelTicket.text = title + this.QuestionLabelTicket.text;

        }
        else
        {
            QuestionLabelIAP.text = title + this.QuestionLabelIAP.text;
            // Without coin info the price falls back to data.Price, shown without the yen sign.
            if (coinInfo != null)
            {
                PriceLabel.text = "¥" + coinInfo.Price.ToString();
            }
            else
            {
                PriceLabel.text= data.Price.ToString();
            }
            
        }
        
    }


    // 残り回数（１コイン：必要回数）
    private int tickets()
    {
        return (C.GM().GameInfo.StatusInfo.FreeCoin);
    }

    /// <summary>
    /// coinInfo is only dereferenced on the store path, which is taken when no free coins remain.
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
            // Each outcome handler calls RemoveEvents and closes the popup; success runs
            // OnCompleteBuy, failure runs the cancel callback.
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
        // Sends coin_id and cnt as alternating keys and values; replies go to receiveData, errors
        // to receiveErrorData.
        string[] aPack = { "coin_id", coinId,
                           "cnt", ticketCount.ToString()};

        GM.NetMgr.SendPacket(aPack, csNetManager.Url_Type.ShopBuyFileWithFreeCoin, gameObject, this.receiveData, this.receiveErrorData);
    }

    /// <summary>
    /// Only a ShopBuyFileWithFreeCoin reply that passes the result check changes state: it stores
    /// the new free-coin count, expiry and bought stage id, runs OnCompleteBuy and closes. An empty
    /// body returns false, every other case true.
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
                        int freeCoin = jsoUtil.jsoIntRead(jsonObj, "res_data", "free_coin");
                        string expireDate = jsoUtil.jsoStringRead(jsonObj, "res_data", "free_coin_expire_date");
                        C.GM().GameInfo.StatusInfo.FreeCoin = freeCoin;
                        C.GM().GameInfo.StatusInfo.FreeCoinExpireDate = expireDate;

                        //長めのアニメーションする演出を入れるかも。
                        //なので、買った判定は通信後。
                        string boughtStageId = jsoUtil.jsoStringRead(jsonObj, "res_data", "bought_free_stage_id");
                        StoryInfoDetect detect = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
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
    /// Displays the server's res_message in an OK popup while this popup stays open; an empty body
    /// returns false.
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
}
