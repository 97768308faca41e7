/*
 * Holds one scene's story data: a master id, titles, end flags and an end type, all written
 * together by setData. Four record lists (scene, select, selected and after-download images) are
 * filled through the addData overloads and read through getters that return the live lists. The
 * constructor picks a SioriData or SioriDataDetect from C.kPROJECT, and getSioriData<T> casts it
 * to the type the caller wants. clearData resets the header fields and empties the lists, and the
 * finalizer calls it as well.
 */
using System.Collections.Generic;



public class csStoryDatas
{
    protected List<SceneData> _sceneDataList;
    protected List<SelectData> _selectDataList;
    protected List<SelectedData> _selectedDataList;
    protected List<csStoryImageInfo> _afterDownloadImgList;
    /// <summary>
    /// Exposed through ListUsedPosKey; clearData does not empty it, so its entries survive a reset.
    /// </summary>
    protected List<string> _listUsedPosKey;

    protected string _sceneMasterId;
    protected string _stageTitle;
    protected string _stageSubTitle;
    protected string _sceneSubTitle;
    protected bool _stageEndFlag;
    protected bool _sceneEndFlag;
    protected bool _routeEndFlag;
    protected bool _seasonEndFlag;
    protected bool _firstBadEndFlag;
    protected string _endType;

    protected SioriData _sioriData;

    public List<string> ListUsedPosKey
    {
        get { return _listUsedPosKey; }
    }

	public csStoryDatas()
	{
		_sceneDataList = new List<SceneData>();
		_selectDataList = new List<SelectData>();
		_selectedDataList = new List<SelectedData>();
		_afterDownloadImgList = new List<csStoryImageInfo>();
	    _listUsedPosKey = new List<string>();

		_sceneMasterId = string.Empty;
		_stageTitle = string.Empty;
		_stageSubTitle = string.Empty;
		_sceneSubTitle = string.Empty;
		_endType = string.Empty;

        // clearData calls _sioriData without a null check, so it needs one of the projects listed
        // here to have created an object.
        if (C.kPROJECT == C.PROJECT.THIEF)
        {
            _sioriData = new SioriData();
        }
        else if (C.kPROJECT == C.PROJECT.MONEY)
        {
            _sioriData = new SioriData();
        }
        else if (C.kPROJECT == C.PROJECT.DETECT)
        {
            _sioriData = new SioriDataDetect();
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            _sioriData = new SioriDataDetect();
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            _sioriData = new SioriDataDetect();
        }
        else
        {
            _sioriData = null;
        }
    }

    public T getSioriData<T>() where T : class
    {
        // The as cast returns null when the stored object is not a T or was never created; for
        // example, asking for SioriDataDetect under THIEF gives null.
        return _sioriData as T;
    }

    /// <summary>
    /// Runs when the object is collected, calls the overridable clearData, then drops the list and
    /// data references.
    /// </summary>
    ~csStoryDatas()
    {
        clearData();

        _sceneDataList = null;
        _selectDataList = null;
        _selectedDataList = null;
        _afterDownloadImgList = null;
        _stageTitle = null;
        _sioriData = null;
    }

	/// <summary>シーンマスターID</summary>
	public string SceneMasterId
	{
		get { return _sceneMasterId; }
	}

	/// <summary>ステージタイトル</summary>
	public string StageTitle
	{
		get { return _stageTitle; }
	}

	/// <summary>ステージサブタイトル</summary>
	public string StageSubTitle
	{
		get { return _stageSubTitle; }
	}

	/// <summary>シーンサブタイトル</summary>
	public string SceneSubTitle
	{
		get { return _sceneSubTitle; }
	}

	/// <summary>ステージエンドフラグ</summary>
	public bool StageEndFlag { get { return _stageEndFlag; } }

	/// <summary>シーンエンドフラグ</summary>
	public bool SceneEndFlag { get { return _sceneEndFlag; } }

	/// <summary>最初に見たb.eか</summary>
	public bool FirstBadEndFlag { get { return _firstBadEndFlag; } }

	/// <summary>ルートエンドフラグ</summary>
	public bool RouteEndFlag { get { return _routeEndFlag; } }

    /// <summary>シーズンエンドフラグ</summary>
    public bool SeasonEndFlag { get { return _seasonEndFlag; } }

    /// <summary>エンド種別</summary>
    public string EndTypeStr { get { return _endType; } }

	/// <summary>
	/// Sets only the id; every other field keeps its value.
	/// </summary>
	public void setTestData(string sceneMasterId)
	{
		_sceneMasterId = sceneMasterId;
	}

	/// <summary>
	/// Overwrites all ten header fields in one call; the Detect and Money overloads forward here
	/// with seasonEndFlag set to false.
	/// </summary>
	public void setData(string sceneMasterId, string stageTitle, string subTitle,
		string sceneSubTitle,  bool stageEndFlag, bool sceneEndFlag, bool routeEndFlag, bool seasonEndFlag, string stageEndType, bool firstBadEndFlag)
	{
		_sceneMasterId = sceneMasterId;
		_stageTitle = stageTitle;
		_stageSubTitle = subTitle;
		_sceneSubTitle = sceneSubTitle;
		_stageEndFlag = stageEndFlag;
		_sceneEndFlag = sceneEndFlag;
		_routeEndFlag = routeEndFlag;
        _seasonEndFlag = seasonEndFlag;
		_firstBadEndFlag = firstBadEndFlag;
		_endType = stageEndType;
	}

	public virtual void clearData()
	{
		// Sub-titles and the route and season end flags are not reset here, so they keep their
		// values until the next setData.
		_sceneMasterId = string.Empty;
		_stageTitle = string.Empty;
		_stageTitle = string.Empty;
		_sioriData.clearData();
		_stageEndFlag = false;
		_sceneEndFlag = false;
		_firstBadEndFlag = false;
		_endType = string.Empty;

		// The lists are emptied in place, so references returned earlier by the getters stay valid
		// and become empty.
		_sceneDataList.Clear();
		_selectDataList.Clear();
		_selectedDataList.Clear();
		_afterDownloadImgList.Clear();
	}

	/// <summary>
	/// Returns the live list, so changes callers make to it show up in this object.
	/// </summary>
	public List<SceneData> getDataList()
	{
		return _sceneDataList;
	}
	public void addData(SceneData data)
	{
		_sceneDataList.Add(data);
	}

	public List<SelectData> getSelectList()
	{
		return _selectDataList;
	}

	public void addData(SelectData data)
	{
		_selectDataList.Add(data);
	}

	public List<SelectedData> getSelectedList()
	{
		return _selectedDataList;
	}

	/// <summary>
	/// LOCAL IDからselectedデータのlinkを取得する
	/// 
	/// 複数種類選択シーン用
	/// 
	/// 見つからない場合はnull
	/// </summary>
	/// <param name="localId"></param>
	/// <returns></returns>
	public string getSelectedDataAtLocalId(string localId)
	{
		// A linear scan returns the link of the first entry whose localId matches; if several
		// entries match, only the first counts, and null comes back when none match.
		string retStr = null;

		foreach (SelectedData data in _selectedDataList)
		{
			if (data.localId.Equals(localId))
			{
				retStr = data.link;
				break;
			}
		}

		return retStr;
	}

	public void addData(SelectedData data)
	{
		_selectedDataList.Add(data);
	}
	
	public List<csStoryImageInfo> getAfterDownloadList()
	{
		return _afterDownloadImgList;
	}

	public void addData(csStoryImageInfo data)
	{
		_afterDownloadImgList.Add(data);
	}

}
