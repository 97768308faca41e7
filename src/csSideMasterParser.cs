/*
 * Reads the side master table as rows keyed by a string id, each row mapping a column name to its
 * string value. The class returns true from isDual and names the table path for the base loader.
 * Callers fetch one row with getDic or the whole map through Dic.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csSideMasterParser : csXmlParserBase 
{
	public const string kKEY_SCE_MASTER_ID = "sce_master_id";/*< 00_00_00 */
	public const string kKEY_TYPE = "type";/*< type */
	public const string kKEY_DETAIL = "detail";/*< detail */
	public const string kKEY_THUMBNAIL = "thumbnail";/*< rd_thumbnail */
	public const string kKEY_THUMBNAIL_TYPE = "thumbnail_type";/*< rd_thumbnail_type */
	public const string kKEY_CLEAR_ITEM = "clear_item";/*< clear_item */
	public const string kKEY_LOCK_MESSAGE = "lock_message";/*< lock_message */
	public const string kKEY_ITEM_ID = "item_id";/*< 0001_0001_000 */
	public const string kKEY_PART_A = "part_a";/*< 0 */
	public const string kKEY_PART_B = "part_b";/*< 0 */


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
		return "XML/t_ss_master";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		// A missing key gives null. A null key is not filtered out first, and
		// Dictionary.ContainsKey throws on null.
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
}
