/*
 * Reads the XML/t_sce_another_master table and exposes each row as ThiefAnotherData, built from
 * its date, title and thumbnail columns.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSceAnotherMasterParser : csXmlParserBase
{
	public const string kKEY_DATE		= "ss_date";
	public const string kKEY_TITLE		= "stage_title";
	public const string kKEY_THUMBNAIL	= "thumbnail";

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
		return "XML/t_sce_another_master";
	}
	
	/// <summary>
	/// Returns null for an empty key, an unset table (after writing a debug log) or an unknown key.
	/// </summary>
	public Dictionary<string, string> getDic(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return null;
		}
		
		if(_dualDic == null)
		{
			Debug.Log("csEfsParser getDic Error (_dic is null)");
			return null;
		}
		
		if( _dualDic.ContainsKey(key) )
		{
			return _dualDic[key];
		}
		else{
			return null;
		}
	}

	/// <summary>
	/// Returns an empty list rather than null when the table is unset; entries follow dictionary
	/// enumeration order.
	/// </summary>
	public List<ThiefAnotherData> getList()
	{
		List<ThiefAnotherData> list = new List<ThiefAnotherData> ();

		if (_dualDic == null) {
			return list;
		}

		foreach(Dictionary<string, string> dic in _dualDic.Values)
		{
			list.Add(	new ThiefAnotherData(
								dic [kKEY_DATE],
								dic [kKEY_TITLE],
								dic [kKEY_THUMBNAIL]
								)
			         );
		}

		return list;
	}
}
