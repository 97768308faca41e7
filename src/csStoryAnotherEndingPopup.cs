/*
 * Popup with two choices, each of which moves to a story scene by a scenario master id and then
 * closes the popup through OnBack. Show loads the AnotherEndingPopup prefab under C.MAINROOT() and
 * stores both ids through SetData. It then puts its panel one depth above the current foreground
 * so it draws over what is already shown.
 */
using UnityEngine;


public class csStoryAnotherEndingPopup : csPopupComponentBase
{

	string anotherEndingSceMasterId;
	string anotherStorySceMasterId;

	public void OnPressedAnotherEndingButton()
	{
		// The id comes from SetData; the same call with the other stored id backs the second
		// button.
		GameHandlerDetectSec.moveToStory(anotherEndingSceMasterId, false, false, false, null, null);
		OnBack();
	}

	public void OnPressedAnotherStoryButton()
	{
		GameHandlerDetectSec.moveToStory(anotherStorySceMasterId, false, false, false, null, null);

		OnBack();
	}

	public static csStoryAnotherEndingPopup Show(string anotherEndingSceMasterId, string anotherStorySceMasterId)
	{
		csStoryAnotherEndingPopup page = csAssistFunc.LoadTargetProjectPrefab<csStoryAnotherEndingPopup>(
		                                                                               C.MAINROOT(), 
		                                                                               "StoryMapDetail", 
		                                                                               "AnotherEndingPopup"
		                                                                               );

		page.SetData(anotherEndingSceMasterId, anotherStorySceMasterId);

		int depth = csAssistFunc.getForegroundDepth();
		// Pre-increment makes the panel depth one more than getForegroundDepth, so a foreground
		// depth of 30 gives 31.
		page.GetComponent<UIPanel>().depth = ++depth;
		return page;
	}



	protected void SetData(string anotherEndingSceMasterId, string anotherStorySceMasterId)
	{
		this.anotherEndingSceMasterId = anotherEndingSceMasterId;
		this.anotherStorySceMasterId = anotherStorySceMasterId;
	}
}
