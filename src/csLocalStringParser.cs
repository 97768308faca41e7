/*
 * Loads a flat key-to-text table when the component wakes, then serves text lookups from it.
 */
using UnityEngine;
using System.Collections.Generic;

public class csLocalStringParser : MonoBehaviour
{
	private Dictionary<string, string> _dic;
	
	void Awake()
	{
		XMLManager xml = gameObject.AddComponent<XMLManager>();
		
		xml.XMLDeserialize(C.XML_LOCAL_STRING, out _dic, true);
	}

	void OnDestroy()
	{
		if (null != _dic) {
			_dic.Clear();
		}
	}

	public bool checkDic()
	{
		return _dic != null;
	}
	
	public string getString(string key)
	{
		if (string.IsNullOrEmpty(key))
		{
			return "key is empty";
		}
		
		if(_dic == null)
		{
			Debug.Log("csLocalStringParser getString Error (_dic is null)");
			return null;
		}
		
		if( _dic.ContainsKey(key) )
		{
			string str = _dic[key].Replace("@n", "\n");

			return str;
		}
		else{
			return key;
		}
	}
}
