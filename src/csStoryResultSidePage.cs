/*
 * Declares the same serialized labels and csStoryResultPageSubList reference as csStoryResultPage
 * but no methods. Its behavior is only what csStoryResultBase provides, and these fields are just
 * inspector references.
 */
using UnityEngine;

public class csStoryResultSidePage : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------
	
	[SerializeField] private UILabel _labelLevelAfter		= null;
	[SerializeField] private UILabel _labelLevelBefore		= null;
	[SerializeField] private UILabel _labelKitaPoint		= null;
	[SerializeField] private UILabel _labelHP				= null;
	[SerializeField] private UILabel _labelDoubtSuccess		= null;
	[SerializeField] private UILabel _labelDoubtFail		= null;
	/// <summary>
	/// csStoryResultPageSubList itself only holds a grid and a scroll view.
	/// </summary>
	[SerializeField] private csStoryResultPageSubList _subList = null;
	[SerializeField] private UILabel _labelMessage01		= null;
	[SerializeField] private UILabel _labelResult			= null;
	[SerializeField] private UILabel _labelExp				= null;
	[SerializeField] private UILabel _labelExpPlus			= null;
    [SerializeField] private UILabel _labelUnlockStoryMessage = null;
	#endregion
}
