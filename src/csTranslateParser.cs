/*
 * Loads XML/t_translate as a two-level table, with one row of named fields per key, and builds
 * csStoryTranslateInfo animation settings from it. The constants name the row fields. GetTranslate
 * strips an optional parenthesised suffix from the key, looks up the row, and then applies the
 * values that csAssistFunc.GetSubValues extracts from the full key.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTranslateParser:csXmlParserBase
{
	public const string kIDX 					= "idx";
	public const string kKEY 					= "key";
	public const string kDURATION 				= "duration";
	public const string kDELAY					= "delay";
	public const string kEASE_TYPE 				= "ease_type";
	public const string kLOOP_TYPE				= "loop_type";
	public const string kTO_POS_X				= "to_pos_x";
	public const string kTO_POS_Y				= "to_pos_y";
	public const string kTO_POS_Z				= "to_pos_z";
	public const string kFROM_POS_X				= "from_pos_x";
	public const string kFROM_POS_Y				= "from_pos_y";
	public const string kFROM_POS_Z				= "from_pos_z";
	public const string kTO_ROTATE_Z 			= "to_rotate_z";
	public const string kFROM_ROTATE_Z 			= "from_rotate_z";
	public const string kTO_SCALE_X 			= "to_scale_x";
	public const string kTO_SCALE_Y 			= "to_scale_y";
	public const string kFROM_SCALE_X 			= "from_scale_x";
	public const string kFROM_SCALE_y 			= "from_scale_y";
	public const string kTO_ALPHA				= "to_alpha";
	public const string kFROM_ALPHA				= "from_alpha";
	
	public Dictionary<string, Dictionary<string, string>> Dic
	{
        get { return _dualDic; }
        set{_dualDic = value;}
    }
	
	protected override bool isDual ()
	{
		return true;	
	}

	protected override string getXmlFileName()
	{
		return "XML/t_translate";
	}

	/// <summary>
	/// Returns the raw row for an exact key, or null when the key is absent. Unlike GetTranslate,
	/// it does not strip a "(" suffix first.
	/// </summary>
	public Dictionary<string, string> getDic(string key)
	{
		
		if (_dualDic.ContainsKey (key) == true) {
			return _dualDic[key];
		}
		
		return null;
	}
	public csStoryTranslateInfo GetTranslate(string key)
	{
		csStoryTranslateInfo ret = null;
		
		if(string.IsNullOrEmpty(key)){
			return ret;	
		}
		
		// Sub-values are read from the untrimmed key before the split below discards everything
		// from the first "(". For example, "move(...)" is looked up as "move".
		Dictionary<string,string> subValues = csAssistFunc.GetSubValues(key);
		
		string[] splt = key.Split(new char[]{'('});
		key = splt[0];
		
		if (_dualDic.ContainsKey (key) == true) {
			ret = new csStoryTranslateInfo();
			ret.AnimationKey = key;
			ret.Init(_dualDic[key]);
		}
		
		// The sub-values are applied after Init has read the row, and only when the base key was
		// found; an unknown key returns null whatever its suffix.
		if(ret != null && subValues != null){
			ret.SetDictionary(subValues);
		}
		return ret;
	}
}
