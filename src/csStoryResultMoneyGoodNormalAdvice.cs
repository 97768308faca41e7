/*
 * Uses the advice screen from csStoryResultMoneyAdviceBase unchanged, adding no fields or behavior
 * of its own.
 */
using UnityEngine;

public class csStoryResultMoneyGoodNormalAdvice : csStoryResultMoneyAdviceBase {

	#region -- enum & event -----------------------------------

    // none.

    #endregion
	
	
    #region -- member variable define -------------------------

	#endregion

    #region -- UnityFunction ----------------------------------

   
    #endregion
}
