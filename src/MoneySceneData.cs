/*
 * Holds one scene's master data plus the player's state for it. The constructor stores the raw
 * strings and splits the next-scene list on ':'. It also parses the '_'-separated scene id into
 * season, route, stage, scene and part numbers, and derives the clear status and lock state from
 * the flag strings. SetUserData later overwrites the per-player fields and always unlocks the
 * scene. Only StageTitle, StageSubTitle, Parent and IsFocus have public setters; the end flags and
 * end type are compared as strings on each read.
 */
using System;


public class MoneySceneData
{
    private string _sceMasterId;
    public string sceMasterId
    {
        get { return _sceMasterId; }
    }

    /// <summary>
    /// Each id number stays -1 when the scene id has fewer than five '_' parts.
    /// </summary>
    private int _sceSeasonIdNum = -1;
    public int SeasonIdNum
    {
        get { return _sceSeasonIdNum; }
    }

    private int _sceRouteIdNum = -1;
    public int RouteIdNum
    {
        get { return _sceRouteIdNum; }
    }

    private int _sceStageIdNum = -1;
    public int StageIdNum
    {
        get { return _sceStageIdNum; }
    }

    private int _sceSceneIdNum = -1;
    public int SceneIdNum
    {
        get { return _sceSceneIdNum; }
    }

    private int _scePartIdNum = -1;
    public int PartIdNum
    {
        get { return _scePartIdNum; }
    }
    
    private string _stageTitle;
    public string StageTitle
    {
        get { return _stageTitle; }
        set { _stageTitle = value; }
    }
    
    private string _stageSubTitle;
    public string StageSubTitle
    {
        get { return _stageSubTitle; }
        set { _stageSubTitle = value; }
    }


    private string _title;
    public string Title
    {
        get { return _title; }
    }

    private string _subTitle;
    public string SubTitle
    {
        get { return _subTitle; }
    }

    private string _sceneEdFlag;
    public string SceneEdFlag
    {
        get { return _sceneEdFlag; }
    }

    private string _stageEdFlag;
    private string _routeEdFlag;
    private string _edType;
	private string _clearFlag;
	private string[] _nextSceMasterIds;
	private string _thumbnail;
    private string _thumbnailUrl;
    private int _thumbnailVer;

    private int _needHp;
    public int NeedHp
    {
        get { return _needHp; }
    }

    private String _view;
    public string View
    {
        get { return _view; }
    }


	public string[] NextSceMasterIds
	{
		get
		{
			return _nextSceMasterIds;
		}
	}

    /// <summary>
    /// Walks every next id. An id with five or more '_' parts sets the result to 1 if its fourth
    /// part, the scene slot in the constructor's layout, is "99", and to 0 otherwise. Each such id
    /// overwrites the earlier result, so only the last one counts: "1_1_1_99_1:1_1_1_2_1" gives 0,
    /// while the reverse order gives 1. Ids with fewer parts are skipped.
    /// </summary>
    public int HaveDobonNextCount
    {
        get
        {
            int dobonCount = 0;

            foreach (string nsId in NextSceMasterIds)
            {
                string[] splitNsId = nsId.Split('_');
                if (4 < splitNsId.Length)
                {
                    dobonCount = splitNsId[3].Equals("99") ? 1 : 0;
                }
            }

            return dobonCount;
        }
    }

	public string Thumbnail
	{
		get
		{
			return _thumbnail;
		}
	}

    public string ThumbnailUrl
    {
        get
        {
            return _thumbnailUrl;
        }
    }

    public int ThumbnailVer
    {
        get
        {
            return _thumbnailVer;
        }
    }


    private MoneyStageData _parent;
    public MoneyStageData Parent
    {
        get { return _parent; }
        set { _parent = value; }
    }

	private bool _isFocus = false;
	public bool IsFocus
	{
		get { return _isFocus; }
		set { _isFocus = value; }
	}

    public bool IsNew
    {
        // Only Clear, NoPlay and None are ever assigned in this class, so a scene counts as new
        // unless its flag was "Y".
        get { return _status == ClearStatus.NoPlay || _status == ClearStatus.None; }
    }

	private bool _isLock = true;
	public bool IsLock
	{
		get { return _isLock; }
	}

	private ClearStatus _status;
	public ClearStatus Status
	{
		get { return _status; }
	}

	public bool IsDobon
	{
		get { return _edType.Equals("DD"); }
	}

    public bool IsRouteEnd
    {
        get { return _routeEdFlag.Equals("1"); }
    }

    public bool IsStageEnd
    {
        get { return _stageEdFlag.Equals("1") ; }
    }

    public bool IsSceneEnd
    {
        get { return _sceneEdFlag.Equals("1"); }
    }


    public MoneySceneData(string sceMasterId, string stageTitle, string stageSubTitle, string title, string subtitle, string sceneEdFlag, string stageEdFlag, string routeEdFlag, string edType, string clearFlag, string nextSceMasterId, string thumbnail, int comsumed_hp,string view, string thumbnailUrl, int thumbnailVer)
    {
		_sceMasterId = sceMasterId;
        _stageTitle = stageTitle;
        _stageSubTitle = stageSubTitle;
		_title = title;
		_subTitle = subtitle;
		_sceneEdFlag = sceneEdFlag;
		_stageEdFlag = stageEdFlag;
		_routeEdFlag = routeEdFlag;
        _edType = edType;
		_clearFlag = clearFlag;
		// A ':'-separated list becomes the next ids, e.g. "a:b" gives two entries; an empty string
		// gives one empty entry.
		_nextSceMasterIds = nextSceMasterId.Split(':');
		_thumbnail = thumbnail;
		_needHp = comsumed_hp;
        _view = view;
        _thumbnailUrl = thumbnailUrl;
        _thumbnailVer = thumbnailVer;

        // An id like "1_2_3_4_5" yields season 1, route 2, stage 3, scene 4 and part 5. Parts past
        // the fifth are ignored, and shorter ids leave all five at -1.
        string[] split_id = sceMasterId.Split('_');
		if (5 <= split_id.Length)
		{
			_sceSeasonIdNum = csAssistFunc.ToInt(split_id[0]);
			_sceRouteIdNum = csAssistFunc.ToInt(split_id[1]);
			_sceStageIdNum = csAssistFunc.ToInt(split_id[2]);
			_sceSceneIdNum = csAssistFunc.ToInt(split_id[3]);
			_scePartIdNum = csAssistFunc.ToInt(split_id[4]);
		}

		// Only "Y" (Clear) and "N" (NoPlay) are recognised; null, empty and any other flag map to
		// None.
		if (string.IsNullOrEmpty(clearFlag))
		{
			_status = ClearStatus.None;
		}
		else
		{
			switch (clearFlag)
			{
				case "Y":
					_status = ClearStatus.Clear;
					break;
				case "N":
					_status = ClearStatus.NoPlay;
					break;
				default:
					_status = ClearStatus.None;
					break;
			}
		}

		// Only view "Z" locks the scene; any other view leaves it open.
		_isLock = _view.Equals("Z");
    }

    /// <summary>
    /// Replaces only the player-specific fields; ids, titles, end flags and end type keep their
    /// constructor values. Status is re-derived from clearFlag exactly as in the constructor.
    /// </summary>
    public void SetUserData(string nextSceMasterId, string sceneThumbnail, string sceneThumbnailUrl, int sceneThumbnailVer, string clearFlag, int comsumed_hp)
    {
        _nextSceMasterIds = nextSceMasterId.Split(':');
        _thumbnail = sceneThumbnail;
        _thumbnailUrl = sceneThumbnailUrl;
        _thumbnailVer = sceneThumbnailVer;
        _needHp = comsumed_hp;
        _view = "V";    // 開放済み

        // Recomputed from the forced "V" view, so IsLock is false after every call.
        _isLock = _view.Equals("Z");

		if (string.IsNullOrEmpty(clearFlag))
		{
			_status = ClearStatus.None;
		}
		else
		{
			switch (clearFlag)
			{
				case "Y":
					_status = ClearStatus.Clear;
					break;
				case "N":
					_status = ClearStatus.NoPlay;
					break;
				default:
					_status = ClearStatus.None;
					break;
			}
		}
	}
}
