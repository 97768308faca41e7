/*
 * Reads memo rows from the XML/t_memo table, either one at a time by key as a csMemoInfo or all at
 * once. The all-at-once form splits memos into Evidence and Recall buckets, each grouped by
 * scenario season id.
 */
using UnityEngine;
using System.Collections.Generic;

public class csMemoParser : csXmlParserBase
{
	public const string kKEY = "key";
	public const string kTYPE = "type";
	public const string kSCE_SEASON_ID = "sce_season_id";
	public const string kUNLOCK_STAGE_ID = "unlock_stage_id";
	public const string kTHUMBNAIL = "thumbnail";
	public const string kSCE_STAGE_ID = "sce_stage_id";
	public const string kINFO_TEXT = "info_text";
	public const string kSORT = "sort";
	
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
		return "XML/t_memo";
	}
	
	/// <summary>
	/// Returns null for an unknown key.
	/// </summary>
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

	public csMemoInfo GetMemo(string key)
	{
		csMemoInfo info = null;
		
		Dictionary<string, string> dic = getDic(key);

		if(dic != null)
		{	
			string type = dic[kTYPE] ;
			string sceSeasonId = dic[kSCE_SEASON_ID] ;
			string unlockStageId = dic[kUNLOCK_STAGE_ID] ;
			string thumbnail = dic[kTHUMBNAIL] ;
			string sceStageId = dic[kSCE_STAGE_ID] ;
			string infoText = dic[kINFO_TEXT].Replace("@n", "\n");
			int sort = csAssistFunc.ToInt(dic[kSORT]) ;
			
			info = new csMemoInfo(type, sceSeasonId, unlockStageId, thumbnail, sceStageId, infoText, sort);
		}

		return info;
	}

	/// <summary>
	/// Returns null only when the table is unset; otherwise the result always has both an Evidence
	/// and a Recall entry, either of which may be empty. Rows whose MemoType is neither kind are
	/// dropped. Lists keep enumeration order and are not ordered by sort. For example, two Evidence
	/// rows in season "1" and one Recall row in season "2" give Evidence holding season "1" with
	/// two memos and Recall holding season "2" with one.
	/// </summary>
	public Dictionary<csMemoInfo.MemoKind, Dictionary<string, List<csMemoInfo>>> GetAllMemo()
	{
		Dictionary<csMemoInfo.MemoKind, Dictionary<string, List<csMemoInfo>>> dicAll = null;

		if(this._dualDic != null)
		{
			dicAll = new Dictionary<csMemoInfo.MemoKind, Dictionary<string, List<csMemoInfo>>>();

			Dictionary<string, List<csMemoInfo>> dicEvi  = new Dictionary<string, List<csMemoInfo>>();
			Dictionary<string, List<csMemoInfo>> dicRecall = new Dictionary<string, List<csMemoInfo>>();

			foreach(string key in this._dualDic.Keys)
			{
				Dictionary<string, string> dic = this._dualDic[key];

				string type = dic[kTYPE] ;
				string sceSeasonId = dic[kSCE_SEASON_ID] ;
				string unlockStageId = dic[kUNLOCK_STAGE_ID] ;
				string thumbnail = dic[kTHUMBNAIL] ;
				string sceStageId = dic[kSCE_STAGE_ID] ;
				string infoText = dic[kINFO_TEXT].Replace("@n", "\n");
				int sort = csAssistFunc.ToInt(dic[kSORT]) ;

				csMemoInfo wkInfo = new csMemoInfo(type, sceSeasonId, unlockStageId, thumbnail, sceStageId, infoText, sort);

				Dictionary<string, List<csMemoInfo>> wkDic = null;
				
				switch(wkInfo.MemoType)
				{	
				case csMemoInfo.MemoKind.Evidence:
					wkDic = dicEvi;
					break;
				case csMemoInfo.MemoKind.Recall:
					wkDic = dicRecall;
					break;
				}
				
				if(wkDic != null)
				{
					List<csMemoInfo> info = null;
					
					// The first memo of a season creates that season's list; later memos append to
					// it.
					if(wkDic.ContainsKey(wkInfo.SceSeasonId))
					{
						info = wkDic[wkInfo.SceSeasonId];
						info.Add(wkInfo);
					}else{
						info = new List<csMemoInfo>();
						info.Add(wkInfo);
						wkDic.Add(wkInfo.SceSeasonId, info);
					}
				}
			}

			dicAll.Add(csMemoInfo.MemoKind.Evidence, dicEvi);
			dicAll.Add(csMemoInfo.MemoKind.Recall, dicRecall);
		}

		return dicAll;
	}
}
