using UnityEngine;

/// <summary>
/// Centring for the side-story grid (csSideStoryPageGrid). Its first and last children are the
/// grid's empty end slots, so it never centres on them.
/// </summary>
public class csCenterOnChildForSideStory : csCenterOnChild
{
	protected override void Start()
	{
		if (centeredObject == null && transform.childCount > 2)
		{
			CenterOn(transform.GetChild(1));
		}
	}
}
