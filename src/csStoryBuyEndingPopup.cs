/*
 * Popup that sells an ending for a story file. Show loads the BuyEndingPopup prefab and fills its
 * labels and thumbnail from the scenario data. It adds the confirm callback to OnCompleteBuy and
 * keeps the cancel callback in te. Confirming spends one free coin through a server request when
 * the player has any, and otherwise starts a paid coin purchase. Each success path invokes
 * OnCompleteBuy and closes the popup, while a failed paid purchase invokes te instead.
 */
using UnityEngine;

using System;

public class csStoryBuyEndingPopup : csPopupComponentBase
{	
	[Header("Texture")]
	public UITexture Thumbnail;

	[Header("Label")]
	public UILabel TitleLabel;
	public UILabel MessageLabel;
	public UILabel NumberLabel;
	public UILabel PriceLabel;

	public Action OnCompleteBuy;

	string coinId;

	public static csStoryBuyEndingPopup Show(string fileThumbnail, string coinId, DetectScenarioData data, Action confirmCallback, Action CancelCallback)
	{

		csStoryBuyEndingPopup page = csAssistFunc.LoadTargetProjectPrefab<csStoryBuyEndingPopup>(
			C.MAINROOT(), 
			"StoryMapDetail", 
			"BuyEndingPopup"
			);

		// SetData runs before the confirm callback is added, so its own handler on OnCompleteBuy
		// is invoked first when a purchase completes.
		page.SetData(coinId, data, fileThumbnail);
		page.OnCompleteBuy += confirmCallback;
		page.te = CancelCallback;

		int depth = csAssistFunc.getForegroundDepth();
		page.GetComponent<UIPanel>().depth = ++depth;
		return page;
	}

	protected void SetData(string coinId, DetectScenarioData data, string fileThumbnail)
	{

		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(coinId);
		string typeName = stringFromDetectscenariotypeForEnding(data.Type);
		string fileNumber = "File:" + fileThumbnail;
		this.coinId = coinId;

		// completeSetting
		StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		DetectFileData fileData = info.GetFileData(info.ConvertSceMasterIdToStageId(data.SceMasterId));
		// On a completed purchase the file's CoinId is set to "-1"; fileData is looked up here,
		// when the popup is shown, not when the purchase finishes.
		OnCompleteBuy += ( () => {
				fileData.CoinId = "-1";
		});

		// ------------------------------------ SET TEXT

		TitleLabel.text = typeName + " 購入";
		NumberLabel.text = fileNumber + " " + typeName;
		PriceLabel.text = "¥" + coinInfo.Price.ToString();
		MessageLabel.text = fileNumber + "のもう一つのエンディング\n" + typeName +  "を購入しますか？";

		// ------------------------------------ SET TEXTURE
		string fileType = csPopupComponentBase.stringFromDetectscenariotype(data.Type);
		// The thumbnail name joins the scenario type string and the thumbnail name with an
		// underscore and is loaded from THUMB/, so a thumbnail of 03 loads the type string
		// followed by _03.
		string fileName = fileType + "_" + fileThumbnail;
		string path = "THUMB/" + fileName;
		Texture2D thumbnailTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
		Thumbnail.mainTexture = thumbnailTexture;
	}


	/// <summary>
	/// Declared with new, so it hides the base method of the same name; the cancel callback, when
	/// present, runs before the popup closes.
	/// </summary>
	new public void OnPressedCancelButton()
	{
		if (te != null)
		{
			te();
		}
		OnBack();
	}

	#region Private mothods
	new public void OnPressedConfirmButton()
	{
		DoBuyFileOrEnding();
	}

	int tickets()
	{
		return C.GM().GameInfo.StatusInfo.FreeCoin;
	}

	protected virtual void DoBuyFileOrEnding()
	{
		csCoinInfo coinInfo = C.GM().StrMgr.Coin.getCoinInfoWithCoinId(coinId);

		// Any free coin sends the purchase to the server with a count of one; with none left, the
		// coin's price is charged through BuyCoin.
		int tickets = this.tickets();

		// packetTicket
		if (tickets > 0)
		{
			sendBuyFileWithFreeCoin(coinId, 1);
		}
		else
		{
			C.GM().BuyCoin.buyCoin(coinInfo.Price, coinInfo.CoinId);
			// Both handlers end with RemoveEvents, so whichever of success or failure fires clears
			// the subscriptions before the popup closes.
			C.GM().BuyCoin.evCompleteBuyPop += () =>
			{
				if (OnCompleteBuy != null)
				{
					OnCompleteBuy();
				}
				C.GM().BuyCoin.RemoveEvents();
				OnBack();
			};
			
			C.GM().BuyCoin.evInvalidBuyPop += () =>
			{
				if (te != null)
				{
					te();
				}
				C.GM().BuyCoin.RemoveEvents();
				OnBack();
			};
		}
	}

	// コイン購入コード引き渡し
	protected void sendBuyFileWithFreeCoin(string coinId, int ticketCount)
	{
		// Parameters go as alternating key and value strings: coin_id with the id, then cnt with
		// the count.
		var param = new string[]
		{
			"coin_id", coinId ,
			"cnt", ticketCount.ToString(),
		};

		GM.NetMgr.SendPacket(param , 
		                     csNetManager.Url_Type.ShopBuyFileWithFreeCoin, 
		                     this.gameObject,
		                     receiveData,
		                     receiveErrorData);
	}
	
	protected bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		// An empty reply returns false; a reply that fails jsoResultCheck still returns true but
		// leaves the popup open and invokes nothing.
		if (jsonStr == null || jsonStr.Equals(string.Empty))
			return false;
			
		JSONObject jso = new JSONObject (jsonStr);
		if (jsoUtil.jsoResultCheck (jso))
		{	
			switch (type)
			{
			case csNetManager.Url_Type.ShopBuyFileWithFreeCoin:
			{
				csGameManager.jsoParsingDirectItemCommonParameter (jso);
			
				int freeCoin = jsoUtil.jsoIntRead(jso, "res_data", "free_coin");
				string expireDate = jsoUtil.jsoStringRead(jso, "res_data", "free_coin_expire_date");
				
				// The server's remaining free coins and their expiry replace the local status, and
				// the bought stage id is stored on the current story info when there is one.
				C.GM ().GameInfo.StatusInfo.FreeCoin = freeCoin;
				C.GM ().GameInfo.StatusInfo.FreeCoinExpireDate = expireDate;
				
				string boughtStageId = jsoUtil.jsoStringRead(jso, "res_data", "bought_free_stage_id");
				StoryInfoDetect storyInfo = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
				if (storyInfo != null)
				{
					storyInfo.BoughtFreeStageId = boughtStageId;
				}
				
				if (OnCompleteBuy != null)
				{
					OnCompleteBuy();
				}
				OnBack();	
			}
			break;
			}
		}
			
		return true;
	}
	
	protected bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty (jsonStr))
			return false;
			
		JSONObject jso = new JSONObject(jsonStr);
		string resMessage = jsoUtil.jsoStringRead(jso, "res_message");

		// The server's res_message is shown in an OK popup, and this popup stays open.
		csPopup.showPopupOK(string.Empty, string.Empty, resMessage, null, string.Empty);
		return true;
	}
	#endregion

	static string stringFromDetectscenariotypeForEnding(DetectScenarioType type)
	{
		string rslt;
		// Only the two ending types have a name; any other type gives an empty string, which
		// leaves the title as just the purchase word.
		switch (type)
		{
		case DetectScenarioType.AnotherEnding:
			rslt = "AnotherEnd";
			break;
		case DetectScenarioType.Ending:
			rslt = "TrueEnd";
			break;
		default:
			rslt = string.Empty;
			break;
		}
		return rslt;
	}
}
