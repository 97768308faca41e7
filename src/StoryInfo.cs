/*
 * Holds one story scene's identity and display data. The scene master ID has five
 * underscore-separated parts (season, route, stage, scene, part). setSceneMasterId either stores
 * all five parts plus their joined form or blanks all six, so a partial ID is never kept. The
 * derived getters slice or re-parse that ID, and ThiefSeasonStage prefers the stage subtitle over
 * a season-stage label built from the ID.
 */
using UnityEngine;
using System;

/// <summary>
/// Story info.
/// ストーリー情報.
/// </summary>
[System.Serializable]
public class StoryInfo : System.Object {

	#region variable

    /// <summary>
    /// Unity serializes this joined ID, while the separate part fields below have no
    /// [SerializeField].
    /// </summary>
    [SerializeField]
    private string _sceMasterId;
    private string _seasonId;
    private string _routeId;
    private string _stageNo;
    private string _sceneNo;
    private string _partNo;
    private string _routeTitle;
    private string _routeSubTitle;
    private string _stageTitle;
    private string _stageSubTitle;
    private string _sceneTitle;
    private string _sceneSubTitle;
	private string _sceneThumbnail;
	private string _sceneThumbnailUrl;
	private int    _sceneThumbnailVer = 0;
	// ★★★★★ ここから　11月　ＨＰ仕様 ★★★★★
	[SerializeField]
	private int _needHPTicket = 0;
	// ★★★★★ ここまで　11月　ＨＰ仕様 ★★★★★
	[SerializeField]
	private byte  _useItem = 0;
	[SerializeField]
	private byte  _doubtAnwserPersent = 0;
	#endregion

	#region property
    public string SceMasterId {
        get { return _sceMasterId; }
    }
    public string SeasonId {
        get { return _seasonId; }
    }
    public string RouteId {
        get { return _routeId; }
    }
    public string StageNo {
        get { return _stageNo; }
    }
	/// <summary>
	/// Returns the first eight characters only when the ID is longer than eight. For example,
	/// "01_02_03_04_05" gives "01_02_03", while an empty ID or one of exactly eight characters
	/// gives an empty string.
	/// </summary>
	public string SeasonRouteStageNo {
		get {
			if (string.IsNullOrEmpty(_sceMasterId) == false
			    && _sceMasterId.Length > "01_01_01".Length) {
				return _sceMasterId.Substring(0, "01_01_01".Length);
			} else {
				return string.Empty;
			}
		}
	}
    /// <summary>
    /// Passes the raw stage text through csAssistFunc.ToInt and back to a string, so the result is
    /// that integer's decimal form rather than the stored text.
    /// </summary>
    public string StageNoNum {
        get { return csAssistFunc.ToInt(_stageNo).ToString(); }
    }
    public string SceneNo {
        get { return _sceneNo; }
    }
    public string SceneNoNum {
        get { return csAssistFunc.ToInt(_sceneNo).ToString(); }
    }
    public string PartNo {
        get { return _partNo; }
    }
	public byte UseItem{
		get{ return _useItem; }
		set{  _useItem = value; }
	}
	public byte DoubtAnwserPersent{
		get{ return _doubtAnwserPersent; }
		set{  _doubtAnwserPersent = value; }
	}
    public string RouteTitle {
        get { return _routeTitle; }
		set { _routeTitle = value; }
    }
    public string RouteSubTitle {
        get { return _routeSubTitle; }
		set { _routeSubTitle = value; }
    }
    public string StageTitle {
        get { return _stageTitle; }
		set { _stageTitle = value; }
    }
    public string StageSubTitle {
        get { return _stageSubTitle; }
		set { _stageSubTitle = value; }
    }
    public string SceneTitle {
        get { return _sceneTitle; }
		set { _sceneTitle = value; }
    }
	public string SceneSubTitle {
        get { return _sceneSubTitle; }
		set { _sceneSubTitle = value; }
    }

	/// <summary>
	/// Static, so a label can be built from raw values without a StoryInfo instance. Returns an
	/// empty string when the subtitle is empty and the ID is shorter than eight characters.
	/// </summary>
	public static string convertThiefSeasonStage(string stageSubTitle, string sceMasterId) {
		// 変換後の 季-話 文字列を用意
		string season_stageNo = string.Empty;
		
		// 季-話 表記を获得する
		string sub = stageSubTitle;
		// A non-empty subtitle is returned unchanged. The ID is parsed only when the subtitle is
		// null or empty, and its route segment, characters 3 to 4, is skipped.
		if(!string.IsNullOrEmpty(sub)) {	// SUBTITLE があるかチェック
			season_stageNo = sub;
		} else {	// SUBTITLE がない場合は scene_master_id から算出.
			string masterId = sceMasterId;
			// The second Substring reads characters 6-7, so the master ID must have at least
			// 8 characters. E.g. "15_01_02_..." gives "15-2".
			if(!string.IsNullOrEmpty(masterId) && masterId.Length >= "00_00_00".Length) {
				int season = csAssistFunc.ToInt(masterId.Substring(0, "00".Length));
				int serial = csAssistFunc.ToInt(masterId.Substring("00_00_".Length, "00".Length));
				season_stageNo = season + "-" + serial;
			}
		}
		return season_stageNo;
	}

	/// <summary>
	/// 「15-2」などの季数-話数を返す.
	/// </summary>
	/// <value>The thief season stage.</value>
	public string ThiefSeasonStage {
		get {
			return convertThiefSeasonStage(this._stageSubTitle, _sceMasterId);
		}
	}

	// ★★★★★ ここから　11月　ＨＰ仕様 ★★★★★
	public int NeedHPTicket{
		get{return  _needHPTicket;}
		set{
			_needHPTicket = value;
			// Negative inputs are clamped to zero, so IsNeedHPTicket is true only for a positive
			// count.
			if( _needHPTicket < 0 ){
				_needHPTicket = 0;
			}
		}
	}
	// ★★★★★ ここまで　11月　ＨＰ仕様 ★★★★★

	public string SceneThumbnail {
		get { return _sceneThumbnail; }
		set { _sceneThumbnail = value; }
	}
	
	public string SceneThumbnailUrl {
		get { return _sceneThumbnailUrl; }
		set { _sceneThumbnailUrl = value; }
	}
	
	public int SceneThumbnailVer {
		get { return _sceneThumbnailVer; }
		set { _sceneThumbnailVer = value; }
	}

	// ★★★★★ ここから　11月　ＨＰ仕様 ★★★★★
	/// <summary>
	/// ストーリー読み込みに、HPチケットが必要なストーリーです.
	/// </summary>
	/// <value>『<c>true</c>』, 消費させる.</value> 
	public bool IsNeedHPTicket{
		get{ return _needHPTicket > 0; }
	}
	// ★★★★★ ここまで　11月　ＨＰ仕様 ★★★★★

	#endregion
	#region Function
	/// <summary>
	/// Sets the scene master identifier.
	/// </summary>
	/// <param name="masterId">Master identifier.</param>
	public void setSceneMasterId(string masterId) {
		if(string.IsNullOrEmpty(masterId)) {				   // 空文字の場合
			setSceneMasterId(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		} else {											   // 正常のフォーマットチェック
			// Needs exactly five segments: "01_02_03_04_05" passes, while four segments or an
			// extra underscore blanks the whole ID through the five-argument overload.
			string[] col = masterId.Split('_');
			if(col.Length == 5) {								// 正常のフォーマット
				setSceneMasterId(col[0], col[1], col[2], col[3], col[4]);
			} else {											// フォーマット不正の場合
				setSceneMasterId(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
		}
	}
	
	/// <summary>
	/// Sets the scene master identifier.
	/// </summary>
	/// <param name="season">シリーズID.</param>
	/// <param name="route">ルートID.</param>
	/// <param name="stage">ステージ.</param>
	/// <param name="scene">シーン.</param>
	/// <param name="part">パートID.</param>
	public void setSceneMasterId(string season, string route, string stage, string scene, string part) {
		string delim = "_";

		// All five parts must be non-empty. Otherwise every field, including the joined ID, is set
		// to empty, which keeps the joined ID and its parts consistent.
		if(!string.IsNullOrEmpty(season) && !string.IsNullOrEmpty(route) &&
		   !string.IsNullOrEmpty(stage) && !string.IsNullOrEmpty(scene) &&
		   !string.IsNullOrEmpty(part))
		{
			_sceMasterId = 	season + delim + route + delim + stage + delim +
							scene + delim + part;
			_seasonId = season;
			_routeId = route;
			_stageNo = stage;
			_sceneNo = scene;
			_partNo = part;
		} else {
			_sceMasterId = 	string.Empty;
			_seasonId = string.Empty;
			_routeId = string.Empty;
			_stageNo = string.Empty;
			_sceneNo = string.Empty;
			_partNo = string.Empty;
		}
	}

	public virtual void clearData() {
		_routeTitle = null;
		_routeSubTitle= null;
		_stageTitle= null;
		_stageSubTitle = null;
		_sceneTitle= null;
		_sceneSubTitle= null;
		// Going through the overload blanks the joined ID and all five parts together.
		setSceneMasterId(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		_useItem = 0;
		_doubtAnwserPersent = 0;
	}
	
	/// <summary>
	/// Checks the enable scene master identifier.
	/// </summary>
	/// <returns><c>true</c> if this instance is enable scene master identifier; otherwise, <c>false</c>.</returns>
	public bool checkEnableSceneMasterId() {
		// True only when all five parts are non-empty, which after setSceneMasterId matches a
		// non-empty _sceMasterId.
		string[] checks = { _seasonId, _routeId, _stageNo, _sceneNo, _partNo };

		bool enable = true;
		foreach(string chk in checks) {
			if(string.IsNullOrEmpty(chk)) {
				enable = false;
				break;
			}
		}
		return enable;
	}

	#endregion
}
