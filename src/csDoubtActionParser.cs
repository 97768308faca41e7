/*
 * Reads a dual-keyed table of positioned image actions and turns the rows for a scene stage into
 * csDoubtPartActionInfo objects, with coordinates and delay parsed through csAssistFunc.
 */
using UnityEngine;
using System.Collections.Generic;

public class csDoubtActionParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_doubt_action";
	public const string kKEY_DOUBT_ACTION_ID = "doubt_action_id";
	public const string kKEY_SCE_STAGE_ID = "sce_stage_id";
	public const string kKEY_IMAGE = "image";
	public const string kKEY_X_POS = "x_pos";
	public const string kKEY_Y_POS = "y_pos";
	public const string kKEY_DELAY = "delay";

	public csDoubtActionParser() {}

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
	/// Returns null for a null, empty or unknown key, so callers must check before indexing.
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
	/// Returns null, not an empty list, when no row matches: the list is created only on the first
	/// match. A null stageId never matches, because string.Equals(null) is false.
	/// </summary>
	public List<csDoubtPartActionInfo> GetDoubtActionList(string stageId) {
		List<csDoubtPartActionInfo> list = null;
		foreach (string key in _dualDic.Keys) {
			Dictionary<string, string> dic = getDic(key);
			if (dic[kKEY_SCE_STAGE_ID].Equals(stageId)) {
				if (list == null) {
					list = new List<csDoubtPartActionInfo>();
				}

				string actionId = dic[kKEY_DOUBT_ACTION_ID];
				string sceStageId = dic[kKEY_SCE_STAGE_ID];
				string image = dic[kKEY_IMAGE];
				// Positions are parsed as ints and delay as a float from the row strings, then
				// passed in constructor order: action id, stage id, image, x, y, delay.
				int x_pos = csAssistFunc.ToInt(dic[kKEY_X_POS]);
				int y_pos = csAssistFunc.ToInt(dic[kKEY_Y_POS]);
				float delay = csAssistFunc.ToFloat(dic[kKEY_DELAY]);
				csDoubtPartActionInfo addInfo = new csDoubtPartActionInfo(actionId, sceStageId, image, x_pos, y_pos, delay);
				list.Add(addInfo);
			}
		}

		return list;
	}
}
