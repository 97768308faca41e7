/*
 * Loads XML/t_tutorial_master as a two-level table keyed by tutorial master ID and wraps its rows
 * in csTutorialMasterInfo. GetList skips any key listed in the local file "tt.ztx", whose contents
 * are split on ':', and it drops keys that have no row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// チュートリアルマスターを取得
/// </summary>
public class csTutorialMasterParser:csXmlParserBase
{
	public const string kIDX 					= "idx";
	
	public const string kTUTORIAL_MASTER_ID 	= "tutorial_master_id";
	public const string kSCENE 					= "scene";
	public const string kSTART_TYPE 			= "start_type";
	public const string kTYPE_DETAIL 			= "type_detail";
	public const string kFLOW 					= "flow";
	
	private string[] _tutorialMasterIds;
	
	public string[] TutorialMasterIds {
		get {
			return _tutorialMasterIds;
		}
		set {
			_tutorialMasterIds = value;
		}
	}
	
	public Dictionary<string, Dictionary<string, string>> Dic
	{
        get { return _dualDic; }
        set{_dualDic = value;}
    }
	
	protected override bool isDual ()
	{
		return true;	
	}
	protected override string getXmlFileName()
	{
		return "XML/t_tutorial_master";
	}

	public Dictionary<string, string> getDic(string key)
	{
		if (_dualDic.ContainsKey (key) == true) {
			return _dualDic[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns null for an empty ID or for an ID with no row. Otherwise it builds a new info object
	/// on each call.
	/// </summary>
	public csTutorialMasterInfo GetTutorialMasterInfo(string tutorialMasterId)
	{
		csTutorialMasterInfo ret = null;
		
		if(string.IsNullOrEmpty(tutorialMasterId)){
			return ret;	
		}
		
		if (_dualDic.ContainsKey (tutorialMasterId) == true) {
			ret = new csTutorialMasterInfo(_dualDic[tutorialMasterId]);
		}
		return ret;
	}

	/// <summary>
	/// Example: with file text "t1:t3", keys {t1, t2, t5} and rows only for t1 and t2, the result
	/// is [t2]. A missing or empty file skips nothing, and null keys give an empty list.
	/// </summary>
	public List<csTutorialMasterInfo> GetList(string[] keys){
		List<csTutorialMasterInfo> ret = new List<csTutorialMasterInfo>();
		
		string fileData = csFileManager.readFile("tt.ztx");

		List<string> listKeys = null;
		if(!string.IsNullOrEmpty(fileData)){
			listKeys = new List<string>(fileData.Split(new char[]{':'}));
		}
		if(keys != null){
			foreach(string key in keys){
				if(listKeys != null && !string.IsNullOrEmpty(listKeys.Find(x => x.Equals(key)))){
					continue;
				}
				csTutorialMasterInfo info = GetTutorialMasterInfo(key);
				if(info != null){
					ret.Add(info);
				}
			}
		}
		return ret;
	}
	
	public List<csTutorialMasterInfo> GetList(){
		// Copies every dictionary key, so the whole table passes through the same file filter.
		string[] keys = new string[_dualDic.Keys.Count];
		_dualDic.Keys.CopyTo(keys, 0);
		return GetList(keys);
	}
}
