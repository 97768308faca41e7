/*
 * A confirmation popup loaded from a prefab, shown without a black background. Yes or No passes
 * the choice to the callback given at creation, then closes the popup through OnBack.
 */
using UnityEngine;

public class csSumatoriStoryResultLiarsConfirmationPopup : csPopupComponentBase {

	public delegate void FinishedSelect(bool isYes);

	internal FinishedSelect _evFinishedSelect = null;

	public static csSumatoriStoryResultLiarsConfirmationPopup createInstanceFromPrefab(FinishedSelect ev)
	{
		var comp = csAssistFunc.LoadTargetProjectPrefab<csSumatoriStoryResultLiarsConfirmationPopup>(
				C.MAINROOT(), 
				"StoryResult",
				"StoryResultSumatoriLiarsConfirmation" );
		comp._evFinishedSelect = ev;

		return comp;
	}

	protected override void Awake()
	{
		// This is set before base.Awake so the base class sees it during its setup.
		_isDontAddBlackBackground = true;
		
		base.Awake();
	}

	public void OnYes()
	{
		if( _evFinishedSelect != null ) _evFinishedSelect( true );

		OnBack();
	}

	public void OnNo()
	{
		if( _evFinishedSelect != null ) _evFinishedSelect( false );

		OnBack();
	}
}
