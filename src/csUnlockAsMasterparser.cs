/*
 * Loads XML/t_unlock_as_master in two shapes: a two-level table, and a list table that groups rows
 * by sce_master_id. getUnlockAsSceneMasterId walks the group for a scene master ID and returns the
 * unlock_sce_master_id of the first row whose index matches. getDic and getList guard against
 * empty keys and null tables, returning null instead of throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public class csUnlockAsMasterparser:csXmlParserBase
{
	public const string kKEY_SCE_ID = "sce_master_id";
	public const string kKEY_IDX	= "index";
	public const string kKEY_UNLOCK_ID = "unlock_sce_master_id";

    // ListDicキー値取得
	public  Dictionary<string, List<Dictionary<string, string>>> ListDic
	{
        get { return _listDic; }
        set{_listDic = value;}
    }

    // MultiDicキー値取得
    public MultiDictionary<string, Dictionary<string, string>> MultiDic
    {
        get { return _multiDic; }
        set { _multiDic = value; }
    }

    // DualDicキー値取得
    public Dictionary<string, Dictionary<string, string>> Dic
	{
        get { return _dualDic; }
        set{_dualDic = value;}
    }

    /// <summary>
    /// isDual keeps its base value of false, so the base initData, which resetData calls, reloads
    /// only the list form and leaves _dualDic null afterwards.
    /// </summary>
    protected override bool isList()
    {
        return true;
    }

	protected override string listKey()
	{
		return kKEY_SCE_ID;
	}

	protected override string getXmlFileName()
	{
		return "XML/t_unlock_as_master";
	}

	/// <summary>
	/// Requests both forms from one XMLManager on the same file. The missing-file path sets the
	/// same flag as the base class and also logs the path.
	/// </summary>
	void Awake()
	{
		string xmlName = getXmlFileName();
		string fileName = ResourcesLoadFromLocal.pathForDocumentsFile (xmlName + ".zxt");
		
		if(System.IO.File.Exists(fileName) == false)
		{
			_isFileNotFound = true;
			MyDebug.Log("NOFILE12 = "+fileName);
			return ;
		}

        XMLManager xmlMng = this.gameObject.AddComponent<XMLManager>();

        xmlMng.XMLDeserializeDual(fileName, evFinishedLoadDual);
        xmlMng.XMLDeserializeList(fileName, kKEY_SCE_ID, evFinishedLoadList);
	}

	public Dictionary<string, string> getDic(string key)
	{
		if (string.IsNullOrEmpty(key)) 
		{
			return null;
		}

		if (_dualDic == null) 
		{
			Debug.Log ("csEfsParser getDic Error (_dic is null)");
			return null;
		}

		if (_dualDic.ContainsKey (key) == true) 
		{
			return _dualDic[key];
		}

		return null;
	}

	public List<Dictionary<string, string>> getList(string key)
	{
		if (string.IsNullOrEmpty (key)) 
		{
			return null;
		}
		
		if (_listDic == null) 
		{
			Debug.Log ("csEfsParser getDic Error (_dic is null)");
			return null;
		}
		
		if (_listDic.ContainsKey (key) == true) 
		{
			return _listDic[key];
		}
		
		return null;
	}
	
	public string getUnlockAsSceneMasterId(string sceMasterId, int index)
	{
		string unlockAsSceneMasterId = null;

		List<Dictionary<string, string>> row = getList(sceMasterId);
		if(row != null)
		{
			foreach(Dictionary<string, string> item in row)
			{
				// Example: if "S1" has rows with index 0 and index 1, asking for index 1 returns
				// the second row's unlock ID. No match, or no group for the ID, returns null.
				int idx = csAssistFunc.ToInt(item[kKEY_IDX]);
				if(idx == index)
				{
					unlockAsSceneMasterId = item[kKEY_UNLOCK_ID];
					break;
				}
			}
		}

		return unlockAsSceneMasterId;
	}
}
