/*
 * Creates a tips popup under the object tagged "MainRoot" from a prefab path built from the key.
 * It stores an optional callback that runs when the popup's back action fires, and returns null if
 * no such object exists.
 */
using UnityEngine;

public class csDetect2ScenarioTipsPopup : csPopupComponentBase 
{
	System.Action callback;

	public csDetect2ScenarioTipsPopup() {}

	override public void OnBack() {
		if (callback != null) callback ();
	}

	static public csDetect2ScenarioTipsPopup showPopup(string key, System.Action callback = null) {
		GameObject popup = getPopup(key);
		if (popup != null) {
			var result = popup.GetComponent<csDetect2ScenarioTipsPopup>();
			result.callback = callback;
			return result;
		}
		return null;
	}

	static private GameObject getPopup(string key) {
		GameObject mainRoot = GameObject.FindWithTag("MainRoot");
		if (mainRoot == null) {
			Debug.Log("$$$$$$$$$$$$ Set Tag!!! MainPanel $$$$$$$$$$$$$$");
			return null;
		}
		
		// For key "Intro" the prefab path ends in "/Common/Detect2IntroPopup".
		string popupPath = C.STR_PATH_PREFABS_PROJECT + "/Common/Detect2" + key + "Popup";
		return csPopupComponentBase.createInstance(mainRoot, popupPath, 0f);
	}
}
