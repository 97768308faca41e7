/*
 * Holds only the serialized grid and scroll view references for a result sub-list, with no
 * behavior.
 */
using UnityEngine;

public class csStoryResultPageSubList : MonoBehaviour {
	
	#region -- enum & event -----------------------------------

	// none.
	
	#endregion
	
	
	#region -- member variable define -------------------------
	
	[SerializeField] UIGrid _grid = null;
	[SerializeField] UIScrollView _scrollView = null;

	#endregion
}
