/*
 * Builds a list of route entries from the sce_route table held in _dualDic, one MoneySeasonData
 * per row, and marks the entry whose number matches the caller's focus value. getList returns an
 * empty list when _dualDic is null; otherwise the entries follow the dictionary's enumeration
 * order.
 */
using System.Collections.Generic;

/// <summary>
///	past用sce_routeパーサー
/// </summary>
public class csSceRouteParser : csXmlParserBase
{
	// XMLタグ ============================================================	
	public const string kSCE_ROUTE_ID = "sce_route_id";
	public const string kROUTE_TITLE = "route_title";
	public const string kROUTE_SUB_TITLE = "route_sub_title";
	public const string kTHUMBNAIL = "thumbnail";
	public const string kVIEW = "view";
	// XMLタグ ============================================================
	
	// 辞書アクセス用 **********************************************************
	public Dictionary<string,Dictionary<string,string>> Dic{
		get{return _dualDic;}
		set{_dualDic = value;}
	}
	// 辞書アクセス用 **********************************************************
	
	/// <summary>
	///     2重Dictionaryを使用するパース
	/// </summary>
	protected override bool isDual()
	{
		return true;
	}
	
	
	/// <summary>
	///		XMLファイル名の取得
	/// </summary>
	/// <returns>XMLファイル名</returns>
	protected override string getXmlFileName()
	{
		return "XML/t_sce_route";
	}
	
	// **************************************************
	// 辞書Getter系
	// **************************************************
	public Dictionary<string,string> getDic(string key)
	{
		// Returns the row for an exact key, or null if the key is absent.
		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}
		return null;
	}
	
	// **************************************************
	// メソッド
	// **************************************************
	/// <summary>
	/// シーズンリストの作成
	/// </summary>
	/// <param name="focusSeasonIdNum">今回遊んでるSeasonId(的な象徴)</param>
	/// <returns>MoneySeasonData型のList</returns>
	public List<MoneySeasonData> getList(int focusSeasonIdNum)
	{
		List<MoneySeasonData> retList = new List<MoneySeasonData>();
		
		if(!(null==_dualDic))
		{
			foreach(string id in _dualDic.Keys)
			{
				Dictionary<string,string> dic = getDic(id);

				string sceSeasonId   = dic[kSCE_ROUTE_ID];
				string sceneTitle    = dic[kROUTE_TITLE];
				string sceneSubTitle = dic[kROUTE_SUB_TITLE];
				string thumbnail     = dic[kTHUMBNAIL];


				MoneySeasonData data = new MoneySeasonData(sceSeasonId,sceneTitle,sceneSubTitle,thumbnail);
				// IsFocus is true for each entry whose SceSeasonNum, as exposed by
				// MoneySeasonData, equals focusSeasonIdNum. If no entry matches, none is marked.
				// If several share the number, all of them are marked.
				data.IsFocus = (data.SceSeasonNum == focusSeasonIdNum);
				retList.Add(data);
			}
		}
		
		return retList;
	}
}
