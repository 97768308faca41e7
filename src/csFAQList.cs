/*
 * Full-screen FAQ list. On Start it asks the server for the question-and-answer list and builds
 * one item in the grid for each entry. A tap on an item opens the coin or point detail popup for
 * marker entries, or an OK popup with the answer text. Awake hooks OnClose to the Android back
 * button and OnDestroy unhooks it. OnClose fades out, runs the base back handling, then fades back
 * in.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class csFAQList : csFullSCComponentBase 
{
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UIScrollView _scroll;
	[SerializeField] private UILabel _labelNone;

	public csFAQList() {}

	public static csFAQList createInstanceFromPrefab() {
		csFAQList result = csAssistFunc.LoadTargetProjectPrefab<csFAQList>(C.MAINROOT(), "FAQ", "FAQList");
		result.gameObject.GetComponent<UIPanel>().depth = csAssistFunc.getForegroundDepth() + 1;
		return result;
	}
	
	override protected void Awake() {
		base.Awake();
		SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.AddCheckBackButtonEvent(OnClose);

	}

	override protected void Start() 
	{
		base.Start();
		// The "none" label stays hidden until the response arrives, and receiveData shows it only
		// if the list is empty.
		_labelNone.alpha = 0f;
		_scroll.panel.depth = csAssistFunc.getForegroundDepth() + 1;
		sendGetQuestionAndAnswerList ();
	}

	void OnDestroy()
	{
		if(SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance != null) {
			SingletonMonoBehaviour<AndroidBackButtonEvent>.Instance.RemoveCheckBackButtonEvent(OnClose);
		}
	}

	public void OnClose()
	{
		csMoveSceneAnimation.FadeOutAlpha(anim => {
			base.OnBack();
			csMoveSceneAnimation.FadeInAlpha(null);
			if (anim != null) anim.Remove();
		});
	}

	private csFAQListItem addItem( int index, string title, string content ) 
	{
		csFAQListItem item = csFAQListItem.createInstanceFromPrefab();
		item.evTouchItem += new csFAQListItem.TouchItem(evTouchResourceItem);
		item.Init(title, content);
		item.gameObject.name = "FAQListItem " + index;
		
		_grid.AddChild(item.transform);
		
		return item;
	}

	private void evTouchResourceItem(String title, String content) {
		// Taps are ignored while the close button is animating.
		if (csThiefCloseButton.IsAnimating)
			return;

		// Content equal to a marker string opens a dedicated popup instead of showing that string.
		if (content.Equals("@CoinDetail")) {
			csGameManager.showPopupCoinDetail();
		}
		else if (content.Equals("@PointDetail")) {
			csGameManager.showPopupPointDetail();
		}
		else {
			csPopup.showPopupOK(string.Empty, title, content, (String callbackValue) => {}, null);
		}
	}

	#region API
	private void sendGetQuestionAndAnswerList() {
		string[] keys = { };

		GM.NetMgr.SendPacket(keys, csNetManager.Url_Type.HelpGetQuestionAndAnswerList, this.gameObject, receiveData);
	}

	bool receiveData(csNetManager.Url_Type type, string jsonStr) {
		// An empty response returns false, and any other response returns true even when the
		// result check fails.
		if (jsonStr == null || jsonStr.Equals(string.Empty)) return false;
		
		JSONObject json = new JSONObject(jsonStr);
		if (jsoUtil.jsoResultCheck(json)) {
			switch (type) {
			case csNetManager.Url_Type.HelpGetQuestionAndAnswerList: {
				
				float alpha = 1f;
				
				int question_and_answer_list_cnt = jsoUtil.jsoIntRead(json, "res_data", "question_and_answer_list_cnt");
				for (int i = 0; i < question_and_answer_list_cnt; i++) {
					
					string title = jsoUtil.jsoStringRead(json, "res_data", "question_and_answer_list", i, "title");
					string content = jsoUtil.jsoStringRead(json, "res_data", "question_and_answer_list", i, "content");
					
					csFAQListItem faq = addItem(i, title, content);	
					// Items slide in staggered by 0.1 per index, clamped to 1: item 3 gets 0.3 and
					// item 15 gets 1.0.
					faq.MoveInDelay = Mathf.Clamp01(i * 0.1f);
					faq.PlayMoveIn();
					// A single entry is enough to keep the "none" label hidden.
					alpha = 0f;
				}
				
				_labelNone.alpha = alpha;
				// The grid lays out all the new children before the scroll view is reset to its
				// start.
				_grid.Reposition();
				_scroll.ResetPosition();
				break;
			}}
		}
		return true;
	}
	#endregion
}
