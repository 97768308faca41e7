/*
 * Carries a jump scene id into the next scene. The sender calls setData after construction, and
 * JumpSceneId stays null until that call.
 */
using UnityEngine;
using DebugProxy;

/// <summary>
/// ストーリーマップ(数え屋)画面シーン間データクラス
/// </summary>
public class csStoryMapSumatoriSwapData : csSceneSwapData
{
	//ジャンプ
	private string _jumpSceneId;

	public string JumpSceneId { get { return _jumpSceneId; } }

	public csStoryMapSumatoriSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{
	}

	public void setData(string jumpSceneId)
	{
		_jumpSceneId = jumpSceneId;
	}
}
