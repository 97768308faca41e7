/*
 * Spawns a touch effect prefab under the main root when a touch begins, then forwards that touch's
 * drag and release states to it. The base class calls UpdateTouchState every frame, and the single
 * touchEffectItem field holds the effect for the current touch. A new effect is created only after
 * a release has cleared that field.
 */
using UnityEngine;

/// <summary>
/// タッチエフェクト
/// </summary>
public class csTouchEffect : csTouchItemManager
{
	/// <summary>
	/// Effect for the touch in progress; it is null between touches or when creation failed.
	/// </summary>
	private csTouchEffectItem touchEffectItem;

	
	protected override void UpdateTouchState (TouchState touchState)
	{
		if(touchState.IsTouchDown)
		{
			if(touchEffectItem == null)
			{
				touchEffectItem = CreateTouchEffectItem(touchState.ToLocalCursorPosition());
				if(touchEffectItem != null)
				{
					touchEffectItem.TouchDown(touchState);
				}
			}
		}
		else if(touchState.IsTouchUp)
		{
			if(touchEffectItem != null)
			{
				touchEffectItem.TouchUp(touchState);
			}
			// Cleared even when no effect existed, so the next touch-down can create one; the
			// released effect destroys itself.
			touchEffectItem = null;
		}
		else if(touchState.IsDragging)
		{
			if(touchEffectItem != null)
			{
				touchEffectItem.Dragging(touchState);
			}
		}
	}

	/// <summary>
	/// エフェクト生成
	/// </summary>
	private csTouchEffectItem CreateTouchEffectItem(Vector2 position)
	{
		var rootGameObject = GameObject.FindWithTag("MainRoot");
		// Without an object tagged MainRoot, no effect is made and the touch is ignored until the
		// next touch-down.
		if(rootGameObject == null)
		{
			return null;
		}
		
		string path = GetEffectPrefabPath();
		
		GameObject obj = NGUITools.AddChild(rootGameObject, Resources.Load(path) as GameObject);
		
		csTouchEffectItem effect = obj.GetComponent<csTouchEffectItem>();
		
		if(effect == null){ // ない場合
			effect = obj.AddComponent<csTouchEffectItem>();
		}
		
		UIPanel panel =  obj.GetComponent<UIPanel>();
		// Puts the effect's panel one above the current foreground depth so it draws over existing
		// UI.
		panel.depth = csAssistFunc.getForcegroundDepth(panel.gameObject) + 1;
		
		return effect;
	}
	
	private static string GetEffectPrefabPath()
	{
		// Picks the prefab folder from C.kPROJECT; any other project gives an empty folder, so the
		// prefab name alone becomes the resource path.
		string basePath = C.kPROJECT == C.PROJECT.THIEF ? "Project/Thief/Prefabs/Common/" :
			C.kPROJECT == C.PROJECT.MONEY ? "Project/Money/Prefabs/Common/" :
			C.kPROJECT == C.PROJECT.DETECT ? "Project/Detect/Prefabs/Common/" :
				C.kPROJECT == C.PROJECT.DETECT2 ? "Project/Detect2/Prefabs/Common/" :
				C.kPROJECT == C.PROJECT.SUMATORI ? "Project/Sumatori/Prefabs/Common/TouchEffect/" :
				string.Empty;
		
		// The prefab name comes from PlayerPrefs and defaults to "TouchEffect", so the Thief
		// project loads "Project/Thief/Prefabs/Common/TouchEffect" by default.
		return basePath + PlayerPrefs.GetString("TouchEffectPrefabName", "TouchEffect");
	}
}
