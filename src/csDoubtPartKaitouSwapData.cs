/// <summary>
/// ダウトパート画面遷移時のパラメータ保持用
/// </summary>
public class csDoubtPartKaitouSwapData : csSceneSwapData
{
	/// <summary>
	/// Public field that also backs DoubtPartStageId; it stays null until setData is called.
	/// </summary>
	public string _doubtPartStageId;

	public csDoubtPartKaitouSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{
	}

	public string DoubtPartStageId { get { return _doubtPartStageId; } }

	/// <summary>
	/// The caller sets the stage id after construction, so the receiving scene reads it only after
	/// this call.
	/// </summary>
	public void setData(string doubtPartStageId)
	{
		_doubtPartStageId = doubtPartStageId;
	}
}
