/*
 * Turns the string records held in the two-level dictionary _dualDic (record key, then tag name,
 * then value) into DetectStageData, SumatoriStageData, MoneyStageData, ThiefStageData and
 * ThiefSideMasterData objects. Single-stage getters find a record by its key through getDic. List
 * getters scan every record, filter by page_group ("M" or "S"), character number, the
 * two-character season prefix and the public flag, then sort by the sort tag or by SSDate. The
 * thief methods also read per-player status from the res_data arrays of a server JSONObject and
 * merge it into objects built from the dictionary. Side ids are used only when exactly eight
 * characters long.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// SCE Stage t_sce_stage xml parsing
/// </summary>
public class csSceStageParser : csXmlParserBase {

	/** tags */
	public const string kSCE_STAGE_ID		= "sce_stage_id";				//SCE問題 ID
	public const string kSTAGE_TITLE			= "stage_title";				// ステージタイトル
	public const string kSTAGE_SUB_TITLE		= "stage_sub_title";			// ステージサブタイトル
	public const string kTHUMBNAIL			= "thumbnail";					// サムネイル
	//探偵パート
	public const string kDETECT_FILE_NO		= "file_no";					// ゲームファイル番号
	public const string kDETECT_CONTENTS		= "contents";					// 問題用文言
	public const string kDETECT_CONTENTSLOCK	= "contents_lock";				// 問題用文言（ロック中）
	public const string kDETECT_CONDITION01	= "condition_01";				// 条件01
	public const string kDETECT_CONDITION02	= "condition_02";				// 条件02
	public const string kDETECT_DIFFICUL_LEVEL= "difficul_level";				// 難易度
	public const string kDETECT_OWNER_U_CHAR_NO= "owner_u_char_no";			// U-キャラNo. 依頼者
	public const string kDETECT_BODY_U_CHAR_NO= "body_u_char_no";				// U-キャラNo. 被害者
	public const string kDETECT_CONSUMED_HP	= "consumed_hp";				// 消費体力
	public const string kDETECT_SORT			= "sort";						// ソート順
	public const string kDETECT_PAGEGROUP		= "page_group";			// ページグループ
	public const string kDETECT_PROGRESSGROUP	= "progress_group";			// 進捗グループ
	public const string KDETECT_COINID		= "coin_id";
	public const string KDETECT_VISIBLE		= "is_visible";
	// 怪盗パート
	public const string kTHIEF_CHAR_NO		= "char_no";					// キャラNo. 
	public const string kTHIEF_SIDE_TYPE		= "side_type";					// マスタ.サイドストーリータイプ 
	public const string kTHIEF_SS_DATE		= "ss_date";					// マスタ.サイドストーリー日付
	/// <summary>
	/// A record counts as public when this tag is absent or its value is exactly "Y". The
	/// comparison is case-sensitive, so "y" and "N" both exclude the record.
	/// </summary>
	public const string kTHIEF_PUBLiC		= "public";					// 公開フラグ

	/** static来メソッド */
	public static int SortBySortNumber( DetectStageData a, DetectStageData b ) {
		// Comparison for List.Sort that orders ascending by Sort: values 3 and 5 give -2, so the
		// stage with Sort 3 comes first. List.Sort is not stable, so stages with equal Sort values
		// may come out in any order.
		return a.Sort - b.Sort;
	}
	public static int SortBySortNumberThief( ThiefStageData a, ThiefStageData b ) {
		return a.Sort - b.Sort;
	}
	public static int SortBySortDateThief( ThiefStageData a, ThiefStageData b ) {
		// Orders ascending by SSDate, using that value's own CompareTo.
		return a.SSDate.CompareTo(b.SSDate);
	}
	public static int SortBySortSideDateThief( ThiefSideMasterData a, ThiefSideMasterData b ) {
		return a.SSDate.CompareTo(b.SSDate);
	}

	/** 継承メソッド */
	public Dictionary<string, Dictionary<string, string>> Dic {
		// Exposes the same dictionary that every getter below reads, so assigning a new one
		// changes what all later calls return.
		get { return _dualDic;	}
		set { _dualDic = value; }
	}

	/// <summary>
	/// Xml分析用のキー(タグ群マスターIDで指定している)
	/// </summary>
	protected override bool isDual() {
		return true;
	}

	/// <summary>
	/// ファイル名を継承
	/// </summary>
	protected override string getXmlFileName() {
		return "XML/t_sce_stage";
	}

//-------------------------------------------------------
	/// <summary>
	/// キーからDicを選んで返す
	/// </summary>
	/// <param name='key'>
	/// Key.
	/// </param>
	public Dictionary<string, string> getDic( string key ) {
		// Returns null for an unknown key instead of throwing, which is why every caller checks
		// for null. A null key still throws from ContainsKey.
		if( _dualDic.ContainsKey(key)){
			return _dualDic[key];
		}
		return null;
	}

	/// <summary>
	/// マネーリトライページ用クラス
	/// </summary>
	public List<MoneyStageData> getList( string sceSeasonId ) {
		// Keeps records whose key starts with the two-character season id, so key "03_01_02"
		// matches sceSeasonId "03". Every key must be at least two characters long for Substring.
		// The list is not sorted, so its order follows the dictionary's enumeration.
		List<MoneyStageData> list = new List<MoneyStageData>();
		foreach (string id in _dualDic.Keys) {
			if (id.Substring(0, "00".Length).Equals(sceSeasonId))
			{
				Dictionary<string, string> dic = getDic(id);
				if (dic != null)
				{
					string sceStageId = dic[kSCE_STAGE_ID];
					string title = dic[kSTAGE_TITLE];
					string subTitle = dic[kSTAGE_SUB_TITLE];
					string thumbnaUrl = dic[kTHUMBNAIL];
					MoneyStageData data = new MoneyStageData( sceStageId, title, subTitle, thumbnaUrl, "N" );
					list.Add(data);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 怪盗でのステージデータを取得する
	/// </summary>
	public DetectStageData getKaitouStageData( string stageId ) {
		// Looks the record up by dictionary key and returns null when it is absent. Unlike
		// getDetectStageData, it never reads is_visible and always passes 1, so records without
		// that tag still load here.
		Dictionary<string, string> dic = getDic( stageId );
		DetectStageData ret = null;

		if( dic != null ) {
			string sceStageId = dic[kSCE_STAGE_ID];
			string title = dic[kSTAGE_TITLE];
			string subTitle = dic[kSTAGE_SUB_TITLE];
			string gameFileNo = dic[kDETECT_FILE_NO];
			string thumbnaUrl = dic[kTHUMBNAIL];
			string contents = dic[kDETECT_CONTENTS];
			string contentsLock = dic[kDETECT_CONTENTSLOCK];
			string condition01 = dic[kDETECT_CONDITION01];
			string condition02 = dic[kDETECT_CONDITION02];
			int difficulLevel = csAssistFunc.ToInt(dic[kDETECT_DIFFICUL_LEVEL]);
			int ownerUCharNo = csAssistFunc.ToInt(dic[kDETECT_OWNER_U_CHAR_NO]);
			int bodyUCharNo = csAssistFunc.ToInt(dic[kDETECT_BODY_U_CHAR_NO]);
			int consumedHP = csAssistFunc.ToInt(dic[kDETECT_CONSUMED_HP]);
			int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
			string pageGroup = dic[kDETECT_PAGEGROUP];
			string progressGroup = dic[kDETECT_PROGRESSGROUP];
			string coinId = dic[KDETECT_COINID];

			ret = new DetectStageData( sceStageId, title, subTitle, gameFileNo, thumbnaUrl, contents, contentsLock, condition01, condition02, difficulLevel, ownerUCharNo, bodyUCharNo, consumedHP, sort, pageGroup, progressGroup, coinId, 1 );
		}
		return ret;
	}

	/// <summary>
	/// 探偵ステージリストを取得する
	/// </summary>
	public List<DetectStageData> getDetectStageList() {
		// Builds one DetectStageData for each record, with no page-group or public filter, then
		// sorts ascending by sort. Visibility is fixed at 1, as in getKaitouStageData. Each record
		// must carry every detect tag read below.
		List<DetectStageData> ret = new List<DetectStageData>();
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null ) {
				string sceStageId = dic[kSCE_STAGE_ID];
				string title = dic[kSTAGE_TITLE];
				string subTitle = dic[kSTAGE_SUB_TITLE];
				string gameFileNo = dic[kDETECT_FILE_NO];
				string thumbnaUrl = dic[kTHUMBNAIL];
				string contents = dic[kDETECT_CONTENTS];
				string contentsLock = dic[kDETECT_CONTENTSLOCK];
				string condition01 = dic[kDETECT_CONDITION01];
				string condition02 = dic[kDETECT_CONDITION02];
				int difficulLevel = csAssistFunc.ToInt(dic[kDETECT_DIFFICUL_LEVEL]);
				int ownerUCharNo = csAssistFunc.ToInt(dic[kDETECT_OWNER_U_CHAR_NO]);
				int bodyUCharNo = csAssistFunc.ToInt(dic[kDETECT_BODY_U_CHAR_NO]);
				int consumedHP = csAssistFunc.ToInt(dic[kDETECT_CONSUMED_HP]);
				int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
				string pageGroup = dic[kDETECT_PAGEGROUP];
				string progressGroup = dic[kDETECT_PROGRESSGROUP];
				string coinId = dic[KDETECT_COINID];

				DetectStageData detectStageData = new DetectStageData( sceStageId, title, subTitle, gameFileNo, thumbnaUrl, contents, contentsLock, condition01, condition02, difficulLevel, ownerUCharNo, bodyUCharNo, consumedHP, sort, pageGroup, progressGroup, coinId, 1 );
				ret.Add( detectStageData );

			}
		}

		ret.Sort( SortBySortNumber );
		
		return ret;
	}
	
	
	/// <summary>
	/// Reads the same fields as getKaitouStageData plus is_visible. That tag is required here: a
	/// record without it throws KeyNotFoundException instead of returning null.
	/// </summary>
	public DetectStageData getDetectStageData( string stageId) {
		Dictionary<string, string> dic = getDic( stageId );
		DetectStageData ret = null;
		
				if( dic != null ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					string title = dic[kSTAGE_TITLE];
					string subTitle = dic[kSTAGE_SUB_TITLE];
					string gameFileNo = dic[kDETECT_FILE_NO];
					string thumbnaUrl = dic[kTHUMBNAIL];
					string contents = dic[kDETECT_CONTENTS];
					string contentsLock = dic[kDETECT_CONTENTSLOCK];
					string condition01 = dic[kDETECT_CONDITION01];
					string condition02 = dic[kDETECT_CONDITION02];
					int difficulLevel = csAssistFunc.ToInt(dic[kDETECT_DIFFICUL_LEVEL]);
					int ownerUCharNo = csAssistFunc.ToInt(dic[kDETECT_OWNER_U_CHAR_NO]);
					int bodyUCharNo = csAssistFunc.ToInt(dic[kDETECT_BODY_U_CHAR_NO]);
					int consumedHP = csAssistFunc.ToInt(dic[kDETECT_CONSUMED_HP]);
					int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
					string pageGroup = dic[kDETECT_PAGEGROUP];
					string progressGroup = dic[kDETECT_PROGRESSGROUP];
					string coinId = dic[KDETECT_COINID];
					int isVisible = csAssistFunc.ToInt(dic[KDETECT_VISIBLE]);

					ret = new DetectStageData( sceStageId, title, subTitle, gameFileNo, thumbnaUrl, contents, contentsLock, condition01, condition02, difficulLevel, ownerUCharNo, bodyUCharNo, consumedHP, sort, pageGroup, progressGroup, coinId, isVisible );
			}		
		return ret;
	}
	
	
	/// <summary>
	/// スマトリステージデータを取得する
	/// </summary>
	public SumatoriStageData getSumatoriStageData( string stageId) {
		// Reads exactly the same tags as getDetectStageData but builds a SumatoriStageData.
		// Returns null when the key is unknown.
		Dictionary<string, string> dic = getDic( stageId );
		SumatoriStageData ret = null;
		
		if( dic != null ) {
			string sceStageId = dic[kSCE_STAGE_ID];
			string title = dic[kSTAGE_TITLE];
			string subTitle = dic[kSTAGE_SUB_TITLE];
			string gameFileNo = dic[kDETECT_FILE_NO];
			string thumbnaUrl = dic[kTHUMBNAIL];
			string contents = dic[kDETECT_CONTENTS];
			string contentsLock = dic[kDETECT_CONTENTSLOCK];
			string condition01 = dic[kDETECT_CONDITION01];
			string condition02 = dic[kDETECT_CONDITION02];
			int difficulLevel = csAssistFunc.ToInt(dic[kDETECT_DIFFICUL_LEVEL]);
			int ownerUCharNo = csAssistFunc.ToInt(dic[kDETECT_OWNER_U_CHAR_NO]);
			int bodyUCharNo = csAssistFunc.ToInt(dic[kDETECT_BODY_U_CHAR_NO]);
			int consumedHP = csAssistFunc.ToInt(dic[kDETECT_CONSUMED_HP]);
			int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
			string pageGroup = dic[kDETECT_PAGEGROUP];
			string progressGroup = dic[kDETECT_PROGRESSGROUP];
			string coinId = dic[KDETECT_COINID];
			int isVisible = csAssistFunc.ToInt(dic[KDETECT_VISIBLE]);

			ret = new SumatoriStageData(sceStageId, title, subTitle, gameFileNo, thumbnaUrl, contents, contentsLock, condition01, condition02, difficulLevel, ownerUCharNo, bodyUCharNo, consumedHP, sort, pageGroup, progressGroup, coinId, isVisible);
		}		
		return ret;
	}	
	
	
	/// <summary>
	/// 怪盗ステージリスト：メインステージのみ
	/// </summary>
	public List<ThiefStageData> getThiefStageDataOnlyMainList() {
		// Keeps records whose page_group is exactly "M" and that pass the public rule, then sorts
		// by sort. char_no falls back to "0" when absent, but side_type and ss_date must be
		// present.
		List<ThiefStageData> ret = new List<ThiefStageData>();
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null ) {
				string pageGroup = dic[kDETECT_PAGEGROUP];
				if( pageGroup.Equals("M") ) {
					if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
					  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
						string sceStageId = dic[kSCE_STAGE_ID];
						string title = dic[kSTAGE_TITLE];
						string subTitle = dic[kSTAGE_SUB_TITLE];
						string thumbnaUrl = dic[kTHUMBNAIL];
						int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
						string charNo = ( !dic.ContainsKey(kTHIEF_CHAR_NO) ) ? "0" : dic[kTHIEF_CHAR_NO];
						string sideType = dic[kTHIEF_SIDE_TYPE];
						string ssDate = dic[kTHIEF_SS_DATE];
						ThiefStageData detectStageData = new ThiefStageData( sceStageId, title, subTitle, thumbnaUrl,
								sort, charNo, sideType, ssDate );
						ret.Add( detectStageData );
					}
				}
			}
		}
		ret.Sort( SortBySortNumberThief );
		return ret;
	}
	
	
	/// <summary>
	/// 怪盗ステージリスト：メインステージ、サイドステージのシーズン単位取得版（全て取得する）
	/// IndexはSceSeasonIdとして返す（StageId）ではなく注意
	/// </summary>
	public Dictionary<string, List<ThiefStageData>> getThiefSeasonMainStageList( JSONObject jso, List<ThiefStageData> stageList, string focusStageId ) {
		// A null stageList is rebuilt from getThiefStageDataOnlyMainList. A non-null list is used
		// as given, and its entries are changed in place by the merge below, so the caller's
		// objects carry the server status afterwards.
		if( stageList == null ) {
			stageList = getThiefStageDataOnlyMainList();
		}
		// The count field bounds the loop; each index i reads the matching element of
		// res_data.stage_list. A count of 0 skips merging, and stageList is then only grouped.
		int cnt = jsoUtil.jsoIntRead( jso, "res_data", "stage_list_cnt" );
		for( int i=0; i<cnt; i++ ) {
			// The focus flag passed to the constructor is true only for the entry whose id equals
			// focusStageId exactly; a null focusStageId makes it false for every entry.
			string sceStageId		= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, kSCE_STAGE_ID );
			string sceMasterId	= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "sce_master_id" );
			string stageStatus	= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "stage_status" );
			string edType			= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "ed_type" );
			string nextType		= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "next_type" );
			int consumedCoin		=  jsoUtil.jsoIntRead( jso, "res_data", "stage_list", i, "consumed_coin" );
			string openStageId	= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "open_stage_id" );
			string isPurchased	= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "is_purchased" );
			int playCount			=  jsoUtil.jsoIntRead( jso, "res_data", "stage_list", i, "play_count" );
			string liarResult		= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "liar_result" );
			string targetId		= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "target_id" );
			string progress		= jsoUtil.jsoStringRead( jso, "res_data", "stage_list", i, "progress" );
			ThiefStageData newThiefStageData = new ThiefStageData( sceStageId, sceMasterId, stageStatus,
					edType, nextType, consumedCoin, openStageId, isPurchased, playCount, liarResult, targetId, sceStageId.Equals( focusStageId ), progress );
			// Matches the server entry to the dictionary-built entry by StageId. Server entries
			// with no match are dropped, and dictionary entries with no server entry keep their
			// unmerged state.
			ThiefStageData orignalThiefStageData = stageList.Find( (x) => { return x.StageId.Equals( sceStageId ); } );
			if( orignalThiefStageData != null ) {
				// XMLで取得したデータと、XML取得後に別途にステージ状態を取得するため、ココで統合しなければならない
				orignalThiefStageData.mergeStageStatus( newThiefStageData );
			}

		}
		// Groups every stageList entry by the first two characters of its StageId, so "05_03_01"
		// goes under "05". Each group keeps stageList's order, so lists built here stay sorted by
		// sort.
		Dictionary<string, List<ThiefStageData>> seasonDic = new Dictionary<string, List<ThiefStageData>>();
		foreach( ThiefStageData data in stageList ) {
			string strKeySeason = data.StageId.Substring( 0, "00".Length );
			if( !seasonDic.ContainsKey( strKeySeason ) ) {
				seasonDic.Add( strKeySeason, new List<ThiefStageData>() );
			}
			seasonDic[strKeySeason].Add( data );
		}
		return seasonDic;
	}
	
	/// <summary>
	/// 怪盗ステージリスト：サイドステージ、シーズン単位リスト取得
	/// </summary>
	public Dictionary<string, List<ThiefSideMasterData>> getThiefSeasonSideStageList( JSONObject jso ) {
		// Builds status objects from the JSON alone; the dictionary is not consulted.
		Dictionary<string, List<ThiefSideMasterData>> seasonDic = new Dictionary<string, List<ThiefSideMasterData>>();
		int cnt = jsoUtil.jsoIntRead( jso, "res_data", "side_info_cnt" );
		for( int i=0; i<cnt; i++ ) {
			string sceSideId		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, kSCE_STAGE_ID );
			string lockFlag			= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "lock_flag" );
			string unreadFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "unread_flag" );
			string sidenewFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "side_new_flag" );
			string consumedCoin	= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "consumed_coin" );
			// Ids that are null, empty or not exactly eight characters get a null season and a
			// null master id. For example, "05_02_01" gives season "05" and master "05_02_01" (the
			// whole id), while "5_2_1" gives null for both.
			string strSeason		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00".Length );
			string strMaster		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00_00_00".Length );
			ThiefSideMasterData sideData = new ThiefSideMasterData( strMaster, lockFlag, unreadFlag, sidenewFlag, consumedCoin );
			// Entries with a null season are dropped. The rest are appended to their season's list
			// in JSON order, and the list is created the first time its season appears.
			if( !string.IsNullOrEmpty( strSeason ) ) {
				if( seasonDic.ContainsKey( strSeason ) ) {
					seasonDic[strSeason].Add( sideData );
				}
				else {
					List<ThiefSideMasterData> list = new List<ThiefSideMasterData>();
					list.Add( sideData );
					seasonDic.Add( strSeason, list );
				}
			}
		}
		return seasonDic;
	}
	
	
	/// <summary>
	/// 怪盗ステージリスト：サイド表示用にメインからの制御情報を渡す
	/// </summary>
	public List<ThiefSideMasterData> getThiefSideStageStatusList( JSONObject jso ) {
		// 受け側
		List<ThiefSideMasterData> retList = new List<ThiefSideMasterData>();
		// Unlike getThiefSeasonSideStageList, this keeps every element, including those whose id
		// fails the length check and so has a null strMaster.
		int cnt = jsoUtil.jsoIntRead( jso, "res_data", "side_info_cnt" );
		for( int i=0; i<cnt; i++ ) {
			string sceSideId		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, kSCE_STAGE_ID );
			string lockFlag			= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "lock_flag" );
			string unreadFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "unread_flag" );
			string sidenewFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "side_new_flag" );
			string consumedCoin	= jsoUtil.jsoStringRead( jso, "res_data", "side_info", i, "consumed_coin" );
			string strSeason		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00".Length );
			string strMaster		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00_00_00".Length );
			// The flags reach the returned object through mergeSideStatus applied to an id-only
			// object, not through the five-argument constructor.
			ThiefSideMasterData orignalData = new ThiefSideMasterData( strMaster );
			ThiefSideMasterData setData = new ThiefSideMasterData( strMaster, lockFlag, unreadFlag, sidenewFlag, consumedCoin );
			orignalData.mergeSideStatus( setData );
			retList.Add( orignalData );
		}
		return retList;
	}
	
	
	/// <summary>
	/// 怪盗ステージリスト：サイド表示用にメインからの制御情報を渡す（ピックアップ）
	/// </summary>
	public List<ThiefSideMasterData> getThiefPickupSideStageStatusList( JSONObject jso ) {
		// 受け側
		List<ThiefSideMasterData> retList = new List<ThiefSideMasterData>();
		// Same steps as getThiefSideStageStatusList, but reads the side_pickup_info array bounded
		// by its own count field.
		int cnt = jsoUtil.jsoIntRead( jso, "res_data", "side_pickup_info_cnt" );
		for( int i=0; i<cnt; i++ ) {
			string sceSideId		= jsoUtil.jsoStringRead( jso, "res_data", "side_pickup_info", i, kSCE_STAGE_ID );
			string lockFlag			= jsoUtil.jsoStringRead( jso, "res_data", "side_pickup_info", i, "lock_flag" );
			string unreadFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_pickup_info", i, "unread_flag" );
			string sidenewFlag		= jsoUtil.jsoStringRead( jso, "res_data", "side_pickup_info", i, "side_new_flag" );
			string consumedCoin	= jsoUtil.jsoStringRead( jso, "res_data", "side_pickup_info", i, "consumed_coin" );
			string strSeason		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00".Length );
			string strMaster		= ( string.IsNullOrEmpty( sceSideId) || sceSideId.Length != "00_00_00".Length ) ? null : sceSideId.Substring( 0, "00_00_00".Length );
			ThiefSideMasterData orignalData = new ThiefSideMasterData( strMaster );
			ThiefSideMasterData setData = new ThiefSideMasterData( strMaster, lockFlag, unreadFlag, sidenewFlag, consumedCoin );
			orignalData.mergeSideStatus( setData );
			retList.Add( orignalData );
		}
		return retList;
	}
	
	
	/// <summary>
	/// 怪盗ステージリスト：公開ステージ全て
	/// </summary>
	public List<ThiefStageData> getThiefStageDataList() {
		// Takes every public record regardless of page_group, so main and side records both
		// appear, sorted by sort.
		List<ThiefStageData> ret = new List<ThiefStageData>();
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null ) {
				if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
				  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					string title = dic[kSTAGE_TITLE];
					string subTitle = dic[kSTAGE_SUB_TITLE];
					string thumbnaUrl = dic[kTHUMBNAIL];
					int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
					string charNo = ( !dic.ContainsKey(kTHIEF_CHAR_NO) ) ? "0" : dic[kTHIEF_CHAR_NO];
					string sideType = dic[kTHIEF_SIDE_TYPE];
					string ssDate = dic[kTHIEF_SS_DATE];
					
					ThiefStageData detectStageData = new ThiefStageData( sceStageId, title, subTitle, thumbnaUrl,
							sort, charNo, sideType, ssDate );
					ret.Add( detectStageData );
					
				}
			}
		}
		ret.Sort( SortBySortNumberThief );
		return ret;
	}

	/// <summary>
	/// 怪盗ステージリスト：探偵追加で同一シーズンからピックアップする
	/// </summary>
	public List<ThiefStageData> getThiefStageDataWithStageSameSeason( string otherStageId ) {
		List<ThiefStageData> ret = new List<ThiefStageData>();

		// A null or empty otherStageId returns an empty list. Otherwise its first two characters
		// are the season, so "05_02_01" gives "05".
		if( !string.IsNullOrEmpty(otherStageId) ) {
			string seasonString = otherStageId.Substring( 0, "00".Length );
			foreach ( string id in _dualDic.Keys ) {
				Dictionary<string, string> dic = getDic( id );
				if( dic != null ) {
					string pageGroup = dic[kDETECT_PAGEGROUP];
					if( pageGroup.Equals("M") ) {
						if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
						  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
							string sceStageId = dic[kSCE_STAGE_ID];
							// Only eight-character ids are compared: "05_01_03" matches season
							// "05", but "05_1_3" is skipped.
							if( sceStageId.Length == "00_00_00".Length ) {
								string seasonId = sceStageId.Substring( 0, "00".Length );
								if( seasonString.Equals( seasonId ) ) {
									string title = dic[kSTAGE_TITLE];
									string subTitle = dic[kSTAGE_SUB_TITLE];
									string thumbnaUrl = dic[kTHUMBNAIL];
									int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
									string charNo = ( !dic.ContainsKey(kTHIEF_CHAR_NO) ) ? "0" : dic[kTHIEF_CHAR_NO];
									string sideType = dic[kTHIEF_SIDE_TYPE];
									string ssDate = dic[kTHIEF_SS_DATE];
									ThiefStageData detectStageData = new ThiefStageData( sceStageId, title, subTitle, thumbnaUrl,
											sort, charNo, sideType, ssDate );
									ret.Add( detectStageData );
								}
							}
						}
					}
				}
			}
		}
		ret.Sort( SortBySortNumberThief );
		return ret;
	}
	

	/// <summary>
	/// 怪盗ステージリスト：キャラ用（ソートはステージ進捗順に）
	/// </summary>
	public List<ThiefStageData> getThiefCharacterStageDataList( int viewCharacterNumber ) {
		// Compares char_no as a string with viewCharacterNumber.ToString(), so 7 matches "7" but
		// not "07". Main and side records are both included, and the result is sorted by sort.
		List<ThiefStageData> ret = new List<ThiefStageData>();
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null && dic.ContainsKey(kTHIEF_CHAR_NO) && dic[kTHIEF_CHAR_NO].Equals(viewCharacterNumber.ToString())) {
				if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
				  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					string title = dic[kSTAGE_TITLE];
					string subTitle = dic[kSTAGE_SUB_TITLE];
					string thumbnaUrl = dic[kTHUMBNAIL];
					int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
					string pageGroup = dic[kDETECT_PAGEGROUP];
					string charNo = ( !dic.ContainsKey(kTHIEF_CHAR_NO) ) ? "0" : dic[kTHIEF_CHAR_NO];
					string sideType = dic[kTHIEF_SIDE_TYPE];
					string ssDate = dic[kTHIEF_SS_DATE];
					
					ThiefStageData detectStageData = new ThiefStageData( sceStageId, title, subTitle, thumbnaUrl,
							sort, charNo, sideType, ssDate );
					ret.Add( detectStageData );
				}
			}
		}
		ret.Sort( SortBySortNumberThief );	// シーズン36
		return ret;
	}

	/// <summary>
	/// 指定キャラクターのサイドリストを取得する
	/// </summary>
	public List<ThiefSideMasterData> getThiefSideListAtCharNo( int no ) {
		// Keeps public records with the given char_no and a page_group of "S", wrapping only the
		// stage id. page_group is read only after char_no matches, because && short-circuits. The
		// list is not sorted and follows the dictionary's enumeration.
		List<ThiefSideMasterData> ret = new List<ThiefSideMasterData>();
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null && dic.ContainsKey(kTHIEF_CHAR_NO) && dic[kTHIEF_CHAR_NO].Equals(no.ToString()) && dic[kDETECT_PAGEGROUP].Equals("S")) {
				if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
				  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					ret.Add( new ThiefSideMasterData( sceStageId ));
				}
			}
		}
		return ret;
	}

	/// <summary>
	/// 全サイドストーリーのリストを取得する
	/// </summary>
	public List<ThiefSideMasterData> getAllThiefSideListStatus( JSONObject jso, bool isPickup=false ) {
		
		// isPickup chooses which JSON array supplies the status entries that are merged below.
		List<ThiefSideMasterData> thiefSideList = (isPickup) ? getThiefPickupSideStageStatusList( jso ) : getThiefSideStageStatusList( jso );
		List<ThiefSideMasterData> querySideList = new List<ThiefSideMasterData>();
		// Every public side record in the dictionary appears in the result, whether or not a
		// status entry exists for it.
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null && dic[kDETECT_PAGEGROUP].Equals("S")) {
				if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
				  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					ThiefSideMasterData newSideData = new ThiefSideMasterData( sceStageId );
					// Linear scan over the status list: the first entry with the same StageId is
					// merged and the scan stops, so later duplicates are ignored. Entries with a
					// null id are skipped.
					foreach( ThiefSideMasterData data in thiefSideList ) {
						if( data != null && data.StageId != null && newSideData != null && newSideData.StageId != null ) {
							if( data.StageId.Equals( newSideData.StageId ) ) {
								newSideData.mergeSideStatus( data );
								break;
							}
						}
					}
					querySideList.Add( newSideData );
				}
			}
		}
		// Sorts ascending by the SSDate of each ThiefSideMasterData.
		querySideList.Sort( SortBySortSideDateThief );
		return querySideList;
	}

	/// <summary>
	/// 怪盗ステージデータ：単独取得）
	/// </summary>
	public ThiefStageData getThiefStageData( string stageId ) {
		// Matches the record's sce_stage_id value rather than the dictionary key, so it scans all
		// records. The first public match wins and stops the loop, a non-public match is passed
		// over, and null is returned when nothing matches.
		ThiefStageData ret = null;
		foreach ( string id in _dualDic.Keys ) {
			Dictionary<string, string> dic = getDic( id );
			if( dic != null && dic[kSCE_STAGE_ID].Equals( stageId )) {
				if ( ( dic.ContainsKey(kTHIEF_PUBLiC) && dic[kTHIEF_PUBLiC].Equals("Y") )
				  || !dic.ContainsKey(kTHIEF_PUBLiC) ) {
					string sceStageId = dic[kSCE_STAGE_ID];
					string title = dic[kSTAGE_TITLE];
					string subTitle = dic[kSTAGE_SUB_TITLE];
					string thumbnaUrl = dic[kTHUMBNAIL];
					int sort = csAssistFunc.ToInt(dic[kDETECT_SORT]);
					string charNo = ( !dic.ContainsKey(kTHIEF_CHAR_NO) ) ? "0" : dic[kTHIEF_CHAR_NO];
					string sideType = dic[kTHIEF_SIDE_TYPE];
					string ssDate = dic[kTHIEF_SS_DATE];
					
					ret = new ThiefStageData( sceStageId, title, subTitle, thumbnaUrl,
											sort, charNo, sideType, ssDate );
					break;	
				}
			}
		}
		return ret;
	}

}
