/*
 * Reads a flat key-to-filename table of portrait expressions and keeps a cached array of its keys
 * alongside it. The load hook assigns through Dic so that the cache and the table change together.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// hack=B-95=立ち絵表情を管理するクラス
/// </summary>
public class csEmotionParse : csXmlParserBase {
	private const string kFILENAME = "XML/t_emotion";

	public const string kKEY_ORG = "org";
	public const string kKEY_DISP = "filename";

	/// <summary>
	/// Snapshot of the table's keys, rebuilt on each Dic assignment and empty when no table is set.
	/// </summary>
	private string[] keys = new string[0];

	public csEmotionParse() {}

	public Dictionary<string, string> Dic {
		get {
			return _singleDic;
		}
		set {
			_singleDic = value;
			// A null table resets keys to an empty array, so getEmotionKeys never returns null.
			if (_singleDic != null) {
				List<string> ary = new List<string>();
				foreach (string key in _singleDic.Keys) {
					ary.Add(key);
				}
				keys = ary.ToArray();
			}
			else {
				string[] wk = new string[0];
				keys = wk;
			}
		}
	}

	protected override bool isDual() {
		return false;
	}
	
	protected override string getXmlFileName() {
		return kFILENAME;
	}

	/// <summary>
	/// Replaces the base handling and routes the loaded table through the Dic setter so that keys
	/// is refreshed.
	/// </summary>
	protected override void evFinishedLoad (Dictionary<string, string> dic) {
		Dic = dic;
	}

	/// <summary>
	/// Returns the cached array itself; a caller that changes it changes what later callers see.
	/// </summary>
	public string[] getEmotionKeys() {
		return keys;
	}

	public string getEmotionStr(string str) {
		if (string.IsNullOrEmpty(str)) {
			return null;
		}
		
		// A null, empty or unknown name returns null; this lookup throws if no table has been set.
		if (_singleDic.ContainsKey(str)) {
			return _singleDic[str];
		}
		else {
			return null;
		}
	}
}
