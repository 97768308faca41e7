using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// THIEF "another story" list: the side stories of the swap data, one title a line, with the
/// focused one marked. Play starts the focused story (paid with coins when it costs some);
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
		GameHandlerThief.useCoinForStory(needCoin, stageId,
			delegate() { GameHandlerThief.moveSideStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin, false); },
			delegate() { GameHandlerThief.moveSideStory(csGameManager.SceneState.STORY_MAP, stageId, needCoin, false); },
			delegate() { },
			delegate() { });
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
