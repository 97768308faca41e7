/*
 * Reads the dual-keyed table of deduction data and exposes its rows through Dic and a keyed
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// hack=推理データ読み取るクラス
/// </summary>
public class csDoubtMasterParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_doubt_master";
	public const string kKEY_IDX = "idx";
	public const string kKEY_DOUBTLOCALID = "doubt_local_id";
	public const string kKEY_DOUBTFACEID = "doubt_face_id";
	public const string kKEY_KITAPT = "kita_pt";
	public const string kKEY_DOUBTHINT = "doubt_hint";
	
	public csDoubtMasterParser() {}
	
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
	
	/// <summary>
	/// A null, empty or unknown key returns null; a found row is returned as the stored dictionary,
	/// not as a copy.
	/// </summary>
	public Dictionary<string, string> getDic(string key) {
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
}
