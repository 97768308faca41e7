/*
 * Keeps the story context passed to Init and reloads story data on demand through a loader picked
 * by the project setting C.kPROJECT and the story type. Init must run before loadStory, which
 * reads the stored data holders, story object and scene id; Init also initialises the serialized
 * csLoadStoryManager with the same data manager and story datas. ResetNextSceId changes the scene
 * id used by the next reload. Every loader call gets the story's GameObject and the completion
 * message, and unmatched story types fall back to loadTestStory with the story datas'
 * SceneMasterId.
 */
using UnityEngine;

public class csReloadStoryManager : MonoBehaviour 
{
	[SerializeField] csLoadStoryManager _loadStoryManager;

	StoryType _storyType;
	csStoryDatas _storyDatas;	
	csStoryDataManager _dataManager;
	csStory _story;
	string _loadSceId;
	string _strCompleteMessage;

	public void Awake()
	{
	}

	public void OnDestroy()
	{
		// Only the two data holders are dropped here; _story and the loader reference stay set.
		_storyDatas = null;
		_dataManager = null;
	}

	public void Init( StoryType storyType, csStoryDatas storyDatas, csStoryDataManager dataManager, csStory story, string loadSceId, string completeMessage )
	{
		_storyType = storyType;
		_storyDatas = storyDatas;
		_dataManager = dataManager;
		_story = story;
		_strCompleteMessage = completeMessage;
		_loadSceId = loadSceId;

		_loadStoryManager.Init( _dataManager, _storyDatas );
	}
 
 	public void ResetNextSceId( string loadSceId )
 	{
		_loadSceId = loadSceId;
 	}
 
	public void loadStory( bool isReleaseResourceData, bool isDifferenceLoad )
	{
		// A full release clears both holders, a difference load clears only the story datas below,
		// and with both flags false nothing is cleared.
		if( isReleaseResourceData &&
			isDifferenceLoad == false )
		{
			_storyDatas.clearData();
			_dataManager.clearData();
		}

		if( isDifferenceLoad == true )
		{
			_storyDatas.clearData();
		}
		
		// If C.kPROJECT matches none of the branches below, no loader is called and any data
		// cleared above stays empty.
		if( C.kPROJECT == C.PROJECT.DETECT )
		{
			switch( _storyType )
			{
			case StoryType.MAINSTORY:
				csLoadStory.loadMainStoryDetect( _loadStoryManager, _story.gameObject, _strCompleteMessage, true, isDifferenceLoad, _loadSceId, false );
				break;
			default:
				csLoadStory.loadTestStory( _loadStoryManager, _story.gameObject, _strCompleteMessage, _storyDatas.SceneMasterId );
				break;
			}
		}
		else if( C.kPROJECT == C.PROJECT.DETECT2 )
		{
			switch( _storyType )
			{
			case StoryType.MAINSTORY:
				csLoadStory.loadMainStoryDetectSec( _loadStoryManager, _story.gameObject, _strCompleteMessage, true, isDifferenceLoad, _loadSceId, false );
				break;
			default:
				csLoadStory.loadTestStory( _loadStoryManager, _story.gameObject, _strCompleteMessage, _storyDatas.SceneMasterId );
				break;
			}
		}
		else if( C.kPROJECT == C.PROJECT.SUMATORI )
		{
			switch( _storyType )
			{
			// For this project side stories and the stories between mains share the main-story
			// loader.
			case StoryType.SIDESTORY:
			case StoryType.SIDE_BETWEEN_MAIN:
			case StoryType.MAINSTORY:
				csLoadStory.loadMainStoryDetect( _loadStoryManager, _story.gameObject, _strCompleteMessage, true, isDifferenceLoad, _loadSceId, false );
				break;
			default:
				csLoadStory.loadTestStory( _loadStoryManager, _story.gameObject, _strCompleteMessage, _storyDatas.SceneMasterId );
				break;
			}
		}
		else if( C.kPROJECT == C.PROJECT.MONEY )
		{
			switch( _storyType )
			{
			case StoryType.MAINSTORY:
				// This loader takes no trailing flag, unlike the other main-story loaders.
				csLoadStory.loadMainStoryMoney( _loadStoryManager, _story.gameObject, _strCompleteMessage, true, isDifferenceLoad, _loadSceId );
				break;
			default:
				csLoadStory.loadTestStory( _loadStoryManager, _story.gameObject, _strCompleteMessage, _storyDatas.SceneMasterId );
				break;
			}
		}
		else if( C.kPROJECT == C.PROJECT.THIEF )
		{
			switch( _storyType )
			{
			case StoryType.MAINSTORY:
				csLoadStory.loadMainStoryDetect( _loadStoryManager, _story.gameObject, _strCompleteMessage, true, isDifferenceLoad, _loadSceId, false );
				break;
			default:
				csLoadStory.loadTestStory( _loadStoryManager, _story.gameObject, _strCompleteMessage, _storyDatas.SceneMasterId );
				break;
			}
		}
	}
	
	public void loadStory()
	{
		// Full release of both data holders without a difference load.
		loadStory( true, false );
	}
}
