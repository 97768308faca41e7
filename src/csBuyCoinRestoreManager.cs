/*
 * Queues purchase records that need restoring and sends them to the server one at a time through
 * the owning csBuyCoin2. addList drops any entry whose PayItemId is already queued.
 * startRestoreSend posts the head of the queue, and SuccessOrError or Fail must be called when
 * that send finishes so that the next one starts. When the queue is empty, endRestoreProc is told
 * whether any send succeeded and the loading message is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class csBuyCoinRestoreManager
{
	List<csBuyCoin2.PayInfo> _list;
	csBuyCoin2.PayInfo _sendingPayInfo;
	csBuyCoin2 _buyCoin;
	/// <summary>
	/// Set when any send in the current run succeeds, and reset once the run ends.
	/// </summary>
	bool	_isHaveSuccessItem;

	public csBuyCoinRestoreManager(csBuyCoin2 buyCoin)
	{
		_list		= new List<csBuyCoin2.PayInfo>();
		_buyCoin	= buyCoin;
	}
	~csBuyCoinRestoreManager()
	{
		_list.Clear();
		_list	= null;
		_buyCoin	= null;
	}
	public void	addList(csBuyCoin2.PayInfo info)
	{
		if(info != null)
		{
			foreach (csBuyCoin2.PayInfo payInfo in _list) {
				if (payInfo.PayItemId.Equals (info.PayItemId)) {
					return;
				}
			}
			MyDebug.Log (" RESTORE ADD = " + info.PayItemId + ", id = " + info.PayPayId);
			_list.Add (info);
		}
	}
	public void addList(string productIdentifier, string transactionIdentifier, string base64enc, string origin, bool isBuyFirst)
	{
		// A product identifier with no matching entry gives null, so nothing is queued.
		Dictionary<string, string> dic = C.GM().StrMgr.Coin.getDicWithPaymentId(productIdentifier);
		if(dic != null)
		{
			string id	= dic["coin_id"];
			string cnt	= dic["cnt"];
			string price = dic["price"];
			csBuyCoin2.PayInfo info = new csBuyCoin2.PayInfo(origin, base64enc, transactionIdentifier, id, cnt, price, C.GM().GameInfo.MargetTypeStr, isBuyFirst);
			addList(info);
		}
	}
	public void clearList()
	{
		_list.Clear();
	}
	public void	startRestoreSend()
	{
		// Only one send is in flight at a time, so a call made while one is pending does nothing.
		if(_sendingPayInfo != null)
		{
			return;
		}
		if(_list.Count == 0)
		{
			MyDebug.Log("OWARI");
			_buyCoin.endRestoreProc(_isHaveSuccessItem);
			_isHaveSuccessItem = false;
			C.GM().DrawLoadingMessage(string.Empty);
		}
		else
		{
			_sendingPayInfo	= _list[0];

			MyDebug.Log ("START = " + _sendingPayInfo.PayItemId);
			Dictionary<string, string> dic = C.GM().StrMgr.Coin.getDic(_sendingPayInfo.PayItemId);
			if (dic != null && dic.ContainsKey("name")) {
				C.GM().DrawLoadingMessage(csGameManager.GetString("CM000104").Replace ("@d", dic ["name"]));
			}
			_buyCoin.sendPaymentNonConsumable(_sendingPayInfo);
		}
	}
	public void	SuccessOrError( bool isSuccess)
	{
		if (isSuccess) {
			_isHaveSuccessItem = true;
		}
		_list.Remove(_sendingPayInfo);
		_sendingPayInfo	= null;
		startRestoreSend();
	}
	public void	Fail()
	{
		// Unlike SuccessOrError, this leaves the entry at index 0, so the next startRestoreSend
		// sends the same item again.
		_sendingPayInfo	= null;
		startRestoreSend();
	}
}
