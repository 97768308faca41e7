/*
 * Opens a tips popup chosen by key from a prefab under the main root, and can replace closing with
 * an action supplied by the caller. showPopup returns null when the tagged root or the instance is
 * missing.
 */
using UnityEngine;
using System;

public class csSumatoriScenarioTipsPopup : csPopupComponentBase 
{
	private System.Action callback;


	/// <summary>
	/// Overrides OnBack to run the callback in place of closing; without one the popup closes.
	/// </summary>
	public override void OnBack()
	{
		if(callback != null)
			callback();
		else
			base.OnBack();
	}
	
	public static csSumatoriScenarioTipsPopup showPopup(string key, System.Action callback = null)
	{
		GameObject go = getPopup(key);
		if (go != null)
		{
			csSumatoriScenarioTipsPopup pop = go.GetComponent<csSumatoriScenarioTipsPopup>();
			pop.callback = callback;

			return pop;
		}
		
		return null;
	}

	private static GameObject getPopup(string key)
	{
		GameObject mainRoot = GameObject.FindWithTag("MainRoot");
		
		if (mainRoot == null)
		{
			Debug.Log ("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
			return null;
		}
		
		// The key "Story" gives a prefab path ending in "/Popup/SumatoriStoryPopup".
		string prefabPath = C.STR_PATH_PREFABS_PROJECT + "/Popup/Sumatori" + key + "Popup";
		
		return csPopupComponentBase.createInstance(mainRoot, prefabPath, 0f);
	}
}
