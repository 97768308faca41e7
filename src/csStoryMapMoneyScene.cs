/*
 * Shows the scene items of one stage in a grid of four per row, from at most its first eight
 * scenes, and passes the chosen scene to Parent.evSelectScene. ShowPage fades in and calls
 * DrawItems, which builds items only when none exist yet; PrevPage destroys them so the next stage
 * gets new ones. Tapping an item stores it as the selection and calls NextPage.
 * ZoomToCurrentItemAnimation tweens a given object toward the selected item, with evZoomUpdate
 * driven by a value from 0 to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ストーリーマップマネー:シーンの内部スクリーン.
/// </summary>
public class csStoryMapMoneyScene : csStoryMapMoneyBase
{
	/// <summary>
	/// 最大アイテム数.
	/// </summary>
	private const int kITEM_MAX = 8;

	/// <summary>
	/// 1行の最大アイテム数
	/// </summary>
	private const int kITEM_MAX_PER_LINE = 4;

	[SerializeField]
	private UIWidget	_widgetItem;	// アイテムルート

	private Vector3 _zoomFromPos;
	private Vector3 _zoomToPos;
	private GameObject _moveObject;

	/// <summary>
	/// 選択されたシーンアイテムスクリプト.
	/// </summary>
	private csStoryMapMoneySceneItem _selectedSceneItem;

	/// <summary>
	/// 選択されたシーンデータ.
	/// </summary>
	private MoneySceneData _selectedSceneData;

	/// <summary>ズーム時の拡大率.</summary>
	public float zoomScale = 2.5f;
	/// <summary>ズーム時の所要時間.</summary>
	public float zoomDuration = 0.8f;
	/// <summary>ズーム開始遅延時間.</summary>
	public float zoomDelay = 0.2f;
	/// <summary>ズームのイージングタイプ.</summary>
	public iTween.EaseType zoomEaseType = iTween.EaseType.easeOutCubic;

	/// <summary>
	/// プロパティ：選択されたシーンアイテムスクリプト.
	/// </summary>
	public csStoryMapMoneySceneItem SelectedSceneItem
	{
		get
		{
			return _selectedSceneItem;
		}
	}

	/// <summary>
	/// プロパティ：選択されたシーンデータ.
	/// </summary>
	public MoneySceneData SelectedSceneData
	{
		get
		{
			return _selectedSceneData;
		}
	}

	/// <summary>
	/// ページ表示.
	/// </summary>
	/// <param name="stageData">Stage data.</param>
	public void ShowPage(MoneyStageData stageData)
	{
		fadeIn(null);

		DrawItems(stageData);
	}

	/// <summary>
	/// アイテム描画.
	/// </summary>
	/// <param name="stageData">Stage data.</param>
	public void DrawItems(MoneyStageData stageData)
	{
		_selectedSceneData = null;
		csStoryMapMoneySceneItem[] items = _widgetItem.gameObject.GetComponentsInChildren<csStoryMapMoneySceneItem>();
		// Existing items are left as they are; PrevPage destroys them so the next call builds new
		// ones.
		if(items.Length == 0)
		{
			List<csStoryMapMoneySceneItem> itemList = new List<csStoryMapMoneySceneItem>();
			// Only the first kITEM_MAX entries are examined and IsDobon ones among them are
			// skipped, so fewer than eight may appear and name suffixes can skip numbers, e.g. 01
			// then 03.
			for(int i=0; i<stageData.SceneDataList.Count && i < kITEM_MAX;++i)
			{
				MoneySceneData data = stageData.SceneDataList[i];
				if(data.IsDobon == true) {
					continue;
				}

				csStoryMapMoneySceneItem item = csStoryMapMoneySceneItem.getItem(_widgetItem.gameObject, data);
				item.name += ((i+1).ToString("00"));
				item.evSceneItemSelect += evSceneItemSelect;
				itemList.Add(item);
			}
			this.RepositionItems(itemList);
		}
	}

	/// <summary>
	/// アイテムの配置.
	/// </summary>
	/// <param name="items">Items.</param>
	private void RepositionItems(System.Collections.Generic.List<csStoryMapMoneySceneItem> items)
	{
		if(0 < items.Count)
		{
			// The first item's centre sits at the widget's top-left corner and every cell uses the
			// first item's size. Example: widget 800x400 and item 180x100 give start (-310, 150)
			// and pitch (200, 104), so index 5 (column 1, row 1) lands at (-110, 46).
			Vector2 offsetFromStart = new Vector2(-(_widgetItem.width*0.5f) + (items[0].Widget.width*0.5f), (_widgetItem.height*0.5f) - (items[0].Widget.height*0.5f));
			Vector2 pitch = new Vector2(_widgetItem.width/(float)kITEM_MAX_PER_LINE, items[0].Widget.height + 4);

			for(int i=0; i<items.Count; i++)
			{
				csStoryMapMoneySceneItem item = items[i];

				int posColumn = i % kITEM_MAX_PER_LINE;
				int posRow = i / kITEM_MAX_PER_LINE;

				Vector3 pos = item.gameObject.transform.localPosition;
				pos.x = offsetFromStart.x + (posColumn * pitch.x);
				pos.y = offsetFromStart.y - (posRow * pitch.y);

				item.gameObject.transform.localPosition = pos;
			}
		}
	}

	/// <summary>
	/// 前のページに戻る.
	/// </summary>
	protected override bool PrevPage()
	{
		if(base.PrevPage())
		{
			// Destroying the items lets the next DrawItems call rebuild them for whichever stage
			// is shown.
			csStoryMapMoneySceneItem[] items = _widgetItem.gameObject.GetComponentsInChildren<csStoryMapMoneySceneItem>();
			foreach(csStoryMapMoneySceneItem item in items)
			{
				GameObject.Destroy(item.gameObject);
			}

			_selectedSceneItem = null;

			_selectedSceneItem = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// 次のページへ進む.
	/// </summary>
	public override bool NextPage()
	{
		return Parent.evSelectScene(this.SelectedSceneData);
	}

	/// <summary>
	/// 現在選んでいるシーンをズームする.
	/// </summary>
	public void ZoomToCurrentItemAnimation(GameObject moveObject)
	{
		if(_selectedSceneItem != null)
		{
			_moveObject = moveObject;
			_zoomFromPos = _moveObject.transform.localPosition;
			// Does nothing without a selected item; the target is the item's position plus the
			// widget's local position.
			_zoomToPos = _selectedSceneItem.gameObject.transform.localPosition + _widgetItem.transform.localPosition;
			iTweenManager.PlayWithHashTable (0.0f, 1.0f, zoomDuration, zoomDelay, "evZoomUpdate", this.zoomEaseType.ToString(), iTween.LoopType.none, this.gameObject, "evZoomEnd", this.gameObject);
		}
	}

	/// <summary>
	/// itween ズームアニメーション進行中の処理.
	/// </summary>
	/// <param name="v">v.</param>
	private void evZoomUpdate(float v)
	{
		// Position ends at minus the target times zoomScale, so the target point reaches the
		// origin once scaled; e.g. target (100, 50) with scale 2.5 ends at (-250, -125). Z scale
		// stays 1.
		_moveObject.transform.localPosition = Vector3.Lerp(_zoomFromPos, -this._zoomToPos * zoomScale, v);
		_moveObject.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(zoomScale, zoomScale, 1f), v);
	}

	/// <summary>
	/// itween ズームアニメーション終了時の処理.
	/// </summary>
	private void evZoomEnd()
	{
	}

	#region イベント
	/// <summary>
	/// シーンアイテム選択.
	/// </summary>
	/// <param name="item">Item.</param>
	private void evSceneItemSelect(csStoryMapMoneySceneItem item)
	{
		// The selection is stored before NextPage, which hands SelectedSceneData to the parent.
		_selectedSceneItem = item;
		_selectedSceneData = item.CurrentData;
		this.NextPage();
	}
	#endregion
}
