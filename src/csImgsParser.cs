/*
 * Reads a dual-keyed table of character sprite parts and answers per-key queries for offset,
 * shader, quality and mouth frame. Each query checks for an empty key and an unknown key before
 * reading the row, and returns its own default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// hack=スプライト情報クラス
/// </summary>
public class csImgsParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_imgs";
	public const string kKEY_NAME = "name";
	public const string kKEY_UCHARNO = "u_char_no";
	public const string kKEY_REAR = "rear_img";
	public const string kKEY_CENTER = "center_img";
	public const string kKEY_FRONT = "front_img";
	public const string kKEY_ANIFILE = "ani_file";
	public const string kKEY_EYE = "eye";
	public const string kKEY_MOUTH = "mouth";
	public const string kKEY_MOUTH_FRAME = "mouth_frame";
	public const string kKEY_ANIMATION = "animation";
	public const string kKEY_IMG = "img";
	public const string kKEY_DOUBTFAILFACEID = "doubt_fail_face_id";
	public const string kKEY_OFFSETX= "offsetx";
	public const string kKEY_OFFSETY = "offsety";
	public const string kKEY_CNT = "cnt";
	public const string kKEY_SHADER = "shader";
	public const string kKEY_QUALITY = "quality";		// hack = 画質指定

	public csImgsParser() {}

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
	/// hack=指定したキーワードに該当する情報辞書を返す
	/// @return<Dictionary<string,string>> 項目名と対になった情報辞書
	/// </summary>
	public Dictionary<string, string> getDic(string key) {
		// Returns the stored row for a key, or null for a null, empty or unknown key.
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
	/// キー対になるスプライトのオフセットを取る
	/// </summary>
	/// <returns>The offset.</returns>
	/// <param name="key">Key.</param>
	public Vector2 getOffset(string key) {
		// Empty or unknown keys give Vector2.zero. A found row must have both offsetx and offsety,
		// since they are indexed without a check.
		Vector2 ret = Vector2.zero;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			ret.x = csAssistFunc.ToFloat(dic[kKEY_OFFSETX]);
			ret.y = csAssistFunc.ToFloat(dic[kKEY_OFFSETY]);
		}

		return ret;
	}

	/// <summary>
	/// キー対になるスプライトのshader情報
	/// </summary>
	/// <returns>The shader.</returns>
	/// <param name="key">Key.</param>
	public string getShader(string key) {
		// The shader column is read without a presence check; an empty or unknown key gives null.
		string ret = null;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			ret = dic[kKEY_SHADER];
		}
		
		return ret;
	}
	
	/// <summary>
	/// キー対になるスプライトの画質情報
	/// </summary>
	/// <returns>The quality.</returns>
	/// <param name="key">Key.</param>
	public string getQuality(string key) {
		// "32bit" is returned when the key is empty, the key is unknown, or the row lacks a
		// quality column.
		string ret = "32bit";
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			if (dic.ContainsKey(kKEY_QUALITY)) {
				ret = dic[kKEY_QUALITY];
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Returns 0 for an empty or unknown key; otherwise it parses mouth_frame through
	/// csAssistFunc.ToFloat.
	/// </summary>
	public float getMouthFrame(string key) {
		float ret = 0f;
		if (!string.IsNullOrEmpty(key) && _dualDic.ContainsKey(key)) {
			ret = csAssistFunc.ToFloat(_dualDic[key][kKEY_MOUTH_FRAME]);
		}

		return ret;
	}
}
