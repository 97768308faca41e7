/*
 * Loads either the Good or the Bad outro prefab, places it above the foreground, and passes its
 * next button press to OnNext subscribers.
 */
using UnityEngine;
using System;

public class csStoryResultSumatoriLiarsOutro : csAnimationController 
{
	public enum NextType : int
	{
		Good,
		Bad,
	}

	public Action OnNext;

	public static csStoryResultSumatoriLiarsOutro Show(NextType nextType)
	{
		// The enum name is appended, so Good loads "StoryResultSumatoriLiarsOutroGood" and Bad
		// loads "StoryResultSumatoriLiarsOutroBad".
		string name = "StoryResultSumatoriLiarsOutro" + nextType.ToString();

		csStoryResultSumatoriLiarsOutro ret = csAssistFunc.LoadTargetProjectPrefab<csStoryResultSumatoriLiarsOutro>(
			C.MAINROOT(), 
			"StoryResult", 
			name);
		
		UIPanel panel = ret.GetComponent<UIPanel>();
		panel.depth = csAssistFunc.getForegroundDepth() + 1;

		return ret;
	}

	public void OnButtonNext()
	{
		if(OnNext != null)
        {
            OnNext();
        }
	}
}
