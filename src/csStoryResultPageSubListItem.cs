/*
 * A result view that only declares serialized thumbnail texture and label references, adding no
 * behavior to csStoryResultBase.
 */
using UnityEngine;

public class csStoryResultPageSubListItem : csStoryResultBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------

	[SerializeField] private UITexture		_texThumb		= null;
	[SerializeField] private UILabel		_labelTest		= null;
	#endregion
}
