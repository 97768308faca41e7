/*
 * Looks up shop item rows in the XML/t_items table, held in the inherited _dualDic as rows of
 * column-name to string maps. Callers fetch a row either by sale id through getDic, or by scanning
 * for the first row with a given item id. Each hit becomes a csItemInfo through the same column
 * mapping. Thumbnail is the only optional column; every other column read must exist in the row,
 * or the indexer throws KeyNotFoundException.
 */
using UnityEngine;
using System.Collections.Generic;

public class csItemsParser : csXmlParserBase
{
	public const string kSALE_ID = "sale_id";
	public const string kITEM_ID = "item_id";
	public const string kSTATE = "state";
	public const string kKIND = "kind";
	public const string kNAME = "name";
	public const string kCATEGORY = "category";
	public const string kCONTENTS = "contents";
	public const string kCNT = "cnt";
	public const string kCOIN = "coin";
	public const string kLINK_ITEM = "link_item";
	public const string kSALE_STARTDATE = "sale_startdate";
	public const string kSALE_ENDDATE = "sale_enddate";
	public const string kDISCOUNT_ENDDATE = "discount_enddate";
	public const string kDISCOUNT_STARTDATE = "discount_startdate";
	public const string kSORT = "sort";
	public const string kIDENTITY = "identity";
	public const string kTHUMBNAIL = "thumbnail";

	/// <summary>
	/// Exposes the inherited _dualDic directly, so assigning it replaces the whole table without
	/// any rebuilding.
	/// </summary>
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
		return "XML/t_items";
	}

	/// <summary>
	/// Returns the row stored under the outer key, or null when the key is absent; _dualDic must
	/// already be assigned.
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

	/// <summary>
	/// Never returns null: an empty or unknown sale id yields a default-constructed csItemInfo, so
	/// callers must inspect its fields rather than test for null.
	/// </summary>
	public csItemInfo getItemInfo(string saleId)
	{
		csItemInfo info = new csItemInfo();

		if(string.IsNullOrEmpty(saleId))
		{
			return info;
		}

		Dictionary<string, string> dic = getDic(saleId);

		if(dic == null)
		{
			return info;
		}

		// The fifteenth argument is always the literal "N" rather than a column value. Thumbnail
		// falls back to string.Empty when the row lacks that column.
		info = new csItemInfo(dic[kSALE_ID],
		                      dic[kITEM_ID],
		                      dic[kSTATE],
		                      dic[kKIND],
		                      dic[kCATEGORY],
		                      dic[kNAME],
		                      dic[kCONTENTS],
		                      csAssistFunc.ToInt(dic[kCNT]),
		                      !dic.ContainsKey(kTHUMBNAIL) ? string.Empty : dic[kTHUMBNAIL],
		                      csAssistFunc.ToInt(dic[kCOIN]),
		                      dic[kSALE_STARTDATE],
		                      dic[kSALE_ENDDATE],
		                      dic[kDISCOUNT_STARTDATE],
		                      dic[kDISCOUNT_ENDDATE],
		                      "N",
		                      dic[kIDENTITY]);

		return info;
	}

	/// <summary>
	/// Unlike getItemInfo, this returns null on a missing table, an empty id or no match. It scans
	/// rows one by one and returns the first row whose item_id matches, so when several sales share
	/// one item, dictionary enumeration order decides which one wins.
	/// </summary>
	public csItemInfo getItemInfoAtItemId(string itemId)
	{
		if(_dualDic == null || string.IsNullOrEmpty(itemId))
		{
			return null;
		}

		foreach(string key in _dualDic.Keys)
		{
			Dictionary<string, string> dic = _dualDic[key];

			if(dic.ContainsKey(kITEM_ID) && dic[kITEM_ID].Equals(itemId))
			{
				return new csItemInfo(dic[kSALE_ID],
				                      dic[kITEM_ID],
				                      dic[kSTATE],
				                      dic[kKIND],
				                      dic[kCATEGORY],
				                      dic[kNAME],
				                      dic[kCONTENTS],
				                      csAssistFunc.ToInt(dic[kCNT]),
				                      !dic.ContainsKey(kTHUMBNAIL) ? string.Empty : dic[kTHUMBNAIL],
				                      csAssistFunc.ToInt(dic[kCOIN]),
				                      dic[kSALE_STARTDATE],
				                      dic[kSALE_ENDDATE],
				                      dic[kDISCOUNT_STARTDATE],
				                      dic[kDISCOUNT_ENDDATE],
				                      "N",
				                      dic[kIDENTITY]);

			}
		}

		return null;
	}

	/// <summary>
	/// Same scan as getItemInfoAtItemId, but a row only qualifies when it has a coin column that
	/// converts to a value above zero. For example, rows for one item id with coin 0 and coin 50
	/// yield the coin-50 row; if only the coin-0 row exists, the result is null.
	/// </summary>
	public csItemInfo getThiefMissionItemInfoAtItemId(string itemId)
	{
		// コインを持っている場合は、図鑑から消えるアイテム。
		if(_dualDic == null || string.IsNullOrEmpty(itemId))
		{
			return null;
		}
		
		foreach(string key in _dualDic.Keys)
		{
			Dictionary<string, string> dic = _dualDic[key];
			
			if(dic.ContainsKey(kITEM_ID) && 
			   dic[kITEM_ID].Equals(itemId) && 
			   dic.ContainsKey(kCOIN) &&
			   csAssistFunc.ToInt(dic[kCOIN]) > 0)
			{
				return new csItemInfo(dic[kSALE_ID],
				                      dic[kITEM_ID],
				                      dic[kSTATE],
				                      dic[kKIND],
				                      dic[kCATEGORY],
				                      dic[kNAME],
				                      dic[kCONTENTS],
				                      csAssistFunc.ToInt(dic[kCNT]),
				                      !dic.ContainsKey(kTHUMBNAIL) ? string.Empty : dic[kTHUMBNAIL],
				                      csAssistFunc.ToInt(dic[kCOIN]),
				                      dic[kSALE_STARTDATE],
				                      dic[kSALE_ENDDATE],
				                      dic[kDISCOUNT_STARTDATE],
				                      dic[kDISCOUNT_ENDDATE],
				                      "N",
				                      dic[kIDENTITY]);
				
			}
		}
		
		return null;
	}

}
