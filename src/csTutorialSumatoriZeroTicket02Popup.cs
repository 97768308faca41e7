/*
 * A tutorial popup shown like the base popup that, on Start, sets the player status LoginCoin to
 * 3.
 */
using UnityEngine;

public class csTutorialSumatoriZeroTicket02Popup : csTutorialPopup
{
	new public static csTutorialPopup Show(string content)
	{
		csTutorialPopup prefab = csAssistFunc.LoadTargetProjectPrefab<csTutorialPopup>(C.MAINROOT(), "Tutorial", content);
		prefab.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csAssistFunc.ScaleAnimationShow(prefab.gameObject);
		// UIパネルのdepth変更
		int depth = csAssistFunc.getForegroundDepth();
		prefab.GetComponent<UIPanel>().depth = ++depth;
		return prefab;
	}
	
	/// <summary>
	/// Unity runs this once, before the popup's first frame update.
	/// </summary>
	void Start() {
		C.GM().GameInfo.StatusInfo.LoginCoin = 3;
	}
}
