/*
 * Shows one scenario entry of a detective file as a tile that can be tapped. getItem loads the
 * prefab under a parent and calls Initialize. Initialize stores the file and scenario data, sets
 * the free and new marks, loads the background thumbnail and shows or hides the tile through
 * SetLock. SetImage and SetLock read scenarioData.Type, so they need Initialize to have stored a
 * scenario first. OnPressedButton later passes the stored scenario to any evItemSelect
 * subscribers.
 */
using UnityEngine;
using System;

public class csStoryMapDetectDetailItem : MonoBehaviour {

    public GameObject FreeMark;
    public GameObject NewMark;

    // ExtentionLoadBackGroundTexture
    private const string kSPRITENAME_BACKGROUND_PREFIX = "file{0}_{1}";
    /// <summary>
    /// Appended last for AnotherStory entries, after the true or another suffix, e.g. thumbnail "X"
    /// with a linked Ending gives "fileX_05t_ss".
    /// </summary>
    private const string kSPRITENAME_AS_SUFFIX = "_ss";
    private const string kSPRITENAME_TRUE_SUFFIX = "t";
    private const string kSPRITENAME_ANOTHER_SUFFIX = "a";

    [SerializeField]
    private UITexture background;
    public csStoryMapDetectDetailItem OriginItem;
    /// <summary>
    /// SetImage passes this field, not scenarioData.Type, to GetScenarioIndex for every case except
    /// AnotherStory, so this value picks the two-digit index in the name.
    /// </summary>
    public DetectScenarioType ScenarioType;

    // Delegate
    public delegate void ItemSelect(DetectScenarioData scenarioData);
    public event ItemSelect evItemSelect;

    // member
    private DetectFileData fileData;
    public DetectFileData FileData { get { return fileData; } }

    private DetectScenarioData scenarioData;
    public DetectScenarioData ScenarioData { get { return scenarioData; } }

    void OnDestroy()
    {
        // Clearing subscribers on destroy stops the event from holding references to listeners
        // once the tile is gone.
        evItemSelect = null;
    }

    private void evEnd() { }

    public void OnPressedButton()
    {
        if (evItemSelect != null)
        {
            evItemSelect(scenarioData);
        }
    }
    /**
     * @brief アイテム生成
     */
    public static csStoryMapDetectDetailItem getItem(GameObject parent, string fileThumnail, DetectFileData fileData, DetectScenarioData scenarioData)
    {
        // Loads the prefab under the main root and then reparents it; passing false to SetParent
        // keeps its local position, rotation and scale instead of its world ones.
        var ret = csAssistFunc.LoadTargetProjectPrefab<csStoryMapDetectDetailItem>(C.MAINROOT(), "StoryMapDetail", "StoryMapDetectDetailItem");
        ret.transform.SetParent(parent.transform, false);
        ret.Initialize(fileData, scenarioData);
        return ret;
    }

    public void Initialize(DetectFileData fileData, DetectScenarioData scenarioData)
    {
        // With no scenario, the tile keeps its prefab state: no data is stored and no mark, image
        // or lock is applied.
        if (scenarioData == null)
        {
            return;
        }

        this.fileData     = fileData;
        this.scenarioData = scenarioData;
        // The first flag is true when CoinId is empty or "-1"; SetMark shows FreeMark only for
        // Request scenarios where this flag is false.
        SetMark(string.IsNullOrEmpty(fileData.CoinId) || fileData.CoinId.Equals("-1"),
                scenarioData.Type,
                scenarioData.SceStatus);
        // Must come after the assignments above, because SetImage and SetLock read scenarioData.
        SetImage(fileData.Thumbnail);
        SetLock(scenarioData.IsLock.Equals("1"));
    }

    public void SetMark(bool isItBought, DetectScenarioType scenarioType, string status)
    {
        // Without a status, both marks keep their current state.
        if (string.IsNullOrEmpty(status))
        {
            return;
        }

        FreeMark.gameObject.SetActive(scenarioType == DetectScenarioType.Request && !isItBought);
        // NewMark depends only on the status being exactly "U", whatever the type or purchase
        // state.
        NewMark.gameObject.SetActive(status.Equals("U"));
    }

    public void SetLock(bool enable)
    {
        // 依頼は接続されていないことがあるので、強制的に解放
        if (scenarioData.Type == DetectScenarioType.Request)
        {
            enable = false;
        }
        // Locking deactivates the whole tile rather than drawing a lock, so a locked scenario that
        // is not a Request drops out of view.
        gameObject.SetActive(!enable);
    }

    public void SetImage(string fileThumnail)
    {
        // Only the AnotherStory case uses this, to look up the scenario that the story links to.
        var user         = C.GM().GameInfo.getCurrentStoryInfo<StoryInfoDetect>();
        string spriteName = null;
        switch (scenarioData.Type)
        {
            case DetectScenarioType.Request:
            case DetectScenarioType.Investigate:
            case DetectScenarioType.SecondInvestigate:
            case DetectScenarioType.Reinvestigate:
                // e.g. thumbnail "X" with index "02" gives "fileX_02"; the cases below append "t"
                // or "a" to the same base.
                spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(ScenarioType));
                break;
            case DetectScenarioType.Ending:
                spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(ScenarioType)) + kSPRITENAME_TRUE_SUFFIX;
                break;
            case DetectScenarioType.AnotherEnding:
                spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(ScenarioType)) + kSPRITENAME_ANOTHER_SUFFIX;
                break;
            case DetectScenarioType.AnotherStory:
                var anotherScenarioData = user.GetScenarioDataWithAnotherStory(scenarioData.SceMasterId);
                // With no linked scenario, spriteName stays null and the method returns without
                // touching the texture.
                if (anotherScenarioData != null)
                {
                    // The linked scenario's own type picks the index and the suffix.
                    switch (anotherScenarioData.Type)
                    {
                        case DetectScenarioType.Ending:
                            spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(anotherScenarioData.Type)) + kSPRITENAME_TRUE_SUFFIX + kSPRITENAME_AS_SUFFIX;
                            break;
                        case DetectScenarioType.AnotherEnding:
                            spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(anotherScenarioData.Type)) + kSPRITENAME_ANOTHER_SUFFIX + kSPRITENAME_AS_SUFFIX;
                            break;
                        default:
                            spriteName = string.Format(kSPRITENAME_BACKGROUND_PREFIX, fileThumnail, GetScenarioIndex(anotherScenarioData.Type)) + kSPRITENAME_AS_SUFFIX;
                            break;
                    }
                }
                break;
            default:
                break;
        }
        // Types not handled above and AnotherStory entries with no link end here, and any earlier
        // texture stays in place.
        if (string.IsNullOrEmpty(spriteName))
        {
            return;
        }

        Texture2D tex = ResourcesLoadFromLocal.loadTexFromDocZmgFile("THUMB/" + spriteName);
        background.mainTexture = tex;
        // Resizes the widget to the loaded texture's pixel size.
        background.MakePixelPerfect();
    }

    private string GetScenarioIndex(DetectScenarioType type)
    {
        // A type not listed, such as AnotherStory, yields null; string.Format turns a null
        // argument into an empty string, so the name would end in "_".
        string result = null;
        switch (type)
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
            // Both endings share "05" and are told apart only by the suffix that SetImage appends.
            case DetectScenarioType.AnotherEnding:
                result = "05";
                break;
        }
        return result;
    }

}
