using System.Collections;
using UnityEngine;

/// <summary>
/// The daily login gacha: one draw a day, then the popup closes on a tap and reports evGachaComplete.
/// </summary>
public class csThiefGachaLoginPopop : csThiefGachaPopupBase
{
	[SerializeField] private UILabel _labelResult;

	private static csThiefGachaLoginPopop _current;

	private bool _isReceived = false;
	private bool _isTapped = false;

	/// <summary>True while this popup is open.</summary>
	public static bool IsActive { get { return _current != null; } }

	public static csThiefGachaLoginPopop showPopup()
	{
		csThiefGachaLoginPopop popup = csAssistFunc.LoadTargetProjectPrefab<csThiefGachaLoginPopop>(C.MAINROOT(), "Common", "ThiefGachaLoginPopup");
		popup.Init();
		_current = popup;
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
		string[] param = new string[] { };
		C.GM().NetMgr.SendPacket(param, csNetManager.Url_Type.GachaDoLoginGacha, gameObject, receiveData, receiveError);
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
			csThiefGachaLoginCount.SetDoneToday();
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
