/*
 * Swaps story text between two spellings using a table whose row key is one form and whose disp
 * column is the other. encodeFont turns every disp string into its key, and decodeFont turns every
 * key into its disp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csStoryFontParse : csXmlParserBase 
{
	public const string kKEY_ORG = "org";/*< org */
	public const string kKEY_DISP = "disp";/*< disp */
	public Dictionary<string, Dictionary<string, string> > Dic
	{
		set { _dualDic = value; }
		get { return _dualDic; }
	}
	
	protected override bool isDual()
	{
		return true;
	}
	
	protected override string getXmlFileName()
	{
		return "XML/t_story_font";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
	
	public string encodeFont( string str )
	{
		string rstr = str;
		if( _dualDic != null )
		{
			// Replacements run one row at a time in dictionary enumeration order, so a later row
			// can rewrite an earlier row's output. With no table loaded, the input comes back
			// unchanged.
			foreach( string key in _dualDic.Keys )
			{
				string disp = _dualDic[ key ][ kKEY_DISP ];
				rstr = rstr.Replace( disp , key );
			}
		}
		return rstr;
	}
	
	public string decodeFont( string str )
	{
		string rstr = str;
		if( _dualDic != null )
		{
			foreach( string key in _dualDic.Keys )
			{
				string disp = _dualDic[ key ][ kKEY_DISP ];
				rstr = rstr.Replace( key , disp );
			}
		}
		return rstr;
	}
}
