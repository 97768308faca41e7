/*
 * Loads XML/t_string into the base class's flat dictionary and looks up display text, turning "@n"
 * into newlines; a missing key returns the key itself and an empty key returns the literal "key is
 * empty", so no lookup yields null.
 */
using UnityEngine;
using System.Collections.Generic;

public class csTStringParser:csXmlParserBase
{
	public Dictionary<string, string> Dic
	{
        get { return _singleDic; }
        set{_singleDic = value;}
    }
	
	protected override bool isDual ()
	{
		return false;
	}
	protected override string getXmlFileName()
	{
		return "XML/t_string";
	}
	public string getString(string key)
	{
		if (string.IsNullOrEmpty (key)) {
			return "key is empty";	
		}
		
		if (_singleDic.ContainsKey (key) == true) {
			return _singleDic[key].Replace("@n","\n");
		}
		
		return key;
	}
}
