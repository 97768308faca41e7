/*
 * FAQ row that holds the title and answer given to Init. It shows the title once Start runs and
 * raises evTouchItem with both strings when clicked.
 */
using UnityEngine;
using System;

public class csFAQListItem : csThiefListItemBase
{
	public delegate void TouchItem(String title, String content);
	public event TouchItem evTouchItem;

	[SerializeField] private UILabel _labelTitle;

	private String _title;
	private String _content;

	public static csFAQListItem createInstanceFromPrefab()
	{
		csFAQListItem popup = 
			csAssistFunc.LoadTargetProjectPrefab<csFAQListItem>(C.MAINROOT(), "FAQ", "FAQListItem");
		return popup;
	}

	void Start()
	{
		// Init has to run before Start, or the label shows a null title.
		UpdateView(_title);
	}

	public void Init(String title, String content) {
		_title = title;
		_content = content;
	}

	void UpdateView(String title) {
		_labelTitle.text = _title;
	}

	void OnClick() {
		if (evTouchItem != null) evTouchItem(_title, _content);
	}
}
