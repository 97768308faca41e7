using UnityEngine;

/// <summary>
/// Offer of the recommended coin on a detective stage: titles, message, character and banner
/// images, and a buy button for the special coin. A finished purchase raises evFinishedBuyCoin,
/// closing without buying raises evCancel.
/// </summary>
public class csRecommandCoinDetectPopup : csPopupComponentBase
{
	public delegate void FinishedBuyCoin();
	public delegate void Cancel();

	public event FinishedBuyCoin evFinishedBuyCoin;
	public event Cancel evCancel;

	[SerializeField] private UILabel _labelTitle;
	[SerializeField] private UILabel _labelSubTitle;
	[SerializeField] private UILabel _labelMessage;
	[SerializeField] private UITexture _texChar;
	[SerializeField] private UITexture _texBanner;
	[SerializeField] private GameObject _objBtnBuy;

	private csRecommandCoinDetectInfo _info;
	private string _eventName = string.Empty;

	public static csRecommandCoinDetectPopup createInstanceFromPrefab()
	{
		csRecommandCoinDetectPopup popup = csAssistFunc.LoadTargetProjectPrefab<csRecommandCoinDetectPopup>(C.MAINROOT(), "Common", "RecommandCoinDetectPopup");
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		return popup;
	}

	/// <summary>
	/// stageId plus suffix (such as "_99_START") names the place of the offer in the analytics
	/// events.
	/// </summary>
	public void setData(csRecommandCoinDetectInfo info, string stageId, string suffix)
	{
		_info = info;
		_eventName = stageId + suffix;
		if (info == null)
		{
			_objBtnBuy.SetActive(false);
			return;
		}

		bool isCongratulation = !string.IsNullOrEmpty(info.TitleCongratulation);
		_labelTitle.text = isCongratulation ? info.TitleCongratulation : info.TitlePlaying;
		_labelSubTitle.text = isCongratulation ? string.Empty : info.TitleNext;
		_labelMessage.text = info.Message;
		if (!string.IsNullOrEmpty(info.ImgNameChar))
		{
			_texChar.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(info.ImgNameChar);
		}
		if (!string.IsNullOrEmpty(info.ImgNameBanner))
		{
			_texBanner.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(info.ImgNameBanner);
		}
		// Only an offer with a special coin can be bought; a congratulation just informs.
		_objBtnBuy.SetActive(!string.IsNullOrEmpty(info.SpecialCoinId));

		GAManager.SendEvent("Recommand", "Show", _eventName);
	}

	public void OnBuy()
	{
		if (_info == null || string.IsNullOrEmpty(_info.SpecialCoinId))
		{
			return;
		}
		csCoinInfo coin = GM.StrMgr.Coin.getCoinInfoWithCoinId(_info.SpecialCoinId);
		if (coin == null)
		{
			return;
		}
		GAManager.SendEvent("Recommand", "Buy", _eventName);
		GM.BuyCoin.buyCoin(coin.Price, coin.CoinId);
		GM.BuyCoin.evCompleteBuyPop += () =>
		{
			GM.BuyCoin.RemoveEvents();
			OnBack();
			if (evFinishedBuyCoin != null)
			{
				evFinishedBuyCoin();
			}
		};
		GM.BuyCoin.evInvalidBuyPop += () =>
		{
			GM.BuyCoin.RemoveEvents();
		};
	}

	public void OnCancel()
	{
		if (evCancel != null)
		{
			evCancel();
		}
		OnBack();
	}

	protected override void MasterOnClose(GameObject go)
	{
		if (evCancel != null)
		{
			evCancel();
		}
		base.MasterOnClose(go);
	}
}
