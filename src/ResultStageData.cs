/// <summary>
/// 結果画面用データ
/// </summary>
public class ResultStageData{
	/// <summary> SceMasterId </summary>
	private string _sceMasterId;

	/// <summary> シーンのサムネイル画像アドレス </summary>
	private string _thumbnail;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public ResultStageData(string sceMasterId, string thumbnail){
		_sceMasterId = sceMasterId;
		_thumbnail = thumbnail;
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
}
