/*
 * Keeps the story's progress (scene id, position, choices made and, per game variant, suspect
 * picks or a progress value) as delimited strings, and reads and writes them as small text files
 * through csFileManager. createSaveManager picks the subclass from C.kPROJECT. The base class
 * holds the shared choice fields and their parsing, and each subclass decides the file name from
 * the scene id and sets the field layout. Whenever one of the strings is replaced, its dictionary
 * must be rebuilt by the matching loadConvert method, because lookups and duplicate checks read
 * only the dictionaries. The subclasses need SceneMasterId set before load, since the file name
 * comes from its first eight characters.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class csStorySaveManager
{
	/// <summary>
	/// Separators for the stored strings: ';' between entries, ':' between key and value, and ','
	/// between the fields of a save file. No stored value may contain them, or parsing will split
	/// it apart.
	/// </summary>
	protected const char kSEP_SEMICOLON = ';';
    protected const char kSEP_COLON = ':';
    protected const char kSEP = ',';

	// 選択肢
	protected string _select;
	
	// 前回の選択肢
	protected string _oldSelect;
	
	// 思考ルーチン番号
	protected string _sceneMasterId = string.Empty;
	
    // シチュエーションID
	protected string _idx = string.Empty;

	// 選択肢enterkeyとspに変換する処理にて使用
	protected Dictionary<string,string> _dicOldSelect = new Dictionary<string,string>();

    // Sp未読込対策
    public string SceneMasterId
    {
        get { return _sceneMasterId; }
        set { _sceneMasterId = value; }
    }

	public string Idx
    {
        get { return _idx; }
    }

	public string SelectInfo
    {
        get { return _select; }
    }

	// セーブ時のみここを使用する
	public string SelectLink
    {
        get { return _oldSelect; }
    }

    /// <summary>
    /// THIEF gets the Thief manager and MONEY the Kaitou one, while DETECT, DETECT2 and SUMATORI
    /// share the Detect one. Any other project value returns null, so callers must check the
    /// result.
    /// </summary>
    public static csStorySaveManager createSaveManager()
    {
        csStorySaveManager ret = null;
        if(C.kPROJECT == C.PROJECT.THIEF)
        {
            ret = new csStorySaveManagerThief();             
        }
        else if (C.kPROJECT == C.PROJECT.MONEY)
        {
            ret = new csStorySaveManagerKaitou();
        }
        else if (C.kPROJECT == C.PROJECT.DETECT)
        {
            ret = new csStorySaveManagerDetect();
        }
        else if (C.kPROJECT == C.PROJECT.DETECT2)
        {
            ret = new csStorySaveManagerDetect();
        }
        else if (C.kPROJECT == C.PROJECT.SUMATORI)
        {
            ret = new csStorySaveManagerDetect();
        }
        return ret;
    }

	public virtual void save()
	{
        
	}

	/// <summary>
	/// Probes for a saved game by running load, so when a file is found it also replaces the
	/// current fields with the file's contents. The base version always reports false.
	/// </summary>
	public virtual bool IsHaveContinue()
	{
		return load();
	}

	public virtual bool load()
	{
		return false;
	}

	/// <summary>
	/// Removes only the shared "st.ztx" file. Files named from a scene id by the subclasses are not
	/// touched here.
	/// </summary>
	public static void delete()
	{
		// 暫定的にデフォルトファイルを上書き
		csFileManager.deleteFile ("st.ztx");
	}

	// リセット
	public virtual void reset()
    {       
        UnityEngine.Debug.Log("F RESET SSSS");
		_sceneMasterId	= null;
        _idx			= null;
		_select			= null;
		_oldSelect		= null;
		string saveStr = string.Empty;

		// 暫定的にデフォルトファイルを上書き
		csFileManager.writeFile("st.ztx", saveStr);
	}
	// 選択肢読込
	protected void loadConvertOldSelectStrToDic()
	{
		// Rebuilds _dicOldSelect from _oldSelect. For "10:L1;11:L2;10:L3" the result is {10: L1,
		// 11: L2}: the first entry for a key wins, pieces without a colon are skipped, and
		// anything after a second colon is ignored.
		_dicOldSelect.Clear();
		if(!string.IsNullOrEmpty(_oldSelect))
		{
			string[] saveDataAry = _oldSelect.Split(kSEP_SEMICOLON);
			foreach(string saveData  in saveDataAry)
			{
				string[] data = saveData.Split(kSEP_COLON);
                
				if(data.Length >= 2 && !_dicOldSelect.ContainsKey(data[0]))
				{
					_dicOldSelect.Add( data[0] , data[1]);
				}
			}
		}
		else
		{
			_dicOldSelect.Clear();
		}
	}

	public void setCurrentIdx(string idx)
	{
		_idx = idx;
	}

	public void addSelectInfo(string selectLocalId , string selectMasterId , string link)
	{
		// 既に同じ選択肢を保存かけている場合はスルー
		if(_dicOldSelect.ContainsKey(selectLocalId))
		{
			return;
		}

		// The dictionary and both strings grow together. Starting empty, addSelectInfo("3", "M7",
		// "L2") gives _select "3:M7" and _oldSelect "3:L2", and later calls append ';'-joined
		// entries. The duplicate check reads only the dictionary, so it must have been rebuilt
		// after _oldSelect was last replaced.
		_dicOldSelect.Add(selectLocalId,link);
		if(!string.IsNullOrEmpty(_select))
		{
			_select += kSEP_SEMICOLON;
		}
		_select += selectLocalId + kSEP_COLON + selectMasterId;


		if(!string.IsNullOrEmpty(_oldSelect))
		{
			_oldSelect += kSEP_SEMICOLON;
		}
		_oldSelect += selectLocalId + kSEP_COLON + link;
	}
	/// <summary>
	/// Returns the link recorded for actionId, or null when that choice has not been made.
	/// </summary>
	public string getOldSelectedLink(string actionId)
	{
		string ret = null;
		if(_dicOldSelect.ContainsKey(actionId))
		{
			ret = _dicOldSelect[actionId];
		}
		return ret; 
	}
}

/// <summary>
/// Adds suspect tracking to the base state. Every pick is kept in order per suspect id, and the
/// latest link for each suspect id is kept separately.
/// </summary>
public class csStorySaveManagerDetect : csStorySaveManager
{
    private string _sceneGroupId = string.Empty;

    // 5
    private string _suspect = string.Empty;

    // 怪しい人の順番を再現する為に使用
    protected Dictionary<string, List<string> > _dicSuspect = new Dictionary<string, List<string> >();
   
    // 5
    private string _suspectLastLink = string.Empty;

    // 偽証
    private Dictionary<string,string> _dicSuspectLastLink = new Dictionary<string,string>();


    private string _finalDecisionCharNo = string.Empty;

    public string SceneGroupId
    {
        get { return _sceneGroupId; }
        set { _sceneGroupId = value; }
    }

    public string Suspect
    {
        get { return _suspect; }
    }

    public string SuspectLastLink
    {
        get { return _suspectLastLink; }
    }

    public string FinalDesisionCharNo
    {
        get { return _finalDecisionCharNo; }
        set { _finalDecisionCharNo = value; }
    }

    public override void save()
	{
		base.save();
	}

	public override bool load()
	{   
		base.load();

		string saveStr = string.Empty;
        // Only ids of at least eight characters are used, and the file is "st" plus the first
        // eight: "01_02_03_x" reads "st01_02_03.ztx". Without a usable id saveStr stays empty and
        // the branch below resets.
        if (!string.IsNullOrEmpty(_sceneMasterId) && _sceneMasterId.Length >= "01_01_01".Length)
        {     
            saveStr = csFileManager.readFile("st" + 
                        _sceneMasterId.Substring(0, "01_01_01".Length) + 
                      ".ztx");
        }

		if(!string.IsNullOrEmpty(saveStr))
		{
			// The file must split into exactly five comma-separated fields. Any other count
			// returns false and leaves the current state as it was.
			string[] loadStrAry = saveStr.Split(kSEP);
			
			// キー洩れ防止
			if(loadStrAry.Length == 5)
			{
				_sceneMasterId	= loadStrAry[0];
				_idx			= loadStrAry[1];
				_select			= loadStrAry[2];	
				_oldSelect		= loadStrAry[3];
                // 5
                _suspect    = loadStrAry[4];
				
				// Both dictionaries are rebuilt from the strings just read, so later lookups and
				// counts match the file.
				loadConvertOldSelectStrToDic();

                //5
                loadConvertSuspectToDic();

                return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			// An empty read clears the state through reset().
			reset();
			return false;
		}
    }
    // リセット
    public override void reset()
    {
        // Does nothing when no scene id is set. Otherwise it blanks that scene's file (only for
        // ids of eight or more characters) and clears the choice state, scene id included. A
        // following save or load then has no file name until SceneMasterId is set again.
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {
            // 暫定的にデフォルトファイルを上書き
            string saveStr = string.Empty;
            if (_sceneMasterId.Length >= "01_01_01".Length)
            {
                csFileManager.writeFile("st" + 
                    _sceneMasterId.Substring(0, "01_01_01".Length) + 
                    ".ztx", saveStr);
            }

            _sceneMasterId = null;
            _idx = null;
            _select = null;
            _oldSelect = null;
            _dicOldSelect.Clear();
        }
    }

    /// <summary>
    /// Blanks the file for the given id rather than the current one. The id must be at least eight
    /// characters long, or Substring throws ArgumentOutOfRangeException; a null or empty id skips
    /// everything.
    /// </summary>
    public void resetAtStage(string sceMasterId)
    {
        if (!string.IsNullOrEmpty(sceMasterId))
        {
            string saveStr = string.Empty;
            csFileManager.writeFile("st" + 
                    sceMasterId.Substring(0, "01_01_01".Length) +  
                    ".ztx", saveStr);
            _sceneMasterId = null;
            _idx = null;
            _select = null;
            _oldSelect = null;
        }
    }

	// しおりから読込
	public void loadFromSiori(string sceneMasterId,string idx,string selectInfo,string selectLink, string suspect ,string decisionCharNo)
	{
		// Restores state from bookmark values instead of a file. The strings are assigned first
		// and the dictionaries are rebuilt from them afterwards.
		_sceneMasterId	= sceneMasterId;
		_idx			= idx;
		_select			= selectInfo;	
		_oldSelect		= selectLink;
		_suspect 		= suspect;
		loadConvertSuspectToDic();
		//6(仮)
		_finalDecisionCharNo = decisionCharNo;
        
		loadConvertOldSelectStrToDic();
	}

	// 容疑者
    public void addSuspect(string suspectId , string charNo , string link)
    {

        // If any argument is empty, the call only logs and returns, so nothing is recorded.
        if (string.IsNullOrEmpty(suspectId) || string.IsNullOrEmpty(charNo) || string.IsNullOrEmpty(link))
        {
            UnityEngine.Debug.Log("savedata suspectid, charno - DATA IS NULL");
            return ;
        }

        if (!string.IsNullOrEmpty(_suspect))
        {
            _suspect += kSEP_SEMICOLON;
        }
        // Every call appends, even for a suspect already picked, so _suspect is the full pick
        // history. After ("S1","2","L1") and ("S1","4","L5") it is "S1:2;S1:4".
        _suspect += suspectId + kSEP_COLON + charNo;

        // 怪しい人の順番を移植する為に使用 
        if (!_dicSuspect.ContainsKey(suspectId))
        {
            _dicSuspect.Add(suspectId, new List<string>());
        }
       
            // For that example _dicSuspect["S1"] becomes ["2", "4"], which getSuspectPlayCnt
            // counts as 2.
            _dicSuspect[suspectId].Add(charNo);

        // 偽証
        if (!_dicSuspectLastLink.ContainsKey(suspectId))
        {
            _dicSuspectLastLink.Add(suspectId,link);
        }
        // 選択し直したパターンの保存されていなったら
        else
        {
            // Picking the same suspect again replaces its link, so only the latest link per
            // suspect is kept.
            _dicSuspectLastLink[suspectId] = link;
        }
        // The string is rebuilt from scratch on every call, in the dictionary's enumeration order.
        // For the example it is "S1:L5".
        _suspectLastLink = string.Empty;
        
        foreach(string key in _dicSuspectLastLink.Keys)
        {
             if (!string.IsNullOrEmpty(_suspectLastLink))
            {
                _suspectLastLink += kSEP_SEMICOLON;
            }
            _suspectLastLink += key + kSEP_COLON + _dicSuspectLastLink[key];
        }
        
    }

     // 容疑者の偽証
    private void loadConvertSuspectToDic()
    {
        // Unlike the choice dictionary, repeated keys are kept here: each "id:charNo" entry adds
        // one item to that id's list, in order.
        _dicSuspect.Clear();
        if (!string.IsNullOrEmpty(_suspect))
        {
            string[] suspectAry = _suspect.Split(kSEP_SEMICOLON);
            foreach (string suspect in suspectAry)
            {
                string[] data = suspect.Split(kSEP_COLON);

                if (data.Length >= 2)
                {
                    if(!_dicSuspect.ContainsKey(data[0]))
                    {
                        _dicSuspect.Add(data[0],new List<string>());
                    }
                    _dicSuspect[data[0]].Add(data[1]);
                }
            }
        }
    }

    // 容疑者の復元用
    private void loadConvertSuspectLastLinkToDic()
    {
        // The first entry per key wins, as in the choice parsing, and pieces without a colon are
        // skipped.
        _dicSuspectLastLink.Clear();
        if (!string.IsNullOrEmpty(_suspectLastLink))
        {
            string[] suspectAry = _suspectLastLink.Split(kSEP_SEMICOLON);
            foreach (string suspect in suspectAry)
            {
                string[] data = suspect.Split(kSEP_COLON);

                if (data.Length >= 2 && !_dicSuspectLastLink.ContainsKey(data[0]))
                {
                    _dicSuspectLastLink.Add(data[0], data[1]);
                }
            }
        }
    }
    // 呪われた人数の取得
    public int getSuspectPlayCnt(string suspectId)
    {
        // Returns 0 for an id with no recorded picks.
        int ret = 0;
        if (_dicSuspect.ContainsKey(suspectId))
        {
            ret = _dicSuspect[suspectId].Count;
        }
        return ret; 
    }


}

/// <summary>
/// Tracks suspects the same way as the Detect variant and is used for MONEY. It also writes the
/// save file, and on a bookmark load it rebuilds the last-link dictionary.
/// </summary>
public class csStorySaveManagerKaitou : csStorySaveManager
{
    private string _sceneGroupId = string.Empty;

    // 5
    private string _suspect = string.Empty;

    // 怪しい人の順番を再現する為に使用
    protected Dictionary<string, List<string>> _dicSuspect = new Dictionary<string, List<string>>();

    // 5
    private string _suspectLastLink = string.Empty;

    // 偽証
    private Dictionary<string, string> _dicSuspectLastLink = new Dictionary<string, string>();


    private string _finalDecisionCharNo = string.Empty;

    public string SceneGroupId
    {
        get { return _sceneGroupId; }
        set { _sceneGroupId = value; }
    }

    public string Suspect
    {
        get { return _suspect; }
    }

    public string SuspectLastLink
    {
        get { return _suspectLastLink; }
    }

    public string FinalDesisionCharNo
    {
        get { return _finalDecisionCharNo; }
        set { _finalDecisionCharNo = value; }
    }

    public override void save()
    {
        base.save();
        // Fields are joined with ','. Load accepts only exactly five comma-separated fields, so no
        // stored value may contain a comma.
        string saveStr = _sceneMasterId + kSEP + _idx + kSEP + _select + kSEP + _oldSelect;
        // 5
        saveStr += kSEP + _suspect;
        // 6
        saveStr += _finalDecisionCharNo;


        // 7
        saveStr += _suspectLastLink;

        // 暫定的にデフォルトファイルを上書き
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {
            // Writing is skipped when there is no scene id. An id shorter than eight characters
            // makes Substring throw ArgumentOutOfRangeException.
            csFileManager.writeFile("st" + 
                    _sceneMasterId.Substring(0, "01_01_01".Length) + 
                    ".ztx", saveStr);
        }
         
    }

    public override bool load()
    {
        base.load();

        string saveStr = string.Empty;
        // Unlike the Detect variant there is no length check, so a non-empty id of fewer than
        // eight characters throws here.
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {

            saveStr = csFileManager.readFile("st" + 
                        _sceneMasterId.Substring(0, "01_01_01".Length) + 
                    ".ztx");
        }

        if (!string.IsNullOrEmpty(saveStr))
        {
            string[] loadStrAry = saveStr.Split(kSEP);

            // キー洩れ防止
            if (loadStrAry.Length == 5)
            {
                _sceneMasterId = loadStrAry[0];
                _idx = loadStrAry[1];
                _select = loadStrAry[2];
                _oldSelect = loadStrAry[3];
                // 5
                _suspect = loadStrAry[4];

                loadConvertOldSelectStrToDic();

                //5
                loadConvertSuspectToDic();

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            reset();
            return false;
        }
    }
    // リセット
    public override void reset()
    {
        // Works like the Detect reset, except that the file is blanked without a length check.
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {
            // 暫定的にデフォルトファイルを上書き
            string saveStr = string.Empty;
            csFileManager.writeFile("st" + 
                        _sceneMasterId.Substring(0, "01_01_01".Length) + 
                        ".ztx", saveStr);
            _sceneMasterId = null;
            _idx = null;
            _select = null;
            _oldSelect = null;
            _dicOldSelect.Clear();
        }
    }

    public void resetAtStage(string sceMasterId)
    {
        if (!string.IsNullOrEmpty(sceMasterId))
        {
            string saveStr = string.Empty;
            csFileManager.writeFile("st" + 
                    sceMasterId.Substring(0, "01_01_01".Length) + 
                    ".ztx", saveStr);
            _sceneMasterId = null;
            _idx = null;
            _select = null;
            _oldSelect = null;
        }
    }

    // しおりから読込
    public void loadFromSiori(string sceneMasterId, string idx, string selectInfo, string selectLink, string suspect, string decisionCharNo)
    {
        _sceneMasterId = sceneMasterId;
        _idx = idx;
        _select = selectInfo;
        _oldSelect = selectLink;
        _suspect = suspect;
        loadConvertSuspectToDic();
        // _suspectLastLink is emptied before its conversion, so _dicSuspectLastLink ends up empty
        // after a bookmark load and is refilled only by later addSuspect calls.
        _suspectLastLink = string.Empty;
        loadConvertSuspectLastLinkToDic();
        //6(仮)
        _finalDecisionCharNo = decisionCharNo;

        loadConvertOldSelectStrToDic();
    }

    // 容疑者
    public void addSuspect(string suspectId, string charNo, string link)
    {

        if (string.IsNullOrEmpty(suspectId) || string.IsNullOrEmpty(charNo) || string.IsNullOrEmpty(link))
        {
            UnityEngine.Debug.Log("savedata suspectid, charno - DATA IS NULL");
            return;
        }

        if (!string.IsNullOrEmpty(_suspect))
        {
            _suspect += kSEP_SEMICOLON;
        }
        _suspect += suspectId + kSEP_COLON + charNo;

        // 怪しい人の順番を移植する為に使用 
        if (!_dicSuspect.ContainsKey(suspectId))
        {
            _dicSuspect.Add(suspectId, new List<string>());
        }

        _dicSuspect[suspectId].Add(charNo);

        // 偽証
        if (!_dicSuspectLastLink.ContainsKey(suspectId))
        {
            _dicSuspectLastLink.Add(suspectId, link);
        }
        // 選択し直したパターンの保存されていなったら
        else
        {
            _dicSuspectLastLink[suspectId] = link;
        }
        _suspectLastLink = string.Empty;

        foreach (string key in _dicSuspectLastLink.Keys)
        {
            if (!string.IsNullOrEmpty(_suspectLastLink))
            {
                _suspectLastLink += kSEP_SEMICOLON;
            }
            _suspectLastLink += key + kSEP_COLON + _dicSuspectLastLink[key];
        }

    }

    // 容疑者の偽証
    private void loadConvertSuspectToDic()
    {
        _dicSuspect.Clear();
        if (!string.IsNullOrEmpty(_suspect))
        {
            string[] suspectAry = _suspect.Split(kSEP_SEMICOLON);
            foreach (string suspect in suspectAry)
            {
                string[] data = suspect.Split(kSEP_COLON);

                if (data.Length >= 2)
                {
                    if (!_dicSuspect.ContainsKey(data[0]))
                    {
                        _dicSuspect.Add(data[0], new List<string>());
                    }
                    _dicSuspect[data[0]].Add(data[1]);
                }
            }
        }
    }

    // 容疑者の復元用
    private void loadConvertSuspectLastLinkToDic()
    {
        _dicSuspectLastLink.Clear();
        if (!string.IsNullOrEmpty(_suspectLastLink))
        {
            string[] suspectAry = _suspectLastLink.Split(kSEP_SEMICOLON);
            foreach (string suspect in suspectAry)
            {
                string[] data = suspect.Split(kSEP_COLON);

                if (data.Length >= 2 && !_dicSuspectLastLink.ContainsKey(data[0]))
                {
                    _dicSuspectLastLink.Add(data[0], data[1]);
                }
            }
        }
    }
    // 呪われた人数の取得
    public int getSuspectPlayCnt(string suspectId)
    {
        int ret = 0;
        if (_dicSuspect.ContainsKey(suspectId))
        {
            ret = _dicSuspect[suspectId].Count;
        }
        return ret;
    }


}

/// <summary>
/// Used for THIEF. Instead of suspects it stores one float progress value as the fifth field. Scene
/// ids must have at least fourteen characters (the length of "00_00_00_00_00"), while the file name
/// still uses the first eight.
/// </summary>
public class csStorySaveManagerThief : csStorySaveManager
{
	private float _progress = 0.0f;

	public float Progress
	{
		get{ return _progress;}
		set{ _progress = value;}
	}

    public override void save()
    {
        base.save();
        // Layout is "scene,idx,select,oldSelect,progress". For example, progress 0.5 gives
        // "...,0.5". The value is written with the invariant culture, so the decimal mark is always '.'.
        string saveStr = _sceneMasterId +			kSEP + 
                         _idx + 					kSEP + 
                         _select +					kSEP + 
                         _oldSelect +				kSEP + 
						 _progress.ToString(CultureInfo.InvariantCulture);
                         
        // Saving needs an id of at least fourteen characters: "01_02_03_04_05" writes
        // "st01_02_03.ztx". Shorter ids write nothing, though the debug log still runs.
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {
            if (_sceneMasterId.Length >= "00_00_00_00_00".Length)
            {
                csFileManager.writeFile("st" + _sceneMasterId.Substring(0, "01_01_01".Length) + ".ztx", saveStr);
            }
            if (C.isDEBUGMODE)
            {
                MyDebug.Log("save:text = " + saveStr);
            }
        }

    }

	public override bool load()
	{   

		base.load();

		string saveStr = string.Empty;

        if (!string.IsNullOrEmpty(_sceneMasterId) && _sceneMasterId.Length >= "00_00_00_00_00".Length)
        {
            saveStr = csFileManager.readFile("st" + _sceneMasterId.Substring(0, "01_01_01".Length) + ".ztx");
        }
		
		if(!string.IsNullOrEmpty(saveStr))
		{
			string[] loadStrAry = saveStr.Split(kSEP);

			// キー洩れ防止
			if(loadStrAry.Length == 5)
			{
				_sceneMasterId	= loadStrAry[0];
				_idx			= loadStrAry[1];
				_select			= loadStrAry[2];	
				_oldSelect		= loadStrAry[3];
				_progress		= csAssistFunc.ToFloat(loadStrAry[4]);
				loadConvertOldSelectStrToDic();
				return true;
			}
			else
			{
				return false;
			}
        }
        else
        {
            reset();
            return false;
        }

    }
    // リセット
    public override void reset()
    {
        // Unlike the other variants, _sceneMasterId is kept, so a following save or load still
        // targets the same file. Progress goes back to 0.
        if (!string.IsNullOrEmpty(_sceneMasterId))
        {
            // 暫定的にデフォルトファイルを上書き
            string saveStr = string.Empty;
            if (_sceneMasterId.Length >= "00_00_00_00_00".Length)
            {
                csFileManager.writeFile("st" + _sceneMasterId.Substring(0, "01_01_01".Length) + ".ztx", saveStr);
            }

            _idx = null;
            _select = null;
            _oldSelect = null;
			_progress = 0.0f;
        }
    }

    /// <summary>
    /// The given id needs at least eight characters for Substring, and _sceneMasterId is left
    /// unchanged.
    /// </summary>
    public void resetAtStage(string sceMasterId)
    {
        if (!string.IsNullOrEmpty(sceMasterId))
        {
            string saveStr = string.Empty;
            csFileManager.writeFile("st" + sceMasterId.Substring(0, "01_01_01".Length) + ".ztx" , saveStr);
            _idx = null;
            _select = null;
            _oldSelect = null;
			_progress = 0.0f;
        }
    }

    // しおりから読込
    public void loadFromSiori(string sceneMasterId, string idx, string selectInfo, string selectLink , string suspect , string decisionCharNo)
    {
        // Restores only the shared choice fields; progress keeps its current value.
        _sceneMasterId = sceneMasterId;
        _idx = idx;
        _select = selectInfo;
        _oldSelect = selectLink;
        loadConvertOldSelectStrToDic();
    }


}
