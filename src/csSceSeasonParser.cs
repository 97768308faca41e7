/*
 * Builds the list of visible seasons from the sce_season table held in _dualDic, then overlays
 * per-season status read from a server JSON response. getList filters and sorts the master rows.
 * getThiefSeasonList calls it first and merges each status entry into the master entry with the
 * same season id, so only seasons present in both sources end up with status.
 */
using System;
using System.Collections.Generic;

/// <summary>
///     season用mastパーサー
/// </summary>
public class csSceSeasonParser : csXmlParserBase
{
	// XMLタグ ============================================================
	public const string kSCE_SEASON_ID = "sce_season_id";
	public const string kSEASON_TITLE = "season_title";
	public const string kSEASON_SUB_TITLE = "season_sub_title";
	public const string kTHUMBNAIL = "thumbnail";
	public const string kSEASON_TYPE = "season_type";
	public const string kVIEW = "view";
	public const string kPUBLIC = "public";
	public const string kPRICE = "price";
	public const string kOPEN_SIDE_STAGE_LIST = "ss_list";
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
		return "XML/t_sce_season";
	}

	// 辞書Getter系＋α
	public Dictionary<string,string> getDic(string key)
	{
		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}
		return null;
	}

	/// <summary>
	/// シーズンリストの作成
	/// </summary>
	/// <returns>ThiefSeasonDataのList</returns>
	public List<ThiefSeasonData> getList()
	{
		List<ThiefSeasonData> retList = new List<ThiefSeasonData>();
		
		if(!(null==_dualDic))
		{
			foreach(string id in _dualDic.Keys)
			{
				Dictionary<string,string> dic = getDic(id);
				// Only rows whose view column is exactly "Y" are listed; any other value,
				// including lower-case "y", leaves the row out.
				if(dic[kVIEW].Equals("Y"))
				{
					string sceSeasonId   = dic[kSCE_SEASON_ID];
					string sceneTitle    = dic[kSEASON_TITLE];
					string sceneSubTitle = dic[kSEASON_SUB_TITLE];
					string thumbnail     = dic[kTHUMBNAIL];
					string seasonType    = dic[kSEASON_TYPE];
	
					bool bPublic		 = ( dic[kPUBLIC].Equals( "Y" )) ? true : false;
					// price and ss_list are optional columns and become null when absent, whereas
					// every other column read here must exist.
					string price		 = ( dic.ContainsKey(kPRICE) ) ? dic[kPRICE] : null;
					
					// The side stage list is split on ':', so "ST01:ST02" becomes two ids. When
					// the column is absent, null is passed instead of an array.
					string openSideStageIdList = ( dic.ContainsKey(kOPEN_SIDE_STAGE_LIST) ) ? dic[kOPEN_SIDE_STAGE_LIST] : null;
					ThiefSeasonData data = new ThiefSeasonData(	sceSeasonId, sceneTitle, sceneSubTitle, 
																thumbnail, seasonType, bPublic, 
																((openSideStageIdList==null) ? null : openSideStageIdList.Split(':')),
																price );
					retList.Add(data);
				}
			}
		}
		
		// Sorting by SceSeasonId with string.CompareTo makes the order independent of dictionary
		// enumeration. For example, "S02" comes before "S10", but "S10" comes before "S9".
		retList.Sort(delegate(ThiefSeasonData x, ThiefSeasonData y) {
			return x.SceSeasonId.CompareTo(y.SceSeasonId);
		});
		
		return retList;
	}
	
	/// <summary>
	/// シーズンリスト作成＋シーズンステータス追加
	/// </summary>
	/// <param name="jso">jso</param>
	/// <param name="seasonSideStatusDic">シーズンステータスDic</param>
	/// <returns>ステータスつきのThiefSeasonDataのList</returns>
	public List<ThiefSeasonData> getThiefSeasonList(JSONObject jso, Dictionary<string, List<ThiefSideMasterData>> seasonSideStatusDic)
	{
		List<ThiefSeasonData> retList = getList();
	
		// The loop runs season_list_cnt times, reading entry i of res_data.season_list each time.
		// A count of 0 returns the master list with no status merged.
		int seasonCnt = jsoUtil.jsoIntRead( jso, "res_data", "season_list_cnt" );
		for (int i = 0; i < seasonCnt; i++)
		{
			string sceSeasonId = jsoUtil.jsoStringRead( jso, "res_data", "season_list", i, kSCE_SEASON_ID );
			string seasonState = jsoUtil.jsoStringRead( jso, "res_data", "season_list", i, "season_state" );
			bool isPurchased = jsoUtil.jsoStringRead( jso, "res_data", "season_list", i, "is_purchased" ).Equals( "Y" );
			string progress = jsoUtil.jsoStringRead( jso, "res_data", "season_list", i, "progress" );
			
			// seasonSideStatusDic must not be null, since ContainsKey is called on it. A season
			// absent from it gets a null side list.
			List<ThiefSideMasterData> sideList = (!seasonSideStatusDic.ContainsKey(sceSeasonId)) ? null : seasonSideStatusDic[sceSeasonId];
			ThiefSeasonData seasonStatusData = new ThiefSeasonData(sceSeasonId,seasonState,isPurchased,progress,sideList);
			
			ThiefSeasonData seasonMasterData = retList.Find(delegate(ThiefSeasonData x){
				return x.SceSeasonId.Equals(sceSeasonId);
			});
			
			// A status entry with no master entry, such as a season whose view is not "Y", is
			// dropped without error.
			if(seasonMasterData!=null)
			{
				seasonMasterData.mergeSeasonStatusData(seasonStatusData);
			}
		}
		
		return retList;
	}
}
