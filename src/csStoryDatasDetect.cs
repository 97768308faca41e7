/*
 * Defines the records for detect-style stories. Empty Detect subclasses stand in for the scene,
 * select and selected records, and SioriDataDetect adds a play count. SuspectMasterData and
 * SuspectData turn their numeric text into ints through csAssistFunc.ToInt when they are built and
 * are read-only after that. csStoryDatasDetect extends the thief story data with group, detect,
 * suspect and decision ids, a scene type, a part type and two suspect lists. Its setData forwards
 * the shared header fields to the base with the season end flag set to false, then stores the
 * detect fields. ConvertPartTypeFromString maps the part type code to DetectScenarioType.
 */
using System.Collections.Generic;



public class SceneDataDetect : SceneData
{
}

public class SelectDataDetect : SelectData
{
}

public class SelectedDataDetect : SelectedData
{
}

public class SioriDataDetect : SioriData
{
    /// <summary>
    /// 紙媒体で見たばかりかどうか
    /// </summary>
    public int sioriSuspectPlayCnt;

    /// <summary>
    /// The override only calls the base, so sioriSuspectPlayCnt keeps its value across clearData.
    /// </summary>
    public override void clearData()
    {
        base.clearData();
    }
}

public class SuspectMasterData
{
    private string _suspectId = string.Empty;
    private int _limit = 0;
    private string _linkDicision = string.Empty;

    public SuspectMasterData(string suspectId, string limit, string linkDicision)
    {
        _suspectId = suspectId;
        // limit arrives as text and is converted once here; Limit returns the stored int.
        _limit = csAssistFunc.ToInt(limit);
        _linkDicision = linkDicision;
    }

    public string SuspectId
    {
        get { return _suspectId; }
        
    }

    public int Limit
    {
        get { return _limit; }
    }

    public string LinkDicision
    {
        get { return _linkDicision; }
    }
}

public class SuspectData
{
    private string _suspectId = string.Empty;
    private int _charNo = 0;
    private string _relationship = string.Empty;
    private int _pt = 0;
    private string _hint = string.Empty;
    private string _link = string.Empty;
    private string _linkOver = string.Empty;
    private string _linkMax = string.Empty;
    private int _playCnt = 0;

    public SuspectData(string suspectId, string charNo, string relationship, string pt, string hint
        , string link, string PlayCnt)
    {
        _suspectId = suspectId;
        // charNo, pt and PlayCnt are converted from text at construction; the other fields keep
        // the strings as given.
        _charNo = csAssistFunc.ToInt(charNo);
        _relationship = relationship;
        _pt = csAssistFunc.ToInt(pt);
        _hint = hint;
        _link = link;
        _playCnt = csAssistFunc.ToInt(PlayCnt);
    }

    public string SuspectId
    {
        get { return _suspectId; }
    }

    public int CharNo
    {
        get { return _charNo; }
    }

    public string Relationship
    {
        get { return _relationship; }
    }

    public int PT
    {
        get { return _pt; }
    }

    public string Hint
    {
        get { return _hint; }
    }

    public string Link
    {
        get { return _link; }
    }

    public string LinkOver
    {
        get { return _linkOver; }
    }
    
    public string LinkMax
    {
        get { return _linkMax; }
    }

    public int PlayCnt
    {
        get { return _playCnt; }
    }
}

public class csStoryDatasDetect : csStoryDatasThief
{
    private string _groupId;
    private string _detectId;
    private string _suspectId;
    private string _decisionId;
    /// <summary>ストーリーの種類</summary>
    private string _sceneType;
    /// <summary>カットパート種類</summary>
    private string _scePartType;
    /// <summary>パート始まりのカットかどうか</summary>
    private bool _isPartStartFlag;

    /// <summary>
    /// Both lists exist from construction and clearData empties them in place, so references from
    /// ListSuspectData and ListSuspectMasterData stay valid.
    /// </summary>
    private List<SuspectData> _listSuspectData = new List<SuspectData>();
    private List<SuspectMasterData> _listSuspectMasterData = new List<SuspectMasterData>();


    public csStoryDatasDetect()
    {
    }

    public List<SuspectData> ListSuspectData { get { return _listSuspectData; } }

    public List<SuspectMasterData> ListSuspectMasterData { get { return _listSuspectMasterData; } }

    public string GroupId { get { return _groupId; } }
    public string DetectId { get { return _detectId; } }
    public string SuspectId { get { return _suspectId; } }
    public string DecisionId { get { return _decisionId; } }

    /// <summary>ストーリーの種類</summary>
    public string SceneType { get { return _sceneType; } }
    /// <summary>カットパート種類</summary>
    public string ScenePartType { get { return _scePartType; } }
    /// <summary>パート始まりのカットかどうか</summary>
    public bool IsPartStartFlag { get { return _isPartStartFlag; } }

    static public DetectScenarioType ConvertPartTypeFromString(string str)
    {
        // Unknown codes, null included, fall back to Request; for example, "M1" gives Investigate
        // and "XX" gives Request.
        switch (str)
        {
            case "OP": return DetectScenarioType.Request;
            case "M1": return DetectScenarioType.Investigate;
            case "MR": return DetectScenarioType.SecondInvestigate;
            case "M2": return DetectScenarioType.Reinvestigate;
            case "ET": return DetectScenarioType.Ending;
            case "EA": return DetectScenarioType.AnotherEnding;
            case "AS": return DetectScenarioType.AnotherStory;
            case "PR": return DetectScenarioType.Preview;
            default: return DetectScenarioType.Request;
        }
    }

    /// <summary>
    /// The part type is converted again on every read from the stored code, so it follows the
    /// latest setData or clearData.
    /// </summary>
    public DetectScenarioType DetectScenePartType { get { return ConvertPartTypeFromString(ScenePartType); } }

    ~csStoryDatasDetect()
    {

    }

    public void setData(string sceneMasterId, string stageTitle, string stageSubTitle,
        string sceneSubTitle, bool stageEndFlag, bool sceneEndFlag, bool routeEndFlag,
        string sceneType, string scenePartType, bool isPartStartFlag, string stageEndType, bool firstBadEndFlag,
        string groupId, string detectId, string suspectId, string decisionId)
    {
        // The shared fields go through the base setData with the season end flag set to false, and
        // the detect fields are stored after that.
        setData(sceneMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEndFlag, sceneEndFlag, routeEndFlag, false, stageEndType, firstBadEndFlag);

        _sceneType = sceneType;
        _scePartType = scenePartType;
        _groupId = groupId;
        _suspectId = suspectId;
        _detectId = detectId;
        _decisionId = decisionId;
        _isPartStartFlag = isPartStartFlag;
    }

    public override void clearData()
    {
        // The base reset runs first, then the detect fields go back to empty and both suspect
        // lists are emptied.
        base.clearData();

        _sceneType = string.Empty;
        _scePartType = string.Empty;
        _isPartStartFlag = false;
        _groupId = string.Empty;
        _suspectId = string.Empty;
        _detectId = string.Empty;
        _decisionId = string.Empty;
        _listSuspectData.Clear();
        _listSuspectMasterData.Clear();
    }

    /// <summary>
    /// Entries are appended without checking for duplicates, so the same suspect can appear more
    /// than once.
    /// </summary>
    public void addSuspectData(SuspectData data)
    {
        _listSuspectData.Add(data);
    }

    public void addSuspectMasterData(SuspectMasterData data)
    {
        _listSuspectMasterData.Add(data);
    }

    public SuspectMasterData getSuspectMasterData(string suspectId)
    {
        SuspectMasterData ret = null;
        // A linear scan returns the first master entry whose SuspectId matches, or null when none
        // does.
        for (int i = 0; i < _listSuspectMasterData.Count;++i )
        {
            SuspectMasterData data = _listSuspectMasterData[i];
            if (data.SuspectId.Equals(suspectId))
            {
                ret = data;
                break;
            }
        }
        return ret;
    }
}
public class RowDetectData : csStory.RowData
{
}
