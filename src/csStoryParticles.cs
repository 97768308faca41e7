/*
 * Wraps every ParticleSystem on this object and its children, so story code can set their NGUI
 * draw depth, play, stop or destroy them together.
 */
using UnityEngine;

public class csStoryParticles : csStoryViewObjBase
{
	public ParticleSystem[] Particles
	{
		// Queried again on every access rather than cached.
		get{ return GetComponentsInChildren<ParticleSystem>(); }
	}
	
	public override void setDepth(int depth)
	{
		foreach ( ParticleSystem ps in Particles )
		{
			UIUnityRenderer renderer = 
				ps.gameObject.GetComponent<UIUnityRenderer>()==null ? ps.gameObject.AddComponent<UIUnityRenderer>() : 
				ps.gameObject.GetComponent<UIUnityRenderer>();
			renderer.depth = depth;
		}
	}
	
	public void Resume()
	{
		foreach ( ParticleSystem ps in Particles )
		{
			ps.Play();
		}
	}
	
	public void Pause()
	{
		foreach ( ParticleSystem ps in Particles )
		{
			ps.Stop();
		}
	}
	
	public void Remove()
	{
		foreach ( ParticleSystem ps in Particles )
		{
			// If this object itself has a ParticleSystem, it is destroyed along with the children.
			Destroy( ps.gameObject );
		}
	}
	
	public void Load()
	{
	}
	
	public void resetObjs()
	{
		Remove();

		_prevOrgData = string.Empty;
	}
}
