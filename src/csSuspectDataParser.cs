/*
 * Filters the suspect data table by stage: getListDic returns every row whose sce_stage_id equals
 * the given id.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;
using System;
using TrickyUIGrid;

public class csSuspectDataParser : csXmlParserBase 
{
	public const string kKEY_SCE_STAGE_ID = "sce_stage_id";/*< sce_stage_id */
	public const string kKEY_CARD_IMG = "card_img";/*< card_img */
	
	public Dictionary<string, Dictionary<string, string> > Dic
	{
		set { _dualDic = value; }
		get { return _dualDic; }
	}
	
	protected override bool isDual()
	{
		return true;
	}
	
	protected override string getXmlFileName()
	{
		return "XML/t_suspect_data";
	}	
	
	private Dictionary<string, string> getDic( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
	//ステージIDを指定してもらい、それに合致したDicのリストを返す
	public List<Dictionary<string, string>> getListDic( string stageId )
	{
		// The result is never null. A null or empty id, or no matching row, gives an empty list.
		List<Dictionary<string, string>> rList = new List<Dictionary<string, string>>();
		
		if( string.IsNullOrEmpty( stageId ) ) return rList;
		
		foreach( string key in Dic.Keys )
		{
			Dictionary<string, string> dic = Dic[ key ];
			// The list holds the table's own row maps, so changes made through it change the
			// loaded data.
			if( dic[ csSuspectDataParser.kKEY_SCE_STAGE_ID ].Equals( stageId ) ) rList.Add ( dic );
		}
		return rList;
	}

}
