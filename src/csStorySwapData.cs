/*
 * Passes story data and its manager to the next scene together with HP ticket use, keeping the
 * base scene fields. The constructor fixes everything except the story-map flag.
 * setFromStorySceneData sets that flag later, and until then isFromStoryMap reads false.
 */
using UnityEngine;
/// <summary>
///  스토리 정보를 다음 scene에 넘겨주기 위한 Wrapper 클래스
/// </summary>
public class csStorySwapData : csSceneSwapData
{
	private csStoryDataManager  _storyDataManager;
	private csStoryDatas        _storyData;

	private bool				_isUsedHPTicket;
	private int					_usedHp;
	private bool 				_isFromStoryMap;

	#region Methods
	/// <summary>
	/// Stores the manager and story data references as given, so the next scene reads the same
	/// objects.
	/// </summary>
	public csStorySwapData(csGameManager.SceneState prev, byte initType, byte prevInitType, csStoryDataManager storyDataManager, csStoryDatas storyData, bool isUsedTicket, int usedHp) : base(prev, initType, prevInitType)
	{
		_storyDataManager	= storyDataManager;
		_storyData			= storyData;
		_isUsedHPTicket			= isUsedTicket;
		_usedHp					= usedHp;
	}
	#endregion Methods

	#region Properties
	public bool IsUsedHPTicket 
	{
		get { return _isUsedHPTicket; }
	}

	public int usedHp
	{
		get{ return _usedHp; }
	}

	public bool isFromStoryMap
	{
		get{ return _isFromStoryMap; }
	}
	#endregion Properties

	~csStorySwapData()
	{
		_storyData = null;
		_storyDataManager = null;
	}

	public csStoryDataManager StoryDataManager
	{
		get { return _storyDataManager; }
	}

	public csStoryDatas StoryData
	{
		get { return _storyData; }
	}

	public void setFromStorySceneData(bool isFromStoryMap)
	{
		_isFromStoryMap	= isFromStoryMap;
	}
}
