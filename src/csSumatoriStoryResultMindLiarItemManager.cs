/*
 * Owns the set of liar items and turns raw touch states into grabs, drags and drops. Init builds
 * one item per liar, lays them out in a grid and leaves a faint copy at each slot.
 * UpdateTouchState routes each state to one handler, only one item is held at a time, and on
 * release the drop is tested against the mind and body targets. TouchUp keeps the two slots
 * consistent by swapping items or sending them home, and reports each change through OnMind and
 * OnBody, where null means a slot was emptied.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マインドライアゲーム用のキャラクターアイテムのマネージャー.
/// タッチ入力に関する処理を集約している.
/// </summary>
public class csSumatoriStoryResultMindLiarItemManager : csTouchItemManager
{
	/// <summary>
	/// マインドの的.
	/// </summary>
	[SerializeField]
	private UIWidget _mindArea;

	/// <summary>
	/// マインドの的の位置調整.
	/// </summary>
	[SerializeField]
	private Vector3 _mindPosition;

	/// <summary>
	/// ボディの的.
	/// </summary>
	[SerializeField]
	private UIWidget _bodyArea;

	/// <summary>
	/// ボディの的の位置調整.
	/// </summary>
	[SerializeField]
	private Vector3 _bodyPosition;

	/// <summary>
	/// アイテムのグリッド.
	/// </summary>
	[SerializeField]
	private csSumatoriStoryResultMindLiarItemGrid _itemGrid;

	/// <summary>
	/// アイテムを配置時の親.
	/// </summary>
	[SerializeField]
	private Transform _transformItems;

	/// <summary>
	/// ダミーを配置しているときの親.
	/// </summary>
	[SerializeField]
	private Transform _transformDummys;

	/// <summary>
	/// アイテム.
	/// </summary>
	[SerializeField]
	private csSumatoriStoryResultMindLiarItem _liarTemplate;

	/// <summary>
	/// マインドが変わったとき.
	/// </summary>
	public System.Action<csSumatoriLiarInfo.Liar> OnMind;

	/// <summary>
	/// ボディが変わったとき.
	/// </summary>
	public System.Action<csSumatoriLiarInfo.Liar> OnBody;

	/// <summary>
	/// 現在動かしているItem.
	/// </summary>
	private csSumatoriStoryResultMindLiarItem _currentMovingItem;

	/// <summary>
	/// マインドのアイテム.
	/// </summary>
	private csSumatoriStoryResultMindLiarItem _selectedMindItem;

	/// <summary>
	/// ボディのアイテム.
	/// </summary>
	private csSumatoriStoryResultMindLiarItem _selectedBodyItem;

	/// <summary>
	/// ライアーアイテムたち.
	/// </summary>
	private List<csSumatoriStoryResultMindLiarItem> _liarItems;

	/// <summary>
	/// マインドの的の位置.
	/// </summary>
	public Vector3 MindPosition { get { return _mindArea.transform.localPosition + _mindPosition; } }

	/// <summary>
	/// ボディの的の位置.
	/// </summary>
	public Vector3 BodyPosition { get { return _bodyArea.transform.localPosition + _bodyPosition; } }

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(List<csSumatoriLiarInfo.Liar> liarList)
	{
		// Init can be called again; it clears all selections and destroys items and dummies left
		// by an earlier call before rebuilding.
		_currentMovingItem = null;
		_selectedMindItem = null;
		_selectedBodyItem = null;

		// The template is active while cloning so that each clone starts active; it is hidden
		// again below so it never shows as an item.
		_liarTemplate.gameObject.SetActive(true);

		if (_liarItems != null)
		{
			foreach (var li in _liarItems) {
				Destroy(li.gameObject);
			}

			_liarItems.Clear();
		}

		foreach (var dummy in _transformDummys.GetComponentsInChildren<UITexture>()) {
			Destroy(dummy.gameObject);
		}
		
		var thumbWidth = 0f;
		var thumbHeight = 0f;

		var list = new List<csSumatoriStoryResultMindLiarItem>();
		for (int i=0; i<liarList.Count; ++i) {

			var liar = liarList[i % liarList.Count];
			var liarItem = Instantiate(_liarTemplate) as csSumatoriStoryResultMindLiarItem;
			liarItem.SetLiar(liar);
			liarItem.gameObject.name = "LiarItem" + i.ToString("0000") +"_"+ liar.charNo;
			liarItem.transform.SetParent(_itemGrid.transform, false);
			list.Add(liarItem);

			// A cell is the largest thumbnail in each dimension plus 10, so thumbnails 128 and 140
			// wide give 150-wide cells; an empty list leaves 10 by 10.
			thumbWidth  = Mathf.Max(thumbWidth, liarItem.Thumbnail.width);
			thumbHeight = Mathf.Max(thumbHeight, liarItem.Thumbnail.height);
		}

		_itemGrid.cellWidth = thumbWidth + 10f;
		_itemGrid.cellHeight = thumbHeight + 10f;
		_liarItems = list;

		_liarTemplate.gameObject.SetActive(false);

		// 再配置.
		_itemGrid.Reposition();

		// 親の変更をする.
		foreach (var liarItem in list) {

			// 親をアイテム配置親に変更する.
			liarItem.transform.SetParent(_transformItems, true);

			// このタイミングでダミーを作成する（位置を合わせるため）.
			var dummyThumb = Instantiate(liarItem.Thumbnail) as UITexture;
			// The copy sits behind everything at depth -1 with alpha 0.4 and takes the item's
			// local position, so it stays behind as a slot marker when the item is dragged away.
			dummyThumb.gameObject.transform.SetParent(_transformDummys, true);
			dummyThumb.alpha = 0.4f;
			dummyThumb.depth = -1;
			dummyThumb.transform.localPosition = liarItem.transform.localPosition;
			dummyThumb.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// タッチ状態の更新.
	/// </summary>
	protected override void UpdateTouchState(TouchState touchState)
	{
		// Each state goes to exactly one handler, checked in the order down, up, drag.
		if (touchState.IsTouchDown) {
			TouchDown(touchState);
		} else if (touchState.IsTouchUp) {
			TouchUp(touchState);
		} else if (touchState.IsDragging) {
			Dragging(touchState);
		}
	}

	/// <summary>
	/// タッチ開始.
	/// </summary>
	private void TouchDown(TouchState touchState)
	{
		// すでに何かを動かしている場合
		if (_currentMovingItem != null) return;

		// 掴めるアイテムかを確認する.
		_currentMovingItem = _liarItems.Find(x => x.InRect(touchState.ToLocalCursorPosition()));

		// 掴んだアイテムがあればタッチイベントを渡す.
		if (_currentMovingItem != null) {
			// Find returns the first item in list order whose rect holds the cursor, and InRect
			// skips items still animating; with no hit nothing is held, and later drags and drops
			// are ignored.
			_currentMovingItem.TouchDown(touchState);
		}
	}

	/// <summary>
	/// タッチ終了.
	/// </summary>
	private void TouchUp(TouchState touchState)
	{
		// 掴んでいるアイテムがなければ、処理を終了する.
		if (_currentMovingItem == null) {
			return;
		}

		// タッチ終了処理を行う.
		_currentMovingItem.TouchUp(touchState);

		// 衝突判定.
		var isCollideMindArea = IsCollide(_mindArea, _currentMovingItem.widget);
		// A hit means the rects overlap, not that the cursor lies inside a target, so an item that
		// only partly covers a target still counts.
		var isCollideBodyArea = IsCollide(_bodyArea, _currentMovingItem.widget);

		// 双方衝突している場合判定.
		if (isCollideMindArea && isCollideBodyArea) {
			// If the item touches both targets, the nearer target wins by centre distance; an
			// equal distance goes to the body.
			var mindDist = Vector3.Distance(_mindArea.transform.localPosition, _currentMovingItem.transform.localPosition);
			var bodyDist = Vector3.Distance(_bodyArea.transform.localPosition, _currentMovingItem.transform.localPosition);
			if (mindDist < bodyDist) {
				isCollideBodyArea = false;
			} else {
				isCollideMindArea = false;
			}
		}
		
		// どちらにも衝突していない場合 && 今コレを選択中だったら.
		if (!isCollideMindArea && !isCollideBodyArea) {
			// The item's own TouchUp has already sent it home, so only the slot it held needs
			// emptying.
			if (_currentMovingItem == _selectedMindItem) {
				_selectedMindItem = null;
				if (OnMind != null) OnMind(null);
			}
			if (_currentMovingItem == _selectedBodyItem) {
				_selectedBodyItem = null;
				if (OnBody != null) OnBody(null);
			}
		}

		// マインドの的と衝突している場合.
		if (isCollideMindArea) {
			if (_selectedMindItem != null) {

				if (_currentMovingItem != _selectedMindItem) {
					// A different item already in the mind slot is sent home; dropping the same
					// item again only re-centres it.
					_selectedMindItem.MoveToOriginalPosition(true);
				}

			}

			// 今コレを選択中だったら、それをボディの的へ移動させる判定.
			if (_currentMovingItem == _selectedBodyItem) {
				// Dropping the body item on the mind swaps the two: with A in mind and B in body,
				// dropping B moves A to the body target, reports A as body and makes B the mind;
				// if the mind was empty, the body is reported empty. A's MoveAnimation here
				// replaces the move home started just above.
				_selectedBodyItem = _selectedMindItem;
				if (_selectedBodyItem != null) {
					_selectedBodyItem.MoveAnimation(BodyPosition);
					if (OnBody != null) OnBody(_selectedBodyItem.liar);
				} else {
					if (OnBody != null) OnBody(null);
				}
			}

			_selectedMindItem = _currentMovingItem;
			if (OnMind != null) OnMind(_selectedMindItem.liar);

			// This replaces the return-home tween that the item's TouchUp started.
			_selectedMindItem.MoveAnimation(MindPosition);
		}

		// ボディの的と衝突している場合.
		if (isCollideBodyArea) {
			if (_selectedBodyItem != null) {
				
				if (_currentMovingItem != _selectedBodyItem) {
					_selectedBodyItem.MoveToOriginalPosition(true);
				}

			}
			
			// 今コレを選択中だったら、それをマインドの的へ移動させる判定.
			if (_currentMovingItem == _selectedMindItem) {
				// Mirror of the mind case: dropping the mind item on the body swaps it with the
				// current body item, or empties the mind if the body was empty.
				_selectedMindItem = _selectedBodyItem;
				if (_selectedMindItem != null) {
					_selectedMindItem.MoveAnimation(MindPosition);
					if (OnMind != null) OnMind(_selectedMindItem.liar);
				} else {
					if (OnMind != null) OnMind(null);
				}
			}
			
			_selectedBodyItem = _currentMovingItem;
			if (OnBody != null) OnBody(_selectedBodyItem.liar);
			
			_selectedBodyItem.MoveAnimation(BodyPosition);
		}

		// 終了したら保持を解除する.
		_currentMovingItem = null;
	}

	/// <summary>
	/// ドラッグ中.
	/// </summary>
	private void Dragging(TouchState touchState)
	{
		if (_currentMovingItem == null) {
			return;
		}

		_currentMovingItem.Dragging(touchState);
	}

	/// <summary>
	/// ウィジェットa と b の当たり判定を確認する.
	/// </summary>
	private bool IsCollide(UIWidget a, UIWidget b)
	{
		// Both rects are built as in the item's GetRect, from corners relative to each widget
		// shifted by its local position, and are then tested for overlap.
		Rect rectA = new Rect(
			a.localCorners[0].x, a.localCorners[0].y, 
			a.localCorners[2].x - a.localCorners[0].x, 
			a.localCorners[2].y - a.localCorners[0].y);
		rectA.x += a.transform.localPosition.x;
		rectA.y += a.transform.localPosition.y;
		
		Rect rectB = new Rect(
			b.localCorners[0].x, b.localCorners[0].y, 
			b.localCorners[2].x - b.localCorners[0].x, 
			b.localCorners[2].y - b.localCorners[0].y);
		rectB.x += b.transform.localPosition.x;
		rectB.y += b.transform.localPosition.y;

		return rectA.Overlaps(rectB);
	}
}
