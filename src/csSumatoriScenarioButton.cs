/*
 * Builds one scenario entry in the story map detail list. getItem loads the prefab and parents it;
 * Initialize then stores the file and scenario data and sets the marks, the thumbnail and the
 * visibility from them. The thumbnail name joins the file thumbnail, a two-digit stage index and
 * suffixes for ending and another-story types, and the texture is loaded from local files.
 * Pressing the button raises evItemSelect with the stored scenario data.
 */
using UnityEngine;
using System;

public class csSumatoriScenarioButton : MonoBehaviour
{
	public GameObject FreeMark;
	public GameObject NewMark;
	
	[SerializeField] UITexture background;
	public csSumatoriScenarioButton OriginItem;

	public DetectScenarioType ScenarioType;

    public delegate void ItemSelect(DetectScenarioData scenarioData);
	
	/// <summary>
	/// Subscribers are kept in the private adi event, which OnDestroy clears.
	/// </summary>
	public  event ItemSelect evItemSelect { add{adi+=value;} remove{adi-=value;}}

	DetectFileData fileData;
	public DetectFileData FileData { get { return fileData; } }

	DetectScenarioData scenarioData;
	public DetectScenarioData ScenarioData { get { return scenarioData; } }
	
	/// <summary>
	/// Formats as "file" + thumbnail + "_" + index, so thumbnail "1" with index "02" gives
	/// "file1_02".
	/// </summary>
	private const string kSPRITENAME_BACKGROUND_PREFIX = "file{0}_{1}"; // ex) 1_02
    private const string kSPRITENAME_AS_SUFFIX = "_ss";
    private const string kSPRITENAME_TRUE_SUFFIX = "t";
    private const string kSPRITENAME_ANOTHER_SUFFIX = "a";
	
	private event ItemSelect adi;

	void OnDestroy()
	{
		adi		= null;
	}
	
	void evEnd()
	{
		
	}
	
	public void OnPressedButton(){
		if ( adi != null ) {
			adi(scenarioData);
		}
	}
	public static csSumatoriScenarioButton getItem(GameObject parent, string fileThumnail, DetectFileData fileData, DetectScenarioData scenarioData)
	{
		csSumatoriScenarioButton obj = csAssistFunc.LoadTargetProjectPrefab<csSumatoriScenarioButton>(C.MAINROOT(), "StoryMapDetail", "StoryMapDetectDetailItem");
		// Passing false keeps the prefab's local position, rotation and scale relative to the new
		// parent.
		obj.transform.SetParent (parent.transform, false);
		obj.Initialize (fileData, scenarioData);
		return obj;
	}
	public void Initialize(DetectFileData fileData, DetectScenarioData scenarioData)
	{
		// A null scenario returns before anything is stored, so the marks, image and visibility
		// stay as they are in the prefab.
		if (scenarioData == null)
		{
			return;
		}

		this.fileData = fileData;
		this.scenarioData = scenarioData;

		// The first argument is true when CoinId is empty or "-1". SetMark shows the free mark
		// only for Request scenarios where this value is false.
		SetMark (string.IsNullOrEmpty(fileData.CoinId) || fileData.CoinId.Equals("-1"), scenarioData.Type, scenarioData.SceStatus);
		SetImage (fileData.Thumbnail);
		// An IsLock of "-1" hides the button, except for Request scenarios, which SetLock always
		// keeps visible.
		SetLock (scenarioData.IsLock.Equals ("-1"));
	}
	public void SetMark(bool isItBought, DetectScenarioType scenarioType, string status)
	{
		// An empty status leaves both marks as they are in the prefab.
		if (string.IsNullOrEmpty (status))
		{
			return;
		}
		
		FreeMark.gameObject.SetActive (scenarioType == DetectScenarioType.Request && !isItBought);
		NewMark.gameObject.SetActive(status.Equals("U"));
	}
	public void SetLock(bool enable)
	{
		if (scenarioData.Type == DetectScenarioType.Request)
		{
			enable = false;
		}

		this.gameObject.SetActive (!enable);
	}

	public void SetImage(string fileThumnail)
	{
		StoryInfoDetect info = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
		string image = null;
		DetectScenarioData scenarioData;
		switch(this.scenarioData.Type)
		{
            case DetectScenarioType.Request:
            case DetectScenarioType.Investigate:
            case DetectScenarioType.SecondInvestigate:
            case DetectScenarioType.Reinvestigate:
                // The case is chosen by the data's Type, but the index comes from the serialized
                // ScenarioType field. For example, thumbnail "1" with Request gives "file1_01".
                image = string.Format (kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex (ScenarioType));
                break;
			case DetectScenarioType.Ending:
				// Ending appends "t", giving "file1_05t"; AnotherEnding appends "a", giving
				// "file1_05a".
				image = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(ScenarioType)) + kSPRITENAME_TRUE_SUFFIX;
                break;
            case DetectScenarioType.AnotherEnding:
                image = string.Format (kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex (ScenarioType)) + kSPRITENAME_ANOTHER_SUFFIX;
                break;
            case DetectScenarioType.AnotherStory:
                // AnotherStory entries are named after the scenario looked up by this master id,
                // with "_ss" added; a looked-up Ending gives "file1_05t_ss". If the lookup returns
                // null, image stays null and the texture is left unchanged.
                scenarioData = info.GetScenarioDataWithAnotherStory (this.scenarioData.SceMasterId);
                if (scenarioData != null)
                {
                    switch (scenarioData.Type)
                    {
                        case DetectScenarioType.Ending:
                            image = string.Format (kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex (scenarioData.Type)) + kSPRITENAME_TRUE_SUFFIX + kSPRITENAME_AS_SUFFIX;
                            break;
                        case DetectScenarioType.AnotherEnding:
                            image = string.Format (kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex (scenarioData.Type)) + kSPRITENAME_ANOTHER_SUFFIX + kSPRITENAME_AS_SUFFIX;
                            break;
                        default:
                            image = string.Format (kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex (scenarioData.Type)) + kSPRITENAME_AS_SUFFIX;
                            break;
                    }
                }
                break;
		}

		// Image is empty only when no case matched or the another-story lookup failed. A null
		// index still yields a non-empty name such as "file1_".
		if (string.IsNullOrEmpty (image))
		{
			return;
		}

        Texture2D texture = ResourcesLoadFromLocal.loadTexFromDocZmgFile ("THUMB/"+image);
		background.mainTexture = texture;
		// Resizes the widget to the loaded texture's pixel size.
		background.MakePixelPerfect ();
	}

	string GetScenarioIndex(DetectScenarioType type)
	{
		string result = null;
		// Ending and AnotherEnding share "05". Any other type returns null, which string.Format
		// writes as nothing.
		switch(type)
		{
		case DetectScenarioType.Request:
			result = "01";
			break;
		case DetectScenarioType.Investigate:
			result = "02";
			break;
		case DetectScenarioType.SecondInvestigate:
			result = "03";
			break;
		case DetectScenarioType.Reinvestigate:
			result = "04";
			break;
        case DetectScenarioType.Ending:
        case DetectScenarioType.AnotherEnding:
			result = "05";
			break;
		default:
			break;
		}

		return result;
	}
}
