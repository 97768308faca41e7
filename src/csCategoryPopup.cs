/*
 * Builds a popup with one image button per row of the category table and opens that row's link
 * when a button is tapped. The static factory loads the prefab under the main root and lifts its
 * panel above the current foreground. It then fills the grid by cloning a template button for each
 * table row. A dictionary keyed by each cloned button carries the link from setup to the click
 * handler.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup of the category table (t_category_popup): one button image per row; tapping one opens its
/// link.
/// </summary>
public class csCategoryPopup : csPopupComponentBase
{
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UITexture _templateButton;

	private Dictionary<GameObject, string> _links = new Dictionary<GameObject, string>();

	public static csCategoryPopup createInstanceFromPrefab()
	{
		// setData runs only after the panel depth is set, so the popup is already on top when its
		// buttons are built.
		csCategoryPopup popup = csAssistFunc.LoadTargetProjectPrefab<csCategoryPopup>(C.MAINROOT(), "Common", "CategoryPopup");
		UIPanel panel = popup.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = csAssistFunc.getForegroundDepth() + 1;
		}
		popup.setData();
		return popup;
	}

	private void setData()
	{
		Dictionary<string, Dictionary<string, string>> dic = C.GM().StrMgr.CategoryPopup.Dic;
		// With no table loaded, the popup stays open with an empty grid.
		if (dic == null)
		{
			return;
		}
		// The template is switched on while it is cloned so the copies start active. It is hidden
		// again afterwards so only the copies show.
		_templateButton.gameObject.SetActive(true);
		foreach (KeyValuePair<string, Dictionary<string, string>> pair in dic)
		{
			GameObject obj = NGUITools.AddChild(_grid.gameObject, _templateButton.gameObject);
			obj.name = "Category " + pair.Key;
			UITexture tex = obj.GetComponent<UITexture>();
			string path;
			if (pair.Value.TryGetValue(csCategoryPopupParser.kKEY_TEXTURE_BTN_PATH, out path) && !string.IsNullOrEmpty(path))
			{
				// A row with no texture path keeps the template's texture.
				tex.mainTexture = ResourcesLoadFromLocal.loadTexFromDocZmgFile(path);
			}
			string link;
			pair.Value.TryGetValue(csCategoryPopupParser.kKEY_LINK, out link);
			// A row without a link is still stored, as null. Tapping it then does nothing, because
			// OnSelectCategory skips empty links.
			_links[obj] = link;
			UIEventListener.Get(obj).onClick += OnSelectCategory;
		}
		_templateButton.gameObject.SetActive(false);
		_grid.Reposition();
	}

	private void OnSelectCategory(GameObject go)
	{
		string link;
		if (_links.TryGetValue(go, out link) && !string.IsNullOrEmpty(link))
		{
			Application.OpenURL(link);
		}
	}

	public void OnClose()
	{
		OnBack();
	}
}
