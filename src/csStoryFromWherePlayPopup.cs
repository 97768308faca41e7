/*
 * Asks whether a scenario should start from the beginning or from the saved point. Show loads the
 * prefab above the current foreground and stores the scenario data. Each choice button passes the
 * bool and that data to OnPlayStory, if set, and then closes.
 */
using System;

using UnityEngine;

public class csStoryFromWherePlayPopup : csPopupComponentBase
{
	/// <summary>
	/// The bool is true for "from the beginning" and false for "from the save".
	/// </summary>
	public System.Action<bool, DetectScenarioData> OnPlayStory;

	private DetectScenarioData _scenarioData;
	
	public void OnPressedBackButton()
	{
		OnBack();
	}
	
	public void OnPressedFromBeginningButton()
	{
		if (OnPlayStory != null)
		{
			OnPlayStory(true, _scenarioData);
		}
		
		OnBack();
	}
	
	public void OnPressedFromSaveButton()
	{
		if (OnPlayStory != null)
		{
			OnPlayStory(false, _scenarioData);
		}
		
		OnBack();
	}

	public static csStoryFromWherePlayPopup Show(DetectScenarioData scenarioData)
	{
        csStoryFromWherePlayPopup popup = csAssistFunc.LoadTargetProjectPrefab<csStoryFromWherePlayPopup>(C.MAINROOT(), "StoryMapDetail", "HowToPlayPopup");
        popup._scenarioData = scenarioData;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		
		return popup;
	}
}
