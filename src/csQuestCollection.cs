/*
 * Shows the investigation item collection as one label row per series, reading "title
 * owned/total". For example, a series with 3 of its 8 items owned shows "title 3/8". The factory
 * loads the page under the main root and builds the rows from the given series list. A dictionary
 * from each row object to its series lets a tap open that series' page. Closing through OnBack
 * runs the OnClose callback before the base close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The investigation item collection: one row per series with how many of its items are owned.
/// Tapping a row opens that series (csQuestSeries). OnClose runs when the page closes.
/// </summary>
public class csQuestCollection : csFullSCComponentBase
{
	[SerializeField] private UIGrid _grid;
	[SerializeField] private UILabel _templateItem;

	public Action OnClose = null;

	private Dictionary<GameObject, csQuestSeriesInfo> _rows = new Dictionary<GameObject, csQuestSeriesInfo>();

	public static csQuestCollection createInstanceFromPrefab(List<csQuestSeriesInfo> seriesList)
	{
		csQuestCollection instance = csAssistFunc.LoadTargetProjectPrefab<csQuestCollection>(C.MAINROOT(), "Quest", "QuestCollection");
		instance.setData(seriesList);
		return instance;
	}

	private void setData(List<csQuestSeriesInfo> seriesList)
	{
		// The template is active during cloning so the copies start active, then it is hidden
		// again.
		_templateItem.gameObject.SetActive(true);
		// A null list gives an empty grid instead of an error.
		if (seriesList != null)
		{
			foreach (csQuestSeriesInfo series in seriesList)
			{
				GameObject obj = NGUITools.AddChild(_grid.gameObject, _templateItem.gameObject);
				obj.name = "CollectionSeries " + series.seriesId;
				int have = series.itemList.FindAll((x) => { return x.IsHave(); }).Count;
				obj.GetComponent<UILabel>().text = series.title + " " + have + "/" + series.itemList.Count;
				_rows[obj] = series;
				UIEventListener.Get(obj).onClick += OnSelectSeries;
			}
		}
		_templateItem.gameObject.SetActive(false);
		_grid.Reposition();
	}

	private void OnSelectSeries(GameObject go)
	{
		csQuestSeriesInfo series;
		if (_rows.TryGetValue(go, out series))
		{
			csQuestSeries.createInstanceFromPrefab(series);
		}
	}

	protected override void OnBack()
	{
		// OnClose is called before base.OnBack, so the callback runs while the page still exists.
		if (OnClose != null)
		{
			OnClose();
		}
		base.OnBack();
	}

	public void OnPressedClose()
	{
		OnBack();
	}
}
