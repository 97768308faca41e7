/*
 * Builds character profile objects from the profile table, whose rows may hold several profiles
 * for one character number, each unlocked by a stage. getThiefProfile turns one row into a full
 * csCharProfileInfo. ProfileList builds these for all rows once and caches them sorted by their
 * sort value. getThiefLatestProfile and getThiefProfileAtIndex both read that cache, so the table
 * must be loaded before either is first used.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csTCharProfileParser : csXmlParserBase 
{
	public const string kKEY_IDX = "idx";/*< 0 */
	public const string kKEY_CHARNO = "char_no";/*< 1 */
	public const string kKEY_UNLOCK_STAGE_ID = "unlock_stage_id";/*< 2 */
	public const string kKEY_THUMBNAIL = "thumbnail";/*< 3 */
	public const string kKEY_IMAGE = "image";/*< 4 */
	public const string kKEY_IMAGE_NAME = "image_name"; /*< 4 name */
	public const string kKEY_IMAGE_BACKGROUND = "image_background"; /*< 4 background */
	public const string kKEY_NAME = "name";/*< 5 */
	public const string kKEY_NAME_LAST = "name_last";/*< 5 */
	public const string kKEY_NAME_FIRST = "name_first";/*< 5 */
	public const string kKEY_FURIGANA = "furigana";/*< 6 */
	public const string kKEY_FURIGANA_LAST = "furigana_last";/*< 6 */
	public const string kKEY_FURIGANA_FIRST = "furigana_first";/*< 6 */
	public const string kKEY_LISTNAME = "listname";/*< 7 */
	public const string kKEY_CODENAME = "codename"; /*< 8 */
	public const string kKEY_CONSTELLATIONS = "constellations";/*< 9 */
	public const string kKEY_BLOOD_TYPE = "blood_type";/*< 10 */
	public const string kKEY_SKILL = "skill";/*< 11 */
	public const string kKEY_PROFILE = "profile";/*< 12 */
	public const string kKEY_SORT = "sort";/*< 13 */

	/// <summary>
	/// Cache for ProfileList, null until first access. Setting Dic does not reset it, so it
	/// reflects the table as it was when first read.
	/// </summary>
	private List<csCharProfileInfo> _list = null;

	//一覧画面表示用
	public List<csCharProfileInfo> ProfileList
	{
		get
		{
			if( _list == null )
			{
				_list = new List<csCharProfileInfo>();
				foreach( string key in _dualDic.Keys )
				{
					csCharProfileInfo charProfile = getThiefProfile( key );
					_list.Add( charProfile );
				}
				// Sorts ascending by Sort, so sort values 3, 1, 2 come out as 1, 2, 3.
				_list.Sort( ( csCharProfileInfo x , csCharProfileInfo y ) => { return x.Sort - y.Sort; } );
			}
			return _list;
		}
	}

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
		return "XML/t_char_profile";
	}
	
	public Dictionary<string, string> getDic( string key )
	{
		if( string.IsNullOrEmpty( key ) ) return null;
		
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}
	public string getName( string key ) 
	{	
		if( string.IsNullOrEmpty( key ) ) return null;
		
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ][ kKEY_NAME ];
		return null;
	}
	
	public csCharProfileInfo getProfile( string key )
	{
		csCharProfileInfo rInfo = null;
		// A short form with four fields only. An unknown or empty key gives null.
		Dictionary<string, string> dic = getDic( key );
		if( dic != null )
		{
			int charNo = csAssistFunc.ToInt( dic [ csTCharProfileParser.kKEY_CHARNO ] );
			string thumbnail = dic [ csTCharProfileParser.kKEY_THUMBNAIL ];
			string name = dic [ csTCharProfileParser.kKEY_NAME ];
			string prof = dic [ csTCharProfileParser.kKEY_PROFILE ];
			rInfo = new csCharProfileInfo( charNo , thumbnail , name , prof );
		}
		return rInfo;
	}
	public csCharProfileInfo getThiefProfile( string key )
	{
		csCharProfileInfo rInfo = null;
		Dictionary<string, string> dic = getDic( key );
		if( dic != null )
		{
			int charNo = csAssistFunc.ToInt( dic [ csTCharProfileParser.kKEY_CHARNO ] );
			// Every text column has "@n" turned into a line break. The sort column gets the same
			// treatment before it is parsed as an int.
			string unlockStageId = dic [ csTCharProfileParser.kKEY_UNLOCK_STAGE_ID ].Replace("@n" , "\n" );
			string thumbnail = dic [ csTCharProfileParser.kKEY_THUMBNAIL ].Replace("@n" , "\n" );
			string image = dic [ csTCharProfileParser.kKEY_IMAGE ].Replace("@n" , "\n" );
			string imageName = dic [ csTCharProfileParser.kKEY_IMAGE_NAME ].Replace("@n" , "\n" );
			string imageBackground = dic [ csTCharProfileParser.kKEY_IMAGE_BACKGROUND ].Replace("@n" , "\n" );
			string nameLast = dic [ csTCharProfileParser.kKEY_NAME_LAST ].Replace("@n" , "\n");
			string nameFirst = dic [ csTCharProfileParser.kKEY_NAME_FIRST ].Replace("@n" , "\n" );
			string furiganaLast = dic [ csTCharProfileParser.kKEY_FURIGANA_LAST ].Replace("@n" , "\n");
			string furiganaFirst = dic [ csTCharProfileParser.kKEY_FURIGANA_FIRST ].Replace("@n" , "\n" );
			string listname = dic [ csTCharProfileParser.kKEY_LISTNAME ].Replace("@n" , "\n");
			string codename = dic [ csTCharProfileParser.kKEY_CODENAME ].Replace("@n" , "\n");
			string constellations = dic [ csTCharProfileParser.kKEY_CONSTELLATIONS ].Replace("@n" , "\n" );
			string bloodType = dic [ csTCharProfileParser.kKEY_BLOOD_TYPE ].Replace("@n" , "\n" );
			string skill = dic [ csTCharProfileParser.kKEY_SKILL ].Replace("@n" , "\n" );
			string prof = dic [ csTCharProfileParser.kKEY_PROFILE ].Replace("@n" , "\n" );
			int sort = csAssistFunc.ToInt( dic [ csTCharProfileParser.kKEY_SORT ].Replace("@n" , "\n" ) );
			rInfo = new csCharProfileInfo( charNo , unlockStageId , thumbnail , image , imageName , imageBackground , nameLast , nameFirst , furiganaLast , furiganaFirst , listname , codename , constellations , bloodType , skill , prof , sort );
		}
		return rInfo;
	}
	//CharNoとストーリークリア済み一覧を引数にし一致したCharProfileの中で一番解放条件を満たした最後のプロファイルを返す
	public csCharProfileInfo getThiefLatestProfile( int charNo , List<string> clearStageList )
	{
		//アンロック条件の早い順に並んでいると期待して先頭を引き当て、順次アンロック条件を満たしたものに変えていく
		List<csCharProfileInfo> list = ProfileList.FindAll( ( csCharProfileInfo x ) => x.CharNo == charNo );
		// FindAll makes a new list, so this sort leaves the ProfileList order untouched. Profiles
		// with no unlock stage come first, and the rest follow by string comparison of their stage
		// id.
		list.Sort( ( csCharProfileInfo x , csCharProfileInfo y ) => {
			return !string.IsNullOrEmpty( x.UnlockStageId ) ? ( !string.IsNullOrEmpty( y.UnlockStageId ) ? string.Compare( x.UnlockStageId , y.UnlockStageId ) : 1 ) : -1; } 
		);
		csCharProfileInfo rInfo = null;
		if( 0 < list.Count )
		{
			rInfo = list[0];
			// Walks in that order, replacing the result with each profile that is free or whose
			// unlock stage is in clearStageList, and stops at the first locked one. For example,
			// with unlocks "", "01_01_01" and "01_02_01" and only "01_01_01" cleared, the
			// "01_01_01" profile is returned. An unknown charNo gives null.
			foreach( csCharProfileInfo charProfile in list )
			{
				if( !string.IsNullOrEmpty( charProfile.UnlockStageId ) )
				{
					// clearStageList must be non-null once a profile with an unlock stage is
					// reached, because Find is called on it.
					string unlock = clearStageList.Find( ( string x ) => string.Equals( x , charProfile.UnlockStageId ) );
					if( unlock == null )
						break;
				}
				rInfo = charProfile;
			}
		}
		return rInfo;
	}
	
	public csCharProfileInfo getThiefProfileAtIndex( int sort )
	{
		// sort is a position in the sorted cache, not a sort column value. A position past the end
		// gives null, and a negative one makes the indexer throw.
		if( sort < ProfileList.Count )
			return ProfileList[ sort ];
		else
			return null;
	}
}
