using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// THIEF "another story" list: the side stories of the swap data, one title a line, with the
/// focused one marked. Play starts the focused story; a locked one is bought with coins first
/// (its key item); No closes the page, and a refresh after coins were added reloads the map.
/// Next/Prev move the focus; Close removes the page.
/// </summary>
public class csAnotherStoryPage : MonoBehaviour
{
	public System.Action OnClosedPopup;

	[SerializeField]
	private UILabel _labelList;
	[SerializeField]
	private UILabel _labelFocusTitle;

	private csThiefAnotherStorySwapData _data;
	private List<ThiefSideMasterData> _list = new List<ThiefSideMasterData>();
	private int _focusIndex;

	public void SetDataSource(csThiefAnotherStorySwapData data)
	{
		_data = data;
	}

	public void Initialize()
	{
		_list = (_data != null && _data.AnotherMasterDataList != null) ? _data.AnotherMasterDataList : new List<ThiefSideMasterData>();
		_focusIndex = 0;
		if (_data != null && !string.IsNullOrEmpty(_data.FocusAnotherStageId))
		{
			int index = _list.FindIndex(x => x.StageId.Equals(_data.FocusAnotherStageId));
			_focusIndex = index >= 0 ? index : 0;
		}
		updateView();
	}

	private void updateView()
	{
		string text = string.Empty;
		for (int i = 0; i < _list.Count; i++)
		{
			text += (i == _focusIndex ? "> " : "  ") + _list[i].StageTitle + (_list[i].IsLocked ? " (" + _list[i].NeedCoin + ")" : string.Empty) + "\n";
		}
		_labelList.text = text;
		_labelFocusTitle.text = _list.Count > 0 ? _list[_focusIndex].StageTitle : string.Empty;
	}

	public void OnNext()
	{
		if (_list.Count > 0)
		{
			_focusIndex = (_focusIndex + 1) % _list.Count;
			updateView();
		}
	}

	public void OnPrev()
	{
		if (_list.Count > 0)
		{
			_focusIndex = (_focusIndex + _list.Count - 1) % _list.Count;
			updateView();
		}
	}

	public void OnPlay()
	{
		if (_list.Count == 0)
		{
			return;
		}
		ThiefSideMasterData data = _list[_focusIndex];
		int needCoin = data.IsLocked ? data.NeedCoin : 0;
		string stageId = data.StageId;
		GameHandler.Proc play = delegate() { GameHandlerThief.moveSideStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin, false); };
		GameHandlerThief.useCoinForStory(needCoin, stageId, play,
			delegate() { sendBuyDirectItem(stageId, play); },
			OnClose,
			delegate() { OnClose(); C.GM().MoveSceneNoStack(csGameManager.SceneState.STORY_MAP, new csStoryMapThiefSwapData(csGameManager.SceneState.STORY_MAP, 17, 0)); });
	}

	/// <summary>
	/// Buys the locked story's key item (t_ss_master's item_id) and plays the story once the server took the coins;
	/// a refusal shows the server's message.
	/// </summary>
	private void sendBuyDirectItem(string stageId, GameHandler.Proc play)
	{
		csItemInfo info = C.GM().StrMgr.Items.getItemInfoAtItemId(C.GM().StrMgr.SideMaster.getDic(stageId)[csSideMasterParser.kKEY_ITEM_ID]);
		string[] options = new string[] {"sce_master_id", stageId,
											"sale_id", info.SaleId,
											"item_id", info.ItemId,
											"cnt" , "1"};
		C.GM().NetMgr.SendPacket(options, csNetManager.Url_Type.ShopBuyDirectItem, gameObject,
			(csNetManager.Url_Type type, string jsonStr) => { csGameManager.jsoParsingDirectItemCommonParameter(new JSONObject(jsonStr)); play(); return true; },
			(csNetManager.Url_Type type, string jsonStr) => { csPopup.showPopupOK(string.Empty, string.Empty, jsoUtil.jsoStringRead(new JSONObject(jsonStr), "res_message"), null, string.Empty); return true; });
	}

	public void OnClose()
	{
		if (OnClosedPopup != null)
		{
			OnClosedPopup();
		}
		Destroy(this.gameObject);
	}
}
