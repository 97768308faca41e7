/*
 * Reads a dual-keyed table of failure lines and poses per character. It offers a random pick of
 * one row for a character and a random pick of one line from a row's colon-separated dialogue.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDoubtFailParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_doubt_fail_master";
	public const string kKEY_CHAR_NO = "char_no";
	public const string kKEY_DIALOGUE = "fail_dialogue";
	public const string kKEY_IMG = "doubt_fail_pose_id";
	private bool isFileNotFound;

	public csDoubtFailParser() {}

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

	public bool IsFileNotFound {
		get {
			return isFileNotFound;
		}
	}

	/// <summary>
	/// A null, empty or unknown key returns null; getCharImg and getRandomMessage rely on this and
	/// also return null.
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
	
	/// <summary>
	/// Gathers every row whose char_no equals uCharNo and returns one at random. Random.Range(int,
	/// int) excludes its upper bound, so three matches give an index from 0 to 2. No match returns
	/// null.
	/// </summary>
	public Dictionary<string, string> getRandomCharDic(string uCharNo) {
		if (string.IsNullOrEmpty(uCharNo)) {
			return null;
		}
		
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (string key in _dualDic.Keys) {
			string charNo = _dualDic[key][kKEY_CHAR_NO];
			if (charNo.Equals(uCharNo)) {
				list.Add(_dualDic[key]);
			}
		}
		
		if (0 < list.Count) {
			return list[Random.Range(0, list.Count)];
		}
		else {
			return null;
		}
	}
	
	public string getCharImg(string key) {
		Dictionary<string, string> dic = getDic(key);
		if (dic != null && dic.ContainsKey(kKEY_IMG)) {
			return dic[kKEY_IMG];
		}
		
		return null;
	}
	
	public string getRandomMessage(string key) {
		Dictionary<string, string> ret = getDic(key);
		if (ret != null && ret.ContainsKey(kKEY_DIALOGUE)) {
			string dialogue = ret[kKEY_DIALOGUE];
			// fail_dialogue holds alternatives separated by ':'. For example, "a:b" yields two
			// choices, and text without a colon yields itself.
			string[] dialogues = dialogue.Split(':');
			return dialogues[Random.Range(0, dialogues.Length)];
		}
		
		return null;
	}
}
