/*
 * Turns one stage's message row into a csStageMessageInfo. The table is loaded as rows keyed by
 * stage id. getInfo finds the row with the private getDic and copies ten of its columns into the
 * info object.
 */
using UnityEngine;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Core;

public class csStageMessageParser : csXmlParserBase 
{
	/* ステージメッセージインフォ一覧Xmlデータ用 */
	public const string kKEY_STAGE_ID = "stage_id"; /*< 00_00_00 */
	public const string kKEY_CHAR_NO = "char_no"; /*< キャラNo */
	public const string kKEY_FILE_FIRST_VIEW_IMG = "file_first_view_img"; /*< 導入[画像]ファイル名 */
	public const string kKEY_FILE_FIRST_VIEW_MSG = "file_first_view_msg"; /*< 導入[メッセージ]ファイル名 */
	public const string kKEY_END_IMG = "end_img"; /*< 成功時[画像]ファイル名 */
	public const string kKEY_END_MSG = "end_msg"; /*< 成功時[メッセージ]ファイル名 */
	public const string kKEY_END_ANOTHER_IMG = "end_another_img"; /*< 失敗時[画像]ファイル名 */
	public const string kKEY_END_ANOTHER_MSG = "end_another_msg"; /*< 失敗時[メッセージ]ファイル名 */
	public const string kKEY_FIRST_MSG = "first_msg"; //初期
	public const string kKEY_SECOND_MSG = "second_msg"; //成功
	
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
		return "XML/t_stage_message";
	}

	/*
	 * 取得系メソッド
	 */
	private Dictionary<string, string> getDic( string key )
	{
		// The stageId passed to getInfo must be non-null, because ContainsKey throws on null.
		if( _dualDic.ContainsKey( key ) ) return _dualDic[ key ];
		return null;
	}

	/**
		キー情報より情報を取り出す.
	*/
	public csStageMessageInfo getInfo( string stageId )
	{
		Dictionary<string, string> tmp = getDic ( stageId );
		if( tmp != null ){
			// Each indexer throws KeyNotFoundException if the row lacks that column. The argument
			// order differs from the constant order: first_msg and second_msg come before the
			// end_another pair.
			return new csStageMessageInfo(
				        tmp[ kKEY_STAGE_ID ],
				        tmp[ kKEY_CHAR_NO ],
				        tmp[ kKEY_FILE_FIRST_VIEW_IMG ],
				        tmp[ kKEY_FILE_FIRST_VIEW_MSG ],
				        tmp[ kKEY_END_IMG ],
				        tmp[ kKEY_END_MSG ],
				        tmp[ kKEY_FIRST_MSG ],
				        tmp[ kKEY_SECOND_MSG ],
				        tmp[ kKEY_END_ANOTHER_IMG ],
				        tmp[ kKEY_END_ANOTHER_MSG ]
			);
		}
		// An unknown stage id gives null rather than an empty info object.
		return null;
	}
	
}
