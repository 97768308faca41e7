/*
 * Fills a title label and its shadow with the current stage and scene numbers, substituted into a
 * localized template.
 */
using UnityEngine;
using System;

public class csStoryTitle : csStoryUserStatusPartsBase {
	[SerializeField]
	private UILabel _labelTitle = null;
	[SerializeField]
	private UILabel _labelTitleShadow = null;

	// Use this for initialization
	void Start () {
		this.ResetTitle();
	}


	public void ResetTitle() {
		if (this.Parent != null) {
			string stageNo = this.Parent.GM.GameInfo.CurrentStoryInfo.StageNoNum;
			string sceneNo = this.Parent.GM.GameInfo.CurrentStoryInfo.SceneNoNum;
			// "@d1" takes the stage number and "@d2" the scene number. Nothing is written while
			// Parent is null.
			string str  = csGameManager.GetString("ST000033").Replace("@d1", stageNo);

			str = str.Replace("@d2", sceneNo);

			this.SetTitle(str);
		}
	}

	private void SetTitle(string title) {
		this._labelTitle.text = title;
		this._labelTitleShadow.text = "[b]" + this._labelTitle.text;
	}
}
