/// <summary>
/// 盗賊ストーリーマップ(GAME)のシーン間データを保持するクラス
/// </summary>
public class csStoryMapThiefSwapData : csSceneSwapData 
{

	/// <summary>初期設定シーズンIDの設定用</summary>
	public string _focusSeasonId;
	/// <summary>初期設定サイドストーリーステージIDの設定用</summary>
	private string _focusSideStageId;

	public csStoryMapThiefSwapData (csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{	
	}

	public string FocusSeasonId{get { return _focusSeasonId; } }

	public string FocusSideStageId{get { return _focusSideStageId; } }

	/// <summary>
	/// デフォルトでフォーカスするシーズンIDを設定する
	/// </summary>
	/// <param name="focusSeasonId">Focus season identifier.</param>
	public void setData(string focusSeasonId)
	{
		// Only the season id is set here; the side stage focus is set separately by setFocusSide.
		_focusSeasonId = focusSeasonId;
	}

	/// <summary>
	/// デフォルトでフォーカスするサイドストーリーを設定
	/// </summary>
	/// <param name="stageId">Stage identifier.</param>
	public void setFocusSide(string stageId)
	{
		_focusSideStageId = stageId;
	}
}
