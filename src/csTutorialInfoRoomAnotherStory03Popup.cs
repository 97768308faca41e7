/*
 * A tutorial popup that grants points on display. Show loads, scales in and layers the prefab like
 * the other tutorial popups. Start adds 500 to StatusInfo.AsPoint and shows the old and new totals
 * through one localized text with "@d" replaced.
 */
using UnityEngine;

public class csTutorialInfoRoomAnotherStory03Popup : csTutorialPopup
{
	[SerializeField]
	private UILabel _labelPointBefore;

	[SerializeField]
	private UILabel _labelPointAfter;


	public static new csTutorialPopup Show(string content)
	{
		csTutorialPopup res = csAssistFunc.LoadTargetProjectPrefab<csTutorialPopup>(C.MAINROOT(), "Tutorial", content);
		
		res.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		csAssistFunc.ScaleAnimationShow(res.gameObject);
		
		int depth = csAssistFunc.getForegroundDepth();
		res.GetComponent<UIPanel>().depth = ++ depth;
		
		return res;
	}

	private void Start()
	{
		// 表示処理で加算する
		int nowPoint = C.GM().GameInfo.StatusInfo.AsPoint;
		// Example: 1200 points now gives 1700 as the target.
		int targetPoint = nowPoint + 500;

		_labelPointBefore.text = csGameManager.GetString("TU000027").Replace("@d", nowPoint.ToString());
		_labelPointAfter.text = csGameManager.GetString("TU000027").Replace("@d", targetPoint.ToString());

		// Written back on every Start, so each showing of this popup adds another 500.
		C.GM().GameInfo.StatusInfo.AsPoint = targetPoint;

	}
}
