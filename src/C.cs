using UnityEngine;
using System;

/// <summary>
/// Global constants and accessors. The edition and the server URL come from the environment
/// (GAME_PROJECT, GAME_SERVER_URL) and are read once, as is the debug build (GAME_DEBUG=1).
/// </summary>
public static class C
{
	public enum PROJECT
	{
		THIEF,
		DETECT,
		DETECT2,
		MONEY,
		SUMATORI,
	}

	//==============================================================================
	// edition
	//==============================================================================
	public static readonly PROJECT kPROJECT = readProject();
	public static readonly string kPROJECTFOLDER = projectFolder(kPROJECT);

	static PROJECT readProject()
	{
		string value = Environment.GetEnvironmentVariable("GAME_PROJECT");
		PROJECT project;
		if(!string.IsNullOrEmpty(value) && Enum.TryParse<PROJECT>(value.Trim(), true, out project))
		{
			return project;
		}
		return PROJECT.THIEF;
	}

	static string projectFolder(PROJECT project)
	{
		switch(project)
		{
		case PROJECT.DETECT:	return "Detect";
		case PROJECT.DETECT2:	return "Detect2";
		case PROJECT.MONEY:		return "Money";
		case PROJECT.SUMATORI:	return "Sumatori";
		default:				return "Thief";
		}
	}

	//==============================================================================
	// server
	//==============================================================================
	public static readonly string URL_CURRENT = readServerUrl();

	static string readServerUrl()
	{
		string value = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		if(string.IsNullOrEmpty(value))
		{
			return "http://127.0.0.1:8080";
		}
		return value.TrimEnd('/');
	}

	// Store and push keys are not part of this build; the billing stand-in takes any key.
	public const string PUBLIC_KEY			= "";
	public const string kAPPID				= "";
	public const string kANDROID_GCM_KEY	= "";

	//==============================================================================
	// sizes
	//==============================================================================
	public const float kSC_WIDTH		= 640f;
	public const float kSC_HEIGHT		= 1136f;
	public const int BG_WIDTH			= 720;
	public const int BG_HEIGHT			= 1280;
	public const float BG_MAX_WIDTH		= 720f;
	public const int EF_CG_WIDTH		= 640;
	public const int EF_CG_HEIGHT		= 1136;
	public static readonly Vector3 PLAYER_POS = new Vector3(0f, -400f, 0f);

	//==============================================================================
	// paths and tags
	//==============================================================================
	public static readonly string STR_PATH_PREFABS_PROJECT			= "Project/" + kPROJECTFOLDER + "/Prefabs";
	public static readonly string STR_PATH_PREFABS_STORY_CONTENTS	= STR_PATH_PREFABS_PROJECT + "/Story/StoryContents";
	public static readonly string STR_PATH_PREFABS_STORY_PARTICLES	= STR_PATH_PREFABS_PROJECT + "/Story/Particles";
	public static readonly string STR_PATH_SOUND_PROJECT			= "Project/" + kPROJECTFOLDER + "/Sound";
	// Documents-folder directory of the character images (read through ResourcesLoadFromLocal).
	public const string STR_PATH_CHARIMAGE_PROJECT	= "CHAR";
	public const string STR_TAG_MAINROOT			= "MainRoot";
	public const string ONE_STRING					= "1";
	// Local text table shipped with the app (a text asset in Resources).
	public const string XML_LOCAL_STRING			= "XML/t_local_string";

	//==============================================================================
	// shop
	//==============================================================================
	public const int SHOP_ITEM_MAXCOUNT	= 30;
	public const int SHOP_GEM_MAXCOUNT	= 10;

	//==============================================================================
	// flags
	//==============================================================================
	public static readonly bool isDEBUGMODE	= Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
	public const bool isDEVELOP_MODE			= false;
	public const bool IsLoadResource			= false;
	public const bool IsResourceDownloadSkip	= false;
	public const bool IsSampleStoryTestMode		= false;
	public const bool IsStartCurrentScene		= false;

	public const bool IsShowMyDebugLog					= false;
	public const bool IsShowNetworkDebugLog				= false;
	public const bool IsShowNetworkBackDebugLog			= false;
	public const bool IsShowSoundDebugLog				= false;
	public const bool IsShowStoryDataManagerDebugLog	= false;
	public const bool IsShowGMProcessDebugLog			= false;
	public const bool IsShowDebugLogsLog				= false;
	public const bool IsShowCameraworkDebugLog			= false;
	public const bool IsShowComponentLifeCycleDebugLog	= false;
	public const bool IsShowBoxcolliderCntDebugLog		= false;
	public const bool IsStoryDrawCharDebugLog			= false;
	public const bool IsTutorialDebugLog				= false;
	public const bool IsActiveLogDebugLog				= false;
	public const bool IsCheckEndingFlagDebugLog			= false;

	//==============================================================================
	// accessors
	//==============================================================================
	public static csGameManager GM()
	{
		csGameManager gm = SingletonMonoBehaviour<csGameManager>.Instance;
		if(gm == null)
		{
			GameObject obj = GameObject.FindGameObjectWithTag("GameManager");
			if(obj != null)
			{
				gm = obj.GetComponent<csGameManager>();
			}
		}
		return gm;
	}

	public static GameObject MAINROOT()
	{
		return GameObject.FindWithTag(STR_TAG_MAINROOT);
	}

	/// <summary>
	/// The camera under the main root (the UI camera); Camera.main when the root has none.
	/// </summary>
	public static Camera MAINCAMERA()
	{
		GameObject root = MAINROOT();
		if(root != null)
		{
			Camera cam = root.GetComponentInChildren<Camera>();
			if(cam != null)
			{
				return cam;
			}
		}
		return Camera.main;
	}

	/// <summary>
	/// Device code sent to the server: A (Android), I (iPhone), P (other).
	/// </summary>
	public static string getDevice()
	{
#if UNITY_ANDROID
		return "A";
#elif UNITY_IPHONE
		return "I";
#else
		return "P";
#endif
	}
}
