using UnityEngine;

/// <summary>
/// Grid used by the story history and introduction popups: AddChild parents the item under the
/// grid and lays the children out again.
/// </summary>
public class csUIGrid : UIGrid
{
	public new void AddChild(Transform trans)
	{
		if (trans == null)
		{
			return;
		}
		trans.parent = transform;
		trans.localScale = Vector3.one;
		Reposition();
	}
}
