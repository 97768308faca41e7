using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// THIEF season result shown over the story: clear count, the coins the doubts earned and the
/// side stories opened. Its buttons go to the map, the next story or an opened side story.
/// </summary>
public class csStoryResultThiefSeason : MonoBehaviour
{
	public delegate void MoveStoryMap();
	public event MoveStoryMap evStoryMap;

	public delegate void MoveNextStory();
	public event MoveNextStory evNextStory;

	public delegate void MoveSideMap(ThiefStageData data);
	public event MoveSideMap evSideMap;

	[SerializeField]
	private UILabel _labelClearCount;
	[SerializeField]
	private UILabel _labelAddCoin;
	[SerializeField]
	private GameObject _objBtnNextStory;
	[SerializeField]
	private GameObject _objBtnSideStory;
	[SerializeField]
	private UILabel _labelSideStory;

	private csStoryResultSwapData.Thief _data;

	public void Init(csStoryResultSwapData swapData)
	{
		_data = swapData.ThiefData;

		_labelClearCount.text = _data.ClearCount.ToString();
		int addCoin = 0;
		foreach (csStoryResultSwapData.Thief.DoubtResult result in _data.ListDoubtResult)
		{
			addCoin += result.AddCoin;
		}
		_labelAddCoin.text = addCoin.ToString();

		// The last story of the game has no next story.
		_objBtnNextStory.SetActive(!_data.IsLastStory);

		List<ThiefStageData> sides = _data.ListStageData;
		_objBtnSideStory.SetActive(sides.Count > 0);
		_labelSideStory.text = sides.Count > 0 ? sides[0].StageTitle : string.Empty;
	}

	public void OnStoryMap()
	{
		close();
		if (evStoryMap != null)
		{
			evStoryMap();
		}
	}

	public void OnNextStory()
	{
		close();
		if (evNextStory != null)
		{
			evNextStory();
		}
	}

	public void OnSideStory()
	{
		if (_data.ListStageData.Count == 0)
		{
			return;
		}
		close();
		if (evSideMap != null)
		{
			evSideMap(_data.ListStageData[0]);
		}
	}

	private void close()
	{
		Destroy(this.gameObject);
	}
}
