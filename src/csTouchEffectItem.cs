/*
 * Places a touch effect at the cursor and decides when its particles and animation play. With
 * isTouchDownOnly set, they are stopped on touch-down, played at release, and drags are ignored.
 * Otherwise the effect follows drags and its particles stop at release. Every item is destroyed
 * half a second after TouchUp.
 */
using UnityEngine;

public class csTouchEffectItem : MonoBehaviour {
	private const float kNEAR_LENGTH = 40.0f;
	public bool isTouchDownOnly = true;

	private csTouchItemManager.TouchState touchDownState;
	private Animation animation;
	
	public void TouchDown(csTouchItemManager.TouchState state)
	{
		Vector2 pos = state.ToLocalCursorPosition();
		csAssistFunc.LocalTransformSetXAndY(transform, pos.x, pos.y);
		
		touchDownState = state;
		
		animation = GetComponentInChildren<Animation>();
		
		if(isTouchDownOnly)
		{
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem paricle in particles){
				paricle.Stop();
			}
			
			if(animation != null)
			{
				animation.Stop();
			}
		}
	}
	
	public void TouchUp(csTouchItemManager.TouchState state)
	{
		Vector2 pos = state.ToLocalCursorPosition();
		csAssistFunc.LocalTransformSetXAndY(transform, pos.x, pos.y);
		
		if(isTouchDownOnly)
		{
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem paricle in particles){
				paricle.Play();
			}
			
			if(animation != null)
			{
				animation.Play();
			}
		}
		else
		{
			ParticleSystem[] particles = GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem paricle in particles){
				paricle.Stop();
			}
		}
		
		// The half-second delay lets the release effect play before the object is removed, so
		// callers must not use the item after TouchUp.
		DestroyObject(gameObject, 0.5f);
	}
	
	public void Dragging(csTouchItemManager.TouchState state)
	{
		if(isTouchDownOnly)
		{
			return;
		}
		
		Vector2 pos = state.ToLocalCursorPosition();
		csAssistFunc.LocalTransformSetXAndY(transform, pos.x, pos.y);
	}
}
