/*
 * Reads a dual-keyed table and finds one row either by its row key or by a matching detect_id and
 * char_no pair.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// パズル推理用パーサクラス
/// </summary>
public class csDetectParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_detect";
	public const string kKEY_DETECT_ID = "detect_id";
	public const string kKEY_CHAR_NO = "char_no";
	public const string kKEY_TITLE = "title";
	public const string kKEY_CONTENT = "content";

	public csDetectParser() {}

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
	
	protected override string getXmlFileName() {
		return kFILENAME;
	}
	
	public Dictionary<string, string> getDic(string key) {
		// A null or empty key returns null, not an exception; a key that isn't found also returns
		// null.
		if (string.IsNullOrEmpty(key)) {
			return null;
		}
		
		if (_dualDic.ContainsKey(key)) {
			return _dualDic[key];
		}
		else {
			return null;
		}
	}
	
	/// <summary>
	/// Linear scan over all rows that returns the first row matching both values, in dictionary
	/// enumeration order. A row missing either column throws.
	/// </summary>
	public Dictionary<string, string> getDic(string detectId, string charNo) {
		if (string.IsNullOrEmpty(detectId) || string.IsNullOrEmpty(charNo)) {
			return null;
		}
		
		Dictionary<string, string> ret = null;
		foreach (string key in _dualDic.Keys) {
			Dictionary<string, string> dic = _dualDic[key];
			if (dic[kKEY_DETECT_ID].Equals(detectId) && dic[kKEY_CHAR_NO].Equals(charNo)) {
				ret = dic;
				break;
			}
		}
		
		return ret;
	}
}
