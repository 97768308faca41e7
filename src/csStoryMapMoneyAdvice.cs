using UnityEngine;

/// <summary>
/// Advice shown on the money stage map after a clear: the clear message and image, with a pointer
/// at the focused stage. A tap closes it.
/// </summary>
public class csStoryMapMoneyAdvice : csPopupComponentBase
{
	[SerializeField] private UILabel _labelMessage;
	[SerializeField] private UITexture _texImage;
	[SerializeField] private GameObject _objFocus;

	public static csStoryMapMoneyAdvice createInstanceFromPrefab()
	{
		csStoryMapMoneyAdvice advice = csAssistFunc.LoadTargetProjectPrefab<csStoryMapMoneyAdvice>(C.MAINROOT(), "StoryMap", "StoryMapMoneyAdvice");
		UIPanel panel = advice.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		return advice;
	}

	public void Init(csStoryMapMoneySwapData.ClearInfo info)
	{
		_labelMessage.text = info.MapPopMessage;
		if (!string.IsNullOrEmpty(info.MapImg))
		{
			_texImage.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(info.MapImg);
			csAssistFunc.LocalTransformSetXAndY(_texImage.transform, info.MapImgPosX, info.MapImgPosY);
		}
		else
		{
			_texImage.enabled = false;
		}
		csAssistFunc.LocalTransformSetXAndY(_labelMessage.transform, info.MapContentPosX, info.MapContentPosY);
		if (!string.IsNullOrEmpty(info.MapAniSe) && GM != null)
		{
			GM.SoundMgr.play(info.MapAniSe);
		}
	}

	/// <summary>
	/// Puts the pointer on a world position (the focused stage item).
	/// </summary>
	public void setFocusPosition(Vector3 position)
	{
		_objFocus.transform.position = position;
	}

	public void OnClose()
	{
		OnBack();
	}
}
