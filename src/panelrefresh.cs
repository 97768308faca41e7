/*
 * While enabled, every 0.1 seconds it rebuilds the panel's draw calls, but only when the csStory
 * found at Awake reports a blur animation.
 */
using UnityEngine;


public class panelrefresh : MonoBehaviour
{
	private csStory _story;
	
	public UIPanel panel;
	
	void Awake()
	{
		_story = GameObject.FindObjectOfType<csStory> ();
	}
	
	void OnEnable()
	{
		InvokeRepeating ("refresh", 0.1f, 0.1f);
	}
	
	void OnDisable()
	{
		// Cancelling here means that re-enabling starts a single repeat again rather than stacking
		// them.
		CancelInvoke ();
	}

	
	private void refresh()
	{
		if(_story != null && _story.IsBlurAnimationNow == true)
		{
			panel.RebuildAllDrawCalls ();
		}
	}
	
}
