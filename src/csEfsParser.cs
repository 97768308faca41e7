/*
 * Reads a dual-keyed sprite table and answers per-key queries for size, character number, shader,
 * quality and a compact sprite descriptor string. Each getter checks for an empty key and an
 * unknown key and then returns its own default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// hack=スプライト情報クラス
/// </summary>
public class csEfsParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_efs";
	public const string kKEY_NAME = "name";
	public const string kKEY_ANIFILE = "ani_file";
	public const string kKEY_ANIMATION = "animation";
	public const string kKEY_IMG = "img";
	public const string kKEY_WIDTH = "width";
	public const string kKEY_HEIGHT = "height";
	public const string kKEY_CNT = "cnt";
	public const string kKEY_U_CHAR_NO = "u_char_no";
	public const string kKEY_SHADER = "shader";			// hack = シェーダー情報記述可能にした
	public const string kKEY_QUALITY = "quality";
	
	public csEfsParser() {}
	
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
		if (string.IsNullOrEmpty(key)) {
			return null;
		}
		
		// Only this lookup guards against a missing table; the other getters index _dualDic
		// directly.
		if (_dualDic == null) {
			Debug.Log("csEfsParser getDic Error (_dic is null)");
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
	/// キー対になるスプライトの大きさを取る
	/// </summary>
	/// <returns>The size.</returns>
	/// <param name="key">Key.</param>
	public Vector2 getSize(string key) {
		// Unknown or empty keys give Vector2.zero, so a zero size can also mean the key was not
		// found.
		Vector2 ret = Vector2.zero;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			ret.x = csAssistFunc.ToFloat(dic[kKEY_WIDTH]);
			ret.y = csAssistFunc.ToFloat(dic[kKEY_HEIGHT]);
		}
		
		return ret;
	}
	
	/// <summary>
	/// キー対になるスプライトのキャラナンバーを取る
	/// </summary>
	/// <returns>The user char no.</returns>
	/// <param name="key">Key.</param>
	public int getUCharNo(string key) {
		// -1 is the value returned for an empty or unknown key.
		int ret = -1;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			ret = csAssistFunc.ToInt(dic[kKEY_U_CHAR_NO]);
		}
		
		return ret;
	}
	
	// hack = シェーダー情報使用可能にした
	/// <summary>
	/// キー対になるスプライトのshader情報
	/// </summary>
	/// <returns>The shader.</returns>
	/// <param name="key">Key.</param>
	/// hack=Downgrade=csEfsParser.getShader(this.Key): >string マテリアルシェーダー情報返却
	public string getShader(string key) {
		string ret = null;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		if (_dualDic.ContainsKey(key)) {
			Dictionary<string, string> dic = _dualDic[key];
			// Unlike getQuality, this throws if the row has no shader column; an empty or unknown
			// key gives null.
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
		// "32bit" is returned when the key is empty, the key is unknown, or the row has no quality
		// column.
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
	/// Receives width and height parsed as ints and the raw u_char_no string.
	/// </summary>
	public delegate void EfsDelegate(int width, int height, string uCharNo);
	/// <summary>
	/// ev is required: without it the row is not even looked up, and null is returned. ev is
	/// invoked before the descriptor is built, and an unknown key also returns null without calling
	/// ev.
	/// </summary>
	public string getSpriteInfo(string key, string imgPos, EfsDelegate ev) {
		if (ev != null) {
			Dictionary<string, string> ret = getDic(key);
			if (ret != null) {
				ev(csAssistFunc.ToInt(ret[kKEY_WIDTH]), csAssistFunc.ToInt(ret[kKEY_HEIGHT]), ret[kKEY_U_CHAR_NO]);
				
				string aniFile = ret[kKEY_ANIFILE];
				string anima = ret[kKEY_ANIMATION];
				string cnt = ret[kKEY_CNT];
				
				string imgFile = ret[kKEY_IMG];
				
				// Animated rows need both ani_file and animation. For example, "x", "y", imgPos
				// "p" and cnt "4" give "A:x:y:p:4", while any other row gives "I:" + img + ":" +
				// imgPos.
				if (!string.IsNullOrEmpty(aniFile) && !string.IsNullOrEmpty(anima)) {
					return "A:" + aniFile + ":" + anima + ":" + imgPos + ":" + cnt.ToString();
				}
				else {
					return "I:" + imgFile + ":" + imgPos;
				}
			}
		}
		
		return null;
	}
}
