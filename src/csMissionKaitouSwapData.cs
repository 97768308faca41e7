/// <summary>
/// ミッション画面遷移時のパラメータ保持用
/// </summary>
public class csMissionKaitouSwapData : csSceneSwapData
{
	/// <summary>
	/// Adds no data of its own and only forwards the transition arguments to csSceneSwapData.
	/// </summary>
	public csMissionKaitouSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{
	}
}
