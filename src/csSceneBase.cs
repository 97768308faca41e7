using UnityEngine;

/// <summary>
/// Base of the scene classes. The scene class sits on the scene's root object (tagged
/// "MainRoot"). Awake finds the game manager (creating it when the scene was started directly)
/// and builds the scene's page prefab under the main root; scenes that build their own pages get
/// only their prefab folder. The title scene moves on to the opening.
/// </summary>
public class csSceneBase : MonoBehaviour
{
	private csGameManager _gm;
	private GameObject _objectPage;
	private string _pageFolder = string.Empty;

	protected csGameManager GM { get { return _gm; } }

	/// <summary>
	/// The page built for this scene, or null when the scene builds its own.
	/// </summary>
	protected GameObject ObjectPage { get { return _objectPage; } }

	/// <summary>
	/// Prefab folder of this scene (under the edition's prefab folder).
	/// </summary>
	protected string PageFolder { get { return _pageFolder; } }

	protected virtual void Awake()
	{
		_gm = C.GM();
		if(_gm == null)
		{
			_gm = csGameManager.CreateInScene(sceneStateOf());
		}

		_pageFolder = pageFolderOf();

		buildPage();
	}

	protected virtual void Start()
	{
		if(this is csTitle && gameObject.CompareTag(C.STR_TAG_MAINROOT))
		{
			_gm.MoveSceneNoStack(csGameManager.SceneState.OPENING, new csSceneSwapData(csGameManager.SceneState.TITLE, 0, 0));
		}
	}

	protected virtual void Update()
	{
	}

	//==============================================================================
	// pages
	//==============================================================================
	private void buildPage()
	{
		if(this is csLogin)
		{
			loadPage<csLoginPage>("LoginPage");
		}
		else if(this is csRegist)
		{
			loadPage<csRegistPage>("RegistPage");
		}
		else if(this is csResourcesDownload)
		{
			loadPage<csResourcesDownloadPage>("ResourcesDownloadPage");
		}
		else if(this is csTop)
		{
			if(C.kPROJECT == C.PROJECT.THIEF)
			{
				loadPage<csTopThiefTopPage>("TopPage");
			}
			else
			{
				loadPage<csTopProjectTopPage>("TopPage");
			}
		}
		else if(this is csLoadStory)
		{
			loadPage<csLoadStoryPage>("LoadStoryPage");
		}
		else if(this is csShop)
		{
			if(C.kPROJECT == C.PROJECT.THIEF)
			{
				loadPage<csShopThiefMainPage>("ShopThiefMainPage");
			}
			else if(C.kPROJECT == C.PROJECT.SUMATORI)
			{
				loadPage<csSumatoriShopPage>("SumatoriShopPage");
			}
			else
			{
				loadPage<csShopPage>("ShopPage");
			}
		}
		else if(this is csHelp)
		{
			loadPage<csHelpPage>("HelpPage");
		}
		else if(this is csGacha)
		{
			loadPage<csGachaThiefMainPage>("GachaThiefMainPage");
		}
		else if(this is csStaffRoll)
		{
			loadPage<csStaffRollPage>("StaffRollPage");
		}
		else if(this is csDoubtPart)
		{
			loadPage<csDoubtPartPage>("DoubtPartPage");
		}
	}

	/// <summary>
	/// Loads the page prefab from this scene's folder under the main root and creates its page
	/// component (so the page runs as the prefab would).
	/// </summary>
	private void loadPage<T>(string name) where T : Component
	{
		T page = csAssistFunc.LoadTargetProjectPrefab<T>(C.MAINROOT(), _pageFolder, name);
		if(page != null)
		{
			_objectPage = page.gameObject;
		}
	}

	private string pageFolderOf()
	{
		if(this is csLogin)				return "Login";
		if(this is csRegist)			return "Regist";
		if(this is csResourcesDownload)	return "ResourcesDownload";
		if(this is csTop)				return string.Empty;
		if(this is csStoryMap)			return csStoryMap.kSTORYMAP;
		if(this is csReadyStory)		return "ReadyStory";
		if(this is csLoadStory)			return "LoadStory";
		if(this is csStory)				return "Story";
		if(this is csStoryResult)		return "StoryResult";
		if(this is csShop)				return "Shop";
		if(this is csHelp)				return "Help";
		if(this is csGacha)				return "Gacha";
		if(this is csQuestPage)			return "Quest";
		if(this is csStaffRoll)			return "StaffRoll";
		if(this is csMission)			return "Mission";
		if(this is csDoubtPart)			return "DoubtPart";
		return string.Empty;
	}

	private csGameManager.SceneState sceneStateOf()
	{
		if(this is csTitle)				return csGameManager.SceneState.TITLE;
		if(this is csOpening)			return csGameManager.SceneState.OPENING;
		if(this is csLogin)				return csGameManager.SceneState.LOGIN;
		if(this is csRegist)			return csGameManager.SceneState.REGIST;
		if(this is csResourcesDownload)	return csGameManager.SceneState.RESOURCE_DOWNLOAD;
		if(this is csTop)				return csGameManager.SceneState.TOPPAGE;
		if(this is csStoryMap)			return csGameManager.SceneState.STORY_MAP;
		if(this is csReadyStory)		return csGameManager.SceneState.READY_STORY;
		if(this is csLoadStory)			return csGameManager.SceneState.LOAD_STORY;
		if(this is csStory)				return csGameManager.SceneState.STORY;
		if(this is csStoryResult)		return csGameManager.SceneState.STORY_RESULT;
		if(this is csShop)				return csGameManager.SceneState.SHOP;
		if(this is csHelp)				return csGameManager.SceneState.HELP;
		if(this is csGacha)				return csGameManager.SceneState.GACHA;
		if(this is csQuestPage)			return csGameManager.SceneState.QUEST;
		if(this is csStaffRoll)			return csGameManager.SceneState.STAFF_ROLL;
		if(this is csPreview)			return csGameManager.SceneState.TEST_PREVIEW;
		if(this is csTestDepth2)		return csGameManager.SceneState.TEST_DEPTH2;
		return csGameManager.SceneState.NONE;
	}
}
