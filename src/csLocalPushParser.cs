/*
 * Turns each row of the XML/t_local_push table into a csLocalPushInfo, returning either all rows
 * or just those of one push type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csLocalPushParser : csXmlParserBase
{
	public const string kKEY_IDX = "idx";
	public const string kKEY_PUSH_TYPE = "push_type";
	public const string kKEY_TYPE_DETAIL = "type_detail";
	public const string kKEY_DAYS = "days";
	public const string kKEY_TIME = "time";
	public const string kKEY_AHEAD_SCEDULE = "ahead_schedule";
	public const string kKEY_TITLE = "title";
	public const string kKEY_MESSAGE = "message";
	public const string kKEY_BEFORE_ONLY = "before_only";
	
	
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
		return "XML/t_local_push";
	}

	/// <summary>
	/// Builds a new list on each call, one entry per row in dictionary enumeration order. It
	/// converts idx, days and ahead_schedule to ints and maps push_type through
	/// csLocalPushInfo.ToPushType.
	/// </summary>
	public List<csLocalPushInfo> getLocalPushInfoList()
	{
		List<csLocalPushInfo> list = new List<csLocalPushInfo>();
		
		foreach(Dictionary<string, string> dic in _dualDic.Values)
		{
			csLocalPushInfo info = new csLocalPushInfo();
			info.idx = csAssistFunc.ToInt(dic[kKEY_IDX]);
			info.pushType = csLocalPushInfo.ToPushType(dic[kKEY_PUSH_TYPE]);
			info.typeDetail = dic[kKEY_TYPE_DETAIL];
			info.days = csAssistFunc.ToInt(dic[kKEY_DAYS]);
			info.time = dic[kKEY_TIME];
			info.aheadScheadule = csAssistFunc.ToInt(dic[kKEY_AHEAD_SCEDULE]);
			info.title = dic[kKEY_TITLE];
			info.message = dic[kKEY_MESSAGE];

			// before_only is optional: only the exact string "1" sets the flag, and any other
			// value or a missing column leaves it false.
			if(dic.ContainsKey(kKEY_BEFORE_ONLY))
			{
				info.isBeforeOnly = dic[kKEY_BEFORE_ONLY].Equals("1");
			}else{
				info.isBeforeOnly = false;
			}
			
			list.Add(info);
		}
		
		return list;
	}

	/// <summary>
	/// Re-parses the whole table before filtering, so each call costs a full pass; the result keeps
	/// the unfiltered order.
	/// </summary>
	public List<csLocalPushInfo> getLocalPushInfoList(csLocalPushInfo.PushType pushType)
	{
		return  getLocalPushInfoList().FindAll(x => x.pushType == pushType);
	}
};
