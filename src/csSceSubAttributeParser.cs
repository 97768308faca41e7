/*
 * Reads the sub-attribute table into a map from row key to column values and turns matching rows
 * into recommendation popup data. A caller's purchase state picks one of the payment popup types.
 * getRecommandPurcharseInfo then calls getRecommandCoinDetectInfo up to three times, each time
 * loosening which of stage id and master id must match. Each lookup runs
 * getSceSubAttributeInfoWithSceId, which scans the rows and builds a csSceSubAttributeInfo from
 * the first whose stage, view type and type value fit. That info fetches its item count from the
 * shared item or coin table and is repacked into a csRecommandCoinDetectInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSceSubAttributeParser : csXmlParserBase {
	public const string kKEY_IDX			 = "idx";
	public const string kKEY_SCE_STAGE_ID	 = "sce_stage_id";
	public const string kKEY_TYPE			 = "view_type";
	public const string kKEY_TYPE_VALUE		 = "view_type_value";
	public const string kKEY_TITLE			 = "title";
	public const string kKEY_SUB_CONTENTS	 = "sub_contents";
	public const string kKEY_CHAR_IMG		 = "char_img";
	public const string kKEY_CHAR_MSG		 = "char_msg";
	public const string kKEY_BTN_IMG		 = "btn_img";
	public const string kKEY_BTN_MSG		 = "btn_msg";
	public const string kKEY_ITEM_TYPE		 = "item_type";
	public const string kKEY_SALE_ID		 = "sale_id";
	
	
	/// <summary>
	/// One row of the table, with its enum columns parsed and its message and item count ready for
	/// display.
	/// </summary>
	public class csSceSubAttributeInfo{
		
		public enum PopupType{
			None,
			scene,
			end,
			payment_never,
			payment_paid,
			payment_today,
		}
		
		public enum ItemsType{
			None,
			item,
			coin,
		}

		private string _infoId;
		private string _sceStageId;
		private PopupType _type;
		private string _typeContent;

		private string _title;
		private string _subContent;

		private string _charImg;
		private string _charMsg;

		private string _btnImg;
		private string _btnMsg;

		private ItemsType _itemType;
		private string _saleId;

		private int _itemCount;
		
		/// <summary>
		/// Takes the raw column strings in table order; view type and item type are parsed by
		/// exact, case-sensitive enum name, and any value that fails to parse becomes None.
		/// </summary>
		public csSceSubAttributeInfo(string infoId, string sceStageId, string type, string typeContent, string title, string subContent, string charImg, string charMsg, string btnImg, string btnMsg, string itemType, string saleId){
			
			_infoId = infoId;
			_sceStageId = sceStageId;
			
			try {
				_type	= (PopupType)System.Enum.Parse(typeof(PopupType), type);
			} catch(System.ArgumentException) {
				_type	= PopupType.None;
			}
			_typeContent = typeContent;
			
			_title	= title;
			_subContent = subContent;
			
			_charImg = charImg;
			
			// The table writes line breaks as the two characters @n; a null message would throw
			// here.
			_charMsg = charMsg.Replace("@n", "\n");
			
			_btnImg = btnImg;
			_btnMsg = btnMsg;
			
			try {
				_itemType = (ItemsType)System.Enum.Parse(typeof(ItemsType), itemType);
			} catch(System.ArgumentException) {
				_itemType = ItemsType.None;
			}
			_saleId = saleId;
			
			// Item count is filled only when a sale id is present, otherwise it keeps the default
			// 0. The sale id is looked up in the item or coin table according to item type, and
			// that row's cnt column is converted to an int.
			if(!string.IsNullOrEmpty(_saleId)){
				if(_itemType == ItemsType.item){
					Dictionary<string, string> dic = C.GM().StrMgr.Items.getDic(_saleId);
					_itemCount = csAssistFunc.ToInt(dic["cnt"]);
				}
				else if(_itemType == ItemsType.coin){
					Dictionary<string, string> dic = C.GM().StrMgr.Coin.getDic(_saleId);
					_itemCount = csAssistFunc.ToInt(dic["cnt"]);
				}
				else{
					_itemCount = 0;
				}
			}
		}


		public string InfoId{
			get {
				return _infoId;
			}
		}
		
		public string SceStageId{
			get {
				return _sceStageId;
			}
		}

		public PopupType Type{
			get {
				return _type;
			}
		}
		public string TypeContent{
			get {
				return _typeContent;
			}
		}

		public string Title{
			get {
				return _title;
			}
		}
		public string SubContent{
			get {
				return _subContent;
			}
		}


		public string CharImg{
			get {
				return _charImg;
			}
		}
		public string CharMsg{
			get {
				return _charMsg;
			}
		}


		public string BtnImg{
			get {
				return _btnImg;
			}
		}
		public string BtnMsg{
			get {
				return _btnMsg;
			}
		}



		public ItemsType ItemType{
			get {
				return _itemType;
			}
		}
		public string SaleId{
			get {
				return _saleId;
			}
		}
		public int ItemCount{
			get {
				return _itemCount;
			}
		}
	}
	
	#region [Override]
	public Dictionary<string, Dictionary<string, string>> Dic {
		get {
			return _dualDic;
		}
		set {
			
			_dualDic = value;
		}
	}

	protected override bool isDual() {
		return true;
	}
	
	protected override string getXmlFileName () {
		return "XML/t_sce_sub_attribute";
	}
	#endregion

	/// <summary>
	/// Returns null for an empty or unknown key; _dualDic itself is not null-checked, so the table
	/// must be loaded first.
	/// </summary>
	public Dictionary<string, string> getDic(string key) {
		if(string.IsNullOrEmpty(key)){
			return null;
		}
		
		if(_dualDic.ContainsKey(key)){
			return _dualDic[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// Never purchased gives payment_never, purchased today gives payment_today, purchased earlier
	/// gives payment_paid; isTodaypurchase is ignored when isHavePurchase is false.
	/// </summary>
	public csRecommandCoinDetectInfo getRecomandCoinNoTicket(string stageId, string stageMasterId, bool isHavePurchase, bool isTodaypurchase){
		MyDebug.Log(stageId + ", " + isHavePurchase + ", " + isTodaypurchase);
		csSceSubAttributeInfo.PopupType popupType = csSceSubAttributeInfo.PopupType.None;
		
		if(isHavePurchase){
			if(isTodaypurchase){
				popupType = csSceSubAttributeInfo.PopupType.payment_today;
			}
			else{
				popupType = csSceSubAttributeInfo.PopupType.payment_paid;
			}
		}
		else{
			popupType = csSceSubAttributeInfo.PopupType.payment_never;
		}
		MyDebug.Log(popupType);
		
		return getRecommandPurcharseInfo(stageId, popupType, stageMasterId);
	}
	
	/// <summary>
	/// Tries from most to least specific. For stage "3" and master "7", a row with stage 3 and type
	/// value 7 wins. Failing that, a stage 3 row with a blank type value is used. Failing that, a
	/// row with both blank is used, and null is returned if all three miss.
	/// </summary>
	public csRecommandCoinDetectInfo getRecommandPurcharseInfo(string stageid, csSceSubAttributeInfo.PopupType type, string sceneMasterId){
		csRecommandCoinDetectInfo info = getRecommandCoinDetectInfo(stageid, type.ToString(), sceneMasterId);
		if(info == null)
		{
			info = getRecommandCoinDetectInfo(stageid, type.ToString(), string.Empty);
			if( info == null)
			{
				info = getRecommandCoinDetectInfo(string.Empty, type.ToString(), string.Empty);
			}
		}
		
		return info;
	}

	/// <summary>
	/// Finds the row by idx, then searches again by that row's stage, view type and type value, so
	/// the result comes from the first row sharing those values, not necessarily the idx row.
	/// </summary>
	public csRecommandCoinDetectInfo getRecommandCoinDetectInfo(string idx) {
		if(string.IsNullOrEmpty(idx) || Dic == null){
			return null;
		}

		Dictionary<string, string> dic = getDic(idx);
		
		if(dic == null){
			return null;
		}
		
		csSceSubAttributeInfo info = getSceSubAttributeInfoWithSceId(dic[kKEY_SCE_STAGE_ID], dic[kKEY_TYPE], dic[kKEY_TYPE_VALUE]);
		if(info == null){
			return null;
		}
		
		csRecommandCoinDetectInfo recommandInfo = null;
		
		// Item rows use the constructor without the sub-contents text; any other item type, None
		// included, uses the one taking SubContent.
		if(info.ItemType == csSceSubAttributeInfo.ItemsType.item){
			recommandInfo = new csRecommandCoinDetectInfo(info.InfoId, info.Title, info.CharMsg, info.CharImg, info.SaleId, info.ItemType == csSceSubAttributeInfo.ItemsType.coin, info.BtnImg);
		}
		else{
			recommandInfo = new csRecommandCoinDetectInfo(info.InfoId, info.Title, info.SubContent, info.CharMsg, info.CharImg, info.SaleId, info.BtnImg);
		}

		return recommandInfo;
	}
	
	public csRecommandCoinDetectInfo getRecommandCoinDetectInfo(string stageId, string type, string sceMasterId) {
		
		if(Dic == null){
			return null;
		}
		csSceSubAttributeInfo info = getSceSubAttributeInfoWithSceId(stageId, type, sceMasterId);
		
		if(info == null){
			return null;
		}
		
		csRecommandCoinDetectInfo recommandInfo = null;
		
		if(info.ItemType == csSceSubAttributeInfo.ItemsType.item){
			recommandInfo = new csRecommandCoinDetectInfo(info.InfoId, info.Title, info.CharMsg, info.CharImg, info.SaleId, info.ItemType == csSceSubAttributeInfo.ItemsType.coin, info.BtnImg);
		}
		else{
			recommandInfo = new csRecommandCoinDetectInfo(info.InfoId, info.Title, info.SubContent, info.CharMsg, info.CharImg, info.SaleId, info.BtnImg);
		}
		return recommandInfo;
	}
	
	/// <summary>
	/// Null ids become empty strings so the Equals checks below compare against empty instead of
	/// throwing. Rows missing the view_type or item_type column are skipped. The first match in
	/// dictionary enumeration order is returned, or null if none.
	/// </summary>
	public csSceSubAttributeInfo getSceSubAttributeInfoWithSceId(string stageId, string type, string sceMasterId){
		
		if(Dic == null){
			return null;
		}
		
		if(stageId == null){
			stageId = string.Empty;
		}
		if(sceMasterId == null){
			sceMasterId = string.Empty;
		}
		
		csSceSubAttributeInfo info = null;
		
		foreach(string key in Dic.Keys) {
			Dictionary<string, string> dic = Dic[key];
			
			if(dic == null || !dic.ContainsKey(kKEY_TYPE) || !dic.ContainsKey(kKEY_ITEM_TYPE)){
				continue;
			}
			
			bool flag = false;
			
			// For the three payment types, which ids the caller gives decides the rule: both given
			// must match exactly, stage only needs a blank row type value, and neither needs both
			// row columns blank.
			if(type.Equals(csSceSubAttributeInfo.PopupType.payment_never.ToString()) || type.Equals(csSceSubAttributeInfo.PopupType.payment_paid.ToString()) || type.Equals(csSceSubAttributeInfo.PopupType.payment_today.ToString())){
				if(!string.IsNullOrEmpty(stageId) && !string.IsNullOrEmpty(sceMasterId)){
					if(dic[kKEY_SCE_STAGE_ID].Equals(stageId) && dic[kKEY_TYPE_VALUE].Equals(sceMasterId) && dic[kKEY_TYPE].Equals(type)){
						flag = true;
					}
				}
				else if(!string.IsNullOrEmpty(stageId)){
					if(dic[kKEY_SCE_STAGE_ID].Equals(stageId) && string.IsNullOrEmpty(dic[kKEY_TYPE_VALUE]) && dic[kKEY_TYPE].Equals(type)){
						flag = true;
					}
				}
				else{
					if(string.IsNullOrEmpty(dic[kKEY_SCE_STAGE_ID]) && string.IsNullOrEmpty(dic[kKEY_TYPE_VALUE]) && dic[kKEY_TYPE].Equals(type)){
						flag = true;
					}
				}
			}
			else{
				// Any other type needs all three columns to equal the arguments, so empty
				// arguments match only rows whose columns are empty.
				if(dic[kKEY_SCE_STAGE_ID].Equals(stageId) && dic[kKEY_TYPE].Equals(type) && dic[kKEY_TYPE_VALUE].Equals(sceMasterId)){
					flag = true;
				}
			}
			
			if(flag){
				// A matching row must hold every listed column; a missing one throws
				// KeyNotFoundException.
				info = new csSceSubAttributeInfo(dic[kKEY_IDX], dic[kKEY_SCE_STAGE_ID], dic[kKEY_TYPE], dic[kKEY_TYPE_VALUE], dic[kKEY_TITLE], dic[kKEY_SUB_CONTENTS], dic[kKEY_CHAR_IMG], dic[kKEY_CHAR_MSG], dic[kKEY_BTN_IMG], dic[kKEY_BTN_MSG], dic[kKEY_ITEM_TYPE], dic[kKEY_SALE_ID]);
				break;
			}
		}
		
		return info;
	}
}
