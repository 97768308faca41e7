/*
 * Base parameter object handed to the next scene, recording the scene it came from and two init
 * type bytes that the overwrite methods can shift between.
 */
using UnityEngine;

/// <summary>
/// 다음 scene의 설정을 하기 위한 파라미터들(DTO)
/// </summary>
public class csSceneSwapData
{
	public byte SceneInitType;
	public byte ScenePrevInitType;
	public csSceneSwapData PrevInitSwapData;
	public csGameManager.SceneState PrevScene;

	public csSceneSwapData()
	{
		PrevScene		= csGameManager.SceneState.NONE;
		SceneInitType 	= 0;
		ScenePrevInitType = 0;
	}

	/// <summary>
	/// Chains to the full constructor with both init types zero.
	/// </summary>
	public csSceneSwapData(csGameManager.SceneState prev) : this(prev, 0, 0)
	{
	}

	public csSceneSwapData(csGameManager.SceneState prev, byte initType, byte prevInitType)
	{
		PrevScene		= prev;
		SceneInitType	= initType;
		ScenePrevInitType = prevInitType;
	}

	/// <summary>
	/// For example, SceneInitType 2 and ScenePrevInitType 5 leave both at 5.
	/// </summary>
	public void OverWriteInitTypeFromPrevInitType()
	{
		SceneInitType = ScenePrevInitType;
	}

	public void OverWriteInitTypeFromSwapData(csSceneSwapData data)
	{
		PrevScene			= data.PrevScene;
		SceneInitType	= data.ScenePrevInitType;
	}
}
