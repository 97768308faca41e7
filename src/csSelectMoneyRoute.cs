/*
 * Shows route answers as a horizontally scrolling list of items created from a prefab. A blocker
 * object stops touches from setData until the intro clip ends. A touched item may first go through
 * a coin purchase popup. The chosen item is then tweened to the middle, plays its own animation,
 * and the close clip ends in evSelectedItem carrying the item's data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class csSelectMoneyRoute : MonoBehaviour {
	public delegate void SelectedItem(SelectData data);
	public event SelectedItem evSelectedItem;

	[SerializeField]
	private GameObject _objList;
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UIGrid _grid;
	[SerializeField]
	private UIPanel _panelFront;
	
	[SerializeField]
	private Animation _showAnimation;
	[SerializeField]
	private UILabel _labelQuestion;
	
	private bool _isAnimationNow;
	[SerializeField]
	private GameObject _objDontTouch;
	
	private csSelectMoneyRouteItem _selectedItem;
	
	public void setData(string question, List<SelectData> answerList, string actionId) {
		// Resets the list position and blocks touches before the grid is rebuilt.
		_objList.transform.position = Vector3.zero;
		_objDontTouch.SetActive( true );
		
		// Clears items left from the previous question, so calls do not stack entries.
		csAssistFunc.RemoveAllGridChildList( _grid );
		// Soft clip with a 4-pixel edge fade.
		_scrollView.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;
		_scrollView.GetComponent<UIPanel>().clipSoftness = new Vector2( 4.0f , 4.0f );
		Vector4 originRegion = _scrollView.GetComponent<UIPanel>().finalClipRegion;
		_scrollView.GetComponent<UIPanel>().finalClipRegion.Set( originRegion.x , originRegion.y , 300.0f , 200.0f );
		
		_labelQuestion.text = question;
		
		// Creates one route item per answer whose localId equals actionId, in list order.
		for( int i = 0 ; i < answerList.Count ; i++ )
		{
			SelectData item = answerList[i];
			if( false == item.localId.Equals( actionId ) )
			{
				continue;
			}
			
			this.addItem( item );
		}
		
		_scrollView.ResetPosition();
		// The grid is turned off during the intro and turned back on in finishedShowAnimation.
		_grid.enabled = false;

		_showAnimation.clip = _showAnimation.GetClip("SelectRoute");
		_showAnimation.Play();
		_isAnimationNow = true;
	}
	
	private void addItem(SelectData data) {
		// Each item gets its data before its Start runs, and Start builds its look from that data.
		csSelectMoneyRouteItem item = csAssistFunc.LoadTargetProjectPrefab<csSelectMoneyRouteItem>( C.MAINROOT(), "Story" , "SelectMoneyRouteItem" );
		item.setData( data );
		item.evTouchItem += evTouchedItem;
		_grid.AddChild( item.gameObject.transform , false );
	}

	public void finishedShowAnimation() {
		_grid.enabled = true;
		_isAnimationNow = false;
		_objDontTouch.SetActive( false );
	}

	public void finishedCloseAnimation() {
		StartCoroutine( sendEvent( _selectedItem.Data ) );
    }

	/// <summary>
	/// Moves the scroll view right by up to 10 units while its x is below -295, stopping exactly at
	/// -295. For example, from -300 the step becomes 5.
	/// </summary>
	public void OnScrollLeft() {
		float nowPosX = _scrollView.transform.localPosition.x;
		
		if( -295.0f > nowPosX )
		{
			float moveVal = 10.0f;
			
			if( nowPosX + moveVal > -295.0f )
			{
				moveVal = -295.0f - nowPosX;
			}
			
			_scrollView.MoveRelative( new Vector3(moveVal, 0.0f) );
		}
	}
	
	/// <summary>
	/// Moves left by up to 10 units while x is above -903, stopping at -903. For example, from -900
	/// the step becomes -3.
	/// </summary>
	public void OnScrollRight() {
		float nowPosX = _scrollView.transform.localPosition.x;
		
		if( -903.0f < nowPosX )
		{
			float moveVal = -10.0f;
			
			if( nowPosX + moveVal < -903.0f )
			{
				moveVal = -903.0f - nowPosX;
			}
			
			_scrollView.MoveRelative( new Vector3(moveVal, 0.0f) );
		}
	}
	
	/// <summary>
	/// Ignored while an animation runs. If popup info exists for the route's link and the coin
	/// check fails, a popup is shown instead. Picking the route or finishing a coin purchase both
	/// carry on with the selection, and cancel leaves the list as it was.
	/// </summary>
	private void evTouchedItem(csSelectMoneyRouteItem item) {
		if (_isAnimationNow) {
			return;
		}
		
		csSetPopupParser.csSetPopupInfo getInfo = C.GM().StrMgr.SetPopup.getSetPopupInfoWithRouteSelectId( item.Data.link );
		if( false == object.ReferenceEquals( getInfo, null ) && false == csRecommandCoinMoneyPopup.IsHaveRecommandCoin( C.GM() , getInfo ) )
		{
			csRecommandRouteMoneyPopup recommandPopup = csRecommandRouteMoneyPopup.createInstanceFromPrefab();
			recommandPopup.setData( getInfo );
			recommandPopup.setLock( item.ItemType );
			recommandPopup.evSelectRouteItem += delegate() {
				this.touchItemProc( item );
			};
			
			recommandPopup.evFinishedBuyCoin += delegate() {
				this.touchItemProc( item );
			};
			
			recommandPopup.evCancel += delegate() {
			};
		}
		else
		{
			this.touchItemProc( item );
		}
	}
	
	/// <summary>
	/// Blocks input and tweens the list's x to the negated world x of the item over 0.3 s. The item
	/// is stored so that finishedItemMoveToCenter and finishedCloseAnimation can use it.
	/// </summary>
	private void touchItemProc(csSelectMoneyRouteItem item) {
		_isAnimationNow = true;
		_objDontTouch.SetActive( true );
		
		iTweenManager.MoveToX( -item.transform.position.x, 0.3f, _objList.gameObject, "linear", "finishedItemMoveToCenter", gameObject );

		_selectedItem = item;
	}
	
	private void finishedItemMoveToCenter()
	{
		// Clipping is turned off before the item's own animation, so the item is drawn outside the
		// scroll panel's region.
		_scrollView.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.None;
		
		_selectedItem.StartSelectedAnimation();
		
		_showAnimation.clip = _showAnimation.GetClip("SelectRouteClose");
		_showAnimation.Play();
	}

	

	private IEnumerator sendEvent(SelectData data) {
		yield return new WaitForSeconds(0.1f);
		if (evSelectedItem != null) {
			evSelectedItem( data );
		}
	}
}
