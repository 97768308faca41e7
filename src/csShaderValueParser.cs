/*
 * Stores per-material shader settings and applies them to a Material. Awake reads the table both
 * as single rows and grouped by the name column. setMaterialValues walks the group for one name,
 * setting each float or texture property the material has.
 */
using UnityEngine;
using System.Collections.Generic;

public class csShaderValueParser : csXmlParserBase
{	
	public const string kKEY_NAME = "name";
	public const string kKEY_TYPE = "type";
	public const string kKEY_PROPERTY = "property";
	public const string kKEY_VALUE = "value";


	#region [Override]
	public Dictionary<string, List<Dictionary<string, string>>> ListDic
	{
		get {return _listDic;}
		set {_listDic = value;}
	}
	
	public MultiDictionary<string, Dictionary<string, string>> MultiDic
	{
		get {return _multiDic;}
		set {_multiDic = value;}
	}
	
	public Dictionary<string, Dictionary<string, string>> Dic
	{
		get {return _dualDic;}
		set {_dualDic = value;}
	}
	
	protected override bool isList() {
		return true;
	}
	
	protected override string getXmlFileName ()
	{
		return "XML/t_shader_values";
	}
	
	/// <summary>
	/// Loads the same file twice: once keyed by row and once grouped by name, filling both lookups.
	/// With no file it sets _isFileNotFound and leaves both empty.
	/// </summary>
	void Awake()
	{
		string fileName = getXmlFileName();
		// The table is read from the documents folder with a .zxt extension rather than from
		// Resources.
		string path = ResourcesLoadFromLocal.pathForDocumentsFile(fileName + ".zxt");
		
		if(!System.IO.File.Exists(path))
		{
			_isFileNotFound = true;
			MyDebug.Log("NOFILE12 = " + path);
			return;
		}
		
		XMLManager xmlManager = gameObject.AddComponent<XMLManager>();
		xmlManager.XMLDeserializeDual(path, new XMLManager.FinishedLoadDual(evFinishedLoadDual));
		// Both loads share one XMLManager and the same path; the list load groups rows by the name
		// column, which getList and setMaterialValues rely on.
		xmlManager.XMLDeserializeList(path, kKEY_NAME, new XMLManager.FinishedLoadList(evFinishedLoadList));
	}
	#endregion
	
	public Dictionary<string, string> getDic(string key)
	{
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
	
	public List<Dictionary<string, string>> getList(string key)
	{
		if(string.IsNullOrEmpty(key)){
			return null;
		}
		
		if(_listDic == null){
			Debug.Log("csEfsParser getDic Error (_dic is null)");
			return null;
		}
		
		if(_listDic.ContainsKey(key)){
			return _listDic[key];
		}
		
		return null;
	}
	
	/// <summary>
	/// Applies every row stored under key in list order; an unknown key changes nothing. Rows whose
	/// type is neither float nor texture are ignored, and a property the material lacks is logged
	/// and skipped.
	/// </summary>
	public void setMaterialValues(string key, Material mat)
	{
		List<Dictionary<string, string>> shaderList = getList(key);
		
		if(shaderList != null)
		{
			foreach(Dictionary<string, string> dic in shaderList)
			{
				string type = dic[kKEY_TYPE];
				string property = dic[kKEY_PROPERTY];
				string value = dic[kKEY_VALUE];
				
				switch (type)
				{
				case "float":
					if(mat.HasProperty(property) == true)
					{
						mat.SetFloat(property, csAssistFunc.ToFloat(value));
						break;
					}
					else
					{
						MyDebug.Log("NO HAS PROPERTY = " + property);
						break;
					}
				case "texture":
					if(mat.HasProperty(property) == true)
					{
						// The value is a Resources path; if nothing loads or the asset is not a
						// Texture, the as cast passes null to SetTexture.
						mat.SetTexture(property, Resources.Load(value) as Texture);
						break;
					}
					else
					{
						MyDebug.Log("NO HAS PROPERTY = " + property);
						break;
					}
				}
				
			}
		}
	}
}
