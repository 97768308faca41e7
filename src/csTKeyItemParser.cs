/*
 * Holds a flat key-to-text table loaded from XML/t_keyitems into the base class's single
 * dictionary, and offers read helpers over it. The constants name the keys a caller passes to
 * getString. getString turns the "@n" marker into a newline and returns an empty string for absent
 * or empty keys. getReviewUrl picks one of the two review-URL keys by project and platform, then
 * reads it through getString. Lookups find data only after the base class's load callback has
 * filled the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTKeyItemParser:csXmlParserBase
{
	/// <summary>
	/// Each constant is a key of the single dictionary, passed to getString. Changing a value's
	/// text breaks lookups of rows stored under the old text, so spellings such as "intarval" must
	/// stay exactly as they are.
	/// </summary>
	public const string kINQUIRY 					= "inquiry";
	public const string kINQUIRY_DEV 				= "inquiry_dev";
	public const string kTERMS 						= "terms";
	public const string kTERMS_DEV 					= "terms_dev";
	public const string kPRIVACY 					= "privacy";
	public const string kPRIVACY_DEV 				= "privacy_dev";
	public const string kTOKUSHO 					= "tokusho";
	public const string kTOKUSHO_DEV 				= "tokusho_dev";
	public const string kSIKIN 						= "shikin";
	public const string kSIKIN_DEV 					= "shikin_dev";
	public const string kQNA 						= "qna";
	public const string kQNA_DEV	 				= "qna_dev";
	public const string kDEFAULT_NOTICE_DEV 		= "default_notice_dev";
	public const string kDEFAULT_NOTICE 			= "default_notice";
	public const string kFREE_COIN_LIMIT 			= "free_ticket_limit";
	public const string kSIORI_01					= "siori01";
	public const string kSIORI_02					= "siori02";
	public const string kSIORI_03					= "siori03";
	public const string kDETECT_SALE_RUPE 			= "sale_rupe";
	public const string kTOP_BANNER_INTERVAL		= "top_banner_intarval";
	public const string kMAX_HP						= "max_hp";						
	public const string kHP_ITEM_SALE_ID			= "hp_item_sale_id";
	public const string kTHIEF_NEWBIE_PACKAGE_COIN_ID	= "newbie_package_coin_id";
	public const string kTHIEF_DOORKEY_SINGLE_COINID 	= "doorkey_single";
	public const string kTHIEF_DOORKEY_DOUBLE_COINID 	= "doorkey_double";
	public const string kTHIEF_DOORKEY_TRIPLE_COINID 	= "doorkey_triple";
	public const string kTHIEF_HP_INTARVAL_SEC		 	= "hp_intarval_sec";
	public const string kTHIEF_HP_RATE					= "hp_rate";
	public const string kTHIEF_MAX_DOOR_FREE			= "max_mydoor_free_cnt";
	public const string kTHIEF_DOOR_TIMES				= "mydoor_times";
	public const string kTHIEF_LOGIN_GACHA_DATETIME		= "login_gacha_datetime";
	public const string kTHIEF_MOE_CAKE_SALEID			= "moe_cake_sale_id";
	public const string kTHIEF_DOUBTPART_HINT_SALE_ID	= "doubtpart_hint_sale_id";
	public const string kTHIEF_PERFECT_ITEM_COIN_IDS	= "perfect_item_coin_ids";
	public const string kTHIEF_BEGINEER_ITEM_COIN_IDS	= "begineer_item_coin_ids"; 
	public const string kTHIEF_SEASON_BUY_ITEM_ID		= "season_buy_item_id";
	public const string kSHARE_FACEBOOK_TEXT			= "share_facebook_text";
	public const string kSHARE_FACEBOOK_URL				= "share_facebook_url";
	public const string kSHARE_LINE_TEXT				= "share_line_text";
	public const string kSHARE_TWITTER_TEXT				= "share_twitter_text";
	public const string kREVIEW_URL_IOS					= "review_ios_url";
	public const string kREVIEW_URL_ANDROID				= "review_android_url";
	public const string kTHIEF_DONTSHOW_USERTICKET_MSG_SCEID	= "dont_show_useticket_msg_sceid";
	public const string kTHIEF_NEEDSHOW_USERTICKET_MSG_SCEID	= "need_show_useticket_msg_sceid";
	public const string kDETECT2_SALE_FILE_01_STAGEID = "sale_file_01_stage_id";
	public const string kDETECT2_SALE_FILE_02_STAGEID = "sale_file_02_stage_id";
	public const string kSUMATORI_LOGIN_BONUS_DATETIME="login_bonus_datetime";
	public const string kSUMATORI_START_UP_STAGE_ID="start_up_sce_stage_id";
	public const string kSUMATORI_START_UP_MASTER_ID="start_up_sce_master_id";
	/// <summary>
	/// Exposes the base class's _singleDic directly, so setting it replaces the table that
	/// getString reads.
	/// </summary>
	public Dictionary<string, string> Dic
	{
		get { return _singleDic; }
		set { _singleDic = value;}
	}

	/// <summary>
	/// Returning false here, with isList left at its base default, makes the base load the file as
	/// a single flat dictionary.
	/// </summary>
	protected override bool isDual ()
	{
		return false;
	}
	protected override string getXmlFileName()
	{
		return "XML/t_keyitems";
	}
	/// <summary>
	/// Example: a stored value "Line1@nLine2" comes back as two lines. A missing key logs its name
	/// and yields string.Empty rather than throwing.
	/// </summary>
	public string getString(string key)
	{
		string ret = string.Empty;
		
		if (string.IsNullOrEmpty (key)) {
			return ret;	
		}
		
		if (_singleDic.ContainsKey (key) == true) {
			ret = _singleDic[key].Replace("@n","\n");
		}else{
			MyDebug.Log("NO KEY ITEM = "+key);
		}
		
		return ret;
	}
	/// <summary>
	/// Chooses the key from C.kPROJECT and the running platform, then reads it via getString, so an
	/// absent key gives an empty string rather than null.
	/// </summary>
	public string getReviewUrl()
	{
		string ret = null;
		if(C.kPROJECT == C.PROJECT.THIEF){
			if(Application.platform == RuntimePlatform.Android){
				ret = getString(kREVIEW_URL_IOS);
			}else{
				ret = getString(kREVIEW_URL_ANDROID);
			}
		}else{
			if(Application.platform == RuntimePlatform.Android){
				ret = getString(kREVIEW_URL_ANDROID);
			}else{
				ret = getString(kREVIEW_URL_IOS);
			}
		}
		return ret;
	}
}
