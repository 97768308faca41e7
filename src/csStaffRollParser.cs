/*
 * Exposes the staff roll table as rows keyed by a string id, each mapping the column names below
 * to raw string values. It reports dual mode to the base class and gives the table path, and rows
 * are read back through Dic or getDic.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csStaffRollParser : csXmlParserBase 
{
	/// <summary>
	/// Every value stored under these keys is a string, so positions, scales, colours, depth and
	/// timing must be parsed by whoever reads the row.
	/// </summary>
	public const string kKEY_STARTFRAME = "start_frame";/*< start_frame */
	public const string kKEY_NAME = "name";/*< name */
	public const string kKEY_DELAY = "delay";/*< delay */
	public const string kKEY_DURATION = "duration";/*< duration */
	public const string kKEY_STARTPOSX = "start_pos_x";/*< start_pos_x */
	public const string kKEY_STARTPOSY = "start_pos_y";/*< start_pos_y */
	public const string kKEY_VECX = "vec_x";/*< vec_x */
	public const string kKEY_VECY = "vec_y";/*< vec_y */
	public const string kKEY_STARTSCALEX = "start_scale_x";/*< start_scale_x */
	public const string kKEY_STARTSCALEY = "start_scale_y";/*< start_scale_y */
	public const string kKEY_ENDSCALEX = "end_scale_x";/*< end_scale_x */
	public const string kKEY_ENDSCALEY = "end_scale_y";/*< end_scale_y */
	public const string kKEY_STARTROTATION = "start_rotation";/*< start_rotation */
	public const string kKEY_ENDROTATION = "end_rotation";/*< end_rotation */
	public const string kKEY_DEPTH = "depth";/*< depth */
	public const string kKEY_TYPE = "type";/*< type */
	public const string kKEY_PARAMS = "params";/*< params */
	public const string kKEY_TITLE = "title";/*< title */
	public const string kKEY_TEXT = "text";/*< text */
	public const string kKEY_R = "r";/*< r */
	public const string kKEY_G = "g";/*< g */
	public const string kKEY_B = "b";/*< b */
	public const string kKEY_FONTSIZE = "font_size";/*< font_size */
	public const string kKEY_ALIGNMENT = "alignment";/*< alignment */
	public const string kKEY_ROOT = "root";/*< root */
	public const string kKEY_MAINTEXTURE = "main_texture";/*< main_texture */
	public const string kKEY_WIDTH = "width";/*< width */
	public const string kKEY_HEIGHT = "height";/*< height */
	public const string kKEY_ISFADE = "is_fade";/*< is_fade */

	public Dictionary<string, Dictionary<string, string> > Dic
	{
		// The setter replaces the whole table, and getDic reads whichever map was set last.
		set { _dualDic = value; }
		get { return _dualDic; }
	}
	
	protected override bool isDual()
	{
		return true;
	}
	
	protected override string getXmlFileName()
	{
		return "XML/t_staffroll";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		// Null or empty keys return null here before ContainsKey is reached, since it would throw
		// on null. Unknown keys also give null.
		if( string.IsNullOrEmpty( key ) ) return null;
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
}
