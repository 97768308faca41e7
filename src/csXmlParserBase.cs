/*
 * Base component that loads one XML table from the documents folder on Awake and keeps it in one
 * of three dictionary shapes. Subclasses choose the file through getXmlFileName and the shape
 * through isDual, then isList, falling back to a flat table. XMLManager parses the file and passes
 * the result to the matching evFinished callback, which replaces the dictionary. resetData empties
 * everything and loads again.
 */
using UnityEngine;
using System.Collections.Generic;

public class csXmlParserBase:MonoBehaviour
{
	/// <summary>
	/// These start as empty instances, so lookups made before loading finish find nothing instead
	/// of hitting null.
	/// </summary>
	protected Dictionary<string, Dictionary<string, string>> _dualDic 					= new Dictionary<string, Dictionary<string,string>>();
	protected MultiDictionary<string, Dictionary<string, string>> _multiDic = null;
	protected Dictionary<string, string> _singleDic 									= new Dictionary<string, string>();
	protected Dictionary<string, List<Dictionary<string,string>>> _listDic 				= new Dictionary<string, List<Dictionary<string,string>>>();

	protected bool _isFileNotFound = false; //この値がtrueのときは、呼び出し元でresetData()
	public bool IsFileNotFound {
		get {
			return _isFileNotFound;
		}
	}
	
	void Awake()
	{
		initData();
	}
	
	private void initData()
	{		
		string xmlName = getXmlFileName();
		
		// Appends ".zxt" to the subclass name, so "XML/t_string" becomes "XML/t_string.zxt" under
		// the documents path.
		string fileName = ResourcesLoadFromLocal.pathForDocumentsFile (xmlName + ".zxt");
		
		if(System.IO.File.Exists(fileName) == false)
		{
			_isFileNotFound = true;
			return ;
		}
		
		XMLManager xmlMng = this.gameObject.AddComponent<XMLManager>();
		
		// isDual takes precedence over isList when both return true.
		if(isDual() == true)
		{
			xmlMng.XMLDeserializeDual(fileName,evFinishedLoadDual);
		}
		else if(isList() == true)
		{
			xmlMng.XMLDeserializeList(fileName,listKey(),evFinishedLoadList);
		}
		else
		{
			xmlMng.XMLDeserializeAsync(fileName,evFinishedLoad);
		}
	}
	
	void OnDestroy()
	{
		if(_dualDic != null)
		{
			_dualDic.Clear();
		}
		if(_singleDic != null)
		{
			_singleDic.Clear();
		}
	}
		
	public void resetData()
	{
		_isFileNotFound = false;
		
		if(_dualDic != null)
		{
			_dualDic.Clear();
		}
		if(_singleDic != null)
		{
			_singleDic.Clear();
		}
		if(_listDic != null)
		{
			_listDic.Clear();
		}
		
		// From here until a callback fires, all three tables are null, and checkDic returns false
		// in that window.
		_dualDic 	= null;
		_singleDic 	= null;
		_listDic	= null;
		
		// The previous XMLManager is destroyed, and initData then adds a new one.
		XMLManager xmlMng = this.gameObject.GetComponent<XMLManager>();
		if(xmlMng != null)
		{
			GameObject.Destroy(xmlMng);
		}

		initData();
	}
	
	/// <summary>
	/// いずれかの辞書が存在すればtrueを返す
	/// </summary>
	public bool checkDic(){
		if(_dualDic != null){
			return true;
		}
		else if(_singleDic != null){
			return true;	
		}
		else if(_listDic != null){
			return true;	
		}
		return false;
	}
	
	protected virtual bool isList()
	{
		return false;
	}
	
	protected virtual string listKey(){
		return "name";
	}
	
	protected virtual bool isDual()
	{
		return false;
	}
	
	protected virtual string getXmlFileName()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Each callback replaces the reference rather than filling the old dictionary, so callers
	/// still holding the earlier Dic object keep the old table.
	/// </summary>
	protected virtual void evFinishedLoad(Dictionary<string, string> dic){
		_singleDic = dic;
	}
	
	protected virtual void evFinishedLoadDual(Dictionary<string, Dictionary<string, string>> dic){
		_dualDic = dic;
	}
	
	protected virtual void evFinishedLoadList(Dictionary<string, List<Dictionary<string, string>>> dic){
		_listDic = dic;
	}
}
