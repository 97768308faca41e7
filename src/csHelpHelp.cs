/*
 * Plays the staggered entry animation for the list items in the help tab, after resetting the
 * scroll position.
 */
using UnityEngine;

public class csHelpHelp : MonoBehaviour {
	[SerializeField]
	private UIScrollView _scrollView;
	[SerializeField]
	private UIGrid _grid;
	[SerializeField]
	private UIPanel _panel;

	//==============================================================

	public void PlayMoveIn() {
		Debug.Log( "PlayMoveIn1" );
		_scrollView.ResetPosition();
		int index = 0;
		csThiefListItemBase[] components = _grid.gameObject.GetComponentsInChildren<csThiefListItemBase>();
		foreach( csThiefListItemBase component in components ) {
			// Delays step by 0.1 seconds per item and are clamped to at most 1. For example, item
			// 5 waits 0.5 seconds, and item 10 and later wait 1 second.
			component.MoveInDelay = Mathf.Clamp01( index * 0.1f );
			component.PlayMoveIn();

			index++;
			Debug.Log( "PlayMoveIn2 "+index );
		}
	}
}
