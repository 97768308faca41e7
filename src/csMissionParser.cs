/*
 * Looks up thief mission rows of the XML/t_mission table by stage id and wraps a found row as
 * ThiefMissionData.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMissionParser : csXmlParserBase
{
	public const string kSCE_STAGE_ID = "sce_stage_id";
	public const string kLABEL = "label";
	public const string kREQUIRE_ITEM_ID = "require_item_id";
	public const string kSTART_CONTENT = "start_content";
	public const string kSTART_IMG = "start_img";
	public const string kEND_CONTENT = "end_content";
	public const string kEND_IMG = "end_img";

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
		return "XML/t_mission";
	}
	
	/// <summary>
	/// Returns null for an unset table, an empty key or an unknown key, so callers need only one
	/// null test.
	/// </summary>
	public Dictionary<string, string> getDic(string key)
	{
		// return dic
		if(_dualDic == null || string.IsNullOrEmpty(key))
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
	/// Returns null when getDic finds no row; otherwise all seven columns are passed through as
	/// strings without conversion.
	/// </summary>
	public ThiefMissionData getMissionData(string stageId)
	{
		ThiefMissionData data = null;

		Dictionary<string, string> wkDic = getDic(stageId);

		if(wkDic != null)
		{
			data = new ThiefMissionData(wkDic[kSCE_STAGE_ID],
			                            wkDic[kLABEL],
			                            wkDic[kREQUIRE_ITEM_ID],
			                            wkDic[kSTART_CONTENT],
			                            wkDic[kSTART_IMG],
			                            wkDic[kEND_CONTENT],
			                            wkDic[kEND_IMG]
			                            );
		}

		return data;
	}
}
