/*
 * Resolves shaders by a table key, going through the row's file_name column and falling back to
 * other names when that fails.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShaderParser : csXmlParserBase {
	
	public const string kKEY_NAME = "name";
	public const string kKEY_FILENAME = "file_name";
	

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
		return "XML/t_shaders";
	}
	#endregion
	
	public Dictionary<string, string> getDic(string key) {
		if(string.IsNullOrEmpty(key)){
			return null;
		}
		
		if(_dualDic == null){
			Debug.Log("csEfsParser getDic Error (_dic is null)");
			return null;
		}
		
		if(_dualDic.ContainsKey(key)){
			return _dualDic[key];
		}
		
		return null;
	}

	/// <summary>
	/// Tries the file_name from the key's row, then the key itself as a shader name, then
	/// Unlit/Transparent Colored; an empty key goes straight to that default.
	/// </summary>
	public Shader getShader(string key)
	{
		Shader shader = null;

		if (string.IsNullOrEmpty(key) == false)
		{
			Dictionary<string, string> dic = getDic(key);
			if (dic != null)
			{
				shader = Shader.Find(dic[kKEY_FILENAME]);
			}
			
			if (shader == null)
			{
				shader = Shader.Find(key);
			}
		}

		return shader != null ? shader : Shader.Find("Unlit/Transparent Colored");
	}
}
