/*
 * Holds one story-introduction entry: an index, a scene master id, two character numbers and
 * content text. The constructor fixes every value and plain getters read them back.
 */
using UnityEngine;

/// <summary>
/// ストーリー紹介情報保持クラス
/// </summary>
public class csStoryIntroductionInfo
{

	/**インデックス*/
	private int _idx;
	/** シーンストーリーマスターID */
	private string _sceMasterId;
	/** キャラ番号1 */
	private int _uCharNo;
	/** キャラ番号2 */
	private int _uCharNo2;
	/** コンテンツ */
	private string _content;
	
	/// <summary>
	/// No field has a setter, so changing any value needs a new instance. Strings are stored as
	/// given, null included.
	/// </summary>
	public csStoryIntroductionInfo ( int idx, string sceMasterId, int uCharNo, int uCharNo2, string content )
	{
		_idx = idx;
		_sceMasterId = sceMasterId;
		_uCharNo =  uCharNo;
		_uCharNo2 = uCharNo2;
		_content = content;
	}
	
	
	
	//==========================================================================================
	// 外部取得用パブリック変数
	//==========================================================================================
	public int Idx { get { return _idx; } }
	public string SceMasterId { get { return _sceMasterId; } }
	public int UCharNo { get { return _uCharNo; } }
	public int UCharNo2 { get { return _uCharNo2; } }
	public string Content { get { return _content; } }
	




}
