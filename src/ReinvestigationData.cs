/// <summary>
/// 再捜査用データ
/// </summary>
public class ReinvestigationData
{
	/// <summary> franchiseCharMasterのfranchise_char_no </summary>
	private string _charNo;
	
	/// <summary> SceMasterのキー </summary>
	private string _sceMasterId;
	
	/// <summary> シーンのサムネイル画像アドレス </summary>
	private string _thumbnail;
	
	/// <summary> シーンを読んでいるか否か </summary>
	private bool _isRead;
	
	/// <summary> このシーンを捜査するのに必要はHPの数 </summary>
	private int _needHp;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ReinvestigationData(string charNo, string sceMasterId, string thumbnail, bool isRead, int needHp)
	{
		_charNo = charNo;
		_sceMasterId = sceMasterId;
		_thumbnail = thumbnail;
		_isRead = isRead;
		_needHp = needHp;
	}


	/// <summary>
	/// franchiseCharMasterのfranchise_char_no Getter
	/// </summary>
	public string CharNo{
		get{ return _charNo;}
	}


	/// <summary>
	/// SceMasterのキー Getter
	/// </summary>
	public string SceMasterId{
		get{ return _sceMasterId;}
	}
	
	
	/// <summary>
	/// シーンのサムネイル画像アドレス Getter
	/// </summary>
	public string Thumbnail{
		get{ return _thumbnail;}
	}
	
	
	/// <summary>
	/// シーンを読んでいるか否か Getter
	/// </summary>
	public bool IsRead{
		get{ return _isRead;}
	}
	
	
	/// <summary>
	/// このシーンを捜査するのに必要はHPの数 Getter
	/// </summary>
	public int NeedHp{
		get{ return _needHp;}
	}
}
