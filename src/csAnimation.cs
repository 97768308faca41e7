/*
 * Public handlers for one animated object. evCallParticle spawns the particle prefab as a child,
 * either at the target's local position or at the origin. evFinishAnimation raises evAnimationEnd
 * and then destroys the whole object.
 */
using UnityEngine;

public class csAnimation : MonoBehaviour
{
	#region Delegate
	
	public delegate void AnimationEnd();
	
	#endregion Delegate
	
	#region Event
	
	public event AnimationEnd evAnimationEnd;
	
	#endregion Event
	
	#region Variables

	[SerializeField]
	private Animation	_animation = null;

	[SerializeField]
	private GameObject	_objParticleTarget = null;

	[SerializeField]
	private GameObject	_objParticle = null;

	#endregion Variables

	#region Properties

	public Animation Anim
	{
		get
		{
			return _animation;
		}
	}

	#endregion Properties

	#region Methods
	
	public void evStartAnimation()
	{
		MyDebug.Log("evStartAnimation");
	}

	public void evCallParticle()
	{
		MyDebug.Log("evCallParticle");

		// With no particle prefab assigned, the call only logs.
		if(_objParticle != null)
		{
			GameObject obj = NGUITools.AddChild(gameObject, _objParticle);

			if(_objParticleTarget == null)
			{   //파티클 타겟이 없을 시
				obj.transform.localPosition = new Vector3(0, 0, 0);
			}
			else
			{
				obj.transform.localPosition = _objParticleTarget.transform.localPosition;
			}

            // Only renderers on the spawned root object are read; children keep their own depth.
            var renderers = obj.GetComponents<UIUnityRenderer>();
            foreach (var renderer in renderers)
            {
                renderer.depth = 200; //툴에서 설정하기 힘들어서 강제로 설정.
            }
		}
	}

	public void evFinishAnimation()
	{
		MyDebug.Log("evFinishAnimation");
		
		// The null check covers the case where nothing has subscribed.
		if(evAnimationEnd != null)
		{
			evAnimationEnd();
		}
		
		// Subscribers are notified before the destroy, so they still see a live object.
		Destroy(gameObject);
	}
	
	#endregion Methods
}
