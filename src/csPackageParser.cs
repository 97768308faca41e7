/*
 * Looks up sale package rows in the XML/t_package table by sale id and maps each to a
 * csPackageInfo. It uses the same column names as the item table but passes neither thumbnail nor
 * coin.
 */
using UnityEngine;
using System.Collections.Generic;

public class csPackageParser : csXmlParserBase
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
		return "XML/t_package";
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
	/// Never returns null: an empty or unknown sale id gives a default-constructed csPackageInfo.
	/// Every column read here must be in the row, and cnt is the only one converted to int.
	/// </summary>
	public csPackageInfo getPackageInfo(string saleId)
	{
		csPackageInfo info = new csPackageInfo();

		if(string.IsNullOrEmpty(saleId))
		{
			return info;
		}

		Dictionary<string, string> dic = getDic(saleId);

		if(dic == null)
		{
			return info;
		}

		info = new csPackageInfo(dic[kSALE_ID],
		                         dic[kITEM_ID],
		                         dic[kSTATE],
		                         dic[kKIND],
		                         dic[kNAME],
		                         dic[kCATEGORY],
		                         dic[kCONTENTS],
		                         csAssistFunc.ToInt(dic[kCNT]),
		                         dic[kSALE_STARTDATE],
		                         dic[kSALE_ENDDATE],
		                         dic[kDISCOUNT_STARTDATE],
		                         dic[kDISCOUNT_ENDDATE],
		                         dic[kIDENTITY]);

		return info;
	}

}
