/*
 * Collects the introduction lines of one scene. getListWithSceMasterId scans every row and keeps
 * those whose sce_master_id matches. It turns each kept row into a csStoryIntroductionInfo,
 * parsing the numeric fields and turning "@n" into a line break.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csStoryIntroductionParser : csXmlParserBase 
{
	public const string kKEY_IDX = "idx";/*< idx */
	public const string kKEY_SCE_MASTER_ID = "sce_master_id";/*< sce_master_id */
	public const string kKEY_U_CHAR_NO = "u_char_no";/*< u_char_no */
	public const string kKEY_U_CHAR_NO2 = "u_char_no2";/*< u_char_no2 */
	public const string kKEY_CONTENT = "content";/*< 本文 */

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
		return "XML/t_story_introduction";
	}

	
	/*
	 * 取得系メソッド
	 */
	//シーンIDを指定してもらい、それに合致したListを返す
	public List<csStoryIntroductionInfo> getListWithSceMasterId( string sceMasterId )
	{
		// Stays null unless a row matches. Callers therefore get null, not an empty list, for an
		// empty id, an unloaded table or a scene with no lines.
		List<csStoryIntroductionInfo> rList = null;
		
		if( string.IsNullOrEmpty( sceMasterId ) ) return rList;
		if( _dualDic == null ) { Debug.Log("csStoryIntroductionParser getDic Error (_dic is null)"); return rList; }
		
		// Rows are added in dictionary enumeration order, and nothing here sorts them by idx.
		foreach( string key in Dic.Keys )
		{
			Dictionary<string, string> dic = Dic[ key ];
			if( dic[ csStoryIntroductionParser.kKEY_SCE_MASTER_ID ].Equals( sceMasterId ) )
			{
				int idx = csAssistFunc.ToInt( dic[ csStoryIntroductionParser.kKEY_IDX ] );
				int uCharNo = csAssistFunc.ToInt( dic[ csStoryIntroductionParser.kKEY_U_CHAR_NO ] );
				int uCharNo2 = csAssistFunc.ToInt( dic[ csStoryIntroductionParser.kKEY_U_CHAR_NO2 ] );
				string content = dic[ csStoryIntroductionParser.kKEY_CONTENT ].Replace("@n" , "\n");
				csStoryIntroductionInfo info = new csStoryIntroductionInfo( idx , sceMasterId , uCharNo , uCharNo2 , content );
				if( rList == null ) rList = new List<csStoryIntroductionInfo>();
				rList.Add( info );
			}
		}
		return rList;
	}
	
}
