/*
 * Builds the inquiry result popup from a prefab under the main root and shows the message with
 * only the OK button. It scales the popup in from nearly zero and puts its panel one above the
 * current foreground depth.
 */
using UnityEngine;

/// <summary>
/// WEB問い合わせポップアップ
/// </summary>
public class csWebInquiryResultPopup : csPopup {

	/// <summary>
	/// ポップアップ表示
	/// </summary>
	public static csWebInquiryResultPopup show(string message)
	{
		// プレハブ生成
		csWebInquiryResultPopup instance = csAssistFunc.LoadProjectPrefab<csWebInquiryResultPopup>("Common", "WebInquiryResultPopup");
		
		// ルート取得.
		GameObject rootObj = GameObject.FindGameObjectWithTag("MainRoot");
		
		// 一番手前に配置.
		instance.transform.SetParent(rootObj.transform, false);
		// The negative z places the popup in front of other content under the root.
		csAssistFunc.LocalTransformSetZ(instance.transform, -630f);
		
		// メッセージセット.
		instance.SetMessage(message);

		// imgbtnNoはOn:OffでOff.
		instance.imgbtnOk.SetActive(true);
		instance.imgbtnNo.SetActive(false);
		instance.imgbtnYes.SetActive(false);

		// ポップ表示エフェクト.
		instance.transform.localScale = new Vector3(0.01f, 0.01f, 1);
		// The popup starts at 1% scale before ScaleAnimationShow runs on it.
		csAssistFunc.ScaleAnimationShow(instance.gameObject);
		
		// UIの深度セット（このポップアップは画面の最前面「PopupRoot」の下にいないと表示されないので）
		UIPanel panel  = instance.GetComponent<UIPanel>();
		panel.depth = csPopup.getForegroundDepth() + 1;
		
		return instance;
	}
}
