/*
 * Reads a dual-keyed table of gacha missions and serves a row by mission id, its reward count, and
 * the released missions of a given type as csGachaMissionInfo objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class csGachaMissionParser : csXmlParserBase {
	private const string kFILENAME = "XML/t_gacha_mission";
	public const string kMISSION_ID = "mission_id";
	public const string kSTATUS = "status";
	public const string kKIND = "kind";
	public const string kTITLE = "title";
	public const string kCONTENT = "content";
	public const string kMISSION_TYPE = "mission_type";
	public const string kMISSION_DETAIL = "mission_detail";
	public const string kREWARD_CNT = "reward_cnt";
	public const string kSORT = "sort";
	public const string kSNS_RATE = "sns_rate";
	
	public csGachaMissionParser() {}
	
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
	/// hack=@return<Dictionary<string,string>>検索キーワードに該当する解析情報(.Add("【項目名】", "【値】")で格納される)
	/// @param key<String> 検索キーワード
	/// </summary>
	public Dictionary<string, string> getDic(string key) {
		// A null key throws from ContainsKey; an unknown key returns null.
		if (_dualDic.ContainsKey(key)) {
			return _dualDic[key];
		}
		
		return null;
	}

	/// <summary>
	/// Returns 0 both for an unknown mission and for a row without reward_cnt, so 0 does not tell
	/// these cases apart.
	/// </summary>
	public int getRewardCnt(string missionId) {
		Dictionary<string, string> data = getDic(missionId);
		if (data == null) {
			return 0;
		}

		if (data.ContainsKey(kREWARD_CNT)) {
			return csAssistFunc.ToInt(data[kREWARD_CNT]);
		}

		return 0;
	}

	public csGachaMissionInfo[] getMissionArrayAtMissionType(csGachaMissionInfo.GachaMissionType type) {
		// A missing table or GachaMissionType.None returns null; any other type returns an array,
		// which is empty when nothing matches.
		if (_dualDic == null || type == csGachaMissionInfo.GachaMissionType.None) {
			return null;
		}

		List<csGachaMissionInfo> list = new List<csGachaMissionInfo>();
		// The enum member's name is compared with the mission_type text, so rows must spell the
		// type exactly as the enum member is named.
		string key = type.ToString();
		foreach (string pid in _dualDic.Keys) {
			Dictionary<string, string> dic = _dualDic[pid];
			// Only rows whose status is "R" are kept. Each kept row must have all nine columns
			// read below, or the indexer throws, and results follow dictionary enumeration order
			// without sorting.
			if (dic[kMISSION_TYPE].Equals(key) && dic[kSTATUS] == "R") {
				csGachaMissionInfo info = new csGachaMissionInfo(dic[kMISSION_ID], dic[kSTATUS], dic[kTITLE],
				                                               dic[kCONTENT], dic[kMISSION_TYPE], dic[kMISSION_DETAIL],
					dic[kREWARD_CNT], dic[kSORT], dic[kSNS_RATE]);
				list.Add(info);
			}
		}

		return list.ToArray();
	}

}
