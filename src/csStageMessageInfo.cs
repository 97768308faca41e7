/// <summary>
/// EF表示用バッドエンド時の文章と人物情報保持クラス
/// </summary>
public class csStageMessageInfo
{
	/// <summary>
	/// Every message argument must be non-null, because Replace is called on each one. The stage
	/// id, character number and image names are stored unchanged and may be null.
	/// </summary>
	public csStageMessageInfo(string stageId, string charNo, string fileFirstViewImg, string fileFirstViewMsg,
	                          string endImg, string endMsg, 
	                          string firstMsg, string secondMsg,
	                          
	                          string endAnotherImg, string endAnotherMsg)
	{
		StageId = stageId;
		CharNo = charNo;

		FileFirstViewImg = fileFirstViewImg;
		// The marker "@n" in message text becomes a real line break, so "A@nB" is shown as "A" and
		// "B" on two lines. The same conversion is applied to all five message fields.
		FileFirstViewMsg = fileFirstViewMsg.Replace("@n", "\n");
		
		EndImg = endImg;
		EndMsg = endMsg.Replace("@n", "\n");
		
		FirstMsg = firstMsg.Replace("@n", "\n");
		SecondMsg = secondMsg.Replace("@n", "\n");
		
		EndAnotherImg = endAnotherImg;
		EndAnotherMsg = endAnotherMsg.Replace("@n", "\n");
	}
	
	#region カプセル化

	/// <summary>バッドエンドとして登録されているステージID</summary>
	public string StageId { get;
		// All setters are private, so an instance cannot change once it is built.
		private set; }

	/// <summary>表示する人物番号</summary> 
	public string CharNo { get;
		private set; }

	/// <summary>序盤で表示する人物画像</summary>
	public string FileFirstViewImg { get;
		private set; }
	/// <summary>序盤で表示する文章</summary>
	public string FileFirstViewMsg { get;
		private set; }

	/// <summary>終了演出で表示する人物画像</summary>
	public string EndImg { get;
		private set; }
	/// <summary>終了演出で表示する文章</summary>
	public string EndMsg { get;
		private set; }

	/// <summary>難易度HARD向けの終盤で表示する文章</summary>
	public string FirstMsg { get;
		private set; }
	/// <summary>難易度NORMAL以下向けの終盤で表示する文章</summary>
	public string SecondMsg { get;
		private set; }

	/// <summary>EF演出が終わったあにリズタのExEFplayUIで表示する</summary>
	public string EndAnotherImg { get;
		private set; }
	/// <summary>EF演出が終わったあにリズタのExEFplayUIで表示する文章</summary>
	public string EndAnotherMsg { get;
		private set; }
	#endregion
}
