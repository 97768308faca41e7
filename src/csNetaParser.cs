/*
 * Fetches a row of the XML/t_neta table by key and wraps it as ThiefNetaData.
 */
using UnityEngine;
using System.Collections.Generic;

public class csNetaParser : csXmlParserBase
{
	public const string kKEY_NETAID = "neta_id";
	public const string kKEY_STAGE_ID = "sce_stage_id";
	public const string kKEY_TITLE = "title";
	public const string kKEY_IMG = "img";
	public const string kKEY_EXAM_TIME = "exam_time";
	public const string kKEY_OPEN_CONDITION = "open_condition";
	public const string kKEY_SUCCESS_RATE = "success_rate";
	public const string kKEY_INVESTIGATION_CNT = "investigation_cnt";
	
	public Dictionary<string, Dictionary<string, string>> Dic{
		get { return _dualDic; }
		set { _dualDic = value; }
	}
	
	protected override bool isDual()
	{
		return true;
	}
	
	protected override string getXmlFileName ()
	{
		return "XML/t_neta";
	}
	
	/// <summary>
	/// Returns null when the table is unset or the key is unknown.
	/// </summary>
	public Dictionary<string, string> getDic(string key)
	{
		// return dic
		if(_dualDic == null)
		{
			return null;
		}
		
		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}else{
			return null;
		}
	}

	/// <summary>
	/// Returns null when no row exists; otherwise all eight columns, including exam_time and
	/// success_rate, are passed through as raw strings.
	/// </summary>
	public ThiefNetaData getNetaData(string key)
	{
		ThiefNetaData data = null;
				
		Dictionary<string, string> wkDic = getDic (key);
		if (wkDic != null) {
			data = new ThiefNetaData (
				wkDic [kKEY_NETAID], wkDic [kKEY_STAGE_ID], wkDic [kKEY_TITLE], wkDic [kKEY_IMG],
				wkDic[kKEY_EXAM_TIME], wkDic[kKEY_OPEN_CONDITION], wkDic[kKEY_SUCCESS_RATE], wkDic [kKEY_INVESTIGATION_CNT]
				);
		}
		
		return data;
	}
}
