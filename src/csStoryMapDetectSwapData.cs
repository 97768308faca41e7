/*
 * Carries a jump scene id into the next scene. The sender calls setData after construction, and
 * JumpSceneId returns null until then.
 */
using UnityEngine;
using DebugProxy;

/// <summary>
/// ストーリーマップ(ディテクト)画面シーン間データクラス
/// </summary>
public class csStoryMapDetectSwapData : csSceneSwapData
{
	//ジャンプ
	private string _jumpSceneId;

	public string JumpSceneId { get { return _jumpSceneId; } }

	public csStoryMapDetectSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType) : base(prev, initType, prevInitType)
	{
	}

	public void setData(string jumpSceneId)
	{
		_jumpSceneId = jumpSceneId;
	}
}
