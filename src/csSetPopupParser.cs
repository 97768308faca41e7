/*
 * Reads the set-popup table and builds popup descriptions for scenes, route selections and map
 * seasons. Each public lookup finds a row, by key or by scanning for a type and id, and hands it
 * to convertDicToInfo. That method drops rows whose status is not R and attaches the button rows
 * held by the popup coin parser for the same popup id. If the coin table is not loaded, getList
 * returns null and the popup gets no buttons.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSetPopupParser : csXmlParserBase {

	public const string kKEY_POPUP_ID = "popup_id";
	public const string kKEY_SCE_ID = "sce_master_id";
	public const string kKEY_STATUS = "status";
	public const string kKEY_TYPE = "type";
	public const string kKEY_TITLE = "title";
	public const string kKEY_DETAIL = "detail";
	public const string kKEY_IMG_PATH = "img_path";

	public class csSetPopupInfo {
		public enum PopupType { None, Scene, Route, Map }

		private string _popupId;
		private string _sceMasterId;
		private bool _isStatus;
		private PopupType _type;
		private string _title;
		private string _detail;
		private string _imgPath;
		private List<csSetPopupCoinsParser.SetPopupCoinInfo> _btnList = new List<csSetPopupCoinsParser.SetPopupCoinInfo>();

		public csSetPopupInfo(string popupId, string sceMasterId, string status, string type, string title, string detail, string imgpath, List<Dictionary<string, string>> btnList)
		{

			_popupId = popupId;
			_sceMasterId = sceMasterId;
			// Only R counts as set, and a null status would throw. Through convertDicToInfo this
			// is always true, since rows with other statuses are dropped first.
			_isStatus = status.Equals("R");
			
			try{
				_type = (csSetPopupInfo.PopupType)System.Enum.Parse(typeof(csSetPopupInfo.PopupType), type);
			}catch(System.ArgumentException) {
				_type = csSetPopupInfo.PopupType.None;
			}
			
			// Title and detail turn the two-character @n into line breaks.
			_title = title.Replace("@n", "\n");
			_detail = detail.Replace("@n", "\n");
			
			_imgPath = imgpath;

			// A popup with no coin rows keeps an empty button list rather than null.
			if (btnList != null)
			{
				foreach (Dictionary<string, string> dic in btnList)
				{
					// Each coin row is read with the coin parser's column names; popup_id is the
					// same column name in both tables.
					csSetPopupCoinsParser.SetPopupCoinInfo info = new csSetPopupCoinsParser.SetPopupCoinInfo(dic[kKEY_POPUP_ID], dic[csSetPopupCoinsParser.kKEY_COIN_ID], dic[csSetPopupCoinsParser.kKEY_BUTTON_NAME], dic[csSetPopupCoinsParser.kKEY_BUTTON_TYPE]);
					_btnList.Add(info);
				}
			}
		}
		
		public string PopupId {
			get {
				return _popupId;
			}
		}
		
		public string SceMasterId {
			get {
				return _sceMasterId;
			}
		}
		
		public bool IsStatus {
			get {
				return _isStatus;
			}
		}

		public PopupType Type {
			get {
				return _type;
			}
		}

		public string Title {
			get {
				return _title;
			}
		}
		
		public string Detail {
			get {
				return _detail;
			}
		}

		public string ImgPath {
			get {
				return _imgPath;
			}
		}

		public List<csSetPopupCoinsParser.SetPopupCoinInfo> BtnList {
			get {
				return _btnList;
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
		return "XML/t_set_popup";
	}
	#endregion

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
    /// Returns null for a missing row, a row with no status column, or a status other than R.
    /// </summary>
    private csSetPopupInfo convertDicToInfo(Dictionary<string, string> dic)
    {
        if (dic == null)
        {
			return null;
		}

		if(!dic.ContainsKey(kKEY_STATUS)){
			return null;
		}
		
		if(!dic[kKEY_STATUS].Equals("R")){
			return null;
		}
		
		csSetPopupInfo info = new csSetPopupInfo(dic[kKEY_POPUP_ID], dic[kKEY_SCE_ID], dic[kKEY_STATUS], dic[kKEY_TYPE], dic[kKEY_TITLE], dic[kKEY_DETAIL], dic[kKEY_IMG_PATH], C.GM().StrMgr.SetPopupCoins.getList(dic[kKEY_POPUP_ID]));
		
		return info;
	}

	public csSetPopupInfo getSetPopupInfo(string key) {
		
		Dictionary<string, string> dic = getDic(key);
		
        return convertDicToInfo(dic);
	}

	/// <summary>
	/// Scans every row and returns the first whose type column equals the enum name and whose
	/// sce_master_id equals sceid. Returns null for an empty id or when nothing matches. Rows
	/// lacking sce_master_id or with a status other than R are skipped.
	/// </summary>
	private csSetPopupInfo getInfoWithoutType(string sceid, csSetPopupInfo.PopupType type) {
		if(string.IsNullOrEmpty(sceid) || Dic == null){
			return null;
		}
		
		csSetPopupInfo spInfo = null;
		
		foreach(string key in Dic.Keys) {
			Dictionary<string, string> dic = Dic[key];
			
			if(dic == null || !dic.ContainsKey(kKEY_SCE_ID) || !(dic[kKEY_STATUS].Equals("R"))){
				continue;
			}

			if(dic.ContainsKey(kKEY_TYPE) && (dic[kKEY_TYPE].Equals(type.ToString()))){
				if(dic[kKEY_SCE_ID].Equals(sceid)) {
					spInfo = convertDicToInfo(dic);
					break;
				}
			}
		}
		
		return spInfo;
	}

	/// <summary>
	/// The three wrappers differ only in the popup type they search for; the id is always compared
	/// with the sce_master_id column.
	/// </summary>
	public csSetPopupInfo getSetPopupInfoWithSceneId(string sceneId){
		return getInfoWithoutType(sceneId, csSetPopupInfo.PopupType.Scene);
	}
	
	public csSetPopupInfo getSetPopupInfoWithRouteSelectId(string spotId){
		return getInfoWithoutType(spotId, csSetPopupInfo.PopupType.Route);
	}
	
	public csSetPopupInfo getSetPopupInfoWithMapSeasonId(string SceSeasonId) {
		return getInfoWithoutType(SceSeasonId, csSetPopupInfo.PopupType.Map);
	}
}
