using UnityEngine;
using System.Collections.Generic;

public class csScenePositionParser : csXmlParserBase {
	
	public const string kKEY_TYPE = "type";
	public const string kKEY_X = "x";
	public const string kKEY_Y = "y";
	public const string kKEY_Z = "z";

	public const string kKEY_REVERSE_H = "reverse_h";


	#region [Override]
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
	
	protected override string getXmlFileName () {
		return "XML/t_scene_position";
	}
	#endregion

	public Dictionary<string, string> getDic(string key) {
		if(string.IsNullOrEmpty(key)){
			return null;
		}
		
		if(_dualDic.ContainsKey(key)){
			return _dualDic[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// Returns false for an unknown key as well as for any type other than D.
	/// </summary>
	public bool IsRelativePosition(string key) {
		Dictionary<string, string> dic = getDic(key);
		
		if(dic != null && _dualDic[key][kKEY_TYPE] == "D") {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Builds the vector from the x, y and z columns; an unknown key gives Vector3.zero,
	/// indistinguishable from a row stored at the origin.
	/// </summary>
	public Vector3 getPosition(string key) {
		Dictionary<string, string> dic = getDic(key);
		if(dic != null) {
			float x = csAssistFunc.ToFloat(dic[kKEY_X]);
			float y = csAssistFunc.ToFloat(dic[kKEY_Y]);
			float z = csAssistFunc.ToFloat(dic[kKEY_Z]);
			
			return new Vector3(x, y, z);
		}
		
		return Vector3.zero;
	}
	
	public bool getReverseH(string key) {
		Dictionary<string, string> dic = getDic(key);
		// True only when the row exists and its reverse_h column converts to 1.
		return dic != null && (csAssistFunc.ToInt(dic[kKEY_REVERSE_H]) == 1);
	}
	
	/// <summary>
	/// The returned map is new, but its values are the parser's own row dictionaries, so editing
	/// them changes the table.
	/// </summary>
	public Dictionary<string, Dictionary<string, string>> getMessagePositionDicList() {
		Dictionary<string, Dictionary<string, string>> messageDic = new Dictionary<string, Dictionary<string, string>>();
		
		foreach(string key in _dualDic.Keys) {
			if(_dualDic[key][kKEY_TYPE] == "M") {
				messageDic.Add(key, _dualDic[key]);
			}
		}
		
		return messageDic;
	}
	
	public Dictionary<string, Dictionary<string, string>> getObjPositionDicList() {
		Dictionary<string, Dictionary<string, string>> objDic = new Dictionary<string, Dictionary<string, string>>();
		
		foreach(string key in _dualDic.Keys) {
			if(_dualDic[key][kKEY_TYPE] == "I") {
				objDic.Add(key, _dualDic[key]);
			}
		}
		
		return objDic;
	}

	/// <summary>
	/// Returns a zero-based face image index, or -1 for an unknown key or an unlisted type.
	/// </summary>
	public int getTargetFaceImgNum(string key)
	{
		int type = -1;

		Dictionary<string, string> dic = getDic(key);
		if(dic != null) {
			string positionType = dic[kKEY_TYPE];

			if (positionType.Equals("F"))
			{
				// For F rows the number is read from the key after its first five characters, so a
				// six-character key ending in 3 gives 3 - 1 = 2; a key shorter than five
				// characters makes Substring throw.
				string num = key.Substring(5);
				type = csAssistFunc.ToInt(num) - 1;
			}
			else
			{
				// Other rows name the slot in the type column, img1_f through img7_f giving 0
				// through 6.
				switch (positionType)
				{
				case "img1_f":	type = 0; break;
				case "img2_f":	type = 1; break;
				case "img3_f":	type = 2; break;
				case "img4_f":	type = 3; break;
				case "img5_f":	type = 4; break;
				case "img6_f":  type = 5; break;
				case "img7_f":  type = 6; break;
				}
			}
		}
		
		return type;
	}
}
