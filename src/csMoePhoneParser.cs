/*
 * Picks one talk sequence from the XML/t_moe_phone table. Rows of the requested talk type are
 * grouped by talk_group, one group is chosen at random, and its messages are returned ordered by
 * idx.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMoePhoneParser : csXmlParserBase
{
	public const string kKEY_IDX = "idx";
	public const string kKEY_TALK_TYPE = "talk_type";
	public const string kKEY_TALK_GROUP = "talk_group";
	public const string kKEY_CHAR_NO = "char_no";
	public const string kKEY_CONTENT_TYPE = "content_type";
	public const string kKEY_CONTENT = "content";
	public const string kKEY_DELAY = "delay";
	public const string kKEY_READ_DELAY = "read_delay";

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
		return "XML/t_moe_phone";
	}
	
	public Dictionary<string, string> getDic(string key)
	{
		// return dic
		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}else{
			return null;
		}
	}

	/// <summary>
	/// The enum value is matched against the talk_type column by its ToString name, so the column
	/// must spell the enum member exactly. Returns null when no row matches.
	/// </summary>
	public List<csMoePhoneInfo> GetMoePhoneInfo(csMoePhoneInfo.TalkTypeKind listTalkType)
	{
		string talkType = listTalkType.ToString ();

		// { talk_group_id , list }
		Dictionary<int, List<csMoePhoneInfo> > dicList = new Dictionary<int, List<csMoePhoneInfo> >();

		foreach(string key in _dualDic.Keys)
		{
			// talkTypeが一致していない場合は弾く.
			if (!_dualDic [key] [kKEY_TALK_TYPE].Equals (talkType))
			{
				continue;
			}

			int idx  	= csAssistFunc.ToInt(_dualDic[key][kKEY_IDX]);
			string type = _dualDic[key][kKEY_TALK_TYPE];
			int group  	= csAssistFunc.ToInt(_dualDic[key][kKEY_TALK_GROUP]);
			int charNo 	= csAssistFunc.ToInt(_dualDic[key][kKEY_CHAR_NO]);
			string cType= _dualDic[key][kKEY_CONTENT_TYPE];
			string cont = _dualDic[key][kKEY_CONTENT];
			float delay = csAssistFunc.ToFloat(_dualDic[key][kKEY_DELAY]);
			float readDelay = csAssistFunc.ToFloat(_dualDic[key][kKEY_READ_DELAY]);

			csMoePhoneInfo csmpInfo = new csMoePhoneInfo(idx, type, group, charNo, cType, cont, delay, readDelay);

// talk_groupが一致していない場合は追加.
			List<csMoePhoneInfo> wkList = null;

			// A group's list is created the first time its talk_group value appears; later rows
			// with the same group append to it.
			if (!dicList.ContainsKey(group))
			{
				wkList = new List<csMoePhoneInfo>();
				dicList[group] = wkList;
			} else {
				wkList = dicList[group];
			}
			
			wkList.Add(csmpInfo);
		}

		// ランダムに値を取得する.
		if (0 < dicList.Keys.Count) {
			int[] key = new int[dicList.Keys.Count];
			dicList.Keys.CopyTo(key, 0);
			int index = UnityEngine.Random.Range (0, key.Length);
			List<csMoePhoneInfo> list = dicList [key[index]];
			list.Sort(delegate(csMoePhoneInfo x, csMoePhoneInfo y) {
				return x.Idx - y.Idx;
			});
			return list;
		} 
		return null;
	}

}
