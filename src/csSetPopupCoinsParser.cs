/*
 * Reads the popup coin button table grouped by popup id, so each popup id maps to the list of its
 * button rows. csSetPopupParser fetches that list through getList and turns each row into a
 * SetPopupCoinInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class csSetPopupCoinsParser : csXmlParserBase {

	public const string kKEY_POPUPID = "popup_id";
	public const string kKEY_COIN_ID = "coin_id";
	public const string kKEY_BUTTON_NAME = "button_name";
	public const string kKEY_BUTTON_TYPE = "button_type";

	/// <summary>
	/// These strings match the BtnType member names that SetPopupCoinInfo parses.
	/// </summary>
	public const string kENUM_TYPE_BIG = "Big";
	public const string kENUM_TYPE_NORMAL = "Normal";

	public class SetPopupCoinInfo {

		public enum BtnType { None, Big, Normal }

		private string _popupId;
		private string _coinId;
		private string _btnName;
		private BtnType _type;

		/// <summary>
		/// The button type is parsed by exact enum name; any other text becomes None.
		/// </summary>
		public SetPopupCoinInfo(string popupId, string coinId, string btnName, string type) {
			_popupId = popupId;
			_coinId = coinId;
			_btnName = btnName;

			try{
				_type = (SetPopupCoinInfo.BtnType)System.Enum.Parse(typeof(SetPopupCoinInfo.BtnType), type);
			}catch(System.ArgumentException) {
				_type = SetPopupCoinInfo.BtnType.None;
			}
		}

		public string PopupId {
			get {
				return _popupId;
			}
		}

		public string CoinId {
			get {
				return _coinId;
			}
		}

		public string BtnName {
			get {
				return _btnName;
			}
		}

		public BtnType Type {
			get {
				return _type;
			}
		}
	}

	#region [Override]
	public Dictionary<string, List<Dictionary<string, string>>> ListDic {
		get {
			return _listDic;
		}
		set {
			
			_listDic = value;
		}
	}
	
	protected override bool isList() {
		return true;
	}
	
	protected override string getXmlFileName() {
		return "XML/t_set_popup_coins";
	}
	
	/// <summary>
	/// Rows are grouped by their popup_id column.
	/// </summary>
	protected override string listKey() {
		return kKEY_POPUPID;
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
	/// Returns null for an empty key, an unloaded table or a popup id with no buttons; a non-null
	/// result is the parser's own list, not a copy.
	/// </summary>
	public List<Dictionary<string, string>> getList(string key) {
		if(string.IsNullOrEmpty(key)){
			return null;
		}
		
		if(_listDic == null){
			Debug.Log("csSetPopupCoinsParser getDic Error (_dic is null)");
			return null;
		}
		
		if(_listDic.ContainsKey(key)){
			return _listDic[key];
		}
		
		return null;
	}
}
