/*
 * Reads a dual-keyed table of x and y offsets per expression key and returns them as a Vector2.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// hack=立ち絵表示の表情組み合わせの解析クラス
/// </summary>
public class csEyeOffsetParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_eye_offset";
	public const string kKEY_X = "x";
	public const string kKEY_Y = "y";

	public csEyeOffsetParser() {}
	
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
	/// True only for a non-empty key present in the table.
	/// </summary>
	public bool isHaveKey(string key) {
		if (string.IsNullOrEmpty(key)) {
			return false;
		}
		
		if (_dualDic.ContainsKey(key)) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Returns the stored row for a key, or null for a null, empty or unknown key.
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
	/// hack=オフセット値の返却
	/// @return Vector2 表情アイコン座標
	/// @param key (string):t_imgs.xmlで管理している表情
	/// </summary>
	public Vector2 getOffset(string key) {
		Dictionary<string, string> dic = getDic(key);
		if (dic != null) {
			float wX = 0;
			float wY = 0;
			// Parsing uses the invariant culture, so "1.5" reads as 1.5 whatever the device
			// locale. A value that fails to parse leaves that axis at 0, while an unknown key
			// gives Vector2.zero.
			float.TryParse(dic[kKEY_X], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out wX);
			float.TryParse(dic[kKEY_Y], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out wY);
			return new Vector2(wX, wY);
		}
		
		return Vector2.zero;
	}
}
