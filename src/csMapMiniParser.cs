/*
 * Loads the XML/t_map_minichara table and regroups its rows into runs of RowData that share a
 * type, so that a random run can be picked, optionally restricted to a season. The grouping in
 * _dataList is rebuilt whenever the table is assigned through Dic or finishes loading.
 * getRandomRowList only reads that cached grouping.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csMapMiniParser : csXmlParserBase
{
	public const string kKEY_IDX = "idx";
	public const string kKEY_TYPE = "type";
	public const string kKEY_SEASON = "season_id";
	public const string kKEY_CHAR_IMG_01 = "char_img_01";
	public const string kKEY_CHAR_IMG_02 = "char_img_02";
	public const string kKEY_MESSAGE = "message";
	public const string kKEY_FONTSIZE = "font_size";
	public const string kKEY_POPUPID = "popup_id";

	/// <summary>
	/// Each inner list is one run of consecutive rows with the same type column, in table
	/// enumeration order.
	/// </summary>
	private List<List<RowData>> _dataList = new List<List<RowData>>();

	/// <summary>
	/// Read-only view of one row; the font size and message are normalized when read, not in the
	/// constructor.
	/// </summary>
	public class RowData
	{
		private string _seasonId;
		private string _charImg01;
		private string _charImg02;
		private string _message;
		private string _popupId;
		private int _fontSize = 30;
	
		public RowData(string seasonId,
		               string img01, string img02,
		               string message, int fontSize, string popupId)
		{
			this._seasonId = seasonId;
			this._charImg01 = img01;
			this._charImg02 = img02;
			this._message = message;
			this._fontSize = fontSize;
			this._popupId = popupId;
		}

		public string SeasonId {
			get {
				return this._seasonId;
			}
		}

		public string CharImg01 {
			get {
				return this._charImg01;
			}
		}

		public string CharImg02 {
			get {
				return this._charImg02;
			}
		}

		public string Message {
			get {
				return this._message.Replace("@n", "\n");
			}
		}

		/// <summary>
		/// A stored size of zero or below reads back as 30.
		/// </summary>
		public int FontSize {
			get {
				return (this._fontSize > 0) ? _fontSize : 30;
			}
		}

		public string PopupId {
			get {
				return this._popupId;
			}
		}

		/// <summary>
		/// IsSolo means only the first image is set and IsTwin means both are; a row with no first
		/// image is neither.
		/// </summary>
		public bool IsSolo {
			get {
				return (!string.IsNullOrEmpty(this._charImg01) && string.IsNullOrEmpty(this._charImg02));
			}
		}

		public bool IsTwin {
			get {
				return (!string.IsNullOrEmpty(this._charImg01) && !string.IsNullOrEmpty(this._charImg02));
			}
		}
	}

	/// <summary>
	/// Unlike the other parsers, assigning the table here also rebuilds the grouped runs.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> Dic{
		get { return _dualDic; }
		set {
			_dualDic = value;
			refreshRowList();
		}
	}
	
	protected override bool isDual()
	{
		return true;
	}
	
	protected override string getXmlFileName ()
	{
		return "XML/t_map_minichara";
	}
	
	public Dictionary<string, string> getDic(string key)
	{
		// return dic
		if(string.IsNullOrEmpty(key))
		{
			return null;
		}

		if(_dualDic.ContainsKey(key))
		{
			return _dualDic[key];
		}else{
			return null;
		}
	}

	/// <summary>
	/// Returns null when no runs exist. With a season id, it picks uniformly among runs whose first
	/// row has that season; if none match or the id is empty, it falls back to any run.
	/// Random.Range with int bounds excludes the upper bound, so the index stays within the list.
	/// </summary>
	public List<RowData> getRandomRowList(string seasonId)
	{
		if (_dataList.Count == 0) {
			return null;
		}
		
		List <List<RowData>> wk = new List<List<RowData>>();
		if (!string.IsNullOrEmpty (seasonId)) {
			foreach(List<RowData> item in _dataList)
			{
				if((item.Count > 0) && item[0].SeasonId.Equals(seasonId))
				{
					wk.Add(item);
				}
			}
		}

		int index = 0;
		if (wk.Count > 0) {
			index = UnityEngine.Random.Range(0, wk.Count);
			return wk[index];
			
		}else{
			index = UnityEngine.Random.Range(0, _dataList.Count);
			return _dataList[index];
		}
	}

	/// <summary>
	/// Only adjacent rows merge: types a, a, b, a give three runs, [a, a], [b] and [a]. A run is
	/// closed when the type changes, and the last open run is added after the loop.
	/// </summary>
	private void refreshRowList()
	{
		_dataList.Clear ();
		
		string type = string.Empty;
		List<RowData> wkRow = null;
		
		foreach(string key in Dic.Keys)
		{
			Dictionary<string, string> dic = Dic [key];

			if(type.Equals(dic[kKEY_TYPE]))
			{
				wkRow.Add (new RowData(dic[kKEY_SEASON],
				                       dic[kKEY_CHAR_IMG_01],
				                       dic[kKEY_CHAR_IMG_02],
				                       dic[kKEY_MESSAGE],
				                       csAssistFunc.ToInt(dic[kKEY_FONTSIZE]),
				                       dic[kKEY_POPUPID]));
				
			}else{
				if(wkRow == null)
				{
					wkRow = new List<RowData>();
					wkRow.Add(new RowData(dic[kKEY_SEASON],
					                      dic[kKEY_CHAR_IMG_01],
					                      dic[kKEY_CHAR_IMG_02],
					                      dic[kKEY_MESSAGE],
					                      csAssistFunc.ToInt(dic[kKEY_FONTSIZE]),
					                      dic[kKEY_POPUPID]));
				}else{
					_dataList.Add(wkRow);
					wkRow = new List<RowData>();
					
					wkRow.Add (new RowData(dic[kKEY_SEASON],
					                       dic[kKEY_CHAR_IMG_01],
					                       dic[kKEY_CHAR_IMG_02],
					                       dic[kKEY_MESSAGE],
					                       csAssistFunc.ToInt(dic[kKEY_FONTSIZE]),
					                       dic[kKEY_POPUPID]));
					
				}
				type = dic[kKEY_TYPE];
			}
		}
		
		if(wkRow != null)
		{
			_dataList.Add(wkRow);
		}
	}

	/// <summary>
	/// Runs the base handling first, then rebuilds the runs from Dic so the cache matches the newly
	/// loaded table.
	/// </summary>
	protected override void evFinishedLoadDual (Dictionary<string, Dictionary<string, string>> dic)
	{
		base.evFinishedLoadDual (dic);
		refreshRowList ();
	}

}
