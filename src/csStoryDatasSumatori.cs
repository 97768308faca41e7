/// <summary>
/// Defines the Sumatori story data types: four empty subclasses of the shared scene, select,
/// selected and row types, and a siori subclass with one extra counter. It also defines
/// csStoryDatasSumatori, which adds the scene type, part type code, part-start flag and stage clear
/// count to the thief story data. Its setData forwards the shared fields to the base overload and
/// then stores the extras. Part codes map to scenario types through the static
/// ConvertPartTypeFromString.
/// </summary>
public class SceneDataSumatori : SceneData
{
}

public class SelectDataSumatori : SelectData
{
}

public class SelectedDataSumatori : SelectedData
{
}

public class SioriDataSumatori : SioriData
{
    /// <summary>
    /// 紙媒体で見たばかりかどうか
    /// </summary>
    public int sioriSuspectPlayCnt;

    /// <summary>
    /// Only the base reset runs, so sioriSuspectPlayCnt keeps its value.
    /// </summary>
    public override void clearData()
    {
        base.clearData();
    }
}

public class csStoryDatasSumatori : csStoryDatasThief
{
    /// <summary>ストーリーの種類</summary>
    private string _sceneType;
    /// <summary>カットパート種類</summary>
    private string _scePartType;
    /// <summary>パート始まりのカットかどうか</summary>
    private bool _isPartStartFlag;

    // ストーリーフェイズ開始時のクリア回数
    private int _stageClearCount;

    public csStoryDatasSumatori()
    {
    }

    /// <summary>ストーリーの種類</summary>
    public string SceneType { get { return _sceneType; } }
    /// <summary>カットパート種類</summary>
    public string ScenePartType { get { return _scePartType; } }
    /// <summary>パート始まりのカットかどうか</summary>
    public bool IsPartStartFlag { get { return _isPartStartFlag; } }

	/// <summary>ストーリーを何回クリアしてるか</summary>
    public int StageClearCount { get { return _stageClearCount; } }

	/// <summary>メインストーリーかどうか</summary>
	public bool IsMainStory
	{
		get
        {
            // The five main part codes; "A1", the another-story code, is excluded.
            string[] arrScenePart = { "M1", "MR", "M2", "MT", "MA" };
            foreach (string str in arrScenePart)
            {
                if (_scePartType.Equals(str))
                {
                    return true;
                }
            }
            return false;
		}
	}

    static public SumatoriScenarioType ConvertPartTypeFromString(string str)
    {
        switch (str)
        {
            case "M1": return SumatoriScenarioType.MainRequest;
            case "MR": return SumatoriScenarioType.MainInvestigate;
            case "M2": return SumatoriScenarioType.MainReasoning;
            case "MT": return SumatoriScenarioType.MainEnd;
            case "MA": return SumatoriScenarioType.MainEndAnother;
            case "A1": return SumatoriScenarioType.AnotherStory;
            default: return SumatoriScenarioType.None;
        }
    }

    /// <summary>
    /// Converts the stored code on each read, e.g. "M2" gives MainReasoning.
    /// </summary>
    public SumatoriScenarioType SumatoryScenePartType { get { return ConvertPartTypeFromString(ScenePartType); } }
    

	~csStoryDatasSumatori()
	{

	}

	public void setData(string sceneMasterId, string stageTitle, string stageSubTitle,
		string sceneSubTitle, bool stageEndFlag, bool sceneEndFlag, bool routeEndFlag,
		string sceneType, string scenePartType, bool isPartStartFlag, string stageEndType, bool firstBadEndFlag, int stageClearCount)
	{
        // The base overload runs first with a fixed false argument, then the Sumatori fields are
        // stored.
        setData(sceneMasterId, stageTitle, stageSubTitle, sceneSubTitle, stageEndFlag, sceneEndFlag, routeEndFlag, false, stageEndType, firstBadEndFlag);

		_sceneType = sceneType;
		_scePartType = scenePartType;
		_isPartStartFlag = isPartStartFlag;
		_stageClearCount = stageClearCount;
	}

	public override void clearData()
	{
        base.clearData();

		// The clear count is not reset here and keeps its last value.
		_sceneType = string.Empty;
		_scePartType = string.Empty;
		_isPartStartFlag = false;
	}
}

public class RowSumatoriData : csStory.RowData
{
}
