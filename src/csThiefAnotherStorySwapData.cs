/*
 * Passes a focused stage id and three lists into the next scene on top of the base scene fields.
 * The constructor fixes all values and the properties expose them read-only.
 */
using UnityEngine;
using System.Collections.Generic;

public class csThiefAnotherStorySwapData : csSceneSwapData
{
	private string focusAnotherStageId;
	private List<ThiefStageData> storyList;
	private List<ThiefSideMasterData> anotherMasterDataList;
	private List<ThiefAnotherData> anotherStoryList;

	#region Methods
	public csThiefAnotherStorySwapData (csGameManager.SceneState prev, byte initType, byte prevInitType, string focusAnotherStageId, List<ThiefStageData> storyList, List<ThiefSideMasterData> anotherMasterDataList, List<ThiefAnotherData> anotherStoryList) : base (prev, initType, prevInitType)
	{
		this.focusAnotherStageId = focusAnotherStageId;
		// The lists are kept by reference, not copied, so changes made through StoryList or the
		// other list properties are seen by whoever built them.
		this.storyList = storyList;
		this.anotherMasterDataList = anotherMasterDataList;
		this.anotherStoryList = anotherStoryList;
	}

	#endregion Methods

	#region Properties
	public string FocusAnotherStageId
	{
		get{ return focusAnotherStageId; }
	}

	public List<ThiefStageData> StoryList
	{
		get{ return storyList; }
	}

	public List<ThiefSideMasterData> AnotherMasterDataList
	{
		get{ return anotherMasterDataList; }
	}

	public List<ThiefAnotherData> AnotherStoryList
	{
		get{ return anotherStoryList; }
	}
	#endregion Properties
}
