/*
 * Parses the start row's parameter string into a group title and numbered name and icon maps, and
 * caches icon textures for the line items. Pairs are separated by ';', with key and value split by
 * ':'. Lists use ',' between entries and '=' inside each entry, e.g.
 * group:G;name:1=A,2=B;icon:1=x.
 */
using UnityEngine;
using System.Collections.Generic;

public class csStoryLineInitializeInfo {

		private static string kKEY_STARTLINE_GROUP = "group";
		private static string kKEY_STARTLINE_NAME = "name";
		private static string kKEY_STARTLINE_ICON = "icon";
		private static char kKEY_STARTLINE_INJECTION = '=';
		private static char kKEY_STARTLINE_SEPARATE = ',';

		/// <summary>
		/// Stays null when the parameter string has no group key.
		/// </summary>
		private string _groupName;
		public string GroupName{
				get{
						return _groupName;
				}
		}

		private Dictionary<int, string> _tempNameDictionary = new Dictionary<int, string>();
		public Dictionary<int, string> TempNameDictionary{
				get{
						return _tempNameDictionary;
				}
		}
		
		private Dictionary<int, string> _tempIconDictionary = new Dictionary<int, string>();
		public Dictionary<int, string> TempIconDictionary{
				get{
						return _tempIconDictionary;
				}
		}
		

		private Dictionary<string, Texture> _iconTextureDictionary = new Dictionary<string, Texture>();
		public Dictionary<string, Texture> IconTextureDictionary{
				get{
						return _iconTextureDictionary;
				}
		}

		/// <summary>
		/// Loads each icon name once from "CharIcon/" plus that name, then returns the cached entry
		/// on later calls, whatever the load returned.
		/// </summary>
		public Texture GetIconTexture( string iconFileName )
		{
				if( _iconTextureDictionary.ContainsKey( iconFileName ) ) {
						return _iconTextureDictionary[ iconFileName ];
				}
				else {
						Texture result = (Texture)ResourcesLoadFromLocal.loadTexFromDocZmgFile( "CharIcon/" + iconFileName );
						_iconTextureDictionary.Add( iconFileName, result );
						return result;
				}
		}

		public csStoryLineInitializeInfo( string content ){
				// データ取得

				Dictionary<string, string> paramDictionary = new Dictionary<string, string>();

				// Pieces without ':' are skipped, and only the first two ':' parts are kept, so
				// "a:b:c" stores b. A repeated key throws, because Dictionary.Add rejects
				// duplicates.
				string[] startUpParams = content.Split( new char[]{ ';' } );
				foreach( string startUpParam in startUpParams ) {
						string[] paramContent = startUpParam.Split( new char[]{ ':' } );
						
						if( 1 < paramContent.Length ) {
								paramDictionary.Add( paramContent[ 0 ], paramContent[ 1 ] );
						}
				}
				
				if( paramDictionary.ContainsKey( kKEY_STARTLINE_GROUP ) ) {
						_groupName = paramDictionary[ kKEY_STARTLINE_GROUP ];
						// USERNAME1 becomes the player's last name and USERNAME2 the first name.
						_groupName = _groupName.Replace("USERNAME1", C.GM().GameInfo.UserInfo.LastName);
						_groupName = _groupName.Replace("USERNAME2", C.GM().GameInfo.UserInfo.FirstName);
				}
				
				if( paramDictionary.ContainsKey( kKEY_STARTLINE_NAME ) ) {
						string[] iconParams = paramDictionary[ kKEY_STARTLINE_NAME ].Split( new char[]{ kKEY_STARTLINE_SEPARATE } );
						foreach( string iconParam in iconParams ) {
								string[] paramContent = iconParam.Split( new char[]{ kKEY_STARTLINE_INJECTION } );
								
								if( 1 < paramContent.Length ) {
										// The text before '=' is turned into a number by
										// csAssistFunc.ToInt, and text after a second '=' is
										// dropped. Two entries with the same number make Add
										// throw.
										int key = csAssistFunc.ToInt( paramContent[ 0 ] );
										string val = paramContent[ 1 ];
										_tempNameDictionary.Add( key, val );
								}
						}
				}
				
				if( paramDictionary.ContainsKey( kKEY_STARTLINE_ICON ) ) {
						// Icons are parsed exactly like names, so the same number links a name
						// entry to an icon entry.
						string[] iconParams = paramDictionary[ kKEY_STARTLINE_ICON ].Split( new char[]{ kKEY_STARTLINE_SEPARATE } );
						foreach( string iconParam in iconParams ) {
								string[] paramContent = iconParam.Split( new char[]{ kKEY_STARTLINE_INJECTION } );
								
								if( 1 < paramContent.Length ) {
										int key = csAssistFunc.ToInt( paramContent[ 0 ] );
										string val = paramContent[ 1 ];
										_tempIconDictionary.Add( key, val );
								}
						}
				}
		}
}
