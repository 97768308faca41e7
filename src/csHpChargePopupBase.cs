using UnityEngine;

/// <summary>
/// "Not enough tickets" popup. It offers to repair HP with coins (Add), a free charge by
/// sharing (Share), the subscription in the shop, or to give up (No). Each choice closes the popup
/// and runs its callback; Add closes once the repair is done and also raises evComplete. With auto
/// use on and coins in hand, Add is taken at once.
/// </summary>
public class csHpChargePopupBase : csPopupComponentBase
{
	public enum Scene
	{
		Top,
		Story,
	}

	public delegate void FinishedProc();

	public event FinishedProc evComplete;

	[SerializeField] protected UILabel _labelMessage;

	protected Scene _scene = Scene.Top;
	protected int _coin;
	protected int _needHp;
	protected bool _isAutoUseTicket;
	protected string _stageId = string.Empty;

	private FinishedProc _onNo;
	private FinishedProc _onAdd;
	private FinishedProc _onShare;
	private FinishedProc _onSubscription;

	public static csHpChargePopupBase showHpChargePopup(Scene scene, int coin, int needHp, bool isAutoUseTicket, string stageId,
		FinishedProc onNo, FinishedProc onAdd, FinishedProc onShare)
	{
		return showHpChargePopup(scene, coin, needHp, isAutoUseTicket, stageId, onNo, onAdd, onShare, null);
	}

	public static csHpChargePopupBase showHpChargePopup(Scene scene, int coin, int needHp, bool isAutoUseTicket, string stageId,
		FinishedProc onNo, FinishedProc onAdd, FinishedProc onShare, FinishedProc onSubscription)
	{
		csHpChargePopupBase popup = createInstanceFromPrefab<csHpChargePopupBase>();
		popup._scene = scene;
		popup._coin = coin;
		popup._needHp = needHp;
		popup._isAutoUseTicket = isAutoUseTicket;
		popup._stageId = stageId;
		popup._onNo = onNo;
		popup._onAdd = onAdd;
		popup._onShare = onShare;
		popup._onSubscription = onSubscription;
		return popup;
	}

	/// <summary>
	/// Loads the popup of type T; the prefab is named after the class without its "cs" prefix.
	/// </summary>
	public static T createInstanceFromPrefab<T>() where T : csHpChargePopupBase
	{
		string name = typeof(T).Name;
		if (name.StartsWith("cs"))
		{
			name = name.Substring(2);
		}
		T popup = csAssistFunc.LoadTargetProjectPrefab<T>(C.MAINROOT(), "Common", name);
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		popup._coin = C.GM().GameInfo.StatusInfo.Coin;
		return popup;
	}

	protected override void Start()
	{
		base.Start();
		_labelMessage.text = Message();
		if (_isAutoUseTicket && _coin > 0)
		{
			OnAdd();
		}
	}

	protected virtual string Message()
	{
		return csGameManager.GetString("IT000002") + "\n" + _needHp + " / " + _coin;
	}

	public void OnNo()
	{
		close(_onNo);
	}

	/// <summary>
	/// Repairs HP with coins: buys the HP item (t_keyitems hp_item_sale_id); the reply's coins and HP are taken in,
	/// then the popup closes. Without coins it offers the coin shop instead; a refusal shows the server's message.
	/// </summary>
	public void OnAdd()
	{
		if (_coin <= 0)
		{
			csPopup.showFitPopup(ePOPUP_TYPE.OK, string.Empty, csGameManager.GetString("IT000020"));
			return;
		}
		csItemInfo info = C.GM().StrMgr.Items.getItemInfo(C.GM().StrMgr.KeyItems.getString(csTKeyItemParser.kHP_ITEM_SALE_ID));
		string[] param = { "sale_id", info.SaleId, "item_id", info.ItemId, "cnt", "1" };
		C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.ShopBuyGeneralItem, gameObject, receiveData, receiveErrorData);
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		csGameManager.jsoParsingDirectItemCommonParameter(new JSONObject(jsonStr));
		close(_onAdd);
		if (evComplete != null)
		{
			evComplete();
		}
		return true;
	}

	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		csPopup.showPopupOK(string.Empty, string.Empty, jsoUtil.jsoStringRead(new JSONObject(jsonStr), "res_message"), null, string.Empty);
		return true;
	}

	public void OnShare()
	{
		close(_onShare);
	}

	public void OnSubscription()
	{
		close(_onSubscription);
	}

	/// <summary>A tap on the background counts as No.</summary>
	protected override void MasterOnClose(GameObject go)
	{
		OnNo();
	}

	/// <summary>Closes without running any callback.</summary>
	public void OnCloseOnly()
	{
		OnBack();
	}

	private void close(FinishedProc proc)
	{
		OnBack();
		if (proc != null)
		{
			proc();
		}
	}
}
