/*
 * Side-story page of the map. The first show sends a side-story state request, and later shows go
 * to focusNeta instead. Item objects in _itemList are moved through with the center-on-child
 * component, using index arithmetic modulo three that skips multiples of three and clamps near the
 * end. Items can queue a refresh in _refreshDataList, and an SSStoryState reply handles the queue
 * head when the queue holds an entry, otherwise only the shared fields. A purchase goes through a
 * confirm popup and the direct-item shop request, then schedules a queued refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csStoryMapThiefSideStoryPage : csStoryMapThiefMapBase 
{
	public const string kSIDESTORYPAGE = "SideStoryPage";
	[SerializeField]
	private	csSideStoryPageGrid			_grid;
	[SerializeField]
	private	UIScrollView				_scrollView;
	[SerializeField]
	private	csCenterOnChildForSideStory	_center;


	/// <summary>
	/// Item objects in creation order; all scrolling index math works on positions in this list.
	/// </summary>
	private	List<GameObject>			_itemList = new List<GameObject>();
	/// <summary>
	/// Queue of items waiting for a status refresh. parsingSideUserStatusSingle uses and removes
	/// its head, and whether it is empty decides how an SSStoryState reply is parsed.
	/// </summary>
	private	List<ThiefSideMasterData>	_refreshDataList = new List<ThiefSideMasterData>();
	/// <summary>
	/// Set before the first state request is sent, so that request goes out once per page instance.
	/// </summary>
	private	bool						_isFinishedSendMapStatus = false;
	private	csItemInfo					_unlockItemInfo;
	private	csMoePhone					_moe;
	private int							_itemIdx;
	


	
	public static csStoryMapThiefSideStoryPage createInstanceFromPrefab()
	{
		GameObject objRoot = C.MAINROOT();
		csStoryMapThiefSideStoryPage prefab = csAssistFunc.LoadTargetProjectPrefab<csStoryMapThiefSideStoryPage> (objRoot, "StoryMap", "ThiefSideStoryPage");
		return prefab;
	}
	
	#region MonoBehaviour functions

	protected override void Start()
	{
		base.Start();
	}

	/// <summary>
	/// Debug-only button at screen position (0, 300), 50 by 50, that sends the side-story reset
	/// request for the current user.
	/// </summary>
	void OnGUI()
	{
		if (C.isDEBUGMODE && GUI.Button(new Rect(0, 300, 50, 50), "R"))
		{
			testSendResetStatus();
		}
	}

	#endregion MonoBehaviour functions

	public override void showAnimation()
	{
		showAnimationWithNetaId(null);
	}

	public override void showAnimationWithNetaId(string netaId)
	{
		base.showAnimationWithNetaId(netaId);

		if (!_isFinishedSendMapStatus)
		{
			_isFinishedSendMapStatus = true;
			sendGetSideUserState();
		}
		else
		{
			focusNeta(netaId);
		}
	}

	private csSideStoryPageItem addItem(ThiefSideMasterData data, int idx)
	{
		csSideStoryPageItem item = csAssistFunc.LoadTargetProjectPrefab<csSideStoryPageItem>(C.MAINROOT(), kSIDESTORYPAGE, "SideStoryPageItem");

		item.initData(data, idx);
		item.evItemSelect	+= evTouchItem;
		item.evNeedRefresh	+= evNeedRefreshItemData;

		// Names run SideStoryPageItem 000, 001 and so on, because the counter is read before it is
		// incremented.
		item.name = "SideStoryPageItem " + _itemIdx++.ToString("D3");
		_grid.AddChild(item.transform);

		_itemList.Add(item.gameObject);

		return item;
	}

	public void OnMoveBack()
	{
		hideAnimationFinishEvent();
	}

	private void focusNeta(string netaId)
	{
		if (!string.IsNullOrEmpty(netaId))
		{
			foreach (GameObject obj in _itemList)
			{
				csSideStoryPageItem item = obj.GetComponent<csSideStoryPageItem>();
			}
		}
	}

	/// <summary>
	/// An index below 2, including -1 for an object not in the list, goes to 2. Otherwise the
	/// target is index+1, bumped once more on a multiple of 3, and clamped to count-1 minus
	/// count%3, or count-2 when count divides by 3. For example, with 9 items index 5 becomes 6,
	/// then 7, within the limit 7. With fewer than three items, index 2 is out of range and nothing
	/// is centered.
	/// </summary>
	private void focusObj(GameObject centerObj)
	{
		int idx = _itemList.IndexOf(centerObj);
		// First and Second Cannot move
		if (idx < 2)
		{
			idx = 2;
		}
		else
		{
			// + 1  and calcurate 끝 데이터
			idx = idx + 1;

			idx = idx % 3 == 0 ? idx + 1 : idx;

			int maxCnt = _itemList.Count - 1;
			int mod = _itemList.Count % 3;

			if (mod != 0)
			{
				maxCnt = maxCnt - mod;
			}
			else
			{
				maxCnt = maxCnt - 1;
			}

			if (idx > maxCnt)
			{
				idx = maxCnt;
			}
		}

		if (idx < _itemList.Count)
		{
			// A very high spring strength makes the jump nearly instant. The finish handler
			// restores 8 and clears onFinished, which also drops any other handlers on it.
			_center.springStrength = 9999f;
			_center.onFinished += () =>
			{
				_center.springStrength = 8f;
				_center.onFinished = null;
			};
			_center.CenterOn(_itemList[idx].transform);
		}
	}
	
	#region List Controll

	public override void scrollRight()
	{
		base.scrollRight();

		if (_itemList.Count <= 0)
		{
			return;
		}

		if (_center.centeredObject == null)
		{
			return;
		}

		int idx = _itemList.IndexOf(_center.centeredObject);

		// Steps forward but never onto a multiple of 3: from 2 the next is 3, bumped to 4, and
		// from 4 it is 5. The clamp matches focusObj, so with 9 items a move from 7 stays at 7.
		int nextIdx = idx + 1;
		nextIdx = nextIdx % 3 == 0 ? nextIdx + 1 : nextIdx;

		int maxCnt = _itemList.Count - 1;
		int mod = _itemList.Count % 3;

		if (mod != 0)
		{
			maxCnt = maxCnt - mod;
		}
		else
		{
			maxCnt = maxCnt - 1;
		}

		if (nextIdx > maxCnt)
		{
			nextIdx = maxCnt;
		}

		if (nextIdx < _itemList.Count)
		{
			_center.CenterOn(_itemList[nextIdx].transform);
		}
	}

	/// <summary>
	/// The tail starts at count-1 minus count%3, or at count-3 when count divides by 3. With 9
	/// items that is index 6, one below scrollRight's clamp, and with 7 items it is index 5. An
	/// empty list or no centered object also counts as the tail.
	/// </summary>
	public override bool isListTail()
	{
		if (_itemList.Count <= 0)
		{
			return true;
		}

		if (_center.centeredObject == null)
		{
			return true;
		}

		int idx = _itemList.IndexOf(_center.centeredObject);
		int maxCnt = _itemList.Count - 1;
		int mod = _itemList.Count % 3;

		if (mod != 0)
		{
			maxCnt = maxCnt - mod;
		}
		else
		{
			maxCnt = maxCnt - 2;
		}

		return idx >= maxCnt;
	}

	public override void scrollLeft()
	{
		base.scrollLeft();

		if (_itemList.Count <= 0)
		{
			return;
		}

		if (_center.centeredObject == null)
		{
			return;
		}

		int idx = _itemList.IndexOf(_center.centeredObject);

		// Steps back one index but never below 2 and never past the last item. With two items the
		// target becomes 1, and with one item it becomes 0.
		int nextIdx = idx - 1;
		if (nextIdx < 2)
		{
			nextIdx = 2;
		}

		if (nextIdx >= _itemList.Count)
		{
			nextIdx = _itemList.Count - 1;
		}

		if (0 <= nextIdx)
		{
			_center.CenterOn(_itemList[nextIdx].transform);
		}
	}

	public override bool isListHead()
	{
		if (_itemList.Count <= 0)
		{
			return true;
		}
		
		if (_center.centeredObject == null)
		{
			return true;
		}
		
		int idx = _itemList.IndexOf(_center.centeredObject);
		// The list counts as at its head when the centered index is below 3, which also holds for
		// an object not in the list, since IndexOf gives -1.
		return idx < 3;
	}

	#endregion

	#region Event Handle
	
	private void evTouchItem(ThiefSideMasterData data)
	{
	}

	/// <summary>
	/// Queues the item and schedules a single refresh. Each SSStoryState reply parsed while the
	/// queue holds an entry consumes one entry.
	/// </summary>
	private void evNeedRefreshItemData(ThiefSideMasterData data)
	{
		_refreshDataList.Add(data);
		sendGetSideUserStatusSingle();
	}

	private void showBuyPoppup(string sceMasterId, csItemInfo itemInfo)
	{
		if (itemInfo != null)
		{
			_unlockItemInfo = itemInfo;

			string content = csGameManager.GetString("ST000041");
			content = content.Replace("@d", itemInfo.Coin.ToString());

			if (itemInfo.Coin <= GM.GameInfo.StatusInfo.Coin)
			{
				csPopup.showPopupOK(string.Empty, string.Empty, content,
				                    (string key) =>
					{
					sendBuyDirectItem(sceMasterId, itemInfo);
				}, null);
			}
			else
			{
				csPopup.showPopupOK(string.Empty, string.Empty, content,
				                    (string key) =>
					{
					csCoinListPopup.createInstanceFromPrefab(
						(csCoinListBase popup, bool isBought) =>
						{
						showBuyPoppup(sceMasterId, _unlockItemInfo);
					});	
				}, null);
			}
		}
	}

	private void sendBuyDirectItem(string sceMasterId, csItemInfo info)
	{
		// Buys one unit; errors go to receiveErrorData, which shows the server's res_message.
		string[] options = new string[] {"sce_master_id", sceMasterId,
											"sale_id", info.SaleId,
											"item_id", info.ItemId,
											"cnt" , "1"};
		
		GM.NetMgr.SendPacket(options, csNetManager.Url_Type.ShopBuyDirectItem, gameObject, receiveData, receiveErrorData);
	}

	#endregion

	#region Packet
	
	private void sendGetSideUserStatusSingle()
	{
		if (_refreshDataList.Count > 0)
		{
			StopCoroutine("sendOrderUsetStatusSingle");
			StartCoroutine(sendOrderUsetStatusSingle());
		}
		else
		{
			MyDebug.Log("sendGetSideUserStatusSingle -- NOT FOUND SIDE MASTER DATA");
		}
	}
	
	private IEnumerator sendOrderUsetStatusSingle()
	{
		yield return null;
	}

	private void sendGetSideUserState()
	{
		// Clearing the queue first makes the reply take the full-status branch in receiveData.
		_refreshDataList.Clear();

		string[] options = new string[0];
		
		C.GM().NetMgr.SendPacket(options, csNetManager.Url_Type.SSStoryState, gameObject, receiveData);
	}
	private void testSendResetStatus()
	{
		string[] options = new string[2] {	"user_id", GM.GameInfo.UserInfo.UserID};
		
		GM.NetMgr.SendPacket(options, csNetManager.Url_Type.TestResetSideStoryStatus, gameObject, receiveData);
	}

	/// <summary>
	/// Returns false only for an empty body; a failed result check is still answered with true. An
	/// SSStoryState reply is parsed as a full status when the refresh queue is empty and as a
	/// single refresh otherwise.
	/// </summary>
	public bool receiveData(csNetManager.Url_Type type, string jsonStr)
	{
		if (jsonStr == null || jsonStr.Equals(string.Empty))
		{
			return false;
		}
		
		JSONObject jso = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(jso))
		{
			switch (type)
			{
			case csNetManager.Url_Type.SSStoryState:
				{
					if (_refreshDataList.Count == 0)
					{
						parsingSideUserStatus(jso);
					}
					else
					{
						parsingSideUserStatusSingle(jso);
					}
				}
				break;
			case csNetManager.Url_Type.ShopBuyDirectItem:
				{
					// After a purchase, the common direct-item fields are parsed and a single
					// refresh is scheduled if the queue holds an entry.
					csGameManager.jsoParsingDirectItemCommonParameter(jso);
					sendGetSideUserStatusSingle();
				}
				break;
			}
		}
		
		return true;
	}
	
	private bool receiveErrorData(csNetManager.Url_Type type, string jsonStr)
	{
		if (string.IsNullOrEmpty(jsonStr))
		{
			return false;
		}
		
		JSONObject jso = new JSONObject(jsonStr);
		string msg = jsoUtil.jsoStringRead(jso, "res_message");
		
		csPopup.showPopupOK(string.Empty, string.Empty, msg,
		                    null,
		                    string.Empty);
		
		return true;
	}

	private void parsingSideUserCommon(JSONObject jso)
	{
		bool missionFlag = jsoUtil.jsoStringRead(jso, "res_data", "mission_flag").Equals("Y");

		int unreadNoticeCount = jsoUtil.jsoIntRead(jso, "res_data", "unread_notice_cnt");
		
		 sendNoticeCount(unreadNoticeCount);
	}
	
	/// <summary>
	/// Reads and removes _refreshDataList[0], so it relies on receiveData calling it only while the
	/// queue holds an entry.
	/// </summary>
	private void parsingSideUserStatusSingle(JSONObject jso)
	{
		parsingSideUserCommon(jso);

		int cnt = jsoUtil.jsoIntRead(jso, "res_data", "ss_list_cnt");

		bool _isReading = false;
		for (int i = 0; i != cnt; ++i)
		{
			string sceMasterId			= jsoUtil.jsoStringRead(jso, "res_data", "ss_list", i, "sce_master_id");
			string status				= jsoUtil.jsoStringRead(jso, "res_data", "ss_list", i, "status");
			string completeTime			= jsoUtil.jsoStringRead(jso, "res_data", "ss_list", i, "investigation_time");
			int investigationProgress	= jsoUtil.jsoIntRead(jso, "res_data", "ss_list", i, "investigation_progress");
			int notReadCnt				= jsoUtil.jsoIntRead(jso, "res_data", "ss_list", i, "cnt");
			bool isRead					= jsoUtil.jsoStringRead(jso, "res_data", "ss_list", i, "read_flag").Equals("Y");
			int consumedCoin			= jsoUtil.jsoIntRead(jso, "res_data", "ss_list", i, "consumed_coin");
			bool isPurchased			= jsoUtil.jsoStringRead(jso, "res_data", "ss_list", i, "is_purchased").Equals("Y");
			// As on the map, a stage with an investigation time is under investigation.
			if (!string.IsNullOrEmpty(completeTime))
			{
				_isReading = true;
			}
			
			// Every list entry refreshes the item whose data equals the queue head, so that item
			// may be refreshed once per entry.
			foreach (GameObject obj in _itemList)
			{
				csSideStoryPageItem item = obj.GetComponent<csSideStoryPageItem>();
				if (item.Data.Equals(_refreshDataList[0]))
				{
					item.refresh();
					break;
				}
			}
		}
		// If no entry carried an investigation time, the current story's investigation stage and
		// time are cleared.
		if (_isReading == false)
		{
			StoryInfoThief sot = GM.GameInfo.getCurrentStoryInfo<StoryInfoThief>();
			sot.InvestigationSceMasterId = null;
			sot.InvestigationTimeStr = null;
		}
		
		if (_moe != null)
		{
			_moe.NeedRefreshMoePhone(_refreshDataList[0]);
		}
		
		_refreshDataList.RemoveAt(0);
	}
	
	private void parsingSideUserStatus(JSONObject jso)
	{
		parsingSideUserCommon(jso);
	}


	
	#endregion
}
