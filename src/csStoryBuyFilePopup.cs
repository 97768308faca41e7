/*
 * Shows the purchase prompt for a locked story file and carries out the purchase. Show loads the
 * prefab and calls SetData, then appends the caller's confirm callback. SetData swaps in the sale
 * coin id during an active sale for this stage, and picks the ticket group when FreeCoin is above
 * zero, otherwise the in-app purchase group. On confirm, DoBuyFileOrEnding either sends a
 * free-ticket request, whose response receiveData applies, or starts a coin purchase through
 * BuyCoin and waits for its completion or failure events. Every successful path runs OnCompleteBuy
 * and then closes the popup with OnBack.
 */
using System;

using UnityEngine;

public class csStoryBuyFilePopup : csPopupComponentBase
{
    protected override void Start()
    {
        base.Start();
    }
    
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
	public UISprite SaleBadgeSprite;
	public UISprite SalePriceSprite;

    /// <summary>
    /// Multicast delegate. SetData adds the handler that clears the file's coin ids, and Show then
    /// adds the caller's confirm callback.
    /// </summary>
    public System.Action OnCompleteBuy;

    /// <summary>
    /// Set by SetData, and replaced by fileData.SaleCoinId during a sale. It is used both for the
    /// price lookup and for the purchase request, so a sale price is charged consistently.
    /// </summary>
    protected string coinId;

    private DetectFileData fileData;
    private bool _isSale = false;

    /// <summary>
    /// Runs te if it is set, then closes the popup.
    /// </summary>
    public void OnPressedCancelButton()
    {
        if (te != null)
        {
            te();
        }

        OnBack();
    }
    
    public void OnPressedConfirmButton()
    {
        DoBuyFileOrEnding();
    }

    /// <summary>
    /// SetData must run before the += of confirmCallback so that the coin-id clearing handler comes
    /// first in OnCompleteBuy. CancelCallback is stored in te.
    /// </summary>
    public static csStoryBuyFilePopup Show(string coinId, DetectFileData data, System.Action confirmCallback, System.Action CancelCallback)
    {
        csStoryBuyFilePopup popup = csAssistFunc.LoadTargetProjectPrefab<csStoryBuyFilePopup>(C.MAINROOT(), "StoryMapDetail", "BuyFilePopup");
        popup.SetData(coinId, data);
        popup.OnCompleteBuy += confirmCallback;
        popup.te = CancelCallback;

        int depth = csAssistFunc.getForegroundDepth();
        // The pre-increment puts the panel one above the current foreground, so a foreground depth
        // of 10 gives this panel depth 11.
        popup.GetComponent<UIPanel>().depth = ++depth;

        return popup;
    }

    protected void SetData(string coinId, DetectFileData data)
    {
        this.coinId = coinId;
        fileData = data;

        // セールの時はバッジを付ける
        {
            StoryInfoDetect storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
            // Every part must hold for the sale branch: story info and file data exist, a sale
            // stage id is set, the sale time is active, and that id equals this file's SceStageId.
            if (storyInfo != null && fileData != null &&
                storyInfo.NowSaleStageId != null && storyInfo.IsNowSaleTime &&
                storyInfo.NowSaleStageId.Equals(fileData.SceStageId))
            {
                _isSale = true;
                this.coinId = fileData.SaleCoinId;
            }
        }

        // The lookup uses this.coinId after the possible sale swap, so during a sale it finds the
        // sale coin's info. It may be null, which the price branch below handles.
        csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(this.coinId);
        // This is appended with +=. Show appends its callback after SetData returns, so this
        // handler runs first.
        OnCompleteBuy += () =>
        {// ストーリー画面の表示更新のために購入しファイルのcoinIdをクリアする
            fileData.CoinId = "-1";
            fileData.SaleCoinId = "-1";
        };

        // With Thumbnail "12" this gives "File:12" here and the texture path "THUMB/buyfile_12"
        // below.
        string fileNumber = "File:" + fileData.Thumbnail;
        NumberLabel.text = fileNumber;

        string type = "buyfile_";
        string path = "THUMB/" + type + fileData.Thumbnail;

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
        Thumbnail.mainTexture = tex;

        MessageLabel.text = "続きは" + fileNumber + "を購入することでお楽しみいただけます。";

        // The ticket count alone decides the mode: any positive count shows the ticket group and
        // hides the in-app purchase group.
        int ticketCount = tickets();
        bool hasTicket = (ticketCount > 0);

        gameobjectIAP.SetActive(!hasTicket);
        gameobjectTickets.SetActive(hasTicket);

        if (hasTicket)
        {
            TicketCountLabel.text = ticketCount.ToString();
            // Prepends the file number to whatever text the prefab label already holds.
            QuestionLabelTicket.text = fileNumber + QuestionLabelTicket.text;
        }
        else
        {
            QuestionLabelIAP.text = fileNumber + QuestionLabelIAP.text;

            if (coinInfo != null)
            {
                // A found coin info gives a yen price. Otherwise the file's own Price is shown
                // without a currency sign.
                PriceLabel    .text = "¥" + coinInfo.Price.ToString();
            }
            else
            {
                PriceLabel    .text = fileData.Price.ToString();
            }
        }

        // セールの時はバッジを付ける
        if (_isSale)
        {
            // A sale clears the price text whichever group is showing, and the two sale sprites
            // take its place.
            PriceLabel.text = string.Empty;
            SaleBadgeSprite.gameObject.SetActive(true);
            SalePriceSprite.gameObject.SetActive(true);
        }
        else
        {
            SaleBadgeSprite.gameObject.SetActive(false);
            SalePriceSprite.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The ticket count is the FreeCoin value in the status info, as last stored locally.
    /// </summary>
    private int tickets()
    {
        return C.GM().GameInfo.StatusInfo.FreeCoin;
    }

    /// <summary>
    /// コインを購入し、コールバック処理を実行。
    /// </summary>
    protected virtual void DoBuyFileOrEnding()
    {
        // Tickets take priority. With a count above zero the coin info is never consulted, and a
        // null info only matters for the paid path.
        csCoinInfo info = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(this.coinId);

        int ticket = this.tickets();
        if (ticket > 0)
        {
            // Spends one ticket. The server reply arrives in receiveData, or in receiveErrorData
            // on failure.
            sendBuyFileWithFreeCoin(this.coinId, 1);
        }
        else
        {
            // Without coin info the method returns with nothing sent and the popup left open.
            if (info == null)
            {
                return;
            }
            // The purchase is started before the event handlers below are added. Each handler
            // calls RemoveEvents before closing the popup.
            C.GM().BuyCoin.buyCoin(info.Price, info.CoinId);
            C.GM().BuyCoin.evCompleteBuyPop += () =>
            {
                if (this.OnCompleteBuy != null)
                {
                    this.OnCompleteBuy();
                }
                C.GM().BuyCoin.RemoveEvents();
                this.OnBack();
            };
            // A failed purchase runs te if set and closes the popup without running OnCompleteBuy.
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



    // 無料チケットを使用する
    protected void sendBuyFileWithFreeCoin(string coinId, int ticketCount)
    {
        // Parameters are a flat key/value sequence: coin_id, then cnt.
        string[] tmpParam = { "coin_id", coinId, "cnt", ticketCount.ToString() };
        C.GM().NetMgr.SendPacket(tmpParam, csNetManager.Url_Type.ShopBuyFileWithFreeCoin, gameObject, receiveData, receiveErrorData);
    }

    /// <summary>
    /// Returns false only for a null or empty body. A body that fails the result check still
    /// returns true, with no state changed and the popup left open.
    /// </summary>
    protected bool receiveData(csNetManager.Url_Type type, string jsonStr)
    {
        if (jsonStr == null || jsonStr.Equals(string.Empty))
            return false;

        JSONObject jso = new JSONObject(jsonStr);
        if (jsoUtil.jsoResultCheck(jso))
        {
            switch (type)
            {
                case csNetManager.Url_Type.ShopBuyFileWithFreeCoin:
                    {
                        csGameManager.jsoParsingDirectItemCommonParameter(jso);

                        // チケットの残り
                        int freeCoin = jsoUtil.jsoIntRead(jso, "res_data", "free_coin");
                        string freeCoinExpireDate = jsoUtil.jsoStringRead(jso, "res_data", "free_coin_expire_date");
                        C.GM().GameInfo.StatusInfo.FreeCoin = freeCoin;
                        C.GM().GameInfo.StatusInfo.FreeCoinExpireDate = freeCoinExpireDate;

                        // ストーリー画面の表示更新のために 購入した FileDetect の sce_stage_id を更新する
                        string boughtFreeStageId = jsoUtil.jsoStringRead(jso, "res_data", "bought_free_stage_id");
                        // Storing the bought stage id lets the story screen update. It is skipped
                        // when no current story info exists.
                        StoryInfoDetect info = GM.GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
                        if (info != null)
                        {
                            info.BoughtFreeStageId = boughtFreeStageId;
                        }

                        // セールチケットの表示更新のために 購入した File の coinId に "-1"を入れる
                        if (this.OnCompleteBuy != null)
                        {
                            // Runs the coin-id clearing handler first, then the caller's confirm
                            // callback, and then closes.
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
    /// Shows the server's res_message in an OK popup. This popup stays open.
    /// </summary>
    protected bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
    {
        if (string.IsNullOrEmpty(jsonStr))
            return false;

        JSONObject jso = new JSONObject(jsonStr);
        string returnsMessage = jsoUtil.jsoStringRead(jso, "res_message");
        csPopup.showPopupOK(string.Empty, string.Empty, returnsMessage, null);

        return true;
    }
}
