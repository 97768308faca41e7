/*
 * Reports a successful purchase and lets the player either play the bought story or close. Show
 * stores the file data. The play button moves to that stage as a side story, with flags derived
 * from the file's NextType, and then closes the popup.
 */
using UnityEngine;
using System;

public class csSumatoriSucessBuyingAS : csPopupComponentBase
{
	[Header("Label")]
	public UILabel TitleLabel;
	public System.Action OnComplete;
	
	
	private SumatoriFileData fileData;

	public static csSumatoriSucessBuyingAS Show(SumatoriFileData fileData)
	{
		csSumatoriSucessBuyingAS popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriSucessBuyingAS>(C.MAINROOT(), "Popup", "SumatoriSucessBuyingAS");

		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
		popup.fileData = fileData;

		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		return popup;
	}
	
	public void OnPressedCancelButton()
	{
		OnBack();
	}
	
	public void OnPressedPlayButton()
	{
		// At most one flag can be true; NextType quiz gives false, false, true.
		GameHandlerSumatori.moveToAsStory(fileData.SceStageId,((fileData.NextType == SumatoriNextType.liar) ? true : false),((fileData.NextType == SumatoriNextType.mindliar) ? true : false),((fileData.NextType == SumatoriNextType.quiz) ? true : false),StoryType.SIDESTORY);
		OnBack();
	}
	
}
