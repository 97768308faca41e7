/*
 * Looks up rows of the scene master table and turns matching rows into DetectSceneData,
 * DetectSceneData2, SumatoriSceneData or MoneySceneData objects. The rows are held in _dualDic,
 * where the outer key identifies a row and each inner dictionary maps a column tag to a string
 * value. The single-result lookups return the first match found while enumerating the outer keys,
 * or null when nothing matches. The list lookups collect every row whose outer key starts with the
 * given stage id, in enumeration order. Every lookup reads _dualDic, so it must be filled before
 * any of them is called.
 */
using System;
using System.Collections.Generic;

/// <summary>
///     ミニゲームマスタパーサー
/// </summary>
public class csSceMasterParser : csXmlParserBase
{				
	// XMLタグ ============================================================
	public const string kIDX = "idx";
	/// <summary>
	/// These are the column tags used as keys into each row's inner dictionary. If a matched row
	/// lacks any tag that a method reads, the indexer throws KeyNotFoundException.
	/// </summary>
	public const string kSCE_STAGE_ID = "sce_stage_id";
	public const string kSCE_MASTER_ID = "sce_master_id";
	public const string kSCENE_TITLE = "scene_title";
	public const string kSCENE_SUB_TITLE = "scene_sub_title";
	public const string kSCENE_ED_FLAG = "scene_ed_flag";
	public const string kSTAGE_ED_FLAG = "stage_ed_flag";
	public const string kROUTE_ED_FLAG = "route_ed_flag";
	public const string kED_TYPE = "ed_type";
	public const string kCONSUMED_HP = "consumed_hp";
	public const string kSCE_TYPE = "sce_type";
	public const string kDOUBTS_FLAG = "doubts_flag";
	public const string kTHUMBNAIL = "thumbnail";
	public const string kPART_TYPE = "sce_part_type";
	public const string kPART_START_FLAG = "part_start_flag";
	// XMLタグ ============================================================
	
	
	// 辞書アクセス用 **********************************************************
	public Dictionary<string,Dictionary<string,string>> Dic{
		// This exposes the same dictionary that every lookup reads, so assigning a new one through
		// the setter changes the results of all later calls.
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
		return "XML/t_sce_master";
	}

	// 辞書Getter系
	public Dictionary<string,string> getDic(string key)
	{
		// Returns the row for an exact outer key, or null when the key is absent. Keys taken from
		// _dualDic.Keys are always present, so the loops below always get a row back.
		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}
		return null;
	}

	/// <summary>
	/// SCE_MASTER_ID
	///   引数IDを探して見つかった場合、DetectSceneDataを返す
	/// </summary>
	/// <param name="sceMasterId">sce_master_id</param>
	/// <returns>DetectSceneData</returns>
	public DetectSceneData getDetectScenario(string sceMasterId)
	{
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{
			// 一致したら
			if(id.Equals(sceMasterId))
			{
				// 2重箱から単独Dictionaryを取得
				Dictionary<string,string> dic = getDic(id);
				if(!(null==dic))
				{				
					// Here the outer key is what gets matched, not the sce_master_id column. The
					// first key equal to sceMasterId ends the search, and the argument itself
					// becomes the object's id. consumed_hp is the only column converted, through
					// csAssistFunc.ToInt.
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceType       = dic[kSCE_TYPE];
					
					string edType        = dic[kED_TYPE];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					DetectSceneData scenario = new DetectSceneData(
																	sceMasterId,
																	sceneTitle, sceneSubTitle, sceType, 
																	edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp
																  );	
					return scenario;
				}
			}
		}
		
		// Reached only when no outer key equals sceMasterId.
		return null;
	}	
	
	/// <summary>
	/// SCE_MASTER_ID
	///   引数IDを探して見つかった場合、DetectSceneData2を返す
	/// </summary>
	/// <param name="sceMasterId">sce_master_id</param>
	/// <returns>DetectSceneData2</returns>
	public DetectSceneData2 getDetect2Scenario(string sceMasterId)
	{
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{
			// 一致したら
			if(id.Equals(sceMasterId))
			{
				// 2重箱から単独Dictionaryを取得
				Dictionary<string,string> dic = getDic(id);
				if(!(null==dic))
				{				
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceType       = dic[kSCE_TYPE];
					
					string edType        = dic[kED_TYPE];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					
					// This uses the same key match and columns as getDetectScenario. It adds the
					// part type and part start flag columns that DetectSceneData2 also takes.
					string sceObjPartType  = dic[kPART_TYPE];	
					string sceObjStartFlag = dic[kPART_START_FLAG];	
					
					DetectSceneData2 scenario = new DetectSceneData2(
																	sceMasterId,
																	sceneTitle, sceneSubTitle, sceType, 
																	edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp,
																	sceObjPartType,sceObjStartFlag
																    );	
					return scenario;
				}
			}
		}
		
		return null;
	}	
	
	/// <summary>
	///		SCE_MASTER_ID,マスタ情報を返す
	///			※総監督QA990 対応
	/// </summary>
	/// <param name="sceMasterId">sce_master_id</param>
	/// <returns>SumatoriSceneData</returns>
	public SumatoriSceneData getSumatoriMaster(string sceMasterId)
	{
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{	
			// 2重箱から単独Dictionaryを取得
			Dictionary<string,string> dic = getDic(id);
			if(!(null==dic))
			{	
				
				// Unlike the two lookups above, this compares the row's sce_master_id column with
				// the argument, so it finds a row whatever its outer key is. If several rows share
				// that value, the first one enumerated wins.
				string sceMasterIDFromMaster = dic[kSCE_MASTER_ID];
				
				if(sceMasterIDFromMaster.Equals(sceMasterId))
				{
					string sceStageId	 = dic[kSCE_STAGE_ID];
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceType       = dic[kSCE_TYPE];
					
					string edType        = dic[kED_TYPE];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					string sceObjPartType  = dic[kPART_TYPE];	
					string sceObjStartFlag = dic[kPART_START_FLAG];	
					
					SumatoriSceneData sumatoriData = new SumatoriSceneData( sceMasterIDFromMaster, 
																			sceneTitle, sceneSubTitle, sceType, 
																			edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp,
																			sceObjPartType,sceObjStartFlag);	
	
					return sumatoriData;
				}
			}
		}
	
		// Reached only when no row's sce_master_id column equals the argument.
		return null;
	}
	
	/// <summary>
	///		ステージIDから M1_Start1ミニゲームのマスタ情報を取得する
	///			※引継ぎ時に必要だからね
	/// </summary>
	/// <param name="stageId">ステージID</param>
	/// <returns>SumatoriSceneData</returns>
	public SumatoriSceneData getSumatoriMasterWithStageId(string stageId)
	{
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{	
			// 2重箱から単独Dictionaryを取得
			Dictionary<string,string> dic = getDic(id);
			if(!(null==dic))
			{	
				
				string sceMasterIDFromMaster = dic[kSCE_MASTER_ID];
				string sceStageId	 = dic[kSCE_STAGE_ID];
				
				// A row qualifies only if its sce_stage_id equals stageId and, below, its part
				// type is exactly "M1" and its start flag exactly "1". A stage-matching row that
				// fails the second test is skipped, and the search continues.
				if(sceStageId.Equals(stageId))
				{
					string sceneTitle    	= dic[kSCENE_TITLE];
					string sceneSubTitle 	= dic[kSCENE_SUB_TITLE];
					string sceType       	= dic[kSCE_TYPE];
					
					string edType        	= dic[kED_TYPE];
					string routeEdFlag   	= dic[kROUTE_ED_FLAG];
					string sceneEdFlag   	= dic[kSCENE_ED_FLAG];
					string stageEdFlag   	= dic[kSTAGE_ED_FLAG];
					int consumedHp       	= csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					string sceObjPartType  	= dic[kPART_TYPE];	
					string sceObjStartFlag 	= dic[kPART_START_FLAG];	
					
					// 探しているのはM1_Start1ミニゲームのマスタ情報
					if(sceObjPartType.Equals("M1") && sceObjStartFlag.Equals("1")){
						SumatoriSceneData sumatoriData = new SumatoriSceneData( sceMasterIDFromMaster, 
																				sceneTitle, sceneSubTitle, sceType, 
																				edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp,
																				sceObjPartType,sceObjStartFlag);	
		
						return sumatoriData;
					}
				}
			}
		}
	
		return null;
	}
	
	/// <summary>
	/// STAGE_IDを探す
	/// </summary>
	/// <param name="stageId">ステージID</param>
	/// <returns>List<DetectSceneData> </returns>
	public List<DetectSceneData> getDetectScenarioList(string stageId)
	{
		List<DetectSceneData> scenarioList = 
							new List<DetectSceneData>();
		
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{
			// プレフィックスチェック
			if(id.Substring(0,8).Equals(stageId)){
				// 2重箱から単独Dictionaryを取得
				Dictionary<string,string> dic = getDic(id);
				if(!(null==dic))
				{		
					// The object's id comes from the sce_master_id column, not from the outer key
					// that was prefix-matched.
					string sceneId       = dic[kSCE_MASTER_ID];
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceType       = dic[kSCE_TYPE];
					
					string edType        = dic[kED_TYPE];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					DetectSceneData scenario = new DetectSceneData(
																	sceneId,
																	sceneTitle, sceneSubTitle, sceType, 
																	edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp	
																  );	
					scenarioList.Add(scenario);
				}
			}
		}
		return scenarioList;
	}
	
	/// <summary>
	/// STAGE_IDを探す
	/// </summary>
	/// <param name="stageId">ステージID</param>
	/// <returns>List<DetectSceneData2> </returns>
	public List<DetectSceneData2> getDetect2ScenarioList(string stageId)
	{
		List<DetectSceneData2> scenarioList = 
							new List<DetectSceneData2>();
		
		// IDを探す
		foreach(string id in _dualDic.Keys)
		{
			// プレフィックスチェック
			if(id.Substring(0,8).Equals(stageId)){
				// 2重箱から単独Dictionaryを取得
				Dictionary<string,string> dic = getDic(id);
				if(!(null==dic))
				{		
					string sceMasterId   = dic[kSCE_MASTER_ID];
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceType       = dic[kSCE_TYPE];
					
					string edType        = dic[kED_TYPE];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					
					string sceObjPartType  = dic[kPART_TYPE];	
					string sceObjStartFlag = dic[kPART_START_FLAG];	
					
					DetectSceneData2 scenario = new DetectSceneData2(
																	sceMasterId,
																	sceneTitle, sceneSubTitle, sceType, 
																	edType, routeEdFlag, sceneEdFlag, stageEdFlag, consumedHp,
																	sceObjPartType,sceObjStartFlag
																    );	
					scenarioList.Add(scenario);
				}
			}
		}
		return scenarioList;
	}
	
	/// <summary>
	/// ステージIDでリストを絞り込む
	/// </summary>
	/// <param name="stageId">ステージID</param>
	/// <returns>List<MoneySceneData> </returns>
	public List<MoneySceneData> getList(string stageId)
	{
		List<MoneySceneData> retList = new List<MoneySceneData>();
		
		foreach(string id in _dualDic.Keys)
		{
			// プレフィックスチェック
			if(id.Substring(0,8).Equals(stageId)){
				Dictionary<string,string> dic = getDic(id);
				if(!(null==dic))
				{		
					string id2           = dic[kSCE_MASTER_ID];
					string sceneTitle    = dic[kSCENE_TITLE];
					string sceneSubTitle = dic[kSCENE_SUB_TITLE];
					string sceneEdFlag   = dic[kSCENE_ED_FLAG];
					string stageEdFlag   = dic[kSTAGE_ED_FLAG];
					string routeEdFlag   = dic[kROUTE_ED_FLAG];
					string edType   	= dic[kED_TYPE];
					// Fields with no column in this table get fixed values: an empty doubt flag
					// and season id, revival flag "Z", recommend flag "N" and list index 0. The
					// two empty strings passed second and third are not read from the row either,
					// while thumbnail is read here as in no other lookup.
					string doubtFlag	 = string.Empty;
					string thumbnail     = dic[kTHUMBNAIL];
					int consumedHp       = csAssistFunc.ToInt(dic[kCONSUMED_HP]);
					string revivalFlag   = "Z";
					string recommendFlag = "N";
					string seasonSceId   = string.Empty;
					int listIndex        = 0;
					
					
					MoneySceneData data = new MoneySceneData(	id2, string.Empty, string.Empty, sceneTitle, sceneSubTitle,
																sceneEdFlag, stageEdFlag, routeEdFlag, edType, recommendFlag, doubtFlag,
																thumbnail, consumedHp, revivalFlag, seasonSceId, listIndex );

					retList.Add(data);
				}
			}
		}
		
		// The list is empty when no outer key's prefix matches stageId.
		return retList;
	}	
}
