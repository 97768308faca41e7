/*
 * Offers replay, continue or close, with each button running its own callback, if set, before
 * closing the popup. Show loads the prefab at 0.01 scale on x and y, stores the three callbacks
 * and puts the panel one above the foreground depth.
 */
using UnityEngine;
using System;

public class csSumatoriReplayOrContinuePopup : csPopupComponentBase
{
	public System.Action OnReplay;
	public System.Action OnContinue;
	
	public void OnPressedCloseButton()
	{
		if(te != null) te();

        OnBack();
	}
	
	public void OnPressedReplayButton()
	{
		if(OnReplay != null) OnReplay();
        OnBack();
	}
	
	public void OnPressedContinueButton()
	{
		if(OnContinue != null) OnContinue();
        OnBack();
	}
	
	public static csSumatoriReplayOrContinuePopup Show(System.Action replayCallback, System.Action continueCallback, System.Action CancelCallback = null)
	{
		csSumatoriReplayOrContinuePopup popup = csAssistFunc.LoadTargetProjectPrefab<csSumatoriReplayOrContinuePopup>(C.MAINROOT(), "Popup", "SumatoriReplayOrContinuePopup");

		popup.transform.localScale = new Vector3(0.01f, 0.01f, 1f);

		popup.OnReplay = replayCallback;
		popup.OnContinue = continueCallback;
		popup.te = CancelCallback;
		
		int depth = csAssistFunc.getForegroundDepth();
		popup.GetComponent<UIPanel>().depth = ++depth;
		return popup;
	}
	
}
