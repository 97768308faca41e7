/*
 * Wrap-content list that logs each item index as it is refreshed.
 */
using UnityEngine;

public class csEndlessPicker : UIWrapContent
{
	long prevIndex ;
	
	protected override void UpdateItem (Transform item, int index)
	{
		base.UpdateItem (item, index);
		Debug.Log (index);
	}
}
