/*
 * Lists loading-screen image names from a table of rows keyed by a string id. One query picks the
 * names assigned to a given stage id, and the other picks the names whose visibility flag is set.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csStoryLoadingImageParser : csXmlParserBase 
{
	public const string kKEY_IDX = "index";				// インデックス
	public const string kKEY_IMG_NAME = "name";			// 画像名
	public const string kKEY_IS_VISIBLE = "isVisible";		// 可視フラグ
	public const string kKEY_STAGE_ID = "stageId";		// 出力先ステージID
	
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
		return "XML/t_story_loading_img";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}

	public List<string> getListWithStageid(string stageId){
		if( string.IsNullOrEmpty( stageId ) ) return null;
		if( _dualDic == null ) { Debug.Log("csEfsParser getDic Error (_dic is null)"); return null; }

		// A null or empty id, or an unloaded table, gives null. A stage with no images gives an
		// empty list.
		List<string> rList = new List<string>();
		foreach( Dictionary<string, string> v in _dualDic.Values )
		{
			if( v[ kKEY_STAGE_ID ].Equals(stageId) ){
				rList.Add( v[kKEY_IMG_NAME] );
			}
		}
		
		return rList;
	}
	
	// 可視フラグが立っているローディング画像リストを取得
	public List<string> getVisibleLoadingImageList()
	{
		List<string> rList = new List<string>();
		
		// Only the exact string "1" counts as visible, so values such as "true" or " 1" are
		// skipped.
		foreach(Dictionary<string, string> v in _dualDic.Values )
		{
			// 可視フラグが立っている
			if(v[kKEY_IS_VISIBLE].Equals("1")){
				rList.Add( v[kKEY_IMG_NAME] );
			}
		}
		
		return rList;
	}
}
