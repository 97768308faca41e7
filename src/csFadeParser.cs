/*
 * Reads a dual-keyed table of fade settings and builds a csStoryFadePhaseController.csFadeInfo for
 * a key. The key may carry sub-values in parentheses, which are layered onto the table row after
 * the fade is initialized.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// フェード情報のパーサクラス
/// </summary>
public class csFadeParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_fade";
	public const string kIDX = "idx";
	public const string kKEY = "key";
	public const string kDURATION = "duration";
	public const string kDELAY = "delay";
	public const string kFADETYPE = "fade_type";
	public const string kEASE_TYPE = "ease_type";
	public const string kOFFSET_X = "offset_x";
	public const string kOFFSET_Y = "offset_y";
	public const string kROTATE_Z = "rotate_z";
	public const string kR = "r";
	public const string kG = "g";
	public const string kB = "b";
	public const string kREVERSE_H = "reverse_h";
	public const string kREVERSE_V = "reverse_v";
	public const string kUSE_ALPHA = "use_alpha";
	public const string kSPLIT_H = "split_h";
	public const string kSPLIT_V = "split_v";
	public const string kDISPERSION = "dispersion";
	public const string kWAVES = "waves";

	public const string kFILL_DIRECTION = "fill_direction";
	public const string kINVERT_FILL = "invert_fill";


	public csFadeParser() {}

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
	/// hack=指定のIDの情報辞書を返す
	/// @return <Dictionary<string, string>> 項目名と対になった情報
	/// @param key:StringキーワードになるID
	/// </summary>
	public Dictionary<string, string> getDic(string key) {
		// No null check here: ContainsKey throws ArgumentNullException for a null key.
		if (_dualDic.ContainsKey(key)) {
			return _dualDic[key];
		}
		
		return null;
	}

	/// <summary>
	/// hack=フェード情報を取得する
	/// 1.キーにサブ値が含まれているか確認する
	/// 2.フェードIDだけ取得し、フェードタイプにより．フェード初期化を行う、@see csStoryFadePhaseController.csFadeInfo.InitWithDictionary(Dictionary<string, string>)
	/// 3.読み込んだフェード情報にサブ値を付属させる
	/// 4.フェード情報を返す
	/// </summary>
	public csStoryFadePhaseController.csFadeInfo GetFadeInfo(string key) {
		csStoryFadePhaseController.csFadeInfo ret = null;
		if (string.IsNullOrEmpty(key)) {
			return ret;
		}
		
		// Sub-values are read from the full key before it is cut down to the fade id.
		Dictionary<string, string> sub = csAssistFunc.GetSubValues(key);	// hack = キーにサブパラメーターが含まれているか
		
		// Everything before the first '(' is the fade id; for example, "fade01(...)" looks up
		// "fade01".
		string[] fadeIds = key.Split('(');
		key = fadeIds[0];

		// An unknown fade id returns null even when sub-values are present, since they are applied
		// only to an existing info.
		if (_dualDic.ContainsKey(key)) {
			ret = new csStoryFadePhaseController.csFadeInfo();
			ret.InitWithDictionary(_dualDic[key]);
		}
		
		// サブ値のセット
		if (ret != null && sub != null) {
			// Applied after InitWithDictionary, so this runs on a fade already set up from the
			// table row.
			ret.SetDictionary(sub);
		}
		
		return ret;
	}
}
