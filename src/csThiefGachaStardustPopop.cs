using System.Collections;
using UnityEngine;

/// <summary>
/// The stardust gacha: one draw (Single) or ten (Multi) paid with stardust tickets.
/// </summary>
public class csThiefGachaStardustPopop : csThiefGachaPopupBase
{
	public enum TicketTypes
	{
		Single,
		Multi,
	}

	private TicketTypes _ticketType = TicketTypes.Single;

	[SerializeField] private UILabel _labelResult;

	private bool _isReceived = false;
	private bool _isTapped = false;

	public static csThiefGachaStardustPopop showPopup(TicketTypes ticketType)
	{
		csThiefGachaStardustPopop popup = csAssistFunc.LoadTargetProjectPrefab<csThiefGachaStardustPopop>(C.MAINROOT(), "Common", "ThiefGachaStardustPopup");
		popup.Init();
		popup._ticketType = ticketType;
		popup.PlayGacha();
		return popup;
	}

	/// <summary>
	/// Draws on the server, shows what was drawn and waits for a tap before closing.
	/// </summary>
	protected override IEnumerator GachaLoop()
	{
		_labelResult.text = string.Empty;
		_isReceived = false;
		_isTapped = false;
		string[] param = new string[] { "cnt", (_ticketType == TicketTypes.Multi) ? "10" : "1" };
		C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.GachaDoStardustGacha, gameObject, receiveData, receiveError);
		while (!_isReceived)
		{
			yield return null;
		}

		while (!_isTapped)
		{
			yield return null;
		}
		EndGacha();
	}

	/// <summary>Tap on the result.</summary>
	public void OnTouchResult()
	{
		if (_isReceived)
		{
			_isTapped = true;
		}
	}

	/// <summary>
	/// A tap on the popup's background also answers the result, so the gacha ends through
	/// EndGacha (and evGachaComplete) rather than a plain close.
	/// </summary>
	protected override void MasterOnClose(GameObject go)
	{
		OnTouchResult();
	}

	private bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		JSONObject jso = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jso))
		{
			csGameManager.parsingCoin(jso);
			csGameManager.jsoParsingUserItem(jso);
			string itemName = jsoUtil.jsoStringRead(jso, "res_data", "get_item_name");
			int itemCnt = jsoUtil.jsoIntRead(jso, "res_data", "get_item_cnt");
			_labelResult.text = (itemCnt > 1) ? itemName + " x" + itemCnt : itemName;
		}
		_isReceived = true;
		return true;
	}

	private bool receiveError(csNetManager.Url_Type type, string jsonStr)
	{
		csPopup.showPopupOK(string.Empty, string.Empty, jsoUtil.jsoStringRead(new JSONObject(jsonStr), "res_message"), null, string.Empty);
		_isReceived = true;
		_isTapped = true;
		return true;
	}
}
