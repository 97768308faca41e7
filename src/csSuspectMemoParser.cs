/*
 * Looks up suspect memo rows in one of two ways: by row key, or by the combination of suspect id,
 * character number and memo flag.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csSuspectMemoParser : csXmlParserBase 
{
	public const string kKEY_SUSTECT_ID  = "suspect_id";		// 容疑者ID
	public const string kKEY_CHAR_NO     = "char_no";			// キャラナンバー
	public const string kKEY_MEMO        = "memo";				// 容疑者メモメッセージ
	public const string kKEY_MEMO_FLAG   = "memo_flag";			// 容疑者メモフラグ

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
		return "XML/t_suspect_memo";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
	
	public Dictionary<string, string> getDic(string suspectId, string charNo, byte flag)
	{
		if(string.IsNullOrEmpty(suspectId) || string.IsNullOrEmpty(charNo)){
			return null;
		}

		//全検索
		foreach(string key in _dualDic.Keys){
			Dictionary<string, string> dic = _dualDic[key];
			// Returns the first row whose suspect_id and char_no match exactly and whose
			// memo_flag, parsed with ToByte, equals flag. With several matches, dictionary
			// enumeration order picks the winner. No match gives null.
			if(dic[kKEY_SUSTECT_ID].Equals(suspectId) && dic[kKEY_CHAR_NO].Equals(charNo) && csAssistFunc.ToByte(dic[kKEY_MEMO_FLAG]) == flag){
				return dic;
			}
		}
	
		return null;
	}
}
